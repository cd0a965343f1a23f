/*
 * Adds a single static list of strings to the ViewArchivalData form; the list is shared by all
 * instances of the form.
 */
using System.Windows.Forms;
using ProtoBuf;
using System.Threading;
using System.ServiceProcess;
using System.Management;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms.Integration;
using System.Collections.Generic;
using log4net;
using log4net.Appender;
using log4net.Repository;
using System.Data.Common;
using Npgsql;
using System.Net.Sockets;

namespace ArchivalViewer
{
    public partial class ViewArchivalData : Form

    {
        /// <summary>
        /// Because the list is static, every ViewArchivalData instance shares it for the whole
        /// process; it is created empty when the type is initialized, so it is not null before
        /// first use.
        /// </summary>
        private static List<string> tRecordedFileExportCurrentList = new List<string>();
    }
}

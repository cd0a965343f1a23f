/*
 * Entry point that runs ViewArchivalData as the main form until it closes.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DispatcherShared;



namespace ArchivalViewer
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any form is created, which happens on the next line; otherwise
            // it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ViewArchivalData());
        }
    }
}

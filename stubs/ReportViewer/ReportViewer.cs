// Stand-in for Microsoft.Reporting.WinForms (the report viewer control), which no package serves.
// It holds only the members that ReportGenerator and DispatchReportViewer call. It has no
// layout engine: a report is the title lines, the visible columns and the rows of its definition
// (.rdlc, see LocalReport.cs), shown as plain text and written as .xls, .pdf or Word (RTF) files.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public sealed class Warning
    {
        public string Message { get; internal set; }
    }

    public sealed class ReportDataSource
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new StringCollection { value };
        }

        public string Name { get; set; }
        public StringCollection Values { get; private set; }
    }

    /// <summary>
    /// The viewer control. Reset drops the loaded report; RefreshReport shows the report as text
    /// once the control is on screen, and the Export menu writes it through LocalReport.Render.
    /// </summary>
    public class ReportViewer : Control
    {
        private readonly TextBox _view = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            var export = new ToolStripDropDownButton("Export");
            export.DropDownItems.Add("Excel", null, (s, e) => Export("Excel", "xls"));
            export.DropDownItems.Add("PDF", null, (s, e) => Export("PDF", "pdf"));
            export.DropDownItems.Add("Word", null, (s, e) => Export("Word", "doc"));
            Controls.Add(_view);
            Controls.Add(new ToolStrip(export) { Dock = DockStyle.Top });
        }

        public ProcessingMode ProcessingMode { get; set; }
        public LocalReport LocalReport { get; private set; }
        public bool DocumentMapCollapsed { get; set; }

        public void Reset()
        {
            LocalReport = new LocalReport();
            _view.Text = string.Empty;
        }

        public void RefreshReport()
        {
            // A viewer that is never shown (ReportGenerator) only renders to files.
            if (!IsHandleCreated)
            {
                return;
            }
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(LocalReport.ReportPath))
            {
                var table = LocalReport.BuildTable();
                lines.AddRange(table.Titles);
                lines.Add(string.Join("\t", table.Headers));
                table.Rows.ForEach(row => lines.Add(string.Join("\t", row)));
            }
            _view.Lines = lines.ToArray();
        }

        private void Export(string format, string extension)
        {
            using (var dialog = new SaveFileDialog { Filter = format + "|*." + extension })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    string mimeType, encoding, fileNameExtension;
                    string[] streams;
                    Warning[] warnings;
                    File.WriteAllBytes(dialog.FileName, LocalReport.Render(format, null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings));
                }
            }
        }
    }
}

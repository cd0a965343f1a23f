// Part of the Microsoft.Reporting.WinForms stand-in (see ReportViewer.cs): writes a rendered report
// (title lines, header row, data rows) as a binary Excel workbook (NPOI), a PDF (PdfSharpCore) or
// an RTF document that Word opens. No layout beyond one line per row.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Microsoft.Reporting.WinForms
{
    internal static class ReportWriters
    {
        private static IEnumerable<List<string>> Lines(ReportTable table)
        {
            foreach (var title in table.Titles)
            {
                yield return new List<string> { title };
            }
            yield return table.Headers;
            foreach (var row in table.Rows)
            {
                yield return row;
            }
        }

        public static byte[] Excel(ReportTable table)
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet(table.Name);
            var rowIndex = 0;
            foreach (var line in Lines(table))
            {
                var row = sheet.CreateRow(rowIndex++);
                for (var i = 0; i < line.Count; i++)
                {
                    // Every cell is written as text here, numbers included. ReportViewer's Excel
                    // rendering keeps the value types of the report's fields.
                    row.CreateCell(i).SetCellValue(line[i]);
                }
            }
            using (var stream = new MemoryStream())
            {
                workbook.Write(stream);
                return stream.ToArray();
            }
        }

        public static byte[] Pdf(ReportTable table)
        {
            const double margin = 30, lineHeight = 14;
            var document = new PdfDocument();
            var font = new XFont("Arial", 8);
            XGraphics graphics = null;
            double y = 0, width = 0, height = 0;
            foreach (var line in Lines(table))
            {
                if (graphics == null || y > height - margin)
                {
                    var page = document.AddPage();
                    // This stub always lays pages out in landscape. ReportViewer takes page size
                    // and orientation from the report definition.
                    page.Orientation = PageOrientation.Landscape;
                    graphics = XGraphics.FromPdfPage(page);
                    width = page.Width.Point - 2 * margin;
                    height = page.Height.Point;
                    y = margin;
                }
                var cellWidth = line.Count == 1 ? width : width / line.Count;
                for (var i = 0; i < line.Count; i++)
                {
                    var cell = new XRect(margin + i * cellWidth, y, cellWidth - 4, lineHeight);
                    graphics.Save();
                    graphics.IntersectClip(cell);
                    graphics.DrawString(line[i], font, XBrushes.Black, cell, XStringFormats.TopLeft);
                    graphics.Restore();
                }
                y += lineHeight;
            }
            using (var stream = new MemoryStream())
            {
                document.Save(stream, false);
                return stream.ToArray();
            }
        }

        public static byte[] Word(ReportTable table)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\fs18 ");
            foreach (var title in table.Titles)
            {
                rtf.Append(Escape(title)).Append(@"\par ");
            }
            foreach (var line in new[] { table.Headers }.Concat(table.Rows))
            {
                rtf.Append(@"\trowd ");
                for (var i = 1; i <= line.Count; i++)
                {
                    rtf.Append(@"\cellx").Append(i * 9000 / line.Count);
                }
                line.ForEach(cell => rtf.Append(@" \intbl ").Append(Escape(cell)).Append(@"\cell"));
                rtf.Append(@"\row ");
            }
            return Encoding.ASCII.GetBytes(rtf.Append("}").ToString());
        }

        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    escaped.Append(@"\u").Append((int)(short)c).Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }
    }
}

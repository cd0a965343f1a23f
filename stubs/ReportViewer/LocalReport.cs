// Stand-in for Microsoft.Reporting.WinForms.LocalReport (see ReportViewer.cs). It reads the report
// definition (.rdlc): the declared ReportParameters (with optional DefaultValue), the DataSet name
// and, in Body, the Textbox title lines and the Tablix columns with their Header, Value and Hidden
// expressions. Expressions are the forms "=Parameters!name.Value", "=Fields!name.Value" and
// "<expression> = \"text\"" ; anything not starting with "=" is literal text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public sealed class LocalReport
    {
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportPath { get; set; }
        public ReportDataSourceCollection DataSources { get; private set; }

        /// <summary>Every parameter must be declared in the definition; values are copied.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            var declared = Load().Descendants().Where(e => e.Name.LocalName == "ReportParameter").Select(e => (string)e.Attribute("Name")).ToList();
            foreach (var parameter in parameters)
            {
                if (!declared.Contains(parameter.Name))
                {
                    throw new ArgumentException("The report parameter '" + parameter.Name + "' is not declared in " + ReportPath + ".");
                }
                // Only the first value of each parameter is kept, whereas the real LocalReport
                // supports multi-value parameters.
                _parameters[parameter.Name] = parameter.Values.Count > 0 ? parameter.Values[0] : null;
            }
        }

        /// <summary>Renders "Excel" (.xls), "PDF" or "Word" (RTF, opened by Word as .doc); the name is not case-sensitive.</summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // The deviceInfo argument is ignored here, whereas the real LocalReport applies its
            // settings, such as page size and margins.
            var table = BuildTable();
            encoding = null;
            streams = new string[0];
            warnings = new Warning[0];
            // Only three format names are accepted, whereas the real LocalReport also renders
            // "Image".
            switch ((format ?? string.Empty).ToUpperInvariant())
            {
                case "EXCEL":
                    mimeType = "application/vnd.ms-excel";
                    fileNameExtension = "xls";
                    return ReportWriters.Excel(table);
                case "PDF":
                    mimeType = "application/pdf";
                    fileNameExtension = "pdf";
                    return ReportWriters.Pdf(table);
                case "WORD":
                    mimeType = "application/msword";
                    fileNameExtension = "doc";
                    return ReportWriters.Word(table);
                default:
                    throw new NotSupportedException("The rendering extension '" + format + "' is not supported.");
            }
        }

        internal ReportTable BuildTable()
        {
            var definition = Load();
            var parameters = new Dictionary<string, string>();
            foreach (var declared in definition.Descendants().Where(e => e.Name.LocalName == "ReportParameter"))
            {
                var name = (string)declared.Attribute("Name");
                var defaultValue = declared.Descendants().FirstOrDefault(e => e.Name.LocalName == "Value");
                string value;
                if (!_parameters.TryGetValue(name, out value))
                {
                    if (defaultValue == null)
                    {
                        throw new InvalidOperationException("The report parameter '" + name + "' has no value.");
                    }
                    value = defaultValue.Value;
                }
                parameters[name] = value;
            }

            // Only the first Tablix is rendered, whereas the real LocalReport renders every data
            // region in the body.
            var tablix = definition.Descendants().First(e => e.Name.LocalName == "Tablix");
            var dataSetName = Child(tablix, "DataSetName");
            var source = DataSources.FirstOrDefault(s => s.Name == dataSetName);
            if (source == null)
            {
                throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + dataSetName + "'.");
            }

            var table = new ReportTable { Name = dataSetName };
            table.Titles = definition.Descendants().Where(e => e.Name.LocalName == "Textbox")
                .Select(e => Evaluate(Child(e, "Value"), parameters, null)).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            var columns = tablix.Descendants().Where(e => e.Name.LocalName == "TablixColumn")
                .Where(c => Evaluate(Child(c, "Hidden"), parameters, null) != bool.TrueString).ToList();
            table.Headers = columns.Select(c => Evaluate(Child(c, "Header"), parameters, null)).ToList();
            foreach (var row in (IEnumerable)source.Value ?? new object[0])
            {
                table.Rows.Add(columns.Select(c => Evaluate(Child(c, "Value"), parameters, row)).ToList());
            }
            return table;
        }

        private XElement Load()
        {
            if (string.IsNullOrEmpty(ReportPath))
            {
                throw new InvalidOperationException("The report definition for report 'Main Report' has not been specified.");
            }
            return XDocument.Load(ReportPath).Root;
        }

        private static string Child(XElement element, string name)
        {
            var child = element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return child == null ? null : child.Value;
        }

        private static string Evaluate(string expression, Dictionary<string, string> parameters, object row)
        {
            if (expression == null || !expression.StartsWith("="))
            {
                return expression ?? string.Empty;
            }
            var text = expression.Substring(1);
            var equals = text.IndexOf(" = ", StringComparison.Ordinal);
            if (equals > 0)
            {
                return (Operand(text.Substring(0, equals), parameters, row) == Operand(text.Substring(equals + 3), parameters, row)).ToString();
            }
            return Operand(text, parameters, row);
        }

        private static string Operand(string text, Dictionary<string, string> parameters, object row)
        {
            text = text.Trim();
            if (text.StartsWith("\""))
            {
                return text.Trim('"');
            }
            var bang = text.IndexOf('!');
            var name = bang < 0 ? text : text.Substring(bang + 1).Replace(".Value", string.Empty);
            if (text.StartsWith("Parameters!") && parameters.ContainsKey(name))
            {
                return parameters[name] ?? string.Empty;
            }
            var property = text.StartsWith("Fields!") && row != null ? row.GetType().GetProperty(name) : null;
            if (property == null)
            {
                throw new InvalidOperationException("The expression '" + text + "' refers to an unknown parameter or field.");
            }
            var value = property.GetValue(row, null);
            return value == null ? string.Empty : value.ToString();
        }
    }

    /// <summary>A rendered report: title lines, visible column headers and row cells as text.</summary>
    internal sealed class ReportTable
    {
        public string Name;
        public List<string> Titles;
        public List<string> Headers;
        public List<List<string>> Rows = new List<List<string>>();
    }
}

using System.Windows;


namespace DispatchReportViewer
{
    public partial class App : Application
    {
    }
}

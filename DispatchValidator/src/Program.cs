using System;
using System.Windows.Forms;

namespace DispatchValidator
{
    static class Program
    {
        /// <summary>
        /// Shows the validator window; its Validate button runs the checks.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Validator());
        }
    }
}

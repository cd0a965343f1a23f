/*
 * Declares a Delete class whose private static Main method does nothing.
 */
namespace DispatchReportViewer
{
    class Delete
    {

        private static void Main()
        {
        }

    }
}

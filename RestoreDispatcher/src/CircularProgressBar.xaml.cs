using System.Windows.Controls;

namespace RestoreDispatcher
{
    /// <summary>
    /// Busy indicator shown while a restore runs: an arc turning on a ring. The window only sets
    /// its Visibility.
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        public CircularProgressBar()
        {
            InitializeComponent();
        }
    }
}

using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DravaVel;
using ModuleLoader;

namespace DispatcherUI
{
    /// <summary>
    /// Toast popup at the bottom right of the screen: it fades in for timeToShow ms, stays for
    /// timeToStay ms and fades out for timeToHide ms. It draws an optional background bitmap, the
    /// title in TitleRectangle and the text in ContentRectangle; a click brings the console to the
    /// front. A new Show replaces the message on screen.
    /// </summary>
    public class TaskbarNotifier : Form
    {
        private enum TaskbarStates { Hidden, Appearing, Visible, Disappearing }

        /// <summary>
        /// All durations passed to Show are turned into counts of these 50 ms ticks.
        /// </summary>
        private const int TimerStep = 50;
        private readonly IUIInterface _uiInterface;
        private readonly Timer _timer = new Timer();
        private ResourceManager _resourceManager;
        private Image _backgroundBitmap;
        private TaskbarStates _state = TaskbarStates.Hidden;
        private string _title = string.Empty;
        private string _content = string.Empty;
        private NotificationStatus _status = NotificationStatus.Info;
        private int _showSteps;
        private int _hideSteps;
        private int _stayTicks;

        public TaskbarNotifier(IUIInterface uiInterface)
        {
            _uiInterface = uiInterface;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(45, 45, 48);
            ForeColor = Color.White;
            TitleRectangle = new Rectangle(10, 8, 230, 18);
            ContentRectangle = new Rectangle(10, 30, 230, 60);
            EnableSelectionRectangle = true;
            Size = new Size(250, 100);
            DoubleBuffered = true;
            _timer.Interval = TimerStep;
            _timer.Tick += new EventHandler(timer_Tick);
        }

        public Rectangle TitleRectangle { get; set; }

        public Rectangle ContentRectangle { get; set; }

        /// <summary>
        /// Draws a frame around the text while the mouse is over the popup.
        /// </summary>
        public bool EnableSelectionRectangle { get; set; }

        /// <summary>
        /// Takes the strings (tooltips) from the console's resources.
        /// </summary>
        public void SetResources()
        {
            _resourceManager = _uiInterface.GetResourceManager();
        }

        public void SetBackgroundBitmap(Image image, Color transparencyColor)
        {
            _backgroundBitmap = image;
            TransparencyKey = transparencyColor;
            // The popup grows to fit the bitmap but is never smaller than 250 x 100. Call this
            // before Show, since Show places the popup using its current size.
            Size = new Size(Math.Max(250, image.Width), Math.Max(100, image.Height));
        }

        public void Show(string title, string content, int timeToShow, int timeToStay, int timeToHide)
        {
            Show(title, content, timeToShow, timeToStay, timeToHide, NotificationStatus.Info);
        }

        public void Show(string title, string content, int timeToShow, int timeToStay, int timeToHide, NotificationStatus notificationStatus)
        {
            // Callers on other threads are moved to the UI thread with BeginInvoke, so Show
            // returns before the popup has been updated.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => Show(title, content, timeToShow, timeToStay, timeToHide, notificationStatus)));
                return;
            }
            _title = title ?? string.Empty;
            _content = content ?? string.Empty;
            _status = notificationStatus;
            // Integer division gives whole ticks: 500 ms gives 10 steps, so opacity rises 0.1 per
            // tick. Anything under 50 ms, including 0 or negative, gives 1 step.
            _showSteps = Math.Max(1, timeToShow / TimerStep);
            _hideSteps = Math.Max(1, timeToHide / TimerStep);
            // For example, 3000 ms gives 60 ticks, about 3 s at full opacity; the minimum is 1
            // tick.
            _stayTicks = Math.Max(1, timeToStay / TimerStep);

            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // The popup sits 5 px inside the bottom right corner of the primary screen's working
            // area, above the taskbar.
            Location = new Point(workingArea.Right - Width - 5, workingArea.Bottom - Height - 5);
            // A new Show restarts the fade from fully transparent, even while an earlier message
            // is still on screen.
            Opacity = 0;
            _state = TaskbarStates.Appearing;
            // A popup that is already visible is reused rather than shown again.
            if (!Visible)
            {
                base.Show();
            }
            Invalidate();
            _timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            switch (_state)
            {
                case TaskbarStates.Appearing:
                    // Opacity is clamped at 1.0, and reaching it switches to the stay phase.
                    Opacity = Math.Min(1.0, Opacity + 1.0 / _showSteps);
                    if (Opacity >= 1.0)
                    {
                        _state = TaskbarStates.Visible;
                    }
                    break;
                case TaskbarStates.Visible:
                    // The decrement comes before the test, so n stay ticks give n ticks at full
                    // opacity.
                    if (--_stayTicks <= 0)
                    {
                        _state = TaskbarStates.Disappearing;
                    }
                    break;
                case TaskbarStates.Disappearing:
                    Opacity = Math.Max(0.0, Opacity - 1.0 / _hideSteps);
                    if (Opacity <= 0.0)
                    {
                        HidePopup();
                    }
                    break;
                // Once Hidden, the next tick stops the timer.
                default:
                    _timer.Stop();
                    break;
            }
        }

        private void HidePopup()
        {
            _timer.Stop();
            _state = TaskbarStates.Hidden;
            Hide();
        }

        /// <summary>
        /// Showing without activation keeps keyboard focus in the console while the toast appears.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            // The bitmap is drawn only if it is at least half the form's width. Otherwise the
            // popup shows a status-coloured stripe and a gray frame.
            if (_backgroundBitmap != null && _backgroundBitmap.Width >= Width / 2)
            {
                graphics.DrawImage(_backgroundBitmap, 0, 0, Width, Height);
            }
            else
            {
                using (Brush stripe = new SolidBrush(StatusColor(_status)))
                {
                    graphics.FillRectangle(stripe, 0, 0, 4, Height);
                }
                // The frame uses Width - 1 and Height - 1 because DrawRectangle covers one pixel
                // past the given size.
                graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
            }
            using (Font titleFont = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(graphics, _title, titleFont, TitleRectangle, ForeColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            TextRenderer.DrawText(graphics, _content, Font, ContentRectangle, ForeColor, TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            // The frame depends on the cursor position at paint time. OnMouseEnter and
            // OnMouseLeave invalidate so it appears and disappears.
            if (EnableSelectionRectangle && ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                ControlPaint.DrawFocusRectangle(graphics, ContentRectangle);
            }
        }

        private static Color StatusColor(NotificationStatus status)
        {
            switch (status)
            {
                case NotificationStatus.Success:
                case NotificationStatus.SuccessWithoutTone:
                    return Color.LimeGreen;
                case NotificationStatus.Failure:
                    return Color.Red;
                case NotificationStatus.Warning:
                case NotificationStatus.CallSuspended:
                    return Color.Orange;
                default:
                    return Color.DodgerBlue;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (_state != TaskbarStates.Hidden)
            {
                _state = TaskbarStates.Visible;
                // Hovering, even during the fade-out, jumps back to full opacity and keeps at
                // least 20 ticks (1 s) of stay time. The countdown resumes after the mouse leaves.
                _stayTicks = Math.Max(_stayTicks, 20);
                Opacity = 1.0;
            }
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The toast is hidden first, then the console is brought to the front.
            HidePopup();
            _uiInterface.MaximizeUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

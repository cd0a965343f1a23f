/*
 * Shows one topmost notification in the bottom-right corner of the work area and closes it after a
 * set time. Show closes other ToastMessage windows, styles and sizes the controls from a
 * ToastMessageParams, and shows the window. It then places the window once its size is known and
 * starts a Windows Forms timer. Each tick closes the toast unless the pointer is over it, leaving
 * the window restarts the full interval, the close image closes it at once, and any other mouse-up
 * calls MaximizeUI. Errors go to the logger of the IUIInterface given to the constructor.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using Forms = System.Windows.Forms;
using System.Resources;

using ModuleLoader;

using DravaVel;

namespace CustomUIControls
{
    /// <summary>
    /// Interaction logic for ToastMessage.xaml
    /// </summary>
    public partial class ToastMessage : Window
    {
        ResourceManager _resourceManager;
        /// <summary>
        /// Width in pixels a message segment may take before GetNumberOfLinesByMsg counts it as
        /// spilling onto another line.
        /// </summary>
        int nMaxContentWidth = 200;
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, here the constructor's
        /// thread, so the tick handler can touch the window directly.
        /// </summary>
        Forms.Timer _timerToastmsg;

        IUIInterface _uiInstance;

        public ToastMessage(IUIInterface uiInstance)
        {
            InitializeComponent();
            _resourceManager = uiInstance.GetResourceManager();
            _uiInstance = uiInstance;
            _timerToastmsg = new Forms.Timer();
            // Subscribed once here; Show only sets the interval and restarts the timer, so
            // repeated Show calls do not add handlers.
            _timerToastmsg.Tick += new EventHandler(timerToastmsg_Tick);
        }

        public void Show(ToastMessageParams toastMessageParams)
        {
            try
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eDebug, string.Format("Req to Show Toast Msg. Parameters :: Header : {0}, Message : {1}, MessageType : {2}", toastMessageParams.Header, toastMessageParams.Message, toastMessageParams.MessageType));

                // Halts any countdown still running from an earlier Show so the new TimeToStay
                // starts fresh.
                StopTimer();
                // This rethrows after logging, so a failure here skips showing the toast and the
                // catch below logs it a second time.
                CloseAllOpenedWindows();

                SetControlsProperties(toastMessageParams);

                Topmost = true;
                // Must come before SetDisplayArea, which reads ActualWidth and ActualHeight, and
                // those hold real values only after the window is shown and laid out.
                base.Show();

                SetDisplayArea();

                // Milliseconds; Windows Forms rejects values below 1 with
                // ArgumentOutOfRangeException, which lands in the catch and leaves the toast shown
                // with no timer running.
                _timerToastmsg.Interval = toastMessageParams.TimeToStay;
                _timerToastmsg.Start();
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
        }

        void timerToastmsg_Tick(object sender, EventArgs e)
        {
            try
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eDebug, "Toast Message Timer elapsed.");
                // While the pointer is over the toast the timer is left running, so this check
                // repeats every interval until the pointer leaves or the close image is clicked.
                if (!IsMouseOver)
                {
                    StopTimer();
                    Close();
                }
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
        }

        void imgClose_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                StopTimer();
                Close();
                // Marking the mouse-up handled keeps handlers that skip handled events from also
                // acting on this click.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
        }

        void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Stop then Start restarts the countdown, so after the pointer leaves the toast
                // stays for one more full TimeToStay.
                StopTimer();
                _timerToastmsg.Start();
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Any mouse-up that reaches the window calls MaximizeUI; the base handler is not
            // called.
            _uiInstance.MaximizeUI();
        }

        /// <summary>
        /// Copies the GDI+ image into a Bitmap, takes a GDI bitmap handle from it and builds a WPF
        /// BitmapSource at the bitmap's own width and height. Null input returns null, and a failed
        /// conversion is logged and also returns null.
        /// </summary>
        private ImageSource GetImageSourceFromImage(System.Drawing.Image img)
        {
            try
            {
                if (img == null)
                {
                    return null;
                }

                Bitmap bitmap = new Bitmap(img);
                IntPtr bitmapSourcePointer = bitmap.GetHbitmap();

                BitmapSource convertedBitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmapSourcePointer,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));

                return convertedBitmapSource;
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
            return null;
        }

        private void SetDisplayArea()
        {
            try
            {
                double topMargin = 0;
                // Anchors the window to the bottom-right of the work area, which excludes the
                // taskbar; a 1920 by 1040 work area and a 250 by 80 window give Left 1670 and Top
                // 960.
                Left = SystemParameters.WorkArea.Width - this.ActualWidth;
                topMargin = SystemParameters.WorkArea.Height - this.ActualHeight;
                Top = topMargin;

                _uiInstance.postLoggertNotification(eLogMesssageType.eDebug, string.Format("Set Display Area Params :: Left : {0}, Top : {1}, WorkingArea Width and Height : {2}, {3}", Left, Top, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height));
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
            }
        }

        private void StopTimer()
        {
            // The Enabled check makes this a no-op on a stopped timer, so every close or reset
            // path can call it.
            if (_timerToastmsg.Enabled)
            {
                _timerToastmsg.Stop();
            }
        }

        private void CloseAllOpenedWindows()
        {
            try
            {
                string name;
                foreach (Window wnd in System.Windows.Application.Current.Windows)
                {
                    name = wnd.GetType().Name;
                    // A window is closed when its type name matches and its hash code differs from
                    // this instance's, so every other window whose type is named ToastMessage
                    // closes and this one stays.
                    if (name.Equals(typeof(ToastMessage).Name) && (wnd.GetHashCode() != this.GetHashCode()))
                    {
                        wnd.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Estimates the wrapped line count: splits the text at newline positions, measures each
        /// segment's pixel width with GetStringPixelSize, divides by NoOfCharPixel, rounds up and
        /// sums. A 450-pixel segment with NoOfCharPixel 200 gives 2.25, counted as 3 lines.
        /// </summary>
        private int GetNumberOfLinesByMsg(string data, int NoOfCharPixel, ToastMessageParams toastMessageParams)
        {
            List<int> LineIndexBreaker = new List<int>();
            LineIndexBreaker.Add(0);
            int LineIndex = 0;
            int NoOfLines = 0;

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == '\n')
                {
                    // Each later break is the newline index minus the number of breaks already
                    // added after the first; for "ab\ncd" this yields breaks 0, 2 and 4, so the
                    // segments measured are "ab" and "\nc".
                    LineIndexBreaker.Add(i - (LineIndexBreaker.Count - 1));

                }
            }
            LineIndexBreaker.Add(data.Length - (LineIndexBreaker.Count - 1));

            for (int i = 0; i < LineIndexBreaker.Count - 1; i++)
            {
                string lines = data.Substring(LineIndexBreaker[i], LineIndexBreaker[i + 1] - LineIndexBreaker[i]);
                decimal PixelSize = _uiInstance.GetStringPixelSize(lines);
                // Decimal division throws DivideByZeroException if NoOfCharPixel is 0; the only
                // caller passes nMaxContentWidth.
                decimal LineDevideResult = PixelSize / NoOfCharPixel;
                NoOfLines += (Int32)Math.Ceiling(LineDevideResult);
            }

            return NoOfLines;
        }

        private void SetControlsProperties(ToastMessageParams toastMessageParams)
        {
            try
            {
                #region Set Message Type related details 
                // Only failure, info and warning set the content color, so success and eNothing
                // leave it as it was, and a type not listed changes no tooltip or color. eNothing
                // reuses the success tooltip and eWarning the failure tooltip.
                switch (toastMessageParams.MessageType)
                {
                    case NotificationStatus.eSuccess:
                        imgMessageType.ToolTip = _resourceManager.GetString("txtTooltipMsgTypeSuccess");
                        txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green);
                        break;
                    case NotificationStatus.eFailure:
                        imgMessageType.ToolTip = _resourceManager.GetString("txtTooltipMsgTypeFailure");
                        txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        txtContent.Foreground = new SolidColorBrush(System.Windows.Media.Colors.DarkBlue);
                        break;
                    case NotificationStatus.eInfo:
                        imgMessageType.ToolTip = _resourceManager.GetString("txtTooltipMsgTypeInfo");
                        txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        txtContent.Foreground = new SolidColorBrush(System.Windows.Media.Colors.DarkBlue);
                        break;
                    case NotificationStatus.eNothing:
                        imgMessageType.ToolTip = _resourceManager.GetString("txtTooltipMsgTypeSuccess");
                        txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Green);
                        break;
                    case NotificationStatus.eWarning:
                        imgMessageType.ToolTip = _resourceManager.GetString("txtTooltipMsgTypeFailure");
                        txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        txtContent.Foreground = new SolidColorBrush(System.Windows.Media.Colors.DarkBlue);
                        break;
                }

                imgMessageType.Source = toastMessageParams.MessageTypeSrc;
                imgClose.Source = toastMessageParams.CloseImageSrc;

                imgClose.ToolTip = _resourceManager.GetString("txtCloseIconToolktip");
                // Headers longer than 35 characters let the window height follow its content;
                // shorter ones get a fixed 250 by 80 window.
                if (toastMessageParams.Header.Length > 35)
                {
                    txtTitle.Text = toastMessageParams.Header;
                    ToastMessageWindow.SizeToContent = System.Windows.SizeToContent.Height;
                }
                else
                {
                    txtTitle.Text = toastMessageParams.Header;
                    ToastMessageWindow.SizeToContent = SizeToContent.Manual;
                    ToastMessageWindow.Height = 80;
                    ToastMessageWindow.Width = 250;
                }

                // This check runs after the header check, so its fixed branch sets Manual at 250
                // by 80 even when a long header chose content height. More than 3 estimated lines
                // lets the height follow the content instead.
                if (GetNumberOfLinesByMsg(toastMessageParams.Message, nMaxContentWidth, toastMessageParams) > 3)
                {
                    txtContent.Text = toastMessageParams.Message;
                    this.SizeToContent = System.Windows.SizeToContent.Height;
                }
                else
                {
                    txtContent.Text = toastMessageParams.Message;
                    ToastMessageWindow.SizeToContent = SizeToContent.Manual;
                    ToastMessageWindow.Height = 80;
                    ToastMessageWindow.Width = 250;
                }

                #endregion // Set Message Type related details ENDS 
            }
            catch (Exception ex)
            {
                _uiInstance.postLoggertNotification(eLogMesssageType.eError, ex.Message);
                // Rethrown so Show stops before displaying a half-configured toast; Show logs the
                // error again.
                throw;
            }
        }
    }
}

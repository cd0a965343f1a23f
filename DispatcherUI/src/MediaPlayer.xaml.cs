/*
 * Plays back a recording handed in as a byte array through SelectedAudioStream. The bytes are
 * written to a temporary .wav file in a MediaRecords folder beside the assembly, run through the
 * external AmrToWaveConverter.exe, and the converted file is set as the source of mediaElement.
 * SetResources must run first to supply the resource manager (icons, tooltips, messages) and the
 * logging interface; Initialize then builds the icons and attaches the click, key, timer and
 * volume handlers. Play, stop and mute are Image elements kept inside the panels spPlayPause,
 * spStop and spMuteUnmute. A one-second DispatcherTimer copies the playback position to the seek
 * slider unless the isDragging flag, set by the drag handlers, says the user is holding the thumb.
 * Most methods log ENTER and EXIT at Debug level and log any exception as Fatal instead of
 * rethrowing it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Resources;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Dispatcher.Exception;
using ModuleLoader;


namespace DispatcherUI
{
    /// <summary>
    /// Interaction logic for MediaPlayer.xaml
    /// </summary>
    public partial class MediaPlayer : UserControl
    {
        #region Data Members
        /// <summary>
        /// Source of icons (as System.Drawing images), tooltips and user messages; assigned only by
        /// SetResources and null until then.
        /// </summary>
        private ResourceManager m_resourceManager;
        /// <summary>
        /// Holds the recording as given by the caller; LoadRecordedFile casts it to Byte[], so any
        /// other type makes the load fail, and ResetMediaPlayer clears it.
        /// </summary>
        private Object selectedAudioStream;
        /// <summary>
        /// Logging sink for every ENTER/EXIT trace and every caught exception; it is read even
        /// inside catch blocks, so it must be set by SetResources before any logged method runs.
        /// </summary>
        private DravaVel.IUIInterface m_tUIInterface;
        private IModuleLoader m_tModuleLoader;
        /// <summary>
        /// The three icons are created once and reused; the icon methods swap only their Source and
        /// tooltip, so the handlers attached in Initialize stay attached across every icon change.
        /// </summary>
        Image imgPlayPause;
        Image imgStop;
        Image imgMuteUnMute;
        /// <summary>
        /// Ticks once a second after Initialize sets its interval; started when playback starts and
        /// stopped on pause, end or failure.
        /// </summary>
        DispatcherTimer timerVideoTime;
        /// <summary>
        /// True between the seek slider's drag start and drag completion; while set, timer_Tick,
        /// mediaElement_MediaEnded and seekBarSlider_ValueChanged leave the slider value and the
        /// play position alone.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Length of the loaded media, filled in by mediaElement_MediaOpened only when the media
        /// reports a finite duration.
        /// </summary>
        TimeSpan totalMediaDuration;
        /// <summary>
        /// Last slider seen as the original source of a seek slider value change.
        /// </summary>
        private Slider seekSlider;
        /// <summary>
        /// Slider volume saved at the moment of muting; e.g. muting at 0.7 stores 0.7, and the next
        /// mute click puts both the slider and the element back at 0.7.
        /// </summary>
        private double volValue;
        #endregion
        #region Property


        /// <summary>
        /// Setting this does not load anything; the bytes are converted only by Play, or by a play
        /// click when no source is loaded yet.
        /// </summary>
        public Object SelectedAudioStream
        {
            get { return selectedAudioStream; }
            set { selectedAudioStream = value; }
        }

        #endregion
        #region Constructor
        public MediaPlayer()
        {
            // Builds only the icon images and the timer here; the images get no picture, tooltip
            // or handler until SetResources and Initialize run.
            InitializeComponent();

            imgPlayPause = new Image();
            // Focusable lets the icon take keyboard focus, which the KeyDown handlers attached in
            // Initialize need in order to react to Return.
            imgPlayPause.Focusable = true;

            imgStop = new Image();
            imgStop.Focusable = true;

            imgMuteUnMute = new Image();
            imgMuteUnMute.Focusable = true;

            // Interval and Tick handler are set later in Initialize, so the timer does nothing
            // useful if started before that.
            timerVideoTime = new DispatcherTimer();
            selectedAudioStream = null;
            isDragging = false;
        }

        #endregion


        #region Private Methods
        private System.Windows.Media.Imaging.BitmapImage ToWpfImage(System.Drawing.Image img)
        {
            // Turns a System.Drawing image from the resource file into a WPF bitmap by saving it
            // as PNG into a memory stream and letting the bitmap decode that stream; null input
            // gives null.
            if (img == null) { return null; }
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            // The stream is handed to the bitmap as its StreamSource and is not disposed here.
            MemoryStream memoryStream = new MemoryStream();

            try
            {
                bitmapImage.BeginInit();
                // PNG keeps the icon's transparency through the round trip.
                img.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds after writing; without it the bitmap would start reading at the end of
                // the stream and find no data.
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
            }
            catch (System.Exception)
            { }
            // If the save or decode threw, the exception is dropped and the bitmap object is still
            // returned as it stands.
            return bitmapImage;
        }

        /// <summary>
        /// Method to know whether player in pause mode or play mode
        /// </summary>
        /// <returns>True:Pause mode, False:Any other mode</returns>
        private bool IsPause()
        {
            // Infers the paused state by sampling the position twice about a millisecond apart; if
            // it did not move the player counts as paused. Stopped, paused and not-yet-loaded
            // media all give equal samples, so all three report true. The sleep blocks the calling
            // thread for that moment.
            TimeSpan tsBefore = mediaElement.Position;
            System.Threading.Thread.Sleep(1);
            TimeSpan tsAfter = mediaElement.Position;

            if (tsAfter == tsBefore)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Mute Unmute icons are toggled based on speaker status
        /// </summary>
        /// <param name="IsMute">If speaker is muted this flag will be true else false</param>
        private void MuteUnMuteIconsVisibility(bool IsMute)
        {
            try
            {
                // The method name comes from reflection at run time, so the trace reads ENTER::
                // followed by the full type name and method name.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Clearing before adding matters because a WPF element can have only one parent;
                // adding the same image again while it is still a child would throw.
                spMuteUnmute.Children.Clear();
                // Reset first so that if the resource image is missing the icon keeps its old
                // picture but shows no stale tooltip.
                imgMuteUnMute.ToolTip = string.Empty;

                if (IsMute)
                {
                    if (m_resourceManager.GetObject("Mute") != null)
                    {
                        imgMuteUnMute.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Mute"));
                        // The tooltip names what a click will do: the muted icon offers unmute and
                        // the unmuted icon offers mute.
                        imgMuteUnMute.ToolTip = m_resourceManager.GetString("txtMediaUnmute");
                    }
                }
                else
                {
                    if (m_resourceManager.GetObject("Unmute") != null)
                    {
                        imgMuteUnMute.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Unmute"));
                        imgMuteUnMute.ToolTip = m_resourceManager.GetString("txtMediaMute");
                    }
                }
                spMuteUnmute.Children.Add(imgMuteUnMute);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }


        /// <summary>
        /// Method to display Stop icon
        /// </summary>
        private void SetStopIcon()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                spStop.Children.Clear();

                if (m_resourceManager.GetObject("Play") != null)
                {
                    imgStop.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Stop"));
                }
                // The stop tooltip is set whether or not an image was found.
                imgStop.ToolTip = m_resourceManager.GetString("txtMediaStop");
                spStop.Children.Add(imgStop);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Method to display Pause icon
        /// </summary>
        private void SetPauseIcon()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Play and pause share the single image in spPlayPause; only its picture and
                // tooltip change, so one click handler serves both states.
                spPlayPause.Children.Clear();

                if (m_resourceManager.GetObject("Pause") != null)
                {
                    imgPlayPause.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Pause"));
                }
                imgPlayPause.ToolTip = m_resourceManager.GetString("txtMediaPause");
                spPlayPause.Children.Add(imgPlayPause);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Method to display Play icon
        /// </summary>
        private void SetPlayIcon()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                spPlayPause.Children.Clear();

                if (m_resourceManager.GetObject("Play") != null)
                {
                    imgPlayPause.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Play"));
                }
                imgPlayPause.ToolTip = m_resourceManager.GetString("txtMediaPlay");
                spPlayPause.Children.Add(imgPlayPause);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Invokes the amr converter
        /// </summary>
        /// <param name="sourcePath">amr file source path</param>
        /// <param name="destinationPath">wave file path after conversion</param>
        /// <param name="nAudioType">format to convert</param>
        /// <returns>0 SUCCESS, -1 otherwise</returns>
        private int ConvertToAmrnb(string sourcePath, string destinationPath, int nAudioType)
        {
            try
            {
                // The converter executable is looked for in the same folder as this assembly.
                string executablePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AmrToWaveConverter.exe");
                using (System.Diagnostics.Process rtpPacketSender = new System.Diagnostics.Process())
                {
                    //Setting the arguments
                    ProcessStartInfo psi = new ProcessStartInfo(executablePath);
                       // Both paths are quoted so paths with spaces stay single arguments,
                       // followed by the unquoted type; e.g. in.wav, out.wav and 1 give "in.wav"
                       // "out.wav" 1 on the command line.
                       psi.Arguments = string.Format("\"{0}\" \"{1}\" {2}", sourcePath, destinationPath, nAudioType);
                       // Launches the executable directly rather than through the shell, which
                       // CreateNoWindow needs in order to hide the console window.
                       psi.UseShellExecute = false;
                       psi.CreateNoWindow = true;
                       
                       rtpPacketSender.StartInfo = psi;
                       rtpPacketSender.Start();
                       // Waits at most 120000 ms, two minutes; if the process is still running
                       // then, reading ExitCode throws, and the catch turns that into -1.
                       rtpPacketSender.WaitForExit(120000);
                       // The converter's exit code is passed up unchanged; the caller treats
                       // anything other than 0 as a failed conversion.
                       return rtpPacketSender.ExitCode;
                }

            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
            return -1;
        }

        private void CreateDirectory(String tempDir)
        {
            try
            {
                // Leaves the folder existing and free of files: an existing folder has its
                // top-level files deleted, a missing one is created. Any error, such as a file
                // still in use, is swallowed, so later steps may meet leftover files or a missing
                // folder.
                if (Directory.Exists(tempDir))
                {
                    String[] fileList = Directory.GetFiles(tempDir);
                    foreach (String s in fileList)
                    {
                        File.Delete(s);
                    }
                }
                else
                {
                    Directory.CreateDirectory(tempDir);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Converts to given audio format
        /// </summary>
        /// <param name="content">input stream</param>
        /// <param name="destPath">the file after conversion</param>
        /// <returns>0 SUCCESS, -1 otherwise</returns>
        private Int32 ConvertByteToAudioFormat(Byte[] content, string destPath)
        {
            try
            {
                // FileMode.Create replaces any file of the same name; a null array throws inside
                // the try and the method returns -1.
                using (FileStream fileStream = new FileStream(destPath, FileMode.Create))
                {
                    fileStream.Write(content, 0, content.Length);
                    fileStream.Close();
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Sets media source to media player
        /// </summary>
        /// <param name="audioFilePath">The file to be set as source</param>
        private void SetSourceToMediaPlayer(string audioFilePath)
        {
            // If the converter reported success but wrote no file, the label shows the not-found
            // text and the source stays as it was.
            if (File.Exists(audioFilePath))
            {
                // The Uri constructor needs an absolute path; this one is built from the assembly
                // location.
                mediaElement.Source = new Uri(audioFilePath);
                // Pausing right after assigning the source leaves the media loaded but not playing
                // until Play or a play click starts it.
                mediaElement.Pause();
            }
            else
            {
                lblFileName.Text = String.Format(m_resourceManager.GetString("txtFileNotFound")); ;
            }
        }

        /// <summary>
        /// Converts byte[] to audio and loads it into the player
        /// </summary>
        /// <param name="tRecordingFile">The audio stream</param>
        private Int32 LoadRecordedFile(Object tRecordingFile)
        {
            // Runs the steps bytes, temp file, converter, player source in that order, and returns
            // -1 unless every step succeeds, when it returns 0.
            Int32 nReturn = -1;
            try
            {
                if (tRecordingFile == null)
                {
                    // Null returns -1 without touching the label; Play checks for null itself and
                    // shows its own message.
                    return nReturn;
                }
                // A value that is not a byte array throws here, and the catch shows the
                // unable-to-load message and returns -1.
                Byte[] btAudioContent = (Byte[])tRecordingFile;

                string recordDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MediaRecords");
                // Both names come from the current time down to milliseconds, one ending -temp.wav
                // for the raw bytes and one ending .wav for the converter output; each call reads
                // the clock on its own.
                string receivedAudioPath = Path.Combine(recordDirectory, DateTime.Now.ToString("yyyyMMddhhmmssfff") + "-temp.wav");
                string convertedAudioPath = Path.Combine(recordDirectory, DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".wav");

                // Emptying the folder first removes the files of earlier loads, since every load
                // writes new names.
                CreateDirectory(recordDirectory);

                if (ConvertByteToAudioFormat(btAudioContent, receivedAudioPath) != 0)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPFormatFailed");
                    return nReturn;
                }

                // The converter reads the temp file and writes the converted one; a non-zero exit
                // code stops the load and shows the conversion-failed message.
                if (ConvertToAmrnb(receivedAudioPath, convertedAudioPath, 1) != 0)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPConversionFailed");
                    return nReturn;
                }

                SetSourceToMediaPlayer(convertedAudioPath);
                nReturn = 0;
            }
            catch (System.Exception)
            {
                lblFileName.Text = m_resourceManager.GetString("txtMPUnableToLoadRecord");
            }
            return nReturn;
        }
        #endregion

        #region Public Function

        /// <summary>
        /// Method to initialize media player controls
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Needs SetResources to have run. Each call attaches every handler again, so
                // calling it twice would run each handler twice per click, key press or tick.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                imgStop.Source = (System.Windows.Media.ImageSource)ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Stop"));
                imgStop.ToolTip = m_resourceManager.GetString("txtMediaStop");
                spStop.Children.Clear();
                spStop.Children.Add(imgStop);

                SetPlayIcon();
                SetStopIcon();
                // Starts in the unmuted state, matching the volume of 0.5 set below.
                MuteUnMuteIconsVisibility(false);

                // The seek bar stays disabled until mediaElement_MediaOpened learns the media
                // length.
                seekBarSlider.IsEnabled = false;
                seekBarSlider.ToolTip = m_resourceManager.GetString("txtMediaSeekbar");
                volumeSlider.ToolTip = m_resourceManager.GetString("txtMediaVolume");

                // A 0 to 1 range matches MediaElement.Volume, so the slider value can be copied
                // straight into the volume.
                volumeSlider.Minimum = 0;
                volumeSlider.Maximum = 1;
                volumeSlider.Value = 0.5;

                mediaElement.Volume = 0.5;

                imgStop.MouseDown += new MouseButtonEventHandler(imgStop_MouseDown);
                imgMuteUnMute.MouseDown += new MouseButtonEventHandler(imgMuteUnMute_MouseDown);
                imgPlayPause.MouseDown += new MouseButtonEventHandler(imgPlayPause_MouseDown);
                imgStop.KeyDown += new KeyEventHandler(imgStop_KeyDown);
                imgMuteUnMute.KeyDown += new KeyEventHandler(imgMuteUnMute_KeyDown);
                imgPlayPause.KeyDown += new KeyEventHandler(imgPlayPause_KeyDown);

                timerVideoTime.Interval = TimeSpan.FromSeconds(1);
                timerVideoTime.Tick += new EventHandler(timer_Tick);
                // Attached after the slider is given 0.5, so this setup does not itself raise
                // volumeSlider_ValueChanged.
                volumeSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(volumeSlider_ValueChanged);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Method to start playing recording
        /// </summary>
        public void Play()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Without a stream the label shows the no-data text and nothing is loaded.
                if (selectedAudioStream == null)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPNoDataFound");
                    return;
                }

                // Each Play call converts the bytes again and reassigns the source; a failed load
                // returns before playback or the timer starts.
                if (LoadRecordedFile(selectedAudioStream) != 0)
                    return;
                mediaElement.Play();
                SetPauseIcon();
                // The timer makes the seek bar follow playback from now on.
                timerVideoTime.Start();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Method to stop playing recording
        /// </summary>
        public void Stop()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Unlike the Stop icon, this leaves the timer running and the slider value
                // untouched; the next tick moves the slider to the stopped position.
                mediaElement.Stop();
                SetPlayIcon();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        public void SetRecordDetails(String msg)
        {
            lblFileName.Text = msg;
        }

        /// <summary>
        /// To reset the player
        /// </summary>
        public void ResetMediaPlayer()
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                mediaElement.Stop();
                // With both the stream and the source cleared, the next play click finds nothing
                // to load, so nothing plays until a new stream is set.
                SelectedAudioStream = null;
                mediaElement.Source = null;
                seekBarSlider.Value = 0;
                seekBarSlider.IsEnabled = false;
                lblFileName.Text = string.Empty;
                SetPlayIcon();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        public void SetResources(ref ResourceManager tResourceManager, ref DravaVel.IUIInterface tUIInterface, ref IModuleLoader tModuleLoader)
        {
            try
            {
                // The ref parameters are only copied into fields, which then refer to the same
                // objects the caller holds.
                m_tUIInterface = tUIInterface;
                m_tModuleLoader = tModuleLoader;
                m_resourceManager = tResourceManager;

                // Media events are attached here rather than in Initialize, so each call adds
                // another set of subscriptions.
                mediaElement.MediaOpened += new RoutedEventHandler(mediaElement_MediaOpened);
                mediaElement.MediaEnded += new RoutedEventHandler(mediaElement_MediaEnded);
                mediaElement.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(mediaElement_MediaFailed);
            }
            catch (Exception ex)
            {
                // Shown through ExceptionManager rather than the logger, which may not be usable
                // at this point.
                ExceptionManager.Instance.Display(ex.Message, ex, FormDisplayType.Error);
            }
        }

        #endregion

        #region Event Handlers

        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Skipped while dragging so a tick does not pull the thumb away from the user's
                // hand.
                if (!isDragging)
                {
                    // The slider counts seconds: 83.4 s of playback puts the thumb at 83.4 on a
                    // slider whose Maximum is the total length in seconds.
                    seekBarSlider.Value = mediaElement.Position.TotalSeconds;
                }

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        private void imgStop_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on a focused icon runs the same code as a click; null arguments are passed
            // because the mouse handlers do not read them.
            if (e.Key == Key.Return)
            {
                imgStop_MouseDown(null, null);
            }
        }

        private void imgPlayPause_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                imgPlayPause_MouseDown(null, null);
            }
        }

        private void imgMuteUnMute_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                imgMuteUnMute_MouseDown(null, null);
            }
        }

        /// <summary>
        /// To stop playback.
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="args">event arguments</param>
        private void imgStop_MouseDown(object sender, MouseButtonEventArgs args)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Before any source is loaded there is nothing to stop, so the click does nothing.
                if (mediaElement.Source != null)
                {
                    mediaElement.Stop();
                    // The timer keeps running, and the next tick reads the position of 0 left by
                    // Stop.
                    seekBarSlider.Value = 0;
                    SetPlayIcon();
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// To Mute Or Unmute audio.
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        private void imgMuteUnMute_MouseDown(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // A volume above zero means the audio is currently audible, so this click mutes
                // it.
                if (mediaElement.Volume > 0)
                {
                    volValue = volumeSlider.Value;
                    mediaElement.Volume = 0;
                    // Setting the slider also raises volumeSlider_ValueChanged, which sees 0 and
                    // shows the mute icon once more.
                    volumeSlider.Value = 0;
                    MuteUnMuteIconsVisibility(true);
                }
                else
                {
                    // Restores the value saved at muting time to both the slider and the element.
                    volumeSlider.Value = volValue;
                    mediaElement.Volume = volValue;
                    MuteUnMuteIconsVisibility(false);
                }

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// To play or pause the recording
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        private void imgPlayPause_MouseDown(object sender, EventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


                // Stopped, paused and never-loaded media all take this branch and start playing.
                if (IsPause())
                {
                    // Loads only when no source is set, so resuming after a pause keeps the
                    // position; a failed load returns with the icon unchanged.
                    if (mediaElement.Source == null && LoadRecordedFile(selectedAudioStream) != 0)
                        return;
                    mediaElement.Play();
                    SetPauseIcon();
                    timerVideoTime.Start();
                }
                else
                {
                    // Stopping the timer freezes the slider at the current position.
                    mediaElement.Pause();
                    SetPlayIcon();
                    timerVideoTime.Stop();
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        private void volumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The slider can change before SetResources supplies the logger; such changes are
                // ignored.
                if (m_tUIInterface == null)
                    return;
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                Slider seekSlider = e.OriginalSource as Slider;
                if (seekSlider != null)
                {
                    mediaElement.Volume = seekSlider.Value;
                    // Writing back the same value raises no further change event.
                    volumeSlider.Value = seekSlider.Value;

                    //To set the icon whether mute or unmute.
                    if (volumeSlider.Value == 0)
                    {
                        MuteUnMuteIconsVisibility(true);
                    }
                    else
                    {
                        MuteUnMuteIconsVisibility(false);
                    }
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "EXIT :: " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        private void volumeSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Applies the slider's final value once the drag ends.
                mediaElement.Volume = volumeSlider.Value;

                // True only when the slider sits at zero; e.g. 0.0 shows the mute icon and 0.3 the
                // unmute icon.
                if (TimeSpan.FromSeconds(volumeSlider.Value).TotalSeconds == 0)
                {
                    MuteUnMuteIconsVisibility(true);
                }
                else
                {
                    MuteUnMuteIconsVisibility(false);
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Invoked when the media is loaded
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);


                // Some media report no finite length; the seek bar then stays disabled and its
                // limits stay as they were.
                if (mediaElement.NaturalDuration.HasTimeSpan)
                {

                    totalMediaDuration = mediaElement.NaturalDuration.TimeSpan;
                    seekBarSlider.Maximum = totalMediaDuration.TotalSeconds;
                    seekBarSlider.SmallChange = 1;
                    // The cast applies before the division, which is integer division, and the
                    // result is capped at 10: 250 s gives 25 then 10, 45.8 s gives 45 then 4, and
                    // anything under 10 s gives 0, so a page step then does not move the thumb.
                    seekBarSlider.LargeChange = Math.Min(10, (int)totalMediaDuration.TotalSeconds / 10);
                    seekBarSlider.IsEnabled = true;

                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Invokes when media playback completed
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Leaves the thumb alone while the user drags; drag completion will then seek to
                // wherever it is released.
                if (!isDragging)
                {
                    seekBarSlider.Value = 0;
                }
                // Stop returns the position to the start, and stopping the timer ends slider
                // updates until playback starts again.
                mediaElement.Stop();
                timerVideoTime.Stop();
                SetPlayIcon();

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Invoked on media playback error.
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                // Resets the player as at the end of media and also shows the failed-to-play
                // message.
                seekBarSlider.Value = 0;
                mediaElement.Stop();
                timerVideoTime.Stop();
                SetPlayIcon();
                lblFileName.Text = m_resourceManager.GetString("txtMPFailedToPlay");

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// Invokes on drag starts
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        private void seekBarSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Only sets the flag; the seek waits until the thumb is released.
            isDragging = true;
        }

        /// <summary>
        /// Invokes on drag completed
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">event arguments</param>
        private void seekBarSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                isDragging = false;
                // One seek on release; e.g. releasing the thumb at 42.5 moves playback to 42.5 s.
                mediaElement.Position = TimeSpan.FromSeconds(seekBarSlider.Value);

                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        void seekBarSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

                seekSlider = e.OriginalSource as Slider;
                // While dragging, intermediate values do not seek; clicks on the track and
                // keyboard steps seek at once. The values timer_Tick writes each second also reach
                // this point and write the same position back.
                if (seekSlider != null && !isDragging)
                {
                    // Assigning the value the slider already holds raises no further change event.
                    seekBarSlider.Value = seekSlider.Value;
                    mediaElement.Position = TimeSpan.FromSeconds(seekBarSlider.Value);
                }
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Debug, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            }
            catch (System.Exception ex)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.Fatal, ex.ToString());
            }
        }

        #endregion

    }
}

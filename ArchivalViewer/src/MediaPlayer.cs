/*
 * Plays an audio recording handed in as a byte array, with play/pause, stop, mute, volume and seek
 * controls whose icons and texts come from a ResourceManager. The host must call SetResources
 * before Initialize, because Initialize and every icon setter read m_resourceManager; then it sets
 * SelectedAudioStream and calls Play. Play runs LoadRecordedFile, which empties a MediaRecords
 * folder beside the assembly, writes the bytes to a temp file, runs an external converter into a
 * .wav and hands that file to mediaElement. While playing, a one-second DispatcherTimer moves the
 * seek bar, and isDragging keeps the timer and the seek handlers from moving the position during a
 * drag. Most methods catch every exception and either log it or write a resource message to
 * lblFileName.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ArchivalViewer
{
    /// <summary>
    /// Interaction logic for MediaPlayer.xaml
    /// </summary>
    public partial class MediaPlayer : UserControl
    {
        /// <summary>
        /// Set only by SetResources. Until then it is null, so Initialize and the icon setters
        /// throw inside their try blocks and only log the error.
        /// </summary>
        private ResourceManager m_resourceManager = null;
        /// <summary>
        /// Image hosted in spPlayPause. Its Source swaps between the Play and Pause bitmaps, so one
        /// control serves both actions.
        /// </summary>
        private 
        System.Windows.Controls.Image imgPlayPause = null;
        private 
        System.Windows.Controls.Image imgStop = null;
        private
        System.Windows.Controls.Image imgMuteUnMute = null;
        /// <summary>
        /// Ticks once per second after Initialize sets its interval. Play and the play/pause click
        /// start it; pausing, the end of the media and a playback failure stop it.
        /// </summary>
        private DispatcherTimer timerVideoTime = null;
        /// <summary>
        /// Filled from NaturalDuration in mediaElement_MediaOpened and used to size the seek bar in
        /// seconds.
        /// </summary>
        private TimeSpan totalMediaDuration = new TimeSpan();
        /// <summary>
        /// Holds the OriginalSource of the most recent seek bar ValueChanged event.
        /// </summary>
        private Slider seekSlider = null;
        private object selectedAudioStream = null;
        /// <summary>
        /// Raw recording to play. LoadRecordedFile casts it to byte[], so an object of any other
        /// type ends in the unable-to-load message. ResetMediaPlayer sets it back to null.
        /// </summary>
        public object SelectedAudioStream
        {
            get
            {
                return selectedAudioStream;
            }
            set
            {
                selectedAudioStream = value;
            }
        }
        /// <summary>
        /// True between DragStarted and DragCompleted on the seek bar. While it is set, timer ticks
        /// and seek value changes leave the playback position alone.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Saved by the mute click and restored by the next click. It starts at 0, so if the volume
        /// reached 0 through the slider alone, the next click restores 0.
        /// </summary>
        private double volValue; // Variable to hold volume value.
        Logger _logger = null;

        /// <summary>
        /// Builds only the image controls and the timer; resources, icons and event handlers come
        /// later from SetResources and Initialize. Focusable lets each image take keyboard focus,
        /// so its KeyDown handler can act on Enter.
        /// </summary>
        public MediaPlayer()
        {
            this.InitializeComponent();
            _logger = Logger.Instance;
            imgPlayPause = new System.Windows.Controls.Image
            {
                Focusable = true
            };
            imgStop = new System.Windows.Controls.Image
            {
                Focusable = true
            };
            imgMuteUnMute = new System.Windows.Controls.Image
            {
                Focusable = true
            };
            timerVideoTime = new DispatcherTimer();
            selectedAudioStream = null;
            isDragging = false;
        }

        /// <summary>
        /// Method will convert image to WPF compatible format.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage ToWpfImage(System.Drawing.Image img)
        {
            if (img == null)
            {
                return null;
            }
            System.Windows.Media.Imaging.BitmapImage returnImg = new System.Windows.Media.Imaging.BitmapImage();
            MemoryStream ms = new MemoryStream();
            try
            {
                returnImg.BeginInit();
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the stream positioned at its end. Rewinding lets the decoder read
                // the PNG from its first byte.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                returnImg.StreamSource = ms;
                returnImg.EndInit();
            }
            catch (Exception)
            {
            }
            return returnImg;
        }

        /// <summary>
        /// Guesses the play state by reading Position twice, at least 1 ms apart. A moving position
        /// means running. An unchanged one counts as paused, which also covers stopped media and a
        /// missing Source. Example: 3.200 s then 3.201 s returns false; 0 s twice returns true. The
        /// sleep blocks the calling UI thread.
        /// </summary>
        private bool IsPause()
        {
            TimeSpan ts = mediaElement.Position; //Storing the current position of the playback in a TimeSpan variable "ts"
            System.Threading.Thread.Sleep(1); //this routine will sleep for 1 mili second
            TimeSpan ts2 = mediaElement.Position; //Storing the current position of the playback in a TimeSpan variable "ts2", 1 mili second later
            if (ts2 != ts) //If the position has moved in the meantime, the playback is still running
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Method to set Mute/UnMute Icon Visibilities
        /// </summary>
        private void MuteUnMuteIconsVisibility(bool IsMute)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                spMuteUnmute.Children.Clear();
                imgMuteUnMute.ToolTip = string.Empty;
                if (IsMute)
                {
                    if (m_resourceManager.GetObject("Mute") != null)
                    {
                        imgMuteUnMute.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Mute"));
                        imgMuteUnMute.ToolTip = m_resourceManager.GetString("txtMediaUnmute");
                    }
                }
                else
                {
                    if(m_resourceManager.GetObject("Unmute") != null)
                    {
                        imgMuteUnMute.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Unmute"));
                        imgMuteUnMute.ToolTip = m_resourceManager.GetString("txtMediaMute");
                    }
                }
                spMuteUnmute.Children.Add(imgMuteUnMute);
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Replaces spStop's child with imgStop carrying the stop tooltip. The Stop bitmap is
        /// loaded only when a Play resource is present; the tooltip is set either way.
        /// </summary>
        private void SetStopIcon()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                spStop.Children.Clear();
                if (m_resourceManager.GetObject("Play") != null)
                {
                    imgStop.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Stop"));
                }
                imgStop.ToolTip = m_resourceManager.GetString("txtMediaStop");
                spStop.Children.Add(imgStop);
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Puts the pause bitmap and tooltip on imgPlayPause. This is shown while playing, so the
        /// same button then pauses.
        /// </summary>
        private void SetPauseIcon()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                spPlayPause.Children.Clear();
                if(m_resourceManager.GetObject("Pause") != null)
                {
                    imgPlayPause.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Pause"));
                }
                imgPlayPause.ToolTip = m_resourceManager.GetString("txtMediaPause");
                spPlayPause.Children.Add(imgPlayPause);
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Puts the play bitmap back on imgPlayPause. Stop, pause, end of media, failure and reset
        /// all call it, so the button offers play again.
        /// </summary>
        private void SetPlayIcon()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                spPlayPause.Children.Clear();
                if (m_resourceManager.GetObject("Play") != null)
                {
                    imgPlayPause.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Play"));
                }
                imgPlayPause.ToolTip = m_resourceManager.GetString("txtMediaPlay");
                spPlayPause.Children.Add(imgPlayPause);
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// The method converts the saved audio file
        /// to wave format with the external converter.
        /// </summary>
        /// <param name="sourcePath">The location of the saved audio file.</param>
        /// <param name="destinationPath">The location of the converted wave file.</param>
        /// <param name="nAudioType">The audio type passed to the converter.</param>
        /// <returns>The converter's exit code, -1 if the converter
        /// could not be run.</returns>
        private int ConvertToAmrnb(string sourcePath, string destinationPath, int nAudioType)
        {
            try
            {
                string converterPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AmrToWaveConverter.exe");
                Process process = new Process();
                ProcessStartInfo processInfo = new ProcessStartInfo(converterPath);
                // Both paths are quoted so that spaces inside them survive. For example, type 1
                // gives "...\x-temp.wav" "...\x.wav" 1.
                processInfo.Arguments = string.Format("\"{0}\" \"{1}\" {2}", sourcePath, destinationPath, nAudioType); ;
                processInfo.UseShellExecute = false;
                processInfo.CreateNoWindow = true;
                process.StartInfo = processInfo;
                process.Start();
                process.WaitForExit(2 * 60 * 1000);
                int exitCode = process.ExitCode;
                return exitCode;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
            return -1;
        }

        /// <summary>
        /// The method will check for the Media records home
        /// directory.It the directory is present, files will be
        /// deleted also if it is not present, a new directory will
        /// be created.
        /// </summary>
        /// <param name="tempDir">The media records home directory</param>
        private void CreateDirectory(string tempDir)
        {
            try
            {
                if (Directory.Exists(tempDir))
                {
                    string[] filesPath = Directory.GetFiles(tempDir);
                    foreach (string eachFilePath in filesPath)
                    {
                        File.Delete(eachFilePath);
                    }
                }
                else
                {
                    Directory.CreateDirectory(tempDir);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The method saves the audio content to the
        /// designated location.
        /// </summary>
        /// <param name="content">The audio content.</param>
        /// <param name="destPath">The location of the saved file.</param>
        private int ConvertByteToAudioFormat(byte[] content, string destPath)
        {
            try
            {
                using (FileStream finalAudio = new FileStream(destPath, FileMode.Create))
                {
                    finalAudio.Write(content, 0, content.Length);
                    finalAudio.Close();
                }
                return 0;
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
            return -1;
        }

        /// <summary>
        /// Method to set audio playback source to MediaElement.
        /// </summary>
        private void SetSourceToMediaPlayer(string audioFilePath)
        {
            if (File.Exists(audioFilePath))
            {
                mediaElement.Source = new Uri(audioFilePath);
                mediaElement.Pause();
            }
            else
            {
                lblFileName.Text = string.Format(m_resourceManager.GetString("txtFileNotFound")); ;
            }
        }

        /// <summary>
        /// Turns the byte[] recording into a playable wave file in four steps: clear MediaRecords,
        /// write the bytes to a -temp.wav file, convert it with type 1 into a .wav, then set
        /// Source. Returns 0 on success. Returns -1 on null input or any failed step; each failed
        /// step leaves its own message in lblFileName.
        /// </summary>
        private int LoadRecordedFile(object tRecordingFile)
        {
            int iRetVal = -1;
            try
            {
                if (tRecordingFile == null)
                {
                    return iRetVal;
                }
                byte[] tContent = (byte[])tRecordingFile;
                string cwd = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string tempDir = Path.Combine(cwd, "MediaRecords");
                // Both names start with a 17-character local time stamp to the millisecond, so the
                // temp file and the converted file sit side by side as <stamp>-temp.wav and
                // <stamp>.wav.
                string recordTransportMediaFilePath = Path.Combine(tempDir, DateTime.Now.ToString("yyyyMMddhhmmssfff") + "-temp.wav");
                string audioFilePath = Path.Combine(tempDir, DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".wav");

                // Runs before the new files are written, so files from earlier loads are removed
                // first.
                CreateDirectory(tempDir);                
                if (ConvertByteToAudioFormat(tContent, recordTransportMediaFilePath) != 0)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPFormatFailed");
                    return iRetVal;
                }
                if (ConvertToAmrnb(recordTransportMediaFilePath, audioFilePath, 1) != 0)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPConversionFailed");
                    return iRetVal;
                }
                SetSourceToMediaPlayer(audioFilePath);
                iRetVal = 0;
            }
            catch (Exception) { lblFileName.Text = m_resourceManager.GetString("txtMPUnableToLoadRecord"); }
            return iRetVal;
        }


        /// <summary>
        /// Initialize UI contrl properties and attaches event handlers
        /// </summary>
        public void Initialize()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                imgStop.Source = ToWpfImage((System.Drawing.Image)m_resourceManager.GetObject("Stop"));
                imgStop.ToolTip = m_resourceManager.GetString("txtMediaStop");
                spStop.Children.Clear();
                spStop.Children.Add(imgStop);
                SetPlayIcon();
                SetStopIcon();
                MuteUnMuteIconsVisibility(false);
                seekBarSlider.IsEnabled = false;
                seekBarSlider.ToolTip = m_resourceManager.GetString("txtMediaSeekbar");
                volumeSlider.ToolTip = m_resourceManager.GetString("txtMediaVolume");
                //Attaching media player Volume to Sliders value
                volumeSlider.Minimum = 0;
                // The 0 to 1 range matches MediaElement.Volume. Setting 0.5 on both the slider and
                // the player keeps them in step from the start.
                volumeSlider.Maximum = 1;
                volumeSlider.Value = 0.5;
                mediaElement.Volume = 0.5;
                // Handlers for the images built in code. The KeyDown handlers route Enter to the
                // same logic as a click.
                imgStop.MouseDown += imgStop_MouseDown;
                imgStop.KeyDown += imgStop_KeyDown;
                imgMuteUnMute.MouseDown += imgMuteUnMute_MouseDown;
                imgMuteUnMute.KeyDown += imgMuteUnMute_KeyDown;
                imgPlayPause.MouseDown += imgPlayPause_MouseDown;
                imgPlayPause.KeyDown += imgPlayPause_KeyDown;
                // One tick per second drives the seek bar updates in timer_Tick.
                timerVideoTime.Interval = TimeSpan.FromSeconds(1);
                timerVideoTime.Tick += new EventHandler(timer_Tick);
                volumeSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(volumeSlider_ValueChanged);
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Enter acts like a click. Passing null arguments is fine because the click handlers never
        /// read them.
        /// </summary>
        private void imgStop_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                imgStop_MouseDown(null, null);
            }
        }

        private void imgPlayPause_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                imgPlayPause_MouseDown(null, null);
            }
        }

        private void imgMuteUnMute_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                imgMuteUnMute_MouseDown(null, null);
            }
        }

        /// <summary>
        /// Method will invoked to play the audio record
        /// </summary>
        public void Play()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (selectedAudioStream == null)
                {
                    lblFileName.Text = m_resourceManager.GetString("txtMPNoDataFound");
                    return;
                }
                if(LoadRecordedFile(selectedAudioStream) != 0)
                {
                    return;
                }
                mediaElement.Play();
                SetPauseIcon();
                timerVideoTime.Start();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Stops playback and restores the play icon. Source stays set, so the play/pause button
        /// can resume without reloading.
        /// </summary>
        public void Stop()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                mediaElement.Stop();
                SetPlayIcon();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Method to set playback recording details.
        /// </summary>
        public void SetRecordDetails(string msg)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                lblFileName.Text = msg;
            }));
        }

        /// <summary>
        /// Method to reset media player Source to NULL
        /// </summary>
        public void ResetMediaPlayer()
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                Dispatcher.Invoke(new Action(delegate
                {
                    mediaElement.Stop();
                    SelectedAudioStream = null;
                    mediaElement.Source = null;
                    seekBarSlider.Value = 0;
                    seekBarSlider.IsEnabled = false;
                    lblFileName.Text = string.Empty;
                    SetPlayIcon();
                }));
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Must be called before Initialize. It also subscribes the media opened, ended and failed
        /// handlers, so calling it twice subscribes them twice.
        /// </summary>
        public void SetResources(ResourceManager tResourceManager)
        {
            try
            {
                m_resourceManager = tResourceManager;
                mediaElement.MediaOpened += mediaElement_MediaOpened;
                mediaElement.MediaEnded += mediaElement_MediaEnded;
                mediaElement.MediaFailed += mediaElement_MediaFailed;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies Position, in seconds, to the seek bar unless a drag is under way. The new value
        /// raises seekBarSlider_ValueChanged, which, with isDragging false, sets Position from that
        /// value.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (!isDragging) //Here this routine will check whether the seek line is being dragged or not, only if this was not checked, the playback position was not being changed when seekline was being dragged.
                    seekBarSlider.Value = mediaElement.Position.TotalSeconds; //Seek Line's value will be changing continously as the playback progresses.
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Acts only when a Source is loaded. It stops playback, moves the seek bar to 0 (which
        /// sets Position to 0 through ValueChanged) and shows the play icon.
        /// </summary>
        private void imgStop_MouseDown(object sender, MouseButtonEventArgs args)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (mediaElement.Source != null)
                {
                    mediaElement.Stop();
                    seekBarSlider.Value = 0;
                    SetPlayIcon();
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// The method will be invoked on Mute/Unmute the audio playback.
        /// </summary>
        private void imgMuteUnMute_MouseDown(object sender, EventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (mediaElement.Volume > 0) // Checks for current volume value
                {
                    volValue = volumeSlider.Value; // Assign present volume value to a variable.
                    mediaElement.Volume = 0; // Set media player volume to zero
                    volumeSlider.Value = 0; // Set volume slider value to zero
                    MuteUnMuteIconsVisibility(true);
                }
                else
                {
                    volumeSlider.Value = volValue; // Sets volume slider value to assigned value
                    mediaElement.Volume = volValue; // Sets media player volume to last saved volume value
                    MuteUnMuteIconsVisibility(false);
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// IsPause picks the branch. When the media counts as paused and has no Source, it first
        /// loads SelectedAudioStream and returns if that load fails.
        /// </summary>
        private void imgPlayPause_MouseDown(object sender, EventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (IsPause())
                {
                    if(mediaElement.Source == null)
                    {
                        if (LoadRecordedFile(selectedAudioStream) != 0)
                        {
                            return;
                        }
                    }
                    mediaElement.Play();
                    SetPauseIcon();
                    timerVideoTime.Start();
                }
                else
                {
                    mediaElement.Pause();
                    SetPlayIcon();
                    timerVideoTime.Stop();
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Event Handler attached to Volume Slider
        /// </summary>
        private void volumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                Slider slider = e.OriginalSource as Slider;
                if (slider != null)
                {
                    mediaElement.Volume = slider.Value;
                    volumeSlider.Value = slider.Value;
                    if (volumeSlider.Value == 0)
                    {
                        MuteUnMuteIconsVisibility(true);
                    }
                    else
                    {
                        MuteUnMuteIconsVisibility(false);
                    }
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "EXIT :: " + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Repeats the ValueChanged update when a drag on the volume slider ends. The icon shows
        /// muted when the span built from the value is zero, as with a value of 0; a value of 0.4
        /// gives 0.4 s and the unmuted icon.
        /// </summary>
        private void volumeSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                mediaElement.Volume = volumeSlider.Value;
                TimeSpan timeSpan = TimeSpan.FromSeconds(volumeSlider.Value);
                if (timeSpan.TotalSeconds == 0)
                {
                    MuteUnMuteIconsVisibility(true);
                }
                else
                {
                    MuteUnMuteIconsVisibility(false);
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Event handler attached to MediaElement
        /// </summary>
        void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (mediaElement.NaturalDuration.HasTimeSpan)
                {
                    totalMediaDuration = mediaElement.NaturalDuration.TimeSpan;
                    seekBarSlider.Maximum = totalMediaDuration.TotalSeconds;
                    seekBarSlider.SmallChange = 1;
                    seekBarSlider.LargeChange = Math.Min(10, totalMediaDuration.TotalSeconds / 10);
                    seekBarSlider.IsEnabled = true;
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// At the end of the media, it rewinds the seek bar unless a drag is under way, stops
        /// playback so the next play starts from the beginning, halts the timer and shows the play
        /// icon.
        /// </summary>
        void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (!isDragging) //The seek line is reset only if it is not being dragged
                {
                    seekBarSlider.Value = 0;
                }
                mediaElement.Stop();
                timerVideoTime.Stop();
                SetPlayIcon();
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// On a playback error, it resets the seek bar, stops playback and the timer, restores the
        /// play icon and shows the failed-to-play message.
        /// </summary>
        void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                seekBarSlider.Value = 0;
                mediaElement.Stop();
                timerVideoTime.Stop();
                SetPlayIcon();
                lblFileName.Text = m_resourceManager.GetString("txtMPFailedToPlay");
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Set on DragStarted so that timer ticks and ValueChanged leave Position alone while the
        /// thumb moves.
        /// </summary>
        private void seekBarSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            isDragging = true; // A bool variable will be set true as soon as the seek bar is dragged. To avoid errors.
        }

        /// <summary>
        /// Clears isDragging first, then seeks once to where the thumb was dropped; for example, a
        /// value of 42.5 sets Position to 42.5 s.
        /// </summary>
        private void seekBarSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                isDragging = false; // Once the seek-line drag is finished, bool variable will be set false, so as the timer tick event gets hits and routines are executed properly
                mediaElement.Position = TimeSpan.FromSeconds(seekBarSlider.Value); //As the seek slider is dragged, the playback will continue from the position in which the slider is dropped.
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }

        /// <summary>
        /// Handles value changes made outside a drag, such as a click on the track, keyboard steps
        /// or the timer, and sets Position to the value in seconds. Assigning seekBarSlider.Value
        /// its own value raises nothing further. While isDragging is set, nothing moves until
        /// DragCompleted.
        /// </summary>
        private void seekBarSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + "ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                seekSlider = e.OriginalSource as Slider;
                if (seekSlider != null && !isDragging)
                {
                    seekBarSlider.Value = seekSlider.Value; //When the seek line value changes outside a drag, the playback will jump to that timestamp
                    mediaElement.Position = TimeSpan.FromSeconds(seekBarSlider.Value);
                }
                _logger.WriteLog(eLogMesssageType.DEBUG, DateTime.Now.ToUniversalTime().ToString() + " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger.WriteLog(eLogMesssageType.ERROR, string.Format("{0}:{1} ", DateTime.Now, ex.ToString()));
            }
        }
    }
}

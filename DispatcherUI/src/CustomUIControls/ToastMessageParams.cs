/*
 * Holds the settings for one toast: header, message, message type, the type and close images, and
 * how many milliseconds it stays. The constructor trims the message before storing it.
 */
using System.Windows.Media;

using ModuleLoader;

namespace CustomUIControls
{
    public class ToastMessageParams
    {
        public string Header { get; set; }
        public string Message { get; set; }
        public NotificationStatus MessageType { get; set; }
        /// <summary>
        /// Used by ToastMessage.Show as a Windows Forms timer interval in milliseconds, 5000 by
        /// default; values below 1 make Show fail and log.
        /// </summary>
        public int TimeToStay { get; set; }
        public ImageSource MessageTypeSrc { get; set; }
        public ImageSource CloseImageSrc { get; set; }

        public ToastMessageParams(string header, string message, NotificationStatus msgType, ImageSource msgTypeSrc, ImageSource closeImgSrc, int timeToStay = 5000)
        {
            Header = header;
            Message = TrimNewLine(message);
            MessageType = msgType;
            TimeToStay = timeToStay;
            MessageTypeSrc = msgTypeSrc;
            CloseImageSrc = closeImgSrc;
        }

        private string TrimNewLine(string message)
        {
            string trimmedMessage = message;
            // Trim removes leading and trailing white space, newlines included; a null message
            // throws NullReferenceException here.
            trimmedMessage = trimmedMessage.Trim();

            while (trimmedMessage.EndsWith("\n"))
            {
                trimmedMessage = trimmedMessage.Remove(trimmedMessage.Length - 1);
                trimmedMessage = trimmedMessage.Trim();
            }

            while (trimmedMessage.StartsWith("\n"))
            {
                trimmedMessage = trimmedMessage.Remove(0);
                trimmedMessage = trimmedMessage.Trim();
            }

            return trimmedMessage;
        }
    }
}

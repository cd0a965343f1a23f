using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace DispatchValidator
{
    /// <summary>
    /// Appends one line per call to the file at Helper.LogFilePath, optionally prefixed with a
    /// millisecond timestamp. The first call in the process deletes any existing file, so each run
    /// starts a fresh log, and later calls only append.
    /// </summary>
    public static class Logger
    {

        private static bool isFirstWrite = true;
        private static StringBuilder messages;        
        public static void LogMessage(string message,bool isDateRequired)
        {
            try
            {
                if (isFirstWrite)
                {
                    // Helper.LogFilePath must be set before the first call, because an empty path
                    // makes the append throw.
                    if (File.Exists(Helper.LogFilePath))
                    {
                        File.Delete(Helper.LogFilePath);
                    }
                    isFirstWrite = false;
                }
                messages = new StringBuilder();
                if (isDateRequired)
                {
                    // The prefix looks like "dd-MM-yyyy HH:mm:ss fff----> " followed by the
                    // message, using local time.
                    message = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss fff") + "----> " + message; 
                }
                List<string> messageList = new List<string>();
                messageList.Add(message);

                messages.Append(message);
                
                File.AppendAllText(Helper.LogFilePath, message.ToString() + Environment.NewLine);

                messages = new StringBuilder();

            }
            catch (Exception)
            {
                throw;
            }
            
        }

    }
}

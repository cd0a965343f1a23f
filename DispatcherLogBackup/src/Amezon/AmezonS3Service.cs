/*
 * Uploads log files to an S3 bucket and reports each step as messages on a dispatcher queue. The
 * constructor opens the logger queue before it builds the S3 client. UploadLogFile first checks
 * for the bucket by listing buckets and creates it when absent, then puts the file under a key
 * built from the root folder, the optional application version, the current local date and the
 * file name. Logging failures are swallowed, while upload failures are logged and rethrown.
 * UnInitializeAmazon closes the logger queue.
 */
#region using

using System;
using System.IO;
using Amazon.S3.Model;
using Amazon.S3;
using Dispatcher_Queue;
using DispatcherShared;
using Npgsql;
using LoggerLayer;

#endregion

namespace Amezon
{
    public class AmezonS3Service
    {
        #region Constants

        private const string S3_KEY = "s3_key";

        #endregion

        #region Variables

        private AmazonS3Client _amazonS3Client;
        private string _bucketName = string.Empty;
        private string _amezonsFolderName;
        private string _rootFolderName;
        /// <summary>
        /// Set only when ListBuckets returns this bucket name; while it is false, each upload
        /// repeats the bucket check.
        /// </summary>
        private bool _bucketExist = false;
        private string _applicationVersion = string.Empty;
        private Disp_QueueWrapper _loggerSenderWrapper;

        #endregion

        #region Constructors

        public AmezonS3Service(string accessKey,string seacretKey,string bucketName,string folderName,string applicationVersion)
        {
            // Runs first so that the logger queue exists before any other step posts a
            // notification.
            InitializeLogger();

            // The endpoint is the dispatcher.config setting s3_service_url (here a local S3 server); without it, AWS.
            string serviceUrl = DispatcherShared.SharedProperties.ServerConfiguraion.AppSettings.Settings["s3_service_url"]?.Value;
            // Without a service URL the client is fixed to the US East 1 region; with one,
            // path-style addressing puts the bucket name in the URL path rather than in the host
            // name.
            _amazonS3Client = string.IsNullOrEmpty(serviceUrl) ? new AmazonS3Client(accessKey, seacretKey, Amazon.RegionEndpoint.USEast1)
                : new AmazonS3Client(accessKey, seacretKey, new AmazonS3Config { ServiceURL = serviceUrl, ForcePathStyle = true });
            _bucketName = bucketName;
            _rootFolderName = folderName;
            _applicationVersion = applicationVersion;
        }

        #endregion

        #region Public Methods

        public void UploadLogFile(string logFilePath)
        {
            if (!_bucketExist)
            {
                 CreateAmezonBucket();
            }

            UploadToAmezon(logFilePath);
        }

        public void InitializeLogger()
        {
            Disp_QueueInitializationMessageFormat formatter = new Disp_QueueInitializationMessageFormat(false, QueueType.RequestType);
            _loggerSenderWrapper = new Disp_QueueWrapper(formatter, false);

            PostLoggertNotification(eLogMesssageType.Inform, "Logger sender for Dispatcher service initialized");
        }

        /// <summary>
        /// Sends one message labelled Log whose AppSpecific field holds the numeric message type
        /// and whose body is the local timestamp, a colon and the text; any exception is ignored so
        /// a logging failure never stops the caller.
        /// </summary>
        public void PostLoggertNotification(eLogMesssageType MsgType, string strLogMessage)
        {
            try
            {
                Disp_QueueMessage message = new Disp_QueueMessage();
                message.QueueMessageFormat.Label = "Log";
                message.QueueMessageFormat.AppSpecific = (int)MsgType;
                message.QueueMessageFormat.Body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + strLogMessage;
                _loggerSenderWrapper.SendMessage(message);
            }
            catch (Exception) { }
        }

        public void UnInitializeAmazon()
        {
            // Only the logger queue is released here; the S3 client is left as it is.
            if (_loggerSenderWrapper != null)
            {
                _loggerSenderWrapper.Uninitialize(true);
            }
        }

        #endregion

        #region Private Methods

        private void CreateAmezonBucket()
        {
            PostLoggertNotification(eLogMesssageType.Debug, "Checking S3 bucket with name " + _bucketName);

            var bucketResponse = _amazonS3Client.ListBuckets();

            // Names are compared exactly, case included, and the loop stops at the first match.
            foreach (var bucket in bucketResponse.Buckets)
            {
                if (bucket.BucketName == _bucketName)
                {
                    PostLoggertNotification(eLogMesssageType.Debug, "Bucket found we will not create it " + _bucketName);
                    _bucketExist = true;
                    break;
                }
            }
            if (!_bucketExist)
            {
                PostLoggertNotification(eLogMesssageType.Debug, "Bucket not found will create it " + _bucketName);
                // This method has no catch, so a failure to create the bucket propagates to
                // UploadLogFile's caller.
                _amazonS3Client.PutBucket(new Amazon.S3.Model.PutBucketRequest { BucketName = _bucketName });

                PostLoggertNotification(eLogMesssageType.Debug, "Created S3 bucket with name " + _bucketName);
            }

        }

        private void UploadToAmezon(string logFilePath)
        {
            try
            {
                string strLogName = Path.GetFileName(logFilePath);

                // The date folder comes from the local clock at upload time, not from the file
                // itself.
                string logFileFolder = DateTime.Now.ToString("dd-MM-yyyy");

                string strKey = "";
                // Example: root backup, file C:\logs\app.log and an empty version give
                // backup/<dd-MM-yyyy>/app.log; version v adds a level,
                // backup/v/<dd-MM-yyyy>/app.log. Files with the same name uploaded on the same day
                // get the same key.
                if (string.IsNullOrEmpty(_applicationVersion))
                {
                    strKey = _rootFolderName + "/" + logFileFolder + "/" + strLogName;
                }
                else
                {
                    strKey = _rootFolderName + "/" + _applicationVersion + "/" + logFileFolder + "/" + strLogName;
                }
                
                PutObjectRequest request = new PutObjectRequest();
                request.BucketName = _bucketName;
                request.Key = strKey;
                request.FilePath = logFilePath;
                request.UseChunkEncoding = false;
                _amazonS3Client.PutObject(request);

                PostLoggertNotification(eLogMesssageType.Inform, "Created new S3 Object with key " + strKey);
            }
            catch (Exception exc)
            {

                // The full exception text is queued as an Error message before the exception goes
                // back to the caller.
                PostLoggertNotification(eLogMesssageType.Error, exc.ToString());

                throw exc;

                
            }
        }
        #endregion
    }
}

/*
 * Uploads a file into an S3 bucket, creating the bucket when the account's bucket list does not
 * include it. The constructor builds the client from the upload details' key pair and fixes the
 * bucket name, the root folder and the application version. UploadLogFile then makes sure the
 * bucket exists and puts the file under a key that holds the version and the current date.
 */
using System;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using DispatcherShared;

namespace DispatchValidator
{
    public class AmezonS3Service
    {
        private const string S3_KEY = "s3_key";
        private AmazonS3Client _amazonS3Client;
        private string _amezonsFolderName;
        private string _rootFolderName;
        private string _bucketName = string.Empty;
        /// <summary>
        /// This is set only when ListBuckets finds the bucket. After CreateAmezonBucket creates the
        /// bucket, the flag stays false, so the next upload on the same instance lists the buckets
        /// again.
        /// </summary>
        private bool _bucketExist;
        private string _applicationVersion = string.Empty;

        public AmezonS3Service(UploadDetails uploadDetails)
        {
            // The endpoint is the dispatcher.config setting s3_service_url (here a local S3 server); without it, AWS.
            string serviceUrl = SharedProperties.ServerConfiguraion.AppSettings.Settings["s3_service_url"]?.Value;
            this._amazonS3Client = string.IsNullOrEmpty(serviceUrl) ? new AmazonS3Client(uploadDetails.AccessKey, uploadDetails.SecretKey)
                : new AmazonS3Client(uploadDetails.AccessKey, uploadDetails.SecretKey, new AmazonS3Config { ServiceURL = serviceUrl, ForcePathStyle = true });
            _bucketName = uploadDetails.BucketName;
            _rootFolderName = "UploadTest";
            // The version is copied here at construction. It appears in the key only if
            // Helper.Appversion was filled before this service was built.
            _applicationVersion = Helper.Appversion;
        }


        public void UploadLogFile(string logFilePath)
        {
            if (!_bucketExist)
            {
                CreateAmezonBucket();
            }
            UploadToAmezon(logFilePath);
        }

        private void CreateAmezonBucket()
        { 
            ListBucketsResponse response = _amazonS3Client.ListBuckets();
            foreach (S3Bucket bucket in response.Buckets)
            {
                // Bucket names are compared exactly, so a difference in case counts as a different
                // bucket.
                if (bucket.BucketName == _bucketName)
                {
                    _bucketExist = true;
                    break;
                }
            }
            if (!_bucketExist)
            {
                _amazonS3Client.PutBucket(new PutBucketRequest { BucketName = _bucketName });
            }
        }
        private void UploadToAmezon(string logFilePath)
        {
            try
            {
                string fileName = Path.GetFileName(logFilePath);
                // The date is written day first with dashes, taken from local time, and becomes
                // one folder level of the key.
                string todaysDate = DateTime.Now.ToString("dd-MM-yyyy");
                string s3Key = "";
                 // For C:\logs\run.log with version V, the key is
                 // UploadTest/V/<dd-MM-yyyy>/run.log. With a null or empty version, the V segment
                 // is left out.
                 if (string.IsNullOrEmpty(_applicationVersion))
                 {
                     s3Key = _rootFolderName + "/" + todaysDate + "/" + fileName;
                 }
                 else
                 {
                     s3Key = _rootFolderName + "/" + _applicationVersion + "/" +todaysDate + "/" + fileName;
                 }
                 PutObjectRequest request = new PutObjectRequest();
                 request.BucketName = _bucketName;
                 request.Key = s3Key;
                 request.FilePath = logFilePath;
                 // Single-chunk upload, which any S3 server takes (the local one has no chunked signing).
                 request.UseChunkEncoding = false;
                 _amazonS3Client.PutObject(request);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

using System;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;

namespace DispatchValidator
{
    public class AmezonS3Service
    {
        private const string S3_KEY = "s3_key";
        private AmazonS3Client _amazonS3Client;
        private string _amezonsFolderName;
        private string _rootFolderName;
        private string _bucketName = string.Empty;
        private bool _bucketExist;
        private string _applicationVersion = string.Empty;

        public AmezonS3Service(UploadDetails uploadDetails)
        {
            this._amazonS3Client = new AmazonS3Client(uploadDetails.AccessKey, uploadDetails.SecretKey);
            _bucketName = uploadDetails.BucketName;
            _rootFolderName = "UploadTest";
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
                if (bucket.BucketName == _bucketName)
                {
                    _bucketExist = true;
                    break;
                }
            }
            if (!_bucketExist)
            {
                _amazonS3Client.PutBucket(new PutBucketRequest().WithBucketName(_bucketName));
            }
        }
        private void UploadToAmezon(string logFilePath)
        {
            try
            {
                string fileName = Path.GetFileName(logFilePath);
                string todaysDate = DateTime.Now.ToString("dd-MM-yyyy");
                string s3Key = "";
                 if (string.IsNullOrEmpty(_applicationVersion))
                 {
                     s3Key = _rootFolderName + "/" + todaysDate + "/" + fileName;
                 }
                 else
                 {
                     s3Key = _rootFolderName + "/" + _applicationVersion + "/" +todaysDate + "/" + fileName;
                 }
                 PutObjectRequest request = new PutObjectRequest();
                 request.WithBucketName(_bucketName);
                 request.WithKey(s3Key);
                 request.WithFilePath(logFilePath);
                 _amazonS3Client.PutObject(request);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

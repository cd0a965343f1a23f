/*
 * Validates upload access by sending the component's file to its configured S3 bucket through a
 * new AmezonS3Service. Any S3 or file error propagates to the caller.
 */
using System;

namespace DispatchValidator
{
    public static class UploadValidator
    {
        private static AmezonS3Service _amezonS3Service;
        public static void Validate(ComponentDetail componentDetail)
        {
            try
            {
                _amezonS3Service = new AmezonS3Service(componentDetail.UploadInfo);
                _amezonS3Service.UploadLogFile(componentDetail.UploadInfo.FilePath);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

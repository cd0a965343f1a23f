namespace DispatchValidator
{
   public enum ValidationType
    {
       FileDownloader,
       ApplicationValidator,
       CDEWrapper,
       PostgresValidator,
       UploadValidator
    }

   public enum ComponentTypes
   {
       QueueValidation,
       AmezonUpload,
       ApplicationValidation,
       TCP_TLSValidation,
       CDE_TCPValidation
   }
}

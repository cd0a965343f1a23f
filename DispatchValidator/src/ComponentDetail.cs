/*
 * Data holders passed between the validators. ComponentDetail describes one component to check and
 * carries its outcome, while UploadDetails and CDEDetails hold the inputs for the S3 upload and
 * the network probes.
 */
using System.Collections.Generic;

namespace DispatchValidator
{
   public class ComponentDetail
    {

       public ComponentDetail()
       {
           IsValidationComplete = false;
       }

       public int ComponentID { get; set; }
       public string ComponentName { get; set; }
       public string ComponentUri { get; set; }
       /// <summary>
       /// ComponentValidator sets IsValid and ErrorMessage after each check, and ErrorMessage holds
       /// the full exception text on failure.
       /// </summary>
       public bool IsValid { get; set; }
       public string ErrorMessage { get; set; }
       public DownloadSettings ComponentOptions { get; set; }
       public ValidationType Validator { get; set; }
       public ComponentTypes ComponentType { get; set; }
       public UploadDetails UploadInfo { get; set; }
       public bool IsValidationComplete { get; set; }
       public CDEDetails CDEDetail { get; set; }
    }

   public class UploadDetails
   {
       public UploadDetails()
       {
           // The fields start as empty strings rather than null, so an unset bucket name reaches
           // S3 as "".
           AccessKey = string.Empty;
           SecretKey = string.Empty;
           BucketName = string.Empty;
           FilePath = string.Empty;
       }
       public string AccessKey { get; set; }
       public string SecretKey { get; set; }
       public string BucketName { get; set; }
       public string FilePath { get; set; }
   }

   public class CDEDetails
   {
       public CDEDetails()
       {
           // Both collections start empty, so probing a fresh CDEDetails makes no connections.
           PortToUri = new Dictionary<int, string>();
           AllPorts = new List<int>();
       }
       /// <summary>
       /// The key is a port and the value is a host name; a key of 0 stands for every port in
       /// AllPorts.
       /// </summary>
       public Dictionary<int, string> PortToUri { get; set; }
       public List<int> AllPorts { get; set; }
   }
}

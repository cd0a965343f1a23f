/*
 * Runs the check chosen by a component's Validator value and records the outcome on the component.
 * Success sets IsValid and clears ErrorMessage. Any exception stores its full text and is then
 * rethrown.
 */
using System;

namespace DispatchValidator
{
   public class ComponentValidator
    {
       public void ValidateComponent(ComponentDetail componentDetail)
       {
           try
           {
               switch (componentDetail.Validator)
               {
                   case ValidationType.FileDownloader:
                       FileDownloader.DownloadComponent(componentDetail);
                       break;
                   case ValidationType.PostgresValidator:
                       PostgresValidator.Validate(componentDetail);
                       break;
                   case ValidationType.OdbcValidator:
                       OdbcValidator.Validate(componentDetail);
                       break;
                   case ValidationType.UploadValidator:
                       UploadValidator.Validate(componentDetail);
                       break;
                   // CDEWrapper components get only the plain TCP probe, not the TLS handshake.
                   case ValidationType.CDEWrapper:
                       CDEValidator.ValidateTCPConnection(componentDetail);
                       break;
                   // ApplicationValidator runs no check and is still marked valid. A Validator
                   // value not listed here also falls through and counts as valid.
                   case ValidationType.ApplicationValidator:
                       break;
               }
               componentDetail.IsValid = true;
               componentDetail.ErrorMessage = string.Empty;
           }
           catch (Exception ex)
           {
               componentDetail.IsValid = false;
               componentDetail.ErrorMessage = ex.ToString();
               throw;
           }                      
       }
    }
}

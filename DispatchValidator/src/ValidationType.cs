/*
 * Names six validation kinds as enumeration constants, valued zero through five by default.
 */
namespace DispatchValidator
{
    public enum ValidationType
    {
        FileDownloader,
        PostgresValidator,
        OdbcValidator,
        UploadValidator,
        CDEWrapper,
        ApplicationValidator
    }
}

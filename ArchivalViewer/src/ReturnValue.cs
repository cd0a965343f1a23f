/*
 * Integer status codes: 0 means success and -1 means failure.
 */
namespace ArchivalViewer
{
    public sealed class ReturnValue
    {
        public const int nSuccess = 0;
        public const int nFailure = -1;
    }
}

/*
 * Defines the module, status, request type and backup mode enums for log backups. The database
 * layer stores Module, Status and RequestType as integers and casts them back on read, so
 * reordering members would change what stored rows mean.
 */
using Dispatcher_Log_Backup;
using Logs;

namespace Logs
{
    public enum Module
    {
        All,
        CDEWrapper,
        UI,
        DispatcherService,
        AppLauncher
    }

    public enum Status
    {
        Started,
        Zipped,
        Uploaded
    }

    public enum RequestType
    {
        Scheduled,
        Manual,
        Error
    }

    public enum LogBackupMode
    {
        Manual,
        Error
    }
}

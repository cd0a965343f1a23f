namespace DispatcherShared
{
    /// <summary>
    /// The typed queues of Dispatcher_Queue (DispatcherQueue). Disp_QueueHelper.GetQueueAndAddress knows the
    /// eQueueType* values; every other name is the same queue under the name its caller uses, so
    /// sender and receiver meet on one address. The value travels as one byte in the IPC header,
    /// and None stays 0 so that a message whose source was never set is not taken for eQueueTypeNwm.
    /// </summary>
    public enum QueueType
    {
        None = 0,
        eQueueTypeNwm,
        eQueueTypeHttp,
        eQueueTypeTcp,
        eQueueTypeGenericEngine,
        eQueueTypeLogger,
        eQueueTypeDBManager,
        eQueueTypeTimer,
        eQueueTypeAppLauncher,
        eQueueTypeUI,
        eQueueTypeLoggerBackup,
        eQueueTypeDispatcherService,
        eQueueTypeGeneric,

        // Only names handed to the launcher's process monitor with a component; no queue of their own.
        CDEWrapperInput,
        DispLogSender,

        // Logger of the UI process (LoggerLayerDLL receives).
        QUEUE_INPUTQUEUE = eQueueTypeLogger,
        LOGGER_LAYER = eQueueTypeLogger,
        SNDR = eQueueTypeLogger,
        FORMAT_PLAINTEXT = eQueueTypeLogger,
        LogQueue = eQueueTypeLogger,
        LOGGING_QUEUE = eQueueTypeLogger,
        logging = eQueueTypeLogger,
        CDE_LOGGER = eQueueTypeLogger,

        // Logger of the launcher, backup-service and report processes (LoggerLayer receives).
        AUDITLOGGER_DISPATCHER_QUEUE = eQueueTypeLoggerBackup,
        AppLauncherLogger = eQueueTypeLoggerBackup,
        RequestType = eQueueTypeLoggerBackup,

        TIMER_LAYER = eQueueTypeTimer,
        EXTERNALTIMER = eQueueTypeTimer,

        ENGINE_LAYER = eQueueTypeGenericEngine,
        FORMAT_XML = eQueueTypeGenericEngine,
        CDE_ENGINE = eQueueTypeGenericEngine,

        FORMAT_NORMAL = eQueueTypeTcp,

        ZMQWriter = eQueueTypeHttp,

        DB_DATA_RECEIVER = eQueueTypeDBManager,
        CDE_DATABASE = eQueueTypeDBManager,

        MODULE_LOADER_QUEUE = eQueueTypeGeneric,
        CDE_APPLAUNCHER = eQueueTypeGeneric,

        // The launcher's IPC queue (between processes).
        Applauncher = eQueueTypeAppLauncher,
        Send = eQueueTypeAppLauncher,
        OpenOutgoingQueue = eQueueTypeAppLauncher,
        LAUNCHER_INCOMING_QUEUE = eQueueTypeAppLauncher,
        AD_APPLAUNCHER = eQueueTypeAppLauncher,
        ENGINE_QUEUE = eQueueTypeAppLauncher,
        ClientComponent = eQueueTypeAppLauncher,

        // The UI's IPC queue (between processes).
        LogUploadToRLS = eQueueTypeUI,
        CDE_DISPATCHER = eQueueTypeUI,
        APP_QUEUE = eQueueTypeUI,
        EngineComponent = eQueueTypeUI,
    }
}

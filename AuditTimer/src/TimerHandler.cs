/*
 * Runs a worker thread that takes TimerMessage requests from the timer-layer queue, starts
 * System.Timers timers for them and reports expiries to the engine layer. Start requests keep
 * entries in _timerCommands, and monitor requests keep entries per MonitorId in
 * _timerTransactionCommands. Each start creates an AuditTimer whose interval comes from
 * TimerParams. When a timer elapses on a pool thread, the expired entries are marked and sent back
 * through the timer-layer queue, so the worker thread itself removes them and forwards an
 * engine-layer message. ZMQInitialize must run before Initialize, because every path logs through
 * the sender it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonInterfaceInfrastructure;
using ModuleLoader;
using System.ComponentModel;
using System.Threading;
using DispatcherShared;
using Dispatcher_Queue;
using System.Messaging;
using System.Timers;
using System.Reflection;

namespace AuditTimer
{
  /// <summary>
  /// START and STOP share the values of StartCommand and StopCommand, so the switch in
  /// ParseTimerMessage handles them under those cases.
  /// </summary>
  public enum TimerMessageType
  {
    StartCommand,
    StopCommand,
    StartMonitor,
    StopMonitor,
    START = StartCommand,
    STOP = StopCommand
  }
  /// <summary>
  /// Instances travel as queue message bodies, both as requests into the worker and as expiry
  /// notices sent back to it.
  /// </summary>
  [Serializable]
  public class TimerMessage
  {
    public TimerMessage()
    {
      // The stamp is taken at construction, not at receipt; transaction timers age entries against
      // it, and HandleExpiredMessage matches on it together with TimerCommand.
      IncommingTimeStamp = DateTime.Now;
    }
    public bool IsExpired { get; set; }
    public string MonitorId { get; set; }
    public System.DateTime IncommingTimeStamp { get; set; }
    public TimerMessageType TimerMessageType { get; set; }
    public Command TimerCommand { get; set; }
    public bool IsRecursive { get; set; }
    public bool IsGenericTimeOut { get; set; }
  }

  public class TimerHandler : ITimerHandler
  {
    BackgroundWorker _backgroundWorker = null;
    /// <summary>
    /// Created lazily by GetTimerHandler; the private constructor makes that the only way to get an
    /// instance.
    /// </summary>
    private static TimerHandler _timerHandler = null;
    private TimerParams _timerParams = null;
    private IModuleLoader _moduleLoader = null;
    private Disp_QueueWrapper _engineSenderWrapper = null;
    private Disp_QueueWrapper _loggerSenderWrapper = null;
    private Disp_QueueWrapper _timerRecieverWrapper = null;
    private Disp_QueueWrapper _timerSenderWrapper = null;

    /// <summary>
    /// Holds one mark per successful stop; DisposeTimers removes a single occurrence when a timer
    /// of that command ticks, so two stops mark two timers.
    /// </summary>
    private List<Command> _stoppedCommands = new List<Command>();
    /// <summary>
    /// Timer callbacks run on pool threads while the worker thread adds and removes, which is why
    /// each list has its own lock.
    /// </summary>
    private List<TimerMessage> _timerCommands = new List<TimerMessage>();
    private List<TimerMessage> _timerTransactionCommands = new List<TimerMessage>();
    /// <summary>
    /// Entries that a timer callback has posted as expired and the worker thread has not yet
    /// handled.
    /// </summary>
    private List<TimerMessage> _expiredCommands = new List<TimerMessage>();
    private List<Command> _timersCreated = new List<Command>();
    /// <summary>
    /// StartTimer takes _lockerTimerParams while its callers hold _lockerTimerCommand or
    /// _lockerTimerTransactionalCommand; no path here holds _lockerTimerParams while taking another
    /// lock.
    /// </summary>
    private static readonly Object _lockerTimerCommand = new Object();
    private static readonly Object _lockerTimerTransactionalCommand = new Object();
    private static readonly Object _lockerTimerParams = new Object();
    private static readonly Object _lockerStoppedCommands = new Object();
    private static readonly Object _lockerExpiredCommands = new Object();

    private TimerHandler()
    {
      // The receiving queue exists from construction, but the sending queues come only from
      // ZMQInitialize.
      _timerRecieverWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(true, DispatcherShared.QueueType.TIMER_LAYER), false);
    }

    public static ITimerHandler GetTimerHandler()
    {
      if (_timerHandler == null)
      {
        _timerHandler = new TimerHandler();
      }
      return _timerHandler;
    }

    public int StartProcessing()
    {
      return 0;
    }

    /// <summary>
    /// Stores the loader and parameters and starts the worker; a failure returns -1 after logging,
    /// and that logging also needs ZMQInitialize to have run.
    /// </summary>
    public int Initialize(IModuleLoader moduleLoader, TimerParams timerParams)
    {
      int retVal = 0;
      try
      {
        _moduleLoader = moduleLoader;
        _timerParams = timerParams;
        _backgroundWorker = new BackgroundWorker();
        _backgroundWorker.WorkerReportsProgress = true;
        _backgroundWorker.WorkerSupportsCancellation = true;
        _backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
        CreateAndStartMessageQueue();
        _backgroundWorker.RunWorkerAsync();
      }
      catch (Exception ex)
      {
        retVal = -1;
        PostLoggertNotification(eLogMesssageType.ERROR, "", ex.ToString());
      }
      return retVal;
    }
    
    public void UpdateTimerInfo(TimerInfo timerInfo)
    {
      // SingleOrDefault throws when two entries share a command, and a missing match is ignored.
      // Only ExpiryDuration is copied, and running timers keep the Interval they were started
      // with.
      TimerInfo existingInfo = _timerParams.Timers.Where(obj => obj.TimerCommand == timerInfo.TimerCommand).SingleOrDefault();
      if (existingInfo != null)
      {
        existingInfo.ExpiryDuration = timerInfo.ExpiryDuration;
      }
    }

    public int UnInitialize()
    {
      int retVal = 0;
      try
      {
        if (_backgroundWorker != null)
        {
          // Removing with a new delegate works because delegates for the same method and target
          // compare equal.
          _backgroundWorker.DoWork -= new DoWorkEventHandler(backgroundWorker_DoWork);
        }
      }
      catch (Exception exception)
      {
        PostLoggertNotification(eLogMesssageType.ERROR, "", exception.ToString());
      }
      return retVal;
    }

    void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      PostLoggertNotification(eLogMesssageType.INFO, "", "STARTED AUDIT TIMER THREAD.");
      Thread.CurrentThread.Name = "Audit Timer";
      // Registers the worker with the heartbeat monitor under the name just set, so the name must
      // be assigned first.
      _moduleLoader.GetHeartBeatInterface().RegisterThread(new ThreadMonitor(System.Threading.Thread.CurrentThread.Name, System.Threading.Thread.CurrentThread));
      while (true)
      {
        try
        {
          // A null result means nothing arrived during the wait, and the loop simply polls again.
          Disp_QueueMessage message = _timerRecieverWrapper.ReceieveMessage(100);
          if (message == null)
          {
            continue;
          }
          int messageType = message.QueueMessageFormat.AppSpecific.Value;
          TimerMessage timerMessage = (TimerMessage)message.QueueMessageFormat.Body;
          // Expiry notices come from this handler's own timer callbacks via _timerSenderWrapper;
          // every other message is a request.
          if (timerMessage.IsExpired)
          {
            HandleExpiredMessage(timerMessage);
          }
          else
          {
            ParseTimerMessage(timerMessage);
          }
        }
        catch (MessageQueueException ex)
        {
          // IOTimeout is the normal result of a receive that finds no message, so only other queue
          // errors are logged.
          if (ex.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
          {
            PostLoggertNotification(eLogMesssageType.ERROR, "", ex.ToString());
          }
        }
        catch (Exception exception)
        {
          PostLoggertNotification(eLogMesssageType.ERROR, "", exception.ToString());
        }
      }
    }

    public void ZMQInitialize()
    {
      _loggerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.LOGGER_LAYER), false);
      _engineSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.ENGINE_LAYER), false);
      _timerSenderWrapper = new Disp_QueueWrapper(new Disp_QueueInitializationMessageFormat(false, DispatcherShared.QueueType.TIMER_LAYER), false);
    }
    
    /// <summary>
    /// Runs on the worker thread for expiry notices: it clears the entry from the lists and
    /// forwards it to the engine.
    /// </summary>
    private void HandleExpiredMessage(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      // For an expired monitor entry with a non-empty MonitorId, this removes it by MonitorId and
      // command and sets no stop mark, so the timer keeps serving other transactions.
      if (timerMessage.TimerMessageType == TimerMessageType.StartMonitor)
      {
        HandleStopMonitorCommand(timerMessage);
      }
      else if (timerMessage.TimerMessageType == TimerMessageType.StartCommand && timerMessage.IsRecursive == false)
      {
        // Recursive starts keep their entry so that the next tick finds it again; only one-shot
        // entries are removed.
        lock (_lockerTimerCommand)
        {
          // Only the entry that fired is dropped; its one-shot timer is already gone, so no stop mark is set.
          int index = _timerCommands.FindIndex(item => item.TimerCommand == timerMessage.TimerCommand && item.IncommingTimeStamp == timerMessage.IncommingTimeStamp);
          if (index >= 0)
          {
            _timerCommands.RemoveAt(index);
          }
        }
      }
      lock (_lockerExpiredCommands)
      {
        // Matches on command, stamp and MonitorId, so the notice read from the queue clears the
        // entry the timer callback added.
        _expiredCommands.RemoveAll(item => item.TimerCommand == timerMessage.TimerCommand && item.IncommingTimeStamp == timerMessage.IncommingTimeStamp && string.Compare(item.MonitorId, timerMessage.MonitorId) == 0);
      }

      Disp_QueueMessage queueMessage = CreateEngineLayerMessage(timerMessage);
      _engineSenderWrapper.SendMessage(queueMessage);
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }
    /// <summary>
    /// For command X with IsGenericTimeOut false, the task and AppSpecific are both X. With it
    /// true, both become TIMER_GENERIC and X moves to subCommand.
    /// </summary>
    private Disp_QueueMessage CreateEngineLayerMessage(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      CEngineLayerMessage engineLayerMessage = new CEngineLayerMessage();
      Disp_QueueMessage queueMessage = new Disp_QueueMessage();
      engineLayerMessage.m_nTask = timerMessage.TimerCommand;
      queueMessage.QueueMessageFormat.AppSpecific = (int)timerMessage.TimerCommand;
      if (timerMessage.IsGenericTimeOut)
      {
        engineLayerMessage.m_nTask = Command.TIMER_GENERIC;
        engineLayerMessage.subCommand = timerMessage.TimerCommand;
        queueMessage.QueueMessageFormat.AppSpecific = (int)Command.TIMER_GENERIC;
      }
      queueMessage.QueueMessageFormat.Label = "Timer";
      queueMessage.QueueMessageFormat.Body = engineLayerMessage;
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      return queueMessage;
    }

    private void ParseTimerMessage(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

      switch (timerMessage.TimerMessageType)
      {
        case TimerMessageType.StartCommand:
          HandleStartCommand(timerMessage);
          break;
        case TimerMessageType.StartMonitor:
          HandleStartMonitorCommand(timerMessage);
          break;
        case TimerMessageType.StopCommand:
          HandleStopCommand(timerMessage);
          break;
        case TimerMessageType.StopMonitor:
          HandleStopMonitorCommand(timerMessage);
          break;
        default:
          PostLoggertNotification(eLogMesssageType.ERROR, "", "INVALID TIMER TYPE.");
          break;
      }

      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Adding and starting under one lock means a callback for this entry, which takes the same
    /// lock, cannot search the list before the entry is in it.
    /// </summary>
    private void HandleStartCommand(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

      lock (_lockerTimerCommand)
      {
        _timerCommands.Add(timerMessage);
        StartTimer(timerMessage);
      }

      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Removes every pending entry of the command and leaves one stop mark only if something was
    /// removed, so a stop with nothing pending disposes no later timer.
    /// </summary>
    private void HandleStopCommand(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      int removedCount = 0;
      lock (_lockerTimerCommand)
      {
        removedCount = _timerCommands.RemoveAll(item => item.TimerCommand == timerMessage.TimerCommand);
      }
      if (removedCount > 0)
      {
        lock (_lockerStoppedCommands)
        {
          _stoppedCommands.Add(timerMessage.TimerCommand);
        }
      }
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// A repeated request with the same MonitorId and command is ignored and starts no second
    /// timer.
    /// </summary>
    private void HandleStartMonitorCommand(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

      lock (_lockerTimerTransactionalCommand)
      {
        TimerMessage item = _timerTransactionCommands.Find(delegate(TimerMessage obj)
          {
            return string.Compare(obj.MonitorId, timerMessage.MonitorId) == 0 && obj.TimerCommand == timerMessage.TimerCommand;
          });
        if (item == null)
        {
          _timerTransactionCommands.Add(timerMessage);
          // Each transaction gets its own timer (_timersCreated is never added to, so this check
          // always passes); every timer takes all expired entries of its command out of the list,
          // and a transaction timer that finds none is released.
          if (_timersCreated.Contains(timerMessage.TimerCommand) == false)
          {
            StartTimer(timerMessage);
          }
        }
      }

      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// An empty MonitorId removes every monitor entry of the command and leaves a stop mark. A
    /// given MonitorId removes only that entry and leaves no mark, so the command's other timers
    /// keep running.
    /// </summary>
    private void HandleStopMonitorCommand(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      int removedCount = 0;
      lock (_lockerTimerTransactionalCommand)
      {
        if (string.IsNullOrEmpty(timerMessage.MonitorId))
        {
          removedCount = _timerTransactionCommands.RemoveAll(item => item.TimerCommand == timerMessage.TimerCommand);
        }
        else
        {
          _timerTransactionCommands.RemoveAll(item => string.Compare(item.MonitorId, timerMessage.MonitorId) == 0 && item.TimerCommand == timerMessage.TimerCommand);
        }
      }
      if (removedCount > 0 && string.IsNullOrEmpty(timerMessage.MonitorId))
      {
        lock (_lockerStoppedCommands)
        {
          _stoppedCommands.Add(timerMessage.TimerCommand);
        }
      }
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// No SynchronizingObject is set, so this runs on a thread-pool thread and shares the lists
    /// with the worker only through the locks.
    /// </summary>
    private void timerItem_Elapsed(object sender, ElapsedEventArgs e)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      AuditTimer auditTimer = (AuditTimer)sender;
      try
      {
        if (auditTimer.IsTransactionTimer)
        {
          List<TimerMessage> expiredTimer = null;
          double seconds;
          lock (_lockerTimerParams)
          {
            // The duration is read on every tick, so transaction entries age against whatever
            // duration TimerParams returns at that moment.
            seconds = _timerParams.GetCommandsExpiryDuration(auditTimer.AuditCommand);
          }
          lock (_lockerTimerTransactionalCommand)
          {
            // Example: with 30 seconds, an entry stamped at t qualifies on a tick after t+30 s. An
            // entry stamped later stays in the list for a later tick of a recurring timer.
            expiredTimer = _timerTransactionCommands.FindAll(item => item.TimerCommand == auditTimer.AuditCommand && item.IncommingTimeStamp.AddSeconds(seconds) < DateTime.Now);
            _timerTransactionCommands.RemoveAll(item => expiredTimer.Contains(item));
          }
          if (expiredTimer != null)
          {
            // Expired entries are taken out of the list as they are found, so each is posted once
            // even when several timers scan the same command.
            lock (_lockerExpiredCommands)
            {
              _expiredCommands.AddRange(expiredTimer);
            }
            // Each entry is marked expired and queued to the worker; an empty list sends nothing.
            PostExpiredMessages(expiredTimer);
            if (expiredTimer.Count == 0)
            {
              // Nothing is left for this timer to report, so it is released below.
              auditTimer.AutoReset = false;
            }
          }
        }
        else
        {
          TimerMessage item;
          lock (_lockerTimerCommand)
          {
            // Takes the first pending entry of the command; its stamp lets HandleExpiredMessage
            // remove exactly this entry.
            item = _timerCommands.Find(obj => obj.TimerCommand == auditTimer.AuditCommand);
          }
          if (item != null)
          {
            item.IsExpired = true;
            lock (_lockerExpiredCommands)
            {
              _expiredCommands.Add(item);
            }
            // The expiry goes through the timer-layer queue rather than to the engine directly, so
            // list removal and engine delivery happen on the worker thread.
            Disp_QueueMessage deMessage = GetTimerQueueMessage(item);
            _timerSenderWrapper.SendMessage(deMessage);
          }
        }
        // Runs after either branch, so a stop mark or a cleared AutoReset takes effect on the tick
        // that saw it.
        DisposeTimers(auditTimer);
      }
      catch (Exception exception)
      {
        // Only the exception message is logged here, without the stack trace.
        PostLoggertNotification(eLogMesssageType.ERROR, "", exception.Message.ToString());
      }
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Disposes the timer when it is one-shot, when its AutoReset was cleared, or when a stop mark
    /// for its command is present; consuming the mark means each stop releases at most one timer.
    /// </summary>
    private void DisposeTimers(AuditTimer auditTimer)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      bool isStopped = false;
      lock (_lockerStoppedCommands)
      {
        isStopped = _stoppedCommands.Contains(auditTimer.AuditCommand);
        if (isStopped)
        {
          _stoppedCommands.Remove(auditTimer.AuditCommand);
        }
      }
      if (auditTimer.AutoReset == false || isStopped)
      {
        auditTimer.Enabled = false;
        auditTimer.Dispose();
      }
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    private Disp_QueueMessage GetTimerQueueMessage(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      Disp_QueueMessage queueMessage = new Disp_QueueMessage();
      queueMessage.QueueMessageFormat.Label = "Timer";
      // Expiry notices carry this fixed AppSpecific value; the worker routes them by the body's
      // IsExpired flag, not by this value.
      queueMessage.QueueMessageFormat.AppSpecific = 7;
      queueMessage.QueueMessageFormat.Body = timerMessage;
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      return queueMessage;
    }

    private void PostExpiredMessages(List<TimerMessage> timerMessages)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      foreach (TimerMessage item in timerMessages)
      {
        item.IsExpired = true;
        Disp_QueueMessage queueMessage = GetTimerQueueMessage(item);
        _timerSenderWrapper.SendMessage(queueMessage);
      }
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    public void CreateAndStartMessageQueue()
    {
    }

    /// <summary>
    /// A non-empty MonitorId makes the new timer a transaction timer, and IsRecursive decides
    /// whether it repeats.
    /// </summary>
    private void StartTimer(TimerMessage timerMessage)
    {
      PostLoggertNotification(eLogMesssageType.DEBUG, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
      AuditTimer timerItem = new AuditTimer();
      timerItem.IsTransactionTimer = string.IsNullOrEmpty(timerMessage.MonitorId) == false;
      timerItem.AuditCommand = timerMessage.TimerCommand;
      double interval = 0;
      lock (_lockerTimerParams)
      {
        // The duration is in seconds and Interval is in milliseconds, so 30 s becomes 30000 ms.
        // Setting an Interval of zero or less throws ArgumentException.
        interval = _timerParams.GetCommandsExpiryDuration(timerMessage.TimerCommand) * 1000;
      }
      timerItem.Interval = interval;
      timerItem.AutoReset = timerMessage.IsRecursive;
      // The handler is attached before Start so that no tick is missed.
      timerItem.Elapsed += new ElapsedEventHandler(timerItem_Elapsed);
      timerItem.Start();

      PostLoggertNotification(eLogMesssageType.DEBUG, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Example: a DEBUG message "ENTER::A.B " with no transaction id gives the body
    /// "TIMERLAYER\t\tENTER::A.B"; with id "42" it reads "TIMERLAYER\t\tTXNID : 42 ENTER::A.B". The
    /// log level goes into AppSpecific.
    /// </summary>
    public void PostLoggertNotification(eLogMesssageType MsgType, string strTransactionID, string strLogMessage)
    {
      string strMessage = string.Empty;
      Disp_QueueMessage queueMessage = new Disp_QueueMessage();
      queueMessage.QueueMessageFormat.Label = "Log";
      queueMessage.QueueMessageFormat.AppSpecific = (int)MsgType;

      strMessage = "TIMERLAYER" + "\t\t";

      if (string.IsNullOrEmpty(strTransactionID) == false)
      {
        strMessage += "TXNID : " + strTransactionID + " ";
      }

      strMessage += strLogMessage.Trim();

      queueMessage.QueueMessageFormat.Body = strMessage;

      // _loggerSenderWrapper is set only by ZMQInitialize, so every logging call, including those
      // in Initialize, depends on that call running first.
      _loggerSenderWrapper.SendMessage(queueMessage);
    }
  }
}

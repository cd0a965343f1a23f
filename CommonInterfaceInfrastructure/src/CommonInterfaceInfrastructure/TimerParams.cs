using System.Collections.Generic;
using System.Linq;
using ModuleLoader;

namespace CommonInterfaceInfrastructure
{
    /// <summary>
    /// Expiry duration, in seconds, of one timer command.
    /// </summary>
    public class TimerInfo
    {
        public int ExpiryDuration { get; set; }
        public Command TimerCommand { get; set; }
    }

    /// <summary>
    /// The registered timer commands. A command not registered here (a generic command
    /// time-out) expires after DefaultExpiryDuration seconds.
    /// </summary>
    public class TimerParams
    {
        public const int DefaultExpiryDuration = 60;

        public TimerParams()
        {
            Timers = new List<TimerInfo>();
        }

        public List<TimerInfo> Timers { get; set; }

        public double GetCommandsExpiryDuration(Command command)
        {
            TimerInfo timerInfo = Timers.FirstOrDefault(item => item.TimerCommand == command);
            return timerInfo != null ? timerInfo.ExpiryDuration : DefaultExpiryDuration;
        }
    }
}

/*
 * Timer that also records which command it serves and whether it tracks transactions.
 */
using System.Timers;
using ModuleLoader;

namespace AuditTimer
{
  public class AuditTimer : Timer
  {
    public AuditTimer() : base() { }

    public bool IsTransactionTimer { get; set; }

    public Command AuditCommand { get; set; }
  }
}

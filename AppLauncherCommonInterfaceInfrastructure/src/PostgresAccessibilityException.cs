using System;

namespace AppLauncherCommonInterfaceInfrastructure
{
    /// <summary>
    /// The launcher's PostgreSQL server could not be prepared, started or reached.
    /// </summary>
    public class PostgresAccessibilityException : Exception
    {
        public PostgresAccessibilityException(string message) : base(message)
        {
        }
    }
}

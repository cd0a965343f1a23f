/*
 * Event arguments carrying a single positionIndex value for monitor group events.
 */
using System;

namespace DravaVel
{
    /// <summary>
    /// MonitorGroupEventArgs
    /// </summary>
    public class MonitorGroupEventArgs : EventArgs
    {
        public int positionIndex { get; set; }
    }
}

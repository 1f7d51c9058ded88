using System.Timers;
using HomeSeerAPI;

namespace HSPI_Solnorex.Solnorex.Classes
{
    /// <summary>
    /// Every ten seconds writes the seconds since the last ResetCount into the device at _ref.
    /// </summary>
    internal class WatchdogTimer
    {
        private Timer _watchdogTimer;
        private int _ref;
        private double _count;

        private IHSApplication _hs;

        public WatchdogTimer(IHSApplication hs, int deviceRef)
        {
            _watchdogTimer = new Timer();
            _watchdogTimer.Elapsed += WatchdogElapsedEvent;
            _watchdogTimer.AutoReset = true;
            _watchdogTimer.Enabled = false;
            // Fixed at 10 seconds; the +10 in the handler must match it for the count to stay in
            // seconds.
            _watchdogTimer.Interval = 10000;

            _ref = deviceRef;
            _hs = hs;
            _count = 0;
        }

        public void Start()
        {
            _watchdogTimer.Enabled = true;
        }

        public void Stop()
        {
            _watchdogTimer.Stop();
        }

        public void ResetCount()
        {
            lock (_watchdogTimer) _count = 0;
        }

        private void WatchdogElapsedEvent(object source, ElapsedEventArgs e)
        {
            // The value is written before the increment, so the first tick after a reset shows 0,
            // the next 10, and so on. The lock keeps a reset from another thread from being
            // overwritten by the increment.
            lock (_watchdogTimer)
            {
                _hs.SetDeviceValueByRef(_ref, _count, true);
                _count += 10;
            }
        }
    }
}

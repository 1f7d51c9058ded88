/*
 * Sends one fixed command path to a device at a given IP, over and over. The constructor prepares
 * a disabled, auto-repeating timer, and Start supplies the logger and the interval and enables it.
 * On each tick the code builds the path, logs a copy with the token and IP masked, and makes the
 * request through a fresh SolnorexConnector, waiting for it to finish.
 */
using System.Timers;

namespace HSPI_Solnorex.Solnorex.Classes
{
    internal class PollTimer
    {
        private Timer _pollTimer;

        private Utils _utils;
        private readonly string _ip;
        private readonly string _commandTemplate;
        private readonly string _makerToken;

        public PollTimer(string ip, string commandTemplate, string makerToken)
        {
            _pollTimer = new Timer();
            _pollTimer.Elapsed += PollElapsedEvent;
            _pollTimer.AutoReset = true;
            _pollTimer.Enabled = false;

            _commandTemplate = commandTemplate;
            _ip = ip;
            _makerToken = makerToken;
        }

        public void Start(int pollRate, Utils utils)
        {
            _utils = utils;

            // interface expects seconds, Timer interface expects milliseconds; as with Rate, zero
            // or less stops polling
            Rate = pollRate;

            _pollTimer.Enabled = pollRate > 0;
        }

        public void Stop()
        {
            _pollTimer.Stop();
        }

        /// <summary>
        /// A positive value changes only the interval and doesn't start a stopped timer, because
        /// only Start enables it; for example, 30 becomes 30000 ms.
        /// </summary>
        public int Rate { set { if (value > 0) _pollTimer.Interval = value * 1000;
                else _pollTimer.Stop();
            } }

        private void PollElapsedEvent(object source, ElapsedEventArgs e)
        {
            var commandPath = _commandTemplate + "?" + _makerToken ;
            _utils.Log("http://###IP###" + commandPath.Replace(_makerToken,"###Token###"), LogType.Debug);

            var connector = new SolnorexConnector(_utils);
            connector.SetDeviceStateAsync(_ip, commandPath).GetAwaiter().GetResult();
        }
    }
}

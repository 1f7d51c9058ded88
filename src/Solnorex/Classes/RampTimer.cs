/*
 * Steps a device level by one unit per tick, from a starting value toward a target, and sends the
 * new level in the request path on each step. Start sets both levels and the interval, then
 * enables the timer. Each tick moves _currentLevel one unit toward _targetLevel, builds template +
 * level + "?" + token, logs a masked copy and waits for the request. The tick that finds the two
 * levels equal stops the timer and sends nothing. Active and TargetLevel let callers see whether a
 * ramp is running and where it is headed.
 */
using System.Timers;

namespace HSPI_Solnorex.Solnorex.Classes
{
    internal class RampTimer
    {
        private Timer _rampTimer;
        private int _currentLevel;
        private int _targetLevel;

        private Utils _utils;
        private readonly string _ip;
        private readonly string _commandTemplate;
        private readonly string _makerToken;

        public RampTimer(string ip, string commandTemplate, string makerToken)
        {
            _rampTimer = new Timer();
            _rampTimer.Elapsed += RampElapsedEvent;
            _rampTimer.AutoReset = true;
            _rampTimer.Enabled = false;

            _commandTemplate = commandTemplate;
            _ip = ip;
            _makerToken = makerToken;
        }

        public void Start(int currentLevel, int targetLevel, int rampRate, Utils utils)
        {
            _utils = utils;

            _currentLevel = currentLevel;
            _targetLevel = targetLevel;

            // Ramp Rate is 10x millseconds from HS interface
            _rampTimer.Interval = rampRate * 10;

            _rampTimer.Enabled = true;
        }

        public void Stop()
        {
            _rampTimer.Stop();
        }

        public int Rate
        {
            set
            {
                if (value > 0)
                    _rampTimer.Interval = value * 10;
                else
                    _rampTimer.Stop();
            }
        }

        /// <summary>
        /// Turns false once the tick that reaches the target stops the timer, or after Stop or a
        /// non-positive Rate.
        /// </summary>
        public bool Active { get { return _rampTimer.Enabled; } }

        public int TargetLevel { get { return _targetLevel; } }

        private void RampElapsedEvent(object source, ElapsedEventArgs e)
        {
            // A tick that comes while the previous one is still sending its step is skipped, so the
            // level moves one step at a time and the steps go out in order.
            if (!System.Threading.Monitor.TryEnter(_rampTimer)) return;
            try
            {
                var update = true;
                if (_currentLevel < _targetLevel)
                    _currentLevel++;
                else if (_currentLevel > _targetLevel)
                    _currentLevel--;
                else
                {
                    _rampTimer.Stop();
                    update = false;
                }

                if(update)
                {
                    var commandPath = _commandTemplate + _currentLevel.ToString() + "?" + _makerToken;
                    _utils.Log("http://###IP###" + commandPath.Replace(_makerToken,"###Token###"), LogType.Debug);

                    var connector = new SolnorexConnector(_utils);
                    connector.SetDeviceStateAsync(_ip, commandPath).GetAwaiter().GetResult();
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(_rampTimer);
            }
        }

    }

}

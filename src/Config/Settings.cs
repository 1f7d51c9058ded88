/*
 * Keeps six plug-in settings in fields and mirrors them into an INI file through the host's
 * IHSApplication. Load reads every key and passes the field's current value as the default, so a
 * missing key keeps that value. Each property setter updates its field and at once writes that one
 * key through Store. Save writes all six by passing each field back through its own setter.
 */
using HomeSeerAPI;

namespace HSPI_Solnorex.Config
{
    /// <summary>
    /// The plug-in's settings, kept in the host's INI file. Each setter stores its value at once,
    /// so a value set from the config page survives a restart without a Save.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// The file name joins a fixed prefix, the plug-in name and ".ini", and every key lives in
        /// the single Settings section.
        /// </summary>
        private const string IniFile = "HSPI_" + Utils.PluginName + ".ini";
        private const string Section = "Settings";

        private readonly IHSApplication _hs;
        private string _makerUri = "";
        private string _location = "";
        private string _location2 = "";
        private bool _debugLog;
        private bool _logTimerElapsed;
        /// <summary>
        /// These initial values apply until Load finds a stored one: empty strings, false, and
        /// 60000 ms, that is 60 seconds.
        /// </summary>
        private int _timerInterval = 60000;

        public Settings(IHSApplication hs)
        {
            _hs = hs;
        }

        public void Load()
        {
            _makerUri = _hs.GetINISetting(Section, "MakerURI", _makerUri, IniFile);
            _location = _hs.GetINISetting(Section, "Location", _location, IniFile);
            _location2 = _hs.GetINISetting(Section, "Location2", _location2, IniFile);
            // bool.Parse accepts only True or False, in any letter case, and int.Parse accepts
            // only a whole number, so any other text in the file makes Load throw a
            // FormatException.
            _debugLog = bool.Parse(_hs.GetINISetting(Section, "DebugLog", _debugLog.ToString(), IniFile));
            _logTimerElapsed = bool.Parse(_hs.GetINISetting(Section, "LogTimerElapsed", _logTimerElapsed.ToString(), IniFile));
            _timerInterval = int.Parse(_hs.GetINISetting(Section, "TimerInterval", _timerInterval.ToString(), IniFile));
        }

        /// <summary>
        /// Each assignment goes through its setter, so this writes all six keys, including any
        /// still at their defaults.
        /// </summary>
        public void Save()
        {
            MakerURI = _makerUri;
            Location = _location;
            Location2 = _location2;
            DebugLog = _debugLog;
            LogTimerElapsed = _logTimerElapsed;
            TimerInterval = _timerInterval;
        }

        /// <summary>
        /// Values are stored with ToString, so bools become True or False, the form that bool.Parse
        /// reads back in Load.
        /// </summary>
        private void Store(string key, object value) => _hs.SaveINISetting(Section, key, value.ToString(), IniFile);

        public string MakerURI
        {
            get => _makerUri;
            // Null becomes an empty string before Store, which would otherwise call ToString on
            // null.
            set { _makerUri = value ?? ""; Store("MakerURI", _makerUri); }
        }

        public string Location
        {
            get => _location;
            set { _location = value ?? ""; Store("Location", _location); }
        }

        public string Location2
        {
            get => _location2;
            set { _location2 = value ?? ""; Store("Location2", _location2); }
        }

        public bool DebugLog
        {
            get => _debugLog;
            set { _debugLog = value; Store("DebugLog", value); }
        }

        public bool LogTimerElapsed
        {
            get => _logTimerElapsed;
            set { _logTimerElapsed = value; Store("LogTimerElapsed", value); }
        }

        /// <summary>The random value generator's interval, in milliseconds.</summary>
        public int TimerInterval
        {
            get => _timerInterval;
            set { _timerInterval = value; Store("TimerInterval", value); }
        }
    }
}

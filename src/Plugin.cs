/*
 * Holds the plugin's runtime state and runs its start-up, shutdown, simulation and per-device
 * configuration pages. InitIO registers the web pages, triggers and actions, starts the
 * random-value timer and hands SolnorexStart to a background thread. SolnorexStart restores the
 * stored device map and watchdog timer, splits the Maker URI into host, id, token and paths,
 * queries the hub, creates modes and devices, removes stale devices, syncs state and starts the
 * socket thread. It then sets _initComplete and replays any commands held in _commandList.
 * ConfigDevice renders a device's configuration form from its plug extra data, and
 * ConfigDevicePost writes the submitted values back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;
using HomeSeerAPI;
using Scheduler;
using Scheduler.Classes;
using Newtonsoft.Json;
using System.IO;
using System.Threading;
using HSPI_Solnorex.HomeSeerClasses;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using HSPI_Solnorex.Solnorex.Models;
using HSPI_Solnorex.Solnorex.Classes;
using HSPI_Solnorex.Config;
using System.Net.Http;
using System.Net.Http.Formatting;

namespace HSPI_Solnorex
{
    public partial class Plugin
    {
        /// <summary>
        /// Stays null until the Utils property is assigned; InitIO and SolnorexStart both call
        /// through it.
        /// </summary>
        private Utils _utils=null;
        private Settings _settings;
        private WebConfig _configPage;
        private WebStatus _statusPage;
        private IHSApplication _hs;
        private string  _instance;
        /// <summary>
        /// Both page names are prefixed with the plugin name; InitIO registers them and the Utils
        /// setter builds the page objects with them.
        /// </summary>
        private readonly string ConfigPageName = Utils.PluginName + "Config";
        private readonly string StatusPageName = Utils.PluginName + "Status";
        private const string Pagename = "Events";
        /// <summary>
        /// Maps a device key to its HomeSeer reference. SolnorexStart reads the second
        /// '_'-separated part of each key to find the watchdog device.
        /// </summary>
        private Dictionary<String, int>solnorexDeviceMap;
        private HsCollection _actions = new HsCollection();
        private HsCollection _triggers = new HsCollection();
        private Dictionary<String, RampTimer> _rampCollection = new Dictionary<string, RampTimer>();
        private Dictionary<int, PollTimer> _pollCollection = new Dictionary<int, PollTimer>();
        /// <summary>
        /// In the shown code only key 0 is used, so at most one watchdog timer is held here.
        /// </summary>
        private Dictionary<int, WatchdogTimer> _watchdogCollection = new Dictionary<int, WatchdogTimer>();
        /// <summary>
        /// Emptied by SolnorexStart, which passes it to SetIOMulti once start-up reaches its end.
        /// </summary>
        private List<CAPI.CAPIControl> _commandList = new List<CAPI.CAPIControl>();
        /// <summary>
        /// SolnorexStart sets this at its end even when the plugin is unconfigured or a step threw.
        /// It stays false only when the hub-info call fails.
        /// </summary>
        private bool _initComplete = false;
        private Thread _socketThread;
        /// <summary>
        /// Filled from Settings.MakerURI in SolnorexStart; _friendlyName and _makerId are also set
        /// by SolnorexSimulate.
        /// </summary>
        private string _ip = "", _makerId = "", _path="", _makerToken="", _modes = "",_serialNumber="",_friendlyName="";
        private string[] playList = new string[] { "playCalendarNext", "playCalendarToday", "playCalendarTomorrow", "playFlashBrief", "playFunFact", "playGoodNews", "playJoke", "playSingASong", "playTellStory", "playTraffic", "playWeather" };
        private List<string> colorList = new List<string>() { "Absolute Zero", "Acajou", "Acid Green", "Aero", "Aero Blue", "African Violet", "Air Superiority", "Alabama Crimson", "Alice Blue", "Alizarin Crimson", "Alloy Orange", "Almond", "Aloeswood Brown", "Aloewood Color", "Aluminum", "Aluminum Foil", "Amaranth", "Amaranth Deep", "Amaranth Pink", "Amaranth Purple", "Amaranth Red", "Amazon", "Amber", "Amber (Kohaku-iro)", "Amber (SAE/ECE)", "American Blue", "American Bronze", "American Brown", "American Gold", "American Green", "American Orange", "American Pink", "American Purple", "American Red", "American Rose", "American Silver", "American Violet", "American Yellow", "Amethyst", "Amur Cork", "Anti-Flash White", "Antique Brass", "Antique Bronze", "Antique Fuchsia", "Antique Ruby", "Antique White", "Apple", "Apple Green", "Apricot", "Aqua", "Aqua Blue", "Aquamarine", "Arctic Lime", "Argent", "Army Green", "Artichoke", "Arylide Yellow", "Asparagus", "Ateneo Blue", "Atomic Tangerine", "Auburn", "Aureolin", "Avocado", "Awesome", "Axolotl", "Azure", "Azure Mist", "Azureish White", "B'dazzled Blue", "Baby Blue", "Baby Pink", "Baby Powder", "Baiko Brown", "Baker-Miller Pink", "Ball Blue", "Banana Mania", "Banana Yellow", "Bangladesh Green", "Barbie Pink", "Barn Red", "Battery Charged", "Battleship Grey", "Bayside", "Beige", "Bisque", "Blanched Almond", "Blue", "Blue Violet", "Brown", "Burly Wood", "Cadet Blue", "Chartreuse", "Chocolate", "Cool White", "Coral", "Corn Flower", "Corn Silk", "Crimson", "Cyan", "Dark Blue", "Dark Cyan", "Dark Golden", "Dark Gray", "Dark Green", "Dark Khaki", "Dark Magenta", "Dark Olive", "Dark Orange", "Dark Orchid", "Dark Red", "Dark Salmon", "Dark Sea", "Dark Slate", "Dark Turquoise", "Dark Violet", "Daylight White", "Deep Pink", "Deep Sky", "Dim Gray", "Dodger Blue", "Fire Brick", "Floral White", "Forest Green", "Fuchsia", "Gainsboro", "Ghost White", "Gold", "Golden Rod", "Gray", "Green", "Green Yellow", "Honeydew", "Hot Pink", "Indian Red", "Indigo", "Ivory", "Khaki", "Lavender", "Lavender Blush", "Lawn Green", "Lemon Chiffon", "Light Blue", "Light Coral", "Light Cyan", "Light Golden", "Light Gray", "Light Green", "Light Pink", "Light Salmon", "Light Sea", "Light Sky", "Light Slate", "Light Steel", "Light Yellow", "Lime", "Lime Green", "Linen", "Maroon", "Medium Aquamarine", "Medium Blue", "Medium Orchid", "Medium Purple", "Medium Sea", "Medium Slate", "Medium Spring", "Medium Turquoise", "Medium Violet", "Midnight Blue", "Mint Cream", "Misty Rose", "Moccasin", "Navajo White", "Navy", "Old Lace", "Olive", "Olive Drab", "Orange", "Orange Red", "Orchid", "Pale Golden", "Pale Green", "Pale Turquoise", "Pale Violet", "Papaya Whip", "Peach Puff", "Peru", "Pink", "Plum", "Powder Blue", "Purple", "R.A.F. Blue", "Red", "Rosy Brown", "Royal Blue", "Saddle Brown", "Salmon", "Sandy Brown", "Sea Green", "Sea Shell", "Sienna", "Silver", "Sky Blue", "Slate Blue", "Slate Gray", "Snow", "Soft White", "Spring Green", "Steel Blue", "Tan", "Teal", "Thistle", "Tomato", "Turquoise", "U.S.A.F. Blue", "Violet", "Warm White", "Wheat", "White", "White Smoke", "Yellow", "Yellow Green" };
        /// <summary>
        /// Holds the device-list text from the most recent non-event line of the simulate file.
        /// </summary>
        private string _simulatedJSON;
        /// <summary>
        /// Set only when DebugLog is on, so SolnorexConnector is otherwise built with null.
        /// </summary>
        private Utils _utilsParm = null;
        private Thread oBackgroundInitThread;
        /// <summary>
        /// Kept in a field so the System.Threading.Timer stays referenced and keeps firing.
        /// </summary>
        private Timer _randomValueTimer;

        /// <summary>
        /// Assign Settings before this property, because WebConfig and WebStatus are built here
        /// with whatever _settings holds at that moment. The setter also copies _instance into the
        /// new Utils object.
        /// </summary>
        public Utils Utils
        {
            get => _utils;
            set
            {
                _utils = value;
                _hs = Utils.Hs;
                _utils.PluginInstance = _instance;
                _configPage = new WebConfig(ConfigPageName, _settings, _hs, this, _utils);
                _statusPage = new WebStatus(StatusPageName, _settings, _hs, this);
            }
        }

        public Settings Settings
        {
            get => _settings;
            set => _settings = value;
        }

        /// <summary>
        /// Runs the quick registration steps on the calling thread and returns an empty string
        /// right away. The slow hub connection is left to the background thread.
        /// </summary>
        public string InitIO(string port)
        {
            System.Console.WriteLine("Starting initializiation.");
            // Settings must be loaded first, because DebugLog and TimerInterval are read just
            // below.
            _settings.Load();
            if (_settings.DebugLog) _utilsParm = _utils;
            System.Console.WriteLine("Registering Pages");
            // The config page is registered twice, once as a web page and once as the plugin's
            // config page, under the same name.
            _utils.RegisterWebPage(ConfigPageName, "Config", "Configuration");
            _utils.RegisterConfigPage(ConfigPageName, "Config", "Configuration");
            _utils.RegisterWebPage(StatusPageName, "Status", "Status");
            // Triggers are numbered in the order they are added, as TriggerTypes and
            // SubTriggerTypes number them.
            var compared = new HsTrigger();
            compared.Add(SubTriggerTypes.LowerThan, "Random value is lower than");
            compared.Add(SubTriggerTypes.EqualTo, "Random value is equal to");
            compared.Add(SubTriggerTypes.HigherThan, "Random value is higher than");
            // The first trigger has no sub-triggers; the second carries the three comparisons
            // built above.
            _triggers.Add(new HsTrigger(), "Random value is lower than a set value");
            _triggers.Add(compared, "Random value compared to a set value");
            _actions.Add(new HsAction(), "Send a command to a house code and unit code");
            // Due time and period are both TimerInterval, so UpdateRandomValue first runs one
            // interval after start and then once per interval.
            _randomValueTimer = new Timer(UpdateRandomValue, null, _settings.TimerInterval, _settings.TimerInterval);
            System.Console.WriteLine("Starting Solnorex IO");
            // BackgroundInitialization runs SolnorexStart, which sets _initComplete and replays
            // queued commands when it finishes.
            oBackgroundInitThread = new Thread(BackgroundInitialization);
            oBackgroundInitThread.Start();
            return "";
        }

        public void BackgroundInitialization()
        {
            SolnorexIo();
        }

        /// <summary>
        /// Rewrites separators for the running OS. On Unix-like platforms "a\b" becomes "a/b" and
        /// "base//Data" becomes "base/Data"; elsewhere "/" becomes "\". A null or empty path is
        /// returned as is, and on any exception the message goes to the console and the path comes
        /// back unchanged.
        /// </summary>
        private static string FixPath(string path)
        {
            string ret = path;
            try
            {
                int p = (int)Environment.OSVersion.Platform;
                if ((string.IsNullOrEmpty(ret) == false))
                {
                    if ((p == (int)PlatformID.Unix) || (p == (int)PlatformID.MacOSX) || (p == 128))
                    {
                        ret = ret.Replace("\\", "/");
                        // Replace makes one pass, so "a///b" becomes "a//b", not "a/b".
                        ret = ret.Replace("//", "/");
                    }
                    else
                    {
                        ret = ret.Replace("/", "\\");
                        ret = ret.Replace("\\\\", @"\");
                    }
                }
            }
            catch (Exception ex)
            {
	            Console.WriteLine(ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Replays recorded data from a file under the app's Data folder. It reads line by line and
        /// stops at end of file or at the first empty line. A missing or unreadable file only
        /// produces a console message.
        /// </summary>
        public void SolnorexSimulate()
        {
            // BaseDirectory usually ends in a separator, which produces a doubled separator here;
            // FixPath collapses it.
            string fileToOpen = AppDomain.CurrentDomain.BaseDirectory + "/Data/solnorex/solnorex_simulate.json";
            string fileToOpenF = FixPath(fileToOpen);
            try
            {
                string line;
                using (System.IO.StreamReader file = new System.IO.StreamReader(fileToOpenF))
                while ((line = file.ReadLine()) != null && line != "")
                {
                    string pattern = "{\"source\":\"DEVICE\"";
                    int ix = line.IndexOf(pattern);
                    if (ix >= 0)
                    {
                        // The line is passed on from the start of the device-event marker, so any
                        // text before it is dropped.
                        UpdateDevices(line.Substring(ix));
                    }
                    else
                    {
                        // Any other line is taken as a full device list, with an optional
                        // "SolnorexDevice:" prefix removed. It then runs the same create-and-sync
                        // steps as a live start, in simulate mode.
                        pattern = "SolnorexDevice:";
                        // For "SolnorexDevice:[...]" the prefix is 15 characters, so ix becomes 15
                        // and "[...]" is kept. Without the prefix ix is 0 and the whole line is
                        // kept.
                        ix = line.IndexOf(pattern); if (ix >= 0) ix += pattern.Length; else ix = 0;
                        _simulatedJSON = line.Substring(ix);
                        _friendlyName = "simulated";
                        // A maker id already taken from a live URI is kept; only an empty one is
                        // replaced.
                        if (_makerId == "") _makerId = _friendlyName;
                        CheckAndCreateDevices(true);
                        SolnorexStateSync(true);
                    }
                }
            } catch (Exception ex)
            {
                System.Console.WriteLine("SolnorexSimulate " + ex.Message);
            }
        }
        public void SolnorexIo()
        {
            System.Console.WriteLine("SolnorexStart");
            SolnorexStart();
        }
        /// <summary>
        /// The step string records how far start-up got, so the catch at the end can report it. Any
        /// exception other than the hub-info failure still falls through to the completion code
        /// below.
        /// </summary>
        public void SolnorexStart()
        {
            string step = "0";
            try
            {
                SolnorexUtils solnorexUtils = new SolnorexUtils(_hs);
                // The stored map is reused when present. Watchdog timers are built only while the
                // collection is empty, so a repeated call does not start a second set.
                if (solnorexUtils.TryRetrieve<Dictionary<string, int>>(out Dictionary<string, int> deviceMap))
                {
                    solnorexDeviceMap = deviceMap;
                    if (_watchdogCollection.Count == 0)
                    {
                        foreach (string key in solnorexDeviceMap.Keys)
                        {
                            string[] sArray = key.Split('_');
                            // A key with no '_' throws here, and the outer catch ends start-up
                            // early.
                            if (sArray[1] == "Watchdog")
                            {
                                int refId = solnorexDeviceMap[key];
                                WatchdogTimer watchdogTimer = new WatchdogTimer(_hs, refId);
                                // Each Watchdog key replaces the entry at key 0 and stops the old
                                // timer, so only the last such key keeps a running timer.
                                if (_watchdogCollection.ContainsKey(0))
                                {
                                    _watchdogCollection[0].Stop();
                                    _watchdogCollection.Remove(0);
                                }
                                _watchdogCollection.Add(0, watchdogTimer);
                                watchdogTimer.Start();
                            }
                        }
                    }
                    step = "1.2";
                }
                else
                {
                    step = "1.3";
                    solnorexDeviceMap = new Dictionary<string, int>();
                }
                if (string.IsNullOrWhiteSpace(_settings.MakerURI))
                {
                    System.Console.WriteLine("Plugin not configured");
                    _utils.Log("Plugin not configured", LogType.Normal);
                }
                else
                {
                    string[] sArray = _settings.MakerURI.Split('/');
                    step = "0.1";
                    // A URI with fewer than eight parts, or no '?' in the last one, throws in the
                    // next lines and is reported as step 0.1.
                    _ip = sArray[2];
                    _makerId = sArray[5];
                    _makerToken = sArray[7].Split('?')[1];
                    _path = "/" + sArray[3] + "/" + sArray[4] + "/" + sArray[5] + "/" + sArray[6] + "/" + sArray[7];
                    step = "0.2";
                    _modes = "/" + sArray[3] + "/" + sArray[4] + "/" + sArray[5] + "/modes?" + _makerToken;
                    step = "1";

                    step = "1.1";
                    step = "2";
                    HubInfo info = null;
                    step = "2.1";

                    SolnorexConnector conn = new SolnorexConnector(_utilsParm);

                    step = "3";
                    try
                    {
                        // Waits synchronously on the async call; this runs on the background
                        // start-up thread.
                        info = conn.HubInfo(_ip).GetAwaiter().GetResult();
                        step = "3.1";
                    }
                    catch (Exception ex)
                    {
                        step = "3.2";
                        System.Console.WriteLine("Solnorex HubInfo " + ex.Message + " Solnorex Maker API URL is not responding");
                        _utils.Log("Plugin not configured with a URL to which Solnorex is responding", LogType.Normal);
                        // Returning here skips the completion code, so _initComplete stays false
                        // and queued commands are not replayed.
                        return;
                    }

                    step = "4";
                    System.Console.WriteLine("Solnorex HubInfo");
                    // Colons are removed from the serial number, so "AA:BB:CC" is stored as
                    // "AABBCC".
                    string sn = info.device.serialNumber.Replace(":", "");
                    step = "4.1";
                    _serialNumber = sn;
                    step = "4.2";
                    _friendlyName = info.device.friendlyName;
                    step = "4.3";
                    System.Console.WriteLine("Serial Number: " + _serialNumber);
                    string[] mva = info.device.modelNumber.Split('.');
                    step = "5";
                    // Modes are created only when the model's second part is above 0 or its third
                    // is at least 9. For example "1.0.9" and "1.2.0" qualify and "1.0.8" does not.
                    // A model with fewer than three parts, or non-numeric parts, throws at step 5
                    // and skips device creation.
                    if (int.Parse(mva[1]) > 0 || int.Parse(mva[2]) >= 9)
                    {
                        step = "5.1";
                        System.Console.WriteLine("Model Number: " + info.device.modelNumber);
                        CheckAndCreateModes();
                    }

                    System.Console.WriteLine("CheckAndCreateDevices");
                    step = "6";
                    // false selects the live path; SolnorexSimulate passes true to these same
                    // calls.
                    CheckAndCreateDevices(false);

                    System.Console.WriteLine("CheckAndRemoveDevices");
                    step = "7";
                    // Stale devices are removed only on the live path, never during simulation.
                    CheckAndRemoveDevices();

                    System.Console.WriteLine("SolnorexeStateSync");
                    step = "8";
                    SolnorexStateSync(false);

                    step = "9";
                    _socketThread = new Thread(new ThreadStart(SolnorexSocket));
                    step = "9.1";
                    // As a background thread it does not keep the process alive at exit.
                    _socketThread.IsBackground = true;
                    _socketThread.Start();
                }

            }
            catch (Exception ex)
            {
                // Failures are logged only at debug level, so they may not appear in a normal log.
                System.Console.WriteLine("SolnorexStart Progress " + step + ", Error: " + ex.Message);
                _utils.Log("SolnorexStart Progress " + step + ", Error: " + ex.Message, LogType.Debug);
            }
            System.Console.WriteLine("Initializing done! Ready...");
            _initComplete = true;
            // Commands that came in before init finished are applied here in one batch, once.
            if (_commandList.Count > 0)
            {
                // Commands queued before init are sent together through SetIOMulti, then the list
                // is cleared so they are not sent twice.
                SetIOMulti(_commandList);
                _commandList.Clear();
            }
        }

        /// <summary>
        /// IsShuttingDown is set first, before the help links are removed and tracing stops.
        /// </summary>
        public void ShutDownIo()
        {
            try
            {
                Utils.IsShuttingDown = true;
                _hs.UnRegisterHelpLinks(Utils.PluginName, Utils.PluginInstance);
                Utils.StopTrace();
                // _socketThread is set only if start reached step 9. Any exception from these calls is
                // only written to the console.
                _socketThread.Abort();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error ending " + Utils.PluginName + " Plug-In :" + ex.Message);
            }
            System.Console.WriteLine("ShutdownIO complete.");
        }




        /// <summary>
        /// Picks the form from the device type string with the plugin name removed and trimmed. An
        /// empty type renders nothing and returns an empty string.
        /// </summary>
        public string ConfigDevice(int reference, string user, int userRights, bool newDevice)
        {
            DeviceClass device = null;
            var stb = new StringBuilder();
            device = (DeviceClass)_hs.GetDeviceByRef(reference);
            var ped = device.get_PlugExtraData_Get(_hs);
            var pluginName = Utils.PluginName;
            var save = new clsJQuery.jqButton("Save", "Done", "DeviceUtility", true);
            var deviceType = device.get_Device_Type_String(_hs).Replace(Utils.PluginName, "").Trim();

            switch (deviceType)
            {
                case "":
                    break;
                case "Basic":
                    stb.Append("<form id='frmSample' name='SampleTab' method='Post'>");
                    stb.Append("Nothing special to configure for the basic device. :-)");
                    stb.Append("</form>");
                    return stb.ToString();
                case "Advanced":
                    // The Advanced type keeps a SampleClass in the device's plug extra data under
                    // the plugin name.
                    var sample = (SampleClass)Utils.PedGet(ref ped, pluginName);
                    var dl1 = new clsJQuery.jqDropList("HouseCode", "", false);
                    var dl2 = new clsJQuery.jqDropList("DeviceCode", "", false);
                    var hc = "";
                    var uc = "";
                    // On first view, a default of house code A and unit 1 is created and written
                    // back to the device before the form is built.
                    if (sample == null)
                    {
                        Console.WriteLine("ConfigDevice, sample is nothing");
                        sample = new SampleClass();
                        _utils.InitHSDevice(ref device, device.get_Name(_hs));
                        sample.HouseCode = "A";
                        sample.DeviceCode = "1";
                        _utils.PedAdd(ref ped, pluginName, sample);
                        device.set_PlugExtraData_Set(_hs, ped);
                    }
                    hc = sample.HouseCode;
                    uc = sample.DeviceCode;
                    // House codes A through P are offered, and the stored one is preselected.
                    foreach (var x in "ABCDEFGHIJKLMNOP".ToCharArray())
                    {
                        dl1.AddItem(x.ToString(), x.ToString(), x.ToString() == hc);
                    }
                    // The loop runs i from 1 to 15, so those are the unit codes offered.
                    for (var i = 1; i < 16; i++)
                    {
                        dl2.AddItem(i.ToString(), i.ToString(), i.ToString() == uc);
                    }

                    try
                    {
                        stb.Append("<form id='frmSample' name='SampleTab' method='Post'>");
                        stb.Append(" <table border='0' cellpadding='0' cellspacing='0' width='610'>");
                        stb.Append("  <tr><td colspan='4' align='Center' style='font-size:10pt; height:30px;' nowrap>Select a houseCode and Unitcode that matches one of the devices HomeSeer will be communicating with.</td></tr>");
                        stb.Append("  <tr>");
                        stb.Append("   <td nowrap class='tablecolumn' align='center' width='70'>House<br>Code</td>");
                        stb.Append("   <td nowrap class='tablecolumn' align='center' width='70'>Unit<br>Code</td>");
                        stb.Append("   <td nowrap class='tablecolumn' align='center' width='200'>&nbsp;</td>");
                        stb.Append("  </tr>");
                        stb.Append("  <tr>");
                        stb.Append("   <td class='tablerowodd' align='center'>" + dl1.Build() + "</td>");
                        stb.Append("   <td class='tablerowodd' align='center'>" + dl2.Build() + "</td>");
                        stb.Append("   <td class='tablerowodd' align='left'>" + save.Build() + "</td>");
                        stb.Append("  </tr>");
                        stb.Append(" </table>");
                        stb.Append("</form>");
                        return stb.ToString();

                    }
                    catch (Exception ex)
                    {
                        return "ConfigDevice ERROR: " + ex.Message;
                    }
                default:

                    { 
                        // Other device types keep a plain string under the plugin name;
                        // ConfigDevicePost stores that string from the savedTextbox field.
                        var saveTextbox = (string)_utils.PedGet(ref ped, pluginName);

                        // A null or empty stored value is shown as placeholder text instead.
                        if (string.IsNullOrEmpty(saveTextbox))
                        {
                            saveTextbox = "The text in this textbox is saved with the actual device";
                        }

                        var tb1 = new clsJQuery.jqTextBox("savedTextbox", "", saveTextbox, "", 100, false);

                        var btnSave = new clsJQuery.jqButton("Save", "Done", "DeviceUtility", true);
                        stb.Append("<form id='frmSample' name='SampleTab' method='Post'>");
                        stb.Append(" <table border='0' cellpadding='0' cellspacing='0' width='610'>");
                        stb.Append("  <tr><td colspan='4' align='Center' style='font-size:10pt; height:30px;' nowrap>Text to be saved with the device.</td></tr>");
                        stb.Append("  <tr>");
                        stb.Append("   <td nowrap class='tablecolumn' align='center' width='70'>Text:</td>");
                        stb.Append("   <td nowrap class='tablecolumn' align='center' width='200'>&nbsp;</td>");
                        stb.Append("  </tr>");
                        stb.Append("  <tr>");
                        stb.Append("   <td class='tablerowodd' align='center'>" + tb1.Build() + "</td>");
                        stb.Append("   <td class='tablerowodd' align='left'>" + btnSave.Build() + "</td>");
                        stb.Append("  </tr>");
                        stb.Append(" </table>");
                        stb.Append("</form>");
                        return stb.ToString();
                    }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the posted form as a query string and stores the values in the device's plug extra
        /// data, then saves events and devices. It returns DoneAndSave even when an exception was
        /// caught and logged.
        /// </summary>
        public HomeSeerAPI.Enums.ConfigDevicePostReturn ConfigDevicePost(int reference, string data, string user, int userRights)
        {
            var ret = HomeSeerAPI.Enums.ConfigDevicePostReturn.DoneAndSave;

            try
            {
                var device = (DeviceClass)_hs.GetDeviceByRef(reference);
                var ped = device.get_PlugExtraData_Get(_hs);
                var pluginName = Utils.PluginName;
                var data_dict = HttpUtility.ParseQueryString(data);
                var deviceType = device.get_Device_Type_String(_hs).Replace(Utils.PluginName, "").Trim();

                switch (deviceType)
                {
                    case "":
                        break;
                    case "Basic":
                        break;
                    case "Advanced":
                        var sample = (SampleClass)_utils.PedGet(ref ped, pluginName);
                        if (sample == null)
                        {
                            sample = new SampleClass();
                            _utils.InitHSDevice(ref device, "Optional_Sample_device_name");
                        }
                        // NameValueCollection returns null for a missing field, so a post without
                        // these fields stores null codes.
                        sample.HouseCode = data_dict["HouseCode"];
                        sample.DeviceCode = data_dict["DeviceCode"];
                        // The extra data is read again from the device before adding, so the entry
                        // goes into the device's current data and not the copy read at the top.
                        ped = device.get_PlugExtraData_Get(_hs);
                        _utils.PedAdd(ref ped, pluginName, sample);
                        device.set_PlugExtraData_Set(_hs, ped);
                        _hs.SaveEventsDevices();
                        break;
                    default:

                        {
                            var saveTextbox = data_dict["savedTextbox"];
                            ped = device.get_PlugExtraData_Get(_hs);
                            // Whatever text was posted, including null when the field is missing,
                            // replaces the stored string for this device.
                            _utils.PedAdd(ref ped, pluginName, saveTextbox);
                            device.set_PlugExtraData_Set(_hs, ped);
                            _hs.SaveEventsDevices();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _utils.Log("ConfigDevicePost: " + ex.Message, LogType.Error);
            }
            return ret;
        }
    }
}

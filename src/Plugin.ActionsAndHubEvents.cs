/*
 * Implements the HomeSeer plugin callbacks for one house-code/unit-code action, sends web page
 * requests to the status or config page, fires triggers from a timer-driven random number, and
 * turns hub events from a websocket into HomeSeer device updates. Action settings pass between
 * HomeSeer and the plugin as a serialized HsAction whose keys contain "HouseCodes_" or
 * "DeviceCodes_" plus the action UID, and the build, post, check and format methods all find them
 * by that substring. Event handling and device creation share solnorexDeviceMap, which maps keys
 * such as "<id>_<capability>", "<id>_root" and "<id>_mode_<label>" to HomeSeer device references,
 * so the keys the Create methods store must match the keys UpdateDevices builds.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Runtime.InteropServices;
using System.Text;
using HomeSeerAPI;
using HSCF.Communication.Scs.Communication.EndPoints.Tcp;
using HSPI_Solnorex.Config;
using HSPI_Solnorex.HomeSeerClasses;
using HSPI_Solnorex.Solnorex;
using HSPI_Solnorex.Solnorex.Classes;
using System.Threading;
using Scheduler;
using Scheduler.Classes;
using System.Collections.Generic;
using HSPI_Solnorex.Solnorex.Models;
using Newtonsoft.Json;
using System.Linq;
using WebSocketSharp;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace HSPI_Solnorex
{
    public partial class Plugin
    {
        #region HomeSeer Plugin Functions

        public Boolean ActionConfigured(IPlugInAPI.strTrigActInfo actInfo)
        {
            // Both flags must be set for the action to count as configured; a dropdown left on
            // "--Please Select--" posts an empty value and so leaves its flag false.
            Boolean deviceCodeDone = false;
            Boolean houseCodeDone = false;

            string UID = actInfo.UID.ToString();

            // DataIn is null until the action has been saved once; every action method here
            // follows the same deserialize-or-new pattern, and the cast below throws if the stored
            // object is not an HsAction.
            object oTempColl = null;
            HsAction thisHsAction = null;
            if (actInfo.DataIn != null)
            {
                oTempColl = new object();
                this._utils.DeSerializeObject(ref actInfo.DataIn, ref oTempColl);
                if (oTempColl != null)
                {
                    thisHsAction = (HsAction)oTempColl;
                }
            }
            if (thisHsAction == null)
                thisHsAction = new HsAction();

            foreach (string key in thisHsAction.GetAllKeys())
            {
                // Keys are matched with Contains rather than equality because ActionBuildUI names
                // the controls with uniqueString appended after the UID, and ActionProcessPostUI
                // stores them under those full control names.
                if (key.Contains("HouseCodes_" + UID) && !string.IsNullOrEmpty((string)thisHsAction[key]))
                {
                    houseCodeDone = true;
                }
                if (key.Contains("DeviceCodes_" + UID) && !string.IsNullOrEmpty((string)thisHsAction[key]))
                {
                    deviceCodeDone = true;
                }
            }
            return houseCodeDone && deviceCodeDone;
        }

        /// <summary>
        /// Renders two auto-posting dropdowns, house codes A to P and unit codes All or 1 to 16,
        /// and preselects whatever value the saved HsAction holds for this UID; autoPostBack makes
        /// each selection post back at once, and ActionProcessPostUI stores it.
        /// </summary>
        public string ActionBuildUI(string uniqueString, IPlugInAPI.strTrigActInfo actInfo)
        {
            string UID = actInfo.UID.ToString();

            StringBuilder stb = new StringBuilder();
            String deviceHouseCode = "";
            String deviceUnitCode = "";
            // Each control name is a fixed prefix, the action UID, then uniqueString; the prefix
            // plus UID part is what the other action methods search for, so UID 7 gives names
            // beginning "HouseCodes_7" and "DeviceCodes_7".
            String houseCodesname = "HouseCodes_" + UID + uniqueString;
            String deviceCodesname = "DeviceCodes_" + UID + uniqueString;
            // constants for possible html controls

            clsJQuery.jqDropList HouseCodesdd = new clsJQuery.jqDropList(houseCodesname, Pagename, true);
            clsJQuery.jqDropList DeviceCodesdd = new clsJQuery.jqDropList(deviceCodesname, Pagename, true);
            HouseCodesdd.autoPostBack = true;
            // The empty-valued first entry is the unselected state, which ActionConfigured treats
            // as not set.
            HouseCodesdd.AddItem("--Please Select--", "", false);
            DeviceCodesdd.autoPostBack = true;
            DeviceCodesdd.AddItem("--Please Select--", "", false);


            object oTempColl = null;
            HsAction thisHsAction = null;
            if (actInfo.DataIn != null)
            {
                oTempColl = new object();
                this._utils.DeSerializeObject(ref actInfo.DataIn, ref oTempColl);
                if (oTempColl != null)
                {
                    thisHsAction = (HsAction)oTempColl;
                }
            }

            if (thisHsAction == null)
                thisHsAction = new HsAction();

            // If several stored keys match, the last one enumerated wins.
            foreach (string key in thisHsAction.GetAllKeys())
            {
                if (key.Contains("HouseCodes_" + UID))
                {
                    deviceHouseCode = (string)thisHsAction[key];
                }
                if (key.Contains("DeviceCodes_" + UID))
                {
                    deviceUnitCode = (string)thisHsAction[key];
                }
            }

            // Sixteen letters, one per house code; an entry is preselected when its letter equals
            // the stored house code, so a stored "C" marks the third entry after the placeholder.
            char[] upperCaseOnly = "ABCDEFGHIJKLMNOP".ToCharArray();
            foreach (char upper in upperCaseOnly)
            {
                HouseCodesdd.AddItem(upper.ToString(), upper.ToString(), upper.ToString() == deviceHouseCode);
            }
            stb.Append("Select House Code:");
            stb.Append(HouseCodesdd.Build());

            // "All" is compared with the stored value like the numbers; ActionFormatUI words it as
            // covering all unit codes.
            DeviceCodesdd.AddItem("All", "All", "All" == deviceUnitCode);
            // Unit codes offered run 1 to 16, plus "All".
            for (int i = 1; i <= 16; i++)
            {
                DeviceCodesdd.AddItem(i.ToString(), i.ToString(), i.ToString() == deviceUnitCode);
            }
            stb.Append("Select Unit Code:");
            stb.Append(DeviceCodesdd.Build());


            return stb.ToString();

        }

        public IPlugInAPI.strMultiReturn ActionProcessPostUI(System.Collections.Specialized.NameValueCollection postData, IPlugInAPI.strTrigActInfo actInfo)
        {

            // The result goes back to HomeSeer in strMultiReturn: sResult carries an error text,
            // empty meaning success, and DataOut the serialized settings.
            IPlugInAPI.strMultiReturn multiReturn = new IPlugInAPI.strMultiReturn();


            string UID = actInfo.UID.ToString();

            HsAction thisHsAction = null;

            multiReturn.sResult = "";
            // DataOut starts as the incoming DataIn, so each early return below leaves the saved
            // settings as they were.
            multiReturn.DataOut = actInfo.DataIn;
            multiReturn.TrigActInfo = actInfo;

            //if no data passed back
            if (postData == null)
            {
                return multiReturn;
            }
            // An empty post also keeps the old settings.
            if (postData.Count < 1)
            {
                return multiReturn;
            }


            object oTempColl = new object();
            if (actInfo.DataIn != null)
            {
                this._utils.DeSerializeObject(ref actInfo.DataIn, ref oTempColl);
                if (oTempColl != null)
                {
                    thisHsAction = (HsAction)oTempColl;
                }
            }

            if (thisHsAction == null)
                thisHsAction = new HsAction();


            try
            {
                // Only posted fields belonging to this action's two dropdowns are stored; any
                // other form fields in the post are ignored. The posted value is passed first and
                // the field name second.
                foreach (string keyName in postData.Keys)
                {
                    if (keyName != null && !String.IsNullOrEmpty(keyName))
                    {
                        if (keyName.Contains("HouseCodes_" + UID) || keyName.Contains("DeviceCodes_" + UID))
                        {
                            thisHsAction.Add(postData[keyName], keyName);
                        }
                    }
                }

                // SerializeObject fills DataOut through ref; when it returns false the method
                // stops and reports the failure in sResult.
                if (!this._utils.SerializeObject(thisHsAction, ref multiReturn.DataOut))
                {
                    multiReturn.sResult = Utils.PluginName +
                                          " Error, Serialization failed. Signal Action not added.";
                    return multiReturn;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from adding or serializing become an error text in sResult instead of
                // leaving the method.
                multiReturn.sResult = "ERROR, Exception in Action UI of " + Utils.PluginName + ": " + ex.Message;
                return multiReturn;
            }
            // Reaching this point means the settings were serialized into DataOut, so sResult is
            // left empty.
            multiReturn.sResult = "";
            return multiReturn;
        }


        /// <summary>
        /// Builds the one-line description shown for a saved action. With house code "C" and unit
        /// "5" the text reads " the system will do 'something' to a device with HouseCode C and
        /// Unitcode 5"; with unit "All" it ends "HouseCode C for all Unitcodes".
        /// </summary>
        public string ActionFormatUI(IPlugInAPI.strTrigActInfo actInfo)
        {
            StringBuilder stb = new StringBuilder();

            String deviceHouseCode = "";
            String deviceUnitCode = "";

            string UID = actInfo.UID.ToString();
            object oTempColl = new object();
            HsAction thisHsAction = null;
            if (actInfo.DataIn != null)
            {

                this._utils.DeSerializeObject(ref actInfo.DataIn, ref oTempColl);
                if (oTempColl != null)
                {
                    thisHsAction = (HsAction)oTempColl;
                }
            }

            // Unlike the other action methods, no fresh HsAction is made here; missing data leaves
            // both codes empty, and the text then ends "HouseCode  and Unitcode ".
            if (thisHsAction != null)
            {
                foreach (string key in thisHsAction.GetAllKeys())
                {
                    if (key.Contains("HouseCodes_" + UID))
                    {
                        deviceHouseCode = (string)thisHsAction[key];
                    }
                    if (key.Contains("DeviceCodes_" + UID))
                    {
                        deviceUnitCode = (string)thisHsAction[key];
                    }
                }
            }

            stb.Append(" the system will do 'something' to a device with ");
            stb.Append("HouseCode " + deviceHouseCode + " ");
            // Only the exact text "All" takes the all-units wording; an empty or numeric unit code
            // goes to the Unitcode branch.
            if (deviceUnitCode == "All")
            {
                stb.Append("for all Unitcodes");
            }
            else
            {
                stb.Append("and Unitcode " + deviceUnitCode);
            }

            return stb.ToString();
        }


        // HomeSeer PlugIn API Functions
        public string Name
        {
            // The same name is passed to GetTriggers and appears in the error texts, so it
            // identifies this plugin's triggers and messages.
            get { return Utils.PluginName; }
        }
        public int AccessLevel
        {
            get
            {
                return 1;
            }
        }
        public string PluginInstance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
            }

        }


        /// <summary>
        /// Requests whose page name matches the status page go to it; every other page name,
        /// including unknown ones, falls through to the config page.
        /// </summary>
        public string PostBackProc(string pageName, string data, string user, int userRights)
        {
            if (pageName == _statusPage.PageName)
            {
                return _statusPage.postBackProc(pageName, data, user, userRights);
            }
            return _configPage.postBackProc(pageName, data, user, userRights);
        }


        /// <summary>
        /// Same routing as PostBackProc, used when a page is rendered rather than posted to.
        /// </summary>
        public string GetPagePlugin(string pageName, string user, int userRights, string queryString)
        {
            if (pageName == _statusPage.PageName)
            {
                return _statusPage.GetPagePlugin(pageName, user, userRights, queryString);
            }

            return _configPage.GetPagePlugin(pageName, user, userRights, queryString);
        }



        /// <summary>
        /// Picks a whole number from 0 to 99 and fires each configured trigger of this plugin whose
        /// comparison with its set value holds.
        /// </summary>
        private void UpdateRandomValue(Object obj)
        {
            // Random.Next(100) returns 0 to 99, so a set value of 0 never fires a lower-than
            // trigger and a set value of 100 always does.
            int value = new Random().Next(100);
            if (_settings.LogTimerElapsed)
                _utils.Log("Random value: " + value, LogType.Normal);
            // Unconfigured triggers are skipped before their set value is read, since int.Parse
            // needs the stored text to be a whole number.
            foreach (IPlugInAPI.strTrigActInfo trigInfo in _utils.Callback.GetTriggers(Utils.PluginName))
            {
                if (!TriggerConfigured(trigInfo))
                    continue;
                // Example: a random value of 42 with a set value of 50 fires the plain trigger and
                // the lower-than subtrigger, but not equal-to or higher-than.
                int setValue = int.Parse((string)GetTriggerValue("SomeValue", trigInfo));
                bool fire = false;
                // Any other trigger or subtrigger number leaves fire false, so nothing is fired
                // for it.
                if ((TriggerTypes)trigInfo.TANumber == TriggerTypes.WithoutSubtriggers)
                    fire = value < setValue;
                else if ((TriggerTypes)trigInfo.TANumber == TriggerTypes.WithSubtriggers)
                {
                    switch ((SubTriggerTypes)trigInfo.SubTANumber)
                    {
                        case SubTriggerTypes.LowerThan:
                            fire = value < setValue;
                            break;
                        case SubTriggerTypes.EqualTo:
                            fire = value == setValue;
                            break;
                        case SubTriggerTypes.HigherThan:
                            fire = value > setValue;
                            break;
                    }
                }
                if (fire)
                    TriggerFire(trigInfo);
            }
        }

        /// <summary>
        /// Reads one setting from a trigger's serialized HsTrigger; the wanted key is whichever
        /// stored key contains "&lt;key&gt;_&lt;UID&gt;", e.g. "SomeValue_3" for UID 3. No data or
        /// no matching key gives null.
        /// </summary>
        private object GetTriggerValue(string key, IPlugInAPI.strTrigActInfo trigInfo)
        {
            HsTrigger hsTrigger = new HsTrigger();
            string resultKey;

            if (trigInfo.DataIn != null)
            {
                object oTempColl = new object();
                this._utils.DeSerializeObject(ref trigInfo.DataIn, ref oTempColl);
                if (oTempColl != null)
                {
                    hsTrigger = (HsTrigger)oTempColl;
                }
            }
            // SingleOrDefault throws when more than one stored key contains the pattern, so each
            // setting name must appear once per trigger.
            resultKey = hsTrigger.GetAllKeys().SingleOrDefault(x => x.Contains(key + "_" + trigInfo.UID.ToString()));
            if (resultKey != null)
                return hsTrigger[resultKey];

            return null;
        }


        public void RestartTimer()
        {
            // The null-conditional skips the call when the timer has not been created yet; the
            // interval serves both as the delay to the next tick and as the period after it.
            _randomValueTimer?.Change(_settings.TimerInterval, _settings.TimerInterval);
        }

        public void SolnorexSocket()
        {
            try
            {
                string wsURL = "ws://" + _ip + "/eventsocket";

                WebSocket ws = new WebSocket(wsURL);
                // Shared by the close and error handlers through their closures: 1 while a
                // reconnect loop runs, 0 otherwise.
                int reconnecting = 0;

                ws.OnOpen += (sender, e) =>
                {
                    Console.WriteLine("WebSocket Opened");
                };

                ws.OnClose += (sender, e) =>
                {
                    Console.WriteLine("Websocket Closed");
                    // During shutdown the socket is closed and no reconnect is tried.
                    if (Utils.IsShuttingDown)
                    {
                        ws.Close();
                        return;
                    }
                    // Reconnects run off the event thread and retry every 5 seconds until the
                    // socket is alive. Only one loop runs at a time: the close and error events
                    // of its own failed attempts start no more.
                    if (Interlocked.Exchange(ref reconnecting, 1) == 1) return;
                    Task.Run(() =>
                    {
                        while (!ws.IsAlive)
                        {
                            Thread.Sleep(5000);
                            ws.Connect();
                        }
                        // Clearing the flag once the socket is alive lets a later close or error
                        // start a new loop.
                        reconnecting = 0;
                    });
                };

                // Error events follow the same shutdown and single-loop rules as close events and
                // use the same flag, so an error followed by a close starts only one reconnect
                // loop.
                ws.OnError += (sender, e) =>
                {
                    Console.WriteLine("Websocket Error");
                    if (Utils.IsShuttingDown)
                    {
                        ws.Close();
                        return;
                    }
                    if (Interlocked.Exchange(ref reconnecting, 1) == 1) return;
                    Task.Run(() =>
                    {
                        while (!ws.IsAlive)
                        {
                            Thread.Sleep(5000);
                            ws.Connect();
                        }
                        reconnecting = 0;
                    });
                };

                //we are handling a block event.  This is the function we will call each time a big event comes in.
                //takes the wssender object and the wsEvent info we defined at the beginning (containing the message data). 
                ws.OnMessage += UpdateDevices;
                // Handlers are attached before Connect so the first open, close, error or message
                // event already reaches them.
                ws.Connect();
            }
            catch (WebSocketException)
            {
                Console.WriteLine("WebSocket Exception Caught");
            }
        }

        public void UpdateDevices(object sender, MessageEventArgs e)
        { //calls the already existing function of the same name but outdated
            // Only the text of the message is passed on.
            UpdateDevices(e.Data);
        }
        /// <summary>
        /// Parses one hub event JSON and updates HomeSeer devices. LOCATION events set the mode
        /// devices; DEVICE events are reduced to a map key "&lt;deviceId&gt;_&lt;propKey&gt;" plus
        /// either a number or the raw text. An event whose key is not in solnorexDeviceMap changes
        /// no device.
        /// </summary>
        public void UpdateDevices(string msg)
        {
            _utils.Log("Message received: " + msg, LogType.Debug);

            //converts the websocketsharp message to a SolnorexMessage for easy handling
            SolnorexEvent solnorexMessage = JsonConvert.DeserializeObject<SolnorexEvent>(msg);

            string propKey = "";
            double deviceValue = 0;
            bool valueIsString = false;

            // All three fields come from the JSON; the value is text and is parsed or mapped to a
            // number below as the event requires.
            string eventName = solnorexMessage.name;
            int? solnorexDeviceId = solnorexMessage.deviceId;
            string solnorexValue = solnorexMessage.value;
            // For a location event the value is the active mode name: each mode device is set to 0
            // and the one for that mode to 255. E.g. value "Night" with keys "12_mode_Day" and
            // "12_mode_Night" sets Day to 0 and Night to 255.
            if (solnorexMessage.source.Equals("LOCATION"))
            {

                // Stays empty when no key matches the mode, and then every mode device is set to
                // 0.
                string activeModeKey = "";
                List<string> keys = new List<string>();
                // The mode name is matched literally and in full, so "Day" does not match
                // "Daytime".
                Regex activeModePattern = new Regex(@"^\d+_mode_" + Regex.Escape(solnorexValue) + "$");
                // This pattern is unanchored, so any key containing digits, "_mode_" and at least
                // one word character counts as a mode key.
                Regex modeKeyPattern = new Regex(@"\d+_mode_\w+");
                foreach (string key in solnorexDeviceMap.Keys)
                {
                    var match = modeKeyPattern.Match(key);
                    if (match.Success)
                    {
                        keys.Add(key);
                    }

                    var activeModeMatch = activeModePattern.Match(key);
                    if (activeModeMatch.Success)
                    {
                        activeModeKey = key;
                    }
                }
                foreach (string key in keys)
                {
                    if (key == activeModeKey)
                    {
                        int ref_ = solnorexDeviceMap[activeModeKey];
                        deviceValue = 255;
                        _hs.SetDeviceValueByRef(ref_, deviceValue, true);
                    }
                    else
                    {
                        int ref_ = solnorexDeviceMap[key];
                        deviceValue = 0;
                        _hs.SetDeviceValueByRef(ref_, deviceValue, true);
                    }
                }


            }
            //finding the value of the message event
            string deviceKey;

            // A location event fails this test and so ends once its mode devices are set; sources
            // other than LOCATION and DEVICE change no device.
            if (solnorexMessage.source.Equals("DEVICE"))
            {
                // The watchdog stored under key 0 has its count reset on every device event,
                // whatever the event is.
                if (_watchdogCollection.ContainsKey(0))
                {
                    _watchdogCollection[0].ResetCount();
                }

                // Echo devices are handled first, but the generic name chain below still runs
                // afterwards and can overwrite propKey and deviceValue, e.g. an Echo "volume" event
                // ends with propKey "volume" from the later branch.
                if (solnorexMessage.displayName.StartsWith("Echo", StringComparison.Ordinal))
                {
                    // Echo events start with the raw event name as propKey; "status" becomes 255
                    // for "playing" and 128 for "paused", and other values leave 0.
                    propKey = eventName;
                    if (eventName.Equals("level") || eventName.Equals("volume"))
                    {
                        deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    }
                    else if (eventName.Equals("mute"))
                    {
                        // For mute, "unmuted" gives 255 and "paused" 128; any other value, such as
                        // "muted", leaves 0.
                        if (solnorexValue.Equals("unmuted"))
                        {
                            deviceValue = 255;
                        }
                        else if (solnorexValue.Equals("paused"))
                        {
                            deviceValue = 128;
                        }
                    }
                    else if (eventName.Equals("status"))
                    {
                        propKey = "status";
                        if (solnorexValue.Equals("playing"))
                        {
                            deviceValue = 255;
                        }
                        else if (solnorexValue.Equals("paused"))
                        {
                            deviceValue = 128;
                        }
                    }
                    else
                    {
                        // Other Echo event names keep the raw text for SetDeviceString unless a
                        // branch below sets valueIsString back to false.
                        valueIsString = true;
                    }
                }
                else if (solnorexMessage.displayName.StartsWith("Roku", StringComparison.Ordinal))
                {
                    if (eventName.Equals("power"))
                    {
                        propKey = "tvPower";
                    }

                }



                // This chain keys on the event name only; the value-word checks further down run
                // afterwards and override deviceValue whenever the value is a known word such as "on"
                // or "open".
                if (eventName.Equals("channel"))
                {
                    propKey = "tvChannel";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("securityKeypad"))
                {
                    propKey = "SecurityKeypad";
                }
                else if (eventName.Equals("alarm"))
                {
                    propKey = "Alarm";
                    // The sounding states use the device's pair values; "off" is mapped below.
                    if (solnorexValue == "strobe") deviceValue = 100;
                    else if (solnorexValue == "siren") deviceValue = 200;
                    else if (solnorexValue == "both") deviceValue = 255;
                }
                else if (eventName.Equals("volume"))
                {
                    propKey = "volume";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);

                }
                else if (eventName.Equals("motion"))
                {
                    propKey = "MotionSensor";
                }
                else if (eventName.Equals("presence"))
                {
                    propKey = "PresenceSensor";
                }
                else if (eventName.Equals("switch"))
                {
                    propKey = "Switch";
                }
                else if (eventName.Equals("level"))
                {
                    propKey = "SwitchLevel";
                    // The level is rounded to a whole number, e.g. "47.6" gives 48.
                    deviceValue = Math.Round(double.Parse(solnorexValue, CultureInfo.InvariantCulture));
                    valueIsString = false;
                }
                else if (eventName.Equals("illuminance"))
                {
                    propKey = "IlluminanceMeasurement";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("temperature"))
                {
                    propKey = "TemperatureMeasurement";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("humidity"))
                {
                    propKey = "RelativeHumidityMeasurement";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("battery"))
                {
                    propKey = "Battery";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("tamper"))
                {
                    propKey = "TamperAlert";
                }
                else if (eventName.Equals("voltage"))
                {
                    propKey = "VoltageMeasurement";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("power"))
                {
                    propKey = "PowerMeter";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("current"))
                {
                    // "current" and "energy" both map to EnergyMeter, so both update the same
                    // device.
                    propKey = "EnergyMeter";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("energy"))
                {
                    propKey = "EnergyMeter";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("tamper"))
                {
                    propKey = "TamperAlert";
                }
                else if (eventName.Equals("acceleration"))
                {
                    propKey = "AccelerationSensor";
                }
                else if (eventName.Equals("threeAxis"))
                {
                    // The three-axis reading is stored as the raw text rather than as a number.
                    propKey = "ThreeAxis";
                    deviceValue = 0;
                    valueIsString = true;
                }
                else if (eventName.Equals("pushed"))
                {
                    // Button events parse their value text as the number stored on the device,
                    // e.g. "2" gives 2.
                    propKey = "PushableButton";
                    valueIsString = false;
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("released"))
                {
                    propKey = "ReleasableButton";
                    valueIsString = false;
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("held"))
                {
                    propKey = "HoldableButton";
                    valueIsString = false;
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                }
                else if (eventName.Equals("contact"))
                {
                    propKey = "ContactSensor";
                }
                else if (eventName.Equals("colorTemperature"))
                {
                    propKey = "ColorTemperature";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("hue"))
                {
                    propKey = "hue";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("saturation"))
                {
                    propKey = "saturation";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("colorMode"))
                {
                    // Color mode and color name keep the raw text; deviceValue is not used for
                    // them.
                    propKey = "colorMode";
                    valueIsString = true;
                }
                else if (eventName.ToUpper().Equals("RGB"))
                {
                    propKey = "RGB";
                    // The first and last characters are stripped before splitting, so
                    // "(255,128,0)" gives 255<<16 + 128<<8 + 0 = 16744448. A value that does not
                    // split into three parts gives 0.
                    string[] splitRGB = solnorexValue.Substring(1, solnorexValue.Length - 2).Split(',');
                    if (splitRGB.Length == 3)
                    {
                        deviceValue = Convert.ToDouble((Convert.ToInt32(splitRGB[0]) << 16) + (Convert.ToInt32(splitRGB[1]) << 8) + (Convert.ToInt32(splitRGB[2])));
                    }
                    else
                    {
                        deviceValue = 0;
                    }
                }
                else if (eventName.Equals("colorName"))
                {
                    propKey = "colorName";
                    valueIsString = true;
                }
                else if (eventName.Equals("water"))
                {
                    propKey = "WaterSensor";
                }
                else if (eventName.Equals("valve"))
                {
                    propKey = "Valve";
                }
                else if (eventName.Equals("schedule"))
                {
                    propKey = "IrrigationSchedule";
                }
                else if (eventName.Equals("mode"))
                {
                    propKey = "IrrigationMode";
                }
                else if (eventName.Equals("speed"))
                {
                    propKey = "FanControl";
                }
                else if (eventName.Equals("activityLevel"))
                {
                    propKey = "ActivityLevel";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("button"))
                {
                    propKey = "PushableButton";
                    // TryParse here uses the current culture, unlike the invariant parses above; a
                    // value of "pushed" first becomes 100 here, but the value-word check below
                    // then sets it to 255.
                    if (!double.TryParse(solnorexValue, out deviceValue))
                    {
                        if (solnorexValue == "pushed")
                            deviceValue = 100;
                    }
                    valueIsString = false;
                }
                else if (eventName.Equals("tiltAngle"))
                {
                    propKey = "TiltAngle";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("pressure"))
                {
                    propKey = "AtmosphericPressure";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("weather"))
                {
                    propKey = "WeatherConditions";
                    deviceValue = 0;
                    valueIsString = true;
                }
                else if (eventName.Equals("windSpeed"))
                {
                    propKey = "WindSpeed";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("windDirection"))
                {
                    propKey = "WindDirection";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("heatingSetpoint"))
                {
                    propKey = "HeatingSetpoint";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("coolingSetpoint"))
                {
                    propKey = "CoolingSetpoint";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }
                else if (eventName.Equals("thermostatSetpoint"))
                {
                    propKey = "ThermostatSetpoint";
                    deviceValue = double.Parse(solnorexValue, CultureInfo.InvariantCulture);
                    valueIsString = false;
                }

                // A null value ends the event here without updating any device.
                if (solnorexValue == null)
                    return;
                // Value words are checked in order and each match overwrites whatever deviceValue
                // the branches above set; e.g. a switch event "on" ends at 255 and "off" at 0,
                // while an irrigation schedule "on" becomes -1.
                if (solnorexValue.Equals("on"))
                {
                    if (eventName.Equals("level"))
                    {
                        deviceValue = 100;
                    }
                    else if (propKey == "IrrigationSchedule")
                    {
                        deviceValue = -1;
                    }
                    else
                    {
                        deviceValue = 255;
                    }
                }
                if (solnorexValue.Equals("off"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("auto"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("canceled"))
                {
                    deviceValue = 100;
                }
                if (solnorexValue.Equals("delayed"))
                {
                    deviceValue = 200;
                }

                // Irrigation schedule words use negative values: "on" -1, "evenDays" -2, "oddDays"
                // -3.
                if (solnorexValue.Equals("evenDays"))
                {
                    deviceValue = -2;
                }
                if (solnorexValue.Equals("oddDays"))
                {
                    deviceValue = -3;
                }

                // Security keypad states map to 1 to 4, from disarmed up to armed away.
                if (solnorexValue.Equals("disarmed"))
                {
                    deviceValue = 1;
                }
                if (solnorexValue.Equals("armed night"))
                {
                    deviceValue = 2;
                }
                if (solnorexValue.Equals("armed home"))
                {
                    deviceValue = 3;
                }
                if (solnorexValue.Equals("armed away"))
                {
                    deviceValue = 4;
                }

                // Sensor words map to 255 for one side (active, detected, pushed, open, wet,
                // present) and 0 for the other; "held" takes 100.
                if (solnorexValue.Equals("active"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("inactive"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("detected"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("clear"))
                {
                    deviceValue = 0;
                }

                if (solnorexValue.Equals("pushed"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("released"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("held"))
                {
                    deviceValue = 100;
                }

                if (solnorexValue.Equals("open"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("closed"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("wet"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("dry"))
                {
                    deviceValue = 0;
                }
                if (solnorexValue.Equals("present"))
                {
                    deviceValue = 255;
                }
                if (solnorexValue.Equals("not present"))
                {
                    deviceValue = 0;
                }
                // Fan speeds map to 110, 120, 130 and 140, so a speed event "medium-high" sets the
                // FanControl device to 130.
                if (solnorexValue.Equals("low"))
                {
                    deviceValue = 110;
                }
                if (solnorexValue.Equals("medium"))
                {
                    deviceValue = 120;
                }
                if (solnorexValue.Equals("medium-high"))
                {
                    deviceValue = 130;
                }
                if (solnorexValue.Equals("high"))
                {
                    deviceValue = 140;
                }
                // These event-specific blocks run after the value words and so win: a
                // thermostatFanMode "on" becomes 255 and then 2, and a thermostatMode "auto" goes
                // from 0 to 1. Values outside each list keep what the value words gave, except
                // sensitivityLevel, which falls back to 0.
                if (eventName.Equals("sensorStatus"))
                {
                    propKey = "VibrationSensor";
                    if (solnorexValue.Equals("Stationary")) deviceValue = 0;
                    else if (solnorexValue.Equals("Vibration")) deviceValue = 1;
                    else if (solnorexValue.Equals("Tilt")) deviceValue = 2;
                    else if (solnorexValue.Equals("Drop")) deviceValue = 3;
                }
                if (eventName.Equals("sensitivityLevel"))
                {
                    propKey = "SensitivityLevel";
                    //value: Low, Medium, High, Start Calibration
                    if (solnorexValue.Equals("Low")) deviceValue = 1;
                    else if (solnorexValue.Equals("Medium")) deviceValue = 2;
                    else if (solnorexValue.Equals("High")) deviceValue = 3;
                    else deviceValue = 0;
                }
                if (eventName.Equals("thermostatFanMode"))
                {
                    propKey = "ThermostatFanMode";
                    //value: on, circulate, auto
                    if (solnorexValue.Equals("on")) deviceValue = 2;
                    else if (solnorexValue.Equals("circulate")) deviceValue = 1;
                    else if (solnorexValue.Equals("auto")) deviceValue = 0;
                }
                if (eventName.Equals("thermostatMode"))
                {
                    propKey = "ThermostatMode";
                    //value: auto, cool, heat, emergency heat, off
                    if (solnorexValue.Equals("auto")) deviceValue = 1;
                    else if (solnorexValue.Equals("cool")) deviceValue = 2;
                    else if (solnorexValue.Equals("heat")) deviceValue = 3;
                    else if (solnorexValue.Equals("emergency heat")) deviceValue = 4;
                    else if (solnorexValue.Equals("off")) deviceValue = 0;
                }
                if (eventName.Equals("thermostatOperatingState"))
                {
                    propKey = "ThermostatOperatingState";
                    //value: vent economizer, pending cool, cooling, heating, pending heat, fan only, idle
                    if (solnorexValue.Equals("vent economizer")) deviceValue = 1;
                    else if (solnorexValue.Equals("pending cool")) deviceValue = 2;
                    else if (solnorexValue.Equals("cooling")) deviceValue = 3;
                    else if (solnorexValue.Equals("heating")) deviceValue = 4;
                    else if (solnorexValue.Equals("pending heat")) deviceValue = 5;
                    else if (solnorexValue.Equals("fan only")) deviceValue = 6;
                    else if (solnorexValue.Equals("idle")) deviceValue = 0;
                }

                // The key pairs the hub device id with the property name, e.g. device 42 and
                // "Switch" give "42_Switch"; CreateNewChildDevice stores children under the same
                // "<id>_<capability>" form.
                deviceKey = solnorexDeviceId + "_" + propKey;
                //we grab the ref value from the device map
                if (solnorexDeviceMap.ContainsKey(deviceKey))
                {
                    int ref_ = solnorexDeviceMap[deviceKey];
                    // String-valued properties store the raw event text on the device; all others
                    // store deviceValue.
                    if (valueIsString)
                    {
                        //we use the proper call to HS depending on the type of value
                        _hs.SetDeviceString(ref_, solnorexValue, true);
                    }
                    else
                    {
                        //we use the proper call to HS depending on the type of value
                        _hs.SetDeviceValueByRef(ref_, deviceValue, true);
                    }
                }
                else
                {
                    // Unmapped events are logged at debug level, except the listed event names and
                    // one named device, which are skipped without logging.
                    if (!eventName.Equals("lastupdate") &&
                        !solnorexMessage.displayName.Equals("Greenwave switch 6") &&
                        !eventName.Equals("deviceStatus") &&
                        !eventName.Equals("status") &&
                        !eventName.Equals("trackImage")
                        && !eventName.Equals("audioTrackData")
                        && !eventName.Equals("wasLastSpokenToDevice")
                        && !eventName.Equals("lastUpdated")
                        && !eventName.Equals("wasLastSpokenToDevice")
                        && !eventName.Equals("DeviceWatch-DeviceStatus"))
                    {
                        _utils.Log("Solnorex Device not in Device Map: " + eventName, LogType.Debug);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the map key from the flags, mode first: "&lt;id&gt;_mode_&lt;label&gt;",
        /// "&lt;id&gt;_Watchdog" for the Watchdog label, "&lt;id&gt;_hub_&lt;label&gt;", else
        /// "&lt;id&gt;_root"; e.g. id "12" with mode and label "Night" gives "12_mode_Night", which
        /// UpdateDevices matches for a "Night" location event. A device is created only when the
        /// key is missing or its stored reference no longer exists in HomeSeer. Only mode is passed
        /// on to CreateRootDevice; hub affects the key alone.
        /// </summary>
        public int CreateNewRootDevice(string solnorexId, string label, [Optional] bool mode, [Optional] bool hub)
        {
            string hstKey = "";

            // Stays 0 unless a device is created below, so a caller gets 0 when an existing root
            // device was kept.
            int rootDeviceReference = 0;
            if (mode)
            {
                hstKey = solnorexId + "_mode_" + label;
            }
            else if (label != null && label.Equals("Watchdog"))
            {
                hstKey = solnorexId + "_" + label;
            }
            else if (hub)
            {
                hstKey = solnorexId + "_hub_" + label;
            }
            else
            {
                hstKey = solnorexId + "_root";
            }

            if (!solnorexDeviceMap.ContainsKey(hstKey))
            {
                //Create root Device
                rootDeviceReference = CreateRootDevice(label, "Root Device", solnorexId, mode);
                //push to device map
                solnorexDeviceMap.Add(hstKey, rootDeviceReference);
            }
            else
            {
                // An entry whose device no longer exists in HomeSeer is removed and replaced, so
                // this key stops pointing at a missing reference.
                if (!_hs.DeviceExistsRef(solnorexDeviceMap[hstKey]))
                {
                    solnorexDeviceMap.Remove(hstKey);
                    //Create root Device
                    rootDeviceReference = CreateRootDevice(label, "Root Device", solnorexId, mode);
                    //push to device map
                    solnorexDeviceMap.Add(hstKey, rootDeviceReference);
                }
            }

            return rootDeviceReference;
        }

        /// <summary>
        /// Creates the child device for one capability under key "&lt;id&gt;_&lt;capability&gt;",
        /// which must equal a propKey from UpdateDevices for events to reach it, and links root and
        /// child to each other. Returns the new reference, or 0 when the mapped child still exists
        /// or CreateChildDevice returned 0 or less; in that last case nothing is mapped, so a later
        /// call tries again.
        /// </summary>
        public int CreateNewChildDevice(int rootDeviceReference, string solnorexId, string capability, [Optional] string type)
        {
            int newRootDeviceReference = rootDeviceReference;
            int childDeviceReference = 0;
            // Set only for FanControl with type "Lutron" or "GE"; other fan controls and all other
            // capabilities pass the capability name as their type.
            string customType = null;
            //Some special handling for the FanControl is required...
            if (capability == "FanControl")
            {
                if (type == "Lutron")
                {
                    customType = "LutronFanControl";
                }
                else if (type == "GE")
                {
                    customType = "GEFanControl";
                }
            }

            // The caller's root reference may not resolve to a device; once a child has been
            // created, the map's "<id>_root" entry is used instead.
            DeviceClass rootDevice = (DeviceClass)_hs.GetDeviceByRef(newRootDeviceReference);
            DeviceClass childDevice;
            string hstChildKey = solnorexId + "_" + capability;
            string hstRootKey = solnorexId + "_root";
            if (!solnorexDeviceMap.ContainsKey(hstChildKey))
            {
                //create child device
                if (customType == null)
                {
                    // With no custom type the capability name serves as both the name and the type
                    // argument.
                    childDeviceReference = CreateChildDevice(capability, capability, solnorexId);
                }
                else
                {
                    childDeviceReference = CreateChildDevice(capability, customType, solnorexId);
                }

                // A reference of 0 or less means no child was made, and nothing is linked or
                // mapped.
                if (childDeviceReference > 0)
                {
                    if (rootDevice == null)
                    {
                        newRootDeviceReference = solnorexDeviceMap[hstRootKey];
                        rootDevice = (DeviceClass)_hs.GetDeviceByRef(newRootDeviceReference);

                    }
                    // Links run both ways, the root listing the child and the child listing the
                    // root, using the fallback root reference when it was needed.
                    childDevice = (DeviceClass)_hs.GetDeviceByRef(childDeviceReference);
                    //Associate each device with another
                    rootDevice.AssociatedDevice_Add(_hs, childDeviceReference);
                    childDevice.AssociatedDevice_Add(_hs, newRootDeviceReference);
                    //push new capability to solnorex map
                    solnorexDeviceMap.Add(hstChildKey, childDeviceReference);
                }
            }
            else
            {
                // As with root devices, a mapped child that no longer exists is removed and
                // rebuilt with the same steps as above.
                if (!_hs.DeviceExistsRef(solnorexDeviceMap[hstChildKey]))
                {
                    solnorexDeviceMap.Remove(hstChildKey);
                    //create child device
                    if (customType == null)
                    {
                        childDeviceReference = CreateChildDevice(capability, capability, solnorexId);
                    }
                    else
                    {
                        childDeviceReference = CreateChildDevice(capability, customType, solnorexId);
                    }

                    if (childDeviceReference > 0)
                    {
                        if (rootDevice == null)
                        {
                            newRootDeviceReference = solnorexDeviceMap[hstRootKey];
                            rootDevice = (DeviceClass)_hs.GetDeviceByRef(newRootDeviceReference);

                        }
                        childDevice = (DeviceClass)_hs.GetDeviceByRef(childDeviceReference);
                        //Associate each device with another
                        rootDevice.AssociatedDevice_Add(_hs, childDeviceReference);
                        childDevice.AssociatedDevice_Add(_hs, newRootDeviceReference);
                        //push new capability to solnorex map
                        solnorexDeviceMap.Add(hstChildKey, childDeviceReference);
                    }
                }
            }

            return childDeviceReference;
        }
        #endregion
    }

}

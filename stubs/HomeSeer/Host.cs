// Stand-in for the HomeSeer server (the host program), run in the plug-in's own process. It keeps
// devices and events in memory and INI settings in files under Config/ beside the exe, prints its
// side effects, and plays the web UI as commands typed one per line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using HomeSeerAPI;
using Scheduler.Classes;
using strTrigActInfo = HomeSeerAPI.IPlugInAPI.strTrigActInfo;

namespace HomeSeer
{
    public class Host : IHSApplication, IAppCallbackAPI
    {
        public static TextReader Input = Console.In;
        public static TextWriter Output = Console.Out;
        public static Host Current { get; internal set; }

        private readonly object _lock = new object();
        private readonly SortedDictionary<int, DeviceClass> _devices = new SortedDictionary<int, DeviceClass>();
        private readonly SortedDictionary<int, Event> _events = new SortedDictionary<int, Event>();
        private readonly List<string> _pages = new List<string>();
        private readonly string _configFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
        private readonly TextWriter _output = Output;

        internal Host(IPlugInAPI plugin)
        {
            Plugin = plugin;
            Directory.CreateDirectory(_configFolder);
        }

        public bool Connected { get; private set; } = true;

        /// <summary>The plug-in this host serves.</summary>
        public IPlugInAPI Plugin { get; }

        private class Event
        {
            public string Name;
            public strTrigActInfo? Trigger;
            public readonly SortedDictionary<int, strTrigActInfo> Actions = new SortedDictionary<int, strTrigActInfo>();
        }

        private void Print(string text)
        {
            lock (_output) _output.WriteLine(text);
        }

        public string Connect(string pluginName, string instance)
        {
            Plugin.InitIO("");
            Print("Plug-in " + pluginName + (string.IsNullOrEmpty(instance) ? "" : " instance " + instance) + " connected");
            new Thread(ReadCommands).Start();
            return "";
        }

        private void ReadCommands()
        {
            string line;
            while (Connected && (line = Input.ReadLine()) != null)
                Print(Execute(line).TrimEnd());
            if (Connected) Execute("shutdown");
        }

        /// <summary>Runs one typed command and returns what the host shows for it.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "":
                        return "";
                    case "pages":
                        lock (_lock) return string.Join("\n", _pages);
                    case "page":
                        var page = Split(rest, 2);
                        return Plugin.GetPagePlugin(page[0], "admin", 0, page[1] ?? "");
                    case "post":
                        var post = Split(rest, 2);
                        return Plugin.PostBackProc(post[0], post[1] ?? "", "admin", 0);
                    case "devices":
                        return string.Join("\n", GetDevices().Select(Describe));
                    case "device":
                        return DescribeFully(int.Parse(rest));
                    case "control":
                        return Control(Split(rest, 3));
                    case "config":
                        return Plugin.ConfigDevice(int.Parse(rest), "admin", 0, false);
                    case "configpost":
                        var configPost = Split(rest, 2);
                        return Plugin.ConfigDevicePost(int.Parse(configPost[0]), configPost[1] ?? "", "admin", 0).ToString();
                    case "triggers":
                        return ListTriggers();
                    case "actions":
                        return string.Join("\n", Enumerable.Range(1, Plugin.ActionCount()).Select(a => a + ": " + Plugin.ActionName(a)));
                    case "trigger":
                        return ConfigureTrigger(Split(rest, 4));
                    case "action":
                        return ConfigureAction(Split(rest, 3));
                    case "run":
                        return RunActions(int.Parse(rest));
                    case "shutdown":
                        Plugin.ShutdownIO();
                        Connected = false;
                        return "shut down";
                    default:
                        return "unknown command: " + words[0];
                }
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
        }

        /// <summary>Splits into count words, the last taking the rest of the line; missing words are null.</summary>
        private static string[] Split(string text, int count)
        {
            var parts = text.Split(new[] { ' ' }, count, StringSplitOptions.RemoveEmptyEntries);
            Array.Resize(ref parts, count);
            return parts;
        }

        private string Control(string[] args)
        {
            int dvRef = int.Parse(args[0]);
            double value = double.Parse(args[1], CultureInfo.InvariantCulture);
            var dv = Device(dvRef) ?? throw new ArgumentException("no device " + dvRef);
            VSVGPairs.VSPair pair;
            lock (dv.StatusPairs) pair = dv.StatusPairs.FirstOrDefault(p => p.ControlStatus != ePairStatusControl.Status && p.Holds(value));
            var control = new CAPI.CAPIControl { Ref = dvRef, ControlValue = value, ControlString = args[2] ?? "", Label = pair?.GetStatus(value) ?? "" };
            Plugin.SetIOMulti(new List<CAPI.CAPIControl> { control });
            return "sent " + value + " '" + control.Label + "' to device " + dvRef;
        }

        private string ListTriggers()
        {
            var text = new StringBuilder();
            for (int t = 1; t <= Plugin.TriggerCount(); t++)
            {
                text.AppendLine(t + ": " + Plugin.TriggerName(t));
                for (int s = 1; s <= Plugin.SubTriggerCount(t); s++)
                    text.AppendLine("  " + t + "." + s + ": " + Plugin.SubTriggerName(t, s));
            }
            return text.ToString().TrimEnd();
        }

        private Event GetEvent(int evRef)
        {
            lock (_lock)
            {
                if (!_events.TryGetValue(evRef, out var ev))
                    _events[evRef] = ev = new Event { Name = "Event " + evRef };
                return ev;
            }
        }

        /// <summary>The trigger of event EV: its form without data, else the posted data kept.</summary>
        private string ConfigureTrigger(string[] args)
        {
            int evRef = int.Parse(args[0]), ta = int.Parse(args[1]), subTa = int.Parse(args[2]);
            var ev = GetEvent(evRef);
            var info = new strTrigActInfo { evRef = evRef, UID = evRef, TANumber = ta, SubTANumber = subTa };
            if (ev.Trigger is strTrigActInfo kept && kept.TANumber == ta && kept.SubTANumber == subTa) info.DataIn = kept.DataIn;
            if (args[3] == null) return Plugin.TriggerBuildUI("", info);
            var answer = Plugin.TriggerProcessPostUI(HttpUtility.ParseQueryString(args[3]), info);
            if (!string.IsNullOrEmpty(answer.sResult)) return answer.sResult;
            info.DataIn = answer.DataOut;
            lock (_lock) ev.Trigger = info;
            return "When" + Plugin.TriggerFormatUI(info) + "\nconfigured: " + Plugin.TriggerConfigured(info);
        }

        /// <summary>The action TA of event EV: its form without data, else the posted data kept.</summary>
        private string ConfigureAction(string[] args)
        {
            int evRef = int.Parse(args[0]), ta = int.Parse(args[1]);
            var ev = GetEvent(evRef);
            var info = new strTrigActInfo { evRef = evRef, UID = evRef, TANumber = ta };
            lock (_lock) if (ev.Actions.TryGetValue(ta, out var kept)) info.DataIn = kept.DataIn;
            if (args[2] == null) return Plugin.ActionBuildUI("", info);
            var answer = Plugin.ActionProcessPostUI(HttpUtility.ParseQueryString(args[2]), info);
            if (!string.IsNullOrEmpty(answer.sResult)) return answer.sResult;
            info.DataIn = answer.DataOut;
            lock (_lock) ev.Actions[ta] = info;
            return "Then" + Plugin.ActionFormatUI(info) + "\nconfigured: " + Plugin.ActionConfigured(info);
        }

        private string RunActions(int evRef)
        {
            List<strTrigActInfo> actions;
            lock (_lock) actions = GetEvent(evRef).Actions.Values.ToList();
            return string.Join("\n", actions.Select(a => "action " + a.TANumber + " of event " + evRef + " handled: " + Plugin.HandleAction(a)));
        }

        // ---- IAppCallbackAPI ----

        public void RegisterLink(WebPageDesc link)
        {
            lock (_lock) _pages.Add("link " + link.link + ": " + link.linktext + " (" + link.page_title + ")");
        }

        public void RegisterConfigLink(WebPageDesc link)
        {
            lock (_lock) _pages.Add("config link " + link.link + ": " + link.linktext + " (" + link.page_title + ")");
        }

        /// <summary>
        /// The pluginName argument is ignored, so the triggers of every event come back. HomeSeer
        /// returns only the triggers that belong to the named plug-in.
        /// </summary>
        public strTrigActInfo[] GetTriggers(string pluginName)
        {
            lock (_lock) return _events.Values.Where(e => e.Trigger.HasValue).Select(e => e.Trigger.Value).ToArray();
        }

        /// <summary>
        /// In this stub the fired event's kept actions run at once, with no conditions checked.
        /// HomeSeer first evaluates the event's conditions.
        /// </summary>
        public void TriggerFire(string pluginName, strTrigActInfo trigInfo)
        {
            Print("TriggerFire: " + pluginName + " fired event " + trigInfo.evRef);
            Print(RunActions(trigInfo.evRef));
        }

        // ---- IHSApplication: log, settings, pages, events ----

        public void WriteLog(string type, string message) => Print(type + ": " + message);

        private Dictionary<string, string> ReadIni(string path)
        {
            var values = new Dictionary<string, string>();
            var section = "";
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
                {
                    int eq = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                    else if (eq > 0) values[section + "\n" + line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            return values;
        }

        public string GetINISetting(string section, string key, string defaultValue, string fileName)
        {
            lock (_lock) return ReadIni(Path.Combine(_configFolder, fileName)).TryGetValue(section + "\n" + key, out var value) ? value : defaultValue;
        }

        public void SaveINISetting(string section, string key, string value, string fileName)
        {
            lock (_lock)
            {
                var path = Path.Combine(_configFolder, fileName);
                var values = ReadIni(path);
                values[section + "\n" + key] = value ?? "";
                var lines = new List<string>();
                foreach (var group in values.GroupBy(v => v.Key.Split('\n')[0]))
                {
                    lines.Add("[" + group.Key + "]");
                    lines.AddRange(group.Select(v => v.Key.Split('\n')[1] + "=" + v.Value));
                }
                File.WriteAllLines(path, lines);
            }
        }

        public int RegisterPage(string pageName, string pluginName, string instance)
        {
            lock (_lock)
                if (!_pages.Contains("page " + pageName + " (" + pluginName + ")")) _pages.Add("page " + pageName + " (" + pluginName + ")");
            return 0;
        }

        /// <summary>
        /// This stub leaves the body empty. HomeSeer removes the help links that the plug-in
        /// registered.
        /// </summary>
        public void UnRegisterHelpLinks(string pluginName, string instance)
        {
        }

        /// <summary>
        /// Only the title is used, HTML-encoded inside an h1, and every other argument is ignored.
        /// HomeSeer returns its full page header, with navigation, styles and scripts.
        /// </summary>
        public string GetPageHeader(string pageName, string title, string extraMeta, string headerText, bool excludeNavLinks, bool noHeader, bool includeJquery, bool excludeStyles, bool excludeScripts) =>
            "<h1>" + HttpUtility.HtmlEncode(title) + "</h1>";

        public strEventData[] Event_Info_All()
        {
            lock (_lock) return _events.Select(e => new strEventData { Event_Ref = e.Key, Event_Name = e.Value.Name }).ToArray();
        }

        /// <summary>
        /// This does nothing here, because devices and events live only in memory. HomeSeer writes
        /// them to its own storage.
        /// </summary>
        public void SaveEventsDevices()
        {
        }

        // ---- IHSApplication: devices ----

        private DeviceClass Device(int dvRef)
        {
            lock (_lock) return _devices.TryGetValue(dvRef, out var dv) ? dv : null;
        }

        /// <summary>Refs are never given twice, across restarts too, as HomeSeer's own are not.</summary>
        public int NewDeviceRef(string name)
        {
            lock (_lock)
            {
                int dvRef = int.Parse(GetINISetting("Devices", "NextRef", "1", "HomeSeer.ini"));
                SaveINISetting("Devices", "NextRef", (dvRef + 1).ToString(), "HomeSeer.ini");
                _devices[dvRef] = new DeviceClass { Ref = dvRef, Name = name };
                return dvRef;
            }
        }

        public object GetDeviceByRef(int dvRef) => Device(dvRef);

        public bool DeviceExistsRef(int dvRef) => Device(dvRef) != null;

        public void DeleteDevice(int dvRef)
        {
            DeviceClass dv;
            lock (_lock)
            {
                dv = Device(dvRef);
                _devices.Remove(dvRef);
            }
            if (dv != null) Print("Device " + dvRef + " " + dv.Name + " deleted");
        }

        public List<DeviceClass> GetDevices()
        {
            lock (_lock) return _devices.Values.ToList();
        }

        public int DeviceValue(int dvRef) => (int)DeviceValueEx(dvRef);

        public double DeviceValueEx(int dvRef) => Device(dvRef)?.Value ?? 0;

        public string DeviceString(int dvRef) => Device(dvRef)?.Text ?? "";

        /// <summary>
        /// The trigger argument is ignored, so no event runs on the change. In HomeSeer, a true
        /// value lets the change trigger events.
        /// </summary>
        public void SetDeviceValueByRef(int dvRef, double value, bool trigger)
        {
            var dv = Device(dvRef);
            if (dv == null || dv.Value == value) return;
            dv.Value = value;
            Print("Device " + dvRef + " " + dv.Name + ": value " + value + " (" + DeviceVSP_GetStatus(dvRef, value, ePairStatusControl.Status) + ")");
        }

        public void SetDeviceString(int dvRef, string text, bool reset)
        {
            var dv = Device(dvRef);
            if (dv == null || dv.Text == text) return;
            dv.Text = text ?? "";
            Print("Device " + dvRef + " " + dv.Name + ": string \"" + text + "\"");
        }

        public bool DeviceVSP_AddPair(int dvRef, VSVGPairs.VSPair pair)
        {
            var dv = Device(dvRef);
            if (dv == null) return false;
            lock (dv.StatusPairs) dv.StatusPairs.Add(pair);
            return true;
        }

        public bool DeviceVGP_AddPair(int dvRef, VSVGPairs.VGPair pair)
        {
            var dv = Device(dvRef);
            if (dv == null) return false;
            lock (dv.GraphicPairs) dv.GraphicPairs.Add(pair);
            return true;
        }

        public void DeviceVSP_ClearAll(int dvRef, bool trueConfirm)
        {
            var dv = Device(dvRef);
            if (dv != null && trueConfirm) lock (dv.StatusPairs) dv.StatusPairs.Clear();
        }

        public void DeviceVGP_ClearAll(int dvRef, bool trueConfirm)
        {
            var dv = Device(dvRef);
            if (dv != null && trueConfirm) lock (dv.GraphicPairs) dv.GraphicPairs.Clear();
        }

        public VSVGPairs.VSPair DeviceVSP_Get(int dvRef, double value, ePairStatusControl statusControl)
        {
            var dv = Device(dvRef);
            if (dv == null) return null;
            lock (dv.StatusPairs) return dv.StatusPairs.FirstOrDefault(p => p.ControlStatus == statusControl && p.Holds(value));
        }

        public bool DeviceVSP_ChangePair(int dvRef, VSVGPairs.VSPair pair, ePairStatusControl newType)
        {
            var dv = Device(dvRef);
            if (dv == null) return false;
            lock (dv.StatusPairs)
            {
                if (!dv.StatusPairs.Contains(pair)) return false;
                pair.ControlStatus = newType;
                return true;
            }
        }

        /// <summary>The text of the first pair of that side (status or control) holding the value.</summary>
        public string DeviceVSP_GetStatus(int dvRef, double value, ePairStatusControl statusControl)
        {
            var dv = Device(dvRef);
            if (dv == null) return "";
            lock (dv.StatusPairs) return dv.StatusPairs.FirstOrDefault(p => (p.ControlStatus & statusControl) != 0 && p.Holds(value))?.GetStatus(value) ?? "";
        }

        private string Describe(DeviceClass dv) => string.Join(" | ", dv.Ref, dv.Name, dv.TypeString, dv.Address, dv.Value, dv.Text, dv.Location, dv.Location2, dv.Relationship);

        private string DescribeFully(int dvRef)
        {
            var dv = Device(dvRef) ?? throw new ArgumentException("no device " + dvRef);
            var text = new StringBuilder(Describe(dv)).AppendLine();
            lock (dv.Associated) text.AppendLine("associated: " + string.Join(", ", dv.Associated));
            lock (dv.StatusPairs)
                foreach (var p in dv.StatusPairs)
                    text.AppendLine("pair " + (p.PairType == VSVGPairs.VSVGPairType.Range ? p.RangeStart + "-" + p.RangeEnd : p.Value.ToString())
                        + ": '" + (p.PairType == VSVGPairs.VSVGPairType.Range ? p.RangeStatusPrefix + "…" + p.RangeStatusSuffix : p.Status) + "' " + p.ControlStatus);
            lock (dv.GraphicPairs)
                foreach (var g in dv.GraphicPairs)
                    text.AppendLine("graphic " + (g.PairType == VSVGPairs.VSVGPairType.Range ? g.RangeStart + "-" + g.RangeEnd : g.Set_Value.ToString()) + ": " + g.Graphic);
            return text.ToString().TrimEnd();
        }
    }
}

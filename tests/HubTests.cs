using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Hub;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HSPI_Solnorex.Tests
{
    /// <summary>The hub jobs, with the hub stand-in serving a copy of its sample file on 127.0.0.1.</summary>
    public class HubTests
    {
        /// <summary>
        /// Every device address the plug-in makes from this hub is this serial, an underscore and
        /// the hub id. For the hub's own devices the hub id is the serial itself, so Device(plugin,
        /// Serial, ...) matches Serial_Serial.
        /// </summary>
        private const string Serial = "AABBCCDDEEFF";

        /// <summary>The hub stand-in on 127.0.0.1, serving a copy of hub.json that a test may edit.</summary>
        private sealed class SampleHub : IDisposable
        {
            /// <summary>
            /// The server writes through _writer, and tests read the text back from _output through
            /// Output.
            /// </summary>
            private readonly StringWriter _output = new StringWriter();
            private readonly TextWriter _writer;
            /// <summary>
            /// Each SampleHub gets its own temporary file, which Edit overwrites and Dispose
            /// deletes.
            /// </summary>
            public readonly string DataFile = Path.GetTempFileName();
            public readonly HubServer Server;

            public SampleHub(Action<JObject> edit = null)
            {
                // The copy must exist before the HubServer is built, because its constructor reads
                // the maker id, token, info and modes from the file once.
                Edit(edit ?? (hub => { }));
                Server = new HubServer("127.0.0.1", DataFile) { Output = _writer = TextWriter.Synchronized(_output) };
                Server.Start();
            }

            public string Output
            {
                // Locking the synchronized wrapper takes the same lock its writes take, so
                // ToString never runs in the middle of a write.
                get { lock (_writer) return _output.ToString(); }
            }

            public void Edit(Action<JObject> edit)
            {
                // Each edit starts again from the sample hub.json, not from DataFile, so edits
                // don't build on one another. A running server re-reads only the devices, so an
                // edit after start changes the device list and nothing else.
                var hub = JObject.Parse(File.ReadAllText(Path.Combine(Running.Folder, "hub.json")));
                edit(hub);
                File.WriteAllText(DataFile, hub.ToString());
            }

            /// <summary>Waits for the text to be printed after the first <paramref name="after"/> characters.</summary>
            public void WaitFor(string text, int after = 0)
            {
                // Checks every 50 ms and fails after 10 seconds, printing the whole output.
                // Passing the earlier output length as `after` keeps a line printed before a
                // restart from ending the wait.
                for (var until = DateTime.Now.AddSeconds(10); !Output.Substring(after).Contains(text); Thread.Sleep(50))
                    Assert.True(DateTime.Now < until, "the hub waited for '" + text + "' in:\n" + Output);
            }

            public void Dispose()
            {
                // Stopping both servers frees ports 80 and 8080 for the next test's hub.
                Server.Stop();
                File.Delete(DataFile);
            }
        }

        /// <summary>This thread and every new one write 21.5 as "21,5" until disposed.</summary>
        private sealed class CommaCulture : IDisposable
        {
            private readonly CultureInfo _was = CultureInfo.CurrentCulture;

            /// <summary>
            /// Setting the default as well reaches threads that start later, such as ones receiving
            /// websocket events.
            /// </summary>
            public CommaCulture() => CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            public void Dispose()
            {
                // Null puts new threads back on the system culture rather than on any default set
                // before.
                CultureInfo.DefaultThreadCurrentCulture = null;
                CultureInfo.CurrentCulture = _was;
            }
        }

        /// <summary>
        /// The whole URL is escaped as one form value, so its own ? and = reach the plug-in intact.
        /// The hub checks the maker id 7 in the path and the token against its file, and answers
        /// 401 on a mismatch.
        /// </summary>
        private static void SetUrl(Running plugin, string token = "abc") =>
            plugin.Run("post SolnorexConfig id=oTextboxMakerURI&TextboxMakerURI=" + Uri.EscapeDataString("http://127.0.0.1/apps/api/7/devices/all?access_token=" + token));

        /// <summary>A new plug-in with the hub's URL set, connected to it with Connect / Re-Scan.</summary>
        private static Running Connected(SampleHub hub)
        {
            // A new Running, so it has no URL and no devices from an earlier test.
            var plugin = new Running();
            SetUrl(plugin);
            plugin.Run("post SolnorexConfig id=oConnect");
            // Broadcast reaches only connected sessions, so a Send before this line would be lost.
            hub.WaitFor("websocket client connected");
            return plugin;
        }

        /// <summary>The `devices` line of the device with that name made for hub device id.</summary>
        private static string[] Device(Running plugin, string hubId, string name) =>
            plugin.Run("devices").Split('\n').Select(l => l.Split(new[] { " | " }, StringSplitOptions.None))
                .Single(d => d[3] == Serial + "_" + hubId && d[1] == name);

        private static string Ref(Running plugin, string hubId, string name) => Device(plugin, hubId, name)[0];

        private static string Value(Running plugin, string hubId, string name) => Device(plugin, hubId, name)[4];

        private static string Text(Running plugin, string hubId, string name) => Device(plugin, hubId, name)[5];

        [Fact]
        public void ConnectCreatesTheHubsDevicesAndSavesTheMap()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                var devices = plugin.Run("devices");
                // The hub device is the root; the watchdog, typed as the root, hangs under the
                // same serial.
                Assert.Equal("Parent_Root", Device(plugin, Serial, "Solnorex Hub")[8]);
                Assert.Equal("Solnorex Root Device", Device(plugin, Serial, "Watchdog")[2]);
                // Modes come out in the order the hub lists them. These lines are split on the
                // bare bar and trimmed, unlike Device's ' | ' split.
                Assert.Equal(new[] { "Day", "Evening", "Night", "Away" }, devices.Split('\n').Where(d => d.Contains("| Solnorex Mode |")).Select(d => d.Split('|')[1].Trim()));
                Assert.Equal("Solnorex SwitchLevel", Device(plugin, "12", "SwitchLevel")[2]);
                Assert.Equal("Child", Device(plugin, "12", "RampRate")[8]);

                var lamp = plugin.Run("device " + Ref(plugin, "12", "Lamp"));
                // The lamp's root lists its four children's refs in exactly this order, joined by
                // comma and space.
                Assert.Contains("associated: " + string.Join(", ", new[] { "Switch", "SwitchLevel", "RampRate", "Polling" }.Select(n => Ref(plugin, "12", n))), lamp);
                var level = plugin.Run("device " + Ref(plugin, "12", "SwitchLevel"));
                // SwitchLevel carries a range pair for 1 to 99 and an on graphic at 100.
                Assert.Contains("pair 1-99: 'Level …' Both", level);
                Assert.Contains("graphic 100: /images/HomeSeer/status/on.gif", level);

                // Map keys take three forms: hub id and attribute (12_SwitchLevel), hub id, mode_
                // and mode name (2_mode_Evening), and serial and name for the hub's own devices.
                // Each value is the device ref as a string.
                var map = JObject.Parse(File.ReadAllText(Path.Combine(Running.Folder, "Config", "solnorex-devicemap.json")));
                Assert.Equal(Ref(plugin, "12", "SwitchLevel"), (string)map["12_SwitchLevel"]);
                Assert.Equal(Ref(plugin, "2", "Evening"), (string)map["2_mode_Evening"]);
                Assert.Equal(Ref(plugin, Serial, "Watchdog"), (string)map[Serial + "_Watchdog"]);
            }
        }

        [Fact]
        public void ModesAreLeftOutForAnOlderModelNumber()
        {
            using (var hub = new SampleHub(h => h["info"]["modelNumber"] = "1.0.8"))
            using (var plugin = Connected(hub))
            {
                // The request log is checked too: with model 1.0.8 the plug-in must not even ask
                // for /modes.
                Assert.DoesNotContain("Solnorex Mode", plugin.Run("devices"));
                Assert.DoesNotContain("/modes", hub.Output);
                Assert.Equal("Lamp", Device(plugin, "12", "Lamp")[1]);
            }
        }

        [Fact]
        public void StartSyncsEveryMappedAttribute()
        {
            using (var hub = new SampleHub())
            using (new CommaCulture())
            using (var plugin = Connected(hub))
            {
                Assert.Equal("255", Value(plugin, "12", "Switch"));
                Assert.Equal("40", Value(plugin, "12", "SwitchLevel"));
                Assert.Equal("87", Value(plugin, "13", "Battery"));
                // 21.5.ToString() is "21,5" under CommaCulture. This passes only if reading the
                // hub's number is not thrown off by the comma culture while the value is still
                // shown in it.
                Assert.Equal(21.5.ToString(), Value(plugin, "13", "TemperatureMeasurement"));
                Assert.Equal("120", Value(plugin, "13", "IlluminanceMeasurement"));
                Assert.Equal("3", Value(plugin, "15", "ThermostatMode"));
                Assert.Equal("0", Value(plugin, "15", "ThermostatFanMode"));
                Assert.Equal("24", Value(plugin, "15", "CoolingSetpoint"));
                Assert.Equal("2700", Value(plugin, "16", "ColorTemperature"));
                Assert.Equal("30", Value(plugin, "16", "hue"));
                // Attributes that carry text, not numbers, land in the device string (column 5).
                Assert.Equal("Orange", Text(plugin, "16", "colorName"));
                Assert.Equal("[255,128,0]", Text(plugin, "16", "RGB"));
                Assert.Equal("3", Value(plugin, "21", "SensitivityLevel"));
                Assert.Equal("3", Value(plugin, "21", "TiltAngle"));
            }
        }

        [Fact]
        public void RestartReusesTheSavedMapAndReScanRemovesWhatTheHubDropped()
        {
            using (var hub = new SampleHub())
            {
                string before;
                using (var plugin = Connected(hub))
                    before = File.ReadAllText(Path.Combine(Running.Folder, "Config", "solnorex-devicemap.json"));
                // Marks the first connection's output, so the wait below needs a second "websocket
                // client connected".
                int restart = hub.Output.Length;
                // With fresh: false the assertions expect the plug-in to reconnect by itself and
                // to reuse the map written above.
                using (var plugin = new Running(fresh: false))
                {
                    hub.WaitFor("websocket client connected", restart);
                    var devices = plugin.Run("devices").Split('\n');
                    // One device per saved map entry means the restart created no duplicates.
                    Assert.Equal(JObject.Parse(before).Count, devices.Length);
                    Assert.Equal(devices.Length, devices.Select(d => d.Split('|')[1] + d.Split('|')[3]).Distinct().Count());
                    // Same keys in the same order: the rewritten map matches the one before the
                    // restart.
                    Assert.Equal(JObject.Parse(before).Properties().Select(p => p.Name),
                        JObject.Parse(File.ReadAllText(Path.Combine(Running.Folder, "Config", "solnorex-devicemap.json"))).Properties().Select(p => p.Name));

                    string contact = Ref(plugin, "22", "ContactSensor");
                    // Removes the last device in the file, which the checks below expect to be
                    // device 22. The running server re-reads the device list on the next request.
                    hub.Edit(h => h["devices"].Last.Remove());
                    plugin.Run("post SolnorexConfig id=oConnect");
                    // Re-scan on the same plug-in deletes the device, drops its `devices` line and
                    // removes its key from the saved map.
                    Assert.Contains("Device " + contact + " ContactSensor deleted", plugin.Output);
                    Assert.DoesNotContain(Serial + "_22", plugin.Run("devices"));
                    Assert.DoesNotContain("22_", File.ReadAllText(Path.Combine(Running.Folder, "Config", "solnorex-devicemap.json")));
                }
            }
        }

        [Fact]
        public void LiveEventsSetValuesStringsAndModes()
        {
            // One mode's name starts with another's, one holds brackets.
            using (var hub = new SampleHub(h => h["modes"] = new JArray(h["modes"].Concat(JArray.Parse("[{\"active\":false,\"id\":5,\"name\":\"Daytime\"},{\"active\":false,\"id\":6,\"name\":\"Away (long)\"}]")))))
            using (new CommaCulture())
            using (var plugin = Connected(hub))
            {
                // The ref of the Night mode device, the first column trimmed of its padding.
                string night = plugin.Run("devices").Split('\n').Single(d => d.Contains("| Night |")).Split('|')[0].Trim();
                hub.Server.Send("{\"source\":\"DEVICE\",\"name\":\"switch\",\"displayName\":\"Lamp\",\"value\":\"off\",\"deviceId\":12}");
                hub.Server.Send("{\"source\":\"DEVICE\",\"name\":\"colorName\",\"displayName\":\"Color Bulb\",\"value\":\"Blue\",\"deviceId\":16}");
                hub.Server.Send("{\"source\":\"DEVICE\",\"name\":\"temperature\",\"displayName\":\"Hall Motion\",\"value\":\"22.5\",\"deviceId\":13}");
                hub.Server.Send("{\"source\":\"LOCATION\",\"name\":\"mode\",\"value\":\"Night\",\"displayName\":\"Solnorex Hub\",\"deviceId\":null}");
                // Both waits come after all four sends. The Switch and temperature checks then run
                // without waiting, so they rely on the earlier events having been applied by then.
                plugin.WaitFor("Device " + night + " Night: value 255");
                plugin.WaitFor("colorName: string \"Blue\"");
                Assert.Equal("0", Value(plugin, "12", "Switch"));
                Assert.Equal(22.5.ToString(), Value(plugin, "13", "TemperatureMeasurement"));

                // "Day" must not also set "Daytime", and "Away (long)" must match with its
                // brackets intact. A prefix or pattern match on mode names would set the wrong
                // device.
                foreach (var (id, mode) in new[] { ("1", "Day"), ("6", "Away (long)") })
                {
                    hub.Server.Send("{\"source\":\"LOCATION\",\"name\":\"mode\",\"value\":\"" + mode + "\",\"displayName\":\"Solnorex Hub\",\"deviceId\":null}");
                    plugin.WaitFor("Device " + Ref(plugin, id, mode) + " " + mode + ": value 255");
                }
                Assert.Equal("0", Value(plugin, "5", "Daytime"));
            }
        }

        [Fact]
        public void AHubThatIsGoneIsRetriedByOneLoopUntilItIsBack()
        {
            var console = new StringWriter();
            var writer = TextWriter.Synchronized(console);
            var was = Console.Out;
            // The "Websocket Closed" lines are counted on the process-wide Console.Out, so it is
            // swapped here and restored in finally even if an assertion fails.
            Console.SetOut(writer);
            try
            {
                using (var hub = new SampleHub())
                using (var plugin = Connected(hub))
                {
                    hub.Server.Stop();
                    // A retry every 5 seconds, each failing with one more close: the first close
                    // and two retries in 12 seconds.
                    Thread.Sleep(12000);
                    lock (writer) Assert.Equal(3, console.ToString().Split('\n').Count(l => l.StartsWith("Websocket Closed")));
                    // Marks the output before the restart, so only a reconnect made afterwards
                    // ends the wait.
                    int back = hub.Output.Length;
                    hub.Server.Start();
                    hub.WaitFor("websocket client connected", back);
                }
            }
            finally
            {
                Console.SetOut(was);
            }
        }

        [Fact]
        public void EventsMapToTheDevicesPairValues()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                // Each row is hub id, event name, event value, device name and the value expected.
                // For example, level 42.6 rounds to 43, and the fan speed medium-high becomes 130.
                var events = new[]
                {
                    ("12", "level", "42.6", "SwitchLevel", "43"),
                    ("13", "motion", "active", "MotionSensor", "255"),
                    ("13", "temperature", "22.5", "TemperatureMeasurement", "22.5"),
                    ("15", "thermostatMode", "auto", "ThermostatMode", "1"),
                    ("15", "thermostatOperatingState", "heating", "ThermostatOperatingState", "4"),
                    ("17", "speed", "medium-high", "FanControl", "130"),
                    ("18", "alarm", "strobe", "Alarm", "100"),
                    ("18", "alarm", "both", "Alarm", "255"),
                    ("19", "securityKeypad", "armed home", "SecurityKeypad", "3"),
                    ("20", "valve", "open", "Valve", "255"),
                    ("20", "schedule", "evenDays", "IrrigationSchedule", "-2"),
                    ("21", "sensitivityLevel", "Medium", "SensitivityLevel", "2"),
                    ("21", "sensitivityLevel", "High", "SensitivityLevel", "3"),
                    ("22", "contact", "open", "ContactSensor", "255"),
                };
                foreach (var (id, name, value, device, expected) in events)
                {
                    hub.Server.Send("{\"source\":\"DEVICE\",\"name\":\"" + name + "\",\"displayName\":\"Any\",\"value\":\"" + value + "\",\"deviceId\":" + id + "}");
                    // The trailing space keeps, for example, "value 2" from matching the start of
                    // "value 255".
                    plugin.WaitFor("Device " + Ref(plugin, id, device) + " " + device + ": value " + expected + " ");
                }
            }
        }

        [Fact]
        public void ControlsSendTheCommandOfEachDeviceType()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                // Each row is hub id, device, control value, control text and the one command line
                // the hub should print, or null where no command may be sent (Battery, and
                // schedule -1). The RGB rows read hex as hue, saturation and value. For FF8000,
                // the top channel is 255 and the bottom 0, so level 100 and saturation 100, and
                // the hue is 60 × 128/255 ≈ 30. For 808080, the level is 128/255 ≈ 50 with no
                // saturation.
                var controls = new[]
                {
                    ("12", "Switch", "0", "", "device 12 (Lamp): off"),
                    ("12", "SwitchLevel", "75", "", "device 12 (Lamp): setLevel 75"),
                    ("13", "Battery", "0", "", null),
                    ("14", "speak", "0", "Dinner is ready", "device 14 (Echo Kitchen): setVolumeSpeakAndRestore 50,Dinner is ready,40"),
                    ("14", "play", "3", "", "device 14 (Echo Kitchen): playFlashBrief 50,40"),
                    ("14", "playAnnouncement", "0", "Welcome", "device 14 (Echo Kitchen): playAnnouncement Welcome"),
                    ("14", "speak", "0", "Is it 5/6? #1", "device 14 (Echo Kitchen): setVolumeSpeakAndRestore 50,Is it 5/6? #1,40"),
                    ("14", "mute", "0", "", "device 14 (Echo Kitchen): mute"),
                    ("14", "status", "128", "", "device 14 (Echo Kitchen): pause"),
                    ("14", "volume", "-200", "", "device 14 (Echo Kitchen): volumeUp"),
                    ("14", "trackDescription", "0", "", "device 14 (Echo Kitchen): nextTrack"),
                    ("15", "HeatingSetpoint", "21", "", "device 15 (Thermostat): setHeatingSetpoint 21"),
                    ("15", "CoolingSetpoint", "25", "", "device 15 (Thermostat): setCoolingSetpoint 25"),
                    ("15", "ThermostatFanMode", "1", "", "device 15 (Thermostat): setThermostatFanMode circulate"),
                    ("15", "ThermostatMode", "4", "", "device 15 (Thermostat): setThermostatMode emergency heat"),
                    ("16", "hue", "200", "", "device 16 (Color Bulb): setHue 200"),
                    ("16", "saturation", "60", "", "device 16 (Color Bulb): setSaturation 60"),
                    ("16", "ColorTemperature", "4000", "", "device 16 (Color Bulb): setColorTemperature 4000"),
                    ("16", "setStateColor", "0", "", "device 16 (Color Bulb): setState [color:random]"),
                    ("16", "setStateColor", "6", "", "device 16 (Color Bulb): setState [color:African_Violet]"),
                    ("16", "RGB", "0", "FF8000", "device 16 (Color Bulb): setColor {\"hue\":30,\"saturation\":100,\"level\":100}"),
                    ("16", "RGB", "0", "#0000ff", "device 16 (Color Bulb): setColor {\"hue\":240,\"saturation\":100,\"level\":100}"),
                    ("16", "RGB", "0", "808080", "device 16 (Color Bulb): setColor {\"hue\":0,\"saturation\":0,\"level\":50}"),
                    ("17", "FanControl", "140", "", "device 17 (Ceiling Fan): setSpeed high"),
                    ("17", "FanControl", "0", "", "device 17 (Ceiling Fan): setSpeed off"),
                    ("18", "Alarm", "200", "", "device 18 (Siren): siren"),
                    ("19", "SecurityKeypad", "2", "", "device 19 (Keypad): armNight"),
                    ("19", "SecurityKeypad", "1", "", "device 19 (Keypad): disarm"),
                    ("20", "Valve", "255", "", "device 20 (Garden Valve): open"),
                    ("20", "IrrigationMode", "200", "", "device 20 (Garden Valve): delaySchedule"),
                    ("20", "IrrigationSchedule", "-2", "", "device 20 (Garden Valve): waterOnEvenDays"),
                    ("20", "IrrigationSchedule", "-3", "", "device 20 (Garden Valve): waterOnOddDays"),
                    ("20", "IrrigationSchedule", "0", "", "device 20 (Garden Valve): waterEveryXDays 0"),
                    ("20", "IrrigationSchedule", "-1", "", null),
                    ("21", "SensitivityLevel", "1", "", "device 21 (Vibration): SetSensitivityLevelToLow"),
                };
                // Sets the volume to 40 and the speech volume to 50 first, which is where the 50
                // and 40 around the spoken text come from.
                plugin.Run("control " + Ref(plugin, "14", "volume") + " 40");
                plugin.Run("control " + Ref(plugin, "14", "speachVolume") + " 50");
                foreach (var (id, device, value, text, sent) in controls)
                {
                    // Counts the lines already printed, so only lines this control adds are
                    // compared.
                    int requests = hub.Output.Split('\n').Length;
                    var dvRef = Ref(plugin, id, device);
                    plugin.Run(("control " + dvRef + " " + value + " " + text).TrimEnd());
                    // Only device command lines count; the request lines the hub prints around
                    // them are skipped.
                    var lines = hub.Output.Split('\n').Skip(requests).Where(l => l.StartsWith("device ")).ToArray();
                    Assert.Equal(sent == null ? new string[0] : new[] { sent }, lines);
                    // A relative volume step leaves the value as it was.
                    if (sent != null) Assert.Equal(device == "volume" ? "40" : value, Value(plugin, id, device));
                }
            }
        }

        [Fact]
        public void ModeControlGetsTheModeListBackAndSetsEveryModeDevice()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                string night = plugin.Run("devices").Split('\n').Single(d => d.Contains("| Night |")).Split('|')[0].Trim();
                string evening = plugin.Run("devices").Split('\n').Single(d => d.Contains("| Evening |")).Split('|')[0].Trim();
                // Both controls go out back to back, so the hub's last mode change is Evening.
                plugin.Run("control " + night + " 255");
                plugin.Run("control " + evening + " 255");
                hub.WaitFor("mode changed to Evening");
                // Night first shows 255 from its own control, then drops to 0 once the mode list
                // comes back.
                Assert.Contains("Device " + night + " Night: value 255", plugin.Output);
                plugin.WaitFor("Device " + night + " Night: value 0");
                Assert.Contains(" | Evening | Solnorex Mode | " + Serial + "_2 | 255 |", plugin.Run("devices"));
            }
        }

        [Fact]
        public void RampsOfSixtyOrMoreAreSteppedLocallyAndShorterOnesByTheHub()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                string level = Ref(plugin, "12", "SwitchLevel"), rate = Ref(plugin, "12", "RampRate");
                plugin.Run("control " + rate + " 30");
                // A rate under 60 goes to the hub as a second setLevel argument: level 80 with
                // rate 30 gives "setLevel 80,30".
                plugin.Run("control " + level + " 80");
                hub.WaitFor("device 12 (Lamp): setLevel 80,30");

                plugin.Run("control " + rate + " 60");
                plugin.Run("control " + level + " 37");
                // With rate 60 the plug-in steps down from 80 itself, and its first two steps are
                // 78 and 77. The "\n" keeps "78" from matching a longer value or a "78," with a
                // rate after it.
                hub.WaitFor("device 12 (Lamp): setLevel 78\n");
                hub.WaitFor("device 12 (Lamp): setLevel 77\n");
                // The ramp is still on its way when this runs, so the target 37 has not been sent.
                Assert.DoesNotContain("setLevel 37", hub.Output);
                plugin.Run("control " + rate + " 0");
            }
        }

        [Fact]
        public void PollingIntervalStartsAndStopsPolling()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                string polling = Ref(plugin, "12", "Polling");
                // 0, and a rate that rounds to 0 seconds, stop polling.
                foreach (var stop in new[] { "0", "0.4" })
                {
                    // Polling every second; started keeps an earlier round's polls from ending the
                    // wait.
                    plugin.Run("control " + polling + " 1");
                    int started = hub.Output.Length;
                    hub.WaitFor("device 12 (Lamp): poll", started);
                    Assert.StartsWith("sent " + stop, plugin.Run("control " + polling + " " + stop));
                    // The short sleep lets a poll already on its way print first. Then 1.5 s
                    // without a new poll, more than one interval, shows polling stopped.
                    Thread.Sleep(200);
                    int polls = hub.Output.Split('\n').Count(l => l.EndsWith("poll"));
                    Thread.Sleep(1500);
                    Assert.Equal(polls, hub.Output.Split('\n').Count(l => l.EndsWith("poll")));
                }
            }
        }

        [Fact]
        public void HubRebootsAndWatchdogReSyncs()
        {
            using (var hub = new SampleHub())
            using (var plugin = Connected(hub))
            {
                // Controlling the hub device with 0 becomes a POST to /hub/reboot on port 8080.
                plugin.Run("control " + Ref(plugin, Serial, "Solnorex Hub") + " 0");
                hub.WaitFor("hub reboots");

                plugin.Run("control " + Ref(plugin, "12", "Switch") + " 0");
                plugin.Run("control " + Ref(plugin, Serial, "Watchdog") + " 100");
                // The description is fetched once on connect and once more for the watchdog.
                // Switch returns to 255 because the stub's file never records the off command.
                Assert.Equal(2, hub.Output.Split('\n').Count(l => l == "GET /api/solnorex.xml"));
                Assert.Equal("255", Value(plugin, "12", "Switch"));
            }
        }

        [Fact]
        public void SimulateCreatesTheFilesDevicesInTheDefaultLocationAndAppliesItsEvent()
        {
            using (var plugin = new Running())
            {
                plugin.Run("post SolnorexConfig id=oTextboxLocation&TextboxLocation=Porch");
                plugin.Run("post SolnorexConfig id=oSimulate");
                // Simulated devices have addresses without the serial, like "_12".
                var lamp = plugin.Run("devices").Split('\n').Select(l => l.Split(new[] { " | " }, StringSplitOptions.None)).Single(d => d[1] == "Switch" && d[3] == "_12");
                Assert.Equal("255", lamp[4]);
                Assert.Equal("Porch", lamp[6]);
                // The location just posted shows as the selected option on the config page.
                Assert.Contains("<option value='Porch' selected>Porch</option>", plugin.Run("page SolnorexConfig"));
                Assert.Contains("<td>Battery</td><td>_12</td><td>76%</td>", plugin.Run("page SolnorexStatus"));
            }
        }

        [Fact]
        public void CommandsQueuedBeforeStartUpAreReplayedOnce()
        {
            using (var plugin = new Running())
            {
                SetUrl(plugin);
                // Leaves a URL in the configuration for the next Running to start with.
                plugin.Run("shutdown");
            }
            using (var plugin = new Running(fresh: false))
            {
                // With no hub up, the restarted plug-in reports that the URL does not answer.
                plugin.WaitFor("Plugin not configured with a URL to which Solnorex is responding");
                plugin.Run("post SolnorexConfig id=oSimulate");
                string lamp = plugin.Run("devices").Split('\n').Single(d => d.Contains("| Switch |")).Split('|')[0].Trim();
                plugin.Run("control " + lamp + " 0");
                // With no hub reachable, the off command leaves the value at 255; the command is
                // held until the hub is reached.
                Assert.Contains("255", plugin.Run("device " + lamp).Split('\n')[0]);

                using (var hub = new SampleHub())
                {
                    plugin.Run("post SolnorexConfig id=oConnect");
                    // Connecting sends the held off command.
                    hub.WaitFor("device 12 (Lamp): off");
                    plugin.Run("post SolnorexConfig id=oConnect");
                    // The second Connect must not send it again.
                    Assert.Single(hub.Output.Split('\n'), l => l == "device 12 (Lamp): off");
                    // Shut down while the hub is up: a socket the hub closes on a running
                    // plug-in is retried, and the retry would join the next test's hub.
                    plugin.Run("shutdown");
                }
            }
        }

        [Fact]
        public void AWrongAccessTokenCreatesNothingAndLeavesThePluginRunning()
        {
            using (var hub = new SampleHub())
            using (var plugin = new Running())
            {
                SetUrl(plugin, "wrong");
                plugin.Run("post SolnorexConfig id=oConnect");
                // The plug-in asks for the modes first. With the wrong token the hub answers 401,
                // and nothing is created.
                Assert.Contains("GET /apps/api/7/modes?access_token=wrong", hub.Output);
                Assert.DoesNotContain("Solnorex", plugin.Run("devices"));
                // The status page still renders, so the plug-in keeps running after the failure.
                Assert.Contains("Solnorex Status", plugin.Run("page SolnorexStatus"));
            }
        }
    }
}

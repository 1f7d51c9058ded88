using System;
using System.IO;
using Hspi;
using HSPI_Solnorex.HomeSeerClasses;
using Scheduler.Classes;
using Xunit;

namespace HSPI_Solnorex.Tests
{
    /// <summary>Start, pages, settings, the device settings tab and shutdown.</summary>
    public class PluginTests
    {
        /// <summary>
        /// It holds '?', '=' and '&amp;', so it is posted through Uri.EscapeDataString; raw, its
        /// '&amp;' and '=' would split the form body into extra fields.
        /// </summary>
        private const string Url = "http://127.0.0.9/apps/api/7/devices/all?access_token=abc";

        /// <summary>
        /// The data is a form body whose id names the changed control; the reply is the re-rendered
        /// config page, which callers search for the new values.
        /// </summary>
        private static string Post(Running plugin, string data) => plugin.Run("post SolnorexConfig " + data);

        [Fact]
        public void StartRegistersThePagesAndReportsThatNoUrlIsSet()
        {
            using (var plugin = new Running())
            {
                // A fresh start has no saved URL, so this message must appear within WaitFor's 15
                // seconds.
                plugin.WaitFor("Solnorex: Plugin not configured");
                var pages = plugin.Run("pages");
                Assert.Contains("page SolnorexConfig", pages);
                Assert.Contains("config link SolnorexConfig", pages);
                Assert.Contains("page SolnorexStatus", pages);
            }
        }

        [Fact]
        public void StartReturnsWhenTheServerCannotBeReached()
        {
            var console = new StringWriter();
            var was = Console.Out;
            Console.SetOut(console);
            try
            {
                // Runs on the test thread, so the test only finishes if Connect returns instead of
                // retrying; names under the reserved .invalid domain never resolve.
                Connector.Connect<HSPI>(new[] { "server=hs.invalid" });
            }
            finally
            {
                // Restored in finally so later output is not captured here even if Connect throws.
                Console.SetOut(was);
            }
            // Only a server was given, so the port in the message comes from Connector itself.
            Assert.Contains("Cannot connect to HomeSeer at hs.invalid:10400", console.ToString());
        }

        [Fact]
        public void ConfigPageShowsItsControls()
        {
            using (var plugin = new Running())
            {
                var page = plugin.Run("page SolnorexConfig");
                foreach (var id in new[] { "oTextboxMakerURI", "oDropListLocation", "oTextboxLocation", "oDropListLocation2", "oTextboxLocation2", "oTimespanTimer", "oCheckboxLogTimer", "oCheckboxDebugLogging", "oSimulate", "oConnect" })
                    Assert.Contains("id='" + id + "'", page);
            }
        }

        [Fact]
        public void PostedSettingsAreKeptAcrossARestart()
        {
            using (var plugin = new Running())
            {
                Assert.Contains("value='" + Url + "'", Post(plugin, "id=oTextboxMakerURI&TextboxMakerURI=" + Uri.EscapeDataString(Url)));
                // Choosing an entry in the location drop list also fills the location textbox, and
                // the returned page already shows it.
                Assert.Contains("name='TextboxLocation' size='20' value='Kitchen'", Post(plugin, "id=oDropListLocation&DropListLocation=Kitchen"));
                Post(plugin, "id=oTextboxLocation2&TextboxLocation2=Ground");
                Post(plugin, "id=oCheckboxDebugLogging&CheckboxDebugLogging=checked");
            }
            // With fresh set to false the Config folder survives, so the restarted plug-in must
            // read back the four values posted above.
            using (var plugin = new Running(fresh: false))
            {
                var page = plugin.Run("page SolnorexConfig");
                Assert.Contains("value='" + Url + "'", page);
                Assert.Contains("name='TextboxLocation' size='20' value='Kitchen'", page);
                Assert.Contains("name='TextboxLocation2' size='20' value='Ground'", page);
                Assert.Contains("name='CheckboxDebugLogging' value='checked' checked", page);

                Post(plugin, "id=oTextboxLocation&TextboxLocation=Garage");
                // An empty value must clear the saved URL to value='' rather than keep the old
                // one.
                Post(plugin, "id=oTextboxMakerURI&TextboxMakerURI=");
                page = plugin.Run("page SolnorexConfig");
                Assert.Contains("name='TextboxLocation' size='20' value='Garage'", page);
                Assert.Contains("name='TextboxMakerURI' size='20' value=''", page);
            }
        }

        [Fact]
        public void DebugLinesAreTracedOnlyWhileDebugLoggingIsOn()
        {
            using (var plugin = new Running())
            {
                // Logged before debug logging is turned on, so it must not reach the trace file.
                plugin.Plugin.Utils.Log("first debug line", LogType.Debug);
                Post(plugin, "id=oCheckboxDebugLogging&CheckboxDebugLogging=checked");
                plugin.Plugin.Utils.Log("second debug line", LogType.Debug);
                // With no CheckboxDebugLogging field, as a browser posts an unticked box, debug
                // logging turns off.
                Post(plugin, "id=oCheckboxDebugLogging");
                plugin.Plugin.Utils.Log("third debug line", LogType.Debug);

                var trace = File.ReadAllText(Path.Combine(Running.Folder, "Solnorex_Debug.log"));
                Assert.DoesNotContain("first", trace);
                Assert.Contains("second debug line", trace);
                Assert.DoesNotContain("third", trace);
                // Debug lines go only to the file beside the exe, never to the host's printed
                // output.
                Assert.DoesNotContain("debug line", plugin.Output);
            }
        }

        [Fact]
        public void StatusPageListsThisPluginsDevicesWithTheirStatus()
        {
            using (var plugin = new Running())
            {
                var host = plugin.Host;
                // Only the lamp gets the plug-in's name as its interface; the fan below keeps none
                // and must stay off the page.
                int lamp = host.NewDeviceRef("Lamp");
                ((DeviceClass)host.GetDeviceByRef(lamp)).set_Interface(host, Utils.PluginName);
                host.SetDeviceString(lamp, "Glowing", true);
                host.NewDeviceRef("Another plug-in's fan");

                var page = plugin.Run("page SolnorexStatus");
                // The cells are reference, name, an empty cell and the device string set above.
                Assert.Contains("<td>" + lamp + "</td><td>Lamp</td><td></td><td>Glowing</td>", page);
                Assert.DoesNotContain("fan", page);
                Assert.Contains("Solnorex Maker API URL: not configured", page);
            }
        }

        [Fact]
        public void DeviceSettingsTabKeepsTheDevicesText()
        {
            using (var plugin = new Running())
            {
                var host = plugin.Host;
                int dvRef = host.NewDeviceRef("Lamp");
                ((DeviceClass)host.GetDeviceByRef(dvRef)).set_Device_Type_String(host, "Solnorex Switch");

                // The Solnorex Switch type makes the config command show the textbox tab, still
                // holding its default text.
                Assert.Contains("value='The text in this textbox is saved with the actual device'", plugin.Run("config " + dvRef));
                // '+' decodes to a space in form data, so the saved text is 'By the door'.
                Assert.Equal("DoneAndSave", plugin.Run("configpost " + dvRef + " savedTextbox=By+the+door"));
                Assert.Contains("id='savedTextbox' name='savedTextbox' size='100' value='By the door'", plugin.Run("config " + dvRef));
            }
        }

        [Fact]
        public void AdvancedDeviceSettingsTabKeepsHouseAndUnitCode()
        {
            using (var plugin = new Running())
            {
                var host = plugin.Host;
                int dvRef = host.NewDeviceRef("Module");
                ((DeviceClass)host.GetDeviceByRef(dvRef)).set_Device_Type_String(host, "Solnorex Advanced");

                // Before any post, house code A is preselected.
                Assert.Contains("<option value='A' selected>", plugin.Run("config " + dvRef));
                plugin.Run("configpost " + dvRef + " HouseCode=C&DeviceCode=7");
                var tab = plugin.Run("config " + dvRef);
                Assert.Contains("<option value='C' selected>", tab);
                Assert.Contains("<option value='7' selected>", tab);
            }
        }

        [Fact]
        public void ShutdownEndsTheConnection()
        {
            using (var plugin = new Running())
            {
                Assert.Equal("shut down", plugin.Run("shutdown"));
                // Ended waits up to 10 seconds for the connector thread, so it is true only once
                // Connect has returned.
                Assert.True(plugin.Ended);
                Assert.True(plugin.Plugin.Utils.IsShuttingDown);
            }
        }

        [Fact]
        public void HsCollectionCountsKeysFromZeroAndItemsFromOne()
        {
            // Two adds share the value Lower, so the count is 2 and Lower stays at key index 0.
            // The later add replaces low with lowest while keeping its place, so GetItem(1) is
            // lowest. The indexer looks up by value.
            var trigger = new HsTrigger();
            trigger.Add("low", "Lower");
            trigger.Add("same", "Equal");
            trigger.Add("lowest", "Lower");

            Assert.Equal(2, trigger.Count);
            Assert.Equal("Lower", trigger.Keys(0));
            Assert.Equal("lowest", trigger.GetItem(1));
            Assert.Equal("same", trigger.GetItem(2));
            Assert.Equal("same", trigger["Equal"]);
        }
    }
}

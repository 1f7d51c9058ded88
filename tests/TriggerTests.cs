/*
 * Drives the plug-in's random-value triggers and its house/unit code action through host commands,
 * then lets the config page's timer produce values. The trigger command's first number also
 * suffixes field names such as SomeValue_1 and is the event number reported when it fires. The
 * last test parses the printed log into ticks and checks which events fired on each value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace HSPI_Solnorex.Tests
{
    /// <summary>The random value generator's triggers and the house/unit code action.</summary>
    public class TriggerTests
    {
        [Fact]
        public void TriggerAndActionAreOfferedConfiguredAndRun()
        {
            using (var plugin = new Running())
            {
                // Carriage returns are stripped, so the comparison holds for either line ending.
                Assert.Equal("1: Solnorex : Random value is lower than a set value\n2: Solnorex : Random value compared to a set value\n"
                    + "  2.1: Solnorex : Random value is lower than\n  2.2: Solnorex : Random value is equal to\n  2.3: Solnorex : Random value is higher than",
                    plugin.Run("triggers").Replace("\r", ""));
                Assert.Equal("1: Solnorex: Send a command to a house code and unit code", plugin.Run("actions"));

                Assert.Contains("<select id='SomeValue_1' name='SomeValue_1'", plugin.Run("trigger 1 1 0"));
                // Posting a value of 90 configures the trigger and returns its summary.
                Assert.Equal("When the random value generator picks a number lower than 90\nconfigured: True", plugin.Run("trigger 1 1 0 SomeValue_1=90"));
                Assert.Contains("<option value='90' selected>", plugin.Run("trigger 1 1 0"));
                // The value -1 leaves the trigger unconfigured.
                Assert.EndsWith("configured: False", plugin.Run("trigger 2 2 3 SomeValue_2=-1"));

                // A house code alone leaves the action unconfigured.
                Assert.EndsWith("configured: False", plugin.Run("action 1 1 HouseCodes_1=B"));
                // The separate posts add up: B from the earlier post stays, and adding unit code 7
                // completes the action.
                Assert.Equal("Then the system will do 'something' to a device with HouseCode B and Unitcode 7\nconfigured: True", plugin.Run("action 1 1 DeviceCodes_1=7"));
                Assert.Equal("action 1 of event 1 handled: True", plugin.Run("run 1"));
                Assert.Contains("Solnorex: Sending command to house code B, unit code 7", plugin.Output);
            }
        }

        [Fact]
        public void TimerFiresAConfiguredTriggerAndItsActionRuns()
        {
            using (var plugin = new Running())
            {
                plugin.Run("trigger 1 1 0 SomeValue_1=90");
                plugin.Run("action 1 1 HouseCodes_1=A&DeviceCodes_1=All");
                // This control posts under oTimespanTimer, unlike the other fields, which drop the
                // o.
                Assert.Contains("value='00:00:01'", plugin.Run("post SolnorexConfig id=oTimespanTimer&oTimespanTimer=00:00:01"));
                plugin.WaitFor("TriggerFire: Solnorex fired event 1");
                plugin.WaitFor("Solnorex: Sending command to house code A, unit code All");
                // The one-second interval is kept and shown when the page is drawn again.
                Assert.Contains("value='00:00:01'", plugin.Run("page SolnorexConfig"));
            }
        }

        [Fact]
        public void EachTickFiresExactlyTheTriggersWhoseComparisonHolds()
        {
            using (var plugin = new Running())
            {
                // Events 1 and 2 fire below 50, event 3 at 50 and event 4 above. Event 5's -1
                // leaves it unconfigured, so it never fires.
                plugin.Run("trigger 1 1 0 SomeValue_1=50");
                plugin.Run("trigger 2 2 1 SomeValue_2=50");
                plugin.Run("trigger 3 2 2 SomeValue_3=50");
                plugin.Run("trigger 4 2 3 SomeValue_4=50");
                plugin.Run("trigger 5 2 3 SomeValue_5=-1");
                // With the timer logged, each tick prints its random value, which starts a tick
                // while parsing.
                plugin.Run("post SolnorexConfig id=oCheckboxLogTimer&CheckboxLogTimer=checked");
                plugin.Run("post SolnorexConfig id=oTimespanTimer&oTimespanTimer=00:00:01");
                Thread.Sleep(5500);
                var logged = plugin.Output;
                plugin.Run("post SolnorexConfig id=oCheckboxLogTimer");
                // Counted after logging is turned off, as the baseline for the final check.
                int valuesLogged = RandomValueLines(plugin.Output);

                var ticks = new List<(int value, List<int> fired)>();
                foreach (var line in logged.Split('\n'))
                {
                    var value = Regex.Match(line, @"^Solnorex: Random value: (\d+)");
                    var fired = Regex.Match(line, @"^TriggerFire: Solnorex fired event (\d+)");
                    // Each fire line is added to the most recent value line.
                    if (value.Success) ticks.Add((int.Parse(value.Groups[1].Value), new List<int>()));
                    else if (fired.Success) ticks.Last().fired.Add(int.Parse(fired.Groups[1].Value));
                }
                // The last tick may still have been firing when the output was read.
                Assert.True(ticks.Count >= 4, logged);
                // The last tick is skipped because its fires may not all have been printed yet.
                foreach (var (value, fired) in ticks.Take(ticks.Count - 1))
                {
                    // For example, 30 expects events 1 and 2, 50 expects 3 and 70 expects 4, in
                    // that order.
                    var expected = new[] { value < 50 ? 1 : 0, value < 50 ? 2 : 0, value == 50 ? 3 : 0, value > 50 ? 4 : 0 }.Where(e => e > 0);
                    Assert.Equal(expected, fired);
                }

                // About two more ticks pass with logging off, and no new value lines may appear.
                Thread.Sleep(2200);
                Assert.Equal(valuesLogged, RandomValueLines(plugin.Output));
            }
        }

        private static int RandomValueLines(string output) => output.Split('\n').Count(l => l.StartsWith("Solnorex: Random value"));
    }
}

/*
 * Builds a plugin's settings web page and handles the AJAX postbacks its controls send.
 * GetPagePlugin renders the page once: BuildContent calls each Build helper in its initial mode,
 * which wraps the control in a div whose id is the control name plus "_div", and gives the control
 * the id "o" plus its name. postBackProc switches on that id, writes the posted value into the
 * shared Settings object, and calls the same helper with rebuilding true so that only that div is
 * queued for replacement. PostMessage and the "timer" postback share _timerEnabled to show a
 * status message briefly and then clear it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;

using Scheduler;
using Scheduler.Classes;
using Scheduler.PageBuilderAndMenu;
using static Scheduler.clsJQuery;
using static Scheduler.clsJQuery.jqCheckBox;

namespace HSPI_Solnorex.Config
{
    /// <summary>
    /// Page builder whose inherited divToUpdate and pageCommands collections carry partial-page
    /// updates and timer commands back to the browser after a postback.
    /// </summary>
    public class WebConfig : clsPageBuilder
    {
        /// <summary>
        /// Set by PostMessage. The next timer postback clears it instead of stopping the timer, so
        /// a new message survives one refresh tick before it is blanked.
        /// </summary>
        private bool _timerEnabled;
        private Plugin _plugin;
        private Settings _settings;
        private HomeSeerAPI.IHSApplication _hs;
        private Utils _utils;

        public WebConfig(string pageName, Settings settings, HomeSeerAPI.IHSApplication hs, Plugin plugin, Utils utils) : base(pageName)
        {
            _plugin = plugin;
            _settings = settings;
            this._hs = hs;
            _utils = utils;
        }

        public override string postBackProc(string page, string data, string user, int userRights)
        {
            // The postback body is form-encoded. The id key names the control that fired, and that
            // control's value arrives under its name without the o prefix.
            NameValueCollection parts = HttpUtility.ParseQueryString(data);

            string value;
            bool enable;

            switch (parts["id"])
            {
                // Connection settings
                case "oTextboxMakerURI":
                    _settings.MakerURI = parts["TextboxMakerURI"];
                    // The textbox is rebuilt from the updated setting, so it shows the stored URI.
                    BuildTextBox("TextboxMakerURI", true);
                    break;

                // Log settings
                case "oCheckboxLogTimer":
                    Console.WriteLine("oCheckboxLogTimer: " + parts["CheckboxLogTimer"]);
                    // The checkbox posts the string checked when ticked. Any other value,
                    // including a missing key, disables the setting.
                    enable = parts["CheckboxLogTimer"] == "checked";
                    _settings.LogTimerElapsed = enable;
                    BuildCheckbox("CheckboxLogTimer", true);
                    break;

                case "oCheckboxDebugLogging":
                    Console.WriteLine("oCheckboxDebugLogging: " + parts["CheckboxDebugLogging"]);
                    enable = parts["CheckboxDebugLogging"] == "checked";
                    _settings.DebugLog = enable;
                    BuildCheckbox("CheckboxDebugLogging", true);
                    // Turning debug logging off also stops tracing through Utils. Turning it on
                    // does nothing more here.
                    if (!enable)
                        _utils.StopTrace();
                    break;

                // Default location by name
                case "oDropListLocation":
                    // Picking from the list copies the value into the textbox and re-renders both
                    // controls, so they show the same Location.
                    value = parts["DropListLocation"];
                    _settings.Location = value;
                    BuildTextBox("TextboxLocation", true, value);
                    BuildDropList("DropListLocation", true);
                    break;
                // Typed text is rebuilt into the list too. If it matches no device location, only
                // the blank first item is selected.
                case "oTextboxLocation":
                    value = parts["TextboxLocation"];
                    _settings.Location = value;
                    BuildTextBox("TextboxLocation", true, value);
                    BuildDropList("DropListLocation", true);
                    break;

                // Default location2 by name
                case "oDropListLocation2":
                    // Unlike the Location cases, a Location2 change also posts a status message.
                    value = parts["DropListLocation2"];
                    _settings.Location2 = value;
                    BuildTextBox("TextboxLocation2", true, value);
                    BuildDropList("DropListLocation2", true);
                    PostMessage("New location2: " + value);
                    break;
                case "oTextboxLocation2":
                    value = parts["TextboxLocation2"];
                    _settings.Location2 = value;
                    BuildTextBox("TextboxLocation2", true, value);
                    BuildDropList("DropListLocation2", true);
                    PostMessage("New location2: " + value);
                    break;

                // Connection and Simulate
                case "oConnect":
                    // Connect and Simulate only trigger plugin actions; neither changes Settings.
                    _plugin.SolnorexIo();
                    PostMessage("Connecting to Solnorex");
                    break;
                case "oSimulate":
                    _plugin.SolnorexSimulate();
                    break;

                // Periodic refresh
                case "timer":
                    // On the first tick after PostMessage this case only clears the flag, and a
                    // later tick stops the timer and blanks the message. With the 3000 ms refresh,
                    // a message posted at 0 s is kept at the 3 s tick and cleared at the 6 s tick.
                    if (_timerEnabled)
                        _timerEnabled = false;
                    else
                    {
                        pageCommands.Add("stoptimer", "");
                        divToUpdate.Add("message", "&nbsp;");
                    }
                    break;
            }

            // Runs whenever the posted data carries an oTimespanTimer key, whatever the id field
            // names.
            if (!String.IsNullOrEmpty(parts["oTimespanTimer"]))
            {
                string timespanText = parts["oTimespanTimer"];
                Console.WriteLine("oTimespanTimer: " + timespanText);
                // TimeSpan.Parse throws on text it cannot read, and nothing in this method catches
                // the exception.
                TimeSpan ts = TimeSpan.Parse(timespanText);
                // The cast binds to TotalSeconds before the multiply, so fractions of a second are
                // dropped: 00:01:30.5 gives 90, then 90000 ms.
                _settings.TimerInterval = (int)ts.TotalSeconds * 1000;
                // The interval is stored before RestartTimer is called and is then persisted with
                // Save. Of the postbacks handled here, only this one calls Save.
                _plugin.RestartTimer();
                _settings.Save();
                BuildTimespan("TimespanTimer", true);
                PostMessage("New timer: " + ts.ToString());
            }

            return base.postBackProc(page, data, user, userRights);
        }

        public string GetPagePlugin(string pageName, string user, int userRights, string queryString)
        {
            StringBuilder stb = new StringBuilder();

            string instanceName = "";

            try
            {
                reset();

                NameValueCollection parts = null;
                if (!String.IsNullOrEmpty(queryString))
                {
                    parts = HttpUtility.ParseQueryString(queryString);
                }

                if (!String.IsNullOrEmpty(_plugin.PluginInstance))
                    instanceName = " - " + _plugin.PluginInstance;

                // Removing the plugin name from pageName before prefixing it avoids repeating the
                // name: a page named NameConfig with plugin name Name gets the title Name Config.
                stb.Append("<title>" + Utils.PluginName + " " + pageName.Replace(Utils.PluginName, "") + "</title>");
                stb.Append(_hs.GetPageHeader(pageName, Utils.PluginName + " " + pageName.Replace(Utils.PluginName, "") + instanceName, "", "", false, false, false, false, false));
                stb.Append(clsPageBuilder.DivStart("pluginpage", ""));
                stb.Append(clsPageBuilder.DivStart("errormessage", "class='errormessage'"));
                stb.Append(clsPageBuilder.DivEnd());

                // The page polls every 3000 ms by posting id=timer, which reaches the timer case
                // in postBackProc.
                RefreshIntervalMilliSeconds = 3000;
                stb.Append(AddAjaxHandlerPost("id=timer", pageName));

                stb.Append(BuildContent());

                stb.Append(clsPageBuilder.DivEnd());
                AddBody(stb.ToString());
                return BuildPage();
            }
            catch (Exception ex)
            {
                // Any exception while building is returned as plain text instead of a page.
                return $"ERROR in GetPagePlugin: {ex.Message}";
            }
        }

        /// <summary>
        /// Queues the text for the div with id message and starts the page timer. The flag makes
        /// the timer case skip one tick, so the text stays visible.
        /// </summary>
        private void PostMessage(string message)
        {
            divToUpdate.Add("message", message);
            pageCommands.Add("starttimer", "");
            _timerEnabled = true;
        }

        /// <summary>
        /// Produces the page body with every control in its initial, non-rebuilding mode, so each
        /// control sits inside its own named div that later postbacks replace.
        /// </summary>
        private string BuildContent()
        {
            StringBuilder bld = new StringBuilder();

            bld.Append("<table class='full_width_table' border=\"0\"  width='100%'>");
            bld.Append("<tr>");
            bld.Append("<td width ='200'>");
            bld.Append("<a href='https://solnorex.com' target='_blank'> ");
            bld.Append("<img border ='0' alt='Solnorex' src='images/solnorex/solnorex-logo.png' width='365' height='95'></a>");

            bld.Append("<tr>");
            bld.Append("<td width='1000' align='center' style='color:#FF0000; font-size:14pt; height:30px;'> ");
            bld.Append("<strong><div id='message'></div></strong>");
            bld.Append("</td>");
            bld.Append("</tr>");
            bld.Append("</table>");

            bld.Append("<table class='full_width_table' border=\"0\"  width='100%'>");
            bld.Append(" <tr><td width='1000' align='center' style='color:#FF0000; font-size:14pt; height:30px;'><strong><div id='message'>&nbsp;</div></strong></tr>");
            bld.Append(" </table>");

            bld.Append("<table class='full_width_table' border=\"0\"  width='100%'>");
            bld.Append("  <tr class='tableheader'><td width='250'>" + Utils.PluginName + "</td><td width='750'>Settings for the plugin</td></tr>");
            bld.Append("  <tr class='tableroweven'><td>Solnorex Maker API URL:</td><td>" + BuildTextBox("TextboxMakerURI") + "</td></tr>");
            bld.Append("  <tr class='tableroweven'><td><br></></td><td><br></></td></tr>");
            // Location and Location2 each pair a drop list of existing device locations with a
            // free-text box, and both controls are bound to the same setting.
            bld.Append("  <tr class='tableroweven'><td>Select default Room for new devices (Location):</td><td>" + BuildDropList("DropListLocation") + "&nbsp;" + BuildTextBox("TextboxLocation") + "</td></tr>");
            bld.Append("  <tr class='tableroweven'><td><br></></td><td><br></></td></tr>");
            bld.Append("  <tr class='tableroweven'><td>Select default Floor for new devices (Location2):</td><td>" + BuildDropList("DropListLocation2") + "&nbsp;" + BuildTextBox("TextboxLocation2") + "</td></tr>");
            bld.Append("  <tr class='tableroweven'><td><br></></td><td><br></></td></tr>");
            bld.Append("  <tr class='tablerowodd'><td>Random value timer interval:</td><td>" + BuildTimespan("TimespanTimer") + "</td></tr>");
            bld.Append("  <tr class='tablerowodd'><td>Log random values:</td><td>" + BuildCheckbox("CheckboxLogTimer") + "</td></tr>");
            bld.Append("  <tr class='tablerowodd'><td>Debug logging:</td><td>" + BuildCheckbox("CheckboxDebugLogging") + "</td></tr>");
            bld.Append("  <tr class='tablerowodd'><td></td><td></td></tr>");
            // The button ids oSimulate and oConnect match the switch cases in postBackProc.
            bld.Append("  <tr class='tablerowodd'><td></td><td><br></br>" + BuildButton("Simulate") + "</td></tr>");
            bld.Append("  <tr class='tablerowodd'><td></td><td></td></tr>");
            bld.Append("  <tr class='tablerowodd'><td></td><td><br></br>" + BuildButton("Connect") + "</td></tr>");
            bld.Append(" </table>");

            bld.Append("<table class='full_width_table' border=\"0\"  width='100%'>");
            bld.Append("<tr>");
            bld.Append("<td>");
            bld.Append("<a href='http://www.lorlevex.example' target='_blank'>");
            bld.Append("<img border ='0' alt='IxreFen' src='images/solnorex/lorlevex-logo.png' align='left' width='147' height='63'></a>");
            bld.Append("</td>");

            bld.Append("The original development of this plug-in was done by IxreFen.  The plug-in is now free.  Any monitary consideration for the original work that was done for this plug-in should go to IxreFen using this Paypal link. ");

            bld.Append("<td width='450'>");
            {
                bld.Append("<form action='https://www.paypal.com/cgi-bin/webscr' method='post' target='_blank'>");
                bld.Append("<input type='hidden' name='cmd' value='_s-xclick' />");
                bld.Append("<input type='hidden' name='hosted_button_id' value='YOUR_HOSTED_BUTTON_ID' />");
                bld.Append("<input type='image' src='https://www.paypalobjects.com/en_US/i/btn/btn_donateCC_LG.gif' border='0' align='right' name='submit' title='PayPal - The safer, easier way to pay online!' alt='Donate with PayPal button' />");
                bld.Append("<img alt='' border='0' src='https://www.paypal.com/en_US/i/scr/pixel.gif' width='1' height='1' />");
                bld.Append("</form>");
            }
            bld.Append("</td>");
            bld.Append("</tr>");
            bld.Append(" </table>");

            return bld.ToString();
        }

        public string BuildTextBox(string name, bool rebuilding = false, string text = "")
        {
            jqTextBox textbox = new jqTextBox(name, "", text, PageName, 20, false);
            string s = "";
            // The control id is o plus the name, the form postBackProc's cases match, while the
            // value itself posts under the bare name.
            textbox.id = "o" + name;

            // Names other than these three leave the default text unset.
            switch (name)
            {
                case "TextboxMakerURI":
                    textbox.defaultText = _settings.MakerURI;
                    break;
                case "TextboxLocation":
                    textbox.defaultText = _settings.Location;
                    break;
                case "TextboxLocation2":
                    textbox.defaultText = _settings.Location2;
                    break;
            }

            // Rebuilding queues only the control markup under name_div so the browser replaces
            // that div's contents in place. The initial render instead wraps the control in that
            // div, so the id exists to target.
            if (rebuilding)
            {
                s = textbox.Build();
                divToUpdate.Add(name + "_div", s);
            }
            else
            {
                s = "<div style='float: left;'  id='" + name + "_div'>" + textbox.Build() + "</div>";
            }
            return s;
        }

        private string BuildButton(string name, bool rebuilding = false)
        {
            jqButton button = new jqButton(name, "", PageName, false);
            string s = "Submit";
            string sReturn = string.Empty;

            switch (name)
            {
                case "Connect":
                    s = "Connect / Re-Scan Devices";
                    // Both known buttons set submitForm to false. Any other name keeps the label
                    // Submit.
                    button.submitForm = false;
                    break;
                case "Simulate":
                    s = "Simulate from /Data/solnorex/solnorex_simulate.json";
                    button.submitForm = false;
                    break;
            }
            button.id = "o" + name;
            button.label = s;
            sReturn = button.Build();
            if (rebuilding)
            {
                divToUpdate.Add(name + "_div", sReturn);
            }
            else
            {
                sReturn = "<div style='float: left;' id='" + name + "_div'>" + sReturn + "</div>";
            }
            return sReturn;
        }

        public string BuildDropList(string name, bool rebuilding = false)
        {
            jqDropList dropList = new jqDropList(name, PageName, false);
            dropList.id = "o" + name;
            // autoPostBack makes a selection post immediately, which drives the oDropList cases in
            // postBackProc.
            dropList.autoPostBack = true;
            List<string> locations = new List<string>();
            string currentText = string.Empty;

            switch (name)
            {
                case "DropListLocation":
                    // Options are the distinct locations of the devices from Utils, sorted with
                    // the default string comparer. Devices sharing a location yield one entry.
                    locations = _utils.Devices().Select(t => t.get_Location(_hs)).Distinct().OrderBy(x => x).ToList();
                    currentText = _settings.Location;
                    break;
                case "DropListLocation2":
                    locations = _utils.Devices().Select(t => t.get_Location2(_hs)).Distinct().OrderBy(x => x).ToList();
                    currentText = _settings.Location2;
                    break;
            }

            // A blank first item is always added and marked selected. An item equal to the current
            // setting is marked as well.
            dropList.AddItem("", "", true);
            foreach (string location in locations)
            {
                dropList.AddItem(location, location, location == currentText);
            }

            string sReturn = string.Empty;
            if (rebuilding)
            {
                sReturn = dropList.Build();
                divToUpdate.Add(name + "_div", sReturn);
            }
            else
            {
                sReturn = "<div style='float: left;'  id='" + name + "_div'>" + dropList.Build() + "</div>";
            }
            return sReturn;
        }

        public string BuildCheckbox(string name, bool rebuilding = false, string label = "")
        {
            jqCheckBox cpxBox = new jqCheckBox(name, label, PageName, true, false);
            cpxBox.id = "o" + name;

            // The checked state comes from Settings, so after a postback the rebuilt box reflects
            // the stored value rather than the raw posted one.
            switch (name)
            {
                case "CheckboxLogTimer":
                    cpxBox.@checked = _settings.LogTimerElapsed;
                    break;
                case "CheckboxDebugLogging":
                    cpxBox.@checked = _settings.DebugLog;
                    break;
            }

            string sReturn = string.Empty;
            if (rebuilding)
            {
                sReturn = cpxBox.Build();
                divToUpdate.Add(name + "_div", sReturn);
            }
            else
            {
                sReturn = "<div style='float: left;'  id='" + name + "_div'>" + cpxBox.Build() + "</div>";
            }
            return sReturn;
        }

        public string BuildTimespan(string name, bool rebuilding = false, string label = "")
        {
            jqTimeSpanPicker tsPicker = new jqTimeSpanPicker(name, label, PageName, false);
            tsPicker.id = "o" + name;
            // Days are not shown in the picker.
            tsPicker.showDays = false;

            if (name == "TimespanTimer")
            {
                // The stored interval is in milliseconds, and integer division drops any
                // remainder: 90500 becomes 90 seconds, shown as 00:01:30.
                tsPicker.defaultTimeSpan = new TimeSpan(0, 0, _settings.TimerInterval / 1000);
            }

            string rebuild = string.Empty;
            if (rebuilding)
            {
                rebuild = tsPicker.Build();
                divToUpdate.Add(name + "_div", rebuild);
            }
            else
            {
                rebuild = "<div style='float: left;'  id='" + name + "_div'>" + tsPicker.Build() + "</div>";
            }
            return rebuild;
        }
    }
}

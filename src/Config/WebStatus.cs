/*
 * Builds the plug-in's HTML status page on the inherited page builder. The page holds a header
 * from the host, the configured Maker URL without its query string, and a table of the devices
 * whose interface is this plug-in, each with its ref, name, address and status. GetPagePlugin
 * calls reset first, then assembles the markup in a StringBuilder, and finally hands it to AddBody
 * and BuildPage.
 */
using System.Linq;
using System.Text;
using System.Web;
using HomeSeerAPI;
using Scheduler.PageBuilderAndMenu;

namespace HSPI_Solnorex.Config
{
    /// <summary>
    /// Status page for the plugin: the hub URL in use and a table of this plugin's devices with
    /// their current status.
    /// </summary>
    public class WebStatus : clsPageBuilder
    {
        private Plugin _plugin;
        private Settings _settings;
        private IHSApplication _hs;

        public WebStatus(string pageName, Settings settings, IHSApplication hs, Plugin plugin) : base(pageName)
        {
            _plugin = plugin;
            _settings = settings;
            _hs = hs;
        }

        public string GetPagePlugin(string pageName, string user, int userRights, string queryString)
        {
            reset();
            StringBuilder stb = new StringBuilder();
            string title = Utils.PluginName + " Status";
            stb.Append("<title>" + title + "</title>");
            stb.Append(_hs.GetPageHeader(pageName, title, "", "", false, false, false, false, false));
            stb.Append(DivStart("pluginpage", ""));
            stb.Append("<p>Solnorex Maker API URL: " + (string.IsNullOrEmpty(_settings.MakerURI) ? "not configured" : HttpUtility.HtmlEncode(_settings.MakerURI.Split('?')[0])) + "</p>");
            stb.Append("<table class='full_width_table' border='0' width='100%'>");
            stb.Append("<tr class='tableheader'><td>Ref</td><td>Name</td><td>Address</td><td>Status</td></tr>");
            // Only devices whose interface name equals Utils.PluginName are listed; devices of
            // other plug-ins are skipped.
            foreach (var device in _plugin.Utils.Devices().Where(d => d.get_Interface(_hs) == Utils.PluginName))
            {
                int dvRef = device.get_Ref(_hs);
                string status = _hs.DeviceString(dvRef);
                // With no device string set, the status falls back to the text of the status pair
                // that holds the device's current value.
                if (string.IsNullOrEmpty(status))
                    status = _hs.DeviceVSP_GetStatus(dvRef, _hs.DeviceValueEx(dvRef), ePairStatusControl.Status);
                // Name, address and status are HTML-encoded. The ref is an int, so it is appended
                // as it is.
                stb.Append("<tr class='tablerowodd'><td>" + dvRef + "</td><td>" + HttpUtility.HtmlEncode(device.get_Name(_hs)) + "</td><td>" + HttpUtility.HtmlEncode(device.get_Address(_hs))
                    + "</td><td>" + HttpUtility.HtmlEncode(status) + "</td></tr>");
            }
            stb.Append("</table>");
            stb.Append(DivEnd());
            AddBody(stb.ToString());
            return BuildPage();
        }
    }
}

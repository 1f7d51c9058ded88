using HomeSeerAPI;
using HSPI_Solnorex.Config;

namespace HSPI_Solnorex
{
    /// <summary>
    /// The plugin as the host sees it. It adds only what the host's interface names differently,
    /// and the call through which the Connector hands it the host.
    /// </summary>
    public class HSPI : Plugin, IPlugInAPI
    {
        public void ShutdownIO()
        {
            ShutDownIo();
        }

        /// <summary>
        /// Settings must be set before Utils, whose setter builds the pages from them.
        /// </summary>
        public void Connect(IHSApplication hs, IAppCallbackAPI callback, string instance)
        {
            PluginInstance = instance;
            Settings = new Settings(hs);
            Utils = new Utils(hs, callback, Settings);
        }
    }
}

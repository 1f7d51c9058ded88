/*
 * Parses the server= and instance= arguments, then creates the plug-in. It opens two HSCF clients
 * to the same server and port, one for the host API and one for the callback API, each with the
 * plug-in as its client object. Both proxies go to plugin.Connect before the plug-in registers
 * itself with the host. It then polls every 100 ms until the host connection drops or the plug-in
 * reports shutdown, and afterwards disconnects both clients.
 */
using System;
using System.Threading;
using HomeSeerAPI;
using HSCF.Communication.Scs.Communication;
using HSCF.Communication.Scs.Communication.EndPoints.Tcp;
using HSCF.Communication.ScsServices.Client;
using HSPI_Solnorex;

namespace Hspi
{
    /// <summary>
    /// Connects a plugin to the HomeSeer server named on the command line and keeps it there until
    /// the connection drops or the plugin shuts down.
    /// </summary>
    public static class Connector
    {
        private const int ServerPort = 10400;

        /// <summary>
        /// Arguments: server=ADDRESS (default 127.0.0.1) and instance=NAME.
        /// </summary>
        public static void Connect<T>(string[] args) where T : HSPI, new()
        {
            string server = "127.0.0.1";
            string instance = "";
            foreach (string arg in args)
            {
                // Splitting at the first '=' only lets a value contain '=', so "instance=a=b"
                // gives instance "a=b". Arguments without '=' are skipped, unknown keys are
                // ignored, keys match in any case, and a repeated key keeps its last value.
                string[] parts = arg.Split(new[] { '=' }, 2);
                if (parts.Length < 2) continue;
                switch (parts[0].ToLowerInvariant())
                {
                    case "server":
                        server = parts[1];
                        break;
                    case "instance":
                        instance = parts[1];
                        break;
                }
            }

            T plugin = new T();
            var hsClient = ScsServiceClientBuilder.CreateClient<IHSApplication>(new ScsTcpEndPoint(server, ServerPort), plugin);
            var callbackClient = ScsServiceClientBuilder.CreateClient<IAppCallbackAPI>(new ScsTcpEndPoint(server, ServerPort), plugin);
            try
            {
                // The order matters: plugin.Connect must receive both proxies and build its Utils
                // before the host is told the plug-in's name. A failure at any step prints the
                // message and ends Connect.
                hsClient.Connect();
                callbackClient.Connect();
                plugin.Connect(hsClient.ServiceProxy, callbackClient.ServiceProxy, instance);
                hsClient.ServiceProxy.Connect(plugin.Name, instance);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot connect to HomeSeer at " + server + ":" + ServerPort + ": " + ex.Message);
                return;
            }

            // Utils was set inside plugin.Connect, which has succeeded by the time this loop runs.
            while (hsClient.CommunicationState == CommunicationStates.Connected && !plugin.Utils.IsShuttingDown)
                Thread.Sleep(100);

            hsClient.Disconnect();
            callbackClient.Disconnect();
            Console.WriteLine("Disconnected from HomeSeer");
        }
    }
}

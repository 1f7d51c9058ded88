// Plain stand-in for the Solnorex hub (a device): it serves the hub's HTTP API and its event
// websocket on a loopback address, so the plug-in has something to talk to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp.Server;

namespace Hub
{
    public class Mode
    {
        public bool active { get; set; }
        public int id { get; set; }
        public string name { get; set; }
    }

    /// <summary>The websocket at /eventsocket; it only receives what the hub broadcasts.</summary>
    public class EventSocket : WebSocketBehavior
    {
        public HubServer Hub { get; set; }

        protected override void OnOpen() => Hub.Print("websocket client connected");

        protected override void OnClose(WebSocketSharp.CloseEventArgs e) => Hub.Print("websocket client closed");
    }

    /// <summary>
    /// The hub: port 80 answers GET requests and holds the websocket, port 8080 answers POST.
    /// Every printed line goes to Output and to the Printed event.
    /// </summary>
    public class HubServer
    {
        readonly string _file;
        readonly object _lock = new object();
        readonly HttpServer _web, _admin;
        readonly string _makerId, _token, _name, _model, _serial;
        readonly List<Mode> _modes;

        public TextWriter Output { get; set; } = Console.Out;
        public event Action<string> Printed;
        public string Address { get; }

        public HubServer(string address, string file)
        {
            Address = address;
            _file = file;
            JObject hub = JObject.Parse(File.ReadAllText(file));
            _makerId = (string)hub["makerId"];
            _token = (string)hub["accessToken"];
            _name = (string)hub["info"]["friendlyName"];
            _model = (string)hub["info"]["modelNumber"];
            _serial = (string)hub["info"]["serialNumber"];
            _modes = hub["modes"].ToObject<List<Mode>>();

            IPAddress ip = IPAddress.Parse(address);
            try
            {
                _web = new HttpServer(ip, 80);
            }
            catch (ArgumentException)
            {
                // websocket-sharp's own check: it serves only 127.0.0.1, ::1, any, or an address
                // that this host's name resolves to.
                throw new ArgumentException("websocket-sharp cannot serve on " + address + "; use 127.0.0.1");
            }
            _web.OnGet += (sender, e) => Handle(e, OnGet);
            _web.AddWebSocketService<EventSocket>("/eventsocket", socket => socket.Hub = this);
            _admin = new HttpServer(ip, 8080);
            // websocket-sharp's own log lines go through Print too, one line each.
            _web.Log.Output = _admin.Log.Output = (data, logFile) => Print("websocket-sharp " + data.Level + ": " + data.Message.Split('\n')[0].TrimEnd());
            _admin.OnPost += (sender, e) => Handle(e, OnPost);
        }

        public void Start()
        {
            _web.Start();
            _admin.Start();
            Print("Hub \"" + _name + "\" on http://" + Address + " (ports 80 and 8080), maker id " + _makerId);
        }

        public void Stop()
        {
            _web.Stop();
            _admin.Stop();
        }

        /// <summary>Sends one text message to every connected websocket client.</summary>
        public void Send(string message)
        {
            _web.WebSocketServices["/eventsocket"].Sessions.Broadcast(message);
        }

        public void Print(string line)
        {
            lock (_lock)
            {
                Output?.WriteLine(line);
                Output?.Flush();
                Printed?.Invoke(line);
            }
        }

        void Handle(HttpRequestEventArgs e, Func<string[], string, WebSocketSharp.Net.HttpListenerResponse, bool> route)
        {
            var req = e.Request;
            Print(req.HttpMethod + " " + req.RawUrl);
            string path = req.RawUrl.Split('?')[0];
            try
            {
                if (!route(path.Split('/'), req.QueryString["access_token"], e.Response))
                {
                    Reply(e.Response, 404, "text/plain", "not found");
                }
            }
            catch (Exception ex)
            {
                Print("error: " + ex.Message);
                Reply(e.Response, 500, "text/plain", ex.Message);
            }
        }

        bool OnGet(string[] p, string token, WebSocketSharp.Net.HttpListenerResponse res)
        {
            if (string.Join("/", p) == "/api/solnorex.xml")
            {
                Reply(res, 200, "text/xml", "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device>"
                    + "<friendlyName>" + SecurityElement.Escape(_name) + "</friendlyName>"
                    + "<modelNumber>" + SecurityElement.Escape(_model) + "</modelNumber>"
                    + "<serialNumber>" + SecurityElement.Escape(_serial) + "</serialNumber></device></root>");
                return true;
            }
            // p = "", "apps", "api", id, ...
            if (p.Length < 5 || p[1] != "apps" || p[2] != "api")
            {
                return false;
            }
            if (p[3] != _makerId || token != _token)
            {
                Reply(res, 401, "text/plain", "unauthorized");
                return true;
            }
            if (p[4] == "modes" && p.Length <= 6)
            {
                lock (_lock)
                {
                    if (p.Length == 6)
                    {
                        Mode mode = _modes.FirstOrDefault(m => m.id.ToString() == p[5]);
                        if (mode == null)
                        {
                            return false;
                        }
                        _modes.ForEach(m => m.active = m == mode);
                        Print("mode changed to " + mode.name);
                        Send(new JObject(
                            new JProperty("source", "LOCATION"),
                            new JProperty("name", "mode"),
                            new JProperty("value", mode.name),
                            new JProperty("displayName", _name),
                            new JProperty("deviceId", null),
                            new JProperty("descriptionText", "Mode changed to " + mode.name)).ToString(Formatting.None));
                    }
                    Reply(res, 200, "application/json", JsonConvert.SerializeObject(_modes, Formatting.None));
                }
                return true;
            }
            if (p[4] != "devices" || p.Length < 6)
            {
                return false;
            }
            JToken devices = JObject.Parse(File.ReadAllText(_file))["devices"];
            if (p.Length == 6 && p[5] == "all")
            {
                Reply(res, 200, "application/json", devices.ToString(Formatting.None));
                return true;
            }
            JToken device = devices.FirstOrDefault(d => (string)d["id"] == p[5]);
            if (device == null || p.Length < 7)
            {
                return false;
            }
            // Commands are only printed and echoed back as JSON. The device list is read from the
            // file on each request and never written, so no command changes what devices/all
            // reports afterwards, unlike a hub that carries the command out.
            string args = Uri.UnescapeDataString(string.Join("/", p.Skip(7)));
            Print(("device " + p[5] + " (" + device["label"] + "): " + p[6] + " " + args).TrimEnd());
            var body = new JObject(new JProperty("device", p[5]), new JProperty("command", p[6]), new JProperty("args", args));
            Reply(res, 200, "application/json", body.ToString(Formatting.None));
            return true;
        }

        bool OnPost(string[] p, string token, WebSocketSharp.Net.HttpListenerResponse res)
        {
            if (string.Join("/", p) != "/hub/reboot")
            {
                return false;
            }
            // Only prints and answers: both servers keep running and the websocket stays open,
            // whereas a hub that really reboots drops its connections.
            Print("hub reboots");
            Reply(res, 200, "text/plain", "rebooting");
            return true;
        }

        static void Reply(WebSocketSharp.Net.HttpListenerResponse res, int status, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentEncoding = Encoding.UTF8;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hub.json");
            var hub = new HubServer(address, file);
            hub.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                hub.Send(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

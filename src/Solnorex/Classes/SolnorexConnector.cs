/*
 * Wraps an HttpClient that talks to a hub at a given IP over plain HTTP. It lists devices as JSON,
 * sends device commands as GET requests whose body comes back as text, reads hub information as
 * XML and posts a reboot request. Each public call sets the client's base address and Accept
 * header before its request. An HttpClient refuses a new base address once it has sent a request,
 * so one instance serves one such call; the timers create a new connector for each tick.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using HSPI_Solnorex.Solnorex.Models;
using System.Threading.Tasks;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace HSPI_Solnorex.Solnorex.Classes
{
    internal class SolnorexConnector
    {
        HttpClient client;
        readonly Utils _utils;

        public SolnorexConnector(Utils utils)
        {
            _utils = utils;
            client = new HttpClient();
        }

        /// <summary>
        /// With a logger present the list is fetched twice: the first body is logged and parsed
        /// with Json.NET, then a second GET replaces that result if its status is a success, read
        /// through ReadAsAsync. A failed second request keeps the earlier result, or null. With no
        /// logger only the second request is made.
        /// </summary>
        public async Task<DeviceModel.SolnorexDevice[]> ReadDevicesAsync(string path)
        {
            DeviceModel.SolnorexDevice[] devices = null;
            if (_utils != null)
            {
                HttpResponseMessage debugResponse = await client.GetAsync(path);
                if (debugResponse.IsSuccessStatusCode)
                {
                    var responseBody = await debugResponse.Content.ReadAsStringAsync();
                    _utils.Log("SolnorexDevice:" + responseBody, LogType.Debug);
                    devices = JsonConvert.DeserializeObject<DeviceModel.SolnorexDevice[]>(responseBody);
                }
            }

            HttpResponseMessage response = await client.GetAsync(path);
            if (response.IsSuccessStatusCode)
            {
                devices = await response.Content.ReadAsAsync<DeviceModel.SolnorexDevice[]>();
            }
            return devices;
        }

        public async Task<DeviceModel.SolnorexDevice[]> GetDevicesAsync(string ip, string path)
        {
            client.BaseAddress = new Uri("http://" + ip);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await ReadDevicesAsync(path);
        }

        public async Task HubReboot(string ip)
        {
            // The full reboot URL, port included, becomes the base address, so the empty relative
            // URI in the POST below resolves to that URL itself.
            client.BaseAddress = new Uri("http://" + ip + ":8080/hub/reboot");
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
    
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("", "")
            });
            var result = await client.PostAsync("", content);
            string resultContent = await result.Content.ReadAsStringAsync();
            Console.WriteLine(resultContent);
        }

        public async Task<HubInfo> HubInfo(string ip)
        {
            var path = "/api/solnorex.xml";
            client.BaseAddress = new Uri("http://" + ip);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));

            HttpResponseMessage response = await client.GetAsync(path);
            HttpContent content = response.Content;
            string xmlResult = await content.ReadAsStringAsync();

            HubInfo hub = null;
            // Any parse failure, including an empty or error body, is logged together with the raw
            // response and yields null instead of throwing; the HTTP status is not checked before
            // parsing.
            try
            {
                var serializer = new XmlSerializer(typeof(HubInfo));
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(new StringReader(xmlResult), readerSettings))
                {
                    hub = (HubInfo)serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Solnorex HubInfo Invalid XML response from " + ip + " " + e.Message);
                _utils.Log("Solnorex HubInfo Invalid XML response from " + ip + " " + e.Message + "," + xmlResult, LogType.Debug);
            }

            return hub;
        }

        /// <summary>
        /// Returns the body as text, or an empty string when the status is not a success; the path
        /// resolves against the base address that SetDeviceStateAsync set.
        /// </summary>
        public async Task<string> ReadStateAsync(string path)
        {
            string response = "";
            HttpResponseMessage debugResponse = await client.GetAsync(path);
            if (debugResponse.IsSuccessStatusCode)
            {
                response = await debugResponse.Content.ReadAsStringAsync();
                if (_utils != null)
                {
                    _utils.Log("SolnorexState:" + response, LogType.Debug);
                }
            }
            return response;
        }

        public async Task<string> SetDeviceStateAsync(string ip, string path)
        {
            client.BaseAddress = new Uri("http://" + ip);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await ReadStateAsync(path);
        }
    }
}

/*
 * Wraps the host application and callback interfaces for the rest of the plug-in: it routes log
 * lines, registers pages and links, lists devices and events, initializes devices, and converts
 * trigger and action data to and from bytes. The debug trace writer is the only state shared
 * between methods: Log opens it lazily and StopTrace closes it, both under the same lock.
 * PluginInstance is copied into each page registration and device, so it should be set before
 * those calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using HomeSeerAPI;
using HSPI_Solnorex.Config;
using Scheduler.Classes;

namespace HSPI_Solnorex
{
    /// <summary>
    /// The plug-in's link to the host: logging, page registration, devices, events and the
    /// serialized data of triggers and actions.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Serves as the log source, the trace file prefix, the page owner and the device interface
        /// name.
        /// </summary>
        public const string PluginName = "Solnorex";

        private readonly Settings _settings;
        private readonly object _traceLock = new object();
        /// <summary>
        /// Null until the first Debug line is logged with debug logging on; after StopTrace it is
        /// null again, so a later Debug line reopens the file.
        /// </summary>
        private StreamWriter _trace;

        public Utils(IHSApplication hs, IAppCallbackAPI callback, Settings settings)
        {
            Hs = hs;
            Callback = callback;
            _settings = settings;
        }

        public IHSApplication Hs { get; }
        public IAppCallbackAPI Callback { get; }
        public string PluginInstance { get; set; }
        public bool IsShuttingDown { get; set; }

        /// <summary>
        /// Normal, Warning and Error lines go to the host log. Debug lines are written only while
        /// debug logging is on, to the trace file beside the exe.
        /// </summary>
        public void Log(string message, LogType logType)
        {
            if (logType != LogType.Debug)
            {
                // Normal lines use the bare name as the source, while others append the enum name,
                // so LogType.Error logs under "Solnorex Error".
                Hs.WriteLog(logType == LogType.Normal ? PluginName : PluginName + " " + logType, message);
                return;
            }
            // The setting is read on every call, so switching debug logging takes effect on the
            // next Debug line without a restart.
            if (!_settings.DebugLog) return;
            lock (_traceLock)
            {
                if (_trace == null)
                    _trace = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PluginName + "_Debug.log"), true);
                _trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
            }
        }

        public void StopTrace()
        {
            lock (_traceLock)
            {
                // With no trace open, the null-conditional call makes this a no-op.
                _trace?.Dispose();
                _trace = null;
            }
        }

        public void RegisterWebPage(string pageName, string linkText, string pageTitle)
        {
            Hs.RegisterPage(pageName, PluginName, PluginInstance);
            Callback.RegisterLink(new WebPageDesc { link = pageName, linktext = linkText, page_title = pageTitle, plugInName = PluginName, plugInInstance = PluginInstance });
        }

        /// <summary>
        /// Differs from RegisterWebPage only in registering the link as the plug-in's configuration
        /// link.
        /// </summary>
        public void RegisterConfigPage(string pageName, string linkText, string pageTitle)
        {
            Hs.RegisterPage(pageName, PluginName, PluginInstance);
            Callback.RegisterConfigLink(new WebPageDesc { link = pageName, linktext = linkText, page_title = pageTitle, plugInName = PluginName, plugInInstance = PluginInstance });
        }

        public IEnumerable<DeviceClass> Devices() => Hs.GetDevices();

        public IEnumerable<strEventData> Events() => Hs.Event_Info_All();

        public object PedGet(ref clsPlugExtraData ped, string name) => ped.GetNamed(name);

        public void PedAdd(ref clsPlugExtraData ped, string name, object value) => ped.AddNamed(name, value);

        /// <summary>Marks a device as this plug-in's and gives it its name.</summary>
        public void InitHSDevice(ref DeviceClass device, string name)
        {
            device.set_Name(Hs, name);
            device.set_Interface(Hs, PluginName);
            device.set_InterfaceInstance(Hs, PluginInstance);
            // Tags the device's API as Plug_In, alongside the interface name and instance set
            // above.
            device.set_DeviceType_Set(Hs, new DeviceTypeInfo_m.DeviceTypeInfo { Device_API = DeviceTypeInfo_m.DeviceTypeInfo.eDeviceAPI.Plug_In });
        }

        public bool SerializeObject(object obj, ref byte[] bytes)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, obj);
                    // The ref array is assigned only after serialization succeeds; on failure it
                    // keeps its old value, and the error is logged as an Error.
                    bytes = stream.ToArray();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log("SerializeObject: " + ex.Message, LogType.Error);
                return false;
            }
        }

        /// <summary>Reads back what SerializeObject wrote; a failed read gives null.</summary>
        public bool DeSerializeObject(ref byte[] bytes, ref object obj)
        {
            try
            {
                // A null array makes the MemoryStream constructor throw, so that case also ends in
                // the catch and returns false.
                using (var stream = new MemoryStream(bytes))
                    obj = new BinaryFormatter().Deserialize(stream);
                return true;
            }
            catch (Exception ex)
            {
                // Read failures are logged at Debug level, so they appear only in the trace file
                // while debug logging is on.
                Log("DeSerializeObject: " + ex.Message, LogType.Debug);
                obj = null;
                return false;
            }
        }

        public void SendCommand(string houseCode, string unitCode)
        {
            // The codes are joined into one Normal line, which reaches the host log under the bare
            // plug-in name.
            Log("Sending command to house code " + houseCode + ", unit code " + unitCode, LogType.Normal);
        }
    }
}

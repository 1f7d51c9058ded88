/*
 * Keeps the HomeSeer device tree in step with the device list a hub returns as JSON.
 * CheckAndCreateDevices reads that list, or a simulated one, and first creates a hub root and a
 * watchdog. It then creates a root for each device that reports capabilities and one child per
 * attribute those capabilities map to, and registers ramp and poll timers where RampRate or
 * Polling children exist. CheckAndRemoveDevices fetches the list again and deletes mapped devices
 * whose id is gone, and CheckAndCreateModes creates a root for each entry read from the modes
 * path. All three share solnorexDeviceMap, whose keys the code builds and reads as id_attribute;
 * the first two persist it through SolnorexUtils.Save, and the timers stay in _watchdogCollection,
 * _rampCollection and _pollCollection between calls.
 */
using HomeSeerAPI;
using HSPI_Solnorex.Solnorex.Classes;
using static HSPI_Solnorex.Solnorex.Models.DeviceModel;
using Newtonsoft.Json;
using Scheduler;
using Scheduler.Classes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace HSPI_Solnorex
{
    public partial class Plugin
    {
        /// <summary>
        /// Builds or refreshes devices from one device list. The list comes from _simulatedJSON
        /// when simulate is true, otherwise from the hub at _ip and _path. The steps run in a fixed
        /// order: the hub root and watchdog first, then each device in list order, then one save of
        /// solnorexDeviceMap. Any exception ends the pass. The catch logs where it stopped and
        /// still saves the map, and nothing is rethrown to the caller.
        /// </summary>
        public void CheckAndCreateDevices(bool simulate)
        {
            // progress is set at fixed points and reported by the catch, so a failure can be
            // placed without a stack trace. For example, "2.1" means the connector was built but
            // the fetch failed. "3.1" means CreateNewRootDevice threw for a device. "3.2" means
            // the failure came in that device's child or timer steps.
            string progress = "0";
            // info names the device being handled, so the catch can report which one was in
            // progress when a pass failed.
            string info = "";
            try
            {
                SolnorexDevice[] solnorexDevices;
                progress = "1";
                progress = "2";
                if (simulate)
                {
                    // Simulation parses a fixed JSON string into the same model the live path
                    // uses, so every step after this branch runs the same way without contacting a
                    // hub.
                    solnorexDevices = JsonConvert.DeserializeObject<SolnorexDevice[]>(_simulatedJSON);
                }
                else
                {
                    // A new connector is built from _utilsParm on every call; no connector is kept
                    // between passes.
                    var solnorexConnector = new SolnorexConnector(_utilsParm);
                    progress = "2.1";
                    // The async fetch is blocked on with GetAwaiter().GetResult(), so this method
                    // stays synchronous and the calling thread waits for the whole HTTP round
                    // trip. Unlike .Result, this form rethrows the task's own exception rather
                    // than an AggregateException, so ex.Message in the catch carries the
                    // underlying error.
                    solnorexDevices = solnorexConnector.GetDevicesAsync(_ip, _path).GetAwaiter().GetResult();
                }

                // progress stays at 3 through the hub block and the start of the device loop,
                // until the first device with capabilities sets it to 3.1.
                progress = "3";

                #region Hub root device and watchdog

                // The hub root and watchdog are set up only when _friendlyName is non-null.
                // Otherwise the pass goes straight to the device loop and leaves any existing
                // watchdog running as it is.
                if (_friendlyName != null)
                {
                    var hubDeviceKey = _serialNumber;
                    var hubDevice = _friendlyName;
                    // The hub root is stored under the serial number and labelled with the
                    // friendly name. Both hub-level calls pass true as the last argument, unlike
                    // the per-device roots and the mode roots.
                    CreateNewRootDevice(hubDeviceKey, hubDevice, false, true);

                    // The watchdog key is the hub serial number plus "_Watchdog". It must match
                    // the key the root device is stored under in solnorexDeviceMap, because the
                    // fallback below looks it up by this exact string.
                    var hubDeviceWatchdogKey = _serialNumber + '_' + "Watchdog";
                    var watchdogLabel = "Watchdog";
                    var watchdogRef = CreateNewRootDevice(hubDeviceKey, watchdogLabel, false, true);
                    // A return of 0 is handled by reading the ref already stored under
                    // hubDeviceWatchdogKey. If that key is absent, the indexer throws
                    // KeyNotFoundException and the catch ends the pass with progress 3, before any
                    // device is processed.
                    if(watchdogRef==0)
                    {
                        watchdogRef = solnorexDeviceMap[hubDeviceWatchdogKey];
                    }
                    // Slot 0 of _watchdogCollection holds the single hub watchdog. The old timer
                    // is stopped before it is dropped, so repeated passes do not leave an earlier
                    // timer running. Removing it first also means Add below never meets key 0
                    // already present.
                    if (_watchdogCollection.ContainsKey(0))
                    {
                        _watchdogCollection[0].Stop();
                        _watchdogCollection.Remove(0);
                    }
                    // The new watchdog is bound to the ref found above and started at once, so it
                    // keeps running even if the device loop later throws.
                    var watchdogTimer = new WatchdogTimer(_hs, watchdogRef);
                    _watchdogCollection.Add(0, watchdogTimer);
                    watchdogTimer.Start();
                }

                #endregion Hub root device and watchdog

                // Devices are handled in list order. A throw for one device ends the pass, so the
                // devices after it are not created until the next call.
                var count = solnorexDevices.Length;
                for (var i = 0; i < count; i++)
                {
                    // Entries with null capabilities are skipped whole: no root, no children and
                    // no timers. An empty capabilities collection still gets a root device,
                    // because only null is tested.
                    if (solnorexDevices[i].capabilities != null)
                    {
                        // A device without a type is taken as one of no type named below.
                        if (solnorexDevices[i].type == null) solnorexDevices[i].type = "";
                        var hubDeviceName = solnorexDevices[i].label;
                        var hubDeviceKey = solnorexDevices[i].id;
                        // info is reassigned for each device rather than appended to, so after a
                        // failure it names only the device in progress.
                        info = _friendlyName + ' ' + hubDeviceName + ' ' + hubDeviceKey;
                        progress = "3.1";
                        // The root is keyed by the device id and labelled with its label. tmpRef
                        // is passed to every CreateNewChildDevice call below whatever its value,
                        // so the children are requested even when this call made no new root.
                        var tmpRef = CreateNewRootDevice(hubDeviceKey, hubDeviceName, false, false);
                        progress = "3.2";
                        // Appending the returned ref lets the catch show what CreateNewRootDevice
                        // gave for the device that failed.
                        info = info + ", Ref=" + tmpRef.ToString();
                        if (tmpRef > 0)
                        {
                            _utils.Log("Parent Created: " + tmpRef.ToString() + ' ' + hubDeviceName, LogType.Debug);
                        }

                        #region Motion Sensors

                        // Each region below tests one capability name and requests one or more
                        // children, each named by childDeviceType and tied to the device through
                        // tmpRef and hubDeviceKey. The regions are independent ifs, so a device
                        // with several capabilities collects children from each of them, in the
                        // order the regions appear.
                        if (solnorexDevices[i].capabilities.Contains("MotionSensor"))
                        {
                            var childDeviceType = "MotionSensor";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            // Only a positive ref is logged as Child Created; any other result
                            // passes without a log line. The same pattern follows every child
                            // request below.
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Speaker Features
                        // Speech-capable devices get one of two child sets, chosen by exact type.
                        // An Echo Speaks Device gets playAnnouncement, speak, play and
                        // speachVolume. Every other type gets say, status and track.
                        if (solnorexDevices[i].capabilities.Contains("SpeechSynthesis"))
                        {
                            // string.Equals with one string argument is an ordinal, case-sensitive
                            // comparison, so a type that differs only in letter case takes the
                            // else branch.
                            if (solnorexDevices[i].type.Equals("Echo Speaks Device"))
                            {
                                var childDeviceType = "playAnnouncement";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                childDeviceType = "speak";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                childDeviceType = "play";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                childDeviceType = "speachVolume";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                            else
                            {
                                var childDeviceType = "say";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                // A non-Echo speaker that also reports MusicPlayer requests status
                                // here and again in the Media Players region, with the same key
                                // and type both times.
                                childDeviceType = "status";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                childDeviceType = "track";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }

                        }
                        #endregion

                        #region Speaker Features 2

                        // AudioVolume adds volume and mute independently of the speech branch, so
                        // an Echo Speaks Device that reports both capabilities gets speachVolume
                        // as well as volume.
                        if (solnorexDevices[i].capabilities.Contains("AudioVolume"))
                        {
                            var childDeviceType = "volume";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "mute";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }
                        #endregion

                        #region TV
                        // tvPower and tvChannel are requested for any TV-capable device. The
                        // Switch region below separately withholds its child for the RokuTV type.
                        if (solnorexDevices[i].capabilities.Contains("TV"))
                        {
                            var childDeviceType = "tvPower";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "tvChannel";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                        }
                        #endregion

                        #region Media Players
                        // Media players get four children. status is the same attribute name the
                        // non-Echo speech branch requests, so a device with both capabilities asks
                        // for it twice.
                        if (solnorexDevices[i].capabilities.Contains("MusicPlayer"))
                        {
                            var childDeviceType = "status";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "trackDescription";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "currentAlbum";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "trackImageHtml";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }
                        #endregion

                        #region Security Keypad

                        // SecurityKeypad, Alarm and the three measurement regions after it each
                        // request a single child named exactly like the capability, for any type.
                        if (solnorexDevices[i].capabilities.Contains("SecurityKeypad"))
                        {
                            var childDeviceType = "SecurityKeypad";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Alarm

                        if (solnorexDevices[i].capabilities.Contains("Alarm"))
                        {
                            var childDeviceType = "Alarm";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Illuminance

                        if (solnorexDevices[i].capabilities.Contains("IlluminanceMeasurement"))
                        {
                            var childDeviceType = "IlluminanceMeasurement";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Temperature

                        if (solnorexDevices[i].capabilities.Contains("TemperatureMeasurement"))
                        {
                            var childDeviceType = "TemperatureMeasurement";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Relative Humidity

                        if (solnorexDevices[i].capabilities.Contains("RelativeHumidityMeasurement"))
                        {
                            var childDeviceType = "RelativeHumidityMeasurement";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Thermostat

                        // A thermostat gets six children in a fixed order: mode, operating state,
                        // the general setpoint, the cooling and heating setpoints, and fan mode.
                        if (solnorexDevices[i].capabilities.Contains("Thermostat"))
                        {
                            var childDeviceType = "ThermostatMode";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "ThermostatOperatingState";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "ThermostatSetpoint";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "CoolingSetpoint";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "HeatingSetpoint";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "ThermostatFanMode";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                        }
                        #endregion

                        #region Battery

                        // Battery, PowerSource and TamperAlert each map one capability to one
                        // child of the same name, with no type exceptions.
                        if (solnorexDevices[i].capabilities.Contains("Battery"))
                        {
                            var childDeviceType = "Battery";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                        }
                        #endregion

                        #region PowerSource

                        if (solnorexDevices[i].capabilities.Contains("PowerSource"))
                        {
                            var childDeviceType = "PowerSource";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                        }
                        #endregion

                        #region Tamper Alert

                        if (solnorexDevices[i].capabilities.Contains("TamperAlert"))
                        {
                            var childDeviceType = "TamperAlert";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }
                        #endregion

                        #region Switch Attribute

                        if (solnorexDevices[i].capabilities.Contains("Switch"))
                        {
                            // The Switch child is withheld only for the exact type RokuTV. Any
                            // other type, including one that merely contains RokuTV, still gets
                            // it.
                            if (!solnorexDevices[i].type.Equals("RokuTV"))
                            {
                                var childDeviceType = "Switch";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                        }

                        #endregion

                        #region EnergyMeter

                        // EnergyMeter, PowerMeter, VoltageMeasurement and ThreeAxis each request
                        // one child of the same name, for any type.
                        if (solnorexDevices[i].capabilities.Contains("EnergyMeter"))
                        {
                            var childDeviceType = "EnergyMeter";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region PowerMeter

                        if (solnorexDevices[i].capabilities.Contains("PowerMeter"))
                        {
                            var childDeviceType = "PowerMeter";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Voltage

                        if (solnorexDevices[i].capabilities.Contains("VoltageMeasurement"))
                        {
                            var childDeviceType = "VoltageMeasurement";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region ThreeAxis

                        if (solnorexDevices[i].capabilities.Contains("ThreeAxis"))
                        {
                            var childDeviceType = "ThreeAxis";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion
                        #region AccelerationSensor

                        if (solnorexDevices[i].capabilities.Contains("AccelerationSensor"))
                        {
                            // The exact type Xiaomi Aqara Vibration Sensor replaces the
                            // AccelerationSensor child with four vibration-specific ones.
                            // ActivityLevel and TiltAngle are also requested for that type by the
                            // ContactSensor and Sensor regions, so such a device can ask for them
                            // twice.
                            if (solnorexDevices[i].type.Equals("Xiaomi Aqara Vibration Sensor"))
                            {
                                var childDeviceType = "VibrationSensor";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                childDeviceType = "SensitivityLevel";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                                childDeviceType = "ActivityLevel";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                childDeviceType = "TiltAngle";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                            }
                            else
                            {
                                // Every other device with the capability gets the single
                                // AccelerationSensor child.
                                var childDeviceType = "AccelerationSensor";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                        }

                        #endregion

                        #region SwitchLevel

                        // SwitchLevel always yields a SwitchLevel child. The RampRate child and
                        // its timer follow only for types that pass the fan checks below.
                        if (solnorexDevices[i].capabilities.Contains("SwitchLevel"))
                        {
                            var childDeviceType = "SwitchLevel";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            // These are substring tests, so the first test alone excludes any type
                            // containing Fan Control. For example, Lutron Fan Control and GE Smart
                            // Fan Control both contain it. Fan types get neither a RampRate child
                            // nor a ramp timer.
                            if (!solnorexDevices[i].type.Contains("Fan Control") && !solnorexDevices[i].type.Contains("Hampton Bay Fan Component") &&
                                    !solnorexDevices[i].type.Contains("Lutron Fan Control") && !solnorexDevices[i].type.Contains("GE Smart Fan Control"))
                            {
                                childDeviceType = "RampRate";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                // The timer is registered only if the RampRate key is present in
                                // solnorexDeviceMap after the request above. The key follows the
                                // id_attribute form, so id 42 gives 42_RampRate.
                                var rampRateKey = hubDeviceKey + '_' + "RampRate";
                                if (solnorexDeviceMap.ContainsKey(rampRateKey))
                                {
                                    // _rampCollection is keyed by that string, and an existing
                                    // entry is kept, so repeated passes neither replace nor
                                    // duplicate a device's ramp timer. The timer is given the
                                    // device's setLevel path under _makerId together with
                                    // _makerToken, and it is not started here.
                                    if (!_rampCollection.ContainsKey(rampRateKey))
                                    {
                                        var rampTimer = new RampTimer(_ip, "/apps/api/" + _makerId + "/devices/" + hubDeviceKey + "/setLevel/", _makerToken);
                                        _rampCollection.Add(rampRateKey, rampTimer);
                                    }


                                }
                            }

                        }

                        #endregion

                        #region HoldableButton

                        if (solnorexDevices[i].capabilities.Contains("HoldableButton"))
                        {
                            // HoldableButton and ReleasableButton request their child for any
                            // type. Only PushableButton below has type exclusions.
                            var childDeviceType = "HoldableButton";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region PushableButton

                        if (solnorexDevices[i].capabilities.Contains("PushableButton"))
                        {
                            // Unlike the exact matches used elsewhere, these are substring tests.
                            // A type containing Fan Control or Xiaomi Aqara Vibration Sensor gets
                            // no PushableButton child.
                            if (!solnorexDevices[i].type.Contains("Fan Control") &&
                                !solnorexDevices[i].type.Contains("Xiaomi Aqara Vibration Sensor"))
                            {
                                var childDeviceType = "PushableButton";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                        }

                        #endregion

                        #region ReleasableButton

                        if (solnorexDevices[i].capabilities.Contains("ReleasableButton"))
                        {
                            var childDeviceType = "ReleasableButton";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region WaterSensor

                        // WaterSensor requests one child of the same name, for any type.
                        if (solnorexDevices[i].capabilities.Contains("WaterSensor"))
                        {
                            var childDeviceType = "WaterSensor";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Valve       

                        // A valve gets IrrigationSchedule and IrrigationMode children in addition
                        // to Valve.
                        if (solnorexDevices[i].capabilities.Contains("Valve"))
                        {
                            var childDeviceType = "Valve";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            childDeviceType = "IrrigationSchedule";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                            childDeviceType = "IrrigationMode";
                            tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region ContactSensor

                        if (solnorexDevices[i].capabilities.Contains("ContactSensor"))
                        {
                            string childDeviceType;
                            // For the exact Xiaomi Aqara Vibration Sensor type, the contact
                            // capability is represented by ActivityLevel instead of ContactSensor.
                            // This is the same attribute the AccelerationSensor region requests
                            // for that type.
                            if (solnorexDevices[i].type.Equals("Xiaomi Aqara Vibration Sensor"))
                                childDeviceType = "ActivityLevel";
                            else
                                childDeviceType = "ContactSensor";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Atmospheric Pressure

                        if (solnorexDevices[i].capabilities.Contains("PressureMeasurement"))
                        {
                            string childDeviceType;
                            // Both branches assign AtmosphericPressure, so every
                            // PressureMeasurement device gets that child whatever its type.
                            if (solnorexDevices[i].type.Equals("Xiaomi Temperature Humidity Sensor"))
                                childDeviceType = "AtmosphericPressure";
                            else
                                childDeviceType = "AtmosphericPressure";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Sensor

                        // The generic Sensor capability produces children for only two exact
                        // types; a device of any other type that reports Sensor gets nothing from
                        // this region. The two tests are separate ifs, but they cannot both match,
                        // because one type string cannot equal both names.
                        if (solnorexDevices[i].capabilities.Contains("Sensor"))
                        {
                            if (solnorexDevices[i].type.Equals("Xiaomi Aqara Vibration Sensor"))
                            {
                                string childDeviceType = "TiltAngle";

                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                            // OpenWeatherMap devices get four weather children.
                            // AtmosphericPressure is requested again by the Atmospheric Pressure
                            // region when the device also reports PressureMeasurement.
                            if (solnorexDevices[i].type.Equals("OpenWeatherMap"))
                            {
                                string childDeviceType = "AtmosphericPressure";
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                childDeviceType = "WeatherConditions";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                childDeviceType = "WindDirection";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }

                                childDeviceType = "WindSpeed";
                                tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }

                        }

                        #endregion

                        #region ColorTemperature

                        // ColorTemperature and the PresenceSensor, SmokeDetector,
                        // CarbonMonoxideDetector and FanControl regions after it each request one
                        // child of the same name, with no type test.
                        if (solnorexDevices[i].capabilities.Contains("ColorTemperature"))
                        {
                            var childDeviceType = "ColorTemperature";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region ColorControl

                        if (solnorexDevices[i].capabilities.Contains("ColorControl"))
                        {
                            // The four base colour attributes are always requested, and types
                            // containing LIFX Color add colorName and setStateColor. The list is
                            // walked in insertion order, so RGB is requested first and, for LIFX,
                            // setStateColor last.
                            var childDeviceList = new List<string>();
                            childDeviceList.Add("RGB");
                            childDeviceList.Add("colorMode");
                            childDeviceList.Add("hue");
                            childDeviceList.Add("saturation");
                            if (solnorexDevices[i].type.Contains("LIFX Color"))
                            {
                                childDeviceList.Add("colorName");
                                childDeviceList.Add("setStateColor");
                            }
                            foreach (var childDevice in childDeviceList)
                            {

                                var childDeviceType = childDevice;
                                var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                                if (tmpRef2 > 0)
                                {
                                    _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                                }
                            }
                        }

                        #endregion

                        #region PresenceSensor

                        if (solnorexDevices[i].capabilities.Contains("PresenceSensor"))
                        {
                            var childDeviceType = "PresenceSensor";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region SmokeDetector

                        if (solnorexDevices[i].capabilities.Contains("SmokeDetector"))
                        {
                            var childDeviceType = "SmokeDetector";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region CarbonMonoxideDetector

                        if (solnorexDevices[i].capabilities.Contains("CarbonMonoxideDetector"))
                        {
                            var childDeviceType = "CarbonMonoxideDetector";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region FanControl

                        if (solnorexDevices[i].capabilities.Contains("FanControl"))
                        {
                            var childDeviceType = "FanControl";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }
                        }

                        #endregion

                        #region Polling

                        if (solnorexDevices[i].capabilities.Contains("Polling"))
                        {
                            var childDeviceType = "Polling";
                            var tmpRef2 = CreateNewChildDevice(tmpRef, hubDeviceKey, childDeviceType);
                            if (tmpRef2 > 0)
                            {
                                _utils.Log("Child Created: " + tmpRef2.ToString() + ' ' + hubDeviceName + ' ' + childDeviceType, LogType.Debug);
                            }

                            // Polling follows the same pattern as the ramp setup: the timer
                            // depends on the Polling key being present in solnorexDeviceMap after
                            // the child request above.
                            var pollingKey = hubDeviceKey + '_' + "Polling";
                            if (solnorexDeviceMap.ContainsKey(pollingKey))
                            {
                                var pollingRef = solnorexDeviceMap[pollingKey];
                                // Unlike _rampCollection, _pollCollection is keyed by the Polling
                                // child's device ref, and an existing ref keeps its timer across
                                // passes.
                                if (!_pollCollection.ContainsKey(pollingRef))
                                {
                                    var pollTimer = new PollTimer(_ip, "/apps/api/" + _makerId + "/devices/" + hubDeviceKey + "/poll", _makerToken);
                                    // The poll frequency is read from the Polling child's current
                                    // HomeSeer value. A value of 0 or less leaves the timer
                                    // stopped, but it is still added below. A later pass therefore
                                    // creates no second timer for that ref, even after the value
                                    // changes.
                                    var frequency = _hs.DeviceValue(pollingRef);

                                    if (frequency > 0)
                                        pollTimer.Start(frequency, _utils);
                                    _pollCollection.Add(pollingRef, pollTimer);
                                }
                            }
                        }

                        #endregion
                    }
                }

                // The map is saved once every device has been processed, or by the catch below
                // when an exception ends the pass early, so devices created before the failure
                // are kept.
                var solnorexUtils = new SolnorexUtils(_hs);
                solnorexUtils.Save(solnorexDeviceMap);
            }
            catch (Exception ex)
            {
                // Only ex.Message is written, to the console and to the debug log; progress and
                // info stand in for the missing stack trace. Nothing is rethrown, so the caller
                // sees a normal return after a failed pass.
                Console.WriteLine("CheckAndCreateDevices Progress " + progress + ", Error: " + ex.Message);
                _utils.Log("CheckAndCreateDevices Progress " + progress + ", Info: " + info + ", Error: " + ex.Message, LogType.Debug);
                // This save runs inside the catch, so an exception thrown by it leaves the method.
                new SolnorexUtils(_hs).Save(solnorexDeviceMap);
            }
        }

        /// <summary>
        /// Deletes devices whose hub id no longer appears in a fresh device list read from _ip and
        /// _path. It always fetches from the hub and never uses the simulated list. Each map key is
        /// split on '_': the first part is compared with the fetched ids, and the second part
        /// decides the exemptions. Errors are logged and swallowed, and in that case the map is not
        /// saved.
        /// </summary>
        public void CheckAndRemoveDevices()
        {
            try
            {
                var solnorexConnector = new SolnorexConnector(_utilsParm);
                SolnorexDevice[] solnorexDevices = solnorexConnector.GetDevicesAsync(_ip, _path).GetAwaiter().GetResult();
                // Only the ids are kept. List.Contains below scans this list once for each map key
                // it checks.
                var solnorexDeviceIdList = new List<string>();
                foreach (var solnorexDevice in solnorexDevices)
                {
                    solnorexDeviceIdList.Add(solnorexDevice.id);
                }
                var keylist = new List<string>();
                if (solnorexDeviceMap.Keys.Count > 0)
                {
                    foreach (var key in solnorexDeviceMap.Keys)
                    {
                        // Split('_')[0] is taken as the device id and [1] as the attribute; for a
                        // key such as 42_Switch these are 42 and Switch. A key with no '_' gives a
                        // one-element array, so [1] throws IndexOutOfRangeException and the call
                        // ends in the catch with nothing deleted.
                        var solnorexDeviceId = key.Split('_')[0];
                        var attribute = key.Split('_')[1];

                        // Keys whose attribute is hub or mode are never removed. The Watchdog key
                        // is kept whatever its prefix, so the hub watchdog built from the serial
                        // number survives even when the serial is not among the fetched ids.
                        if ( attribute != "hub" && attribute != "mode")
                        {
                            // For example, with fetched ids 10 and 11, key 12_Switch is queued for
                            // removal, while 10_Switch and 12_hub are kept.
                            if (!solnorexDeviceIdList.Contains(solnorexDeviceId) && attribute != "Watchdog")
                            {
                                Console.WriteLine("Key Not Found Removing: " + key);
                                keylist.Add(key);     
                            }
                        }
                    }
                }
                // Deletions are collected first and applied afterwards. Removing entries from
                // solnorexDeviceMap while enumerating its Keys would throw
                // InvalidOperationException.
                if (keylist.Count > 0)
                {
                    foreach (var key in keylist)
                    {
                        // Each key came from the map during the scan, so the indexer finds it. The
                        // HomeSeer device is deleted first and the map entry second, so a throw
                        // from DeleteDevice leaves that entry in the map.
                        var devRef = solnorexDeviceMap[key];

                        _hs.DeleteDevice(devRef);
                        solnorexDeviceMap.Remove(key);
                    }
                }
                // The map is saved only on this success path. The catch below does not save, so
                // map changes made before a failure are not persisted by this call.
                var solnorexUtils = new SolnorexUtils(_hs);
                solnorexUtils.Save(solnorexDeviceMap);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets a normal return and no sign that
                // removal stopped partway.
                Console.WriteLine("SolnorexStart Progress , Error: " + ex.Message);
                _utils.Log("CheckAndRemoveDevices Progress , Error: " + ex.Message, LogType.Debug);
            }
        }

        /// <summary>
        /// Creates a root device for each entry fetched from the _modes path, keyed by its id and
        /// labelled with its name rather than a label. It passes true as the third argument, unlike
        /// the device roots. There is no try/catch, so a fetch or creation error propagates to the
        /// caller, and this method does not save solnorexDeviceMap.
        /// </summary>
        public void CheckAndCreateModes()
        {
            var solnorexConnector = new SolnorexConnector(_utilsParm);
            // Mode entries are read with the same SolnorexDevice model as devices, but only id and
            // name are used. capabilities is never checked, so every entry gets a root.
            SolnorexDevice[] solnorexDevices = solnorexConnector.GetDevicesAsync(_ip, _modes).GetAwaiter().GetResult();

            foreach (var solnorexDevice in solnorexDevices)
            {
                var hubDeviceName = solnorexDevice.name;
                var hubDeviceKey = solnorexDevice.id;
                var tmpRef = CreateNewRootDevice(hubDeviceKey, hubDeviceName, true, false);
                // As with device roots, only a positive ref is logged as created.
                if (tmpRef > 0)
                {
                    _utils.Log("Parent Created: " + tmpRef.ToString() + ' ' + hubDeviceName, LogType.Debug);
                }
            }
        }
    }
}

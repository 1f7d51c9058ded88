/*
 * Turns controller control requests into hub REST calls and also serves the plugin's trigger and
 * action entry points. SetIOMulti finds each control's hub device and type through
 * solnorexDeviceMap and builds a path from _makerId, the hub device id and _makerToken. It sends
 * that path through SolnorexConnector, then writes the result back to controller devices, either
 * from the hub's mode-list reply or from the control value. Some device types only change local
 * state instead: ramp timers in _rampCollection, poll timers in _pollCollection, or
 * controller-only values. The trigger members read _triggers and store one drop-down value per
 * trigger in a serialized HsTrigger, keyed by "SomeValue_" plus the trigger UID. HandleAction
 * reads house and unit codes from a serialized HsAction and passes them to _utils.SendCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using HomeSeerAPI;
using HSPI_Solnorex.HomeSeerClasses;
using HSPI_Solnorex.Solnorex.Classes;
using CAPIControl = HomeSeerAPI.CAPI.CAPIControl;
using strTrigActInfo = HomeSeerAPI.IPlugInAPI.strTrigActInfo;

namespace HSPI_Solnorex  
{  
     public partial class Plugin  
    {  
        /// <summary>
        /// Turns controller control requests into hub REST calls. Before initialization finishes,
        /// requests are only queued in _commandList to be handled later. After that, each control's
        /// Ref is looked up in solnorexDeviceMap, whose keys have the form
        /// "&lt;hubDeviceId&gt;_&lt;deviceType&gt;", and the device type picks the endpoint.
        /// </summary>
        public void SetIOMulti(List<CAPIControl> colSend)  
        {  
            if (!_initComplete)
            {
                //During HSPI.Initialize, the below will be after, not Hub Device was available for processing, and CAPI was setup
                foreach (var j in colSend) _commandList.Add(j); 
            } else {
                // Each control is handled on its own; an unmapped ref or a speachVolume control
                // ends only its own iteration with continue, so later controls in the same batch
                // are still processed.
                foreach (var cc in colSend)
                {
                    // The text used by the say, track, speak and playAnnouncement branches comes
                    // from the control's own string when that is non-empty, otherwise from the
                    // device's current string in the controller.
                    string currentHSDeviceValue;
                    if (cc.ControlString != null && !cc.ControlString.Equals(""))
                    {
                        currentHSDeviceValue = cc.ControlString;
                    }
                    else
                    {
                        currentHSDeviceValue = _hs.DeviceString(cc.Ref);
                    }
                    Console.WriteLine("SetIOMulti triggered, checking CAPI '" + cc.Label + "' on device " + cc.Ref.ToString() + " controlValue " + cc.ControlValue.ToString() + " " + currentHSDeviceValue);
                    _utils.Log("SetIOMulti triggered, checking CAPI '" + cc.Label + "' on device " + cc.Ref.ToString() + " controlValue " + cc.ControlValue.ToString() + " " + currentHSDeviceValue, LogType.Debug);
                    // The map goes from key to controller ref, so the key is found by scanning the
                    // values; a null key means the ref is not a mapped hub device.
                    var valueKey = solnorexDeviceMap.FirstOrDefault(x => x.Value == cc.Ref).Key;
                    if (valueKey == null)
                    {
                        Console.WriteLine("SetIOMulti Device is not in solnorexDeviceMap");
                        continue;
                    }
                    // Only the first two underscore parts are used, so a mode key such as
                    // "3_mode_Away" yields hubDevId "3", which the mode branch uses as the mode
                    // id, and devType "mode".
                    var hubDevId = valueKey.Split('_')[0];
                    var devType = valueKey.Split('_')[1];
                    // req stays empty when a branch decides nothing should be sent, and the send
                    // block at the end is then skipped. refreshOnComplete marks step commands
                    // whose control value is a code rather than a new device value.
                    var req = "";
                    bool refreshOnComplete = false;
                    //Handle the exception devices where hardware label does not match capi label
                    if (devType.Equals("speachVolume"))
                    {
                        // Speech volume is stored only in the controller, with no hub call; the
                        // speak and play branches read it later as the speaking volume.
                        _hs.SetDeviceValueByRef(cc.Ref, cc.ControlValue, false);
                        continue;
                    }
                    if (devType.Equals("Switch"))
                    {
                        // The control label, lowercased, is itself the hub command, so a label
                        // "On" becomes the path segment "on".
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + cc.Label.ToLower() + "?" + _makerToken;
                    }
                    else if (devType.Equals("SwitchLevel"))
                    {
                        // Ramping applies only when this hub device also has a RampRate device
                        // mapped and a RampTimer registered under the same key; otherwise the
                        // level is set directly.
                        string rampKey = hubDevId + "_RampRate";
                        if (solnorexDeviceMap.ContainsKey(rampKey) && _rampCollection.ContainsKey(rampKey))
                        {
                            RampTimer rt = _rampCollection[rampKey];
                            int rampRate;
                            int rampRateHSRef = solnorexDeviceMap[rampKey];
                            // The ramp rate comes from the RampRate device's current value in the
                            // controller, not from this control.
                            rampRate = _hs.DeviceValue(rampRateHSRef);
                            // Rate 0 sets the level directly. Rates 1 to 59 are handed to the hub
                            // as a second setLevel argument, so level 50 at rate 10 gives
                            // "setLevel/50,10". Rates of 60 or more are ramped locally by the
                            // RampTimer instead.
                            if (rampRate > 0)
                            {
                                if (rampRate < 60)
                                {
                                    // Any local ramp is stopped before the hub is asked to ramp,
                                    // so the two do not both drive the level.
                                    rt.Stop();
                                    string rampRateCommand = "," + rampRate;
                                    req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setLevel/" + cc.ControlValue + rampRateCommand + "?" + _makerToken;
                                }
                                else
                                {
                                    // No req is built here, so neither a hub call nor the device
                                    // update at the end happens for this control. The timer gets
                                    // the device's current level, the target level and the rate.
                                    rt.Start(_hs.DeviceValue(cc.Ref), Convert.ToInt32(cc.ControlValue), rampRate, _utils);
                                }
                            }
                            else
                            {
                                rt.Stop();
                                req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setLevel/" + cc.ControlValue + "?" + _makerToken;
                            }
                        }
                        else
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setLevel/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("hue"))
                    {
                        // These three branches place the control value in the path with default
                        // number formatting, unlike the setpoint branches below, which use the
                        // invariant culture.
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setHue/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("saturation"))
                    {
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSaturation/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("ColorTemperature"))
                    {
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setColorTemperature/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("setStateColor"))
                    {
                        // Value 0 asks the hub for a random color instead of a list entry.
                        if (cc.ControlValue == 0)
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setState/[color:random]?" +_makerToken;
                        else
                        {
                            // Value v selects colorList[v - 1], so control value 1 picks the first
                            // entry of the list.
                            int index = (int)cc.ControlValue - 1;
                            string color;
                            color = colorList[index];
                            // Spaces become underscores because the color name goes straight into
                            // the path, so a two-word name "Light Blue" is sent as "Light_Blue".
                            string requestColor = color.Replace(" ", "_");
                            _utils.Log("setState for Color: " + cc.Label + " Color: " + requestColor, LogType.Debug);
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setState/[color:" + requestColor + "]?" + _makerToken;
                        }
                    }
                    else if (devType.Equals("RGB"))
                    {
                        // The control string is read as a hex color whose last six characters are
                        // RRGGBB; RgbToHsb turns it into the JSON object carried in the setColor
                        // path.
                        string hsbColor = RgbToHsb(cc.ControlString);
                        _utils.Log("setState for Color: " + cc.ControlString + " Color: " + hsbColor, LogType.Debug);
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setColor/" + hsbColor +  "?" + _makerToken;
                    }
                    else if (devType.Equals("mode"))
                    {
                        // Modes use the hub's modes endpoint rather than a device endpoint. Its
                        // reply is the mode list that the send block parses to update every mapped
                        // mode device.
                        req = "/apps/api/" + _makerId + "/modes/" + hubDevId + "?" + _makerToken;
                    }
                    else if (devType.Equals("PresenceSensor"))
                    {
                        // As for switches, the lowercased label is the hub command.
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + cc.Label.ToLower() + "?" + _makerToken;
                    }
                    else if (devType.Equals("FanControl"))
                    {
                        // Fan speeds are fixed control values: 110 low, 120 medium, 130
                        // medium-high, 140 high, 0 off and 255 on. Any other value leaves req
                        // empty, so nothing is sent.
                        if (cc.ControlValue == 110)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/low?" + _makerToken;
                        }
                        if (cc.ControlValue == 120)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/medium?" + _makerToken;
                        }
                        if (cc.ControlValue == 130)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/medium-high?" + _makerToken;
                        }
                        if (cc.ControlValue == 140)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/high?" + _makerToken;
                        }
                        if (cc.ControlValue == 0)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/off?" + _makerToken;
                        }
                        if (cc.ControlValue == 255)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setSpeed/on?" + _makerToken;
                        }
                    }
                    else if (devType.Equals("CoolingSetpoint"))
                    {
                        // The invariant culture keeps a decimal point in the path, so 72.5 is sent
                        // as "72.5" even where the current culture would write "72,5".
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setCoolingSetpoint/" + cc.ControlValue.ToString(CultureInfo.InvariantCulture) + "?" + _makerToken;
                    }
                    else if (devType.Equals("HeatingSetpoint"))
                    {
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setHeatingSetpoint/" + cc.ControlValue.ToString(CultureInfo.InvariantCulture) + "?" + _makerToken;
                    }
                    else if (devType.Equals("ThermostatFanMode"))
                    {
                        // The label is the fan mode name sent to the hub as it stands.
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setThermostatFanMode/" + cc.Label + "?" + _makerToken;
                    }

                    else if (devType.Equals("SecurityKeypad"))
                    {
                        string command;
                        // Value 4 arms away, 2 arms night and 3 arms home; every other value, 0
                        // included, disarms.
                        if (cc.ControlValue == 4)
                            command = "armAway";
                        else if (cc.ControlValue == 2)
                            command = "armNight";
                        else if (cc.ControlValue == 3)
                            command = "armHome";
                        else
                            command = "disarm";
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + command + "?" + _makerToken;
                    }
                    else if (devType.Equals("Alarm"))
                    {
                        string command;
                        // Value 100 strobes and 200 sounds the siren; every other value turns the
                        // alarm off.
                        if (cc.ControlValue == 100)
                            command = "strobe";
                        else if (cc.ControlValue == 200)
                            command = "siren";
                        else
                        {
                            command = "off";
                        }
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + command + "?" + _makerToken;
                    }
                    else if (devType.Equals("ThermostatMode"))
                    {
                        string command;
                        // The label "eheat" is sent as the hub mode "emergency heat"; every other
                        // label is sent as it stands.
                        if (cc.Label == "eheat") command = "emergency heat"; else command = cc.Label;
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setThermostatMode/" + command + "?" + _makerToken;
                    }
                    else if (devType.Equals("SensitivityLevel"))
                    {
                        // High is the default, so any label other than "Low" or "Medium" sets high
                        // sensitivity.
                        string command = "SetSensitivityLevelToHigh";
                        if (cc.Label == "Low")
                            command = "SetSensitivityLevelToLow";
                        else if (cc.Label == "Medium")
                            command = "SetSensitivityLevelToMedium";
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + command + "?" + _makerToken;
                    }
                    else if (devType.Equals("say"))
                    {
                        // The text is percent-escaped because it becomes a single path segment; a
                        // space is sent as %20.
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/speak/" + Uri.EscapeDataString(currentHSDeviceValue)  + "?" + _makerToken;
                    }
                    else if (devType.Equals("track"))
                    {
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/playTrack/" + Uri.EscapeDataString(currentHSDeviceValue) + "?" + _makerToken;
                    }
                    else if (devType.Equals("speak"))
                    {
                        //setVolumeSpeakAndRestore(volume, text, restoreVolume)
                        string volkey = hubDevId + "_volume";
                        // The volume to restore after speaking is read from this hub device's
                        // volume device, or is 50 when none is mapped; a failed TryGetValue is
                        // reset to the -1 sentinel.
                        int volDeviceID = -1;
                        int restorevolume = 50;
                        if (!solnorexDeviceMap.TryGetValue(volkey, out volDeviceID)) volDeviceID = -1;
                        if (volDeviceID != -1)
                        {
                            restorevolume = _hs.DeviceValue(volDeviceID);
                        }
                        // The speaking volume comes from the controller-only speachVolume device,
                        // also 50 by default. With volume 30, speech volume 70 and text "Hi", the
                        // path becomes "setVolumeSpeakAndRestore/70,Hi,30".
                        string speechVolumeKey = hubDevId + "_speachVolume";
                        int speechVolumeDeviceID = -1;
                        int speechVolume = 50;
                        if (!solnorexDeviceMap.TryGetValue(speechVolumeKey, out speechVolumeDeviceID)) speechVolumeDeviceID = -1;
                        if (speechVolumeDeviceID != -1)
                        {
                            speechVolume = _hs.DeviceValue(speechVolumeDeviceID);
                        }
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setVolumeSpeakAndRestore/" + speechVolume + "," + Uri.EscapeDataString(currentHSDeviceValue) + "," + restorevolume + "?" + _makerToken;
                    }
                    else if (devType.Equals("playAnnouncement"))
                    {
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/playAnnouncement/" + Uri.EscapeDataString(currentHSDeviceValue) + "?" + _makerToken;
                    }
                    else if (devType.Equals("play"))
                    {
                        // Only values that index into playList send anything. The chosen entry
                        // names the hub command, followed by the speech volume and the restore
                        // volume, read with the same fallback of 50 as the speak branch.
                        if (cc.ControlValue >= 0 && cc.ControlValue < playList.Length)
                        {
                            string volkey = hubDevId + "_volume";
                            int volDeviceID = -1;
                            int restorevolume = 50;
                            if (!solnorexDeviceMap.TryGetValue(volkey, out volDeviceID)) volDeviceID = -1;
                            if (volDeviceID != -1)
                            {
                                restorevolume = _hs.DeviceValue(volDeviceID);
                            }
                            string speechVolumeKey = hubDevId + "_speachVolume";
                            int speechVolumeDeviceID = -1;
                            int speechVolume = 50;
                            if (!solnorexDeviceMap.TryGetValue(speechVolumeKey, out speechVolumeDeviceID)) speechVolumeDeviceID = -1;
                            if (speechVolumeDeviceID != -1)
                            {
                                speechVolume = _hs.DeviceValue(speechVolumeDeviceID);
                            }
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/" + playList[(int)cc.ControlValue] + "/" + speechVolume.ToString() + "," + restorevolume.ToString() + "?" + _makerToken;
                        }
                    }
                    else if (devType.Equals("mute"))
                    {
                        // Value 0 mutes; every other value unmutes.
                        if (cc.ControlValue == 0) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/mute?" + _makerToken;
                        else req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/unmute?" + _makerToken;
                    }
                    else if (devType.Equals("status"))
                    {
                        // Value 0 stops and 128 pauses; every other value plays.
                        if (cc.ControlValue == 0) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/stop?" + _makerToken;
                        else if (cc.ControlValue == 128) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/pause?" + _makerToken;
                        else req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/play?" + _makerToken;
                    }
                    else if (devType.Equals("volume"))
                    {
                        // -100 and -200 are step codes, not levels, so refreshOnComplete keeps
                        // these negative codes from being written as the device value. Every other
                        // value is sent as the absolute volume.
                        if (cc.ControlValue == -100)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/volumeDown?" + _makerToken;
                            refreshOnComplete = true;
                        }
                        else if (cc.ControlValue == -200)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/volumeUp?" + _makerToken;
                            refreshOnComplete = true;
                        }
                        else
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setVolume/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("tvChannel"))
                    {
                        // Only the two step codes build a request; any other value is only
                        // reported on the console.
                        if (cc.ControlValue == -100)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/channelDown?" + _makerToken;
                            refreshOnComplete = true;
                        }
                        else if (cc.ControlValue == -200)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/channelUp?" + _makerToken;
                            refreshOnComplete = true;
                        }
                        else
                        {
                            Console.WriteLine("TV Channel Command: " + cc.ControlValue + " is not recognized");
                        }
                    }
                    else if (devType.Equals("tvPower"))
                    {
                        // Only 0 (off) and 255 (on) build a request.
                        if (cc.ControlValue == 0)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/off?" + _makerToken;
                        }
                        else if (cc.ControlValue == 255)
                        {
                            req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/on?" + _makerToken;
                        }
                        else
                        {
                            Console.WriteLine("TV Power Command: " + cc.ControlValue + " is not recognized");
                        }
                    }
                    else if (devType.Equals("Valve"))
                    {
                        // Value 0 closes the valve; every other value opens it.
                        if (cc.ControlValue == 0) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/close?" + _makerToken;
                        else req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/open?" + _makerToken;
                    }
                    else if (devType.Equals("IrrigationMode"))
                    {
                        // Values other than 0, 100 and 200 leave req empty.
                        if (cc.ControlValue == 0) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/resumeSchedule?" + _makerToken;
                        else if (cc.ControlValue == 100) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/cancelSchedule?" + _makerToken;
                        else if (cc.ControlValue == 200) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/delaySchedule?" + _makerToken;
                    }
                    else if (devType.Equals("IrrigationSchedule"))
                    {
                        // -2 waters on even days, -3 on odd days and 0 to 999 every so many days.
                        // -1 ("auto") sends nothing.
                        if (cc.ControlValue == -2) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/waterOnEvenDays?" + _makerToken;
                        else if (cc.ControlValue == -3) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/waterOnOddDays?" + _makerToken;
                        else if (cc.ControlValue != -1) req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/waterEveryXDays/" + cc.ControlValue + "?" + _makerToken;
                    }
                    else if (devType.Equals("trackDescription"))
                    {
                        // Any control on this device advances to the next track, whatever its
                        // value.
                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/nextTrack?" + _makerToken;
                    }
                    else
                    {
                        // Types with no branch above end up here, and the two labels below act
                        // directly instead of building req. A reboot is only issued when the
                        // control's hub device id equals this hub's serial number.
                        if (cc.Label == "Reboot")
                        {
                            if(hubDevId == _serialNumber)
                            {
                                SolnorexConnector hubCon = new SolnorexConnector(_utilsParm);
                                hubCon.HubReboot(_ip).GetAwaiter();
                                Console.WriteLine("Rebooting Hub: " + _friendlyName);
                                _utils.Log("Rebooting Hub: " + _friendlyName, LogType.Debug);
                            }
                            
                        }
                        if (cc.Label == "Watchdog")
                        {
                            Console.WriteLine("Syncing with Hub: " + _friendlyName);
                            _utils.Log("Syncing with Hub: " + _friendlyName, LogType.Debug);
                            // A Watchdog control runs a full sync through SolnorexIo, called
                            // before the next control in the batch is handled.
                            SolnorexIo();
                        }
                    }
                    // RampRate and Polling have no branch in the chain above, so they pass through
                    // the final else first, where only their labels are checked.
                    if (devType.Equals("RampRate"))
                    {
                        var rampRateKey = hubDevId + "_RampRate";
                        if (solnorexDeviceMap.ContainsKey(rampRateKey))
                        {
                            if (_rampCollection.ContainsKey(rampRateKey))
                            {
                                RampTimer rt = _rampCollection[rampRateKey];
                                bool timerRunning = rt.Active;
                                // Rates below 60 are handled by the hub, so any local ramp is
                                // stopped; a local ramp goes on at a new rate of 60 or more.
                                if (cc.ControlValue < 60)
                                    rt.Stop();
                                else
                                    rt.Rate = Convert.ToInt32(cc.ControlValue);
                                // If a ramp was in progress when the rate changed to below 60, its
                                // target level is re-sent to the hub, with the new rate as the
                                // duration when that rate is above 0.
                                if (timerRunning && cc.ControlValue < 60)
                                {
                                    // A local ramp heading to 80 that gets a new rate of 20 sends
                                    // "setLevel/80,20"; a new rate of 0 sends "setLevel/80".
                                    int targetLevel = rt.TargetLevel;
                                    if (cc.ControlValue > 0)
                                    {
                                        int rampRate = Convert.ToInt32(cc.ControlValue);
                                        string rampRateCommand = "," + rampRate;
                                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setLevel/" + targetLevel + rampRateCommand + "?" + _makerToken;
                                    }
                                    else
                                    {
                                        req = "/apps/api/" + _makerId + "/devices/" + hubDevId + "/setLevel/" + targetLevel + "?" + _makerToken;
                                    }
                                }
                            }
                        }
                        // The controller device keeps the rate, which the SwitchLevel branch reads
                        // on the next level change.
                        _hs.SetDeviceValueByRef(cc.Ref, cc.ControlValue, true);
                    }
                    else if (devType.Equals("Polling"))
                    {
                        // Poll timers are keyed by controller ref, not by hub key. A positive
                        // value starts polling with that value, and 0 or less stops it; the value
                        // is stored whether or not a timer exists.
                        if (_pollCollection.ContainsKey(cc.Ref))
                        {
                            PollTimer pt = _pollCollection[cc.Ref];
                            if (cc.ControlValue > 0)
                                pt.Start(Convert.ToInt32(cc.ControlValue), _utils);
                            else
                                pt.Stop();
                        }
                        _hs.SetDeviceValueByRef(cc.Ref, cc.ControlValue, true);
                    }
                    // Every branch that built a request ends here. The console shows the hub IP
                    // with the token masked, while the log masks both.
                    if (!string.IsNullOrEmpty(req)) //If we have a request to send
                    {
                        Console.WriteLine("Label: " + cc.Label);
                        Console.WriteLine("Control Value: " + cc.ControlValue);
                        Console.WriteLine("Key: " + valueKey);
                        Console.WriteLine("Hub Dev ID: " + hubDevId);
                        Console.WriteLine("Device Type: " + devType);
                        Console.WriteLine("http://" + _ip + req.Replace(_makerToken, "###Token###"));
                        _utils.Log("http://###IP###" + req.Replace(_makerToken, "###Token###"), LogType.Debug);
                        SolnorexConnector hcon = new SolnorexConnector(_utilsParm);
                        // The call blocks until the hub answers, so the requests of one batch are
                        // sent one after another.
                        var returned = hcon.SetDeviceStateAsync(_ip,req).GetAwaiter().GetResult();
                        // A reply beginning with [{"active": is the hub's mode list, which a mode
                        // change returns. Each mode then spans three colon-separated segments: the
                        // first carries true or false, and the next two supply the id and name
                        // used to build the "<id>_mode_<name>" key. Only mode devices already in
                        // solnorexDeviceMap are written, and only when their value differs.
                        if (returned != null && returned.Length > 10 && returned.Substring(0, 11) == "[{\"active\":")
                        {
                            
                            // A reply part "active":true,"id":3,"name":"Away"} splits into
                            // 'true,"id"', then '3,"name"', then '"Away"},{"active"'. Its first
                            // segment gives value 255, and its id and name give key "3_mode_Away".
                            string[] postcallParse = returned.Split(':');
                            for (int i = 1; i < postcallParse.Length; i += 3)
                            {
                                int hsValue;
                                // Any segment containing "true" marks that mode active (255);
                                // others mark it inactive (0).
                                if (postcallParse[i].Contains("true")) hsValue = 255; else hsValue = 0;
                                string[] nameParts = postcallParse[i + 2].Split('\"');
                                string[] idParts = postcallParse[i + 1].Split(',');
                                string modeKey = idParts[0] + "_mode_" + nameParts[1];
                                if (solnorexDeviceMap.ContainsKey(modeKey))
                                {
                                    int hsDev = solnorexDeviceMap[modeKey];
                                    // Writing only on a difference leaves modes whose value
                                    // already matches untouched.
                                    if (_hs.DeviceValue(hsDev) != hsValue)
                                        _hs.SetDeviceValueByRef(hsDev, hsValue, true);
                                }
                            }
                        }
                        else
                        {
                            // Any other reply is not a mode list, so the control value is taken as
                            // the device's new value, except for step commands, where that value
                            // is a code such as -100.
                            if (!refreshOnComplete)
                            {
                                _hs.SetDeviceValueByRef(cc.Ref, cc.ControlValue, true);
                                _utils.Log("SetIoMulti no update from Solnorex for HS device " + cc.Ref.ToString() + " set to control of " + cc.ControlValue.ToString(), LogType.Debug);
                            }
                        }
                    }
                }
            }
        }
        
        //Convert Color from RGB to HSB
        private string RgbToHsb(string sRGB)
        {
            // This factor is 1/255, scaling a 0 to 255 channel to 0 to 1.
            const double factRGB = 0.0039215686;
            const double maxBrightness = 100;
            int lRGB;
            int iR;
            int iG;
            int iB;
            var dR = 0.0;
            var dG = 0.0;
            var dB = 0.0;
            var dMax = 0.0;
            double dMin;

            lRGB = sRGB.Length;
            // Only the last six characters are read as hex pairs, so a leading "#" is ignored.
            // Strings shorter than six characters are treated as black, and a pair that is not hex
            // makes Convert.ToInt32 throw a FormatException.
            if (lRGB >= 6)
            {
                iR = Convert.ToInt32(sRGB.Substring((lRGB - 6), 2), 16);
                iG = Convert.ToInt32(sRGB.Substring((lRGB - 4), 2), 16);
                iB = Convert.ToInt32(sRGB.Substring((lRGB - 2), 2), 16);
            }
            else
            {
                iR = 0;
                iG = 0;
                iB = 0;
            }
            dR = Convert.ToDouble(iR) * factRGB;
            dG = Convert.ToDouble(iG) * factRGB;
            dB = Convert.ToDouble(iB) * factRGB;

            // The largest and smallest channels give the brightness (the largest) and the spread
            // between them that saturation and hue are built from.
            if (dR >= dG)
                dMax = dR;
            else
                dMax = dG;

            if (dB > dMax)
                dMax = dB;
            if (dR <= dG)
                dMin = dR;
            else
                dMin = dG;
            if (dB < dMin)
                dMin = dB;

            var dDelta = dMax - dMin;

            double dHue = 0;

            double dBrightness = dMax;
            double dSaturation;

            // Black gives saturation 0 instead of dividing by a zero brightness.
            if (dBrightness == 0)
                dSaturation = 0;
            else
                dSaturation = (dDelta / dBrightness) * maxBrightness;

            dBrightness = dBrightness * maxBrightness;

            // A gray (delta 0) has no hue and keeps 0. For FF8000, red is largest and hue is
            // (0.502 - 0) / 1 = 0.502, times 60 gives 30.1 degrees. The result is
            // {"hue":30,"saturation":100,"level":100}.
            if (dDelta != 0)
            {
                if (dR == dMax)
                {
                    dHue = (dG - dB) / dDelta;
                    // Adding 6 moves a negative sector value, which occurs when blue exceeds green
                    // with red largest, into the range 0 to 6.
                    if (dG < dB)
                        dHue = dHue + 6;
                }
                else if (dG == dMax)
                    dHue = (dB - dR) / dDelta + 2;
                else
                    dHue = (dR - dG) / dDelta + 4;

                dHue = dHue / 6 * 360;
            }
            // Hue is in degrees (0 to 360) while saturation and level are 0 to 100. Math.Round
            // uses its default round-half-to-even, so 12.5 becomes 12.
            return "{\"hue\":" + Math.Round(dHue) +
                ",\"saturation\":" + Math.Round(dSaturation) +
                ",\"level\":" + Math.Round(dBrightness) +
                "}";
        }

        
        /// <summary>
        /// Reports whether any trigger types are registered in _triggers.
        /// </summary>
        public bool HasTriggers()  
        {  
            return (_triggers.Count > 0);
        }  
        
          
        /// <summary>
        /// Every trigger number is reported as usable as a condition.
        /// </summary>
        public bool HasConditions(int triggerNumber)  
        {
            return true;
        }
        
        public int TriggerCount()  
        {  
            return _triggers.Count();
        }
        
        /// <summary>
        /// Returns the entry count of the trigger's HsTrigger; an out-of-range number or a null
        /// item yields 0.
        /// </summary>
        public int SubTriggerCount(int triggerNumber)  //How Many Substriggers
        {
            if (IsValidTrigger(triggerNumber))
            {
                HsTrigger trigger = (HsTrigger)_triggers.GetItem(triggerNumber);
                if (trigger != null)
                {
                    return trigger.Count();
                }
            }
            return default(int);
        }
        
        /// <summary>
        /// The name is the plugin name plus the trigger's key, looked up by the zero-based index
        /// triggerNumber - 1; an invalid number gives an empty string.
        /// </summary>
        public string TriggerName(int triggerNumber)  
        {  
            if (!IsValidTrigger(triggerNumber)) return string.Empty;
            return Utils.PluginName + " : " + _triggers.Keys(triggerNumber - 1);
        }
        
        /// <summary>
        /// Same pattern one level down: the subtrigger key is taken from the trigger's own
        /// HsTrigger at index subtriggerNumber - 1.
        /// </summary>
        public string SubTriggerName(int triggerNumber, int subtriggerNumber)  
        {
            if (!IsValidSubTrigger(triggerNumber, subtriggerNumber)) return string.Empty;
            var trigger = (HsTrigger) _triggers.GetItem(triggerNumber);
            return Utils.PluginName + " : " + trigger.Keys(subtriggerNumber - 1);
        }
        
         
        /// <summary>
        /// Valid numbers run from 1 to the trigger count inclusive, so with no triggers every
        /// number is invalid.
        /// </summary>
        private bool IsValidTrigger(int triggerNumber)  
        {  
            if (triggerNumber < 1 || triggerNumber > _triggers.Count())  
            {  
                return false;
            }  
            return true;  
        }  
        
        /// <summary>
        /// Repeats the trigger range check, then requires a non-null trigger and a subtrigger
        /// number from 1 to that trigger's own count.
        /// </summary>
        public bool IsValidSubTrigger(int triggerNumber, int subtriggerNumber)  
        {  
            HsTrigger trigger = null;  
            if (triggerNumber < 1 || triggerNumber > _triggers.Count()) return false;  
            trigger = (HsTrigger)_triggers.GetItem(triggerNumber);  
            if (trigger == null) return false;  
            if (subtriggerNumber < 1 || subtriggerNumber > trigger.Count()) return false;  
            return true;  
        }  
        
        /// <summary>
        /// The controller callback is called first; the event lookup afterwards only feeds the
        /// console message. Any exception from either step is logged instead of reaching the
        /// caller.
        /// </summary>
        public void TriggerFire(strTrigActInfo trigInfo)  
        {  
            try  
            {  
                _utils.Callback.TriggerFire(Utils.PluginName, trigInfo);
                strEventData evt = _utils.Events().SingleOrDefault(x => x.Event_Ref == trigInfo.evRef );
                Console.WriteLine("TriggerFire: Fired on event with ref = " + trigInfo.evRef + "  (name: " + evt.Event_Name + ")");
            }  
            catch (Exception ex)  
            {  
                _utils.Log("Error while running trigger: " + ex.Message, LogType.Error);  
            }  
        }  
        
        /// <summary>
        /// Always reports the trigger condition as not met.
        /// </summary>
        public bool TriggerTrue(strTrigActInfo trigInfo)  
        {  
            return false;  
        }  
        
        /// <summary>
        /// A trigger counts as configured when its stored data deserializes to an HsTrigger holding
        /// a "SomeValue_&lt;uid&gt;" entry that is neither empty nor "-1", the placeholder item of
        /// TriggerBuildUI's drop-down. No stored data means not configured.
        /// </summary>
        public bool TriggerConfigured(strTrigActInfo trigInfo)
        {  
            string uid = trigInfo.UID.ToString();  
            object o = null;
            if (trigInfo.DataIn != null)
            {
                o = new object();
                _utils.DeSerializeObject(ref trigInfo.DataIn, ref o);  
            }
            if (o == null)
                return false;
            HsTrigger t = (HsTrigger)o;  
            var fldKey = t.GetAllKeys().FirstOrDefault(x => x.Contains("SomeValue_" + uid));  
            if (fldKey != null && !string.IsNullOrEmpty((string)t[fldKey]) && (string)t[fldKey] != "-1")  
                return true;  
            return false;  
        }  
        
        /// <summary>
        /// The drop-down id is "SomeValue_" + uid + uniqueString. TriggerProcessPostUI,
        /// TriggerConfigured and TriggerFormatUI find it by matching Contains on "SomeValue_" +
        /// uid, so the uniqueString suffix does not stop them.
        /// </summary>
        public string TriggerBuildUI(string uniqueString, strTrigActInfo trigInfo)  
        {  
            string uid = trigInfo.UID.ToString(); // unique identifier for this control set  
            StringBuilder stb = new StringBuilder();  
            int selVal = -1;
            var ddlVal = new Scheduler.clsJQuery.jqDropList("SomeValue_" + uid + uniqueString, Pagename, true)  
            {  
                autoPostBack = true  
            };  
            ddlVal.AddItem("--Please Select--", "-1", false);  
            // Saved data preselects the stored value; without saved data an empty HsTrigger leaves
            // only the placeholder selected.
            HsTrigger myTrig = null;  
            object o = new object();  
            if (trigInfo.DataIn != null)  
            {  
                _utils.DeSerializeObject(ref trigInfo.DataIn, ref o);
                if (o != null)  
                {  
                    myTrig = (HsTrigger)o;  
                }  
            }  
            else  
            {  
                myTrig = new HsTrigger();  
            }  
            // SingleOrDefault throws if more than one key matches. The stored string is parsed to
            // an int to mark the selected item, so "-1" selects nothing among the numbers.
            var fldKey = myTrig.GetAllKeys().SingleOrDefault(x => x.Contains("SomeValue_" + uid));
            if (!string.IsNullOrEmpty(fldKey))  
            {  
                selVal = int.Parse((string)myTrig[fldKey]);
            }  
            // Offers the ten values 0, 10, … 90; 100 itself is not offered.
            for (int i = 0; i < 100; i += 10)  
            {  
                ddlVal.AddItem(i.ToString(), i.ToString(), i == selVal);  
            }  
            stb.Append("Select value:");  
            stb.Append(ddlVal.Build());  
            return stb.ToString();  
        }  
        
        public IPlugInAPI.strMultiReturn TriggerProcessPostUI(NameValueCollection postData, strTrigActInfo trigInfo)
        {
            IPlugInAPI.strMultiReturn ret;
            ret = new IPlugInAPI.strMultiReturn();
            var uid = trigInfo.UID.ToString();  
            ret.sResult = "";  
            // The result starts by echoing the incoming data, so a null or empty post returns the
            // trigger unchanged.
            ret.DataOut = trigInfo.DataIn;  
            ret.TrigActInfo = trigInfo;  
            if (postData == null) return ret;  
            if (postData.Count < 1) return ret;  
            object o = null;  
            HsTrigger myTrig = null;  
            if (trigInfo.DataIn != null)  
            {  
                _utils.DeSerializeObject(ref trigInfo.DataIn, ref o);  
                if (o != null)  
                {  
                    myTrig = (HsTrigger)o;  
                }  
            }  
            if (myTrig == null)  
            {  
                myTrig = new HsTrigger();  
            }  
            try  
            {  
                // Each posted key containing "SomeValue_" + uid is added to the saved HsTrigger
                // with its posted value; then the whole trigger is serialized into DataOut.
                foreach (string key in postData)  
                {  
                    if (string.IsNullOrEmpty(key))  
                        continue;  
                    if (key.Contains("SomeValue_" + uid))
                    {
                        myTrig.Add(postData[key], key);  
                    }
                }  
                // A failed serialization returns early with an error text in sResult instead of
                // the empty string.
                if (!_utils.SerializeObject(myTrig, ref ret.DataOut))  
                {  
                    ret.sResult = Utils.PluginName + " Error, Serialization failed. Signal Trigger not added.";  
                    return ret;  
                }  
            }  
            catch (Exception ex)  
            {  
                ret.sResult = "ERROR, Exception in Trigger UI of " + Utils.PluginName + ": " + ex.Message;  
                return ret;  
            }  
            ret.sResult = "";//This tells the config page to clear out the trigger tab and rebuild
            return ret;  
        }  
        
        /// <summary>
        /// Describes the stored value in words. Without a "SomeValue_&lt;uid&gt;" entry it returns
        /// an empty string, and an unknown TANumber or SubTANumber adds no wording;
        /// WithoutSubtriggers with value 30 gives " the random value generator picks a number lower
        /// than 30".
        /// </summary>
        public string TriggerFormatUI(strTrigActInfo trigInfo)  
        {  
            StringBuilder stb = new StringBuilder();  
            string selValStr = "";  
            var uid = trigInfo.UID.ToString();  
            object o = new object();  
            HsTrigger t = null;  
            if (trigInfo.DataIn != null)  
            {  
                _utils.DeSerializeObject(ref trigInfo.DataIn, ref o);  
            }  
            if (o != null)  
            {  
                t = (HsTrigger)o;  
            }  
            else  
            {  
                t = new HsTrigger();  
            }  
            var fldKey = t.GetAllKeys().FirstOrDefault(x => x.Contains("SomeValue_" + uid));  
            if (string.IsNullOrEmpty(fldKey))  
                return string.Empty;  
            selValStr = (string)t[fldKey];  
            switch (trigInfo.TANumber)  
            {  
                case (int)TriggerTypes.WithoutSubtriggers:  
                    stb.Append(" the random value generator picks a number lower than ");  
                    stb.Append(selValStr);  
                    break;  
                case (int)TriggerTypes.WithSubtriggers:  
                    stb.Append(" the random value generator picks a number ");  
                    switch (trigInfo.SubTANumber)  
                    {  
                        case (int)SubTriggerTypes.LowerThan:  
                            stb.Append("lower than ");  
                            break;  
                        case (int)SubTriggerTypes.EqualTo:  
                            stb.Append("equal to ");  
                            break;  
                        case (int)SubTriggerTypes.HigherThan:  
                            stb.Append("higher than ");  
                            break;  
                    }  
                    stb.Append(selValStr);  
                    break;  
            }  
            // Each call also asks the controller to save its events and devices before returning
            // the text.
            _hs.SaveEventsDevices();  
            return stb.ToString();  
        }  
        
        //ACTIONS
        public int ActionCount()  
        {  
            // A null _actions is reported as zero actions.
            if (_actions == null) return 0;  
            return _actions.Count;  
        }  
        public string ActionName(int actionNumber)
        {
            // Action numbers are 1-based like trigger numbers; 0, negatives or numbers past the
            // end give an empty name.
            if (actionNumber <= 0 || actionNumber > _actions.Count) return "";
            return Utils.PluginName + ": " + _actions.Keys(actionNumber - 1);
        }  

        /// <summary>
        /// Reads the codes stored under keys containing "HouseCodes_&lt;uid&gt;" and
        /// "DeviceCodes_&lt;uid&gt;" and sends them with _utils.SendCommand; a code with no
        /// matching key is sent as an empty string. Returns false only when no stored action is
        /// obtained. An exception anywhere in the try is logged and the method still returns true.
        /// </summary>
        public bool HandleAction(IPlugInAPI.strTrigActInfo actInfo)
        {  
            var houseCode = "";  
            var unitCode = "";
            string uid = actInfo.UID.ToString();  
            try  
            {  
                HsAction myAction = null;  
                object o = null;  
                if (actInfo.DataIn != null)  
                {  
                    o = new object();  
                    _utils.DeSerializeObject(ref actInfo.DataIn, ref o);
                    if (o != null)  
                    {
                        myAction = (HsAction)o;  
                    }  
                }  
                if (myAction == null) return false;
                // If several keys contain the same prefix, the value of the last one enumerated is
                // used.
                foreach (string key in myAction.GetAllKeys())
                {
                    if (key.Contains("HouseCodes_" + uid))
                    {
                        houseCode = (string)myAction[key];
                    }
                    else if (key.Contains("DeviceCodes_" + uid))
                    {
                        unitCode = (string)myAction[key];
                    }
                }  
                Console.WriteLine("HandleAction, Command received with data: " + houseCode + ", " + unitCode);  
                _utils.SendCommand(houseCode, unitCode);  
            }  
            catch (Exception ex)  
            {  
                _utils.Log("Error executing action: " + ex.Message, LogType.Error);  
            }  
            return true;  
        }  
    }  
}  

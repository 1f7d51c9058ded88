/*
 * Creates the plugin's HomeSeer devices, both root (parent) devices and child devices, on top of
 * the device reference that CreateBasicDevice returns. Each creator looks that device up by
 * reference, sets its type string and relationship, persists the change with SaveEventsDevices,
 * and returns the same reference. Root devices also get value/status and graphic pairs, chosen by
 * name, then mode, then whether the id matches _serialNumber. Two private enums number trigger
 * kinds and comparison sub-triggers.
 */
using System;
using Hspi;
using Scheduler.Classes;
using static HSPI_Solnorex.Utils;

namespace HSPI_Solnorex
{
    // ReSharper disable once UnusedMember.Global
    public partial class Plugin
    {
        /// <summary>
        /// The branch order decides the pairs: a name of "Watchdog" wins even when mode is true, so
        /// such a device gets watchdog pairs while its type string still ends in " Mode". Callers
        /// may omit mode, and it then arrives as false.
        /// </summary>
        public int CreateRootDevice(string rootName, string capability, string solnorexId, [System.Runtime.InteropServices.Optional]  bool mode)
        {
            // The device was just created by CreateBasicDevice, so it is fetched by its reference
            // here so that its properties can be set.
            var device = (DeviceClass)_hs.GetDeviceByRef(CreateBasicDevice(rootName, capability, solnorexId));
            var deviceRef = device.get_Ref(_hs);
            // For example, a capability of "Switch" gives the type string PluginName + " Switch",
            // while mode replaces the capability with "Mode".
            if (mode) { device.set_Device_Type_String(_hs, PluginName + " Mode"); }
            else { device.set_Device_Type_String(_hs, PluginName + " " + capability); }

            // The device is marked as a parent root and saved before any pairs are added, so the
            // saved device already has its type and relationship.
            device.set_Relationship(_hs, HomeSeerAPI.Enums.eRelationship.Parent_Root);
            _hs.SaveEventsDevices();

            // Watchdog
            if (rootName != null && rootName.Equals("Watchdog"))
            {
                // This status pair covers 0 through 4294967295, the largest unsigned 32-bit value,
                // so any non-negative counter value falls inside it and is shown with the "
                // Seconds" suffix.
                HomeSeerAPI.VSVGPairs.VSPair pair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range,
                    RangeStart = 0,
                    RangeEnd = 4294967295,
                    Status = "Watchdog",
                    ControlUse = HomeSeerAPI.ePairControlUse.Not_Specified,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    RangeStatusSuffix = " Seconds",
                    IncludeValues = true
                };

                // The value returned by AddPair is discarded, so a failed add is not detected
                // here.
                _ = _hs.DeviceVSP_AddPair(deviceRef, pair);

                // A separate control pair at the single value 100 gives the watchdog a button
                // alongside the range status.
                pair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Value = 100,
                    Status = "Watchdog",
                    ControlUse = HomeSeerAPI.ePairControlUse.Not_Specified,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    RangeStatusSuffix = " Seconds",
                    IncludeValues = true
                };

                _ = _hs.DeviceVSP_AddPair(deviceRef, pair);

                // Graphics Pair
                var graphics = new HomeSeerAPI.VSVGPairs.VGPair
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range,
                    RangeStart = 0,
                    RangeEnd = 4294967295,
                    Set_Value = 0,
                    Graphic = "/images/HomeSeer/status/counters.png"
                };

                // One graphic covers the same 0 to 4294967295 range as the status pair, so every
                // watchdog value shows the counters image.
                _ = _hs.DeviceVGP_AddPair(deviceRef, graphics);
            }
            else if (mode)
            {
                // Mode devices get two states, 0 ("Off", status only) and 255 ("Set"), each with
                // its own graphic entry pointing to the same image.
                HomeSeerAPI.VSVGPairs.VSPair offPair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Value = 0,
                    Status = "Off",
                    ControlUse = HomeSeerAPI.ePairControlUse._Off,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    IncludeValues = true
                };

                _ = _hs.DeviceVSP_AddPair(deviceRef, offPair);

                // Graphics Pair
                var graphics = new HomeSeerAPI.VSVGPairs.VGPair
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Set_Value = 0,
                    Graphic = "/images/solnorex/solnorex.png"
                };

                _ = _hs.DeviceVGP_AddPair(deviceRef, graphics);

                // Only this pair is registered for both status and control, so "Set" at 255 is the
                // one value offered as a control, while "Off" appears only as a status.
                HomeSeerAPI.VSVGPairs.VSPair onPair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Value = 255,
                    Status = "Set",
                    ControlUse = HomeSeerAPI.ePairControlUse._On,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    IncludeValues = true
                };

                _ = _hs.DeviceVSP_AddPair(deviceRef, onPair);

                // Graphics Pair
                graphics = new HomeSeerAPI.VSVGPairs.VGPair
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Set_Value = 255,
                    Graphic = "/images/solnorex/solnorex.png"
                };

                _ = _hs.DeviceVGP_AddPair(deviceRef, graphics);
            }
            else if (solnorexId == _serialNumber)
            {
                // The root whose id equals _serialNumber gets a "Reboot" button at value 0, usable
                // as both status and control.
                HomeSeerAPI.VSVGPairs.VSPair reboot = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Value = 0,
                    Status = "Reboot",
                    ControlUse = HomeSeerAPI.ePairControlUse.Not_Specified,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    IncludeValues = true
                };

                _ = _hs.DeviceVSP_AddPair(deviceRef, reboot);

                // Graphics Pair
                var graphics = new HomeSeerAPI.VSVGPairs.VGPair
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Set_Value = 0,
                    Graphic = "/images/solnorex/solnorex.png",
                };

                _ = _hs.DeviceVGP_AddPair(deviceRef, graphics);
            }
            else
            {
                // The fallback root gets a single status-only pair at 0 with an empty label, plus
                // the plugin graphic for that value.
                HomeSeerAPI.VSVGPairs.VSPair offPair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status)
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Value = 0,
                    Status = "",
                    ControlUse = HomeSeerAPI.ePairControlUse._Off,
                    Render = HomeSeerAPI.Enums.CAPIControlType.Button,
                    IncludeValues = true
                };

                _ = _hs.DeviceVSP_AddPair(deviceRef, offPair);

                // Graphics Pair
                var graphics = new HomeSeerAPI.VSVGPairs.VGPair
                {
                    PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue,
                    Set_Value = 0,
                    Graphic = "/images/solnorex/solnorex.png",
                };

                _ = _hs.DeviceVGP_AddPair(deviceRef, graphics);
            }

            // This is the same reference that CreateBasicDevice produced and that the pairs were
            // attached to.
            return deviceRef;

        }

        /// <summary>
        /// A child is built the same way as a root but gets no pairs and the Child relationship; it
        /// is not linked to any parent here.
        /// </summary>
        public int CreateChildDevice(string childName, string capability, string solnorexId)
        {
            var device = (DeviceClass)_hs.GetDeviceByRef(CreateBasicDevice(childName, capability, solnorexId));
            device.set_Device_Type_String(_hs, PluginName + " " + capability);
            device.set_Relationship(_hs, HomeSeerAPI.Enums.eRelationship.Child);
            _hs.SaveEventsDevices();
            return device.get_Ref(_hs);
        }

        /// <summary>
        /// Values start at 1, so the default value 0 matches no named member.
        /// </summary>
        private enum TriggerTypes
        {
            WithoutSubtriggers = 1,
            WithSubtriggers = 2,
        }

        /// <summary>
        /// Lists comparisons from lower than (1) through equal to (2) to higher than (3).
        /// </summary>
        private enum SubTriggerTypes
        {
            LowerThan = 1,
            EqualTo = 2,
            HigherThan = 3,
        }
    }
}

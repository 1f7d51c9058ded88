/*
 * Reads the current device list from the hub, or from a stored JSON sample when simulating, and
 * copies each reported attribute onto the HomeSeer device registered for it. SolnorexStateSync is
 * the entry point: it fetches an array of devices and walks each one. For every non-null attribute
 * it builds a key from the device id and a fixed suffix, looks that key up in solnorexDeviceMap,
 * and writes a number or text to the mapped HomeSeer reference through _hs. The map must be filled
 * before a sync runs, because a missing key skips the write. Any exception ends the whole pass and
 * is logged.
 */
using static HSPI_Solnorex.Solnorex.Models.DeviceModel;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace HSPI_Solnorex
{
    public partial class Plugin
    {
        /// <summary>
        /// Runs one synchronisation pass and returns nothing, so its only visible results are the
        /// HomeSeer writes it makes. When simulate is true, no network call is made, so the
        /// attribute mapping can be tested against _simulatedJSON alone. No exception reaches the
        /// caller, because any failure ends the pass inside the catch at the bottom.
        /// </summary>
        public void SolnorexStateSync(bool simulate)
        {
            // One try block wraps both the fetch and the whole loop. An exception from the hub
            // call, the JSON, or any Double.Parse stops processing at that point. Writes already
            // sent to HomeSeer for earlier devices and attributes stay in place, and later ones
            // are not attempted.
            try
            {
                SolnorexDevice[] solnorexDevices;
                if (simulate)
                {
                    // Newtonsoft maps the sample JSON onto the same model the live call returns,
                    // so both paths feed the same loop. If the stored text is the JSON literal
                    // null, the result is null and the foreach below throws, which lands in the
                    // catch.
                    solnorexDevices = JsonConvert.DeserializeObject<SolnorexDevice[]>(_simulatedJSON);
                }
                else
                {
                    // A new connector is built from _utilsParm on every pass, and none is kept
                    // between syncs.
                    HSPI_Solnorex.Solnorex.Classes.SolnorexConnector solnorexStateSyncGetter = new HSPI_Solnorex.Solnorex.Classes.SolnorexConnector(_utilsParm);
                    // GetAwaiter().GetResult() blocks this thread until the hub answers, which
                    // makes the method synchronous. Unlike .Result, it rethrows the original
                    // exception rather than wrapping it in an AggregateException, so the log entry
                    // shows the real error type.
                    solnorexDevices = solnorexStateSyncGetter.GetDevicesAsync(_ip, _path).GetAwaiter().GetResult();
                }


                // Devices are handled in array order and independently of each other. No value
                // carries from one device to the next; an exception is the only thing that links
                // them, because it stops every later device.
                foreach (SolnorexDevice solnorexDevice in solnorexDevices)
                {
                    // These locals are declared inside the loop, so each device starts from 0.0
                    // and an empty state. All the attribute blocks of that device then reuse the
                    // same two locals.
                    double value = 0.0;
                    String state = "";

                    // A device with no attributes object is skipped whole: nothing is written and
                    // no log entry is made.
                    if (solnorexDevice.attributes != null)
                    {
                        if (solnorexDevice.attributes.battery != null)
                        {
                            // Double.Parse runs before the map lookup, so a reading that cannot be
                            // parsed throws even when no HomeSeer device exists for it. The parse
                            // reads the hub's point as the decimal separator, whatever the
                            // machine's culture. The same holds for every numeric attribute below.
                            value = Double.Parse(solnorexDevice.attributes.battery, CultureInfo.InvariantCulture);

                            // The map key is the hub device id joined to a fixed suffix. Each
                            // suffix must match, character for character and in case, the suffix
                            // used when the HomeSeer device was registered in solnorexDeviceMap. For
                            // example, id "12" with "_Battery" gives the key "12_Battery". A
                            // missing key means the reading is dropped without any log entry.
                            String hsDeviceExtendedID = solnorexDevice.id + "_Battery";

                            // ContainsKey guards the indexer on the next line, so a key that was
                            // never registered is skipped instead of being read.
                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // Battery is written as the parsed number, with no scaling or
                                // clamping, so a reading of "87.5" becomes 87.5 on the HomeSeer
                                // device. Every write in this method passes true as its third
                                // argument.
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.water != null)
                        {
                            // The state text is copied before the map check, but it is only
                            // compared once a registered device is found.
                            state = solnorexDevice.attributes.water;

                            // If the hub sends a null id, the concatenation still succeeds and
                            // gives just the suffix, "_WaterSensor". Only a device registered
                            // under that bare suffix would then match.
                            String hsDeviceExtendedID = solnorexDevice.id + "_WaterSensor";

                            if(solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // Two-state sensors use 0 and 255 as their values: "dry" writes 0
                                // and "wet" writes 255. The comparisons are exact and
                                // case-sensitive, so "Wet" matches neither test.
                                if (state == "dry") { value = 0; }
                                if (state == "wet") { value = 255; }
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.motion != null)
                        {
                            state = solnorexDevice.attributes.motion;

                            String hsDeviceExtendedID = solnorexDevice.id + "_MotionSensor";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // Motion uses the same 0 and 255 pair: "inactive" gives 0 and
                                // "active" gives 255. The two ifs are not chained with else, but
                                // because the strings differ, at most one of them can match.
                                if (state == "inactive") { value = 0; }
                                if (state == "active") { value = 255; }
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.presence != null)
                        {
                            state = solnorexDevice.attributes.presence;

                            String hsDeviceExtendedID = solnorexDevice.id + "_PresenceSensor";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // The negative state is the two-word text "not present", with a
                                // single space. It must match exactly to produce 0; "present"
                                // produces 255.
                                if (state == "not present") { value = 0; }
                                if (state == "present") { value = 255; }
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.tamper != null)
                        {
                            state = solnorexDevice.attributes.tamper;

                            String hsDeviceExtendedID = solnorexDevice.id + "_TamperAlert";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // Tamper uses "clear" for 0 and "detected" for 255. The carbon
                                // monoxide and smoke blocks below use the same two words for their
                                // lowest and highest states.
                                if (state == "clear") { value = 0; }
                                if (state == "detected") { value = 255; }
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.power != null)
                        {
                            // As with battery, the parse happens before the map check. The default
                            // number style of Double.Parse accepts exponents and the invariant
                            // comma group separator, so "1.2e3" gives 1200 and "1,250.5" gives
                            // 1250.5. A value such as "n/a" throws a FormatException and ends the
                            // pass.
                            value = Double.Parse(solnorexDevice.attributes.power, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_PowerMeter";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        // The @ prefix lets the C# keyword switch serve as a member name. The key
                        // suffix is written without it.
                        if (solnorexDevice.attributes.@switch != null)
                        {
                            state = solnorexDevice.attributes.@switch;

                            String hsDeviceExtendedID = solnorexDevice.id + "_Switch";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // An on/off switch maps "off" to 0 and "on" to 255, the same pair
                                // as the sensors above.
                                if (state == "off") { value = 0; }
                                if (state == "on") { value = 255; }
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.powerSource != null)
                        {
                            state = solnorexDevice.attributes.powerSource;

                            String hsDeviceExtendedID = solnorexDevice.id + "_PowerSource";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Each of the four named sources gets its own step on the 0 to 255
                                // scale: unknown 0, battery 100, dc 200, mains 255. For example, a
                                // hub value of "dc" writes 200.
                                if (state == "unknown") { value = 0; }
                                if (state == "battery") { value = 100; }
                                if (state == "dc") value = 200;
                                if (state == "mains") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.carbonMonoxide != null)
                        {
                            state = solnorexDevice.attributes.carbonMonoxide;

                            String hsDeviceExtendedID = solnorexDevice.id + "_CarbonMonoxideDetector";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Carbon monoxide has three states. "tested" sits at 100, between
                                // clear at 0 and detected at 255, so a detector test shows as a
                                // distinct middle value.
                                if (state == "clear") { value = 0; }
                                if (state == "tested") value = 100;
                                if (state == "detected") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.smoke != null)
                        {
                            state = solnorexDevice.attributes.smoke;

                            String hsDeviceExtendedID = solnorexDevice.id + "_SmokeDetector";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Smoke uses the same three-step table as carbon monoxide, so
                                // "tested" again writes 100.
                                if (state == "clear") { value = 0; }
                                if (state == "tested") value = 100;
                                if (state == "detected") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.temperature != null)
                        {

                            // Temperature is passed through with no unit conversion, so "71.6"
                            // stays 71.6 whatever unit the hub reports in.
                            value = Double.Parse(solnorexDevice.attributes.temperature, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_TemperatureMeasurement";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.valve != null)
                        {
                            state = solnorexDevice.attributes.valve;

                            String hsDeviceExtendedID = solnorexDevice.id + "_Valve";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // The valve maps "closed" to 0 and "open" to 255. The contact
                                // sensor below uses the same two words and the same values.
                                if (state == "closed") { value = 0; }
                                if (state == "open") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.energy != null)
                        {
                            // The energy reading is parsed and written as a raw number. Like every
                            // other numeric attribute here, a value that cannot be parsed ends the
                            // pass before any later attribute is reached.
                            value = Double.Parse(solnorexDevice.attributes.energy, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_EnergyMeter";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.voltage != null)
                        {
                            // The voltage reading is written unchanged. For example, "120.4"
                            // becomes 120.4.
                            value = Double.Parse(solnorexDevice.attributes.voltage, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_VoltageMeasurement";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }

                        if (solnorexDevice.attributes.alarm != null)
                        {
                            state = solnorexDevice.attributes.alarm;

                            String hsDeviceExtendedID = solnorexDevice.id + "_Alarm";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // The alarm has four modes spread across the 0 to 255 range: off
                                // 0, strobe 100, siren 200, both 255. For example, a hub value of
                                // "siren" writes 200.
                                if (state == "off") value = 0;
                                if (state == "strobe") value = 100;
                                if (state == "siren") value = 200;
                                if (state == "both") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.contact != null)
                        {
                            state = solnorexDevice.attributes.contact;

                            String hsDeviceExtendedID = solnorexDevice.id + "_ContactSensor";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // The contact sensor follows the valve table exactly: "closed"
                                // gives 0 and "open" gives 255.
                                if (state == "closed") { value = 0; }
                                if (state == "open") value = 255;

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.acceleration != null)
                        {
                            state = solnorexDevice.attributes.acceleration;

                            String hsDeviceExtendedID = solnorexDevice.id + "_AccelerationSensor";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Only the exact text "active" yields 255. Every other value,
                                // including "inactive" and "Active", takes the else branch and
                                // writes 0, so this block always writes one of those two numbers.
                                if (state == "active") { value = 255; } else { value = 0; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.sensorStatus != null)
                        {
                            state = solnorexDevice.attributes.sensorStatus;

                            // The sensorStatus attribute is stored under the _VibrationSensor
                            // suffix rather than a suffix named after the attribute, so the device
                            // registration must use that name.
                            String hsDeviceExtendedID = solnorexDevice.id + "_VibrationSensor";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Each moving state accepts two spellings, a capitalised noun and
                                // a lower-case verb form, and both map to the same code: "Tilt"
                                // and "tilted" both give 2. "Stationary" has only its capitalised
                                // form, so "stationary" falls to the final else and writes 4, the
                                // catch-all code for any text not listed.
                                if (state == "Stationary") { value = 0; }
                                else if (state == "Vibration" || state == "vibrating") { value = 1; }
                                else if (state == "Tilt" || state == "tilted") { value = 2; }
                                else if (state == "Drop" || state == "dropped") { value = 3; }
                                else { value = 4; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.activityLevel != null)
                        {
                            // The activity level is written as the parsed number, with no range
                            // check on the result.
                            value = Double.Parse(solnorexDevice.attributes.activityLevel, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_ActivityLevel";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.tiltAngle != null)
                        {
                            // The tilt angle is parsed and written as is. Negative values such as
                            // "-15" parse normally to -15.
                            value = Double.Parse(solnorexDevice.attributes.tiltAngle, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_TiltAngle";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.pressure != null)
                        {
                            value = Double.Parse(solnorexDevice.attributes.pressure, CultureInfo.InvariantCulture);

                            // The pressure attribute is stored under the _AtmosphericPressure
                            // suffix, which does not share the attribute's name.
                            String hsDeviceExtendedID = solnorexDevice.id + "_AtmosphericPressure";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.weather != null)
                        {
                            String hsDeviceExtendedID = solnorexDevice.id + "_WeatherConditions";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // Weather text goes to the device string rather than its value. No
                                // parse happens, so this block cannot throw a FormatException, and
                                // the numeric value local is left untouched.
                                _hs.SetDeviceString(deviceRef, solnorexDevice.attributes.weather, true);
                            }
                        }
                        if (solnorexDevice.attributes.windDirection != null)
                        {
                            // Wind direction is written as the raw parsed number. For example,
                            // "270" gives 270.
                            value = Double.Parse(solnorexDevice.attributes.windDirection, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_WindDirection";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.windSpeed != null)
                        {
                            // Wind speed is written unchanged after parsing.
                            value = Double.Parse(solnorexDevice.attributes.windSpeed, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_WindSpeed";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.sensitivityLevel != null)
                        {
                            state = solnorexDevice.attributes.sensitivityLevel;

                            String hsDeviceExtendedID = solnorexDevice.id + "_SensitivityLevel";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // The three named levels map to 1, 2 and 3. The comparison is
                                // case-sensitive, so "low" or any other text gives 0, the same
                                // code used for an unknown level.
                                if (state == "Low") { value = 1; }
                                else if (state == "Medium") { value = 2; }
                                else if (state == "High") { value = 3; }
                                else { value = 0; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.illuminance != null)
                        {
                            // Illuminance is parsed and written with no scaling.
                            value = Double.Parse(solnorexDevice.attributes.illuminance, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_IlluminanceMeasurement";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.coolingSetpoint != null)
                        {
                            // The cooling setpoint is written as the number the hub reports, with
                            // no conversion.
                            value = Double.Parse(solnorexDevice.attributes.coolingSetpoint, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_CoolingSetpoint";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.heatingSetpoint != null)
                        {
                            // The heating setpoint is handled the same way as the cooling
                            // setpoint, but is stored under its own suffix.
                            value = Double.Parse(solnorexDevice.attributes.heatingSetpoint, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_HeatingSetpoint";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.humidity != null)
                        {
                            value = Double.Parse(solnorexDevice.attributes.humidity, CultureInfo.InvariantCulture);

                            // Humidity is stored under the longer _RelativeHumidityMeasurement
                            // suffix, which does not share the attribute's name.
                            String hsDeviceExtendedID = solnorexDevice.id + "_RelativeHumidityMeasurement";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.thermostatFanMode != null)
                        {
                            state = solnorexDevice.attributes.thermostatFanMode;

                            String hsDeviceExtendedID = solnorexDevice.id + "_ThermostatFanMode";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // "on" gives 2 and "circulate" gives 1. Any other mode, for
                                // example "auto", falls through to 0.
                                if (state == "on") { value = 2; }
                                else if (state == "circulate") { value = 1; }
                                else { value = 0; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.thermostatMode != null)
                        {
                            state = solnorexDevice.attributes.thermostatMode;

                            String hsDeviceExtendedID = solnorexDevice.id + "_ThermostatMode";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Four named modes map to 1 through 4, and "emergency heat" must
                                // include its single space to match. "off", or any mode not
                                // listed, writes 0.
                                if (state == "auto") { value = 1; }
                                else if (state == "cool") { value = 2; }
                                else if (state == "heat") { value = 3; }
                                else if (state == "emergency heat") { value = 4; }
                                else { value = 0; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.thermostatOperatingState != null)
                        {
                            state = solnorexDevice.attributes.thermostatOperatingState;

                            String hsDeviceExtendedID = solnorexDevice.id + "_ThermostatOperatingState";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                // Six named operating states map to codes 1 through 6 in the order
                                // tested. Anything else, such as "idle", writes 0.
                                if (state == "vent economizer") { value = 1; }
                                else if (state == "pending cool") { value = 2; }
                                else if (state == "cooling") { value = 3; }
                                else if (state == "heating") { value = 4; }
                                else if (state == "pending heat") { value = 5; }
                                else if (state == "fan only") { value = 6; }
                                else { value = 0; }

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.thermostatSetpoint != null)
                        {
                            // The thermostat setpoint is parsed and written directly, separately
                            // from the heating and cooling setpoints above.
                            value = Double.Parse(solnorexDevice.attributes.thermostatSetpoint, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_ThermostatSetpoint";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];

                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.colorName != null)
                        {
                            state = solnorexDevice.attributes.colorName;

                            // This suffix begins with a lower-case c, unlike most others here, and
                            // the registration key must match that case.
                            String hsDeviceExtendedID = solnorexDevice.id + "_colorName";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // The colour name is written as text, exactly as the hub sent it.
                                _hs.SetDeviceString(deviceRef, state, true);
                            }
                        }
                        if (solnorexDevice.attributes.colorTemperature != null)
                        {
                            // The colour temperature is written as the parsed number. For example,
                            // "2700" gives 2700.
                            value = Double.Parse(solnorexDevice.attributes.colorTemperature, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_ColorTemperature";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.level != null)
                        {
                            // The level attribute feeds the _SwitchLevel device. For example, a
                            // hub value of "50" writes 50.
                            value = Double.Parse(solnorexDevice.attributes.level, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_SwitchLevel";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.RGB != null)
                        {
                            state = solnorexDevice.attributes.RGB;

                            String hsDeviceExtendedID = solnorexDevice.id + "_RGB";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                // The RGB text is stored unparsed on the device string, so its
                                // format is whatever the hub sends.
                                _hs.SetDeviceString(deviceRef, state, true);
                            }
                        }
                        if (solnorexDevice.attributes.colorMode != null)
                        {
                            state = solnorexDevice.attributes.colorMode;

                            // This is another lower-case suffix; the key must be "_colorMode",
                            // character for character.
                            String hsDeviceExtendedID = solnorexDevice.id + "_colorMode";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceString(deviceRef, state, true);
                            }
                        }
                        if (solnorexDevice.attributes.hue != null)
                        {
                            value = Double.Parse(solnorexDevice.attributes.hue, CultureInfo.InvariantCulture);

                            // Both "_hue" and "_saturation" are lower-case suffixes, and both
                            // attributes are written as raw parsed numbers.
                            String hsDeviceExtendedID = solnorexDevice.id + "_hue";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                        if (solnorexDevice.attributes.saturation != null)
                        {
                            // Saturation is the last attribute checked. After it, the loop moves
                            // on to the next device.
                            value = Double.Parse(solnorexDevice.attributes.saturation, CultureInfo.InvariantCulture);

                            String hsDeviceExtendedID = solnorexDevice.id + "_saturation";

                            if (solnorexDeviceMap.ContainsKey(hsDeviceExtendedID))
                            {
                                int deviceRef = solnorexDeviceMap[hsDeviceExtendedID];
                                _hs.SetDeviceValueByRef(deviceRef, value, true);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Concatenating the exception calls its ToString, so the console line carries the
                // type, the message and the stack trace.
                Console.WriteLine("Exception: " + ex);
                // The same text is logged at error level through _utils. Nothing is rethrown and
                // no flag is set, so a failed pass looks the same to the caller as a successful
                // one, and the next call starts a fresh fetch.
                _utils.Log("Exception: " + ex, LogType.Error);
            }
        }
       
    }
}

/*
 * Holds the types that Json.NET fills from a device list in JSON: an array of SolnorexDevice, each
 * with identity fields, a list of capability names, one Attributes object and a list of Command
 * entries. Properties bind to JSON keys by name, which is why the names are lower case, and
 * @switch lets a C# keyword stand for the key "switch". A key with no matching property is
 * skipped, and a key the JSON lacks leaves its property null.
 */
using System;

namespace HSPI_Solnorex.Solnorex.Models
{
    /// <summary>
    /// Serves only as a container for the nested types, which callers refer to as
    /// DeviceModel.SolnorexDevice and so on.
    /// </summary>
    class DeviceModel
    {
        // Solnorex Device

        public class Rootobject
        {
            /// <summary>
            /// Not filled when the body is read straight into SolnorexDevice[]; a top-level array
            /// has no property name to bind to.
            /// </summary>
            public SolnorexDevice[] Property1 { get; set; }
        }

        /// <summary>
        /// One element of the top-level JSON array that ReadDevicesAsync reads.
        /// </summary>
        public class SolnorexDevice
        {
            /// <summary>
            /// name, label and id are all text; an id sent as a JSON number arrives as its text
            /// form.
            /// </summary>
            public string name { get; set; }
            public string label { get; set; }
            public string type { get; set; }
            public string id { get; set; }
            /// <summary>
            /// Nullable, so a missing or null date stays null instead of becoming
            /// DateTime.MinValue; a string that can't be read as a date fails the whole
            /// deserialisation.
            /// </summary>
            public DateTime? date { get; set; }
            /// <summary>
            /// Typed as object so any JSON value fits: text arrives as a string, a number as long
            /// or double, and an object or array as a Json.NET JToken.
            /// </summary>
            public object model { get; set; }
            public object manufacturer { get; set; }
            /// <summary>
            /// Holds only capability names; the attribute lists for each capability exist only in
            /// DeviceStateModel.
            /// </summary>
            public string[] capabilities { get; set; }
            public Attributes attributes { get; set; }
            public Command[] commands { get; set; }
        }

        public class Attributes
        {
            /// <summary>
            /// These attributes, typed as object, can hold text, a number, a nested object or an
            /// array, so any use has to check the runtime type first.
            /// </summary>
            public object alexaPlaylists { get; set; }
            public object audioTrackData { get; set; }
            public object btDevicesPaired { get; set; }
            public object color { get; set; }
            public object doubleTapped { get; set; }
            public object group { get; set; }
            public object label { get; set; }
            public object lightStatus { get; set; }
            public object location { get; set; }
            public object permissions { get; set; }
            public object released { get; set; }
            public object schedule { get; set; }
            public object wifiStatus { get; set; }

            /// <summary>
            /// These are strings, so JSON text binds directly, and Json.NET turns a bare number or
            /// boolean into its text, e.g. 72 into "72". A nested object or array in one of these
            /// keys fails the read.
            /// </summary>
            public string acceleration { get; set; }
            public string activityLevel { get; set; }
            public string alarmVolume { get; set; }
            public string alarm { get; set; }
            public string alexaWakeWord { get; set; }
            public string battery { get; set; }
            public string batteryLastReplaced { get; set; }
            public string btDeviceConnected { get; set; }
            public string carbonMonoxide { get; set; }
            public string colorMode { get; set; }
            public string colorName { get; set; }
            public string colorTemperature { get; set; }
            public string contact { get; set; }
            public string coolingSetpoint { get; set; }
            public string current { get; set; }
            public string currentAlbum { get; set; }
            public string currentStation { get; set; }
            public string currentH { get; set; }
            public string currentHigh { get; set; }
            public string currentL { get; set; }
            public string currentLow { get; set; }
            public string currentSensorCal { get; set; }
            public string dataType { get; set; }
            public string deviceFamily { get; set; }
            public string deviceSerial { get; set; }
            public string deviceStatus { get; set; }
            public string deviceStyle { get; set; }
            public string deviceType { get; set; }
            public string doNotDisturb { get; set; }
            public string energy { get; set; }
            public string energyDuration { get; set; }
            public string energyTime { get; set; }
            public string firmwareVer { get; set; }
            public string followUpMode { get; set; }
            public string heatingSetpoint { get; set; }
            public string held { get; set; }
            public string hue { get; set; }
            public string humidity { get; set; }
            public string illuminance { get; set; }
            public string lastCheckinEpoch { get; set; }
            public string lastCheckinTime { get; set; }
            public string lastCmdSentDt { get; set; }
            public string lastDropEpoch { get; set; }
            public string lastDropTime { get; set; }
            public string lastSpeakCmd { get; set; }
            public string lastSpokenToTime { get; set; }
            public string lastStationaryEpoch { get; set; }
            public string lastStationaryTime { get; set; }
            public string lastTiltEpoch { get; set; }
            public string lastTiltTime { get; set; }
            public string lastUpdated { get; set; }
            public string lastVibrationEpoch { get; set; }
            public string lastVibrationTime { get; set; }
            public string lastVoiceActivity { get; set; }
            /// <summary>
            /// Stored as text, so any numeric use has to parse it first, e.g. "75" to 75.
            /// </summary>
            public string level { get; set; }
            public string mediaSource { get; set; }
            public string motion { get; set; }
            public string mute { get; set; }
            public string onlineStatus { get; set; }
            public string numberOfButtons { get; set; }
            public string pendingChanges { get; set; }
            public string power { get; set; }
            public string powerH { get; set; }
            public string powerHigh { get; set; }
            public string powerL { get; set; }
            public string powerLow { get; set; }
            public string powerSource { get; set; }
            public string presence { get; set; }
            public string pressure { get; set; }
            public string pushed { get; set; }
            public string RGB { get; set; }
            public string saturation { get; set; }
            public string sensitivityLevel { get; set; }
            public string sensorStatus { get; set; }
            public string smoke { get; set; }
            public string status { get; set; }
            public string supportedMusic { get; set; }
            public string supportedThermostatFanModes { get; set; }
            public string supportedThermostatModes { get; set; }
            /// <summary>
            /// The @ prefix only lets the keyword serve as an identifier; the property's name is
            /// still switch, so it binds to the JSON key "switch".
            /// </summary>
            public string @switch { get; set; }
            public string tamper { get; set; }
            public string temperature { get; set; }
            public string thermostatFanMode { get; set; }
            public string thermostatFanState { get; set; }
            public string thermostatMode { get; set; }
            public string thermostatOperatingState { get; set; }
            public string thermostatSetpoint { get; set; }
            public string tiltAngle { get; set; }
            public string trackData { get; set; }
            public string trackDescription { get; set; }
            public string trackImage { get; set; }
            public string trackImageHtml { get; set; }
            public string valve { get; set; }
            public string voltage { get; set; }
            public string voltageH { get; set; }
            public string voltageHigh { get; set; }
            public string voltageL { get; set; }
            public string voltageLow { get; set; }
            public string volume { get; set; }
            public string wakeWords { get; set; }
            public string wasLastSpokenToDevice { get; set; }
            public string water { get; set; }
            public string wifiNetwork { get; set; }
            public string windDirection { get; set; }
            public string windSpeed { get; set; }
            public string weather { get; set; }

            /// <summary>
            /// An array, so the JSON value must be an array of strings or null.
            /// </summary>
            public string[] values { get; set; }
        }

        /// <summary>
        /// Each entry carries only a command name as sent; it is a separate type from
        /// DeviceStateModel.Command even though the shape is the same.
        /// </summary>
        public class Command
        {
            public string command { get; set; }
        }
    }
}

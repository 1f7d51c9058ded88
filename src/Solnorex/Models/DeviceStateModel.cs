/*
 * Describes a device in a different shape from DeviceModel. Attributes arrive as a list of entries
 * with a name and a currentValue, not as one object with a property per attribute. Each capability
 * carries the names and data types of its own attributes.
 */
namespace HSPI_Solnorex.Solnorex.Models
{
    class DeviceStateModel
    {
        public class Rootobject
        {
            public SolnorexDeviceState[] Property1 { get; set; }
        }

        public class SolnorexDeviceState
        {
            public string name { get; set; }
            public string label { get; set; }
            public string id { get; set; }
            public CapabilityState[] capabilities { get; set; }
            public AttributeStates[] attributes { get; set; }
            public Command[] commands { get; set; }
        }

        /// <summary>
        /// currentValue is text whatever dataType says, so a numeric attribute still has to be
        /// parsed.
        /// </summary>
        public class AttributeStates
        {
            public string name { get; set; }
            public string currentValue { get; set; }
            public string dataType { get; set; }
            public string[] values { get; set; }
        }

        public class CapabilityAttributeState
        {
            public string name { get; set; }
            public string dataType { get; set; }
        }
        public class CapabilityState
        {
            public string capabilityName { get; set; }
            public CapabilityAttributeState[] attributes { get; set; }
        }

        public class Command
        {
            public string command { get; set; }
        }
    }
}

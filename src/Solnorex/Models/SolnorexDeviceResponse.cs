/*
 * Describes the shape of a device response: a Rootobject with id, name, label, attributes,
 * capabilities and commands, and Attribute entries giving each attribute's name, current value,
 * data type and allowed values. IDE1006 is suppressed so that the lowercase member names can stay
 * as they are.
 */
#pragma warning disable IDE1006

namespace HSPI_Solnorex.Solnorex.Models
{
    class SolnorexDeviceResponse
    {
        public class Rootobject
        {
            public string id { get; set; }
            public string name { get; set; }
            public string label { get; set; }
            public Attribute[] attributes { get; set; }
            /// <summary>
            /// Capabilities are typed as object, so their elements keep whatever form the
            /// deserializer gives them.
            /// </summary>
            public object[] capabilities { get; set; }
            public string[] commands { get; set; }
        }

        public class Attribute
        {
            public string name { get; set; }
            /// <summary>
            /// The current value is held as a string whatever dataType says, so callers convert it
            /// themselves.
            /// </summary>
            public string currentValue { get; set; }
            public string dataType { get; set; }
            public string[] values { get; set; }
        }

    }
}
#pragma warning restore IDE1006

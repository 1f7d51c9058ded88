/*
 * Holds one event, with string identity and value fields. deviceId is nullable, so an event
 * without a device leaves it null, while the object-typed fields accept any value.
 */
#pragma warning disable IDE1006

namespace HSPI_Solnorex.Solnorex.Models
{

    public class SolnorexEvent
    {
        public string source { get; set; }
        public string name { get; set; }
        public string displayName { get; set; }
        public string value { get; set; }
        public object unit { get; set; }
        public int? deviceId { get; set; }
        public object hubId { get; set; }
        public object locationId { get; set; }
        public object installedAppId { get; set; }
        public string descriptionText { get; set; }
    }
}
#pragma warning restore IDE1006

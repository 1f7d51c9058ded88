using System.Xml.Serialization;

namespace HSPI_Solnorex.Solnorex.Models
{
    /// <summary>
    /// Root of the hub's UPnP device description, read from /api/solnorex.xml.
    /// </summary>
    [XmlRoot("root", Namespace = "urn:schemas-upnp-org:device-1-0")]
    public class HubInfo
    {
        public rootDevice device { get; set; }
    }

    /// <summary>
    /// The description's icon list; nothing in it is read.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:schemas-upnp-org:device-1-0")]
    public class rootDeviceIconList
    {
    }
}

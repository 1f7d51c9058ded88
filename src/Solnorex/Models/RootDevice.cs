/*
 * Models the root device element of a UPnP device description, in the
 * "urn:schemas-upnp-org:device-1-0" namespace, for use with XmlSerializer. Each public property
 * only gets and sets a private backing field. The property names are written to match the XML
 * element names, which XmlSerializer uses by default, so they keep the spellings deviceType,
 * friendlyName and UDN. Any element missing from the document leaves its property at its default,
 * null.
 */
using System;
using System.Xml.Serialization;

namespace HSPI_Solnorex.Solnorex.Models
{
    /// <summary>
    /// AnonymousType marks this class as the element's inline XML type, not a named schema type,
    /// and Namespace binds its members to the UPnP device namespace.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:schemas-upnp-org:device-1-0")]
    public class rootDevice
    {

        private string deviceTypeField;

        private string friendlyNameField;

        private string manufacturerField;

        private string manufacturerURLField;

        private string modelDescriptionField;

        private string modelNameField;

        private string modelNumberField;

        private string modelURLField;

        private string serialNumberField;

        private string uDNField;

        private string presentationURLField;

        /// <summary>
        /// This nested list is held as the generated rootDeviceIconList type, not as a plain
        /// string.
        /// </summary>
        private rootDeviceIconList iconListField;

        public string deviceType
        {
            get
            {
                return this.deviceTypeField;
            }
            set
            {
                this.deviceTypeField = value;
            }
        }

        public string friendlyName
        {
            get
            {
                return this.friendlyNameField;
            }
            set
            {
                this.friendlyNameField = value;
            }
        }

        public string manufacturer
        {
            get
            {
                return this.manufacturerField;
            }
            set
            {
                this.manufacturerField = value;
            }
        }

        public string manufacturerURL
        {
            get
            {
                return this.manufacturerURLField;
            }
            set
            {
                this.manufacturerURLField = value;
            }
        }

        public string modelDescription
        {
            get
            {
                return this.modelDescriptionField;
            }
            set
            {
                this.modelDescriptionField = value;
            }
        }

        public string modelName
        {
            get
            {
                return this.modelNameField;
            }
            set
            {
                this.modelNameField = value;
            }
        }

        public string modelNumber
        {
            get
            {
                return this.modelNumberField;
            }
            set
            {
                this.modelNumberField = value;
            }
        }

        public string modelURL
        {
            get
            {
                return this.modelURLField;
            }
            set
            {
                this.modelURLField = value;
            }
        }

        public string serialNumber
        {
            get
            {
                return this.serialNumberField;
            }
            set
            {
                this.serialNumberField = value;
            }
        }

        /// <summary>
        /// This property is capitalized, unlike the others, to match the UDN element name exactly.
        /// </summary>
        public string UDN
        {
            get
            {
                return this.uDNField;
            }
            set
            {
                this.uDNField = value;
            }
        }

        public string presentationURL
        {
            get
            {
                return this.presentationURLField;
            }
            set
            {
                this.presentationURLField = value;
            }
        }

        public rootDeviceIconList iconList
        {
            get
            {
                return this.iconListField;
            }
            set
            {
                this.iconListField = value;
            }
        }
    }
}

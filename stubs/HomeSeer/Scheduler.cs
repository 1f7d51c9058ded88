// Stand-in for HomeSeer's Scheduler library (devices, jQuery controls, page builder), part of the
// host program that no registry serves. The controls build plain HTML; only what the plug-in calls
// is here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using HomeSeerAPI;

namespace Scheduler.Classes
{
    /// <summary>One device as the host keeps it in memory.</summary>
    public class DeviceClass
    {
        internal int Ref;
        internal string Name = "", TypeString = "", Address = "", Location = "", Location2 = "", Interface = "", InterfaceInstance = "";
        internal double Value;
        internal string Text = "";
        internal Enums.eRelationship Relationship = Enums.eRelationship.Not_Set;
        internal Enums.dvMISC Misc;
        internal bool CanDim, StatusSupport;
        internal DeviceTypeInfo_m.DeviceTypeInfo DeviceType = new DeviceTypeInfo_m.DeviceTypeInfo();
        internal clsPlugExtraData ExtraData = new clsPlugExtraData();
        internal readonly List<int> Associated = new List<int>();
        internal readonly List<VSVGPairs.VSPair> StatusPairs = new List<VSVGPairs.VSPair>();
        internal readonly List<VSVGPairs.VGPair> GraphicPairs = new List<VSVGPairs.VGPair>();

        public int get_Ref(IHSApplication hs) => Ref;
        public string get_Name(IHSApplication hs) => Name;
        public void set_Name(IHSApplication hs, string value) => Name = value;
        public string get_Device_Type_String(IHSApplication hs) => TypeString;
        public void set_Device_Type_String(IHSApplication hs, string value) => TypeString = value;
        public void set_DeviceType_Set(IHSApplication hs, DeviceTypeInfo_m.DeviceTypeInfo value) => DeviceType = value;
        public string get_Address(IHSApplication hs) => Address;
        public void set_Address(IHSApplication hs, string value) => Address = value;
        public string get_Location(IHSApplication hs) => Location;
        public void set_Location(IHSApplication hs, string value) => Location = value ?? "";
        public string get_Location2(IHSApplication hs) => Location2;
        public void set_Location2(IHSApplication hs, string value) => Location2 = value ?? "";
        public string get_Interface(IHSApplication hs) => Interface;
        public void set_Interface(IHSApplication hs, string value) => Interface = value;
        public void set_InterfaceInstance(IHSApplication hs, string value) => InterfaceInstance = value;
        public void set_Relationship(IHSApplication hs, Enums.eRelationship value) => Relationship = value;
        public void set_Can_Dim(IHSApplication hs, bool value) => CanDim = value;
        public void set_Status_Support(IHSApplication hs, bool value) => StatusSupport = value;
        public void MISC_Set(IHSApplication hs, Enums.dvMISC flag) => Misc |= flag;
        public void MISC_Clear(IHSApplication hs, Enums.dvMISC flag) => Misc &= ~flag;
        public clsPlugExtraData get_PlugExtraData_Get(IHSApplication hs) => ExtraData;
        public void set_PlugExtraData_Set(IHSApplication hs, clsPlugExtraData value) => ExtraData = value;

        public void AssociatedDevice_Add(IHSApplication hs, int dvRef)
        {
            lock (Associated)
            {
                if (!Associated.Contains(dvRef)) Associated.Add(dvRef);
            }
        }
    }
}

namespace Scheduler
{
    /// <summary>The host's jQuery controls, built as plain HTML form elements.</summary>
    public class clsJQuery
    {
        public class jqDropList
        {
            private readonly List<string> _options = new List<string>();
            public string id;
            public string name;
            public bool autoPostBack;

            public jqDropList(string name, string pageName, bool submitForm)
            {
                this.name = name;
                id = name;
            }

            public void AddItem(string text, string value, bool selected) =>
                _options.Add("<option value='" + HttpUtility.HtmlAttributeEncode(value) + "'" + (selected ? " selected" : "") + ">" + HttpUtility.HtmlEncode(text) + "</option>");

            public string Build() => "<select id='" + id + "' name='" + name + "'" + (autoPostBack ? " data-autopostback='true'" : "") + ">" + string.Concat(_options) + "</select>";
        }

        public class jqButton
        {
            public string id;
            public string name;
            public string label;
            public bool submitForm;

            public jqButton(string name, string label, string pageName, bool submitForm)
            {
                this.name = name;
                this.label = label;
                this.submitForm = submitForm;
                id = name;
            }

            public string Build() => "<button id='" + id + "' name='" + name + "' type='" + (submitForm ? "submit" : "button") + "'>" + HttpUtility.HtmlEncode(label) + "</button>";
        }

        public class jqTextBox
        {
            public string id;
            public string name;
            public string defaultText;
            public int size;

            public jqTextBox(string name, string type, string defaultText, string pageName, int size, bool submitForm)
            {
                this.name = name;
                this.defaultText = defaultText;
                this.size = size;
                id = name;
            }

            public string Build() => "<input type='text' id='" + id + "' name='" + name + "' size='" + size + "' value='" + HttpUtility.HtmlAttributeEncode(defaultText ?? "") + "'>";
        }

        public class jqCheckBox
        {
            public string id;
            public string name;
            public string label;
            public bool @checked;

            public jqCheckBox(string name, string label, string pageName, bool autoPostBack, bool submitForm)
            {
                this.name = name;
                this.label = label;
                id = name;
            }

            public string Build() => "<input type='checkbox' id='" + id + "' name='" + name + "' value='checked'" + (@checked ? " checked" : "") + ">" + HttpUtility.HtmlEncode(label);
        }

        public class jqTimeSpanPicker
        {
            public string id;
            public string name;
            public string label;
            public bool showDays = true;
            public TimeSpan defaultTimeSpan;

            public jqTimeSpanPicker(string name, string label, string pageName, bool submitForm)
            {
                this.name = name;
                this.label = label;
                id = name;
            }

            public string Build() => HttpUtility.HtmlEncode(label) + "<input type='text' id='" + id + "' name='" + id + "' value='" +
                (showDays ? defaultTimeSpan.ToString() : defaultTimeSpan.ToString(@"hh\:mm\:ss")) + "'>";
        }
    }
}

namespace Scheduler.PageBuilderAndMenu
{
    /// <summary>
    /// The host's page builder: a page is its body; a post answers with the divs to update and the
    /// page commands that the handler queued, one per line.
    /// </summary>
    public class clsPageBuilder
    {
        private readonly StringBuilder _body = new StringBuilder();
        protected readonly Updates divToUpdate = new Updates();
        protected readonly Updates pageCommands = new Updates();

        public clsPageBuilder(string pageName)
        {
            PageName = pageName;
        }

        public string PageName { get; }
        public int RefreshIntervalMilliSeconds { get; set; }

        public static string DivStart(string id, string attributes) => "<div id='" + id + "' " + attributes + ">";
        public static string DivEnd() => "</div>";

        public void reset()
        {
            _body.Clear();
            divToUpdate.Clear();
            pageCommands.Clear();
        }

        /// <summary>
        /// Emits only a script comment, so no page built on this stub ever posts its data back on a
        /// timer; HomeSeer's page builder returns script that posts the data to the page.
        /// </summary>
        public string AddAjaxHandlerPost(string data, string pageName) =>
            "<script>/* posts '" + data + "' to " + pageName + " every " + RefreshIntervalMilliSeconds + " ms while the timer runs */</script>";

        public void AddBody(string html) => _body.Append(html);

        public string BuildPage() => "<html><body>" + _body + "</body></html>";

        public virtual string postBackProc(string page, string data, string user, int userRights)
        {
            var answer = string.Concat(divToUpdate.Select(d => "div " + d.Key + ": " + d.Value + "\n"))
                + string.Concat(pageCommands.Select(c => "command " + c.Key + (c.Value == "" ? "" : ": " + c.Value) + "\n"));
            divToUpdate.Clear();
            pageCommands.Clear();
            return answer;
        }

        /// <summary>What a post sends back, by key; a later value for a key replaces the earlier.</summary>
        public class Updates : Dictionary<string, string>
        {
            public new void Add(string key, string value) => this[key] = value;
        }
    }
}

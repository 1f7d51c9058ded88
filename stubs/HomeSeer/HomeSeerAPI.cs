// Stand-in for HomeSeer's plug-in API library (HomeSeer, the host program, is not served by any
// registry). Only the types and members that the plug-in and the stand-in host call are here.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Scheduler.Classes;

namespace HomeSeerAPI
{
    /// <summary>The host as the plug-in calls it.</summary>
    public interface IHSApplication
    {
        string Connect(string pluginName, string instance);
        void WriteLog(string type, string message);
        string GetINISetting(string section, string key, string defaultValue, string fileName);
        void SaveINISetting(string section, string key, string value, string fileName);
        int RegisterPage(string pageName, string pluginName, string instance);
        void UnRegisterHelpLinks(string pluginName, string instance);
        string GetPageHeader(string pageName, string title, string extraMeta, string headerText, bool excludeNavLinks, bool noHeader, bool includeJquery, bool excludeStyles, bool excludeScripts);
        strEventData[] Event_Info_All();
        int NewDeviceRef(string name);
        object GetDeviceByRef(int dvRef);
        bool DeviceExistsRef(int dvRef);
        void DeleteDevice(int dvRef);
        List<DeviceClass> GetDevices();
        void SaveEventsDevices();
        int DeviceValue(int dvRef);
        double DeviceValueEx(int dvRef);
        string DeviceString(int dvRef);
        void SetDeviceValueByRef(int dvRef, double value, bool trigger);
        void SetDeviceString(int dvRef, string text, bool reset);
        bool DeviceVSP_AddPair(int dvRef, VSVGPairs.VSPair pair);
        bool DeviceVGP_AddPair(int dvRef, VSVGPairs.VGPair pair);
        void DeviceVSP_ClearAll(int dvRef, bool trueConfirm);
        void DeviceVGP_ClearAll(int dvRef, bool trueConfirm);
        VSVGPairs.VSPair DeviceVSP_Get(int dvRef, double value, ePairStatusControl statusControl);
        bool DeviceVSP_ChangePair(int dvRef, VSVGPairs.VSPair pair, ePairStatusControl newType);
        string DeviceVSP_GetStatus(int dvRef, double value, ePairStatusControl statusControl);
    }

    /// <summary>The host's callback side: links, triggers.</summary>
    public interface IAppCallbackAPI
    {
        void RegisterLink(WebPageDesc link);
        void RegisterConfigLink(WebPageDesc link);
        IPlugInAPI.strTrigActInfo[] GetTriggers(string pluginName);
        void TriggerFire(string pluginName, IPlugInAPI.strTrigActInfo trigInfo);
    }

    /// <summary>The plug-in as the stand-in host calls it.</summary>
    public interface IPlugInAPI
    {
        string Name { get; }
        string InitIO(string port);
        void ShutdownIO();
        string GetPagePlugin(string pageName, string user, int userRights, string queryString);
        string PostBackProc(string pageName, string data, string user, int userRights);
        void SetIOMulti(List<CAPI.CAPIControl> colSend);
        string ConfigDevice(int reference, string user, int userRights, bool newDevice);
        Enums.ConfigDevicePostReturn ConfigDevicePost(int reference, string data, string user, int userRights);
        int TriggerCount();
        string TriggerName(int triggerNumber);
        int SubTriggerCount(int triggerNumber);
        string SubTriggerName(int triggerNumber, int subtriggerNumber);
        string TriggerBuildUI(string uniqueString, strTrigActInfo trigInfo);
        strMultiReturn TriggerProcessPostUI(NameValueCollection postData, strTrigActInfo trigInfo);
        string TriggerFormatUI(strTrigActInfo trigInfo);
        bool TriggerConfigured(strTrigActInfo trigInfo);
        int ActionCount();
        string ActionName(int actionNumber);
        string ActionBuildUI(string uniqueString, strTrigActInfo actInfo);
        strMultiReturn ActionProcessPostUI(NameValueCollection postData, strTrigActInfo actInfo);
        string ActionFormatUI(strTrigActInfo actInfo);
        bool ActionConfigured(strTrigActInfo actInfo);
        bool HandleAction(strTrigActInfo actInfo);

        public struct strTrigActInfo
        {
            public int evRef;
            public int UID;
            public int TANumber;
            public int SubTANumber;
            public byte[] DataIn;
        }

        public struct strMultiReturn
        {
            public string sResult;
            public byte[] DataOut;
            public strTrigActInfo TrigActInfo;
        }
    }

    public struct strEventData
    {
        public int Event_Ref;
        public string Event_Name;
    }

    public class WebPageDesc
    {
        public string link;
        public string linktext;
        public string page_title;
        public string plugInName;
        public string plugInInstance;
    }

    public class CAPI
    {
        public class CAPIControl
        {
            public int Ref;
            public double ControlValue;
            public string ControlString;
            public string Label;
        }
    }

    public enum ePairStatusControl { Status = 1, Control = 2, Both = 3 }

    public enum ePairControlUse { Not_Specified, _On, _Off, _Dim, _Play, _ColorControl }

    public static class Enums
    {
        public enum CAPIControlType { Not_Specified, Button, TextBox_Number, TextBox_String, ValuesRangeSlider, Single_Text_from_List, Color_Picker }
        /// <summary>
        /// Only DoneAndSave is defined here. HomeSeer's own enum has further results, such as
        /// DoneAndCancel.
        /// </summary>
        public enum ConfigDevicePostReturn { DoneAndSave }
        public enum eRelationship { Not_Set, Parent_Root, Child }
        [Flags]
        public enum dvMISC { SHOW_VALUES = 1, NO_LOG = 2, AUTO_VOICE_COMMAND = 4 }
    }

    public class DeviceTypeInfo_m
    {
        public class DeviceTypeInfo
        {
            public enum eDeviceAPI { Not_Set, Plug_In }
            public eDeviceAPI Device_API;
        }
    }

    public class VSVGPairs
    {
        public enum VSVGPairType { SingleValue, Range }

        public class VSPair
        {
            public VSPair(ePairStatusControl statusControl) { ControlStatus = statusControl; }
            public ePairStatusControl ControlStatus;
            public VSVGPairType PairType;
            public double Value;
            public double RangeStart;
            public double RangeEnd;
            public string Status = "";
            public string RangeStatusPrefix = "";
            public string RangeStatusSuffix = "";
            public int RangeStatusDecimals;
            public bool HasScale;
            public bool IncludeValues;
            public ePairControlUse ControlUse;
            public Enums.CAPIControlType Render;
            public Location Render_Location = new Location();
            public List<string> StringList = new List<string>();
            public string StringListAdd { set { StringList.Add(value); } }

            public bool Holds(double value) => PairType == VSVGPairType.SingleValue ? Value == value : value >= RangeStart && value <= RangeEnd;

            /// <summary>The status text shown for a value this pair holds.</summary>
            public string GetStatus(double value) => PairType == VSVGPairType.SingleValue ? Status
                : RangeStatusPrefix + Math.Round(value, RangeStatusDecimals) + RangeStatusSuffix;

            public class Location { public int Row; }
        }

        public class VGPair
        {
            public VSVGPairType PairType;
            public double Set_Value;
            public double RangeStart;
            public double RangeEnd;
            public string Graphic;
        }
    }

    /// <summary>Named objects a plug-in keeps with a device.</summary>
    public class clsPlugExtraData
    {
        private readonly Dictionary<string, object> _named = new Dictionary<string, object>();
        public object GetNamed(string name) => _named.TryGetValue(name, out var value) ? value : null;
        /// <summary>Adds the object under its name, or replaces the one stored there.</summary>
        public void AddNamed(string name, object value) => _named[name] = value;
    }
}

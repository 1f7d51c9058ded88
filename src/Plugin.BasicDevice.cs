/*
 * Creates one host device for a single named capability and returns its reference, or 0 when
 * anything in the process throws. CreateBasicDevice allocates the device through the host
 * interface _hs and stamps it with plugin type, interface name, instance, locations and an address
 * built from _serialNumber and the caller's id. It then saves and empties the device's two pair
 * lists before building new ones. Next it tests the capability string against a fixed set of
 * case-sensitive names, one independent if per name, and adds VSPairs that tie values to status
 * text or controls and VGPairs that tie values or bands to status images. A name that matches
 * nothing leaves a device with no pairs, but its reference is still returned; the play and
 * setStateColor cases read the class's playList and colorList members.
 */
using System;
using System.Collections.Generic;
namespace HSPI_Solnorex
{
    partial class Plugin
    {
        /// <summary>
        /// deviceName is used twice, first to allocate the device and then as its display name.
        /// solnorexId only feeds the address, and capability alone picks which pair set is built.
        /// The return value is the new device reference on success. Any exception thrown on the way
        /// is logged as a warning, and the method then returns 0, so callers can treat 0 as "no
        /// usable device".
        /// </summary>
        public int CreateBasicDevice(string deviceName, string capability, string solnorexId)
        {
            // The try covers device allocation as well as pair building. An exception after
            // NewDeviceRef has run still returns 0, even though the device already exists in the
            // host by then. For example, a null capability throws at the first Equals call, after
            // every property above has been set and saved.
            try
            {
                // NewDeviceRef allocates a device under deviceName and returns its numeric
                // reference, which GetDeviceByRef turns back into an object. The cast to
                // DeviceClass gives access to the get_/set_ accessors used below, and each of them
                // takes _hs as its first argument.
                var dv = (Scheduler.Classes.DeviceClass)_hs.GetDeviceByRef(_hs.NewDeviceRef(deviceName));
                // The reference is read back from the device object instead of being kept from
                // NewDeviceRef. It is the key for every DeviceVSP_ and DeviceVGP_ call below, and
                // it is the success return value.
                int dev_ref = dv.get_Ref(_hs);

                // A fresh DeviceTypeInfo is created and marked with the Plug_In API. Nothing else
                // on it is set before it is applied to the device on the next line but one.
                var DeviceTypeInfo = new HomeSeerAPI.DeviceTypeInfo_m.DeviceTypeInfo();
                DeviceTypeInfo.Device_API = HomeSeerAPI.DeviceTypeInfo_m.DeviceTypeInfo.eDeviceAPI.Plug_In;
                dv.set_DeviceType_Set(_hs, DeviceTypeInfo);

                // Can_Dim is set to false for every capability, including those below that get a
                // range slider or a _Dim control use. The pairs alone decide what controls the
                // device shows.
                dv.set_Can_Dim(_hs, false);
                // Interface and InterfaceInstance bind the device to this plugin's name and to the
                // instance value this plugin object holds in _instance. Devices from two instances
                // therefore carry different instance tags.
                dv.set_Interface(_hs, Utils.PluginName);
                dv.set_InterfaceInstance(_hs, _instance);
                dv.set_Name(_hs, deviceName);
                // Both location fields are copied from Settings at creation time. A later change
                // to Settings does not reach devices already created by this method.
                dv.set_Location(_hs, Settings.Location);
                dv.set_Location2(_hs, Settings.Location2);
                // The address joins the controller serial and the caller's id with an underscore.
                // For example, serial "S1" and id "7" give "S1_7", so the same solnorexId under
                // two different serial numbers yields two different addresses.
                dv.set_Address(_hs, _serialNumber + "_" + solnorexId);
                // Status_Support is switched off, and three MISC flags follow it: SHOW_VALUES and
                // NO_LOG are set, and AUTO_VOICE_COMMAND is cleared. These are applied the same
                // way for every capability.
                dv.set_Status_Support(_hs, false);
                dv.MISC_Set(_hs, HomeSeerAPI.Enums.dvMISC.SHOW_VALUES);
                dv.MISC_Set(_hs, HomeSeerAPI.Enums.dvMISC.NO_LOG);
                dv.MISC_Clear(_hs, HomeSeerAPI.Enums.dvMISC.AUTO_VOICE_COMMAND);
                // The device is saved once, after its properties are set and before any pair is
                // built. Every pair call after this addresses the device through dev_ref, not
                // through the dv object.
                _hs.SaveEventsDevices();
                // Both pair lists are cleared before anything is added, so the blocks below always
                // start from an empty list. Without this, pairs already attached to the device
                // would stay mixed in with the new ones.
                _hs.DeviceVSP_ClearAll(dev_ref, true);
                _hs.DeviceVGP_ClearAll(dev_ref, true);

                // Each capability gets its own if, not an else-if chain. All the names tested in
                // this method are distinct, so at most one block runs per call. String.Equals here
                // is ordinal and case-sensitive, so "securitykeypad" or "switch" match nothing and
                // produce a device with no pairs.
                if (capability.Equals("SecurityKeypad")) {
                    // The two arrays are parallel: index i labels value i + 1, states for the
                    // buttons and statuses for the displayed text. The loop bound comes from
                    // statuses while it indexes states. A shorter states array would therefore
                    // throw IndexOutOfRangeException, which ends in the catch and a return of 0.
                    var states = new string[] { "Disarm", "Arm Night", "Arm Home", "Arm Away" };
                    var statuses = new string[] { "Disarmed", "Armed Night", "Armed Home", "Armed Away" };
                    // Four values are built, 1 through 4, and value 0 gets no pair here. For
                    // example, i = 2 gives value 3, which displays "Armed Home" and carries the
                    // button label "Arm Home".
                    for(int i=0; i< statuses.Length; i++) {
                        // This is a Status-only pair, used for the text shown when the device
                        // value equals i + 1.
                        var colArmRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                        colArmRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colArmRange.Value = Convert.ToDouble(i+1);
                        colArmRange.Status = statuses[i];
                        colArmRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        colArmRange.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colArmRange);

                        // A Control-only pair is added at the same value. Splitting status from
                        // control lets the button read "Arm Away" while the resulting state reads
                        // "Armed Away", with both bound to value 4.
                        var colArmSingle = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                        colArmSingle.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colArmSingle.Value = Convert.ToDouble(i+1);
                        colArmSingle.Status = states[i];
                        colArmSingle.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        colArmSingle.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colArmSingle);
                    }

                    // The statuses variable is reused to hold image file names, and the loop takes
                    // its count from this new four-element array. Value 1 maps to away.png, and
                    // values 2, 3 and 4 all map to armed-away.png.
                    statuses = new string[] { "away.png", "armed-away.png", "armed-away.png", "armed-away.png" };
                    for (int i=0; i< statuses.Length; i++) {
                        var colArmGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                        colArmGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colArmGraph.Set_Value = Convert.ToDouble(i + 1);
                        // Each image path is the shared /images/HomeSeer/status/ prefix plus the
                        // file name, so value 1 resolves to /images/HomeSeer/status/away.png.
                        colArmGraph.Graphic = "/images/HomeSeer/status/" + statuses[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colArmGraph);
                    }
                }

                // The Alarm block builds three combined status-and-control values, 0 Off, 100
                // Strobe and 200 Siren, plus a status-only value 255. It then adds two graphics,
                // where value 0 gets one image and every value from 1 to 255 shares another.
                if (capability.Equals("Alarm"))
                {
                    // The pairs are built as Both, so the same value serves as the displayed
                    // status and as a button. Value 0 is marked with the _Off control use, and the
                    // next two values with _On.
                    var colAlarmRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colAlarmRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAlarmRange.Value = 0d;
                    colAlarmRange.Status = "Off";
                    colAlarmRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colAlarmRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colAlarmRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAlarmRange);

                    // The variable is reassigned to a new VSPair for each value, and each object
                    // is handed to DeviceVSP_AddPair before it is replaced.
                    colAlarmRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colAlarmRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAlarmRange.Value = 100d;
                    colAlarmRange.Status = "Strobe";
                    colAlarmRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colAlarmRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colAlarmRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAlarmRange);

                    colAlarmRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colAlarmRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAlarmRange.Value = 200d;
                    colAlarmRange.Status = "Siren";
                    colAlarmRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colAlarmRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colAlarmRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAlarmRange);

                    // Value 255 is Status-only, so "Both" can be displayed but no button offers
                    // it. It is reached only when the device value is set to 255 from outside
                    // these controls.
                    colAlarmRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colAlarmRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAlarmRange.Value = 255d;
                    colAlarmRange.Status = "Both";
                    colAlarmRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAlarmRange);

                    // Value 0 gets white.png as a single value.
                    var colAlarmGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colAlarmGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAlarmGraph.Set_Value = 0d;
                    colAlarmGraph.Graphic = "/images/HomeSeer/status/white.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colAlarmGraph);

                    // A single range from 1 to 255 gives Strobe (100), Siren (200) and Both (255)
                    // the same image. Any other value in that span, such as 150, also gets the
                    // image although it has no status text.
                    colAlarmGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colAlarmGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colAlarmGraph.RangeStart = 1;
                    colAlarmGraph.RangeEnd = 255;
                    colAlarmGraph.Graphic = "/images/HomeSeer/status/Glass-Breakage.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colAlarmGraph);
                }

                // "speak" and "say" share one block and produce identical devices.
                if (capability.Equals("speak") || capability.Equals("say"))
                {
                    // A single Control pair at value 0 is rendered as a string text box, so the
                    // control takes free text, not a fixed value. "Text" is the label attached to
                    // that box. No Status pair is added, so the device has no status text of its
                    // own.
                    var colSpeakControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colSpeakControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSpeakControl.Value = 0d;
                    colSpeakControl.Status = "Text";
                    colSpeakControl.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colSpeakControl.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_String;
                    colSpeakControl.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colSpeakControl);

                    // Only value 0 has an image, matching the one control value above.
                    var colSpeakGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSpeakGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSpeakGraph.Set_Value = 0d;
                    colSpeakGraph.Graphic = "/images/HomeSeer/status/volumeup.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSpeakGraph);
                }

                // The playAnnouncement block is built like the speak/say block, with the same
                // text-box control at value 0. It differs only in its image, volumedown.png
                // instead of volumeup.png.
                if (capability.Equals("playAnnouncement"))
                {
                    var colSpeakControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colSpeakControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSpeakControl.Value = 0d;
                    colSpeakControl.Status = "Text";
                    colSpeakControl.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colSpeakControl.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_String;
                    colSpeakControl.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colSpeakControl);

                    var colSpeakGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSpeakGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSpeakGraph.Set_Value = 0d;
                    colSpeakGraph.Graphic = "/images/HomeSeer/status/volumedown.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSpeakGraph);
                }

                // The play block turns the class's playList into a pick list. Each entry becomes
                // one control value, and one image range covers all of them.
                if (capability.Equals("play"))
                {
                    // The render type is held in a local variable and applied to every list entry,
                    // so all entries share one Single_Text_from_List control.
                    HomeSeerAPI.Enums.CAPIControlType CTL = HomeSeerAPI.Enums.CAPIControlType.Single_Text_from_List;
                    // Each entry's value is its index. For example, a playList of "A", "B" and "C"
                    // gives control values 0, 1 and 2 with those labels. An empty playList adds no
                    // control pairs, and a null one throws on Length, which ends in the catch and
                    // a return of 0.
                    for (int i = 0; i < playList.Length; i++)
                    {
                        var colListControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                        colListControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colListControl.Value = Convert.ToDouble(i);
                        colListControl.Status = playList[i];
                        colListControl.Render = CTL;
                        colListControl.ControlUse = HomeSeerAPI.ePairControlUse._Play;
                        _hs.DeviceVSP_AddPair(dev_ref, colListControl);
                    }

                    // The image range runs from 0 to playList.Length - 1, so it covers exactly the
                    // values the loop created. With three entries the range is 0 to 2. With an
                    // empty list the range end is -1, below its start of 0.
                    var colListGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colListGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colListGraph.RangeStart = 0;
                    colListGraph.RangeEnd = playList.Length - 1;
                    colListGraph.Graphic = "/images/HomeSeer/status/replay.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colListGraph);
                }

                // The mute block uses two values, 0 and 255. Each value gets a Status pair and a
                // Control pair with different wording, plus one image.
                if (capability.Equals("mute"))
                {
                    // Value 0 displays "Muted".
                    var colMuteRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMuteRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteRange.Value = 0d;
                    colMuteRange.Status = "Muted";
                    colMuteRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMuteRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMuteRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMuteRange);

                    // The "Mute" button carries value 0, the same value whose status reads
                    // "Muted". Pressing it therefore leads to the Muted display.
                    colMuteRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colMuteRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteRange.Value = 0d;
                    colMuteRange.Status = "Mute";
                    colMuteRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMuteRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMuteRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMuteRange);

                    var colMuteGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMuteGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteGraph.Set_Value = 0d;
                    colMuteGraph.Graphic = "/images/HomeSeer/status/mute.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colMuteGraph);

                    // Value 255 displays "UnMuted". Its button "UnMute" follows, carrying the same
                    // value.
                    colMuteRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMuteRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteRange.Value = 255d;
                    colMuteRange.Status = "UnMuted";
                    colMuteRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMuteRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMuteRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMuteRange);

                    colMuteRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colMuteRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteRange.Value = 255d;
                    colMuteRange.Status = "UnMute";
                    colMuteRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMuteRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMuteRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMuteRange);

                    // The 255 image is volumedown.png, and value 0 uses mute.png above. No other
                    // value has an image in this block.
                    colMuteGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMuteGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMuteGraph.Set_Value = 255;
                    colMuteGraph.Graphic = "/images/HomeSeer/status/volumedown.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colMuteGraph);
                }

                // The status block uses three values: 0 for stop, 128 for pause and 255 for play.
                // Each value gets a status word, a button word and an image. For example, value
                // 128 displays "Paused" with pause.png, and its button reads "Pause".
                if (capability.Equals("status"))
                {
                    // The status pairs use past or ongoing wording (Stopped, Paused, Playing), and
                    // the matching Control pairs at the same values use command wording (Stop,
                    // Pause, Play).
                    var colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 0d;
                    colStatusRange.Status = "Stopped";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    // Control pair for value 0, so the Stop button and the Stopped display share
                    // one value.
                    colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 0d;
                    colStatusRange.Status = "Stop";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    var colStatusGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colStatusGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusGraph.Set_Value = 0d;
                    colStatusGraph.Graphic = "/images/HomeSeer/status/stop.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colStatusGraph);

                    // The same status/control/image triple is repeated for 128.
                    colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 128d;
                    colStatusRange.Status = "Paused";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 128d;
                    colStatusRange.Status = "Pause";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    colStatusGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colStatusGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusGraph.Set_Value = 128d;
                    colStatusGraph.Graphic = "/images/HomeSeer/status/pause.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colStatusGraph);

                    // The triple for 255 completes the set. Values other than 0, 128 and 255 match
                    // no pair and no image.
                    colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 255d;
                    colStatusRange.Status = "Playing";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    colStatusRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colStatusRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusRange.Value = 255d;
                    colStatusRange.Status = "Play";
                    colStatusRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colStatusRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colStatusRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colStatusRange);

                    // play.png is tied only to 255, the Playing value.
                    colStatusGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colStatusGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colStatusGraph.Set_Value = 255d;
                    colStatusGraph.Graphic = "/images/HomeSeer/status/play.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colStatusGraph);
                }

                // "Switch" and "tvPower" share one two-state layout: 0 for Off and 255 for On,
                // each a combined status and button with its own image.
                if (capability.Equals("Switch") || capability.Equals("tvPower"))
                {
                    // Both pairs in this block, at 0 and 255, carry the _Off control use.
                    var colSwitchRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colSwitchRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSwitchRange.Value = 0d;
                    colSwitchRange.Status = "Off";
                    colSwitchRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colSwitchRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colSwitchRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSwitchRange);

                    var colSwitchGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSwitchGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSwitchGraph.Set_Value = 0d;
                    colSwitchGraph.Graphic = "/images/HomeSeer/status/off.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colSwitchGraph);

                    // Value 255 is labelled "On". Nothing is defined between 1 and 254.
                    colSwitchRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colSwitchRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSwitchRange.Value = 255d;
                    colSwitchRange.Status = "On";
                    colSwitchRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colSwitchRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colSwitchRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSwitchRange);

                    // on.gif is tied to 255 only. off.gif was tied to 0 above.
                    colSwitchGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSwitchGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSwitchGraph.Set_Value = 255d;
                    colSwitchGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colSwitchGraph);
                }

                // RampRate is a single numeric range with no named values: one combined
                // status-and-control range and one image across the same span.
                if (capability.Equals("RampRate"))
                {
                    var colRampRateRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colRampRateRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colRampRateRange.RangeStart = 0;
                    // 86400 is 24 × 60 × 60, the number of seconds in a day, so the accepted span
                    // runs from zero up to one day.
                    colRampRateRange.RangeEnd = 86400;
                    // The suffix is appended to the number, so a value of 300 displays as "300
                    // Seconds".
                    colRampRateRange.RangeStatusSuffix = " Seconds";
                    colRampRateRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    // The range is entered through a numeric text box, not a slider or buttons.
                    colRampRateRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colRampRateRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colRampRateRange);

                    // A single image covers the whole 0 to 86400 span, so every valid value shows
                    // eject.png.
                    var colRampRateGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colRampRateGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colRampRateGraph.RangeStart = 0;
                    colRampRateGraph.RangeEnd = 86400;
                    colRampRateGraph.Graphic = "/images/HomeSeer/status/eject.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colRampRateGraph);
                }

                // The Polling block has the same layout as RampRate: the same 0 to 86400 range,
                // the same " Seconds" suffix, numeric text box and image. Only the capability name
                // differs.
                if (capability.Equals("Polling"))
                {
                    // The range is built as Both, so the polling value is shown and can also be
                    // typed in.
                    var colPollingRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colPollingRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPollingRange.RangeStart = 0;
                    colPollingRange.RangeEnd = 86400;
                    colPollingRange.RangeStatusSuffix = " Seconds";
                    colPollingRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPollingRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colPollingRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPollingRange);

                    // The image range matches the status range exactly, 0 to 86400.
                    var colPollingGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPollingGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPollingGraph.RangeStart = 0;
                    colPollingGraph.RangeEnd = 86400;
                    colPollingGraph.Graphic = "/images/HomeSeer/status/eject.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPollingGraph);
                }

                // SwitchLevel covers 0 to 100 in three parts: 0 as an "Off" button, 1 to 99 as a
                // slider, and 100 as an "On" button. Images step every ten values. For example, 45
                // displays "Level 45" with dim-40.gif.
                if (capability.Equals("SwitchLevel"))
                {
                    // Value 0 is a single combined status-and-button pair labelled "Off".
                    var colLevelSingle = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colLevelSingle.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colLevelSingle.Value = 0d;
                    colLevelSingle.Status = "Off";
                    colLevelSingle.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colLevelSingle.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colLevelSingle.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colLevelSingle);

                    var colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colLevelGraph.Set_Value = 0d;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/off.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);


                    // The 1 to 99 range is rendered as a slider. The prefix puts "Level " before
                    // the number, so 73 reads "Level 73".
                    var colLevelRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colLevelRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelRange.RangeStart = 1;
                    // The range stops at 99 so that it does not overlap the single "On" value at
                    // 100 added after the images.
                    colLevelRange.RangeEnd = 99;
                    colLevelRange.RangeStatusPrefix = "Level ";
                    colLevelRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colLevelRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colLevelRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colLevelRange);

                    // 1 to 9 use dim-00.gif. The following bands run 10 to 19, 20, 21 to 29, and
                    // so on in tens up to 90 to 99.
                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 1;
                    colLevelGraph.RangeEnd = 9;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-00.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 10;
                    colLevelGraph.RangeEnd = 19;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-10.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    // Value 20 has a one-value band of its own. The next band, 21 to 29, uses the
                    // same dim-20.gif, so 20 through 29 all show that image.
                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 20;
                    colLevelGraph.RangeEnd = 20;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-20.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    // Second band for dim-20.gif, covering 21 to 29.
                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 21;
                    colLevelGraph.RangeEnd = 29;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-20.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 30;
                    colLevelGraph.RangeEnd = 39;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-30.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 40;
                    colLevelGraph.RangeEnd = 49;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-40.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 50;
                    colLevelGraph.RangeEnd = 59;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-50.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 60;
                    colLevelGraph.RangeEnd = 69;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-60.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 70;
                    colLevelGraph.RangeEnd = 79;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-70.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 80;
                    colLevelGraph.RangeEnd = 89;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-80.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLevelGraph.RangeStart = 90;
                    colLevelGraph.RangeEnd = 99;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/dim-90.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);

                    // Value 100 is a combined pair labelled "On", so slider values never reach 100
                    // and the button is the only way to select it.
                    colLevelSingle = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colLevelSingle.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colLevelSingle.Value = 100d;
                    colLevelSingle.Status = "On";
                    colLevelSingle.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colLevelSingle.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colLevelSingle.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colLevelSingle);

                    // on.gif is tied to 100, matching off.gif at 0. Between them, the level images
                    // cover 1 through 99.
                    colLevelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLevelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colLevelGraph.Set_Value = 100d;
                    colLevelGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colLevelGraph);
                }

                // MotionSensor is display-only. Two Status pairs, 0 "inactive" and 255 "active",
                // each come with an image, and no control pair is added, so the device offers no
                // buttons.
                if (capability.Equals("MotionSensor"))
                {
                    // Value 0 reads "inactive" with nomotion.gif.
                    var colMotionRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMotionRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionRange.Value = 0d;
                    colMotionRange.Status = "inactive";
                    colMotionRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMotionRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMotionRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMotionRange);

                    var colMotionGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMotionGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionGraph.Set_Value = 0d;
                    colMotionGraph.Graphic = "/images/HomeSeer/status/nomotion.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colMotionGraph);

                    // Value 255 reads "active" with motion.gif. Values between 1 and 254 have
                    // neither text nor image.
                    colMotionRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMotionRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionRange.Value = 255d;
                    colMotionRange.Status = "active";
                    colMotionRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMotionRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMotionRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMotionRange);

                    colMotionGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMotionGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    // The integer 255 converts implicitly to the double Set_Value, the same as
                    // 255d.
                    colMotionGraph.Set_Value = 255;
                    colMotionGraph.Graphic = "/images/HomeSeer/status/motion.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colMotionGraph);
                }

                // TamperAlert reuses the motion block's variable names and value scheme, status
                // only, with 0 "clear" and 255 "detected". Its images are alarmtest.png and
                // alarm.png.
                if (capability.Equals("TamperAlert"))
                {
                    // Value 0 reads "clear".
                    var colMotionRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMotionRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionRange.Value = 0d;
                    colMotionRange.Status = "clear";
                    colMotionRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMotionRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMotionRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMotionRange);

                    // alarmtest.png is used for the quiet state at 0, and alarm.png for 255.
                    var colMotionGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMotionGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionGraph.Set_Value = 0d;
                    colMotionGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colMotionGraph);

                    colMotionRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colMotionRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionRange.Value = 255d;
                    colMotionRange.Status = "detected";
                    colMotionRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colMotionRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colMotionRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colMotionRange);

                    colMotionGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colMotionGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colMotionGraph.Set_Value = 255;
                    colMotionGraph.Graphic = "/images/HomeSeer/status/alarm.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colMotionGraph);
                }

                // AccelerationSensor repeats the motion labels "inactive" and "active" at 0 and
                // 255, but takes the tamper block's images: alarmtest.png for 0 and alarm.png for
                // 255.
                if (capability.Equals("AccelerationSensor"))
                {
                    var colAccelerationRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colAccelerationRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAccelerationRange.Value = 0d;
                    colAccelerationRange.Status = "inactive";
                    colAccelerationRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colAccelerationRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colAccelerationRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAccelerationRange);

                    // Image for value 0.
                    var colAccelerationGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colAccelerationGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAccelerationGraph.Set_Value = 0d;
                    colAccelerationGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colAccelerationGraph);

                    colAccelerationRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colAccelerationRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAccelerationRange.Value = 255d;
                    colAccelerationRange.Status = "active";
                    colAccelerationRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colAccelerationRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colAccelerationRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colAccelerationRange);

                    colAccelerationGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colAccelerationGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colAccelerationGraph.Set_Value = 255;
                    colAccelerationGraph.Graphic = "/images/HomeSeer/status/alarm.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colAccelerationGraph);
                }

                // The VibrationSensor block builds five status-only values, 0 to 4, from an array
                // index. No control pairs are added.
                if (capability.Equals("VibrationSensor"))
                {
                    // The array position is the value: 0 Stationary, 1 Vibration, 2 Tilt, 3 Drop,
                    // 4 Unknown. Reordering the array changes which value carries which label.
                    var colVibrationSensor = new string[] { "Stationary", "Vibration", "Tilt", "Drop", "Unknown" };
                    for (int i = 0; i < colVibrationSensor.Length; i++)
                    {
                        var colVibrationStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                        colVibrationStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colVibrationStatus.Value = Convert.ToDouble(i);
                        colVibrationStatus.Status = colVibrationSensor[i];
                        colVibrationStatus.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colVibrationStatus);
                    }
                    // The same variable is reloaded with five image names in the same order. The
                    // second loop takes its count from this array, so value 2 (Tilt) gets
                    // swipe-up.png. If the two arrays differed in length, some values would lack
                    // an image or images would exist without a label.
                    colVibrationSensor = new string[] { "red.png", "swipe-left.png", "swipe-up.png", "swipe-down.png", "unknown.png" };
                    for (int i = 0; i < colVibrationSensor.Length; i++)
                    {
                        var colVibrationGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                        colVibrationGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colVibrationGraph.Set_Value = Convert.ToDouble(i);
                        colVibrationGraph.Graphic = "/images/HomeSeer/status/" + colVibrationSensor[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colVibrationGraph);
                    }
                }

                // The SensitivityLevel block maps 0 to 3 to Unknown, Low, Medium and High, each
                // with its own image. Value 0 is display-only, and 1 to 3 can also be chosen as
                // buttons.
                if (capability.Equals("SensitivityLevel"))
                {
                    // The array position is the value. For example, value 2 is "Medium", and its
                    // image below is cyan.png.
                    var colSensitivityLevel = new string[] { "Unknown", "Low", "Medium", "High" };
                    for (int i = 0; i < colSensitivityLevel.Length; i++)
                    {
                        // Index 0 builds a Status-only pair, so "Unknown" can be shown but is
                        // never offered as a button. Indexes 1 to 3 build Both pairs.
                        HomeSeerAPI.VSVGPairs.VSPair colSensitivityStatus = i == 0 ? new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status) : new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                        colSensitivityStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colSensitivityStatus.Value = Convert.ToDouble(i);
                        colSensitivityStatus.Status = colSensitivityLevel[i];
                        colSensitivityStatus.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                        colSensitivityStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                        colSensitivityStatus.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colSensitivityStatus);
                    }
                    // The variable is reused for image names in value order: 0 unknown.png, 1
                    // no-status.png, 2 cyan.png, 3 blue.png.
                    colSensitivityLevel = new string[] { "unknown.png", "no-status.png", "cyan.png", "blue.png" };
                    for (int i = 0; i < colSensitivityLevel.Length; i++)
                    {
                        var colSensitivityGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                        colSensitivityGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colSensitivityGraph.Set_Value = Convert.ToDouble(i);
                        colSensitivityGraph.Graphic = "/images/HomeSeer/status/" + colSensitivityLevel[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colSensitivityGraph);
                    }
                }

                // ThermostatFanMode builds three combined status-and-button values from an array
                // index, each with its own image.
                if (capability.Equals("ThermostatFanMode"))
                {
                    // Values are positions in the array: 0 auto, 1 circulate, 2 on.
                    var colProps = new string[] { "auto", "circulate", "on" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Value = Convert.ToDouble(i);
                        colProp.Status = colProps[i];
                        colProp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        colProp.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                        colProp.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colProp);
                    }
                    // The images follow the same order, so value 1 (circulate) shows
                    // fan-state-low.png.
                    colProps = new string[] {"fan-auto.png", "fan-state-low.png", "fan-on.png" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VGPair();
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Set_Value = Convert.ToDouble(i);
                        colProp.Graphic = "/images/HomeSeer/status/" + colProps[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colProp);
                    }
                }

                // ThermostatMode builds five combined status-and-button values, 0 to 4, each with
                // its own image.
                if (capability.Equals("ThermostatMode"))
                {
                    // Values are array positions: 0 off, 1 auto, 2 cool, 3 heat, 4 eheat.
                    var colProps = new string[] { "off", "auto", "cool", "heat", "eheat" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Value = Convert.ToDouble(i);
                        colProp.Status = colProps[i];
                        colProp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        colProp.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                        // Each of the five buttons is given Render_Location.Row 0, so all carry
                        // the same row setting.
                        colProp.Render_Location.Row = 0;
                        colProp.IncludeValues = false;
                        _hs.DeviceVSP_AddPair(dev_ref, colProp);
                    }
                    // The images follow the label order, so value 4 (eheat) shows AuxHeat.png and
                    // value 0 (off) shows idle.png.
                    colProps = new string[] { "idle.png", "auto-mode.png", "cool.png", "heat.png", "AuxHeat.png" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VGPair();
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Set_Value = Convert.ToDouble(i);
                        colProp.Graphic = "/images/HomeSeer/status/" + colProps[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colProp);
                    }
                }

                // ThermostatOperatingState is display-only. Seven status values, 0 to 6, come from
                // an array index, each with an image.
                if (capability.Equals("ThermostatOperatingState"))
                {
                    // Array positions give the values: 0 idle, 1 vent economizer, 2 pending cool,
                    // 3 cooling, 4 heating, 5 pending heat, 6 fan only.
                    var colProps = new string[] { "idle", "vent economizer", "pending cool", "cooling", "heating", "pending heat", "fan only" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Value = Convert.ToDouble(i);
                        colProp.Status = colProps[i];
                        colProp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        // Render is set to Not_Specified, and IncludeValues is left at its default
                        // in this loop, unlike most other blocks.
                        colProp.Render = HomeSeerAPI.Enums.CAPIControlType.Not_Specified;
                        _hs.DeviceVSP_AddPair(dev_ref, colProp);
                    }
                    // The images pair up by position. For example, 2 (pending cool) gets cool.png
                    // while 3 (cooling) gets cooling.png, and 5 (pending heat) gets heat.png while
                    // 4 (heating) gets heating.png.
                    colProps = new string[] { "idle.png", "fan1.png", "cool.png", "cooling.png", "heating.png", "heat.png", "fan-state-on.png" };
                    for (int i = 0; i < colProps.Length; i++)
                    {
                        var colProp = new HomeSeerAPI.VSVGPairs.VGPair();
                        colProp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProp.Set_Value = Convert.ToDouble(i);
                        colProp.Graphic = "/images/HomeSeer/status/" + colProps[i];
                        _hs.DeviceVGP_AddPair(dev_ref, colProp);
                    }
                }

                // CoolingSetpoint is a single combined status-and-control range from 0 to 100,
                // entered through a numeric text box, with one image. A value outside 0 to 100
                // matches neither the status range nor the image range.
                if (capability.Equals("CoolingSetpoint"))
                {
                    // Built as Both, so the setpoint is displayed and can also be typed in.
                    var colTemp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colTemp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTemp.RangeStart = 0;
                    colTemp.RangeEnd = 100;
                    colTemp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colTemp.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colTemp.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colTemp);

                    // blue.png covers the whole 0 to 100 range.
                    var colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 0;
                    colTempGraph.RangeEnd = 100;
                    colTempGraph.Graphic = "/images/HomeSeer/status/blue.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);
                }

                // HeatingSetpoint has the same layout as CoolingSetpoint, a 0 to 100 text-box
                // range. It differs only in the image, red.png.
                if (capability.Equals("HeatingSetpoint"))
                {
                    var colTemp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colTemp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTemp.RangeStart = 0;
                    colTemp.RangeEnd = 100;
                    colTemp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colTemp.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colTemp.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colTemp);

                    var colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 0;
                    colTempGraph.RangeEnd = 100;
                    // Red image across the heating range.
                    colTempGraph.Graphic = "/images/HomeSeer/status/red.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);
                }

                // ThermostatSetpoint uses the same 0 to 100 numeric range, but the pair is
                // Status-only, so unlike the two blocks above it gets no control.
                if (capability.Equals("ThermostatSetpoint"))
                {
                    // The pair is Status-only, although Render and ControlUse are still set on it.
                    var colTemp = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colTemp.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTemp.RangeStart = 0;
                    colTemp.RangeEnd = 100;
                    colTemp.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colTemp.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colTemp.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colTemp);

                    var colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 0;
                    colTempGraph.RangeEnd = 100;
                    colTempGraph.Graphic = "/images/HomeSeer/status/counters.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);
                }

                // Battery shows any value from 1 to 255 as a percentage. Five image bands cover 0
                // to 100, and one more covers 101 to 255. For example, 50 reads "50%" with
                // battery_50.png.
                if (capability.Equals("Battery"))
                {
                    // First status range, 1 to 100, shown with a "%" suffix.
                    var colBatteryRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colBatteryRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryRange.RangeStart = 1;
                    colBatteryRange.RangeEnd = 100;
                    colBatteryRange.RangeStatusSuffix = "%";
                    // Zero decimals, so a reading such as 57.6 is shown as a whole number.
                    colBatteryRange.RangeStatusDecimals = 0;
                    colBatteryRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colBatteryRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colBatteryRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colBatteryRange);

                    // The bands run 0 to 3, 4 to 36, 37 to 64, 65 to 89 and 90 to 100. Value 0 has
                    // an image here but no status range covers it, so it displays no text.
                    var colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 0;
                    colBatteryGraph.RangeEnd = 3;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_0.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);

                    colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 4;
                    colBatteryGraph.RangeEnd = 36;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);

                    colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 37;
                    colBatteryGraph.RangeEnd = 64;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_50.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);

                    colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 65;
                    colBatteryGraph.RangeEnd = 89;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);

                    colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 90;
                    colBatteryGraph.RangeEnd = 100;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_100.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);

                    // A second status range covers 101 to 255 with the same "%" suffix, so 255
                    // reads "255%".
                    colBatteryRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colBatteryRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryRange.RangeStart = 101;
                    colBatteryRange.RangeEnd = 255;
                    colBatteryRange.RangeStatusSuffix = "%";
                    colBatteryRange.RangeStatusDecimals = 0;
                    colBatteryRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colBatteryRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colBatteryRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colBatteryRange);

                    // Values from 101 to 255 reuse battery_0.png, the same image as 0 to 3.
                    colBatteryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colBatteryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colBatteryGraph.RangeStart = 101;
                    colBatteryGraph.RangeEnd = 255;
                    colBatteryGraph.Graphic = "/images/HomeSeer/status/battery_0.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colBatteryGraph);
                }

                // IlluminanceMeasurement and ActivityLevel share one block. A status range
                // spanning the whole Int32 range gives every reading a text, and twelve image
                // bands between 0 and 101 pick the picture.
                if (capability.Equals("IlluminanceMeasurement") || capability.Equals("ActivityLevel"))
                {
                    // Status-only, so readings are displayed and never sent as controls.
                    var colLumRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colLumRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // Int32.MinValue to Int32.MaxValue means any integer-sized reading, positive
                    // or negative, falls inside the range.
                    colLumRange.RangeStart = Int32.MinValue;
                    colLumRange.RangeEnd = Int32.MaxValue;
                    // The suffix carries the @S@ token, and HasScale is set on this pair. Those
                    // two settings appear together in every block here that uses the token.
                    colLumRange.RangeStatusSuffix = " @S@";
                    colLumRange.RangeStatusDecimals = 0;
                    colLumRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colLumRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colLumRange.IncludeValues = true;
                    colLumRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colLumRange);

                    // First band, 0 to 5. A negative reading, or one above 101, falls in no band
                    // and gets no image.
                    var colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 0;
                    colLumGraph.RangeEnd = 5;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-00.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // Each band after the first starts 0.00000001 above the previous band's end,
                    // so an exact boundary belongs to the lower band. 10 falls in 5.00000001 to 10
                    // and shows luminance-6-25.png, while 10.5 falls in the next band and shows
                    // luminance-18-75.png.
                    colLumGraph.RangeStart = 5.00000001;
                    colLumGraph.RangeEnd = 10;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-6-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 10.00000001;
                    colLumGraph.RangeEnd = 23;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-18-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    // The 23 to 26 band and the 26 to 30 band after it both use
                    // luminance-31-25.png, so 23.00000001 through 30 show one image.
                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 23.00000001;
                    colLumGraph.RangeEnd = 26;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-31-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    // Second band for luminance-31-25.png.
                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 26.00000001;
                    colLumGraph.RangeEnd = 30;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-31-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 30.00000001;
                    colLumGraph.RangeEnd = 47;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-43-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 47.00000001;
                    colLumGraph.RangeEnd = 51;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-50.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 51.00000001;
                    colLumGraph.RangeEnd = 57;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-56-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 57.00000001;
                    colLumGraph.RangeEnd = 73;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-68-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 73.00000001;
                    colLumGraph.RangeEnd = 76;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 76.00000001;
                    colLumGraph.RangeEnd = 82;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-81-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 82.00000001;
                    colLumGraph.RangeEnd = 94;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-93-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 94.00000001;
                    colLumGraph.RangeEnd = 101;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-100.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);
                }

                // TiltAngle reuses the illuminance status range and image set, but multiplies
                // every band edge by 3.6. The 0 to 101 bands therefore become roughly 0 to 363.6,
                // a degree scale.
                if (capability.Equals("TiltAngle"))
                {
                    // percentTilt is 360 / 100 = 3.6, the factor that turns a percentage band edge
                    // into degrees. For example, the 23 to 26 band becomes 82.8 to 93.6, so a tilt
                    // of 90 shows luminance-31-25.png.
                    var percentTilt = 360d / 100d;
                    var colLumRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colLumRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumRange.RangeStart = Int32.MinValue;
                    colLumRange.RangeEnd = Int32.MaxValue;
                    colLumRange.RangeStatusSuffix = " @S@";
                    colLumRange.RangeStatusDecimals = 0;
                    colLumRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colLumRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colLumRange.IncludeValues = true;
                    colLumRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colLumRange);

                    // First band, 0 to 5 × 3.6 = 18.
                    var colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 0;
                    colLumGraph.RangeEnd = 5 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-00.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // The start is 5.00000001 × 3.6, about 18.000000036, so a tilt of exactly 18
                    // stays in the first band. Every later band keeps this offset in the same way.
                    colLumGraph.RangeStart = 5.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 10 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-6-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 10.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 23 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-18-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // 23.00000001 × 3.6 to 26 × 3.6, about 82.8 to 93.6.
                    colLumGraph.RangeStart = 23.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 26 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-31-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 26.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 30 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-31-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 30.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 47 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-43-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 47.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 51 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-50.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 51.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 57 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-56-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 57.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 73 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-68-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 73.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 76 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 76.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 82 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-81-25.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 82.00000001 * percentTilt;
                    colLumGraph.RangeEnd = 94 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-93-75.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);

                    // The last band starts at about 338.4 and ends at 101 × 3.6 = 363.6.
                    colLumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colLumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colLumGraph.RangeStart = 94.00000001 * percentTilt;
                    // The end is above 360, so a reading of 360 still falls inside a band.
                    colLumGraph.RangeEnd = 101 * percentTilt;
                    colLumGraph.Graphic = "/images/HomeSeer/status/luminance-100.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colLumGraph);
                }

                // AtmosphericPressure is a display-only status range over the whole Int32 span,
                // with one image for every value.
                if (capability.Equals("AtmosphericPressure"))
                {
                    // The suffix is literal " mb", and HasScale is false. This differs from the
                    // @S@ blocks, which set HasScale true.
                    var colPresRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPresRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresRange.RangeStart = Int32.MinValue;
                    colPresRange.RangeEnd = Int32.MaxValue;
                    colPresRange.RangeStatusSuffix = " mb";
                    colPresRange.RangeStatusDecimals = 0;
                    colPresRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPresRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colPresRange.IncludeValues = true;
                    colPresRange.HasScale = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresRange);

                    // One image over the full Int32 span, so every reading shows alarmco.png.
                    var colPresGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresGraph.RangeStart = Int32.MinValue;
                    colPresGraph.RangeEnd = Int32.MaxValue;
                    colPresGraph.Graphic = "/images/HomeSeer/status/alarmco.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresGraph);
                }

                // WeatherConditions has the same layout as the pressure block: a full-span status
                // range, zero decimals, HasScale false and one image for all values. It adds no
                // unit text of its own.
                if (capability.Equals("WeatherConditions"))
                {
                    var colPresRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPresRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresRange.RangeStart = Int32.MinValue; ;
                    colPresRange.RangeEnd = Int32.MaxValue; ;
                    colPresRange.RangeStatusSuffix = "";
                    colPresRange.RangeStatusDecimals = 0;
                    colPresRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPresRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colPresRange.IncludeValues = true;
                    colPresRange.HasScale = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresRange);

                    // daytime.png covers every value, so the image never changes with the reading.
                    var colPresGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresGraph.RangeStart = Int32.MinValue;
                    colPresGraph.RangeEnd = Int32.MaxValue;
                    colPresGraph.Graphic = "/images/HomeSeer/status/daytime.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresGraph);
                }

                // WindDirection is a status range from 0 to 360 with a " deg" suffix and one
                // image. Readings outside 0 to 360 have neither text nor image.
                if (capability.Equals("WindDirection"))
                {
                    var colWindRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colWindRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // 0 to 360 spans a full circle. The values 0 and 360 both fall inside the
                    // range.
                    colWindRange.RangeStart = 0;
                    colWindRange.RangeEnd = 360;
                    colWindRange.RangeStatusSuffix = " deg";
                    colWindRange.RangeStatusDecimals = 0;
                    colWindRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colWindRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colWindRange.IncludeValues = true;
                    colWindRange.HasScale = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colWindRange);

                    var colWindGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colWindGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colWindGraph.RangeStart = 0;
                    colWindGraph.RangeEnd = 360;
                    colWindGraph.Graphic = "/images/HomeSeer/status/replay.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colWindGraph);
                }

                // WindSpeed is a status range from 0 to 100 with a " mph" suffix, shown to one
                // decimal, with one image over the same span.
                if (capability.Equals("WindSpeed"))
                {
                    var colWindRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colWindRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colWindRange.RangeStart = 0;
                    colWindRange.RangeEnd = 100;
                    colWindRange.RangeStatusSuffix = " mph";
                    // One decimal place, so a reading such as 12.3 keeps its tenths instead of
                    // showing as 12.
                    colWindRange.RangeStatusDecimals = 1;
                    colWindRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colWindRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colWindRange.IncludeValues = true;
                    colWindRange.HasScale = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colWindRange);

                    var colWindGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colWindGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colWindGraph.RangeStart = 0;
                    colWindGraph.RangeEnd = 100;
                    colWindGraph.Graphic = "/images/HomeSeer/status/repeat.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colWindGraph);
                }

                // RelativeHumidityMeasurement is a full Int32 status range with a literal "%"
                // suffix and HasScale false. One image covers the same span, so every reading
                // shows water.gif.
                if (capability.Equals("RelativeHumidityMeasurement"))
                {
                    var colHumRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colHumRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colHumRange.RangeStart = Int32.MinValue; 
                    colHumRange.RangeEnd = Int32.MaxValue; 
                    colHumRange.RangeStatusSuffix = "%";
                    colHumRange.RangeStatusDecimals = 0;
                    colHumRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colHumRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colHumRange.IncludeValues = true;
                    colHumRange.HasScale = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colHumRange);

                    var colHumGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colHumGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colHumGraph.RangeStart = Int32.MinValue;
                    colHumGraph.RangeEnd = Int32.MaxValue;
                    colHumGraph.Graphic = "/images/HomeSeer/status/water.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colHumGraph);
                }

                // TemperatureMeasurement is a full-span status range with the @S@ suffix. Twelve
                // image bands run from -50 to 150.99999999. For example, 72 falls in 66 to
                // 75.99999999 and shows Thermometer-70.png.
                if (capability.Equals("TemperatureMeasurement"))
                {
                    // Status-only, over the whole Int32 range, so any reading has text even where
                    // no image band applies.
                    var colTempRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colTempRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempRange.RangeStart = Int32.MinValue;
                    colTempRange.RangeEnd = Int32.MaxValue;
                    colTempRange.RangeStatusSuffix = " @S@";
                    colTempRange.RangeStatusDecimals = 0;
                    colTempRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colTempRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colTempRange.IncludeValues = true;
                    colTempRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colTempRange);

                    // The first band, -50 to 5, is the widest of the ten-degree set. Readings
                    // below -50 get no image.
                    var colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = -50;
                    colTempGraph.RangeEnd = 5;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-00.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    // 5.00000001 to 15.99999999 keeps 5 in the band below. From 16 on, each band
                    // starts on a whole number and ends just below the next start.
                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 5.00000001;
                    colTempGraph.RangeEnd = 15.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-10.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    // Every band from 16 upward is ten wide: 16, 26, 36 and so on, up to 96.
                    colTempGraph.RangeStart = 16;
                    colTempGraph.RangeEnd = 25.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-20.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 26;
                    colTempGraph.RangeEnd = 35.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-30.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 36;
                    colTempGraph.RangeEnd = 45.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-40.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 46;
                    colTempGraph.RangeEnd = 55.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-50.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 56;
                    colTempGraph.RangeEnd = 65.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-60.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 66;
                    colTempGraph.RangeEnd = 75.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-70.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 76;
                    colTempGraph.RangeEnd = 85.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-80.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 86;
                    colTempGraph.RangeEnd = 95.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-90.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 96;
                    colTempGraph.RangeEnd = 104.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-100.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);

                    // The top band is wider, 105 to 150.99999999. A reading above 150.99999999 has
                    // no image.
                    colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 105;
                    colTempGraph.RangeEnd = 150.99999999;
                    colTempGraph.Graphic = "/images/HomeSeer/status/Thermometer-110.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);
                }

                // EnergyMeter is a full-span status range with the @S@ suffix, three decimals and
                // one image. For example, a reading of 1.2345 is shown to three decimal places.
                if (capability.Equals("EnergyMeter"))
                {
                    var colPowRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPowRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowRange.RangeStart = Int32.MinValue;
                    colPowRange.RangeEnd = Int32.MaxValue;
                    colPowRange.RangeStatusSuffix = " @S@";
                    colPowRange.RangeStatusDecimals = 3;
                    colPowRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPowRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colPowRange.IncludeValues = true;
                    colPowRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPowRange);

                    var colPowGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPowGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowGraph.RangeStart = Int32.MinValue;
                    colPowGraph.RangeEnd = Int32.MaxValue;
                    colPowGraph.Graphic = "/images/HomeSeer/status/electricity.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colPowGraph);
                }

                // PowerMeter has the same layout as EnergyMeter, with the same range, three
                // decimals, @S@ suffix and electricity.gif. Only the capability name differs.
                if (capability.Equals("PowerMeter"))
                {
                    var colPowRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPowRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowRange.RangeStart = Int32.MinValue;
                    colPowRange.RangeEnd = Int32.MaxValue;
                    colPowRange.RangeStatusSuffix = " @S@";
                    colPowRange.RangeStatusDecimals = 3;
                    colPowRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPowRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colPowRange.IncludeValues = true;
                    colPowRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPowRange);

                    var colPowGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPowGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowGraph.RangeStart = Int32.MinValue;
                    colPowGraph.RangeEnd = Int32.MaxValue;
                    colPowGraph.Graphic = "/images/HomeSeer/status/electricity.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colPowGraph);
                }

                // VoltageMeasurement is a third copy of the meter layout: full Int32 status range,
                // three decimals, @S@ suffix and electricity.gif.
                if (capability.Equals("VoltageMeasurement"))
                {
                    var colPowRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPowRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowRange.RangeStart = Int32.MinValue;
                    colPowRange.RangeEnd = Int32.MaxValue;
                    colPowRange.RangeStatusSuffix = " @S@";
                    colPowRange.RangeStatusDecimals = 3;
                    colPowRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colPowRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colPowRange.IncludeValues = true;
                    colPowRange.HasScale = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPowRange);

                    var colPowGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPowGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPowGraph.RangeStart = Int32.MinValue;
                    colPowGraph.RangeEnd = Int32.MaxValue;
                    colPowGraph.Graphic = "/images/HomeSeer/status/electricity.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colPowGraph);
                }

                // HoldableButton shows values 1 to 5 as "Button n", with one image over the same
                // span. A value of 3 reads "Button 3". Values outside 1 to 5 have no text.
                if (capability.Equals("HoldableButton"))
                {
                    var colButtonRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colButtonRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonRange.RangeStart = 1;
                    colButtonRange.RangeEnd = 5;
                    // The prefix goes before the number, so the label is built from the value
                    // itself, not from a fixed list.
                    colButtonRange.RangeStatusPrefix = "Button ";
                    colButtonRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colButtonRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colButtonRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colButtonRange);

                    var colButtonGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colButtonGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonGraph.RangeStart = 1;
                    colButtonGraph.RangeEnd = 5;
                    colButtonGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colButtonGraph);
                }

                // PushableButton has the same 1 to 5 "Button n" layout as HoldableButton,
                // status-only, with on.gif.
                if (capability.Equals("PushableButton"))
                {
                    var colButtonRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colButtonRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonRange.RangeStart = 1;
                    colButtonRange.RangeEnd = 5;
                    colButtonRange.RangeStatusPrefix = "Button ";
                    colButtonRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colButtonRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colButtonRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colButtonRange);

                    var colButtonGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colButtonGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonGraph.RangeStart = 1;
                    colButtonGraph.RangeEnd = 5;
                    colButtonGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colButtonGraph);
                }

                // ReleasableButton is a third identical copy of the button layout.
                if (capability.Equals("ReleasableButton"))
                {
                    var colButtonRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colButtonRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonRange.RangeStart = 1;
                    colButtonRange.RangeEnd = 5;
                    colButtonRange.RangeStatusPrefix = "Button ";
                    colButtonRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colButtonRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colButtonRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colButtonRange);

                    var colButtonGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colButtonGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colButtonGraph.RangeStart = 1;
                    colButtonGraph.RangeEnd = 5;
                    colButtonGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colButtonGraph);
                }

                // ContactSensor is display-only, with 0 "closed" and 255 "open", each with an
                // image. No control pair is added.
                if (capability.Equals("ContactSensor"))
                {
                    var colContactRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colContactRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colContactRange.Value = 0d;
                    colContactRange.Status = "closed";
                    colContactRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colContactRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colContactRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colContactRange);

                    var colContactGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colContactGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colContactGraph.Set_Value = 0d;
                    colContactGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colContactGraph);

                    // Value 255 reads "open". Values from 1 to 254 have neither text nor image.
                    colContactRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colContactRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colContactRange.Value = 255d;
                    colContactRange.Status = "open";
                    colContactRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colContactRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colContactRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colContactRange);

                    colContactGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colContactGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colContactGraph.Set_Value = 255;
                    colContactGraph.Graphic = "/images/HomeSeer/status/alarm.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colContactGraph);
                }

                // The Valve block uses the two values 0 and 255. Each has a status word ("closed"
                // or "opened"), a button word ("close" or "open") and an image.
                if (capability.Equals("Valve"))
                {
                    var colValveRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colValveRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveRange.Value = 0d;
                    colValveRange.Status = "closed";
                    colValveRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colValveRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colValveRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colValveRange);

                    // Control pair at 0 labelled "close", so pressing it selects the value whose
                    // status reads "closed".
                    colValveRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colValveRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveRange.Value = 0d;
                    colValveRange.Status = "close";
                    colValveRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colValveRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colValveRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colValveRange);

                    // off.gif for 0, and on.gif for 255 further down.
                    var colValveGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colValveGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveGraph.Set_Value = 0d;
                    colValveGraph.Graphic = "/images/HomeSeer/status/off.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colValveGraph);

                    colValveRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colValveRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveRange.Value = 255d;
                    colValveRange.Status = "opened";
                    colValveRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colValveRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colValveRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colValveRange);

                    colValveRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colValveRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveRange.Value = 255d;
                    colValveRange.Status = "open";
                    colValveRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colValveRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colValveRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colValveRange);

                    colValveGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colValveGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colValveGraph.Set_Value = 255;
                    colValveGraph.Graphic = "/images/HomeSeer/status/on.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colValveGraph);
                }

                // IrrigationSchedule uses three negative single values for named modes (-1 auto,
                // -2 evenDays, -3 oddDays) and a 0 to 999 range for a numeric interval, all as
                // combined status-and-control pairs.
                if (capability.Equals("IrrigationSchedule"))
                {
                    var colScheduleRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colScheduleRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    // The named modes sit below zero, so none of them can be mistaken for an
                    // interval value in the 0 to 999 range.
                    colScheduleRange.Value = -1;
                    colScheduleRange.Status = "auto";
                    colScheduleRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colScheduleRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colScheduleRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colScheduleRange);

                    colScheduleRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colScheduleRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colScheduleRange.Value = -2;
                    colScheduleRange.Status = "evenDays";
                    colScheduleRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colScheduleRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colScheduleRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colScheduleRange);

                    colScheduleRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colScheduleRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colScheduleRange.Value = -3;
                    colScheduleRange.Status = "oddDays";
                    colScheduleRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colScheduleRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colScheduleRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colScheduleRange);

                    // The interval is a Range pair typed into a numeric text box. Its Status is
                    // also set to "interval".
                    colScheduleRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colScheduleRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colScheduleRange.RangeStart = 0;
                    colScheduleRange.RangeEnd = 999;
                    colScheduleRange.Status = "interval";
                    colScheduleRange.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colScheduleRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colScheduleRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colScheduleRange);

                    // One image band from -3 to 999 covers the three named modes and the whole
                    // interval range.
                    var colScheduleGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colScheduleGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colScheduleGraph.RangeStart = -3;
                    colScheduleGraph.RangeEnd = 999;
                    colScheduleGraph.Graphic = "/images/HomeSeer/status/water.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colScheduleGraph);
                }

                // IrrigationMode pairs a command button with a resulting status at each of three
                // values: 0 resume/auto, 100 cancel/canceled, 200 delay/delayed. For example,
                // pressing "cancel" selects 100, which reads "canceled".
                if (capability.Equals("IrrigationMode"))
                {
                    // Control pair at 0 labelled "resume".
                    var colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 0;
                    colModeControl.Status = "resume";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    // Status pair at the same value 0, reading "auto". The Status pairs in this
                    // block set no Render.
                    colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 0;
                    colModeControl.Status = "auto";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 100;
                    colModeControl.Status = "cancel";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 100;
                    colModeControl.Status = "canceled";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 200;
                    colModeControl.Status = "delay";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    colModeControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colModeControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colModeControl.Value = 200;
                    colModeControl.Status = "delayed";
                    colModeControl.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colModeControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colModeControl);

                    // One image over 0 to 200 covers all three values, and anything between them.
                    var colModeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colModeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colModeGraph.RangeStart = 0;
                    colModeGraph.RangeEnd = 200;
                    colModeGraph.Graphic = "/images/HomeSeer/status/timers.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colModeGraph);
                }

                // WaterSensor is display-only, with 0 "dry" and 255 "wet", each with an image.
                if (capability.Equals("WaterSensor"))
                {
                    var colWaterRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colWaterRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colWaterRange.Value = 0d;
                    colWaterRange.Status = "dry";
                    colWaterRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colWaterRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colWaterRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colWaterRange);

                    var colWaterGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colWaterGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colWaterGraph.Set_Value = 0d;
                    colWaterGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colWaterGraph);

                    colWaterRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colWaterRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colWaterRange.Value = 255d;
                    colWaterRange.Status = "wet";
                    colWaterRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colWaterRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colWaterRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colWaterRange);

                    colWaterGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colWaterGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colWaterGraph.Set_Value = 255;
                    colWaterGraph.Graphic = "/images/HomeSeer/status/alarm.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colWaterGraph);
                }

                // "currentAlbum" and "trackImageHtml" share one status range from 0 to 1000 and a
                // single image. No status text is given, so the range has neither label, prefix
                // nor suffix.
                if (capability.Equals("currentAlbum") || capability.Equals("trackImageHtml"))
                {
                    // Status-only, so the value is displayed and never offered as a control.
                    var colImageRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colImageRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colImageRange.RangeStart = 0;
                    colImageRange.RangeEnd = 1000;
                    colImageRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colImageRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colImageRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colImageRange);

                    var colImageGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colImageGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colImageGraph.RangeStart = 0;
                    colImageGraph.RangeEnd = 1000;
                    colImageGraph.Graphic = "/images/HomeSeer/status/record.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colImageGraph);
                }

                // trackDescription is a single Control range from 0 to 1000, rendered as one
                // button, plus one image. No Status pair is added.
                if (capability.Equals("trackDescription"))
                {
                    // A Control-only range with a "Next Track" label, marked with the _Play
                    // control use.
                    var colTrackRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colTrackRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTrackRange.RangeStart = 0;
                    colTrackRange.RangeEnd = 1000;
                    colTrackRange.Status = "Next Track";
                    colTrackRange.ControlUse = HomeSeerAPI.ePairControlUse._Play;
                    colTrackRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colTrackRange.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colTrackRange);

                    var colTrackGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTrackGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTrackGraph.RangeStart = 0;
                    colTrackGraph.RangeEnd = 1000;
                    colTrackGraph.Graphic = "/images/HomeSeer/status/fastforward.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTrackGraph);
                }

                // The track block has the same free-text control as speak: a Control pair at 0
                // rendered as a string text box, plus an image at 0.
                if (capability.Equals("track"))
                {
                    var colTrackControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colTrackControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colTrackControl.Value = 0;
                    colTrackControl.Status = "Text";
                    colTrackControl.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colTrackControl.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_String;
                    colTrackControl.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, colTrackControl);

                    var colTrackGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTrackGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colTrackGraph.Set_Value = 0;
                    colTrackGraph.Graphic = "/images/HomeSeer/status/fastforward.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTrackGraph);
                }

                // ThreeAxis is a status range from 0 to 1000 with one image and no text of its
                // own.
                if (capability.Equals("ThreeAxis"))
                {
                    var colPosRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPosRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPosRange.RangeStart = 0;
                    colPosRange.RangeEnd = 1000;
                    colPosRange.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colPosRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPosRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPosRange);

                    var colPosGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPosGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPosGraph.RangeStart = 0;
                    colPosGraph.RangeEnd = 1000;
                    // This image comes from the /images/HomeSeer/classic/ folder, while every
                    // other block in this method uses /status/.
                    colPosGraph.Graphic = "/images/HomeSeer/classic/angle-position.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPosGraph);
                }

                // ColorTemperature is a combined status-and-control range from 0 to 100000,
                // entered through a numeric text box and marked _ColorControl, with one image over
                // the same span.
                if (capability.Equals("ColorTemperature"))
                {
                    var colTempRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colTempRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempRange.RangeStart = 0;
                    colTempRange.RangeEnd = 100000;
                    colTempRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colTempRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colTempRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colTempRange);

                    var colTempGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colTempGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colTempGraph.RangeStart = 0;
                    colTempGraph.RangeEnd = 100000;
                    colTempGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colTempGraph);
                }

                // colorMode is a status-only 0 to 100000 range marked _ColorControl, with no
                // Render and no text, plus one image.
                if (capability.Equals("colorMode"))
                {
                    var colCategoryRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colCategoryRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colCategoryRange.RangeStart = 0;
                    colCategoryRange.RangeEnd = 100000;
                    colCategoryRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colCategoryRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colCategoryRange);

                    var colCategoryGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colCategoryGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colCategoryGraph.RangeStart = 0;
                    colCategoryGraph.RangeEnd = 100000;
                    colCategoryGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colCategoryGraph);
                }

                // colorName has the same status-only 0 to 100000 range as colorMode, with
                // refresh.png instead.
                if (capability.Equals("colorName"))
                {
                    var colChannelRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colChannelRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colChannelRange.RangeStart = 0;
                    colChannelRange.RangeEnd = 100000;
                    colChannelRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colChannelRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colChannelRange);

                    var colChannelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colChannelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colChannelGraph.RangeStart = 0;
                    colChannelGraph.RangeEnd = 100000;
                    colChannelGraph.Graphic = "/images/HomeSeer/status/refresh.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colChannelGraph);
                }

                // RGB is one combined range rendered as a color picker, with one image over the
                // same span.
                if (capability.Equals("RGB"))
                {
                    var colPresetRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colPresetRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresetRange.RangeStart = 0;
                    // 16777215 is 0xFFFFFF, the largest value that fits in 24 bits. Any packed
                    // 8-bit red/green/blue triple fits, for example 0xFF8000 = 16744448.
                    colPresetRange.RangeEnd = 16777215;
                    colPresetRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colPresetRange.Render = HomeSeerAPI.Enums.CAPIControlType.Color_Picker;
                    colPresetRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresetRange);

                    var colPresetGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colPresetGraph.RangeStart = 0;
                    colPresetGraph.RangeEnd = 16777215;
                    colPresetGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetGraph);
                }

                // tvChannel shows the channel as a 0 to 10000 numeric status and adds two step
                // buttons at negative values. Because the buttons sit outside the channel range, a
                // button value can never be read as a channel number.
                if (capability.Equals("tvChannel"))
                {
                    // Status-only range with TextBox_Number render and the _Dim control use.
                    var colChannelStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colChannelStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colChannelStatus.RangeStart = 0;
                    colChannelStatus.RangeEnd = 10000;
                    colChannelStatus.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colChannelStatus.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    colChannelStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colChannelStatus);

                    // The "Down" button carries -100.
                    var colChannelControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colChannelControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colChannelControl.Value = -100;
                    colChannelControl.Status = "Down";
                    colChannelControl.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colChannelControl.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colChannelControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colChannelControl);

                    // The "Up" button carries -200. Both values lie outside the 0 to 10000 status
                    // range.
                    colChannelControl = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colChannelControl.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colChannelControl.Value = -200;
                    colChannelControl.Status = "Up";
                    colChannelControl.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    colChannelControl.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colChannelControl.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colChannelControl);

                    // The image covers 0 to 10000 only, so the two negative button values get no
                    // image.
                    var colChannelGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colChannelGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colChannelGraph.RangeStart = 0;
                    colChannelGraph.RangeEnd = 10000;
                    colChannelGraph.Graphic = "/images/HomeSeer/status/partitiondisarmed.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colChannelGraph);
                }

                // The volume block has a combined 0 to 100 numeric range plus "Down" (-100) and
                // "Up" (-200) step buttons outside that range, and one image across 0 to 100.
                if (capability.Equals("volume"))
                {
                    // The level is a Both range marked _ColorControl, typed into a numeric text
                    // box.
                    var volumeRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    volumeRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    volumeRange.RangeStart = 0;
                    volumeRange.RangeEnd = 100;
                    volumeRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    volumeRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    volumeRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, volumeRange);

                    // The step buttons use the same -100 and -200 values as tvChannel, with
                    // IncludeValues false.
                    volumeRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    volumeRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    volumeRange.Value = -100;
                    volumeRange.Status = "Down";
                    volumeRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    volumeRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    volumeRange.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, volumeRange);

                    volumeRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    volumeRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    volumeRange.Value = -200;
                    volumeRange.Status = "Up";
                    volumeRange.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                    volumeRange.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    volumeRange.IncludeValues = false;
                    _hs.DeviceVSP_AddPair(dev_ref, volumeRange);

                    var volumeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    volumeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    volumeGraph.RangeStart = 0;
                    volumeGraph.RangeEnd = 100;
                    volumeGraph.Graphic = "/images/HomeSeer/status/volumedown.png";
                    _hs.DeviceVGP_AddPair(dev_ref, volumeGraph);
                }

                // speachVolume, spelled as tested, gets only the 0 to 100 combined range and an
                // image, with no step buttons. A caller passing "speechVolume" matches nothing.
                if (capability.Equals("speachVolume"))
                {
                    var volumeRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    volumeRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    volumeRange.RangeStart = 0;
                    volumeRange.RangeEnd = 100;
                    volumeRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    volumeRange.Render = HomeSeerAPI.Enums.CAPIControlType.TextBox_Number;
                    volumeRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, volumeRange);

                    var volumeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    volumeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    volumeGraph.RangeStart = 0;
                    volumeGraph.RangeEnd = 100;
                    volumeGraph.Graphic = "/images/HomeSeer/status/volumeup.png";
                    _hs.DeviceVGP_AddPair(dev_ref, volumeGraph);
                }

                // hue is a combined 0 to 360 slider marked _ColorControl, with one image over the
                // same span.
                if (capability.Equals("hue"))
                {
                    var colHueRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colHueRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colHueRange.RangeStart = 0;
                    colHueRange.RangeEnd = 360;
                    colHueRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colHueRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colHueRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colHueRange);

                    var colHueGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colHueGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colHueGraph.RangeStart = 0;
                    colHueGraph.RangeEnd = 360;
                    colHueGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colHueGraph);
                }

                // saturation is a combined 0 to 100 slider, otherwise built like hue.
                if (capability.Equals("saturation"))
                {
                    var colSatRange = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colSatRange.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colSatRange.RangeStart = 0;
                    colSatRange.RangeEnd = 100;
                    colSatRange.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colSatRange.Render = HomeSeerAPI.Enums.CAPIControlType.ValuesRangeSlider;
                    colSatRange.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSatRange);

                    var colSatGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSatGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colSatGraph.RangeStart = 0;
                    colSatGraph.RangeEnd = 100;
                    colSatGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSatGraph);
                }

                // setStateColor puts "Random" at value 0, then one list entry per name in the
                // class's colorList at values starting from 1. Images cover 0, and 1 to 1000.
                if (capability.Equals("setStateColor"))
                {
                    // Value 0 is a combined button labelled "Random".
                    var colProps = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                    colProps.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colProps.Value = 0d;
                    colProps.Status = "Random";
                    colProps.ControlUse = HomeSeerAPI.ePairControlUse._ColorControl;
                    colProps.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colProps.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colProps);

                    var colGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colGraph.Set_Value = 0d;
                    colGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colGraph);

                    // colorList order decides the values. The first entry becomes 1, the second 2,
                    // and so on.
                    foreach (string cl in colorList)
                    {
                        // IndexOf returns the first matching position, so a repeated name reuses
                        // its first value. For example, "Red", "Green", "Red" give 1, 2 and 1, and
                        // the second "Red" adds another pair at value 1. IndexOf also scans the
                        // list again on every pass.
                        int colorID = colorList.IndexOf(cl) + 1;
                        colProps = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                        colProps.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colProps.Value = colorID;
                        colProps.Status = cl;
                        colProps.ControlUse = HomeSeerAPI.ePairControlUse._On;
                        colProps.Render = HomeSeerAPI.Enums.CAPIControlType.Single_Text_from_List;
                        // Each pair's string list gets its own name, alongside the Status text and
                        // the Single_Text_from_List render.
                        colProps.StringListAdd = cl;
                        colProps.IncludeValues = true;
                        _hs.DeviceVSP_AddPair(dev_ref, colProps);
                    }

                    // One image band from 1 to 1000 covers the color values. Entries past the
                    // thousandth would get values without an image.
                    colGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.Range;
                    colGraph.RangeStart = 1;
                    colGraph.RangeEnd = 1000;
                    colGraph.Graphic = "/images/HomeSeer/status/custom-color.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colGraph);
                }

                // PresenceSensor displays 0 "not present" and 255 "present", each with an image.
                // It also adds two separate buttons: "arrived" carries 255 and "departed" carries
                // 0.
                if (capability.Equals("PresenceSensor"))
                {
                    var colPresenceStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPresenceStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceStatus.Value = 0d;
                    colPresenceStatus.Status = "not present";
                    colPresenceStatus.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colPresenceStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPresenceStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresenceStatus);

                    var colPresenceGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresenceGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceGraph.Set_Value = 0d;
                    colPresenceGraph.Graphic = "/images/HomeSeer/status/away.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresenceGraph);

                    colPresenceStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPresenceStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceStatus.Value = 255d;
                    colPresenceStatus.Status = "present";
                    colPresenceStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colPresenceStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPresenceStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresenceStatus);

                    colPresenceGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresenceGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceGraph.Set_Value = 255d;
                    colPresenceGraph.Graphic = "/images/HomeSeer/status/home.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresenceGraph);

                    // The control labels differ from the status labels at the same values, so
                    // "arrived" (255) leads to the "present" display, and "departed" (0) leads to
                    // "not present".
                    colPresenceStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colPresenceStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceStatus.Value = 255d;
                    colPresenceStatus.Status = "arrived";
                    colPresenceStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colPresenceStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPresenceStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresenceStatus);

                    colPresenceStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Control);
                    colPresenceStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresenceStatus.Value = 0d;
                    colPresenceStatus.Status = "departed";
                    colPresenceStatus.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colPresenceStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPresenceStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPresenceStatus);
                }

                // PowerSource is display-only, with four values, each with text and an image: 0
                // unknown, 100 battery, 200 dc, 255 mains.
                if (capability.Equals("PowerSource"))
                {
                    var colPwrStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPwrStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrStatus.Value = 0d;
                    colPwrStatus.Status = "unknown";
                    colPwrStatus.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colPwrStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPwrStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPwrStatus);

                    var colPwrGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPwrGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrGraph.Set_Value = 0d;
                    colPwrGraph.Graphic = "/images/HomeSeer/status/unknown.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPwrGraph);

                    // Value 100 reads "battery" with battery_100.png. Values between the four
                    // named ones have no text or image.
                    colPwrStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPwrStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrStatus.Value = 100d;
                    colPwrStatus.Status = "battery";
                    colPwrStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colPwrStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPwrStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPwrStatus);

                    colPwrGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPwrGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrGraph.Set_Value = 100d;
                    colPwrGraph.Graphic = "/images/HomeSeer/status/battery_100.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPwrGraph);

                    colPwrStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPwrStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrStatus.Value = 200d;
                    colPwrStatus.Status = "dc";
                    colPwrStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colPwrStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPwrStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPwrStatus);

                    colPwrGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPwrGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrGraph.Set_Value = 200d;
                    colPwrGraph.Graphic = "/images/HomeSeer/status/electricity.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colPwrGraph);

                    colPwrStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colPwrStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrStatus.Value = 255d;
                    colPwrStatus.Status = "mains";
                    colPwrStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colPwrStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colPwrStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colPwrStatus);

                    colPwrGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPwrGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPwrGraph.Set_Value = 255d;
                    colPwrGraph.Graphic = "/images/HomeSeer/status/electricity.gif";
                    _hs.DeviceVGP_AddPair(dev_ref, colPwrGraph);
                }

                // SmokeDetector is display-only, with 0 Clear, 100 Tested and 255 Detected, each
                // with its own image.
                if (capability.Equals("SmokeDetector"))
                {
                    var colSmokeStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colSmokeStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeStatus.Value = 0d;
                    colSmokeStatus.Status = "Clear";
                    colSmokeStatus.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colSmokeStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colSmokeStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSmokeStatus);

                    var colSmokeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSmokeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeGraph.Set_Value = 0d;
                    colSmokeGraph.Graphic = "/images/HomeSeer/status/alarmheartbeat.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSmokeGraph);

                    // 100 marks a test state, kept apart from 255 so a test does not display as a
                    // detection.
                    colSmokeStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colSmokeStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeStatus.Value = 100d;
                    colSmokeStatus.Status = "Tested";
                    colSmokeStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colSmokeStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colSmokeStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSmokeStatus);

                    colSmokeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSmokeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeGraph.Set_Value = 100d;
                    colSmokeGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSmokeGraph);

                    colSmokeStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colSmokeStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeStatus.Value = 255d;
                    colSmokeStatus.Status = "Detected";
                    colSmokeStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colSmokeStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colSmokeStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colSmokeStatus);

                    colSmokeGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colSmokeGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colSmokeGraph.Set_Value = 255d;
                    colSmokeGraph.Graphic = "/images/HomeSeer/status/alarmsmoke.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colSmokeGraph);
                }

                // CarbonMonoxideDetector uses the smoke detector's values and labels: 0 Clear, 100
                // Tested, 255 Detected.
                if (capability.Equals("CarbonMonoxideDetector"))
                {
                    var colCOStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colCOStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOStatus.Value = 0d;
                    colCOStatus.Status = "Clear";
                    colCOStatus.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                    colCOStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colCOStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colCOStatus);

                    var colCOGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colCOGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOGraph.Set_Value = 0d;
                    colCOGraph.Graphic = "/images/HomeSeer/status/alarmheartbeat.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colCOGraph);

                    colCOStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colCOStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOStatus.Value = 100d;
                    colCOStatus.Status = "Tested";
                    colCOStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colCOStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colCOStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colCOStatus);

                    colCOGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colCOGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOGraph.Set_Value = 100d;
                    colCOGraph.Graphic = "/images/HomeSeer/status/alarmtest.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colCOGraph);

                    colCOStatus = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Status);
                    colCOStatus.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOStatus.Value = 255d;
                    colCOStatus.Status = "Detected";
                    colCOStatus.ControlUse = HomeSeerAPI.ePairControlUse._On;
                    colCOStatus.Render = HomeSeerAPI.Enums.CAPIControlType.Button;
                    colCOStatus.IncludeValues = true;
                    _hs.DeviceVSP_AddPair(dev_ref, colCOStatus);

                    colCOGraph = new HomeSeerAPI.VSVGPairs.VGPair();
                    colCOGraph.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colCOGraph.Set_Value = 255d;
                    // At 255 the CO block shows alarmco.png, while the smoke block shows
                    // alarmsmoke.png. The 0 and 100 images are the same in both blocks.
                    colCOGraph.Graphic = "/images/HomeSeer/status/alarmco.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colCOGraph);
                }

                // FanControl builds six named speeds from a value-to-label dictionary, then makes
                // a second pass over the same values with DeviceVSP_Get and DeviceVSP_ChangePair,
                // and finally adds one image per value.
                if (capability.Equals("FanControl"))
                {

                    // Keys are device values and entries are labels: 255 "On / Last", 0 "Off", 110
                    // to 140 the four speeds. Dictionary.Add throws ArgumentException on a
                    // repeated key, which would end in the catch and a return of 0.
                    Dictionary<int, string> myFan = new Dictionary<int, string>();
                    myFan.Add(255, "On / Last");
                    myFan.Add(0, "Off");
                    myFan.Add(110, "Low");
                    myFan.Add(120, "Medium");
                    myFan.Add(130, "Medium-high");
                    myFan.Add(140, "High");

                    // Each dictionary entry becomes one combined status-and-control pair rendered
                    // from a single text list.
                    foreach (var item in myFan)
                    {
                        var colPresetVSPair = new HomeSeerAPI.VSVGPairs.VSPair(HomeSeerAPI.ePairStatusControl.Both);
                        colPresetVSPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                        colPresetVSPair.Value = item.Key;
                        colPresetVSPair.Status = item.Value;
                        // Only value 0 gets the _Off control use. Every other key, 255 included,
                        // gets _Dim.
                        if (item.Key == 0)
                        {
                            colPresetVSPair.ControlUse = HomeSeerAPI.ePairControlUse._Off;
                        }
                        else
                        {
                            colPresetVSPair.ControlUse = HomeSeerAPI.ePairControlUse._Dim;
                        }
                        // The label goes both into Status and into the pair's string list, so the
                        // list control shows the same text as the status.
                        colPresetVSPair.Render = HomeSeerAPI.Enums.CAPIControlType.Single_Text_from_List;
                        colPresetVSPair.StringListAdd = item.Value;
                        colPresetVSPair.IncludeValues = true;
                        _hs.DeviceVSP_AddPair(dev_ref, colPresetVSPair);
                    }

                    // The second pass looks up each key as a Control pair and, when one is found,
                    // hands it to DeviceVSP_ChangePair with Both. A null lookup is skipped
                    // quietly.
                    foreach (int VSPairValues in myFan.Keys)
                    {
                        // DeviceVSP_Get is asked for the Control pair at this value, and its
                        // result decides whether the change below runs.
                        HomeSeerAPI.VSVGPairs.VSPair myVSPair = _hs.DeviceVSP_Get(dev_ref, VSPairValues, HomeSeerAPI.ePairStatusControl.Control);
                        if (myVSPair != null)
                        {
                            // The boolean result only decides whether a debug line is logged. A
                            // false result is neither retried nor reported.
                            bool s = _hs.DeviceVSP_ChangePair(dev_ref, myVSPair, HomeSeerAPI.ePairStatusControl.Both);
                            if (s)
                            {
                                _utils.Log("Fan Control VSPair Fixed", LogType.Debug);
                            }
                        }
                    }

                    // The images map each of the six values: 0 fan-state-off.png, 255
                    // fan-state-on.png, and 110, 120, 130 and 140 to fan1.png through fan4.png.
                    var colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 0d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan-state-off.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);

                    colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 255d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan-state-on.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);

                    colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 110d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan1.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);

                    colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 120d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan2.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);

                    colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 130d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan3.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);

                    colPresetVGPair = new HomeSeerAPI.VSVGPairs.VGPair();
                    colPresetVGPair.PairType = HomeSeerAPI.VSVGPairs.VSVGPairType.SingleValue;
                    colPresetVGPair.Set_Value = 140d;
                    colPresetVGPair.Graphic = "/images/HomeSeer/status/fan4.png";
                    _hs.DeviceVGP_AddPair(dev_ref, colPresetVGPair);
                }

                // Reached after all capability tests, whether one matched or none did. An
                // unrecognised capability still returns a valid reference to a device with empty
                // pair lists.
                return dev_ref;
            }
            catch (Exception icdEx)
            {
                // The warning carries only the exception message, not the device name or
                // capability, so the log alone does not show which device failed.
                _utils.Log("Unable to create basic device. Error: " + icdEx.Message, LogType.Warning);
            }
            // Reached only through the catch, since the try block always returns dev_ref when it
            // completes.
            return 0;
        }
    }
}

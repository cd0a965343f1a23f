using System;
using System.Collections;

namespace DravaVel
{
    /// <summary>
    /// Base of the call requests the views hand to the main form (one-to-one, ad hoc, group,
    /// join and broadcast).
    /// </summary>
    [Serializable]
    public class CallReqDetails
    {
        public MakeCallSource SourceID { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string MDN { get; set; }
        public string GroupID { get; set; }
        public string SessionID { get; set; }
        public ArrayList NameList { get; set; }
        public ArrayList MdnList { get; set; }
    }

    /// <summary>
    /// The call in progress.
    /// </summary>
    public class CurrentCallInfo
    {
        private static readonly CurrentCallInfo _instance = new CurrentCallInfo();

        public static CurrentCallInfo Instance
        {
            get { return _instance; }
        }

        public string CallID { get; set; }
        public string GroupID { get; set; }
        public string SessionID { get; set; }
        public int CallStatus { get; set; }
        public int FloorGrantedCounter { get; set; }
    }

    /// <summary>
    /// The accessory (mouse, foot pedal, joystick ...) that asked for the floor and its state.
    /// </summary>
    public class CallInitiatingDevices
    {
        public CallInitiatingDevices()
        {
        }

        public CallInitiatingDevices(AccessoryType accessoryType, DeviceState stateofDevice, string key, string deviceName)
        {
            AccessoryType = accessoryType;
            StateofDevice = stateofDevice;
            Key = key;
            DeviceName = deviceName;
        }

        public AccessoryType AccessoryType { get; set; }
        public DeviceState StateofDevice { get; set; }
        public string Key { get; set; }
        public string DeviceName { get; set; }
        public string VID_PID { get; set; }
    }

    /// <summary>
    /// An ImageListBox entry: its text and the index of its image (-1 for none).
    /// </summary>
    public class ListBoxItem
    {
        public ListBoxItem(string text, int imageIndex)
        {
            Text = text;
            ImageIndex = imageIndex;
        }

        public string Text { get; set; }
        public int ImageIndex { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXVEVO.Vision.Utils.Excptns;
using IXVEVO.Vision.Utils.Logging;

#pragma warning disable 1591
namespace IXVEVO.Vision.HW.SetupDI
{
    // NOTE:
    // These guids are used to create the initial device information set that the API will enumerate.
    public static class InterfaceGuids
    {
        /// <summary>
        /// Each GUID here seeds the device information set that the enumeration starts from, so
        /// adding or removing one changes which devices appear.
        /// </summary>
        public static readonly Guid UsbHostController = new Guid("{3ABF6F2D-71C4-462A-8A92-1E6861E6AF27}");
        public static readonly Guid DisplayAdapter = new Guid("{5B45201D-F2F2-4F3B-85BB-30FF1F953599}");
        public static readonly Guid unKnown2 = new Guid("{EEC5AD98-8080-425F-922A-DABF3DE3F69A}");
        public static readonly Guid BluetoothWirelessInterface = new Guid("{0850302A-B344-4fda-9BE9-90576B8D46F0}");
        public static readonly Guid IntelDynamicTuningProcessorParticipant = new Guid("{10102325-cfeb-412b-bea7-a2c0284073ba}");
        public static readonly Guid RootSystem = new Guid("{21546E29-BBFA-4685-AE99-817748299635}");
    }
    public struct HDEVINFO
    {
        private IntPtr Value;
        /// <summary>
        /// Only -1 counts as invalid, so a default (zero) value still reports IsValid as true.
        /// </summary>
        public void Invalidate() { Value = new IntPtr(SetupDIConstants.INVALID_HANDLE_VALUE); }
        public bool IsValid { get { return Value != new IntPtr(SetupDIConstants.INVALID_HANDLE_VALUE); } }
    }
    /// <summary>
    /// Safe handle to Setup Device Info.
    /// </summary>
    public class SafeDeviceInfoSetHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Passing true makes this object own the handle, so ReleaseHandle destroys the list when
        /// it is disposed or finalized. Zero and -1 are never released.
        /// </summary>
        public SafeDeviceInfoSetHandle() : base(true) { }
        protected override bool ReleaseHandle()
        {
            return DLLImports.SetupDiDestroyDeviceInfoList(handle);
        }
    }
    public class SetupDIData
    {
        /// <summary>
        /// Created once by the static initializer; every caller of GetInstance shares this object
        /// and its lists.
        /// </summary>
        private static SetupDIData moduleData = new SetupDIData();
        private ILogger LogOut;
        /// <summary>
        /// Private constructor.
        /// </summary>
        private SetupDIData()
        {
            // The logger path is LocalApplicationData joined directly to RtnCSetupDI.Name, with no
            // separator inserted between them.
            LogOut = new LoggerEngine(RtnCSetupDI.Code, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + RtnCSetupDI.Name, 0);
        }
        /// <summary>
        /// Provide the user with conditional access to the class.
        /// </summary>
        /// <returns></returns>
        public static SetupDIData GetInstance()
        {
            return moduleData;
        }
        /// <summary>
        /// Hardware Device handle for which this object provides the data.
        /// </summary>
        public IntPtr HardwareDeviceInfo { get; set; }
        /// <summary>
        /// Reference to fetched list of device infos for each USB device
        /// </summary>
        private IList<SetupDeviceInfo> deviceInfoList = new List<SetupDeviceInfo>();
        public IList<SetupDeviceInfo> DevicesList
        {
            get { return deviceInfoList; }
            // Replacing this list does not rebuild DeviceItemList; call FillDeviceItemList again
            // to keep the two in step.
            set { deviceInfoList = value; }
        }

        /// <summary>
        /// Scan the SetupDeviceInfo list for the device ID associated with this
        /// node instance.
        /// </summary>
        /// <param name="inComingInstance">USB Node requesting an ID</param>
        /// <returns></returns>
        public string GetIDFromInstance(uint inComingInstance)
        {
            int Count = deviceInfoList.Count;
            int index = 0;
            string deviceID = string.Empty;
            bool matchFound = false;

            // Count tracks the items left and index walks forward, so the first entry with a
            // matching DevInst wins.
            while (Count > 0 && !matchFound)
            {
                --Count;
                if (deviceInfoList[index].DevInst == inComingInstance)
                {
                    deviceID = deviceInfoList[index].DeviceID;
                    matchFound = true;
                }
                index++;
            }
            // Empty string when the list is empty or nothing matches.
            return deviceID;
        }
        /// <summary>
        /// Scan the SetupDeviceInfo list for the device ID associated with this
        /// node instance.
        /// </summary>
        /// <param name="inComingInstance">Node requesting an device info</param>
        /// <returns></returns>
        public SetupDeviceInfo GetSDIFromInstance(uint inComingInstance)
        {
            int Count = deviceInfoList.Count;
            int index = 0;
            SetupDeviceInfo deviceInfo = null;
            bool matchFound = false;

            while (Count > 0 && !matchFound)
            {
                --Count;
                if (deviceInfoList[index].DevInst == inComingInstance)
                {
                    deviceInfo = deviceInfoList[index];
                    matchFound = true;
                }
                index++;
            }
            // Returns the stored list element itself, or null when there is no match.
            return deviceInfo;
        }
        /// <summary>
        /// Scan the SDIDeviceItem list for the device ID associated with this
        /// node instance.
        /// </summary>
        /// <param name="inComingInstance">Node requesting an device info</param>
        /// <returns></returns>
        public SDIDeviceItem GetDevItemFromInstance(uint inComingInstance)
        {
            int Count = deviceItemList.Count;
            int index = 0;
            SDIDeviceItem deviceItem = null;
            bool matchFound = false;

            while (Count > 0 && !matchFound)
            {
                --Count;
                if (deviceItemList[index].DevInst == inComingInstance)
                {
                    // Returns a new SDIDeviceItem built from the match, not the element held in
                    // the list. Null when nothing matches.
                    deviceItem = new SDIDeviceItem(deviceItemList[index]);
                    matchFound = true;
                }
                index++;
            }
            return deviceItem;
        }
        /// <summary>
        /// Reference to fetched list of devices infos for each USB device
        /// </summary>
        private IList<SDIDeviceItem> deviceItemList = new List<SDIDeviceItem>();
        public IList<SDIDeviceItem> DeviceItemList
        {
            get { return deviceItemList; }
            set { deviceItemList = value; }
        }
        /// <summary>
        /// Loop through the collected <SetupDeviceInfo> objects () 
        /// and create <SDIDeviceItem>s that can provide information
        /// for a WinForms "NodeView Item" 
        /// </summary>
        public void FillDeviceItemList()
        {
            LogOut.Dbg3(RtnCSetupDI.Code + 5, "entering",LogLvl.Debug);
            int Count = deviceInfoList.Count;
            int index = 0;
            // Clearing first keeps repeated calls from adding duplicates. Items are then added in
            // the same order as deviceInfoList.
            deviceItemList.Clear();
            SDIDeviceItem item = null;
            while (Count > 0)
            {
                --Count;
                item = new SDIDeviceItem(deviceInfoList[index]);
                deviceItemList.Add(item);
                LogOut.Dbg2(RtnCSetupDI.Code + 5, 
                    string.Format("Device{0}created",item.DeviceID), LogLvl.Debug);

                ++index;
            }
        }
    }

}
#pragma warning restore 1591

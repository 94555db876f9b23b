/*
 * Gathers the fixed values that the SetupDi wrappers depend on: DLL names for P/Invoke, Win32
 * error, wait and file-creation codes, device-list flags, and a table that maps class or interface
 * GUIDs to readable labels. The DllImport attributes of DLLImports use the setupapi and cfgmgr32
 * names. BUFFER_SIZE is the size argument of the interface-detail call, and DEVICE_PATH fixes the
 * inline path buffer of NativeDeviceInterfaceDetailData. Every member is const or static readonly,
 * so the only runtime work is building the GUID dictionary once, when DeviceClasses is first
 * touched.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary>
    /// SetupDI library constants.  See https://msdn.microsoft.com/en-us/library/windows/desktop/dd162560.aspx
    /// </summary>
    public class SetupDIConstants
    {
        /// <summary>
        /// SetupDi.GetInterfaceDevicePath passes this as the buffer-size argument of
        /// SetupDiGetDeviceInterfaceDetail when that call fills a NativeDeviceInterfaceDetailData.
        /// Changing it changes the buffer size that the native call is told about.
        /// </summary>
        public const int BUFFER_SIZE = 511;
        /// <summary>
        /// This module name is used by every setupapi DllImport in DLLImports, and no path is
        /// given, so the normal DLL search resolves it. DllImport needs a compile-time constant,
        /// which is why these names are const rather than static readonly.
        /// </summary>
        public const string setupapi = "setupapi.dll";
        /// <summary>
        /// Module name for kernel32 imports, kept with the other library names so each P/Invoke
        /// module name lives in one place.
        /// </summary>
        public const string kernel32 = "kernel32.dll";
        /// <summary>
        /// Configuration-manager library behind the CM_* imports (CM_Get_Parent, CM_Get_Child,
        /// CM_Get_Sibling, CM_Get_Device_ID, CM_Locate_DevNodeA), which walk the device tree by
        /// DevInst handle.
        /// </summary>
        public const string cfgmgr32 = "cfgmgr32.dll";
        /// <summary>
        /// Module names for user32, hid and hidsdi imports.
        /// </summary>
        public const string user32 = "user32.dll";
        public const string hid = "hid.dll";
        public const string hid_sdi = "hidsdi.dll";
        /// <summary>
        /// Name of a further native library, resolved through the DLL search path like the others
        /// when an import that names it is first called.
        /// </summary>
        public const string HP_VIS_UTIL_HID = "HPVisUtilHID.dll";

        /// <summary>
        /// Win32 error codes, compared with Marshal.GetLastWin32Error after a call declared with
        /// SetLastError = true. 38 means the end of a file or stream was reached.
        /// </summary>
        public const Int32 ERROR_HANDLE_EOF = 38;
        /// <summary>
        /// 122 is the error reported when a caller's buffer is too small for the data a call wants
        /// to return.
        /// </summary>
        public const Int32 ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// 995 is reported when a pending overlapped read or write is cancelled. A cancelled wait
        /// therefore differs from a device failure.
        /// </summary>
        public const Int32 ERROR_OPERATION_ABORTED = 995;
        public const Int32 ERROR_IO_PENDING = 997; // Overlapped IO is still in progress, not a real error

        /// <summary>
        /// These are the pieces for composing IOCTL codes the CTL_CODE way: (DeviceType &lt;&lt;
        /// 16) | (Access &lt;&lt; 14) | (Function &lt;&lt; 2) | Method. Example: keyboard type
        /// 0x0B, any access 0, function 0x800 and METHOD_NEITHER 3 give 0x000B0000 | 0x2000 | 3 =
        /// 0x000B2003.
        /// </summary>
        public const UInt32 FILE_ANY_ACCESS = 0;
        public const UInt32 FILE_DEVICE_KEYBOARD = 0x0000000b;
        /// <summary>
        /// The transfer method occupies the lowest two bits of a control code, so its value stays
        /// within 0 to 3.
        /// </summary>
        public const UInt32 METHOD_NEITHER = 3;

        /// <summary>
        /// These are return values of WaitForSingleObject and WaitForMultipleObjects. WAIT_OBJECT_0
        /// + n means handle n of the array was signalled, so WAIT_OBJECT_1 is the second handle.
        /// </summary>
        public const UInt32 WAIT_OBJECT_0 = 0;
        public const UInt32 WAIT_OBJECT_1 = 1;
        /// <summary>
        /// 0x102 (258) means the timeout expired before any handle was signalled. It is a normal
        /// outcome, not an error code.
        /// </summary>
        public const UInt32 WAIT_TIMEOUT = 0x102;

        public const int DIGCF_DEFAULT = 0x00000001;  // only valid with DIGCF_DEVICEINTERFACE
        /// <summary>
        /// These have the same bit values as SetupDiGetClassDevsFlags, and both mirror the DIGCF
        /// flags of SetupDiGetClassDevs. Present limits the set to devices attached now. Every
        /// SetupDi factory includes it; AllDeviceClasses, for example, passes 0x2 | 0x4 = 0x6.
        /// </summary>
        public const int DIGCF_PRESENT = 0x00000002;
        /// <summary>
        /// With AllClasses the class GUID argument is not used, which is why AllDeviceClasses
        /// passes IntPtr.Zero for it.
        /// </summary>
        public const int DIGCF_ALLCLASSES = 0x00000004;
        /// <summary>
        /// Profile restricts the set to devices that belong to the current hardware profile.
        /// </summary>
        public const int DIGCF_PROFILE = 0x00000008;
        /// <summary>
        /// DeviceInterface switches the set to device interfaces, the mode that Interfaces()
        /// enumerates. AllInterfaceClasses passes 0x2 | 0x10 = 0x12.
        /// </summary>
        public const int DIGCF_DEVICEINTERFACE = 0x00000010;

        /// <summary>
        /// These are CreateFile creation-disposition values 1 to 5. They are exclusive choices, not
        /// bits, so they are never ORed together.
        /// </summary>
        public const UInt32 CREATE_NEW = 1;
        public const UInt32 CREATE_ALWAYS = 2;
        /// <summary>
        /// For device paths, such as those from GetInterfaceDevicePath, only OPEN_EXISTING makes
        /// sense, since opening a path cannot create a device.
        /// </summary>
        public const UInt32 OPEN_EXISTING = 3;
        public const UInt32 OPEN_ALWAYS = 4;
        public const UInt32 TRUNCATE_EXISTING = 5;
        //https://docs.microsoft.com/en-us/windows/desktop/api/hidsdi/nf-hidsdi-hidd_getattributes
        public const int HIDP_STATUS_SUCCESS = 0x00110000;
        /// <summary>
        /// MAX_PATH, the SizeConst of the device path in NativeDeviceInterfaceDetailData.
        /// </summary>
        public const int DEVICE_PATH = 260;

        /// <summary>
        /// CreateFile and similar calls return this all-ones handle on failure. Stored as an int it
        /// reads -1, so a failed open is detected by comparing with IntPtr(-1), not with zero.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// Maps a setup class or interface GUID to a display label. Keys are parsed from
        /// brace-wrapped strings, and Guid parsing ignores letter case, so mixed-case entries still
        /// match. Several GUIDs share one label, so the mapping is many-to-one and cannot be
        /// inverted. The collection initializer calls Add, so a repeated key would make the first
        /// access to DeviceClasses throw TypeInitializationException. Look up unknown GUIDs with
        /// TryGetValue, because the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly System.Collections.Generic.IDictionary<System.Guid, string> DeviceClasses =
            new System.Collections.Generic.Dictionary<System.Guid, string>
            {
                // Generic devices
                { new System.Guid("{ACE0FC9D-64F6-4E12-B182-A6486BBE195C}"), "Unknown device" },
                { new System.Guid("{4d36e968-e325-11ce-bfc1-08002be10318}"), "Display adapters" },
                { new System.Guid("{4D36E966-E325-11CE-BFC1-08002BE10318}"), "Computer" },
                { new System.Guid("{745a17a0-74d3-11d0-b6fe-00a0c90f57da}"), "HID" },
                { new System.Guid("{36fc9e60-c465-11cf-8056-444553540000}"), "USB controllers" },
                { new System.Guid("{4D36E96B-E325-11CE-BFC1-08002BE10318}"), "Keyboard" },
                { new System.Guid("{ca3e7ab9-b4c3-4ae6-8251-579ef933890f}"), "CAMERA" },      // look as a PnP serial device
                { new System.Guid("{53172480-4791-11D2-9EE5-00A0C9C5EB86}"), "3D controllers" },
                { new System.Guid("{72631e54-78A4-11d0-bcf7-00aa00b7b32a}"), "Batteries" },
                { new System.Guid("{4D36E967-E325-11CE-BFC1-08002BE10318}"), "Disk drives" },

                // Standard device interface GUIDs
                { new System.Guid("{25dbce51-6c8f-4a72-8a6d-b54c2b4fc835}"), "Graphics Adapter" },
                { new System.Guid("{8D69F5CD-00E0-4C77-B82B-0E9FBABAA09C}"), "Computer Device Interface" },
                { new System.Guid("{4D1E55B2-F16F-11CF-88CB-001111000030}"), "Input Class" },
                { new System.Guid("{1e89c9dc-1ed4-4816-acd9-b24d40403a7c}"), "CRT Dock Device Interface" },
                { new System.Guid("{43cfa9a8-28b3-11d5-a596-00c04fb677a8}"), "Fingerprint Device Interface" },
                { new System.Guid("{ad498944-762f-11d0-8dcb-00c04fc3358c}"), "Standard HID Device Iterface" },
                { new System.Guid("{c166523c-fe0c-4a94-a586-f1a80cfbbf3e}"), "Mouse Device Interface" },
                { new System.Guid("{34438062-24f8-4b1c-a144-54ce86b7f70f}"), "Smart Card Device Interface" },
                { new System.Guid("{53f5630d-b6bf-11d0-94f2-00a0c91efb8b}"), "Disk Device Interface" },
                { new System.Guid("{50906cb8-ba12-11d1-bf5d-0000f805f530}"), "Primary Battery Power Device Interface" },
                { new System.Guid("{97f76ef0-f883-11d0-af1f-0000f800845c}"), "Power Device Interface" },
                { new System.Guid("{4D36E96F-E325-11CE-BFC1-08002BE10318}"), "Power Management Mouse Class" },
                { new System.Guid("{E84591AF-9B40-4f42-BCC4-E049F54C99C2}"), "WPD Device Interface (Sparse)" },
                { new System.Guid("{6C7F7330-8CA8-4ae2-8DAD-E6A2EDE8E276}"), "WPD Bus Device Interface (Sparse)" },
                { new System.Guid("{4CEA93C0-0201-11d1-948B-00C04FA32195}"), "IKECA" },
                { new System.Guid("{0FB7B2E9-A6BC-4FB6-8687-2F167F582D90}"), "UCMUCSICallback" },
                { new System.Guid("{B85B7C50-6A01-11d2-B841-00C04FAD5171}"), "Scanner Device Interface" },

                // Security device interface GUIDs
                { new System.Guid("{0cd8e1b3-80ce-4f0a-ad88-050f03be65f6}"), "BiosConfigUtility" },
                { new System.Guid("{a18160ac-a84b-11d3-9383-00c04f494fa2}"), "BiosConfigUtility - Volume Lock" },
                { new System.Guid("{13a17161-a266-11d3-9383-00c04f494fa2}"), "BiosConfigUtility - Volume Lock" },
                { new System.Guid("{30fe91d0-b882-42d9-b0ea-3bad3ca869e1}"), "BiosConfigUtility - Auto Recover" },
                { new System.Guid("{9195d61c-540f-4eb5-949a-acb6e88272ce}"), "BiosConfigUtility - Auto Recover" },
                { new System.Guid("{e61c69de-075d-43f2-a943-7d801e7b3917}"), "BiosConfigUtility - Auto Recover" },
                { new System.Guid("{6c01151e-0271-4aac-8b5c-815abc6b9767}"), "BiosConfigUtility - Auto Recover" },
                { new System.Guid("{dcf0c859-87b2-4700-8340-b092f3c491dd}"), "BiosConfigUtility - Auto Recover" },
                { new System.Guid("{53f56309-b6bf-11d0-94f2-00a0c91efb8b}"), "BiosConfigUtility - OA3.0" },
                { new System.Guid("{e0ce2e78-3410-4e21-9b58-d05ea529f30d}"), "BiosConfigUtility - OA3.0" },
                { new System.Guid("{b39eb3b4-b2f8-11db-9e0b-005056c00008}"), "BiosConfigUtility - Fingerprint" },

                // Display device interface GUIDs
                { new System.Guid("{0fe68807-d231-4bcd-8803-e1e7223fd640}"), "Setup Utility - Display Power Management" },
                { new System.Guid("{0fe68808-d231-4bcd-8803-e1e7223fd640}"), "Setup Utility - Display Power Management" },
                { new System.Guid("{a570c3c5-b80e-40a2-a3a5-78759b0bb98c}"), "Setup Utility - Display Power Management" },
                { new System.Guid("{109bdf3f-090c-458a-abff-30cf457400c0}"), "Setup Utility - Display Power Management" },

                // Camera device interface GUIDs
                { new System.Guid("{ba0c718f-4ded-49b7-bdd3-fabe28661211}"), "Setup Utility - Camera" },
                { new System.Guid("{564b83a9-7ceb-45f6-94de-80d4ed6e02c4}"), "Setup Utility - Camera" },
                { new System.Guid("{6994ad04-93ef-11d0-a3cc-00a0c9223196}"), "Setup Utility - Camera" },
                { new System.Guid("{3bb47fc9-c3be-4e19-860d-315c49dddbeb}"), "Setup Utility - Camera" },

                // Audio device interface GUIDs
                { new System.Guid("{95c72d01-7910-43b4-a8a8-ba2cfa3274cf}"), "Setup Utility - Audio" },
                { new System.Guid("{e9fa6beb-6422-4b50-84bc-81e76c153791}"), "Setup Utility - Audio" },
                { new System.Guid("{d6c50671-e8ba-11d0-8c59-00c04fc29989}"), "Setup Utility - Audio" },

                // Wireless device interface GUIDs
                { new System.Guid("{2a95cc33-96a6-4a85-bd4d-0329a8b09b7c}"), "Setup Utility - Wireless" },
                { new System.Guid("{143b804f-b7ad-11DB-b6e2-00154CBE3F25}"), "Setup Utility - Wireless" },

                // Bluetooth device interface GUIDs
                { new System.Guid("{6bdd1fc6-810f-11d0-bec7-08002be2092f}"), "Setup Utility - Bluetooth" },

                // Fingerprint device interface GUIDs
                { new System.Guid("{7c8fcb41-7daa-4825-a8f1-bab9347d5c46}"), "Setup Utility - Fingerprint" },
                { new System.Guid("{086e8d4f-c9ed-428c-9d75-5b633a4eb5ae}"), "Setup Utility - Fingerprint" },
                
                // Network device interface GUIDs
                { new System.Guid("{bc83a28f-6a06-440c-9532-0fd45453711b}"), "Setup Utility - Wake on LAN" },
                { new System.Guid("{932eee6b-1b9f-4436-a9ab-2c0e1d1a8af4}"), "Setup Utility - Wake on LAN" },
                { new System.Guid("{d94ee5d8-d189-4994-83d2-f68d7d41b0e6}"), "Setup Utility - Wake on LAN" },

                // Report Available Network Boot device interface GUIDs
                { new System.Guid("{5bf6a992-db18-4278-b202-1b452137ef90}"), "Setup Utility - Report Available Network Boot" },
                { new System.Guid("{af76d31a-e57d-48c3-95c1-7c80e2fec280}"), "Setup Utility - Report Available Network Boot" },

                // Wake On Wireless Lan device interface GUIDs
                { new System.Guid("{6994ad05-93ef-11d0-a3cc-00a0c9223196}"), "Setup Utility - Wake On Wireless Lan" },
                { new System.Guid("{932eee6c-1b9f-4436-a9ab-2c0e1d1a8af4}"), "Setup Utility - Wake On Wireless Lan" },

                // USB device based classes
                { new System.Guid("{f72fe0d4-cbcb-407d-8814-9ed673d0dd6b}"), "USB" },
                { new System.Guid("{b142695e-e3bd-4118-bc09-409624b9a9e6}"), "USB Serial 551" },
                { new System.Guid("{4d36e978-e325-11ce-bfc1-08002be10318}"), "USB Parallel" },
                { new System.Guid("{ae18aa60-7f6a-11d4-97dd-00010229b959}"), "USB3Vision" },
                { new System.Guid("{413101b2-ef2d-4b3c-85f5-e211774c48e0}"), "GeniCam" },

                // Blocked device list
                { new System.Guid("{02479b85-175b-44db-9fcc-7e244772fba8}"), "Setup Utility - N/A" },
                { new System.Guid("{0f06b947-cd55-4a44-8d7c-0f7231904f33}"), "Setup Utility - N/A" },
                { new System.Guid("{2f226bc7-3b4e-4508-9141-35dcdd5ed53c}"), "Setup Utility - N/A" },
                { new System.Guid("{43003892-7a26-48cd-81a5-a7f32f15b602}"), "Setup Utility - N/A" },
                { new System.Guid("{474f4be4-530c-4a5d-8122-53a26fa830f7}"), "Setup Utility - N/A" },
                { new System.Guid("{4a037399-086d-11d2-8323-00104b2a992c}"), "Setup Utility - N/A" },
                { new System.Guid("{4c265e3b-c942-11d1-88fa-00c04fd7456a}"), "Setup Utility - N/A" },
                { new System.Guid("{4cb29f28-30f9-4e10-83f2-8c9ed3f3b0b8}"), "Setup Utility - N/A" },
                { new System.Guid("{50f31bb2-5ed9-4a83-8cca-0fad5473de56}"), "Setup Utility - N/A" },
                { new System.Guid("{5865fdd3-d611-4870-93bb-3144c0d1f20b}"), "Setup Utility - N/A" },
                { new System.Guid("{587a275a-f682-4d98-a771-db473badb6fd}"), "Setup Utility - N/A" },
                { new System.Guid("{64b4c1ee-7392-493c-8e82-db783f0eda2e}"), "Setup Utility - N/A" },
                { new System.Guid("{5e58e441-0b4b-4855-acf2-d33af79fb498}"), "Setup Utility - N/A" },
                { new System.Guid("{6c012473-0e4a-4edb-b22c-3e10df0a0dcf}"), "Setup Utility - N/A" },
                { new System.Guid("{74f57867-8ac1-49ab-87ab-806268e7db59}"), "Setup Utility - N/A" },
                { new System.Guid("{7dd3f68f-aec2-49c9-b3d9-8848fa720bb5}"), "Setup Utility - N/A" },
                { new System.Guid("{8a40dcba-a143-4e7c-9081-ad6479016735}"), "Setup Utility - N/A" },
                { new System.Guid("{8fbf953f-6c30-4b9d-8732-6fbe42f16695}"), "Setup Utility - N/A" },
                { new System.Guid("{9ad75cd5-ba1b-44cb-8bf3-5a87e8a4e557}"), "Setup Utility - N/A" },
                { new System.Guid("{ac3d4b8d-1020-4d90-a360-d93312419fff}"), "Setup Utility - N/A" },
                { new System.Guid("{b24f47c8-50c2-4465-a680-e4f5243b4b19}"), "Setup Utility - N/A" },
                { new System.Guid("{b38c4699-3cb3-4399-86b9-3fa8b08af6bb}"), "Setup Utility - N/A" },
                { new System.Guid("{b8a6cac0-6621-453a-82d6-b0a2dbb350e4}"), "Setup Utility - N/A" },
                { new System.Guid("{c00c0a54-f31b-4afb-ad12-dd61397a5722}"), "Setup Utility - N/A" },
                { new System.Guid("{CC4FFE38-FC99-41FE-8131-5F8EEEBCC0AE}"), "Setup Utility - N/A" },
                { new System.Guid("{CD1B5654-3C1D-4925-9998-8D5B1E8B9BC2}"), "Setup Utility - N/A" },
                { new System.Guid("{d4f1b97c-f02e-4f71-815d-c5e822521447}"), "Setup Utility - N/A" },
                { new System.Guid("{DB41A217-9398-4C3A-900E-7232EF1EBA3B}"), "Setup Utility - N/A" },
                { new System.Guid("{e0424d49-5803-4f62-8d81-5e6edc697416}"), "Setup Utility - N/A" },
                { new System.Guid("{e704c1b3-7485-42bc-b3ea-14f9b5b816bc}"), "Setup Utility - N/A" },
                { new System.Guid("{eb3688c1-51d7-4f8c-86d0-2d251ced5da3}"), "Setup Utility - N/A" },
                { new System.Guid("{eeccb871-e9e7-4131-9747-209c13264cda}"), "Setup Utility - N/A" },
                { new System.Guid("{f401ed3c-7852-4ff0-9f3f-0d1eff6123ab}"), "Setup Utility - N/A" },
                { new System.Guid("{f38b062c-0f51-4db1-aba1-7badce33f1fc}"), "Setup Utility - N/A" }
            };
    }
}

/*
 * Declares the native side of the SetupDi wrapper: enums and sequential structs laid out like
 * setupapi's types, plus DLLImports, the P/Invoke entry points that the SetupDi class calls.
 * Control starts at SetupDiGetClassDevs, which yields a SafeDeviceInfoSetHandle.
 * SetupDiEnumDeviceInfo or SetupDiEnumDeviceInterfaces then fill SetupDiDeviceInfo or
 * SetupDiInterfaceInfo records by index until they return false. Those records go back by ref,
 * with the same handle, to the property, interface-detail and class-installer calls, while the
 * CM_* functions walk the device tree using the DevInst value the records carry. Callers set each
 * struct's size field before handing it to native code.
 */
using System;
using System.Runtime.InteropServices;
using IXVEVO.Vision.Utils.Excptns;

namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary>
    /// These are Setup API error codes as they come back from Marshal.GetLastWin32Error. Each hex
    /// value has its top bits set, so the unchecked cast stores it as a negative int; 0xE0000000
    /// becomes -536870912. Every member shares that sign, so signed comparisons keep the hex order,
    /// which SetDeviceState's range test relies on.
    /// </summary>
    [Flags]
    internal enum SetupApiError: int
    {
        // see http://msdn.microsoft.com/en-us/library/windows/desktop/ff548084%28v=vs.85%29.aspx
        SPAPI_E_EXPECTED_SECTION_NAME               = unchecked((int)0xE0000000),
        SPAPI_E_BAD_SECTION_NAME_LINE               = unchecked((int)0xE0000001),
        SPAPI_E_SECTION_NAME_TOO_LONG               = unchecked((int)0xE0000002),
        SPAPI_E_GENERAL_SYNTAX                      = unchecked((int)0xE0000003),

        SPAPI_E_WRONG_INF_STYLE                     = unchecked((int)0xE0000100),
        SPAPI_E_SECTION_NOT_FOUND                   = unchecked((int)0xE0000101),
        SPAPI_E_LINE_NOT_FOUND                      = unchecked((int)0xE0000102),
        SPAPI_E_NO_BACKUP                           = unchecked((int)0xE0000103),

        /// <summary>
        /// Lower bound of SetDeviceState's range test. An installer error from here up to
        /// SPAPI_E_ONLY_VALIDATE_VIA_AUTHENTICODE is reported with the enum's string form appended
        /// to the message.
        /// </summary>
        SPAPI_E_NO_ASSOCIATED_CLASS                 = unchecked((int)0xE0000200),
        SPAPI_E_CLASS_MISMATCH                      = unchecked((int)0xE0000201),
        SPAPI_E_DUPLICATE_FOUND                     = unchecked((int)0xE0000202),
        SPAPI_E_NO_DRIVER_SELECTED                  = unchecked((int)0xE0000203),

        SPAPI_E_KEY_DOES_NOT_EXIST                  = unchecked((int)0xE0000204),
        SPAPI_E_INVALID_DEVINST_NAME                = unchecked((int)0xE0000205),
        SPAPI_E_INVALID_CLASS                       = unchecked((int)0xE0000206),
        SPAPI_E_DEVINST_ALREADY_EXISTS              = unchecked((int)0xE0000207),
        SPAPI_E_DEVINFO_NOT_REGISTERED              = unchecked((int)0xE0000208),

        SPAPI_E_INVALID_REG_PROPERTY                = unchecked((int)0xE0000209),
        SPAPI_E_NO_INF                              = unchecked((int)0xE000020A),
        SPAPI_E_NO_SUCH_DEVINST                     = unchecked((int)0xE000020B),
        SPAPI_E_CANT_LOAD_CLASS_ICON                = unchecked((int)0xE000020C),
        /// <summary>
        /// Values jump from 0x20C to 0x22C here. A code inside such a gap still passes the range
        /// test but has no member of its own.
        /// </summary>
        SPAPI_E_INVALID_FILTER_DRIVER               = unchecked((int)0xE000022C),
        SPAPI_E_NON_WINDOWS_NT_DRIVER               = unchecked((int)0xE000022D),
        SPAPI_E_NON_WINDOWS_DRIVER                  = unchecked((int)0xE000022E),
        SPAPI_E_NO_CATALOG                          = unchecked((int)0xE000022F),
        SPAPI_E_DEVINSTALL_QUEUE_NONNATIVE          = unchecked((int)0xE0000230),
        /// <summary>
        /// 0xE0000231 (-536870351 as an int) is checked first by SetDeviceState and turned into an
        /// ArgumentException, ahead of the general range test.
        /// </summary>
        SPAPI_E_NOT_DISABLEABLE                     = unchecked((int)0xE0000231),
        SPAPI_E_CANT_REMOVE_DEVINST                 = unchecked((int)0xE0000232),
        SPAPI_E_INVALID_TARGET                      = unchecked((int)0xE0000233),
        SPAPI_E_DRIVER_NONNATIVE                    = unchecked((int)0xE0000234),
        SPAPI_E_IN_WOW64                            = unchecked((int)0xE0000235),
        SPAPI_E_SET_SYSTEM_RESTORE_POINT            = unchecked((int)0xE0000236),
        SPAPI_E_SCE_DISABLED                        = unchecked((int)0xE0000238),
        SPAPI_E_UNKNOWN_EXCEPTION                   = unchecked((int)0xE0000239),
        SPAPI_E_PNP_REGISTRY_ERROR                  = unchecked((int)0xE000023A),
        SPAPI_E_REMOTE_REQUEST_UNSUPPORTED          = unchecked((int)0xE000023B),
        SPAPI_E_NOT_AN_INSTALLED_OEM_INF            = unchecked((int)0xE000023C),
        SPAPI_E_INF_IN_USE_BY_DEVICES               = unchecked((int)0xE000023D),
        SPAPI_E_DI_FUNCTION_OBSOLETE                = unchecked((int)0xE000023E),
        SPAPI_E_NO_AUTHENTICODE_CATALOG             = unchecked((int)0xE000023F),
        SPAPI_E_AUTHENTICODE_DISALLOWED             = unchecked((int)0xE0000240),
        SPAPI_E_AUTHENTICODE_TRUSTED_PUBLISHER      = unchecked((int)0xE0000241),
        SPAPI_E_AUTHENTICODE_TRUST_NOT_ESTABLISHED  = unchecked((int)0xE0000242),
        SPAPI_E_AUTHENTICODE_PUBLISHER_NOT_TRUSTED  = unchecked((int)0xE0000243),
        SPAPI_E_SIGNATURE_OSATTRIBUTE_MISMATCH      = unchecked((int)0xE0000244),
        /// <summary>
        /// Upper bound of the range test. An error code beyond it falls through to a plain
        /// Win32Exception.
        /// </summary>
        SPAPI_E_ONLY_VALIDATE_VIA_AUTHENTICODE      = unchecked((int)0xE0000245),
    }

    /// <summary>
    /// These bits form the flags argument of SetupDiGetClassDevs and are combined with |. The uint
    /// base matches the native DWORD, so the value is marshaled unchanged. SetupDi's factories pass
    /// Present alone or with AllClasses or DeviceInterface.
    /// </summary>
    [Flags]
    internal enum SetupDiGetClassDevsFlags : uint
    {
        Default            = 0x00000001,
        Present            = 0x00000002,
        AllClasses         = 0x00000004,
        Profile            = 0x00000008,
        DeviceInterface    = 0x00000010,
    }

    /// <summary>
    /// SPDRP codes of the registry properties that SetupDeviceInfo reads, with the Windows SDK's
    /// values.
    /// </summary>
    internal enum DeviceRegistryProperty : uint
    {
        DeviceDesc                  = 0x00000000,
        /// <summary>
        /// GetDeviceRegistryString keeps only the text before the first NUL of its 2048-char
        /// buffer. A value stored as several NUL-separated strings, such as HardwareId or
        /// CompatibleIds, therefore yields only its first entry through that method.
        /// </summary>
        HardwareId                  = 0x00000001,
        CompatibleIds               = 0x00000002,
        Service                     = 0x00000004,
        Driver                      = 0x00000009,
        Mfg                         = 0x0000000B,
        FriendlyName                = 0x0000000C,
        LocationInformation         = 0x0000000D,
        PhysicalDeviceObjectName    = 0x0000000E,
        UINumber                    = 0x00000010,
        UpperFilters                = 0x00000011,
        LowerFilters                = 0x00000012,
        BusNumber                   = 0x00000015,
        EnumeratorName              = 0x00000016,
        SecuritySds                 = 0x00000018,
        /// <summary>
        /// Address, BusNumber and UINumber hold numbers and fit the 4-byte buffer of
        /// GetDeviceRegistryDword. That method returns 0 when the read fails, so a returned 0 may
        /// mean either a real 0 or a failure.
        /// </summary>
        Address                     = 0x0000001C,
        UINumberDescFormat          = 0x0000001D,
        LocationPaths               = 0x00000023,
    }

    /// <summary>
    /// These are install-function codes handed to the class installer. Members are listed out of
    /// numeric order, and the values 0x17 and 0x18 have no member; only the numeric value reaches
    /// native code.
    /// </summary>
    internal enum
    DiFunction : uint
    {
        SelectDevice                  = 0x00000001,
        InstallDevice                 = 0x00000002,
        AssignResources               = 0x00000003,
        Properties                    = 0x00000004,
        Remove                        = 0x00000005,
        FirstTimeSetup                = 0x00000006,
        FoundDevice                   = 0x00000007,
        SelectClassDrivers            = 0x00000008,
        ValidateClassDrivers          = 0x00000009,
        InstallClassDrivers           = 0x0000000A,
        CalcDiskSpace                 = 0x0000000B,
        DestroyPrivateData            = 0x0000000C,
        ValidateDriver                = 0x0000000D,
        MoveDevice                    = 0x0000000E,
        DetectVerify                  = 0x0000000F,
        InstallDeviceFiles            = 0x00000010,
        AllowInstall                  = 0x00000011,
        SelectBestCompatDrv           = 0x00000013,
        InstallWizard                 = 0x00000014,
        PreInstallWizard              = 0x00000015,
        RegisterCoInstallers          = 0x00000016,
        RegisterDevice                = 0x00000019,
        NewDeviceWizardPreSelect      = 0x0000001A,
        NewDeviceWizardSelect         = 0x0000001B,
        NewDeviceWizardPreAnalyze     = 0x0000001C,
        NewDeviceWizardPostAnalyze    = 0x0000001D,
        NewDeviceWizardFinishInstall  = 0x0000001E,
        UnrememberDevice              = 0x0000001F,
        /// <summary>
        /// SetDeviceState uses 0x12 both inside PropertyChangeParameters and as the function
        /// argument of SetupDiCallClassInstaller, so the two must agree.
        /// </summary>
        PropertyChange                = 0x00000012,
    }

    /// <summary>
    /// Says what a property-change request does to a device. SetDeviceState maps true to Enable (1)
    /// and false to Disable (2).
    /// </summary>
    internal enum StateChangeAction : uint
    {
        Enable        = 1,
        Disable       = 2,
        PropertyChange= 3,
    }

    /// <summary>
    /// Says where a state change applies. SetDeviceState always picks Global, so it leaves
    /// HwProfile at 0.
    /// </summary>
    [Flags]
    internal enum Scopes : uint
    {
        Global          = 1,
        ConfigSpecific  = 2,
        ConfigGeneral   = 4,
    }
    
    /// <summary>
    /// Property-change install parameters. The first two fields form the class-install header,
    /// whose size goes in Size, while SetupDiSetClassInstallParams is told the size of the whole
    /// record. With five 4-byte fields and Pack = 1, Marshal.SizeOf gives 20, and SetDeviceState
    /// sets Size to 8, the header alone.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    internal struct PropertyChangeParameters
    {
        public int Size;
        public DiFunction DiFunction;
        public StateChangeAction StateChange;
        public Scopes Scope;
        public uint HwProfile;
    }
    
    /// <summary>
    /// Device-information element that SetupDiEnumDeviceInfo fills and that is passed back by ref
    /// to the registry-property, detail and installer calls. Marshal.SizeOf is 4 + 16 + 4 plus a
    /// pointer, padded to pointer alignment: 32 bytes in a 64-bit process and 28 in a 32-bit one.
    /// Callers store that size in Size first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SetupDiDeviceInfo
    {
        public int Size;
        public Guid ClassGuid;
        /// <summary>
        /// Device-node handle that the CM_* functions take and return. SetupDi matches records to
        /// tree-walk results by comparing this value.
        /// </summary>
        public uint DevInst;
        public IntPtr Reserved;
    }
    
    /// <summary>
    /// Interface record filled by SetupDiEnumDeviceInterfaces. It follows the same 32- or 28-byte
    /// size rule as SetupDiDeviceInfo, and cbSize must hold that size before GetInterfaceDevicePath
    /// passes the record by ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SetupDiInterfaceInfo
    {
        public int cbSize;
        public Guid InterfaceClassGuid;
        public int Flags;
        public IntPtr Reserved;
    }

    /// <summary>
    /// Fixed-size form of the interface-detail record: a header size followed by an inline path of
    /// DEVICE_PATH UTF-16 characters. The size field takes the native header's size, not this
    /// struct's. GetInterfaceDevicePath writes 8 in a 64-bit process and 4 + 2 = 6 in a 32-bit one,
    /// where SystemDefaultCharSize is 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeDeviceInterfaceDetailData
    {
        public int size;
        /// <summary>
        /// ByValTStr with CharSet.Unicode marshals the path inline as 260 UTF-16 characters (520
        /// bytes) and turns it back into a string on return.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SetupDIConstants.DEVICE_PATH)]
        public string devicePath;
    }

    /// <summary>
    /// P/Invoke declarations. Bool results use 4-byte BOOL marshaling. SetLastError = true keeps
    /// the native error available to Marshal.GetLastWin32Error, and to the parameterless
    /// Win32Exception constructor, right after a failing call. The CM_* functions return an int
    /// status where 0 means success.
    /// </summary>
    internal class DLLImports
    {
		/// <summary>
		/// Stores install parameters on one device element. SetDeviceState calls it before
		/// SetupDiCallClassInstaller, which then runs against the parameters stored on that
		/// element.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Bool)]
		[DllImport(SetupDIConstants.setupapi, SetLastError = true)]
		internal extern static bool SetupDiSetClassInstallParams(
			SafeDeviceInfoSetHandle DeviceInfoSet,
			ref SetupDiDeviceInfo DeviceInfoData,
			ref PropertyChangeParameters ClassInstallParams,
			int ClassInstallParamsSize
		);

        /// <summary>
        /// Runs the class installer for the given function. When it returns false, SetDeviceState
        /// reads the last error and turns it into an ArgumentException or a Win32Exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
		internal extern static bool SetupDiCallClassInstaller(
			DiFunction InstallFunction,
			SafeDeviceInfoSetHandle DeviceInfoSet,
			ref SetupDiDeviceInfo DeviceInfoData
		);

        /// <summary>
        /// The detail record is passed by ref, so the fixed record is marshaled both ways. arrSize
        /// receives BUFFER_SIZE, and requiredSize receives the size that native code reports.
        /// deviceInfoData also comes back filled for the device that owns the interface, so its
        /// Size is set beforehand.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static bool SetupDiGetDeviceInterfaceDetail(
            SafeDeviceInfoSetHandle hDevInfo,
            ref SetupDiInterfaceInfo interfaceInfo,
            ref NativeDeviceInterfaceDetailData interfaceDetail,
            uint arrSize,
            out uint requiredSize,
            ref SetupDiDeviceInfo deviceInfoData
        );

        /// <summary>
        /// String overload: under CharSet.Unicode the char[] is passed as a UTF-16 buffer that
        /// native code writes in place. nBufferSize is a byte count, not a character count.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static bool SetupDiGetDeviceRegistryProperty(
            SafeDeviceInfoSetHandle hDevInfo,
            ref SetupDiDeviceInfo DeviceInfoData,
            uint Property,
            out uint dataType,
            char[] lpBuffer,
            uint nBufferSize,
            out uint requiredSize
        );

        /// <summary>
        /// Numeric overload: the uint is passed by reference as a 4-byte buffer. Only this
        /// parameter's type differs from the string form, and it picks the overload.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static bool SetupDiGetDeviceRegistryProperty(
            SafeDeviceInfoSetHandle hDevInfo,
            ref SetupDiDeviceInfo DeviceInfoData,
            uint Property,
            out uint dataType,
            out uint lpBuffer,
            uint nBufferSize,
            out uint requiredSize
        );

        /// <summary>
        /// Writes the instance ID of a DevInst into a buffer the caller owns. BufferLen counts
        /// characters, so GetDeviceIdFromNode allocates len × SystemDefaultCharSize bytes and frees
        /// them on both the success and the failure path.
        /// </summary>
        [DllImport(SetupDIConstants.cfgmgr32, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static Int32 CM_Get_Device_ID(
          UInt32 pdnDevInst,
          IntPtr Buffer,
          Int32 BufferLen,
          UInt32 ulFlags
        );

        /// <summary>
        /// Returns the parent DevInst. Both parent lookups in SetupDi read pdnDevInst only when the
        /// result is 0.
        /// </summary>
        [DllImport(SetupDIConstants.cfgmgr32, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static Int32 CM_Get_Parent(
          out UInt32 pdnDevInst,
          UInt32 dnDevInst,
          UInt32 ulFlags
        );

        /// <summary>
        /// The ANSI entry point is named explicitly, and CharSet.Ansi marshals the instance ID as
        /// ANSI text. Any non-zero result makes LocateDevice and LocateDeviceItem throw
        /// DeviceNotFoundException.
        /// </summary>
        [DllImport(SetupDIConstants.cfgmgr32, CharSet = CharSet.Ansi, SetLastError = true)]
        internal extern static Int32 CM_Locate_DevNodeA(
            ref int pdnDevInst,
            string pDeviceID,
            int ulFlags
        );

        /// <summary>
        /// First step of a children walk. Callers call this once, then call CM_Get_Sibling on each
        /// previous result until a call returns non-zero. Every out value, including the one from
        /// the final failing call, is appended, and entries equal to 0 are skipped afterwards.
        /// Example: children A and B give Child→A, Sibling(A)→B, Sibling(B) fails.
        /// </summary>
        [DllImport(SetupDIConstants.cfgmgr32, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static Int32 CM_Get_Child(
          out UInt32 pdnDevInst,
          UInt32 dnDevInst,
          UInt32 ulFlags
        );

        /// <summary>
        /// Returns the next sibling of a DevInst. GetSiblingDevices starts from the device itself,
        /// so its result holds only the devices after that device in the sibling chain.
        /// </summary>
        [DllImport(SetupDIConstants.cfgmgr32, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static Int32 CM_Get_Sibling(
          out UInt32 pdnDevInst,
          UInt32 dnDevInst,
          UInt32 ulFlags
        );

        /// <summary>
        /// Passing IntPtr.Zero as deviceInfoData enumerates interfaces across the whole set.
        /// Interfaces() counts memberIndex up from 0 and stops at the first false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static bool SetupDiEnumDeviceInterfaces(
            SafeDeviceInfoSetHandle deviceInfoSet,
            IntPtr deviceInfoData,
            ref Guid interfaceClassGuid,
            uint memberIndex,
            out SetupDiInterfaceInfo ifcData
        );

        /// <summary>
        /// Fills one device element by index. Devices() and DevicesStored() stop at the first
        /// false, so a set with no devices yields an empty result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static bool SetupDiEnumDeviceInfo(
            SafeDeviceInfoSetHandle deviceInfoSet,
            Int32 memberIndex,
            out SetupDiDeviceInfo deviceInfoData
        );

        /// <summary>
        /// Frees a device-information set that is given as a raw handle value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        [DllImport(SetupDIConstants.setupapi, SetLastError = true)]
        internal extern static bool SetupDiDestroyDeviceInfoList(
            IntPtr deviceInfoSet
        );

        /// <summary>
        /// Returns the set already wrapped in SafeDeviceInfoSetHandle. classGuid is a raw pointer
        /// so that IntPtr.Zero can mean no class filter. The GUID-taking constructor instead copies
        /// the Guid into HGlobal memory and frees it right after this call returns.
        /// </summary>
        [DllImport(SetupDIConstants.setupapi, CharSet = CharSet.Unicode, SetLastError = true)]
        internal extern static SafeDeviceInfoSetHandle SetupDiGetClassDevs(
            IntPtr classGuid,
            string enumerator,
            IntPtr hwndParent,
            SetupDiGetClassDevsFlags flags
        );
    }
}

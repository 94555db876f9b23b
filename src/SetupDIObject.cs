using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using IXVEVO.Vision.Utils.Excptns;
using IXVEVO.Vision.Utils.Logging;

namespace IXVEVO.Vision.HW.SetupDI
{
	/////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Define SetupDi's return code value.
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////
	public static class RtnCSetupDI
	{
		/// <summary>
		/// LogID. Log40 range = 17,000,000~17,999,999
		/// </summary>
		public static int Code { get { return 17000000; } }

		/// <summary>
		/// Log-file name of the shared SetupDIData logger, appended to the local application data folder.
		/// </summary>
		public static string Name { get { return System.IO.Path.DirectorySeparatorChar + "SetupDI.log.txt"; } }
	}
  
	/////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Wrapper for Windows SetupDi* calls for querying and manipulating hardware device information.
	/// </summary>
	/////////////////////////////////////////////////////////////////////////////
	public class SetupDi : IDisposable
	{
		/// <summary>
		/// Every instance opens its own logger on a log file under the user's local application
		/// data folder, so creating many short-lived instances creates many loggers.
		/// </summary>
		private ILogger LogOut = new LoggerEngine(DPNotes.HPSureStudioLoggerTag, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\HPSureStudioAPP.log.txt", 0);
		/// <summary>
		/// Set by every constructor and set to null by Dispose; each public query checks for null
		/// and throws SetupDiDisposedException after disposal.
		/// </summary>
		private SafeDeviceInfoSetHandle SetupDiHandle{get; set;}
		/// <summary>
		/// Stays Guid.Empty for the two factory methods that take no GUID; Interfaces passes it as
		/// the interface class filter for enumeration.
		/// </summary>
		private Guid interfaceClassGuid {get; set;}

		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// All Device Classes creator.
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////
		public static SetupDi AllDeviceClasses()
		{
			// With AllClasses and no class GUID, the set holds every present device of every setup
			// class.
			return new SetupDi(SetupDiGetClassDevsFlags.Present | SetupDiGetClassDevsFlags.AllClasses);
		}

		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// All Interface Classes creator.
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////
		public static SetupDi AllInterfaceClasses()
		{
			// DeviceInterface with no class GUID yields a set built for interface enumeration, so
			// Interfaces filters by the empty interfaceClassGuid here.
			return new SetupDi(SetupDiGetClassDevsFlags.Present | SetupDiGetClassDevsFlags.DeviceInterface);
		}

		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Device Classes From Guid creator.
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////
		public static SetupDi DeviceClassesFromGuid(Guid guid)
		{
			return new SetupDi(guid, null, SetupDiGetClassDevsFlags.Present);
		}

		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Interface Classes From Guid creator.
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////
		public static SetupDi InterfaceClassesFromGuid(Guid guid)
		{
			// The GUID is read as a device interface class here, so Interfaces enumerates only
			// interfaces of that class.
			return new SetupDi(guid, null, SetupDiGetClassDevsFlags.Present | SetupDiGetClassDevsFlags.DeviceInterface);
		}

		/// <summary>
		/// Flags-only overload: the native call gets a null class GUID, a null enumerator and no
		/// parent window.
		/// </summary>
		private SetupDi(SetupDiGetClassDevsFlags flags)
		{
			LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog20, 0);
			SetupDiHandle = DLLImports.SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, flags);
		}

		private SetupDi(Guid classGuid, string enumerator, SetupDiGetClassDevsFlags flags)
		{
             LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog21, 0);
             interfaceClassGuid = classGuid;
             // The native call takes a pointer to the GUID, so it is copied to unmanaged memory
             // first. The memory is freed right after the call, so the native side must not keep
             // the pointer.
             IntPtr guidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(classGuid));
             Marshal.StructureToPtr(classGuid, guidPtr, false);
             SetupDiHandle = DLLImports.SetupDiGetClassDevs(guidPtr, enumerator, IntPtr.Zero, flags);
             Marshal.FreeHGlobal(guidPtr);
		}

		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Destroy SetupDi.
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////
		public void Dispose()
		{
             SetupDiHandle?.Dispose();
             SetupDiHandle = null;
		}

		public List<SetupDeviceInfo> Devices()
		{
			LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog22, 0);
			if (SetupDiHandle == null)
				throw new SetupDiDisposedException();

			List<SetupDeviceInfo> items = new List<SetupDeviceInfo>();

			// Counts up from zero until SetupDiEnumDeviceInfo returns false, which means no more
			// items or any other failure; the loop has no other exit.
			for (int i = 0;;++i)
			{
				SetupDiDeviceInfo did = new SetupDiDeviceInfo();
				// cbSize must be set before each call or the native function rejects the struct.
				// It is set again on each pass because the out parameter overwrites the struct.
				did.Size = Marshal.SizeOf(did);
				if (!DLLImports.SetupDiEnumDeviceInfo(SetupDiHandle, i, out did))
				{
					break;
				}
				// A device whose wrapper throws during construction is skipped without a trace, so
				// the list can be shorter than the native set.
				try
				{
					items.Add(new SetupDeviceInfo(this, ref did));
				}
				catch
				{
				}
			}
			return items;
		}

		/// <summary>
		/// Appends to the shared SetupDIData list and never clears it first, so calling it twice
		/// adds every device twice.
		/// </summary>
		public void DevicesStored()
		{
			LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog22, 0);
			if (SetupDiHandle == null)
				throw new SetupDiDisposedException();

			for (int i = 0; ; ++i)
			{
				SetupDiDeviceInfo did = new SetupDiDeviceInfo();
				did.Size = Marshal.SizeOf(did);
				if (!DLLImports.SetupDiEnumDeviceInfo(SetupDiHandle, i, out did))
				{
					break;
				}
				try
				{
				    SDIDeviceItem deviceItem = new SDIDeviceItem(new SetupDeviceInfo(this, ref did));
				    SetupDIData.GetInstance().DeviceItemList.Add(deviceItem);
				}
				catch
				{
				}
			}
		}

		public List<InterfaceInfo> Interfaces()
		{
			LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog23, 0);
			if (SetupDiHandle == null)
				throw new SetupDiDisposedException();

			List<InterfaceInfo> items = new List<InterfaceInfo>();

			for (uint i = 0;; ++i)
			{
			    SetupDiInterfaceInfo ifc = new SetupDiInterfaceInfo();
			    ifc.cbSize = Marshal.SizeOf(ifc);
			    Guid guid = interfaceClassGuid;
			    // The enumeration stops at the first false return, which also covers errors other
			    // than running out of items.
			    if (!DLLImports.SetupDiEnumDeviceInterfaces(SetupDiHandle, IntPtr.Zero, ref guid, i, out ifc))
			    {
			        break;
			    }
			        
				items.Add(new InterfaceInfo(this, ref ifc));
			}
			return items;
		}
		
		/// <summary>
		/// Use CM_Locate_DevNodeA to find device that contains the devie instance inclue in the string.
		/// </summary>
		/// <param name="instanceID">InstanceID of the device</param>
		/// <returns>return matched device from the {SetupDeviceInfo} type list</returns>
		public SetupDeviceInfo LocateDevice(string instanceID){
    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog24, 0);
    // The device node handle is an int here, while DevInst is a uint. A handle with the high bit
    // set reads as negative and never matches.
    int pdnDevInst = 0;
    // Use DLLImports CM_Locate_DevNodeA from cfgmgr32.dll to locate devices 
    // based on the device instance value specified with the DeviceInstance parameter
    if (DLLImports.CM_Locate_DevNodeA(ref pdnDevInst, instanceID, 0) != 0)
    {
        // Check if device was found
        throw new DeviceNotFoundException(instanceID);
    }
    // Iterate through the devices based on the existing user-defined function Devices() output list and query them based on the pdnDevInst to find our match
    return Devices().Where(d => d.DevInst == pdnDevInst).FirstOrDefault();
		}

		/// <summary>
		/// Use CM_Locate_DevNodeA to find device that contains the devie instance inclue in the string.
		/// </summary>
		/// <param name="instanceID">InstanceID of the device</param>
		/// <returns>return matched device from the {SetupDeviceInfo} type list</returns>
		public SDIDeviceItem LocateDeviceItem(string instanceID){
    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog24, 0);
    int pdnDevInst = 0;
    // Use DLLImports CM_Locate_DevNodeA from cfgmgr32.dll to locate devices 
    // based on the device instance value specified with the DeviceInstance parameter
    if (DLLImports.CM_Locate_DevNodeA(ref pdnDevInst, instanceID, 0) != 0)
    {
        // Check if device was found
        throw new DeviceNotFoundException(instanceID);
    }

    // The cached SetupDIData list is read, so FillDeviceDataList must run first or the lookup has
    // no data.
    return SetupDIData.GetInstance().GetDevItemFromInstance((uint)pdnDevInst);
		}

		#region Raw Wrapper Code
		
		/// <summary>
		/// Wrapper over SetupDiSetClassInstallParams and apply the given StateChangeAction to the lpClassInstallParams parameter.
		/// </summary>
		/// <param name="deviceInfo">A pointer to a structure that identifies the device to change.</param>
		/// <param name="stateChange">The type of state change to apply to the device.</param>
		internal void SetDeviceState(SetupDiDeviceInfo deviceInfo, bool stateChange)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog25, 0);
		    if (SetupDiHandle == null)
		        throw new SetupDiDisposedException();
		        
		    var pcp = new PropertyChangeParameters();
		    // 8 is the SP_CLASSINSTALL_HEADER size for the leading Size and DiFunction fields; the
		    // whole struct size goes in the separate size argument.
		    pcp.Size = 8;
		    pcp.DiFunction = DiFunction.PropertyChange;
		    // Global scope applies the enable or disable across all hardware profiles, so
		    // HwProfile stays 0.
		    pcp.Scope = Scopes.Global;
		    pcp.StateChange = stateChange ? StateChangeAction.Enable : StateChangeAction.Disable;

		    // Installs the parameters on the set first. SetupDiCallClassInstaller reads them in
		    // the next step, so the order matters.
		    if (!DLLImports.SetupDiSetClassInstallParams( SetupDiHandle, ref deviceInfo, ref pcp, Marshal.SizeOf(pcp) ))
		    {
		        // A Win32Exception built with no arguments reads the last Win32 error, which
		        // SetLastError on the import preserves.
		        throw new Win32Exception();
		    }
		    
		    if (!DLLImports.SetupDiCallClassInstaller(DiFunction.PropertyChange, SetupDiHandle, ref deviceInfo))
		    {
		        int error = Marshal.GetLastWin32Error();
		        // Devices that cannot be disabled throw ArgumentException so callers can tell this
		        // case apart from a general failure.
		        if (error == unchecked((int) SetupApiError.SPAPI_E_NOT_DISABLEABLE))
		        {
		            throw new ArgumentException(SetupDiLog.SetupDiLog26);
		        }
		        // This range relies on the numeric order of the enum values, from 0xE0000200 to
		        // 0xE0000245. Codes inside it get their enum name in the message.
		        if ((SetupApiError)error >= SetupApiError.SPAPI_E_NO_ASSOCIATED_CLASS && 
		            (SetupApiError)error <= SetupApiError.SPAPI_E_ONLY_VALIDATE_VIA_AUTHENTICODE)
		        {
		            throw new Win32Exception($"{SetupDiLog.SetupDiLog27}{(SetupApiError)error}");
		        }

		        throw new Win32Exception();
		    }
		}

		/// <summary>
		/// Wrapper over SetupDiGetDeviceInterfaceDetail to get Interface DevicePath.
		/// </summary>
		/// <param name="interfaceInfo">A structure that specifies the device interface in a device information set for which to retrieve interface details.</param>
		/// <returns>Returns the device path if the function is successful.</returns>
		internal string GetInterfaceDevicePath(SetupDiInterfaceInfo interfaceInfo)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog30, 0);
		    if (SetupDiHandle == null)
		        throw new SetupDiDisposedException();

		    var nativeDetailData = new NativeDeviceInterfaceDetailData();
            SetupDiDeviceInfo deviceInfo = new SetupDiDeviceInfo();
		            
		    interfaceInfo.cbSize = Marshal.SizeOf(interfaceInfo);
            deviceInfo.Size = Marshal.SizeOf(deviceInfo);

		    // cbSize is the size of the fixed SP_DEVICE_INTERFACE_DETAIL_DATA header, not of this
		    // managed struct. It is 8 on 64-bit because of padding and 4 + char size (6) on
		    // 32-bit.
		    if (IntPtr.Size == 8) // for 64 bit operating systems
		        nativeDetailData.size = 8;
		    else // for 32 bit systems
		        nativeDetailData.size = (4 + Marshal.SystemDefaultCharSize);
		        
		    // 511 is passed as the buffer size in bytes, while the marshalled struct holds 260
		    // UTF-16 chars after the header.
		    UInt32 requiredSize = 0;
		    if (DLLImports.SetupDiGetDeviceInterfaceDetail(SetupDiHandle, ref interfaceInfo, ref nativeDetailData, SetupDIConstants.BUFFER_SIZE, out requiredSize, ref deviceInfo))
		    {
		        return nativeDetailData.devicePath;
		    }
		    else
		    {
		        int errorCode = Marshal.GetLastWin32Error();
		        Console.WriteLine($"{SetupDiLog.SetupDiLog31}{errorCode}");
		    }

		    // On failure the method returns a fixed string rather than throwing, so callers must
		    // check for that value.
		    return SetupDiLog.SetupDiLog32;
		}

		/// <summary>
		/// Wrapper over SetupDiGetDeviceRegistryProperty to get a string property of a device.
		/// </summary>
		/// <param name="devInfo">A structure that specifies the device interface in a device information set for which to retrieve interface details.</param>
		/// <param name="type">SPDRP key for registry property to get</param>
		/// <returns>Returns the property string if the function is successful. Otherwise, the function returns empty.</returns>
		internal string GetDeviceRegistryString(SetupDiDeviceInfo devInfo, DeviceRegistryProperty type)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog40, 0);
		    if (SetupDiHandle == null)
		        throw new SetupDiDisposedException();

            // 2048 chars is 4096 bytes, but 2048 is passed as the byte size, so only half the
            // array can be filled.
            char[] buf = new char[2048];
		    UInt32 DataType;
            UInt32 RequiredSize;
		    string str = string.Empty;

            if (DLLImports.SetupDiGetDeviceRegistryProperty(SetupDiHandle, ref devInfo, (uint)type, out DataType, buf, 2048, out RequiredSize))
            {
                // Text is taken up to the first NUL. If none is found, IndexOf returns -1,
                // Take(-1) yields nothing, and the result is empty.
                str = new string(buf.Take(Array.IndexOf(buf, '\0')).ToArray());
            }
		    
		    return str;
		}
		
		/// <summary>
		/// Wrapper over SetupDiGetDeviceRegistryProperty and get the address of a device.
		/// </summary>
		/// <param name="devInfo">A structure that specifies the device interface in a device information set for which to retrieve interface details.</param>
		/// <param name="type">SPDRP key for registry property to get</param>
		/// <returns>Returns address of a device if the function is successful. Otherwise, the function returns 0.</returns>
		internal uint GetDeviceRegistryDword(SetupDiDeviceInfo devInfo, DeviceRegistryProperty type)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog51, 0);
		    if (SetupDiHandle == null)
		        throw new SetupDiDisposedException();

            uint buf = 0;
            uint DataType;
            uint RequiredSize;

            // The property goes into a 4-byte uint and its size is stated as such, so values
            // wider than a DWORD fail.
            if (!DLLImports.SetupDiGetDeviceRegistryProperty(SetupDiHandle, ref devInfo, (uint)type, out DataType, out buf, sizeof(uint), out RequiredSize))
            {
                // Failure is reported as 0, which callers cannot tell apart from a real value of
                // 0.
                buf = 0;
            }
		    
		    return buf;
		}

		/// <summary>
		/// Wrapper over CM_Get_Device_ID.
		/// </summary>
		/// <param name="devicesInst">A pointer to a device instance that you get from SetupDiEnumDeviceInfo.</param>
		/// <param name="len">The size, in chars, of the data to be written to DeviceID.</param>
		/// <returns>Returns instaceID</returns>
		internal string GetDeviceIdFromNode(uint devicesInst, int len)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog52, 0);
		    // len is in characters, so the byte size is scaled by the platform char size, for
		    // example 200 chars times 2 bytes = 400.
		    IntPtr deviceId = Marshal.AllocHGlobal(len * Marshal.SystemDefaultCharSize);
            if (DLLImports.CM_Get_Device_ID(devicesInst, deviceId, len, 0) != 0)
            {
                Marshal.FreeHGlobal(deviceId);
                throw new DeviceNotFoundException(devicesInst.ToString());
            }
            string instanceId = Marshal.PtrToStringAuto(deviceId);
            Marshal.FreeHGlobal(deviceId);
            return instanceId;
		}

        /// <summary>
        /// Wrapper over CM_Get_Child.
        /// </summary>
        /// <param name="devicesInst">parent device address</param>
        /// <returns>Return system-created device's child</returns>
		internal List<SetupDeviceInfo> GetChildDevices(uint devicesInst)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog55, 0);
            uint pdnDevInst = 0;
            uint prevDev = 0;
            int res = 0;
            List<uint> childrenID = new List<uint>();
            int i = 0;
            // The first call gets the first child and the later calls walk the siblings. The loop
            // ends on the first non-zero CONFIGRET, which is also added to the list.
            while (res == 0)
            {
                if (i == 0)
                {
                    res = DLLImports.CM_Get_Child(out pdnDevInst, devicesInst, 0);
                }
                else
                {
                    res = DLLImports.CM_Get_Sibling(out pdnDevInst, prevDev, 0);
                }
                prevDev = pdnDevInst;
                i++;

                // The handle from the failing call is added too; its value may be 0 or stale, and
                // 0 is filtered out below.
                childrenID.Add(pdnDevInst);
            }

            List<SetupDeviceInfo> rlt = new List<SetupDeviceInfo>();
            // Matching only sees devices in this instance's set, so children outside the class
            // filter are dropped.
            List<SetupDeviceInfo> deviceInfoList = Devices();

            foreach (var child in childrenID)
            {
                if(child == 0)
                    continue;

                var temp = deviceInfoList.Where(d => (d.DevInst == child)).FirstOrDefault();
                if(temp != null)
                    rlt.Add(temp);
            }

            return rlt;
		}

        /// <summary>
        /// Wrapper over CM_Get_Child.
        /// </summary>
        /// <param name="devicesInst">parent device address</param>
        /// <returns>Return system-created device's child</returns>
		internal List<string> GetChildDeviceIds(uint devicesInst)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog55, 0);
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog56 + devicesInst.ToString(), 0);
		    
            uint pdnDevInst = 0;
            uint prevDev = 0;
            int res = 0;
            List<uint> childrenID = new List<uint>();
            int i = 0;
            while (res == 0)
            {
                if (i == 0)
                {
                    res = DLLImports.CM_Get_Child(out pdnDevInst, devicesInst, 0);
                    LogOut.Dbg3(RtnCSetupDI.Code + 5, string.Format(SetupDiLog.SetupDiLog57, res, pdnDevInst), 0);
                }
                else
                {
                    res = DLLImports.CM_Get_Sibling(out pdnDevInst, prevDev, 0);
                    LogOut.Dbg3(RtnCSetupDI.Code + 5, string.Format(SetupDiLog.SetupDiLog58, res, pdnDevInst), 0);
                }
                prevDev = pdnDevInst;
                i++;

                childrenID.Add(pdnDevInst);
            }

            List<string> rlt = new List<string>();
            foreach(var id in childrenID)
            {
                if(id != 0)
                {
                    LogOut.Dbg3(RtnCSetupDI.Code + 5, string.Format(SetupDiLog.SetupDiLog59, id), 0);
                    // Children are resolved through the cached SetupDIData list, which must
                    // already be filled.
                    rlt.Add(SetupDIData.GetInstance().GetIDFromInstance(id));
                }
            }
            LogOut.Dbg3(RtnCSetupDI.Code + 5, string.Format(SetupDiLog.SetupDiLog60, rlt.Count), 0);

            return rlt;
		}

        #endregion

		/// <summary>
        /// Populate the item in {SDIDeviceItem}type list from the System-created devices list.
        /// </summary>
        public void FillDeviceDataList()
        {
            DevicesStored();
        }

        /// <summary>
        /// Query the parent of the specified device.
        /// SDIDeviceItem.DevInst
        /// </summary>
        /// <param name="deviceID">ID of specified device.</param>
        /// <returns>Return the ID of parent device.</returns>
        public string GetParentDeviceID(string deviceID)
        {
            LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog65, 0);
            LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog66 + deviceID, 0);

            // Get count of device items
            int CDISetDeviceItemListCount = SetupDIData.GetInstance().DeviceItemList.Count;

            int cdi = 0;
            bool find = false;
            string rlt = string.Empty;

            uint pdnDevInst = 0;
            // 0 means the ID was not in the cache. CM_Get_Parent is still called with 0 in that
            // case.
            uint devInst = GetDeviceInstance(deviceID);

            if (DLLImports.CM_Get_Parent(out pdnDevInst, devInst, 0) == 0)
            {
                LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog67 + pdnDevInst.ToString(), 0);
                // The cache is scanned in order and the first item whose DevInst matches wins.
                while (!find && CDISetDeviceItemListCount > 0)
                {
                    // Minus one for device item index
                    CDISetDeviceItemListCount--;

                    // Set match state and return device item
                    if (SetupDIData.GetInstance().DeviceItemList[cdi].DevInst == pdnDevInst)
                    {
                        rlt = SetupDIData.GetInstance().DeviceItemList[cdi].DeviceID;
                        find = true;
                        LogOut.Dbg2(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog1567 + rlt, 0);
                    }

                    cdi++;
                }
            }
            else
            {
                LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog68, 0);
            }

            return rlt;
        }

        /// <summary>
        /// Query children of the specified device.
        /// </summary>
        /// <param name="deviceID">ID of specified device.</param>
        /// <returns>Return list of IDs of children of this device.</returns>
        public IList<string> GetChildrenDeviceIDs(string deviceID)
        {
            LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog69, 0);
            LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog66 + deviceID, 0);
            
            return GetChildDeviceIds(GetDeviceInstance(deviceID));
        }

        /// <summary>
        /// Query DevInst of specified device.
        /// </summary>
        /// <param name="deviceID">ID of specified device.</param>
        /// <returns>Return 0 for not found specified device</returns>
        public uint GetDeviceInstance(string deviceID)
        {
            //Get count of device items
            int CDISetDeviceItemListCount = SetupDIData.GetInstance().DeviceItemList.Count;

            int cdi = 0;
            bool find = false;
            uint rlt = 0;

            // A linear scan by exact, case-sensitive string equality; the first match wins.
            while (!find && CDISetDeviceItemListCount > 0)
            {
                // Minus one for device item index
                CDISetDeviceItemListCount--;

                // Set match state and return device item
                if (SetupDIData.GetInstance().DeviceItemList[cdi].DeviceID == deviceID)
                {
                    rlt = SetupDIData.GetInstance().DeviceItemList[cdi].DevInst;
                    find = true;
                    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog61 + rlt.ToString(), 0);
                }

                cdi++;
            }

            return rlt;
        }

        /// <summary>
        /// Wrapper over CM_Get_Parent to get parent device.
        /// </summary>
        /// <param name="myDevInst">device address</param>
        /// <returns>Return system-created devices</returns>
		internal SetupDeviceInfo GetParentDevice(uint myDevInst)
		{
            LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog62, 0);
		    uint pdnDevInst = 0;

            if (DLLImports.CM_Get_Parent(out pdnDevInst, myDevInst, 0) == 0)
            {
                // Returns null, not an exception, when the parent exists but is not in this set.
                return Devices().Where(d => (d.DevInst == pdnDevInst)).FirstOrDefault();
            }

            // The parent Node was not found.
            throw new DeviceNotFoundException(myDevInst.ToString());
		}

	    /// <summary>
        /// Wrapper over CM_Get_Sibling to get sibling devices.
        /// </summary>
        /// <param name="devInst">The address for a device in device SetupDeviceInfo.</param>
        /// <returns>Return system-created devices.</returns>
		internal List<SetupDeviceInfo> GetSiblingDevices(uint devInst)
		{
		    LogOut.Dbg3(RtnCSetupDI.Code + 5, SetupDiLog.SetupDiLog63, 0);
            uint pdnDevInst = 0;

            uint sib = devInst;
            int res = 0;
            List<uint> siblingID = new List<uint>();
            // Starts from the node itself, so the node is excluded and only siblings after it are
            // collected.
            while (res == 0)
            {
                res = DLLImports.CM_Get_Sibling(out pdnDevInst, sib, 0);
                sib = pdnDevInst;

                siblingID.Add(pdnDevInst);
            }

            List<SetupDeviceInfo> rlt = new List<SetupDeviceInfo>();
            foreach(var sibling in siblingID)
            {
                if(sibling == 0)
                    continue;
                    
                // Devices() is enumerated again for each sibling, so the cost grows with siblings
                // times devices.
                var temp = Devices().Where(d => (d.DevInst == sibling)).FirstOrDefault();
                if(temp != null)
                    rlt.Add(temp);
            }

            return rlt;
		}
	}
}

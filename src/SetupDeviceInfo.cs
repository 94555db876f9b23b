using System;
using System.Collections.Generic;

namespace IXVEVO.Vision.HW.SetupDI
{
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// One device of a SetupDi set: its device node, setup class, instance ID and registry
    /// properties, read when the device is enumerated.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
    public class SetupDeviceInfo
    {
        /// <summary>
        /// Length, in characters, of the buffer for a Windows device instance ID.
        /// </summary>
        private const int MaxDeviceIdLength = 200;

        /// <summary>
        /// The set this device was enumerated from; Children are looked up through it.
        /// </summary>
        private readonly SetupDi setupDi;
        private IList<SetupDeviceInfo> children;

        internal SetupDeviceInfo(SetupDi setupDi, ref SetupDiDeviceInfo did)
        {
            this.setupDi = setupDi;
            DevInst = did.DevInst;
            ClassGuid = did.ClassGuid;
            DeviceID = setupDi.GetDeviceIdFromNode(DevInst, MaxDeviceIdLength);
            DeviceDescription = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.DeviceDesc);
            HardwareID = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.HardwareId);
            CompatibleIDs = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.CompatibleIds);
            Service = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.Service);
            DriverKey = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.Driver);
            DeviceManufacturer = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.Mfg);
            FriendlyName = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.FriendlyName);
            LocationInformation = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.LocationInformation);
            PhysicalDeviceObjectName = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.PhysicalDeviceObjectName);
            UpperFilters = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.UpperFilters);
            LowerFilters = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.LowerFilters);
            EnumeratorName = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.EnumeratorName);
            SecurityDescriptor = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.SecuritySds);
            UINumberDescriptionFormat = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.UINumberDescFormat);
            LocationPaths = setupDi.GetDeviceRegistryString(did, DeviceRegistryProperty.LocationPaths);
            Address = setupDi.GetDeviceRegistryDword(did, DeviceRegistryProperty.Address);
            BusNumber = setupDi.GetDeviceRegistryDword(did, DeviceRegistryProperty.BusNumber);
            UINumber = setupDi.GetDeviceRegistryDword(did, DeviceRegistryProperty.UINumber);
        }

        /// <summary>
        /// Device node handle.
        /// </summary>
        public uint DevInst { get; }
        /// <summary>
        /// Setup class GUID.
        /// </summary>
        public Guid ClassGuid { get; }
        /// <summary>
        /// Device instance ID.
        /// </summary>
        public string DeviceID { get; }
        /// <summary>
        /// SPDRP_DEVICEDESC.
        /// </summary>
        public string DeviceDescription { get; }
        /// <summary>
        /// SPDRP_HARDWAREID, first entry.
        /// </summary>
        public string HardwareID { get; }
        /// <summary>
        /// SPDRP_COMPATIBLEIDS, first entry.
        /// </summary>
        public string CompatibleIDs { get; }
        /// <summary>
        /// SPDRP_SERVICE.
        /// </summary>
        public string Service { get; }
        /// <summary>
        /// SPDRP_DRIVER.
        /// </summary>
        public string DriverKey { get; }
        /// <summary>
        /// SPDRP_MFG.
        /// </summary>
        public string DeviceManufacturer { get; }
        /// <summary>
        /// SPDRP_FRIENDLYNAME.
        /// </summary>
        public string FriendlyName { get; }
        /// <summary>
        /// SPDRP_LOCATION_INFORMATION.
        /// </summary>
        public string LocationInformation { get; }
        /// <summary>
        /// SPDRP_PHYSICAL_DEVICE_OBJECT_NAME.
        /// </summary>
        public string PhysicalDeviceObjectName { get; }
        /// <summary>
        /// SPDRP_UPPERFILTERS, first entry.
        /// </summary>
        public string UpperFilters { get; }
        /// <summary>
        /// SPDRP_LOWERFILTERS, first entry.
        /// </summary>
        public string LowerFilters { get; }
        /// <summary>
        /// SPDRP_ENUMERATOR_NAME.
        /// </summary>
        public string EnumeratorName { get; }
        /// <summary>
        /// SPDRP_SECURITY_SDS, the security descriptor as an SDDL string.
        /// </summary>
        public string SecurityDescriptor { get; }
        /// <summary>
        /// SPDRP_UI_NUMBER_DESC_FORMAT.
        /// </summary>
        public string UINumberDescriptionFormat { get; }
        /// <summary>
        /// SPDRP_LOCATION_PATHS, first entry.
        /// </summary>
        public string LocationPaths { get; }
        /// <summary>
        /// SPDRP_ADDRESS.
        /// </summary>
        public uint Address { get; }
        /// <summary>
        /// SPDRP_BUSNUMBER.
        /// </summary>
        public uint BusNumber { get; }
        /// <summary>
        /// SPDRP_UI_NUMBER.
        /// </summary>
        public uint UINumber { get; }

        /// <summary>
        /// Child devices within the same set, looked up when first read: SetupDi.GetChildDevices
        /// enumerates the set again, which builds SetupDeviceInfo objects, so building them in the
        /// constructor would never end.
        /// </summary>
        public IList<SetupDeviceInfo> Children
        {
            get { return children ??= setupDi.GetChildDevices(DevInst); }
        }
    }
}

using System;
using System.Collections.Generic;
using App.Text;
using IXVEVO.Vision.Utils.Logging;


namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary>
    /// A snapshot of one device taken during device enumeration, holding its properties and its
    /// child devices as a tree. It can be built from the enumeration record, with each value
    /// logged, or cloned from another item without logging.
    /// </summary>
    public class SDIDeviceItem
    {
        /// <summary>
        /// Every instance builds its own logger. The path is the local application data folder with
        /// the string table suffix appended directly, so that suffix must begin with a path
        /// separator.
        /// </summary>
        private ILogger logOut = new LoggerEngine(StringTable.GetString317(), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.GetString9());

        /// <summary>
        /// (2.8.0.0.0)
        /// Initializes a new instance of the <see cref="SDIDeviceItem"/> class.
        /// </summary>
        /// <param name="inComing">The in coming.</param>
        public SDIDeviceItem(SetupDeviceInfo inComing)
        {
            // All entries use the SetupDI code plus 5. DevInst and DeviceID go through Dbg2 and
            // every other value through Dbg3, so the two levels show different amounts of detail.
            logOut.Dbg2(RtnCSetupDI.Code + 5,
                StringTable.GetString318());
            DevInst = inComing.DevInst;
            logOut.Dbg2(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString319(), DevInst));
            DeviceID = inComing.DeviceID;
            logOut.Dbg2(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString320(), DeviceID));
            DeviceDescription = inComing.DeviceDescription;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString321(), DeviceDescription));
            Address = inComing.Address;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString322(), Address));
            ClassGuid = inComing.ClassGuid;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString323(), ClassGuid));
            DriverKey = inComing.DriverKey;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString324(), DriverKey));
            EnumeratorName = inComing.EnumeratorName;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString325(), EnumeratorName));
            FriendlyName = inComing.FriendlyName;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString326(), FriendlyName));
            LocationInformation = inComing.LocationInformation;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString327(), LocationInformation));
            DeviceManufacturer = inComing.DeviceManufacturer;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString328(), DeviceManufacturer));
            PhysicalDeviceObjectName = inComing.PhysicalDeviceObjectName;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString329(),PhysicalDeviceObjectName));
            SecurityDescriptor = inComing.SecurityDescriptor;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString330(), SecurityDescriptor));
            Service = inComing.Service;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString331(), Service));
            UINumberDescriptionFormat = inComing.UINumberDescriptionFormat;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString332(), UINumberDescriptionFormat));
            CompatibleIDs = inComing.CompatibleIDs;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString333(), CompatibleIDs));
            HardwareID = inComing.HardwareID;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString334(), HardwareID));
            LocationPaths = inComing.LocationPaths;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString335(), LocationPaths));
            LowerFilters = inComing.LowerFilters;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString336(), LowerFilters));
            UpperFilters = inComing.UpperFilters;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString337(), UpperFilters));
            BusNumber = inComing.BusNumber;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString338(), BusNumber));
            UINumber = inComing.UINumber;
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString339(), UINumber));

            // Children are copied only after every own property has been set and logged, so a
            // failure among the children never leaves this device's own values unset.
            CopyChildren(inComing);

            // This count is only the number of children copied, which can be less than the source
            // count if a child could not be copied.
            logOut.Dbg3(RtnCSetupDI.Code + 5,
                string.Format(StringTable.GetString340(), Children.Count));
        }

        /// <summary>
        /// (2.8.0.0.0)
        /// Initializes a new instance of the <see cref="SDIDeviceItem"/> class.
        /// </summary>
        /// <param name="inComing">The in coming.</param>
        public SDIDeviceItem(SDIDeviceItem inComing)
        {
            // On a null argument nothing is copied. All properties keep their defaults, and
            // Children stays null rather than empty.
            if (null != inComing)
            {
                DevInst = inComing.DevInst;
                DeviceID = inComing.DeviceID;
                // ParentID is copied here, while the SetupDeviceInfo constructor does not set it.
                ParentID = inComing.ParentID;
                DeviceDescription = inComing.DeviceDescription;
                Address = inComing.Address;
                ClassGuid = inComing.ClassGuid;
                DriverKey = inComing.DriverKey;
                EnumeratorName = inComing.EnumeratorName;
                FriendlyName = inComing.FriendlyName;
                LocationInformation = inComing.LocationInformation;
                DeviceManufacturer = inComing.DeviceManufacturer;
                PhysicalDeviceObjectName = inComing.PhysicalDeviceObjectName;
                SecurityDescriptor = inComing.SecurityDescriptor;
                Service = inComing.Service;
                UINumberDescriptionFormat = inComing.UINumberDescriptionFormat;
                CompatibleIDs = inComing.CompatibleIDs;
                HardwareID = inComing.HardwareID;
                LocationPaths = inComing.LocationPaths;
                LowerFilters = inComing.LowerFilters;
                UpperFilters = inComing.UpperFilters;
                BusNumber = inComing.BusNumber;
                UINumber = inComing.UINumber;

                // A new list is built and each child is copied recursively, so the clone's tree
                // can change without touching the source tree. Strings and the Guid are shared or
                // copied by value, which is enough because they are immutable.
                Children = new List<SDIDeviceItem>();
                // The source's Children must not be null here. An item that was itself cloned from
                // null has a null list and cannot be cloned again.
                foreach (var child in inComing.Children)
                {
                    Children.Add(new SDIDeviceItem(child));
                }
            }
        }

        /// <summary>
        /// (2.8.0.0.0)
        /// Copies the children.
        /// </summary>
        /// <param name="inComing">The in coming.</param>
        private void CopyChildren(SetupDeviceInfo inComing)
        {
            // The count is read once before the loop, so the loop copies exactly that many
            // entries, from index 0 up to count - 1. With no children it leaves an empty list.
            Int32 childrenCnt = inComing.Children.Count;
            Int32 idxIn = 0;
            // Children is assigned before any child is copied, so the count logged after this
            // call is never taken from a null list, even when the catch below runs.
            Children = new List<SDIDeviceItem>();
            while (childrenCnt > 0)
            {
                childrenCnt--;
                try
                {
                    // Each child goes through this same constructor, so the whole subtree is
                    // copied and logged depth first. A deep tree produces one log block per
                    // device.
                    Children.Add(new SDIDeviceItem(inComing.Children[idxIn]));
                }
                catch (Utils.Excptns.PropertyDoesNotExistException ex)
                {
                    // Only this child is left out; its later siblings are still copied.
                    logOut.Dbg3(RtnCSetupDI.Code + 5,
                         string.Format(StringTable.GetString341(), ex.Message));
                }
                idxIn++;
            }
        }

        /// <summary>
        /// Gets or sets the dev inst.
        /// </summary>
        /// <value>
        /// The dev inst.
        /// </value>
        public UInt32 DevInst { get; set; }
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public string DeviceID { get; set; }
        /// <summary>
        /// Gets or sets the parent identifier.
        /// </summary>
        /// <value>
        /// The parent identifier.
        /// </value>
        public string ParentID { get; set; }
        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        /// <value>
        /// The device description.
        /// </value>
        public string DeviceDescription { get; set; }
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>
        /// The address.
        /// </value>
        public UInt32 Address { get; set; }
        /// <summary>
        /// Gets or sets the class unique identifier.
        /// </summary>
        /// <value>
        /// The class unique identifier.
        /// </value>
        public Guid ClassGuid { get; set; }
        /// <summary>
        /// Gets or sets the driver key.
        /// </summary>
        /// <value>
        /// The driver key.
        /// </value>
        public string DriverKey { get; set; }
        /// <summary>
        /// Gets or sets the name of the enumerator.
        /// </summary>
        /// <value>
        /// The name of the enumerator.
        /// </value>
        public string EnumeratorName { get; set; }
        /// <summary>
        /// Gets or sets the name of the friendly.
        /// </summary>
        /// <value>
        /// The name of the friendly.
        /// </value>
        public string FriendlyName { get; set; }
        /// <summary>
        /// Gets or sets the location information.
        /// </summary>
        /// <value>
        /// The location information.
        /// </value>
        public string LocationInformation { get; set; }
        /// <summary>
        /// Gets or sets the device manufacturer.
        /// </summary>
        /// <value>
        /// The device manufacturer.
        /// </value>
        public string DeviceManufacturer { get; set; }
        /// <summary>
        /// Gets or sets the name of the physical device object.
        /// </summary>
        /// <value>
        /// The name of the physical device object.
        /// </value>
        public string PhysicalDeviceObjectName { get; set; }
        /// <summary>
        /// Gets or sets the security descriptor.
        /// </summary>
        /// <value>
        /// The security descriptor.
        /// </value>
        public string SecurityDescriptor { get; set; }
        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        public string Service { get; set; }
        /// <summary>
        /// Gets or sets the unique number description format.
        /// </summary>
        /// <value>
        /// The unique number description format.
        /// </value>
        public string UINumberDescriptionFormat { get; set; }
        /// <summary>
        /// Gets or sets the compatible i ds.
        /// </summary>
        /// <value>
        /// The compatible i ds.
        /// </value>
        public string CompatibleIDs { get; set; }
        /// <summary>
        /// Gets or sets the hardware identifier.
        /// </summary>
        /// <value>
        /// The hardware identifier.
        /// </value>
        public string HardwareID { get; set; }
        /// <summary>
        /// Gets or sets the location paths.
        /// </summary>
        /// <value>
        /// The location paths.
        /// </value>
        public string LocationPaths { get; set; }
        /// <summary>
        /// Gets or sets the lower filters.
        /// </summary>
        /// <value>
        /// The lower filters.
        /// </value>
        public string LowerFilters { get; set; }
        /// <summary>
        /// Gets or sets the upper filters.
        /// </summary>
        /// <value>
        /// The upper filters.
        /// </value>
        public string UpperFilters { get; set; }
        /// <summary>
        /// Gets or sets the bus number.
        /// </summary>
        /// <value>
        /// The bus number.
        /// </value>
        public UInt32 BusNumber { get; set; }
        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public IList<SDIDeviceItem> Children { get; set; }
        /// <summary>
        /// Gets or sets the unique number.
        /// </summary>
        /// <value>
        /// The unique number.
        /// </value>
        public UInt32 UINumber { get; set; }
    }
}

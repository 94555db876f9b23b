/*
 * Runs the SetupDi device and interface queries, the cache lookups and the item-list logging on a
 * fixed five-device tree. In that tree Root has the child Controller, which has the child
 * Composite, whose children are Keyboard and Camera. Each test opens its own set and disposes it
 * with using. Lookup tests fill SetupDIData through FillCache first, because the cache is shared
 * and the tests do not depend on each other's order.
 */
using System;
using System.IO;
using System.Linq;
using App.Text;
using IXVEVO.Vision.HW.SetupDI;
using IXVEVO.Vision.Utils.Excptns;
using Xunit;

namespace SetupDI.Tests
{
    /// <summary>
    /// The device jobs, run through the native stand-in on the tree in devices.txt. They share
    /// SetupDIData, so they stay in one class, which xunit runs one test at a time; each test fills
    /// the cache itself.
    /// </summary>
    public class SetupDiTests
    {
        /// <summary>
        /// The tree's instance IDs, listed in enumeration order. Composite has instance 3 and
        /// Keyboard has instance 4.
        /// </summary>
        private const string Root = @"ROOT\TEST\0000";
        private const string Controller = @"PCI\VEN_1234&DEV_0001\3&0&A0";
        private const string Composite = @"USB\VID_1234&PID_0002\5&0&1";
        private const string Keyboard = @"USB\VID_1234&PID_0002&MI_00\6&0&0000";
        private const string Camera = @"USB\VID_1234&PID_0002&MI_01\6&0&0001";
        /// <summary>
        /// The same interface class GUID that Program uses when no second argument is given.
        /// </summary>
        private static readonly Guid HidInterface = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

        static SetupDiTests()
        {
            // The local application data folder is taken only when it exists.
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("XDG_DATA_HOME"));
        }

        /// <summary>
        /// Fills the cache as a caller does.
        /// </summary>
        private static void FillCache(SetupDi setupDi)
        {
            // The list is set first and the item list is built second, the same order as in
            // Program.
            SetupDIData.GetInstance().DevicesList = setupDi.Devices();
            SetupDIData.GetInstance().FillDeviceItemList();
        }

        [Fact]
        public void DevicesListsEveryDeviceWithItsPropertiesAndChildren()
        {
            using SetupDi setupDi = SetupDi.AllDeviceClasses();
            var devices = setupDi.Devices();

            // The device whose ID does not fit the ID buffer is skipped.
            Assert.Equal(new[] { Root, Controller, Composite, Keyboard, Camera }, devices.Select(d => d.DeviceID));
            // Index 2 is Composite, as the order checked above shows.
            var composite = devices[2];
            Assert.Equal(3u, composite.DevInst);
            Assert.Equal(new Guid("36FC9E60-C465-11CF-8056-444553540000"), composite.ClassGuid);
            Assert.Equal("Test composite", composite.DeviceDescription);
            Assert.Equal(@"USB\VID_1234&PID_0002&REV_0100", composite.HardwareID);
            Assert.Equal(3u, composite.Address);
            Assert.Equal(string.Empty, composite.FriendlyName);
            Assert.Equal(0u, composite.BusNumber);
            // Children is enumerated on first read, and a leaf device gives an empty list.
            Assert.Equal(new[] { Keyboard, Camera }, composite.Children.Select(c => c.DeviceID));
            Assert.Empty(composite.Children[0].Children);
        }

        [Fact]
        public void ClassSetsAndInterfaces()
        {
            using (SetupDi byClass = SetupDi.DeviceClassesFromGuid(new Guid("745A17A0-74D3-11D0-B6FE-00A0C90F57DA")))
            {
                // This is the HID setup class, which among these devices holds Keyboard alone.
                Assert.Equal(new[] { Keyboard }, byClass.Devices().Select(d => d.DeviceID));
            }
            using (SetupDi anyInterface = SetupDi.AllInterfaceClasses())
            {
                // Only devices that have an interface are in this set, so Root and Controller are
                // missing.
                Assert.Equal(new[] { Composite, Keyboard, Camera }, anyInterface.Devices().Select(d => d.DeviceID));
            }
            using SetupDi hid = SetupDi.InterfaceClassesFromGuid(HidInterface);
            // Interfaces() also yields an entry for the long-ID device that Devices() skips, so it
            // returns two entries against one device.
            Assert.Equal(new[] { Keyboard }, hid.Devices().Select(d => d.DeviceID));
            // The long ID's path does not fit the detail buffer and gives the failure string.
            Assert.Equal(new[] { @"\\?\USB#VID_1234&PID_0002&MI_00#6&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", SetupDiLog.SetupDiLog32 },
                hid.Interfaces().Select(i => i.DevicePath));
        }

        [Fact]
        public void FillDeviceDataListStoresTheTreeAndLogsIt()
        {
            // The path is joined by plain concatenation, not Path.Combine, so any separator must
            // come from StringTable entry 9.
            string itemLog = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + StringTable.GetString9();
            long before = File.Exists(itemLog) ? new FileInfo(itemLog).Length : 0;
            // The shared list is cleared first so that the assertions see only what
            // FillDeviceDataList adds.
            SetupDIData.GetInstance().DeviceItemList.Clear();
            using SetupDi setupDi = SetupDi.AllDeviceClasses();

            setupDi.FillDeviceDataList();

            var items = SetupDIData.GetInstance().DeviceItemList;
            Assert.Equal(new[] { Root, Controller, Composite, Keyboard, Camera }, items.Select(i => i.DeviceID));
            Assert.Equal(new[] { Controller }, items[0].Children.Select(c => c.DeviceID));
            // Root, then Controller, then Composite, whose children are Keyboard and Camera.
            Assert.Equal(new[] { Keyboard, Camera }, items[0].Children[0].Children[0].Children.Select(c => c.DeviceID));
            Assert.Equal("Test keyboard", items[3].DeviceDescription);
            string[] written = File.ReadAllText(itemLog).Substring((int)before).Split('\n');
            // A LoggerEngine line holds the time, tag, code, Dbg2, level and message, so the
            // message must be entry 318.
            Assert.Contains(written, line => line.Contains(StringTable.GetString317()) && line.Contains(" Dbg2 ") && line.EndsWith(StringTable.GetString318()));
        }

        [Fact]
        public void CacheLooksDevicesUpByInstance()
        {
            using SetupDi setupDi = SetupDi.AllDeviceClasses();
            FillCache(setupDi);
            SetupDIData data = SetupDIData.GetInstance();

            Assert.Equal(Keyboard, data.GetIDFromInstance(4));
            // The same object is returned, not a copy of the cached device.
            Assert.Same(data.DevicesList[3], data.GetSDIFromInstance(4));
            SDIDeviceItem item = data.GetDevItemFromInstance(3);
            // The item for instance 3 is a separate object from the list's Composite entry, yet it
            // carries the same children.
            Assert.NotSame(data.DeviceItemList[2], item);
            Assert.Equal(new[] { Keyboard, Camera }, item.Children.Select(c => c.DeviceID));
            // An unknown instance gives an empty ID and null objects rather than throwing.
            Assert.Equal(string.Empty, data.GetIDFromInstance(99));
            Assert.Null(data.GetSDIFromInstance(99));
            Assert.Null(data.GetDevItemFromInstance(99));
        }

        [Fact]
        public void LocateFindsADeviceAndRejectsAnUnknownID()
        {
            using SetupDi setupDi = SetupDi.AllDeviceClasses();
            FillCache(setupDi);

            Assert.Equal(Keyboard, setupDi.LocateDevice(Keyboard).DeviceID);
            Assert.Equal(Camera, setupDi.LocateDeviceItem(Camera).DeviceID);
            // Both lookups throw for an unknown ID, and the exception message is that ID.
            var error = Assert.Throws<DeviceNotFoundException>(() => setupDi.LocateDevice(@"USB\NONE\0"));
            Assert.Equal(@"USB\NONE\0", error.Message);
            Assert.Throws<DeviceNotFoundException>(() => setupDi.LocateDeviceItem(@"USB\NONE\0"));
        }

        [Fact]
        public void ParentChildrenAndInstanceOfADeviceID()
        {
            using SetupDi setupDi = SetupDi.AllDeviceClasses();
            FillCache(setupDi);

            Assert.Equal(Composite, setupDi.GetParentDeviceID(Keyboard));
            // A root has no parent and gives an empty string.
            Assert.Equal(string.Empty, setupDi.GetParentDeviceID(Root));
            Assert.Equal(new[] { Keyboard, Camera }, setupDi.GetChildrenDeviceIDs(Composite));
            Assert.Empty(setupDi.GetChildrenDeviceIDs(Keyboard));
            Assert.Equal(4u, setupDi.GetDeviceInstance(Keyboard));
            // An unknown ID gives instance 0 instead of an exception.
            Assert.Equal(0u, setupDi.GetDeviceInstance(@"USB\NONE\0"));
        }

        [Fact]
        public void DevicesAfterDisposeThrows()
        {
            SetupDi setupDi = SetupDi.AllDeviceClasses();
            setupDi.Dispose();
            // A second Dispose must not throw. Only queries made after disposal fail.
            setupDi.Dispose();

            Assert.Throws<SetupDiDisposedException>(() => setupDi.Devices());
        }
    }
}

/*
 * Enumerates every device of all setup classes, prints each root device with its descendants as an
 * indented tree, then stores the list in the shared SetupDIData cache and looks one device up by
 * instance ID along with its parent and children. A second SetupDi set, opened only after the
 * first is disposed, lists the device paths of one interface class. An unknown ID ends the run
 * with exit code 1 before the interface list is printed; otherwise the program returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Vision.HW.SetupDI;
using IXVEVO.Vision.Utils.Excptns;

// Uses the library as a caller would: prints the device tree, locates one device through the
// shared cache, and lists the paths of one interface class.
//   dotnet run --project example [instance ID] [interface class GUID]
Guid interfaceClass = args.Length > 1 ? new Guid(args[1]) : new Guid("{4D1E55B2-F16F-11CF-88CB-001111000030}");

using (SetupDi setupDi = SetupDi.AllDeviceClasses())
{
    List<SetupDeviceInfo> devices = setupDi.Devices();
    // A root is any device that no device in the set lists as a child. Reading Children here runs
    // one extra enumeration per device, and each result is kept on that device object.
    HashSet<uint> children = devices.SelectMany(d => d.Children).Select(c => c.DevInst).ToHashSet();
    Console.WriteLine("Devices:");
    foreach (SetupDeviceInfo root in devices.Where(d => !children.Contains(d.DevInst)))
    {
        PrintTree(root, 1);
    }

    // DevicesList is set before FillDeviceItemList is called, in the same order that the tests'
    // FillCache uses.
    SetupDIData.GetInstance().DevicesList = devices;
    SetupDIData.GetInstance().FillDeviceItemList();
    // The first argument wins. Without it, the first enumerated device is used, and with no
    // devices at all an empty ID is passed.
    string instanceID = args.Length > 0 ? args[0] : devices.FirstOrDefault()?.DeviceID ?? string.Empty;
    try
    {
        SDIDeviceItem item = setupDi.LocateDeviceItem(instanceID);
        Console.WriteLine();
        Console.WriteLine($"Located: {item.DeviceID} ({item.DeviceDescription})");
        string parent = setupDi.GetParentDeviceID(item.DeviceID);
        // A root device has an empty parent ID, which is shown as (none).
        Console.WriteLine($"  parent:   {(parent.Length > 0 ? parent : "(none)")}");
        foreach (string child in setupDi.GetChildrenDeviceIDs(item.DeviceID))
        {
            Console.WriteLine($"  child:    {child}");
        }
    }
    catch (DeviceNotFoundException e)
    {
        Console.WriteLine($"Device not found: {e.Message}");
        // Leaving here still disposes setupDi through the using block, and the interface listing
        // below never runs.
        return 1;
    }
}

using (SetupDi interfaces = SetupDi.InterfaceClassesFromGuid(interfaceClass))
{
    Console.WriteLine();
    Console.WriteLine($"Interfaces of {interfaceClass:B}:");
    foreach (InterfaceInfo info in interfaces.Interfaces())
    {
        // A path that does not fit the detail buffer comes back as a log string instead of a path,
        // as the tests show.
        Console.WriteLine($"  {info.DevicePath}");
    }
}
return 0;

static void PrintTree(SetupDeviceInfo device, int depth)
{
    // A device without a friendly name has an empty string there, so it falls back to the
    // description.
    string name = string.IsNullOrEmpty(device.FriendlyName) ? device.DeviceDescription : device.FriendlyName;
    // Class GUIDs that are not in the table are printed in braces, for example
    // {36fc9e60-c465-11cf-8056-444553540000}.
    string className = SetupDIConstants.DeviceClasses.TryGetValue(device.ClassGuid, out string known) ? known : device.ClassGuid.ToString("B");
    // Indentation is two spaces per level, so roots, which start at depth 1, are indented by two
    // spaces.
    Console.WriteLine($"{new string(' ', 2 * depth)}{device.DeviceID}  {name}  [{className}]");
    foreach (SetupDeviceInfo child in device.Children)
    {
        PrintTree(child, depth + 1);
    }
}

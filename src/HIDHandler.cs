/*
 * Wraps Win32 HID calls to open a device by its path and exchange raw reports with it.
 * OpenHidDevice must run first: it fills the HID_DEVICE struct's handle, preparsed data,
 * attributes and caps. Read and Write then size their buffers from those caps. ConnectToDevice and
 * ConvertFromDeviceNode return fixed values.
 */
using System;
using IXVEVO.Vision.Utils.Logging;

namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary> This class contains methods for Communication with HID Device</summary>
    public class HIDHandler
    {
        public HIDHandler()
        {
        }

        public bool ConnectToDevice(IntPtr deviceHandle)
        {
            return false;
        }
        public HID_DEVICE ConvertFromDeviceNode(DeviceNode inComing)
        {
            return default(HID_DEVICE);
        }

        /// <summary>
        /// Opens the HID device.
        /// </summary>
        /// <param name="DevicePath">The device path.</param>
        /// <param name="HidDevice">The hid device.</param>
        public void OpenHidDevice(string DevicePath, ref HID_DEVICE HidDevice)
        {
            HidDevice.DevicePath = DevicePath;
            // Closes any handle the struct already holds before opening a new one, so reopening
            // the same struct does not keep the old handle open.
            DLLImports.CloseHandle(HidDevice.HidDevice);
            HidDevice.HidDevice = DLLImports.CreateFile(HidDevice.DevicePath,
                                                DLLImports.GENERIC_READ | DLLImports.GENERIC_WRITE,
                                                DLLImports.FILE_SHARE_READ | DLLImports.FILE_SHARE_WRITE,
                                                0,
                                                DLLImports.OPEN_EXISTING,
                                                0,
                                                IntPtr.Zero);
            HidDevice.Caps = new HIDP_CAPS();
            HidDevice.Attributes = new HIDD_ATTRIBUTES();
            // Frees preparsed data left from an earlier open before fetching new data, which
            // HidP_GetCaps then reads.
            DLLImports.HidD_FreePreparsedData(ref HidDevice.Ppd);
            HidDevice.Ppd = new IntPtr();
            DLLImports.HidD_GetPreparsedData(HidDevice.HidDevice, ref HidDevice.Ppd);
            DLLImports.HidD_GetAttributes(HidDevice.HidDevice, ref HidDevice.Attributes);
            DLLImports.HidP_GetCaps(HidDevice.Ppd, ref HidDevice.Caps);
        }
        public String Read(HID_DEVICE HidDevice, Byte reportID)
        {
            var inputReportBuffer = new Byte[HidDevice.Caps.InputReportByteLength];
            UInt32 numberOfBytesRead = new UInt32();
            String displayData = String.Empty;
            // Byte 0 carries the report ID.
            inputReportBuffer[0] = reportID;

            DLLImports.ReadFile(HidDevice.HidDevice,
                        inputReportBuffer,
                        HidDevice.Caps.InputReportByteLength,
                        ref numberOfBytesRead,
                        IntPtr.Zero);
            var i = 0;
            // The increment runs before the read, so index 0 (the report ID) is skipped. For
            // example, a length of 3 yields "AA, BB, ", trailing separator included.
            while (i < HidDevice.Caps.InputReportByteLength - 1)
            {
                i++;
                displayData = displayData + inputReportBuffer[i].ToString("X2");
                displayData = displayData + ", ";
            }
            return displayData;
        }
        public void Write(HID_DEVICE HidDevice, Byte reportID, string writeData)
        {
            Byte[] outputReportBuffer = new Byte[HidDevice.Caps.OutputReportByteLength];
            int i = 0;
            UInt32 bytesWritten = new UInt32();
            outputReportBuffer[i] = reportID;
            // Character k of writeData goes to index k+1. Convert.ToByte throws OverflowException
            // for characters above 255. Strings longer than OutputReportByteLength-1 throw
            // IndexOutOfRangeException.
            while (i < writeData.Length)
            {
                i++;
                outputReportBuffer[i] = System.Convert.ToByte(writeData[i - 1]);
            }
            
            // The full report length is sent, so bytes past the data go out as zeros.
            DLLImports.WriteFile(HidDevice.HidDevice,
						outputReportBuffer,
						HidDevice.Caps.OutputReportByteLength,
						ref bytesWritten,
                        IntPtr.Zero);
        }

    }
}

/*
 * Wraps Win32 calls for device I/O: creating an unnamed event, opening an existing device for
 * overlapped access, trimming a NUL-terminated char buffer, and finishing an overlapped operation.
 * OverlappedOperation takes the return value of an overlapped call already issued on the handle.
 * It waits on the I/O event or a close event, cancels the I/O on timeout or close, then collects
 * the byte count and turns failures into exceptions.
 */
using App.Text;
using IXVEVO.Vision.Utils.MgrFile;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace IXVEVO.Vision.HW.SetupDI
{
    public static class SDICommon
    {
        public static nint CreateManualResetEventOrThrow()
        {
            // The event is manual-reset, starts unsignaled and has no name.
            nint hEvent = DLLImports.CreateEvent(nint.Zero, true, false, nint.Zero);
            if (hEvent == nint.Zero)
            {
                throw new IOException(StringTable.GetString346());
            }
            return hEvent;
        }

        public static nint CreateFileFromDevice(string filename, EFileAccess desiredAccess, EFileShare shareMode)
        {
            // The Overlapped flag is what lets calls on this handle return pending, which
            // OverlappedOperation then waits out.
            return DLLImports.CreateFile(filename, desiredAccess, shareMode, nint.Zero, ECreationDisposition.OpenExisting, EFileAttributes.Overlapped | EFileAttributes.Device, nint.Zero);
        }

        public static string NTString(char[] buffer)
        {
            int terminator = Array.IndexOf(buffer, '\0');
            // For example, {'a','b','\0','c'} gives "ab". A buffer with no NUL gives all of its
            // characters.
            return new string(buffer, 0, (terminator < 0) ? buffer.Length : terminator);
        }

        public unsafe static void OverlappedOperation(nint ioHandle, nint eventHandle, int eventTimeout, nint closeEventHandle, bool overlapResult, NativeOverlapped* overlapped, out uint bytesTransferred)
        {
            bool closeRequested = false;
            if (!overlapResult)
            {
                // The error must be read before any other native call. Anything but
                // ERROR_IO_PENDING means the call failed outright.
                if (Marshal.GetLastWin32Error() != SetupDIConstants.ERROR_IO_PENDING)
                {
                    throw new IOException(StringTable.GetString347(), new Win32Exception());
                }
                // The order matters: index 0 is the I/O event and index 1 is the close event, so
                // WAIT_OBJECT_1 means a close was signaled.
                nint* waitHandles = stackalloc nint[2];
                *waitHandles = eventHandle;
                waitHandles[1] = closeEventHandle;
                // A negative timeout becomes -1, which cast to uint is 0xFFFFFFFF, the infinite
                // wait value.
                uint dwMilliseconds = (uint)((eventTimeout < 0) ? (-1) : eventTimeout);
                uint waitResult = DLLImports.WaitForMultipleObjects(2u, waitHandles, bWaitAll: false, dwMilliseconds);
                if (waitResult != SetupDIConstants.WAIT_OBJECT_0)
                {
                    if (waitResult == SetupDIConstants.WAIT_OBJECT_1)
                    {
                        closeRequested = true;
                    }
                    // This runs on timeout, on close, and on any other non-zero wait result.
                    // Because bWait is true, GetOverlappedResult then waits for the cancelled I/O
                    // to finish before the overlapped structure is released.
                    DLLImports.CancelIo(ioHandle);
                }
            }
            if (!DLLImports.GetOverlappedResult(ioHandle, overlapped, out bytesTransferred, bWait: true))
            {
                int lastWin32Error = Marshal.GetLastWin32Error();
                // ERROR_HANDLE_EOF is not an error here and reports zero bytes.
                if (lastWin32Error != SetupDIConstants.ERROR_HANDLE_EOF)
                {
                    // The close event is checked before ERROR_OPERATION_ABORTED, so a
                    // close-driven cancel reports IOException rather than a timeout.
                    if (closeRequested)
                    {
                        throw new IOException(StringTable.GetString348());
                    }
                    if (lastWin32Error == SetupDIConstants.ERROR_OPERATION_ABORTED)
                    {
                        throw new TimeoutException(StringTable.GetString349());
                    }
                    throw new IOException(StringTable.GetString350(), new Win32Exception());
                }
                bytesTransferred = 0u;
            }
        }
    }
}

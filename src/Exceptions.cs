using System;

namespace IXVEVO.Vision.Utils.Excptns
{
    /// <summary>
    /// No device node has the given device instance or ID.
    /// </summary>
    public class DeviceNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The device instance or ID that was not found.</param>
        public DeviceNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A SetupDi was queried after Dispose.
    /// </summary>
    public class SetupDiDisposedException : Exception
    {
    }

    /// <summary>
    /// A device property that was asked for does not exist.
    /// </summary>
    public class PropertyDoesNotExistException : Exception
    {
    }
}

namespace IXVEVO.Vision.HW.SetupDI
{
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// One device interface of a SetupDi set.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
    public class InterfaceInfo
    {
        internal InterfaceInfo(SetupDi setupDi, ref SetupDiInterfaceInfo ifc)
        {
            DevicePath = setupDi.GetInterfaceDevicePath(ifc);
        }

        /// <summary>
        /// Path that opens the interface.
        /// </summary>
        public string DevicePath { get; }
    }
}

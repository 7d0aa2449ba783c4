/*
 * Calls EnumDisplayDevices for one adapter index and tests the primary-device flag in the struct
 * it fills in.
 */
using System.Runtime.InteropServices;

namespace MainDialog
{
    /// <summary>
    /// Asks Windows which display device is the primary one.
    /// </summary>
    public class DisplayConfigHelper
    {
        /// <summary>
        /// The Unicode layout with fixed-length strings gives the struct size that user32 expects,
        /// and cb is set to that size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        const int DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool EnumDisplayDevices(string lpDevice, int iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, int dwFlags);

        /// <summary>
        /// Whether display device number index (0 is \\.\DISPLAY1) is the primary one.
        /// </summary>
        public static bool CheckDevisMainDevice(int index)
        {
            DISPLAY_DEVICE device = new DISPLAY_DEVICE();
            device.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
            // A failed call, for example for an index past the last device, gives false without
            // reading the flags. A device whose StateFlags has the 0x4 bit set gives true.
            return EnumDisplayDevices(null, index, ref device, 0) && (device.StateFlags & DISPLAY_DEVICE_PRIMARY_DEVICE) != 0;
        }
    }
}

/*
 * Holds device-description fields and the native declarations used to read a device identifier
 * from the Windows CE kernel.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.Telephony;

namespace GetDeviceInfo
{
    public class Constants
    {
        public const int ERROR_NOT_SUPPORTED = 50;
        public const int ERROR_INSUFFICIENT_BUFFER = 122;

        public string strDeviceName;
        public string strDeviceID;
        public string strOS;
        public string PushBIV;

        /// <summary>
        /// SetLastError lets callers read the failure code, such as ERROR_INSUFFICIENT_BUFFER,
        /// after a false return.
        /// </summary>
        [DllImportAttribute("coredll.dll", SetLastError = true)]
        public static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        public Constants()
        {
        }

        public static int METHOD_BUFFERED = 0;
        public static int FILE_ANY_ACCESS = 0;
        public static int FILE_DEVICE_HAL = 0x00000101;

        /// <summary>
        /// Packs device type, access, function and method: 0x101 shifted 16 is 0x01010000, 21
        /// shifted 2 is 0x54, giving 0x01010054.
        /// </summary>
        public static int IOCTL_HAL_GET_DEVICEID = (FILE_DEVICE_HAL << 16) | (FILE_ANY_ACCESS << 14) | (21 << 2) | METHOD_BUFFERED;
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using QuavoRix.BL;
using System.Net;

namespace GetDeviceInfo
{
    /*
    * PocketPC GetDeviceUniqueID Test
    * 
    * Gets device serial number, type, and name.
    * Derived from DeviceID.zip
    * http://www.opennetcf.org/FAQ.aspx?faq=92
    * 
    * Updated to work with native zte-g71 window mobile 7 phone
    * 
    * Zte G71 produces a large device ID data blob so the save buffer 'outputBuffer' needed to be larger.
    * The size of 'outputBuffer' is dynamically set to the value stored at its start when the error is 
    * 'insufficient buffer'.
    */

    public class DeviceID : Constants
    {
        /// <summary>
        /// Reads name, hardware ID and OS once, at construction. GetDeviceID throws on unsupported
        /// devices or unexpected errors, so construction then fails too.
        /// </summary>
        public DeviceID()
        {
            Name = System.Net.Dns.GetHostName();
            ID = GetDeviceID();
            OS = Environment.OSVersion.ToString();

            Version = QuavoRixStaticConstants.QuavoRixVerion;
        }
        public string Name
        {
            get { return strDeviceName; }
            set { strDeviceName = value; }
        }
        public string ID
        {
            get { return strDeviceID; }
            set { strDeviceID = value; }
        }
        public string OS
        {
            get { return strOS; }
            set { strOS = value; }
        }
        public string Version
        {
            get { return PushBIV; }
            set { PushBIV = value; }
        }

        public string GetDeviceID()
        {
            // 20 bytes hold just the header: the size int at 0 and the four offset/size ints read
            // at 4 to 16 below.
            byte[] outputBuffer = new byte[20];
            int dwOutBytes;
            bool boolOk = false; // Flag for when loop is completed ok
            int blobInt = outputBuffer.Length;

            // Save the blobInt to the first int of the byte array
            BitConverter.GetBytes(blobInt).CopyTo(outputBuffer, 0);

            // Leaves the loop only on success. Error 122 grows the buffer and retries, and any
            // other error throws.
            for (dwOutBytes = 0; !boolOk;)
            {
                // First attempt (OK) or fail and retry
                boolOk = KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, outputBuffer, blobInt, ref dwOutBytes);
                if (boolOk)
                    break; // Completed successfully
                int err = Marshal.GetLastWin32Error();

                switch (err)
                {
                    case ERROR_NOT_SUPPORTED:
                        throw new NotSupportedException("IOCTL_HAL_GET_DEVICEID is not supported on this device",
                            new Win32Exception(err));
                    case ERROR_INSUFFICIENT_BUFFER:
                        // size required is at location[0] of the buffer outputBuffer
                        blobInt = BitConverter.ToInt32(outputBuffer, 0);
                        //reinitilize the array
                        outputBuffer = new byte[blobInt];
                        // Save the blobInt to the first int of the byte array
                        BitConverter.GetBytes(blobInt).CopyTo(outputBuffer, 0);
                        break;
                    default:
                        throw new Win32Exception(err, "Unexpected error");
                }
            }//for

            // Each offset indexes outputBuffer directly, so the ID bytes must lie inside the
            // buffer returned by the last call.
            int nOffsetPreset = BitConverter.ToInt32(outputBuffer, 4);
            int nSizePreset = BitConverter.ToInt32(outputBuffer, 8);
            int nOffsetPlatform = BitConverter.ToInt32(outputBuffer, 12);
            int nSizePlatform = BitConverter.ToInt32(outputBuffer, 16);
            StringBuilder sb = new StringBuilder();

            // Each byte becomes two uppercase hex digits. For example, preset bytes 0x0A 0xFF and
            // platform byte 0x01 give "0AFF-01".
            for (int i = nOffsetPreset; i < (nOffsetPreset + nSizePreset); i++)
            {
                sb.Append(string.Format("{0:X2}", outputBuffer[i]));
            }

            sb.Append("-");
            for (int i = nOffsetPlatform; i < (nOffsetPlatform + nSizePlatform); i++)
            {
                sb.Append(string.Format("{0:X2}", outputBuffer[i]));
            }

            return sb.ToString();
        }

    }//DeviceID
}

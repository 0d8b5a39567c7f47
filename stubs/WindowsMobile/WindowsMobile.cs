// Stand-in for the device's Microsoft.WindowsMobile.* libraries: the phone and the registry.
using System;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        /// <summary>Writes the number the phone would dial to standard output.</summary>
        public void Talk(string number, bool confirm)
        {
            Console.WriteLine("Phone: dial " + number);
        }
    }
}

namespace Microsoft.WindowsMobile.Utilities
{
    public static class Registry
    {
        public enum HKey
        {
            LOCAL_MACHINE = unchecked((int)0x80000002),
            LocalMachine = LOCAL_MACHINE
        }

        public static IntPtr GetRootKey(HKey key)
        {
            return new IntPtr((int)key);
        }

        /// <summary>The value of HKEY_LOCAL_MACHINE\key\valueName, or null where absent.</summary>
        public static object GetValue(IntPtr root, string key, string valueName)
        {
            if (root != GetRootKey(HKey.LOCAL_MACHINE)) throw new ArgumentException("Unknown root key");
            return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key, valueName, null);
        }
    }
}

using Microsoft.Win32;

namespace Utils
{
    public class Custom
    {
        /// <summary>
        /// The program's own key under HKEY_CURRENT_USER, opened writable, with its "window"
        /// subkey made when missing.
        /// </summary>
        public static RegistryKey BaseKey
        {
            get
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Repetrel");
                key.CreateSubKey("window").Close();
                return key;
            }
        }
    }
}

using System.Globalization;

namespace Utils
{
    public class GCode
    {
        /// <summary>
        /// Invariant number format, so stored and parsed numbers do not depend on the user's
        /// locale.
        /// </summary>
        public static NumberFormatInfo format = CultureInfo.InvariantCulture.NumberFormat;
    }
}

/*
 * Lets a TypeConverter-based editor show OpacityMode as percent strings such as "75%" and read
 * them back, and maps each mode to a number from 0 to 255.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Utils
{
    public class OpacityModeConverter : EnumConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Any string outside the five listed, or a value that is not a string, falls back to _100.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            OpacityMode result = OpacityMode._100;
            switch (value as string)
            {
                case "100%": result = OpacityMode._100; break;
                case "75%": result = OpacityMode._75; break;
                case "50%": result = OpacityMode._50; break;
                case "25%": result = OpacityMode._25; break;
                case "10%": result = OpacityMode._10; break;
            }
            return result;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Trimming underscores turns _75 into 75, so the output "75%" is the same text ConvertFrom
        /// accepts; destinationType is not checked.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string str = value.ToString();
            return str.Trim(new char[] { '_' }) + "%";
        }
        public OpacityModeConverter()
            : base(typeof(OpacityMode))
        {
        }

        /// <summary>
        /// The scale is not linear in percent: _50 gives 100, not 128, and any unlisted value keeps
        /// 255.
        /// </summary>
        public static int OpacityValue(OpacityMode mode)
        {
            int value = 255;
            switch (mode)
            {
                case OpacityMode._10: value = 20; break;
                case OpacityMode._25: value = 50; break;
                case OpacityMode._50: value = 100; break;
                case OpacityMode._75: value = 150; break;
                case OpacityMode._100: value = 255; break;
            }
            return value;
        }
    }

}

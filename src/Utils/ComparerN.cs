using System;
using System.Collections;
using System.Collections.Generic;

namespace Utils
{
    public class ComparerN : IComparer<string>
    {
        /// <summary>
        /// Reads the number between the last underscore and the last dot: "layer_12.png" gives 12.
        /// Anything unparsable gives -1.
        /// </summary>
        public static int getIndex(string filename)
        {
            int iFrom = filename.LastIndexOf("_");
            int iEnd = filename.LastIndexOf(".");
            int x = -1;
            try
            {
                // Substring throws when there is no dot, or when the dot comes before the last
                // underscore, and the name then gets -1 too.
                string v = filename.Substring(iFrom+1, iEnd - iFrom - 1);
                x = Convert.ToInt32(v);
            }
            catch
            {
                x = -1;
            }
            return x;
        }


        /// <summary>
        /// Orders by that number only, so files that fail to parse sort first and compare equal.
        /// </summary>
        public int Compare(string sf, string ss)
        {
            int f = getIndex(sf);
            int s = getIndex(ss);
            if (f > s)
            {
                return 1;
            }

            if (f < s)
            {
                return -1;
            }

            return 0;
        }
    }
}

using System;
using System.Windows.Forms;
using Microsoft.Win32;
namespace Utils
{
    public class Utils
    {
        /// <summary>
        /// The stored text is read as the splitter distance, defaulting to the current one, so a
        /// missing entry leaves it unchanged.
        /// </summary>
        public static void RestoreSplitPosition(RegistryKey key, SplitContainer splitContainer)
        {
            object value = key.GetValue(
                splitContainer.Name,
                splitContainer.SplitterDistance.ToString());

            int splitPosition = splitContainer.SplitterDistance;
            if (value != null)
            {
                // Unparsable text sets splitPosition to 0, which is then applied.
                int.TryParse(value.ToString(), out splitPosition);
                // The setter throws when the distance does not fit the current size; the saved
                // value is then ignored.
                try
                {
                    splitContainer.SplitterDistance = splitPosition;
                }
                catch (Exception)
                {
                }
            }
        }

        public static void SaveSplitPosition(RegistryKey key, SplitContainer splitContainer)
        {
            key.SetValue(splitContainer.Name, splitContainer.SplitterDistance.ToString());
        }

        /// <summary>
        /// Depth-first search that includes the parent itself; returns the first match or null.
        /// </summary>
        public static Control GetControlByName(Control ParentCntl, string NameToSearch)
        {
            // First check if we've got a match 
            if (ParentCntl.Name == NameToSearch)
                return ParentCntl;
            // Now search all controls it contains
            foreach (Control CurrentChildCntrl in ParentCntl.Controls)
            {
                // Now use recursion to search through controls collection of this child control
                Control returnControl = GetControlByName(CurrentChildCntrl, NameToSearch);
                if (returnControl != null)
                    return returnControl;
            }

            // We didn't find anything - return null;
            return null;
        }

        /// <summary>
        /// A missing source does nothing. The target and its folders are made first so each file
        /// copy has its target directory.
        /// </summary>
        public static void CopyFilesRecursively(string sourcePath, string targetPath)
        {
            if (!System.IO.Directory.Exists(sourcePath))
                return;
            System.IO.Directory.CreateDirectory(targetPath);

            //Now Create all of the directories
            foreach (string dirPath in System.IO.Directory.GetDirectories(sourcePath, "*",
                System.IO.SearchOption.AllDirectories))
            {
                // Only the leading sourcePath is swapped for targetPath.
                System.IO.Directory.CreateDirectory(targetPath + dirPath.Substring(sourcePath.Length));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in System.IO.Directory.GetFiles(sourcePath, "*.*",
                System.IO.SearchOption.AllDirectories))
            {
                // Existing files in the target are overwritten.
                System.IO.File.Copy(newPath, targetPath + newPath.Substring(sourcePath.Length), true);
            }
        }
    }
}

/*
 * Keeps a most-recent-first list of opened paths for each file extension in application settings,
 * builds WinForms menus from those lists, and stores window placement and other values in the
 * registry. RegisterFileToOpen passes a path to SaveToRecentFileHistory. That method reloads the
 * list for the path's extension, moves the path to the front, and writes the list back as
 * '|'-joined text. The menu builders read the lists back and wire every item to one of the three
 * static EventHandler fields, so callers must assign those fields before building menus. The typed
 * registry helpers share one lazily opened "window" key. StoreWindowPos and RestoreWindowPos
 * encode a form's bounds and state as '|'-separated text under that key.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Globalization;
using System.Windows.Forms;


namespace Utils
{
    /// <summary>
    /// Static helpers for recent-file history, file menus, registry values and window placement,
    /// plus two nested types that hold one history list.
    /// </summary>
    public class RegMemory
    {
        /// <summary>
        /// Click handlers shared by every menu item this class builds. Handlers tell items apart by
        /// Tag: an "OPEN .EXT" string for the open-dialog item, a full path for history and folder
        /// items, and the bare extension label for the New and Import SVG Folder items.
        /// </summary>
        public static EventHandler OpenRecentFileHandler = null;
        public static EventHandler NewActionObjectHandler = null;
        public static EventHandler OpenFilesInDirectoryHandler = null;

        /// <summary>
        /// One remembered path. The full path stays in file, and ToString gives the short text
        /// shown on menu items.
        /// </summary>
        public class HistoryFile {
            public string file;
            public HistoryFile(string fname) { file = fname; }
            /// <summary>
            /// Returns the text after the last directory separator, so "C:\jobs\plate.dxf" shows as
            /// "plate.dxf". A path with no separator is returned whole.
            /// </summary>
            public override string ToString()
            {
                int locatationOfDirectorySeparatordirectory = file.LastIndexOf(Path.DirectorySeparatorChar);
                if (locatationOfDirectorySeparatordirectory < 0)
                    return file;
                else
                    return file.Substring(locatationOfDirectorySeparatordirectory+1);
            }
        }
        /// <summary>
        /// Loads the saved history for one extension from Settings1 when it is constructed. The
        /// string passed in is the lookup key, so several extensions can share one settings string.
        /// </summary>
        public class GetFilesHistoryList
        {
            public string name;
            int maxLength;
            public string getfileHistoryRegistryKey(string fileName) {
                return "";
            }

            /// <summary>
            /// Most recent first, in the order the saved string lists the paths.
            /// SaveToRecentFileHistory replaces this list before writing it back.
            /// </summary>
            public LinkedList<HistoryFile> fileHistoryList = new LinkedList<HistoryFile>();
            /// <summary>
            /// Extension matching ignores case and a leading dot, so ".dxf", "dxf" and "DXF" all
            /// load the same list. At most max existing paths are kept.
            /// </summary>
            public GetFilesHistoryList(string Extension, int max) 
            {
                name = Extension.ToUpper();
                maxLength = max;
                string settingsFileHistory = "";
                // SaveToRecentFileHistory passes Path.GetExtension output such as ".STL", which
                // this strips to "STL".
                if (name.StartsWith("."))
                    name = name.Substring(1);
                // Aliases share one settings string: STEP and STP share one, the plot group (SVG,
                // ICESVG, PLT, PRN) shares one, and the picture group (GIF, JPG, JPEG, TIF, PNG,
                // BMP, HYBMP) shares one. An unknown key such as "OTHER" or "" uses the
                // unsupported-files string.
                switch (name)
                {
                    case "GCODE": settingsFileHistory = Settings1.Default.RecentGcodeFileNames; break;
                    case "PCODE": settingsFileHistory = Settings1.Default.RecentPcodeFileNames; break;
                    case "STL":   settingsFileHistory = Settings1.Default.RecentStlFileNames; break;
                    case "STEP":
                    case "STP":   settingsFileHistory = Settings1.Default.RecentStepFileNames; break;
                    case "SVG":
                    case "ICESVG":
                    case "PLT":
                    case "PRN": settingsFileHistory = Settings1.Default.RecentPlotFileNames; break;
                    case "DXF":   settingsFileHistory = Settings1.Default.RecentDxfFileNames; break;
                    case "DRL":   settingsFileHistory = Settings1.Default.RecentDrlFileNames; break;
                    case "GBR":   settingsFileHistory = Settings1.Default.RecentGbrFileNames; break;
                    case "CNC":   settingsFileHistory = Settings1.Default.RecentCNCFileNames; break;
                    case "NC":    settingsFileHistory = Settings1.Default.RecentNCFileNames; break;
                    case "PLY":   settingsFileHistory = Settings1.Default.RecentPlyFileNames; break;
                    case "HYTXT": settingsFileHistory = Settings1.Default.RecentFontFileNames; break;
                    case "SMSTXT": settingsFileHistory = Settings1.Default.RecentSMSFileNames; break;
                    case "SHELLTXT": settingsFileHistory = Settings1.Default.RecentShellFileNames; break;
                    case "HYPROJ": settingsFileHistory = Settings1.Default.RecentProjectFileNames; break;
                    case "GIF":
                    case "JPG":
                    case "JPEG":
                    case "TIF":
                    case "PNG":
                    case "BMP": 
                    case "HYBMP": settingsFileHistory = Settings1.Default.RecentHyBitmapFileNames; break;
                    case "PDF": settingsFileHistory = Settings1.Default.RecentPDFFileNames; break;
                    case "PCD": settingsFileHistory = Settings1.Default.RecentPCDFileNames; break;
                    case "CSV": settingsFileHistory = Settings1.Default.RecentCSVFileNames; break;
                    default:    settingsFileHistory = Settings1.Default.RecentUnsuportedFileNames; break;
                }

                // The saved form starts with '|', so "|C:\a.dxf|C:\b.dxf" splits into "",
                // "C:\a.dxf" and "C:\b.dxf". The empty first piece is dropped by the length check
                // below.
                string[] filenames = settingsFileHistory.Split('|');
                foreach (string filename in filenames) {
                    if (filename.Length > 0) {
                        // Paths that no longer exist are left out. A later save then writes the
                        // shortened list, so missing paths disappear from the settings for good.
                        if (File.Exists(filename) || Directory.Exists(filename))
                        {
                            FileAttributes attr = File.GetAttributes(filename);
                            if (File.Exists(filename) || (attr & FileAttributes.Directory) == FileAttributes.Directory) {
                                fileHistoryList.AddLast(new HistoryFile(filename));
                                // Stops after max entries; with max 25, the 26th and later paths
                                // are not loaded.
                                if (fileHistoryList.Count == max)
                                    break;
                            }
                        }
                    }
                }
            }
        }

        public List<GetFilesHistoryList> supportedFileTypes = new List<GetFilesHistoryList>();

        /// <summary>
        /// Climbs three levels from the executable's full path and appends a folder name. For
        /// "C:\A\B\bin\app.exe" the levels are "C:\A\B\bin", "C:\A\B" and "C:\A", which gives
        /// "C:\A\RepetrelProjects\".
        /// </summary>
        public static string projectFolderMainLocation = Directory.GetParent(Directory.GetParent(Directory.GetParent( Application.ExecutablePath).FullName).FullName).FullName + @"\RepetrelProjects\";
        /// <summary>
        /// These lists are read from settings once, when the class is first used. Saves made later
        /// do not update them; the overloads that take an extension label build a fresh list
        /// instead.
        /// </summary>
        public static GetFilesHistoryList DXFFileHistory        = new GetFilesHistoryList("DXF", 25);
        public static GetFilesHistoryList DRLFileHistory        = new GetFilesHistoryList("DRL", 25);
        public static GetFilesHistoryList STLFileHistory        = new GetFilesHistoryList("STL", 25);
        public static GetFilesHistoryList STEPFileHistory       = new GetFilesHistoryList("STP", 25);
        public static GetFilesHistoryList PLYFileHistory        = new GetFilesHistoryList("PLY", 25);
        public static GetFilesHistoryList GCODEFileHistory      = new GetFilesHistoryList("GCODE", 25);
        public static GetFilesHistoryList PCODEFileHistory      = new GetFilesHistoryList("PCODE", 25);
        public static GetFilesHistoryList GerberFileHistory     = new GetFilesHistoryList("GBR", 25);
        public static GetFilesHistoryList ProjectFileHistory    = new GetFilesHistoryList("HYPROJ", 25);
        public static GetFilesHistoryList FontFileHistory       = new GetFilesHistoryList("HYTXT", 25); 
        public static GetFilesHistoryList SMSFileHistory        = new GetFilesHistoryList("SMSTXT", 25); 
        public static GetFilesHistoryList ShellFileHistory      = new GetFilesHistoryList("SHELLTXT", 25); 
        /// <summary>
        /// "BMP" selects the shared picture list, so this one instance covers every image extension
        /// that maps to it.
        /// </summary>
        public static GetFilesHistoryList PictureFileHistory    = new GetFilesHistoryList("BMP", 25);
        public static GetFilesHistoryList PCDFileHistory        = new GetFilesHistoryList("PCD", 25);
        public static GetFilesHistoryList PDFFileHistory        = new GetFilesHistoryList("PDF", 25);
        public static GetFilesHistoryList CNCFileHistory        = new GetFilesHistoryList("CNC", 25);
        public static GetFilesHistoryList NCFileHistory         = new GetFilesHistoryList("NC", 25);
        /// <summary>
        /// "OTHER" matches no case in the constructor's switch, so it loads the unsupported-files
        /// string.
        /// </summary>
        public static GetFilesHistoryList Generic               = new GetFilesHistoryList("OTHER", 25);
        public static GetFilesHistoryList PlotFileHistory       = new GetFilesHistoryList("PLT", 25);
        public static GetFilesHistoryList CSVFileHistory        = new GetFilesHistoryList("CSV", 25);
        /// <summary>
        /// Order matters to PopulateRecentFiles, which takes the first list whose name is a
        /// substring of the menu item's name. CNCFileHistory comes before NCFileHistory, so a name
        /// containing "CNC" gets the CNC list rather than the NC list. Generic comes last, so it
        /// only matches a name containing "OTHER".
        /// </summary>
        public static GetFilesHistoryList[] supportedfiletypesHistoryArray = { 
                                                                                DXFFileHistory, 
                                                                                DRLFileHistory, 
                                                                                STLFileHistory, 
                                                                                STEPFileHistory, 
                                                                                GCODEFileHistory, 
                                                                                PCODEFileHistory, 
                                                                                GerberFileHistory, 
                                                                                PLYFileHistory, 
                                                                                ProjectFileHistory, 
                                                                                FontFileHistory,
                                                                                SMSFileHistory,  
                                                                                ShellFileHistory,  
                                                                                PictureFileHistory, 
                                                                                PDFFileHistory, 
                                                                                PCDFileHistory, 
                                                                                CNCFileHistory, 
                                                                                NCFileHistory, 
                                                                                PlotFileHistory, 
                                                                                CSVFileHistory, 
                                                                                Generic 
                                                                            };

        /// <summary>
        /// Fills each child of a toolbar drop-down button with its matching preloaded history.
        /// Every drop-down item must be a ToolStripMenuItem, because the foreach casts each item to
        /// that type. Children whose names match no list are left untouched.
        /// </summary>
        public static void PopulateRecentFiles(ToolStripDropDownButton TSMIParent) {
            string tsmiName = "";
            //create a sub children to the TSMIparent so as to display a list of available
            //files that can be opened in relation to the supportedFilesExtArray file types and extensions
            //since this is pharent to all, each will have a child and all children will have a clickhandelr

            foreach (ToolStripMenuItem openfiletsmi in TSMIParent.DropDownItems)
            {
                tsmiName = openfiletsmi.Name;
                foreach (GetFilesHistoryList supf in supportedfiletypesHistoryArray) {
                    // Both sides are uppercased, so an item named "tsmiOpenDxf" matches "DXF". A
                    // name containing "HYBMP" matches "BMP" and gets the picture list.
                    if (tsmiName.ToUpper().Contains(supf.name.ToUpper())) {
                        RegMemory.PopulateTSMIWithRecentFiles(openfiletsmi, supf);
                              break;  //break as soon as tsmiName matches the process filter
                    }
                }
            }
        }
        /// <summary>
        /// Same matching as the toolbar-button overload, applied to the children of a menu item.
        /// </summary>
        public static void PopulateRecentFiles(ToolStripMenuItem TSMIParent)
        {
            string tsmiName = "";
            //create a sub children to the TSMIparent so as to display a list of available
            //files that can be opened in relation to the supportedFilesExtArray file types and extensions
            //since this is pharent to all, each will have a child and all children will have a clickhandelr

            foreach (ToolStripMenuItem openfiletsmi in TSMIParent.DropDownItems)
            {
                tsmiName = openfiletsmi.Name;
                foreach (GetFilesHistoryList supf in supportedfiletypesHistoryArray)
                {
                    if (tsmiName.ToUpper().Contains(supf.name.ToUpper()))
                    {
                        RegMemory.PopulateTSMIWithRecentFiles(openfiletsmi, supf);
                        break;  //break as soon as tsmiName matches the process filter
                    }
                }
            }
        }

        /// <summary>
        /// Uses the static OpenRecentFileHandler for the open item and the history items.
        /// </summary>
        public static void PopulateTSMIWithRecentFiles(ToolStripMenuItem TSMISender, RegMemory.GetFilesHistoryList RecentFilesHistoryList, string extensionLabel) { 
            PopulateTSMIWithRecentFiles(TSMISender, RecentFilesHistoryList, extensionLabel, RegMemory.OpenRecentFileHandler);
        }

        /// <summary>
        /// Rebuilds the drop-down in this order: an optional New or Import item, then the "OPEN"
        /// item, then one item per remembered path. It then shows the drop-down. The history comes
        /// from a fresh read of settings for extensionLabel, so paths saved since startup appear.
        /// The RecentFilesHistoryList argument is not read.
        /// </summary>
        public static void PopulateTSMIWithRecentFiles(ToolStripMenuItem TSMISender, RegMemory.GetFilesHistoryList RecentFilesHistoryList, string extensionLabel, EventHandler OpenRecentFileHandler) {
            TSMISender.DropDownItems.Clear();
            // Passing the label rather than a preloaded list means aliases resolve here as well;
            // "PLT" loads the shared plot list that also holds SVG paths and folders.
            RegMemory.GetFilesHistoryList currentFilesHistoryList = new RegMemory.GetFilesHistoryList(extensionLabel, 25);
            int counter = 0;
            ToolStripMenuItem tsmiChild;

            // Only these two labels get an extra first item, and both use NewActionObjectHandler.
            // The handler tells them apart by Tag, "HYTXT" or "PLT".
            if (extensionLabel == "HYTXT") {
                tsmiChild = new ToolStripMenuItem();
                tsmiChild.Name = "NEW." + extensionLabel;
                tsmiChild.Tag = extensionLabel;
                tsmiChild.Image = Properties.Resources.new_32x32;
                tsmiChild.ImageScaling = ToolStripItemImageScaling.None;
                tsmiChild.Text = "New " + extensionLabel;
                tsmiChild.Click += new EventHandler(NewActionObjectHandler.Invoke);
                TSMISender.DropDownItems.Add(tsmiChild);
            }
            else if (extensionLabel == "PLT")
            {
                // The Import SVG Folder item pairs with SaveToRecentFileHistory, which files
                // directories under the plot list.
                tsmiChild = new ToolStripMenuItem();
                tsmiChild.Name = "SVG-Folder";
                tsmiChild.Tag = extensionLabel;
                tsmiChild.Image = Properties.Resources.open_32x32;
                tsmiChild.ImageScaling = ToolStripItemImageScaling.None;
                tsmiChild.Text = "Import SVG Folder";
                tsmiChild.Click += new EventHandler(NewActionObjectHandler.Invoke);
                TSMISender.DropDownItems.Add(tsmiChild);
            }


            // The Tag "OPEN ." + label, such as "OPEN .DXF", is how the open handler tells this
            // item from a history item, whose Tag is a path.
            tsmiChild = new ToolStripMenuItem();
            tsmiChild.Name = "OPEN NEW." + extensionLabel;
            tsmiChild.Tag = "OPEN ." + extensionLabel;
            tsmiChild.Text = "OPEN " + (extensionLabel=="PLT"?"PLT, SVG":extensionLabel);
            tsmiChild.Image = Properties.Resources.open_32x32;
            tsmiChild.ImageScaling = ToolStripItemImageScaling.None;
            // With no handler, the method returns before the open item is added and before the
            // drop-down is shown. The menu is left cleared, apart from any New or Import item
            // added above.
            if (OpenRecentFileHandler == null) return;
            tsmiChild.Click += new EventHandler(OpenRecentFileHandler.Invoke);
            TSMISender.DropDownItems.Add(tsmiChild);

            // Every history item is named "filet0", because counter is not changed inside the
            // loop. Handlers should read Tag, not Name.
            foreach (HistoryFile rfl in currentFilesHistoryList.fileHistoryList)
            {
                tsmiChild = new ToolStripMenuItem();
                tsmiChild.Name = "filet" + counter.ToString();
                tsmiChild.Tag = rfl.file;
                // Labels with no icon case, such as "PLT" or "CNC", get a null image, and the item
                // shows without one.
                tsmiChild.Image = getIconFromExtension(extensionLabel);
                tsmiChild.ImageScaling = ToolStripItemImageScaling.None;
                tsmiChild.Text = rfl.ToString();
                if (OpenRecentFileHandler == null) return;
                tsmiChild.Click += new EventHandler(OpenRecentFileHandler.Invoke);
                TSMISender.DropDownItems.Add(tsmiChild);
            }
        
            // Opens the rebuilt drop-down at once, so calling this from a click handler shows the
            // fresh list.
            TSMISender.DropDown.Show();
        }

        /// <summary>
        /// Maps an uppercased extension to a highlight icon resource. It returns null for anything
        /// not listed, including "STEP", "GIF", "JPEG", "TIF" and "PLT".
        /// </summary>
        public static Image getIconFromExtension(string extension) {
            Image icon = null;
            switch (extension.ToUpper()) {
                case "HYPROJ":  icon = Properties.Resources.file_project; break;
                case "DXF":     icon = Properties.Resources.file_dxf_highlight; break;
                case "GCODE":   icon = Properties.Resources.file_gcode_highlight; break;
                case "PCODE":   icon = Properties.Resources.file_gcode_highlight; break;
                case "STL":     icon = Properties.Resources.file_stl_highlight; break;
                case "STP":     icon = Properties.Resources.file_step_highlight; break;
                case "PCD":     icon = Properties.Resources.file_pcd_highlight; break;
                case "HYTXT":   icon = Properties.Resources.file_txt_highlight; break;
                case "HYBMP":
                case "BMP":
                case "JPG":
                case "PNG":     icon = Properties.Resources.file_hybmp_highlight; break;
                case "ICESVG":
                case "SVG":     icon = Properties.Resources.file_svg_highlight; break;
                case "GBR":     icon = Properties.Resources.file_gbr_highlight; break;
                case "DRL":     icon = Properties.Resources.file_drill_highlight; break;
                case "CSV":     icon = Properties.Resources.file_csv_highlight; break;
            }
            return icon;
        }

        /// <summary>
        /// Context-menu version of the extension-label overload: a fresh settings read, an "OPEN"
        /// item and one item per path. It adds no New or Import items and does not show the menu.
        /// The items are ToolStripDropDownButtons carrying the same Tag convention as the menu
        /// items.
        /// </summary>
        public static void PopulateContextMenuWithRecentFiles(ContextMenuStrip CMSender, RegMemory.GetFilesHistoryList RecentFilesHistoryList, string extensionLabel, EventHandler OpenRecentFileHandler) {
            CMSender.Items.Clear();
            RegMemory.GetFilesHistoryList currentFilesHistoryList = new RegMemory.GetFilesHistoryList(extensionLabel, 25);
            int counter = 0;

            ToolStripDropDownButton tsddbChild = new ToolStripDropDownButton();
            tsddbChild.Name = "OPEN NEW." + extensionLabel;
            tsddbChild.Tag = "OPEN ." + extensionLabel;
            tsddbChild.Text = "OPEN " + extensionLabel;
            // With no handler, the cleared context menu stays empty.
            if (OpenRecentFileHandler == null) return;
            tsddbChild.Click += new EventHandler(OpenRecentFileHandler.Invoke);
            CMSender.Items.Add(tsddbChild);

            foreach (HistoryFile rfl in currentFilesHistoryList.fileHistoryList)
            {
                tsddbChild = new ToolStripDropDownButton();
                tsddbChild.Name = "filet" + counter.ToString();
                tsddbChild.Tag = rfl.file;
                tsddbChild.Text = rfl.ToString();
                if (OpenRecentFileHandler == null) return;
                tsddbChild.Click += new EventHandler(OpenRecentFileHandler.Invoke);
                CMSender.Items.Add(tsddbChild);
            }
        }

        /// <summary>
        /// Uses the static OpenFilesInDirectoryHandler.
        /// </summary>
        public static void PopulateTSMIWithFilesInFolder(ToolStripMenuItem TSMISender, string DirectoryPath, string extensionLabel) {
            PopulateTSMIWithFilesInFolder(TSMISender, DirectoryPath, extensionLabel, OpenFilesInDirectoryHandler);
        }
        /// <summary>
        /// Lists the files directly inside DirectoryPath whose names end with extensionLabel, then
        /// shows the drop-down. Subfolders are not searched. A missing folder leaves the menu
        /// cleared and not shown.
        /// </summary>
        public static void PopulateTSMIWithFilesInFolder(ToolStripMenuItem TSMISender, string DirectoryPath, string extensionLabel, EventHandler EventProccessor) {
            TSMISender.DropDownItems.Clear();
            if (!Directory.Exists(DirectoryPath)) return;
            string[] fileList = Directory.GetFiles(DirectoryPath);
            string fileTitle = "";
            ToolStripMenuItem tsmiChild = new ToolStripMenuItem();
            foreach (string filename in fileList) {
                // The comparison ignores case and requires no dot, so label "dxf" matches
                // "part.DXF".
                if (!filename.ToUpper().EndsWith(extensionLabel.ToUpper())) {
                    continue;
                }
                fileTitle = Path.GetFileNameWithoutExtension(filename);
                tsmiChild = new ToolStripMenuItem();
                // The Text and Name use the name without its extension: "C:\cut\part.dxf" shows as
                // "part", with Name "TSMIpart" and the full path kept in Tag.
                tsmiChild.Name = "TSMI" + fileTitle;
                tsmiChild.Tag = filename;
                tsmiChild.Text = fileTitle;
                // A null handler ends the method at the first matching file, before any item is
                // added or the drop-down is shown.
                if (EventProccessor == null) return;
                tsmiChild.Click += new EventHandler(EventProccessor.Invoke);
                TSMISender.DropDownItems.Add(tsmiChild);
            }

            TSMISender.DropDown.Show();

        }

        /// <summary>
        /// Used by PopulateRecentFiles. It fills the item from the given preloaded list without
        /// adding an "OPEN" item and without showing the drop-down. It uses the static
        /// OpenRecentFileHandler, and a null handler leaves the item empty.
        /// </summary>
        public static void PopulateTSMIWithRecentFiles(ToolStripMenuItem tsmiChild, GetFilesHistoryList RecentFilesHistoryList) {
            tsmiChild.DropDownItems.Clear();
            int counter = 0;
            foreach (HistoryFile rfl in RecentFilesHistoryList.fileHistoryList)
            {
                ToolStripMenuItem tsmiChild2 = new ToolStripMenuItem();
                tsmiChild2.Name = "filet" + counter.ToString();
                tsmiChild2.Tag = rfl.file;
                tsmiChild2.Text = rfl.ToString();
                if (OpenRecentFileHandler == null) return;
                tsmiChild2.Click += new EventHandler(OpenRecentFileHandler.Invoke);
                tsmiChild.DropDownItems.Add(tsmiChild2);
            }
        }


        /// <summary>
        /// Returns false and saves nothing for a path that does not exist. Otherwise it records the
        /// path and returns true.
        /// </summary>
        public static bool RegisterFileToOpen(string FileToRegeister)
        {
            // A path that is neither a file nor a directory is not registered.
            if (!File.Exists(FileToRegeister) && !Directory.Exists(FileToRegeister))
            {
                return false;
            }
            SaveToRecentFileHistory(FileToRegeister);
            return true;
        }

        /// <summary>
        /// Moves a file or directory to the front of its extension's history and writes the history
        /// to settings. It also stores the containing folder (or the directory itself) as the last
        /// folder used for that extension. Directories are filed under the ICESVG key, which maps
        /// to the plot list.
        /// </summary>
        public static void SaveToRecentFileHistory(string FileNameToAddToRecentFileList)
        {
            int MaxHistory = 25;
            // The attribute check decides whether this is a directory. Only for a file does it go
            // on to require that the file exists.
            FileAttributes attr = File.GetAttributes(FileNameToAddToRecentFileList);
            bool isDirectory = false;
            if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
            {
                isDirectory = true;
                //is directory
            }
            else
            {
                //is file
                if (!File.Exists(FileNameToAddToRecentFileList))
                    return;
            }

            string settingsDirectory;
            if (isDirectory)
                settingsDirectory = FileNameToAddToRecentFileList;
            else
                settingsDirectory = Path.GetDirectoryName(FileNameToAddToRecentFileList);

            string settingsFileHistory;
            // A directory's key comes from the enum member's name, "ICESVG", which has no dot. A
            // file's key is its uppercased extension with the dot, such as ".DXF". That is why
            // only the file case is stripped below.
            if (isDirectory)
                settingsFileHistory = ActionFileTypes.ICESVG.ToString();
            else
                settingsFileHistory = Path.GetExtension(FileNameToAddToRecentFileList).ToUpper();
            // The loaded list already leaves out paths that no longer exist and holds at most
            // MaxHistory entries.
            GetFilesHistoryList supportedFiles = new GetFilesHistoryList(settingsFileHistory, MaxHistory);
            LinkedList<HistoryFile> temporaryHistory = new LinkedList<HistoryFile>();
            // remove the leading dot of the extension so it can be mapped
            if (settingsFileHistory.Length > 0 && !isDirectory)
                settingsFileHistory = settingsFileHistory.Substring(1);
            // If the path is already first, the method returns here, before settings are rewritten
            // and before the last directory is updated.
            if (supportedFiles.fileHistoryList.Count > 0 && supportedFiles.fileHistoryList.First.Value.file == FileNameToAddToRecentFileList) 
                return;
            // Trims the list to MaxHistory entries. The constructor already stops at that count.
            while (supportedFiles.fileHistoryList.Count > MaxHistory)
            {
                supportedFiles.fileHistoryList.RemoveLast();
            }

            // Copies every entry except the new path, so an earlier copy is dropped before the
            // path is put first. For example, list [b, c] with c added becomes [c, b].
            foreach (HistoryFile item in supportedFiles.fileHistoryList)
            {
                if (item.file != FileNameToAddToRecentFileList)
                    temporaryHistory.AddLast(item);
            }
            supportedFiles.fileHistoryList = temporaryHistory;
            supportedFiles.fileHistoryList.AddFirst(new HistoryFile(FileNameToAddToRecentFileList));

            // Each path is prefixed with '|', giving "|c|b". The constructor skips the empty first
            // piece when it splits this back.
            string fileHistory = "";
            foreach (HistoryFile item in supportedFiles.fileHistoryList)
            {
                fileHistory += "|" + item.file;
            }


            // A file without an extension reaches here with an empty key, so its folder is stored
            // as the value "Directory" and its history goes to the unsupported-files string.
            SaveLastdirectoryUsed(settingsFileHistory, settingsDirectory);
            // The cases mirror the constructor's read switch. A key that reads from a shared
            // string must write to the same one, or the list read back will differ from the one
            // saved.
            switch (settingsFileHistory)
            {
                case "HYPROJ":Settings1.Default.RecentProjectFileNames = fileHistory;break;
                case "GCODE": Settings1.Default.RecentGcodeFileNames = fileHistory;break;
                case "PCODE": Settings1.Default.RecentPcodeFileNames = fileHistory;break;
                case "STL":   Settings1.Default.RecentStlFileNames = fileHistory;break;
                case "STEP":
                case "STP":   Settings1.Default.RecentStepFileNames = fileHistory;break;
                case "SVG":
                case "ICESVG":
                case "PLT":
                case "PRN": Settings1.Default.RecentPlotFileNames = fileHistory;break;
                case "GBR": Settings1.Default.RecentGbrFileNames = fileHistory;break;
                case "DXF": Settings1.Default.RecentDxfFileNames = fileHistory;break;
                case "DRL": Settings1.Default.RecentDrlFileNames = fileHistory; break;
                case "CNC": Settings1.Default.RecentCNCFileNames = fileHistory; break;
                case "NC": Settings1.Default.RecentNCFileNames = fileHistory; break;
                case "HYTXT":Settings1.Default.RecentFontFileNames = fileHistory;break;
                case "SMSTXT": Settings1.Default.RecentSMSFileNames = fileHistory; break;
                case "SHELLTXT": Settings1.Default.RecentShellFileNames = fileHistory; break;
                case "GIF":
                case "JPG":
                case "JPEG":
                case "TIF":
                case "PNG":
                case "BMP":
                case "HYBMP": Settings1.Default.RecentHyBitmapFileNames = fileHistory; break;
                case "PLY": Settings1.Default.RecentPlyFileNames = fileHistory; break;
                case "PCD": Settings1.Default.RecentPCDFileNames = fileHistory; break;
                case "PDF": Settings1.Default.RecentPDFFileNames = fileHistory; break;
                case "CSV": Settings1.Default.RecentCSVFileNames = fileHistory; break;
                default: Settings1.Default.RecentUnsuportedFileNames = fileHistory; break;
            }
            // Persists the settings now, so the new order survives a restart.
            Settings1.Default.Save();

        }


        /// <summary>
        /// Writes the path under HKCU\SOFTWARE\Repetrel as a value named after the extension, such
        /// as "DXFDirectory". An empty path is ignored, so any stored folder is kept.
        /// </summary>
        public static void SaveLastdirectoryUsed(string FileTypeExtension, string fileName)
        {
            string urKey = FileTypeExtension + "Directory";
            if (fileName == "") return;
            // CreateSubKey opens the key, or creates it if it is missing, so the first save needs
            // no setup.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Repetrel");
            rk.SetValue(urKey, fileName);
            rk.Close();
        }

        /// <summary>
        /// Returns the folder saved by SaveLastdirectoryUsed for this extension, or "" if none is
        /// stored. The extension must be given without a dot to find values written by
        /// SaveToRecentFileHistory.
        /// </summary>
        public static string GetLastdirectoryUsed(string FileTypeExtension)
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Repetrel");
            string urKey = FileTypeExtension + "Directory";
            object urVal = rk.GetValue(urKey);
            rk.Close();
            if (urVal == null)
            {
                return "";
            }
            else
                return (string)urVal;
        }

        /// <summary>
        /// Opened once by initKeys and then shared by every typed Get and Set helper.
        /// </summary>
        private static RegistryKey mainKey = null;
        private static RegistryKey windowKey = null;

        /// <summary>
        /// Opens the keys on the first call only; later calls return at once because mainKey is
        /// set. The "window" subkey must already exist under Custom.BaseKey, since OpenSubKey does
        /// not create it.
        /// </summary>
        static void initKeys()
        {
            if (mainKey != null)
                return;

            mainKey = Custom.BaseKey;
            // Opened writable, which the Set helpers need.
            windowKey = mainKey.OpenSubKey("window", true);
        }

        /// <summary>
        /// Values written by SetInt come back as boxed ints, so the cast holds for them and for the
        /// default.
        /// </summary>
        public static int GetInt(string r, int def)
        {
            initKeys();
            return (int)windowKey.GetValue(r, def);
        }

        public static void SetInt(string r, int val)
        {
            initKeys();
            windowKey.SetValue(r, val);
        }

        /// <summary>
        /// Longs are stored as decimal text, and this reads them back with long.TryParse.
        /// </summary>
        public static long GetLong(string r, long def)
        {
            initKeys();
            string value = (string)windowKey.GetValue(r, def.ToString());
            long ret = 0;
            long.TryParse(value, out ret);
            return ret;
        }

        public static void SetLong(string r, long val)
        {
            initKeys();
            windowKey.SetValue(r, val.ToString());
        }

        /// <summary>
        /// Doubles are written and read with the same GCode.format provider, so a value written on
        /// one machine parses the same way after a locale change.
        /// </summary>
        public static double GetDouble(string r, double def)
        {
            initKeys();
            string val = (string)windowKey.GetValue(r, def.ToString(GCode.format));
            double ret = def;
            double.TryParse(val, NumberStyles.Float, GCode.format, out ret);
            return ret;
        }

        public static void SetDouble(string r, double val)
        {
            initKeys();
            windowKey.SetValue(r, val.ToString(GCode.format));
        }

        /// <summary>
        /// Bools are stored as the integers 1 and 0; any nonzero value reads as true.
        /// </summary>
        public static bool GetBool(string r, bool def)
        {
            initKeys();
            return (int)windowKey.GetValue(r, def ? 1 : 0) != 0;
        }

        public static void SetBool(string r, bool val)
        {
            initKeys();
            windowKey.SetValue(r, val ? 1 : 0);
        }

        public static string GetString(string r, string def)
        {
            initKeys();
            return (string)windowKey.GetValue(r, def);
        }

        public static void SetString(string r, string val)
        {
            initKeys();
            windowKey.SetValue(r, val);
        }

        /// <summary>
        /// Colors are stored as their packed ARGB int, so opaque red is saved as -65536 and rebuilt
        /// by Color.FromArgb.
        /// </summary>
        public static Color GetColor(string r, Color def)
        {
            int value = GetInt(r, def.ToArgb());

            return Color.FromArgb(value);
        }

        public static void SetColor(string r, Color val)
        {
            SetInt(r, val.ToArgb());
        }

        /// <summary>
        /// Encodes position only, as "X|Y", or as "X|Y|State" when state is true; a window at (100,
        /// 50) gives "100|50|Normal". StringToWindowPos then keeps the form's current size.
        /// </summary>
        public static string WindowPosToString(System.Windows.Forms.Form f, bool state)
        {
            Rectangle pos = f.DesktopBounds;
            return pos.X.ToString() + "|" + pos.Y.ToString() + (state ? "|" + f.WindowState.ToString() : "");
        }

        /// <summary>
        /// Encodes "X|Y|W|H", plus "|State" when state is true. A maximized form saves its
        /// RestoreBounds, so the normal size is kept: "10|20|800|600|Maximized". Any state other
        /// than Maximized is written as Normal.
        /// </summary>
        public static string WindowPosSizeToString(System.Windows.Forms.Form f, bool state)
        {
            Rectangle pos = f.DesktopBounds;
            if (f.WindowState != FormWindowState.Maximized)
                return pos.X.ToString() + "|" + pos.Y.ToString() + "|" +
                    pos.Width.ToString() + "|" + pos.Height.ToString() + (state ? "|" + FormWindowState.Normal.ToString() : "");
            else
            {
                pos = f.RestoreBounds;
                return pos.X.ToString() + "|" + pos.Y.ToString() + "|" +
                  pos.Width.ToString() + "|" + pos.Height.ToString() + (state ? "|" + f.WindowState.ToString() : "");
            }
        }

        /// <summary>
        /// True if the rectangle overlaps the working area of at least one connected screen.
        /// </summary>
        static bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(rect))
                {
                    return true;
                }
            }

            return false;
        }

        static bool IsVisibleOnAnyScreen(Point pnt)
        {
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(pnt))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts the four layouts written by the ToString helpers: 2 or 4 fields without a state,
        /// and 3 or 5 fields with the state last. For "10|20|800|600|Maximized", p.Length is 5,
        /// rect is (10, 20, 800, 600) and state is Maximized. A malformed number makes int.Parse
        /// throw.
        /// </summary>
        public static void StringToWindowPos(System.Windows.Forms.Form f, string pos, int screenId)
        {
            if (string.IsNullOrEmpty(pos))
                return;

            // An index saved for a monitor that is no longer present falls back to the primary
            // screen's index, 0.
            if (screenId >= System.Windows.Forms.Screen.AllScreens.Length)
                screenId = 0;
            System.Windows.Forms.Screen s = System.Windows.Forms.Screen.AllScreens[screenId];

            string[] p = pos.Split('|');
            Point loc = new Point(int.Parse(p[0]), int.Parse(p[1]));
            Size siz = f.Size;
            Rectangle rect;
            if (p.Length >= 4)
            {
                siz = new Size(int.Parse(p[2]), int.Parse(p[3]));
                rect = new Rectangle(loc, siz);
            }
            else
                rect = new Rectangle(loc, f.Size);

            string state = "Normal";
            // With 2 or 4 fields the state stays "Normal". A stored state other than Normal or
            // Maximized, such as Minimized, leaves the form as it is.
            if (p.Length == 3 || p.Length == 5)
                state = p[p.Length - 1];

            if (state == "Normal")
            {
                bool orecttest = IsVisibleOnAnyScreen(rect);
                // A normal window is placed only if its rectangle overlaps some screen's working
                // area, so a window saved on a monitor that is now gone opens at its default
                // place.
                if (orecttest)
                {
                    f.StartPosition = FormStartPosition.Manual;
                    f.DesktopBounds = rect;
                    f.WindowState = FormWindowState.Normal;
                }
            }
            else if (state == "Maximized")
            {
                // Maximized bounds are applied without the visibility check, so the form maximizes
                // on whichever screen the rectangle falls on.
                f.StartPosition = FormStartPosition.Manual;
                f.DesktopBounds = rect;
                f.WindowState = FormWindowState.Maximized;

            }
        }

        /// <summary>
        /// Saves the encoded bounds under name and the index of the form's current screen under
        /// name + "Screen". When the encoded text is unchanged, neither value is rewritten.
        /// </summary>
        public static void StoreWindowPos(string name, System.Windows.Forms.Form f, bool storeSize, bool storeState)
        {
            string pos = storeSize ? WindowPosSizeToString(f, storeState) : WindowPosToString(f, storeState);

            string prevpos = GetString(name, "");
            if (pos == prevpos)
                return;

            SetString(name, pos);

            // find the current screen
            System.Windows.Forms.Screen s = System.Windows.Forms.Screen.FromControl(f);
            int screenId = 0;
            int i = 0;
            // Screens compare by Equals, since FromControl makes a new Screen object. If no screen
            // matches, the index stays 0.
            foreach (System.Windows.Forms.Screen ss in System.Windows.Forms.Screen.AllScreens)
            {
                if (ss.Equals(s))
                    screenId = i;
                i++;
            }
            // RestoreWindowPos reads this value back and passes it to StringToWindowPos as
            // screenId.
            SetInt(name + "Screen", screenId);
        }

        /// <summary>
        /// Does nothing until StoreWindowPos has saved a position under this name. A missing screen
        /// index defaults to 0.
        /// </summary>
        public static void RestoreWindowPos(string name, System.Windows.Forms.Form f)
        {
            string pos = GetString(name, "");
            if (pos == "")
                return;

            StringToWindowPos(f, pos, GetInt(name + "Screen", 0));
        }


    }



}

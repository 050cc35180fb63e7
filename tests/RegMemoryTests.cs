/*
 * These tests check the static RegMemory store and its menu builders against the current user's
 * registry, plus the split-position helpers in Utils. The file histories and the handler fields
 * are shared static state. Tests that change a handler or a history list put it back in a finally
 * block. The tests that register files use TempDir, so those files exist on disk, and one test
 * deletes a file to check that missing files are filtered out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test uses its own files, folders and value names, so the stored history and registry
    /// values of other tests and earlier runs do not matter.
    /// </summary>
    public class RegMemoryTests
    {
        /// <summary>
        /// A non-null handler that does nothing, because these tests expect a null handler to leave
        /// the menu empty.
        /// </summary>
        static readonly EventHandler Handler = (sender, e) => { };

        /// <summary>
        /// Builds a fresh history list of up to 25 entries for the type, so each call shows what is
        /// stored at that moment.
        /// </summary>
        static List<string> Recent(string type)
        {
            return new RegMemory.GetFilesHistoryList(type, 25).fileHistoryList.Select(h => h.file).ToList();
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so the name cannot match a value
        /// left over from another run.
        /// </summary>
        static string Unique(string name)
        {
            return name + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void RegisterFileToOpen_PutsAFileFirstInItsTypesList()
        {
            using (TempDir dir = new TempDir())
            {
                string a = dir.File("a.stl"), b = dir.File("b.stl"), gone = dir.File("gone.stl");
                // Registering an existing file returns true, and the newest file comes first:
                // after a and then b, the list starts b, a.
                Assert.True(RegMemory.RegisterFileToOpen(a));
                RegMemory.RegisterFileToOpen(b);
                Assert.Equal(new[] { b, a }, Recent("STL").Take(2));

                RegMemory.RegisterFileToOpen(a);
                // The type lookup ignores case and a leading dot, and registering a again moves it
                // to the front without adding a second entry.
                Assert.Equal(new[] { a, b }, Recent("stl").Take(2));
                Assert.Single(Recent(".STL"), a);

                RegMemory.RegisterFileToOpen(gone);
                // The file is deleted after it is registered, so the history is expected to leave
                // out files that are no longer on disk when it is read.
                File.Delete(gone);
                Assert.DoesNotContain(gone, Recent("STL"));
                Assert.DoesNotContain(a, Recent("GCODE"));

                List<string> before = Recent("STL");
                // Registering a missing file returns false and leaves the list as it was.
                Assert.False(RegMemory.RegisterFileToOpen(gone));
                Assert.Equal(before, Recent("STL"));
            }
        }

        [Theory]
        [InlineData("STEP")]
        [InlineData("PLY")]
        [InlineData("HYBMP")]
        public void RegisterFileToOpen_ShowsTheFileInItsOwnList(string type)
        {
            using (TempDir dir = new TempDir())
            {
                // The extension is the lower-case type name, so each theory case lands in its own
                // type's list.
                string file = dir.File("model." + type.ToLower());
                RegMemory.RegisterFileToOpen(file);
                Assert.Equal(file, Recent(type).First());
                Assert.DoesNotContain(file, Recent("OTHER"));
            }
        }

        [Fact]
        public void PopulateTSMIWithRecentFiles_FillsTheOpenItemAndOneItemAFile()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.File("part.stl");
                RegMemory.RegisterFileToOpen(file);
                ToolStripMenuItem menu = new ToolStripMenuItem();
                RegMemory.PopulateTSMIWithRecentFiles(menu, null, "STL", Handler);
                ToolStripItem open = menu.DropDownItems[0], first = menu.DropDownItems[1];
                // Item 0 is the open item, tagged "OPEN .STL". Each following item is tagged with
                // the full path, shows the file name and carries an image.
                Assert.Equal("OPEN .STL", open.Tag);
                Assert.Equal(file, first.Tag);
                Assert.Equal("part.stl", first.Text);
                Assert.NotNull(first.Image);
                // There is one item per history entry, plus the open item.
                Assert.Equal(Recent("STL").Count + 1, menu.DropDownItems.Count);

                // With a null handler the menu ends up empty, even though it held items a moment
                // before.
                RegMemory.PopulateTSMIWithRecentFiles(menu, null, "STL", null);
                Assert.Empty(menu.DropDownItems);
            }
        }

        [Fact]
        public void PopulateTSMIWithRecentFiles_AddsTheExtraItemForHytxtAndPlt()
        {
            // The static handler is saved here and restored in finally, so other tests see the
            // original.
            EventHandler before = RegMemory.NewActionObjectHandler;
            RegMemory.NewActionObjectHandler = Handler;
            try
            {
                ToolStripMenuItem menu = new ToolStripMenuItem();
                RegMemory.PopulateTSMIWithRecentFiles(menu, null, "HYTXT", Handler);
                // For HYTXT, an extra item named NEW.HYTXT comes before the open item.
                Assert.Equal("NEW.HYTXT", menu.DropDownItems[0].Name);
                Assert.Equal("OPEN NEW.HYTXT", menu.DropDownItems[1].Name);
                RegMemory.PopulateTSMIWithRecentFiles(menu, null, "PLT", Handler);
                // For PLT, the extra item is SVG-Folder, and the open item's text names both PLT
                // and SVG.
                Assert.Equal("SVG-Folder", menu.DropDownItems[0].Name);
                Assert.Equal("OPEN PLT, SVG", menu.DropDownItems[1].Text);
            }
            finally
            {
                RegMemory.NewActionObjectHandler = before;
            }
        }

        [Fact]
        public void PopulateRecentFiles_FillsEachMatchingChildFromItsList()
        {
            EventHandler before = RegMemory.OpenRecentFileHandler;
            // The entry is placed straight into the static CSV list, so the path is not registered
            // and no file is made for it.
            RegMemory.HistoryFile entry = new RegMemory.HistoryFile("/data/table.csv");
            RegMemory.CSVFileHistory.fileHistoryList.AddFirst(entry);
            RegMemory.OpenRecentFileHandler = Handler;
            try
            {
                ToolStripMenuItem parent = new ToolStripMenuItem();
                // Children are matched by name: "recentCsvMenu" is filled from the CSV list, and
                // "helpMenu" is expected to stay empty.
                ToolStripMenuItem csv = new ToolStripMenuItem { Name = "recentCsvMenu" };
                ToolStripMenuItem help = new ToolStripMenuItem { Name = "helpMenu" };
                parent.DropDownItems.AddRange(new ToolStripItem[] { csv, help });
                RegMemory.PopulateRecentFiles(parent);
                Assert.Equal("/data/table.csv", csv.DropDownItems[0].Tag);
                Assert.Equal("table.csv", csv.DropDownItems[0].Text);
                Assert.Equal(RegMemory.CSVFileHistory.fileHistoryList.Count, csv.DropDownItems.Count);
                Assert.Empty(help.DropDownItems);
            }
            finally
            {
                // Removing the entry in finally returns the shared CSV list to its earlier
                // contents.
                RegMemory.CSVFileHistory.fileHistoryList.Remove(entry);
                RegMemory.OpenRecentFileHandler = before;
            }
        }

        [Fact]
        public void PopulateContextMenuWithRecentFiles_FillsTheOpenItemAndTheFiles()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.File("job.gcode");
                RegMemory.RegisterFileToOpen(file);
                ContextMenuStrip menu = new ContextMenuStrip();
                RegMemory.PopulateContextMenuWithRecentFiles(menu, null, "GCODE", Handler);
                Assert.Equal("OPEN .GCODE", menu.Items[0].Tag);
                Assert.Equal(file, menu.Items[1].Tag);
                Assert.Equal("job.gcode", menu.Items[1].Text);

                // As with the tool strip menu, a null handler clears the context menu.
                RegMemory.PopulateContextMenuWithRecentFiles(menu, null, "GCODE", null);
                Assert.Empty(menu.Items);
            }
        }

        [Fact]
        public void PopulateTSMIWithFilesInFolder_ListsOnlyNamesWithTheSuffix()
        {
            using (TempDir dir = new TempDir())
            {
                // The suffix is expected to match regardless of case, so b.GCODE is listed and
                // c.txt is not.
                string a = dir.File("a.gcode"), b = dir.File("b.GCODE");
                dir.File("c.txt");
                ToolStripMenuItem menu = new ToolStripMenuItem();
                RegMemory.PopulateTSMIWithFilesInFolder(menu, dir.Path, "gcode", Handler);
                // The tags are sorted before comparing, because the test does not check the menu
                // order.
                Assert.Equal(new[] { a, b }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => (string)i.Tag).OrderBy(f => f));
                // Item text is the file name without its extension.
                Assert.Contains(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "a");

                // A folder that does not exist is expected to give an empty menu.
                RegMemory.PopulateTSMIWithFilesInFolder(menu, Path.Combine(dir.Path, "missing"), "gcode", Handler);
                Assert.Empty(menu.DropDownItems);
            }
        }

        [Fact]
        public void SaveLastdirectoryUsed_IsWhatGetLastdirectoryUsedGives()
        {
            string type = Unique("T");
            // An unset type reads back as an empty string.
            Assert.Equal("", RegMemory.GetLastdirectoryUsed(type));
            RegMemory.SaveLastdirectoryUsed(type, "/models/parts");
            // Saving an empty directory is expected to keep the directory stored before it.
            RegMemory.SaveLastdirectoryUsed(type, "");
            Assert.Equal("/models/parts", RegMemory.GetLastdirectoryUsed(type));
        }

        [Fact]
        public void TypedSettings_ReturnWhatWasSet_AndTheDefaultWhereNothingWas()
        {
            string name = Unique("setting");
            Assert.Equal(7, RegMemory.GetInt(name + "int", 7));
            // 1L << 40 is 1099511627776, which is beyond the int range, so this checks a full long
            // round trip.
            Assert.Equal(1L << 40, RegMemory.GetLong(name + "long", 1L << 40));
            Assert.Equal(0.5, RegMemory.GetDouble(name + "double", 0.5));
            Assert.True(RegMemory.GetBool(name + "bool", true));
            Assert.Equal("none", RegMemory.GetString(name + "string", "none"));
            Assert.Equal(Color.Blue.ToArgb(), RegMemory.GetColor(name + "color", Color.Blue).ToArgb());

            RegMemory.SetInt(name + "int", -3);
            RegMemory.SetLong(name + "long", -(1L << 50));
            // 1234.125 is exact in binary, so the equality check is exact. The same name read as a
            // string gives "1234.125" with a period.
            RegMemory.SetDouble(name + "double", 1234.125);
            RegMemory.SetBool(name + "bool", false);
            RegMemory.SetString(name + "string", "text");
            RegMemory.SetColor(name + "color", Color.FromArgb(128, 255, 0, 0));

            Assert.Equal(-3, RegMemory.GetInt(name + "int", 7));
            Assert.Equal(-(1L << 50), RegMemory.GetLong(name + "long", 0));
            Assert.Equal(1234.125, RegMemory.GetDouble(name + "double", 0));
            Assert.Equal("1234.125", RegMemory.GetString(name + "double", ""));
            Assert.False(RegMemory.GetBool(name + "bool", true));
            Assert.Equal("text", RegMemory.GetString(name + "string", "none"));
            // The colours are compared by ToArgb because Color equality also compares names, and
            // Color.Blue would not equal a FromArgb colour with the same value; the 128 alpha must
            // come back too.
            Assert.Equal(Color.FromArgb(128, 255, 0, 0).ToArgb(), RegMemory.GetColor(name + "color", Color.Blue).ToArgb());
        }

        [Fact]
        public void StoreWindowPos_ThenRestoreWindowPos_GivesTheBoundsAndStateBack()
        {
            string name = Unique("window");
            Rectangle bounds = new Rectangle(20, 30, 300, 200);
            // Manual start position lets the DesktopBounds setting take effect.
            using (Form form = new Form { StartPosition = FormStartPosition.Manual, DesktopBounds = bounds })
                RegMemory.StoreWindowPos(name, form, true, true);
            using (Form form = new Form())
            {
                RegMemory.RestoreWindowPos(name, form);
                Assert.Equal(bounds, form.DesktopBounds);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }

            using (Form form = new Form { StartPosition = FormStartPosition.Manual, DesktopBounds = bounds })
            {
                // A maximized form must restore as maximized.
                form.WindowState = FormWindowState.Maximized;
                RegMemory.StoreWindowPos(name, form, true, true);
            }
            using (Form form = new Form())
            {
                RegMemory.RestoreWindowPos(name, form);
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
            }
        }

        [Fact]
        public void SaveSplitPosition_ThenRestoreSplitPosition()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Tests");
            string name = Unique("split");
            // The unique Name keeps this test's stored value its own. Width 400 leaves room for a
            // splitter distance of 150.
            using (SplitContainer split = new SplitContainer { Name = name, Width = 400 })
            {
                split.SplitterDistance = 150;
                Utils.Utils.SaveSplitPosition(key, split);
            }
            using (SplitContainer split = new SplitContainer { Name = name, Width = 400 })
            {
                Utils.Utils.RestoreSplitPosition(key, split);
                Assert.Equal(150, split.SplitterDistance);
            }
        }
    }
}

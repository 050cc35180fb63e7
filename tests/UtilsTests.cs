/*
 * Checks the Utils helpers one by one: recursive control lookup in a WinForms tree, recursive
 * folder copying between TempDir folders, numeric ordering of layer file names by ComparerN, and
 * the text and value mappings of OpacityModeConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Utils;
using Xunit;

namespace Tests
{
    public class UtilsTests
    {
        [Fact]
        public void GetControlByName_FindsANestedControl_AndNullWhereNoneMatches()
        {
            Panel root = new Panel { Name = "root" };
            Panel inner = new Panel { Name = "inner" };
            Button ok = new Button { Name = "ok" };
            inner.Controls.Add(ok);
            root.Controls.Add(new Label { Name = "label" });
            root.Controls.Add(inner);
            // The search descends into the nested panel and also matches the root itself.
            Assert.Same(ok, Utils.Utils.GetControlByName(root, "ok"));
            Assert.Same(root, Utils.Utils.GetControlByName(root, "root"));
            Assert.Null(Utils.Utils.GetControlByName(root, "cancel"));
        }

        [Fact]
        public void CopyFilesRecursively_CopiesSubfolders_AndAMissingSourceDoesNothing()
        {
            using (TempDir source = new TempDir())
            using (TempDir target = new TempDir())
            {
                // File.WriteAllText does not create folders, so sub must exist before b.txt is
                // written into it.
                Directory.CreateDirectory(Path.Combine(source.Path, "sub"));
                source.File("a.txt", "a");
                source.File(Path.Combine("sub", "b.txt"), "b");
                Utils.Utils.CopyFilesRecursively(source.Path, target.Path);
                Assert.Equal("a", File.ReadAllText(Path.Combine(target.Path, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(target.Path, "sub", "b.txt")));
                string into = Path.Combine(target.Path, "new");
                // The target folder new does not exist yet, so the copy must create it.
                Utils.Utils.CopyFilesRecursively(Path.Combine(source.Path, "sub"), into);
                Assert.Equal("b", File.ReadAllText(Path.Combine(into, "b.txt")));

                string copy = Path.Combine(target.Path, "copy");
                // A missing source neither throws nor creates the target folder.
                Utils.Utils.CopyFilesRecursively(Path.Combine(source.Path, "missing"), copy);
                Assert.False(Directory.Exists(copy));
            }
        }

        [Fact]
        public void ComparerN_OrdersByTheNumber_AndUnparsableNamesFirst()
        {
            List<string> names = new List<string> { "layer_10.png", "layer_2.png", "cover.png", "layer_1.png" };
            // The names sort by their number, so 10 comes after 2 rather than in text order.
            // cover.png has index -1 and comes first. A name containing digits, such as v1.2_3,
            // can still give -1.
            names.Sort(new ComparerN());
            Assert.Equal(new[] { "cover.png", "layer_1.png", "layer_2.png", "layer_10.png" }, names);
            Assert.Equal(-1, ComparerN.getIndex("notes"));
            Assert.Equal(-1, ComparerN.getIndex("v1.2_3"));
        }

        [Fact]
        public void OpacityModeConverter_MapsTextAndModes_AndUnknownTextTo100()
        {
            OpacityModeConverter converter = new OpacityModeConverter();
            Assert.Equal(OpacityMode._75, converter.ConvertFrom("75%"));
            Assert.Equal(OpacityMode._10, converter.ConvertFrom("10%"));
            // Unrecognised text maps to _100 instead of failing.
            Assert.Equal(OpacityMode._100, converter.ConvertFrom("half"));
            Assert.Equal("25%", converter.ConvertTo(OpacityMode._25, typeof(string)));
            // OpacityValue is not proportional to the percentage: 75% gives 150, not three
            // quarters of 255.
            Assert.Equal(new[] { 255, 150, 100, 50, 20 }, new[] { OpacityMode._100, OpacityMode._75, OpacityMode._50, OpacityMode._25, OpacityMode._10 }.Select(OpacityModeConverter.OpacityValue));
        }
    }
}

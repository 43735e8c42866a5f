/*
 * Checks the item data shared by the game and the item editor, using only public calls plus
 * reflection into the editor dialog and the property grid. Items are saved to a temporary XML file
 * and loaded back. A missing or truncated file loads as null instead of throwing. The multiline
 * editor and the stat row are driven without a user, and the atom walk is compared with the
 * helper's search methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnetixUtil;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The item data the game and the item editor share: the XML save and load, the item editor's
    /// description editor and stat rows, and the atom walk.
    /// </summary>
    public class AlnetixUtilTests
    {
        [Fact]
        public void ItemsSurviveASaveAndLoad()
        {
            InventoryDescription inventory = new InventoryDescription();
            inventory[3, 2].Name = "Calm";
            inventory[3, 2].Description = "First\nSecond";
            inventory[3, 2].WeaponType = WeaponType.HomingShot;
            inventory[3, 2].DefenseStat.Base = 4;
            inventory[3, 2].DefenseStat.Coeff = 0.5f;

            SaveLoadUtil<InventoryDescription> file = new SaveLoadUtil<InventoryDescription>();
            file.Filename = Path.GetTempFileName();
            file.Save(inventory);
            InventoryDescription loaded = file.Load();
            // The temporary file is deleted before the asserts, so a failing assert leaves no file
            // behind.
            File.Delete(file.Filename);

            ItemDescription item = loaded[3, 2];
            Assert.Equal("Calm", item.Name);
            Assert.Equal("First\nSecond", item.Description);
            Assert.Equal(WeaponType.HomingShot, item.WeaponType);
            Assert.Equal(2.0f, item.DefenseStat.Value);
            Assert.Equal(3, item.RequiredGravity);
            Assert.Equal(0, item.RequiredAttack);
        }

        [Fact]
        public void MissingOrBrokenFileLoadsAsNull()
        {
            SaveLoadUtil<InventoryDescription> file = new SaveLoadUtil<InventoryDescription>();
            file.Filename = Path.Combine(Path.GetTempPath(), "no-such-inventory.xml");
            Assert.Null(file.Load());
            // Truncated XML is expected to load as null too, not to throw out of Load.
            Assert.Null(file.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<InventoryDescription><Items>"))));
        }

        [Fact]
        public void DescriptionEditorDropsBlankLinesAndStatRowsReadStatBoost()
        {
            // The editor's dialog is answered as soon as it shows: two lines with a blank one
            // between them and a line break after the last, then OK.
            MultilineEditor editor = new MultilineEditor();
            // The private dialog is fetched before EditValue runs, so its Shown handler can fill
            // the text box and click OK from inside that call; otherwise the test would wait for
            // input.
            Form dialog = (Form)typeof(MultilineEditor).GetField("mEditorForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
            dialog.Shown += delegate
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "First\r\n\r\nSecond\r\n";
                dialog.Controls.OfType<Button>().Single().PerformClick();
            };
            // The blank middle line and the trailing break are dropped, the two remaining lines
            // are joined with Environment.NewLine, and the old value "Old" is replaced.
            Assert.Equal("First" + Environment.NewLine + "Second", editor.EditValue(null, null, "Old"));

            // The property grid shows a stat's collapsed row with the converter's summary.
            PropertyGrid grid = new PropertyGrid { SelectedObject = new ItemDescription() };
            GridItem root = grid.SelectedGridItem;
            // The climb to the root goes up from whatever row is selected, so the search below
            // starts at the top; it then looks two levels down, through the category rows to their
            // property rows.
            while (root.Parent != null)
                root = root.Parent;
            GridItem row = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(r => r.Label == "AttackStat");
            // ValueText is looked up on the row's runtime type because GridItem itself does not
            // declare it.
            Assert.Equal("Stat boost", row.GetType().GetProperty("ValueText").GetValue(row));
        }

        [Fact]
        public void AtomWalkStopsAtSpecial()
        {
            List<ConfigType> atoms = new List<ConfigType>();
            ConfigTypeHelper.ForEachAtom(atoms.Add);
            // The walk visits NumAtoms types and leaves Special out. FindFirst can still return
            // Special, but FindFirstAtom returns null for it.
            Assert.Equal(ConfigTypeHelper.NumAtoms, atoms.Count);
            Assert.DoesNotContain(ConfigType.Special, atoms);
            Assert.Equal(ConfigType.Special, ConfigTypeHelper.FindFirst(t => t == ConfigType.Special));
            Assert.Null(ConfigTypeHelper.FindFirstAtom(t => t == ConfigType.Special));
        }
    }
}

using System.Collections.Generic;
using System.IO;
using AlnetixUtil;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The item data the game and the item editor share: the grid, the atom walk, and the XML
    /// save and load.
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
            Assert.Null(file.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<InventoryDescription><Items>"))));
        }

        [Fact]
        public void DefaultGridIsRowMajorByAtomAndTier()
        {
            InventoryDescription inventory = new InventoryDescription();
            Assert.Equal(49, inventory.Items.Length);
            Assert.Same(inventory.Items[2 * 7 + 4], inventory[2, 4]);
            Assert.Equal(5, inventory[2, 4].RequiredSpeed);
            Assert.Equal(ClusterType.EngineCluster, inventory[2, 4].Type);
            Assert.True(inventory[6, 2].InitiallyEnabled);
            Assert.False(inventory[6, 3].InitiallyEnabled);
        }

        [Fact]
        public void AtomWalkStopsAtSpecial()
        {
            List<ConfigType> atoms = new List<ConfigType>();
            ConfigTypeHelper.ForEachAtom(atoms.Add);
            Assert.Equal(ConfigTypeHelper.NumAtoms, atoms.Count);
            Assert.DoesNotContain(ConfigType.Special, atoms);
            Assert.Equal(ConfigType.Special, ConfigTypeHelper.FindFirst(t => t == ConfigType.Special));
            Assert.Null(ConfigTypeHelper.FindFirstAtom(t => t == ConfigType.Special));
        }
    }
}

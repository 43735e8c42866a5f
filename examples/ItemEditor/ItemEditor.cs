using System;
using System.Windows.Forms;
using AlnetixUtil;

namespace ItemEditor
{
    /// <summary>
    /// Example: shows an InventoryDescription's items in a PropertyGrid, where the item's own
    /// attributes bring the multi-line editor and the stat rows, and saves and reloads the XML
    /// through SaveLoadUtil. The file is the first argument, or items.xml.
    /// </summary>
    static class ItemEditor
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            SaveLoadUtil<InventoryDescription> file = new SaveLoadUtil<InventoryDescription>();
            file.Filename = args.Length > 0 ? args[0] : "items.xml";

            Form form = new Form { Text = "Item Editor - " + file.Filename, Width = 640, Height = 480 };
            ListBox items = new ListBox { Dock = DockStyle.Left, Width = 200 };
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button save = new Button { Text = "Save" };
            Button reload = new Button { Text = "Reload" };
            buttons.Controls.AddRange(new Control[] { save, reload });
            form.Controls.AddRange(new Control[] { grid, items, buttons });

            InventoryDescription inventory = null;
            Action load = () =>
            {
                // A missing or broken file gives the default grid.
                inventory = file.Load() ?? new InventoryDescription();
                items.Items.Clear();
                foreach (ItemDescription item in inventory.Items)
                    items.Items.Add(item.Name);
                items.SelectedIndex = 0;
            };
            items.SelectedIndexChanged += (s, e) => grid.SelectedObject = inventory.Items[items.SelectedIndex];
            grid.PropertyValueChanged += (s, e) => items.Items[items.SelectedIndex] = inventory.Items[items.SelectedIndex].Name;
            save.Click += (s, e) => file.Save(inventory);
            reload.Click += (s, e) => load();
            load();
            Application.Run(form);
        }
    }
}

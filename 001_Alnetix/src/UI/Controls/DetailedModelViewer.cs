/*
 * Shows a spinning 3D model of an inventory configuration next to its name, a wrapped description
 * and a formula of the atoms it requires. The constructor shows the player's inventory item at
 * slot (0, 0) and subscribes to the inventory's bond and break events, so each bonded or broken
 * item becomes the selection through SelectedItem. The SelectedItem setter rebuilds the cached
 * name, formula text and description lines, which Draw only reads. Update turns the model every
 * frame, and Dispose must run to unsubscribe from the player's inventory.
 */
namespace Alnetix.UI.Controls {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Alnetix.World.Configurations;
    using Alnetix.World.Inventories;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Alnetix.World;

    class DetailedModelViewer : Container, IDisposable {
        private SimpleModelViewer modelViewer;
        
        private InventoryItem selectedItem;
        private SpriteFont descriptionFont, nameFont, formulaFont;
        private List<string> descriptionLines;
        string requiredText = "", name = "";

        public DetailedModelViewer(int left, int top, int width, int height) : base(left, top, width, height) {
            Inventory inventory = GameWorld.Player.Inventory;
            InventoryItem item = inventory.Get(0, 0);
            // Camera depth scales with viewport width against a base of 800, so a width of 1600
            // gives -36 and a width of 800 gives -18.
            float zpos = -18f * UIEngine.ViewportWidthF / 800f;
            // The model viewer is a square of side height - 2 at the left edge, and the text in
            // Draw starts at x = 90 to its right.
            modelViewer = Add(new SimpleModelViewer(1f, 0, height - 2, height - 2, item.ClusterConfig.AtomCluster, new Vector3(0, 0, zpos), true)) as SimpleModelViewer;
            
            modelViewer.NeedContinuousRedraw = true;
            selectedItem = item;
            // Both events go to the same handler, so the item just bonded or broken replaces the
            // current selection.
            inventory.OnItemBonded += SelectItem;
            inventory.OnItemBroken += SelectItem;
            descriptionFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, "Fonts\\AtomDescriptionFont");
            nameFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, "Fonts\\AtomTypeLabelFont");
            formulaFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, "Fonts\\FormulaFont");
            descriptionLines = new List<string>();
        }

        public DetailedModelViewer(Rectangle bounds) : this(bounds.X, bounds.Y, bounds.Width, bounds.Height) { }

        protected sealed override void Dispose(bool isDisposing) {
            if (isDisposing) modelViewer.Dispose();
            modelViewer = null;
            selectedItem = null;
            requiredText = null;
            descriptionFont = null;
            nameFont = null;
            formulaFont = null;
            descriptionLines.Clear();
            descriptionLines = null;
            // The handlers are removed from the player's inventory so that later events do not
            // reach this disposed viewer.
            Inventory inventory = GameWorld.Player.Inventory;
            inventory.OnItemBonded -= SelectItem;
            inventory.OnItemBroken -= SelectItem;
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Builds the count from the last digit backwards, turning each digit into the Unicode
        /// subscript digit starting at U+2080. For example, 12 gives '2' and then '1' inserted
        /// before it, so "₁₂". Zero or a negative number gives an empty string.
        /// </summary>
        private string GenerateFormulaSubscript(int num) {
            StringBuilder builder = new StringBuilder();
            while (num > 0) {
                int digit = num % 10;
                num /= 10;
                builder.Insert(0, (char)(8320 + digit));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets or sets the selected configuration entry for display.
        /// </summary>
        public InventoryItem SelectedItem {
            get {
                return selectedItem;
            }
            set {
                selectedItem = value;
                // The formula is cleared first, so an unknown or disabled item shows no formula.
                requiredText = "";
                string description = "";
                if (selectedItem != null && selectedItem.Enabled) {
                    AtomCollection requiredPrimitives = selectedItem.ClusterConfig.RequiredPrimitives;
                    // Each atom type with a positive required count adds its name and subscript
                    // count, and types with a count of zero add nothing.
                    AlnetixUtil.ConfigTypeHelper.ForEachAtom(configType =>
                        requiredText += (requiredPrimitives[configType] > 0 ? AtomsViewer.ATOM_NAMES[(int)configType] + GenerateFormulaSubscript(requiredPrimitives[configType]) : ""));
                    description = selectedItem.Description;
                    name = selectedItem.Name;
                    modelViewer.GameObject = selectedItem.ClusterConfig.AtomCluster;

                }
                else {
                    name = "Unknown Configuration";
                    description = "You have not unlocked this configuration yet. Destroy enemies to gain new configurations!";
                    modelViewer.GameObject = GameWorld.Player.Inventory.UnknownConfigModel;
                }
                descriptionLines.Clear();
                string[] words = description.Split(new char[] { ' ', '\n' });
                // The usable width leaves room for the 90-pixel text indent used in Draw.
                float maxWidth = Size.X - (40 + 50);
                float lineWidth = 0.0f;
                StringBuilder lineContents = new StringBuilder();
                float spaceWidth = descriptionFont.MeasureString(" ").X;
                for (int i = 0; i < words.Length; ++i) {
                    Vector2 wordSize = descriptionFont.MeasureString(words[i]);
                    // A space is counted only after the first word of a line. With a width limit
                    // of 200, a 150-wide line, a 40-wide word and a 10-wide space give 200, which
                    // is not below the limit, so the word starts a new line.
                    if (lineWidth + wordSize.X + (lineWidth > 0.0f ? spaceWidth : 0.0f) < maxWidth) {
                        if (lineWidth > 0.0f) lineContents.Append(" ");
                        lineContents.Append(words[i]);
                        lineWidth += wordSize.X + (lineWidth > 0.0f ? spaceWidth : 0.0f);
                        // The last word that fits flushes the line here, because no later pass
                        // does it.
                        if (i == words.Length - 1)
                            descriptionLines.Add(lineContents.ToString());
                    }
                    else {
                        descriptionLines.Add(lineContents.ToString());
                        lineContents = new StringBuilder();
                        // A last word that does not fit becomes its own line directly, and any
                        // other word starts the next line.
                        if (i == words.Length - 1) descriptionLines.Add(words[i]);
                        else lineContents.Append(words[i]);
                        lineWidth = wordSize.X;
                    }
                }
            }
        }

        private void SelectItem(InventoryItem item) {
            SelectedItem = item;
        }

        #region Overrides
        public sealed override void Update(GameTime gameTime) {
            modelViewer.RotateLeft();
            base.Update(gameTime);
        }

        public sealed override void Draw() {
            // The sprite batch is ended so that the scissor change applies, which clips the child
            // model viewer to its own bounds moved 4 pixels right. The old scissor state is then
            // restored for the text.
            UIEngine.End();
            Rectangle oldScissorRect = GameEngine.Graphics.ScissorRectangle;
            bool oldScissorEnable = GameEngine.Graphics.RenderState.ScissorTestEnable;
            Rectangle bounds = modelViewer.Bounds;
            bounds.Offset(4, 0);
            GameEngine.Graphics.ScissorRectangle = bounds;
            GameEngine.Graphics.RenderState.ScissorTestEnable = true;
            UIEngine.Begin();
            base.Draw();
            UIEngine.End();
            GameEngine.Graphics.ScissorRectangle = oldScissorRect;
            GameEngine.Graphics.RenderState.ScissorTestEnable = oldScissorEnable;
            UIEngine.Begin();
            
            Vector2 pos = this.Position + this.Offset;
            float ypos = 0;
            // Line spacing is the font's line height minus 4.
            float height = descriptionFont.MeasureString(" ").Y - 4;
            UIEngine.DrawString( name, pos + new Vector2(90, -4), Color.White, nameFont);
            
            int lineCount = Math.Min(descriptionLines.Count, 3);
            for (int i = 0; i < lineCount; ++i)
                UIEngine.DrawString( descriptionLines[i], pos + new Vector2(90, ypos = 16 + height * i), Color.White, descriptionFont);
            // With fewer than three lines, ypos still moves to the third row, so the formula
            // always sits on a fixed row. With a height of 14 it ends at 16 + 28 + 14 + 2 = 60.
            for (int i = lineCount; i < 3; ++i)
                ypos = 16 + height * i;
            UIEngine.DrawString( requiredText, pos + new Vector2(90, ypos + height + 2), Color.White, formulaFont);
        }
        #endregion
    }
}

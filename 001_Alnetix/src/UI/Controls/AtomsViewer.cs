/*
 * Shows one cell per atom type in a horizontal strip, each with a model viewer, a name label and a
 * label for the player's inventory count of that type. Mouse movement picks a column from its X
 * offset, and Draw frames that column in red. AtomSelected is raised when the column changes.
 * Counts are rewritten when the inventory bonds or breaks an item or the player's profile is
 * replaced, and model viewers are redrawn after a graphics device reset. Dispose removes all four
 * subscriptions that the constructor adds.
 */
using System;
using Alnetix.World;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using Alnetix.World.Controllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Inputs;

namespace Alnetix.UI.Controls {
    internal class AtomsViewer : Container {

        internal delegate void AtomEventHandler(int index, ISimpleDrawable atom);
        /// <summary>
        /// Indexed by the atom type number. The column clamp of 6 in MousePositionChanged is the
        /// last index of these seven names.
        /// </summary>
        public static string[] ATOM_NAMES = new string[]{"Ak","Ag","Sp","Gv","Cp","Df","St"};
        private const int cellSpacingX=3;
        private const int cellSpacingY = 3;
        private const int cellWidth = 44;
        private const int cellHeight = 55;
        private const int bottomCellHeight= 56;
        public event AtomEventHandler AtomSelected;       

      
        /// <summary>
        /// The three arrays are indexed by atom type and are refilled by RecalculateControl, which
        /// deletes any previous entries first.
        /// </summary>
        SimpleModelViewer[] primitiveModels=new SimpleModelViewer[AlnetixUtil.ConfigTypeHelper.NumAtoms];
        Label[] lblPrimitiveCounts = new Label[AlnetixUtil.ConfigTypeHelper.NumAtoms];
        Label[] lblPrimitiveNames = new Label[AlnetixUtil.ConfigTypeHelper.NumAtoms];
        /// <summary>
        /// A value of -1 means no selection, and Draw skips the red frame.
        /// </summary>
        int selectedAtom = -1;

        SpriteFont primitiveLabelFont;
        Texture2D linesTexture;
        static Color cellLineColor = new Color(Color.White,(byte)77);
       
        float selectionWidth;
        Rectangle selectionLeft;
        Rectangle selectionRight;
        Rectangle selectionTop;
        Rectangle selectionBottom;

        public AtomsViewer(float x, float y, float w, float h)
            : base(x, y, w, h) {

            

            // The font must be loaded before RecalculateControl, which assigns it to every label
            // it creates.
            this.primitiveLabelFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\AtomTypeLabelFont");


            linesTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Customization\AtomViewerLines");
            // RecalculateControl reads GameWorld.Player.Inventory, so a player must exist before
            // this control is constructed.
            RecalculateControl();

            

            Inventory playerInventory=GameWorld.Player.Inventory;
            GameWorld.Player.ProfileReplaced += new ProfileReplacedEventHandler(Player_ProfileReplaced);
            playerInventory.OnItemBonded += new InventoryUpdatedHandler(RefreshPrimitiveCount);
            playerInventory.OnItemBroken += new InventoryUpdatedHandler(RefreshPrimitiveCount);

            GameEngine.Graphics.DeviceReset += new EventHandler(Graphics_DeviceReset);
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because C# delegates compare equal when
        /// their target and method match. Without this, the inventory, profile and device events
        /// would keep calling into a disposed control.
        /// </summary>
        protected sealed override void Dispose(bool isDisposing) {
            if (isDisposing) {
                foreach (SimpleModelViewer model in primitiveModels) {
                    model.Dispose();
                }
                foreach (Label l in lblPrimitiveCounts) {
                    l.Dispose();
                }
                foreach (Label l in lblPrimitiveNames) {
                    l.Dispose();
                }
                
            }
            this.primitiveLabelFont = null;
            this.primitiveModels = null;
            this.lblPrimitiveCounts = null;
            this.lblPrimitiveNames = null;

            
            Inventory playerInventory = GameWorld.Player.Inventory;
            playerInventory.OnItemBonded -= new InventoryUpdatedHandler(RefreshPrimitiveCount);
            playerInventory.OnItemBroken -= new InventoryUpdatedHandler(RefreshPrimitiveCount);
            GameWorld.Player.ProfileReplaced -= new ProfileReplacedEventHandler(Player_ProfileReplaced);
            GameEngine.Graphics.DeviceReset -= new EventHandler(Graphics_DeviceReset);

            base.Dispose(isDisposing);
        }

        public sealed override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta) {
            int oldIndex = selectedAtom;
            // Each column is cellWidth + cellSpacingX = 47 pixels wide, so the cast truncates the
            // offset into a column index. For example, a mouse 100 pixels right of the left edge
            // gives 100 / 47 = 2.13, which is column 2.
            selectedAtom = (int)((currPos.X -Bounds.X) / selectionWidth);
            if (selectedAtom > 6) {
                selectedAtom = 6;
            }
            RecalculateSelectionRect();

            if (selectedAtom != oldIndex) {
                // Passes the game object held by that column's model viewer, not the label text.
                if(AtomSelected!=null) 
                    AtomSelected(selectedAtom, primitiveModels[selectedAtom].GameObject);
            }
            

            return true;
        }

        public int SelectedAtom {
            get {
                return this.selectedAtom;
            }
            // Setting the index here moves the frame but does not raise AtomSelected.
            set {
                selectedAtom = value;
                RecalculateSelectionRect();
            }
        }


        public sealed override void Draw() {

            // Layer order is the background line texture stretched over the bounds, then the child
            // controls, then the selection frame on top.
            UIEngine.DrawTexture(linesTexture, Bounds, Color.White);

            base.Draw();

            if (selectedAtom > -1) {
                UIEngine.DrawSolidColor(selectionLeft, Color.Red);
                UIEngine.DrawSolidColor(selectionRight, Color.Red);
                UIEngine.DrawSolidColor(selectionTop, Color.Red);
                UIEngine.DrawSolidColor(selectionBottom, Color.Red);
            }
        }

        void Graphics_DeviceReset(object sender, EventArgs e) {
            for (int i = 0; i < AlnetixUtil.ConfigTypeHelper.NumAtoms; i++) {
                primitiveModels[i].Redraw();
            }
        }

        /// <summary>
        /// Rebuilds the labels and model viewers. Old entries are deleted first, so repeated calls
        /// replace children instead of stacking duplicates.
        /// </summary>
        protected sealed override void RecalculateControl() {
            Inventory playerInventory = GameWorld.Player.Inventory;
            
            

            for (int i = 0; i < AlnetixUtil.ConfigTypeHelper.NumAtoms; i++) {
                if (lblPrimitiveNames[i] != null) {
                    Delete(lblPrimitiveNames[i]);
                }
                if (lblPrimitiveCounts[i] != null) {
                    Delete(lblPrimitiveCounts[i]); 
                }

                Label label;
                // The X offset (cellWidth + cellSpacingX) + (i - 1) * (cellWidth + cellSpacingX)
                // equals i * 47, so type 0 sits at 0 and type 2 at 94. Names sit at y 58 and
                // counts at y 81.
                lblPrimitiveNames[i] = label=this.Add(new Label((cellWidth + cellSpacingX) + (i - 1) * (cellWidth + cellSpacingX), 58f, cellWidth, 28f, ATOM_NAMES[i]));
                label.TextAlignment = ContentAlignment.MiddleCenter;
                label.Font = primitiveLabelFont;
                
                lblPrimitiveCounts[i] = label = this.Add(new Label((cellWidth + cellSpacingX) + (i - 1) * (cellWidth + cellSpacingX), 81f, cellWidth, 28f, playerInventory.GetAtomCount((AlnetixUtil.ConfigType)i).ToString()));
                label.TextAlignment = ContentAlignment.MiddleCenter;
                label.Font = primitiveLabelFont;                
            }

            // Model viewers are placed in the order of the inventory's Atoms list at x = 1 + n *
            // 47, while labels are placed by type number. The list must not hold more entries than
            // NumAtoms or the array index overflows.
            int primitiveCount = 0;
            playerInventory.Atoms.ForEach(delegate(Atom atom) {


                if (primitiveModels[primitiveCount] != null) {
                    Delete(primitiveModels[primitiveCount]);
                    primitiveModels[primitiveCount] = null;
                }

                Add(primitiveModels[primitiveCount] = new SimpleModelViewer(1 + primitiveCount * (cellWidth + cellSpacingX), 0, cellWidth, cellHeight, atom, new Vector3(0, 2f, -4f), false));

                primitiveCount++;
            });

            // Selection frame geometry: two bars 3 pixels wide and as tall as the control, plus
            // top and bottom bars one column (47 pixels) wide and 3 pixels high. Only the X
            // positions depend on the selection and are set in RecalculateSelectionRect.
            selectionWidth = cellWidth+cellSpacingX ;
            selectionLeft.Width = selectionRight.Width = cellSpacingX;
            selectionLeft.Height = selectionRight.Height = (int)Size.Y;
            selectionTop.Width = selectionBottom.Width = (int)selectionWidth;
            
            selectionTop.Height = selectionBottom.Height = cellSpacingY;
            selectionBottom.Y = Bounds.Bottom - selectionBottom.Height;

            selectionTop.Y  = selectionLeft.Y = selectionRight.Y = Bounds.Top;
        }

        /// <summary>
        /// The item argument is ignored. Every count label is rewritten from the inventory, one for
        /// each type ForEachAtom enumerates.
        /// </summary>
        void RefreshPrimitiveCount(InventoryItem item) {
            Inventory playerInventory = GameWorld.Player.Inventory;
            AlnetixUtil.ConfigTypeHelper.ForEachAtom(delegate(AlnetixUtil.ConfigType configType) {
                lblPrimitiveCounts[(int)configType].Text = playerInventory.GetAtomCount(configType).ToString();
            });
        }

        void RecalculateSelectionRect() {
            // With Bounds.X 100 and column 2, the left, top and bottom bars start at 98 + 94 =
            // 192, and the right bar sits one column later at 239.
            selectionTop.X = selectionBottom.X = selectionLeft.X = (Bounds.X - 2) + (int)(selectedAtom * selectionWidth);
            selectionRight.X = selectionLeft.X + (int)(selectionWidth);
        }

        void Player_ProfileReplaced(Profile oldProfile, Profile newProfile) {
            // A replaced profile can change every count, so all labels are refreshed; null is
            // passed because the handler does not use the item.
            RefreshPrimitiveCount(null);
        }
       
        
    }
}

/*
 * Shows the player's special items as a row of cells, with a SimpleModelViewer of each enabled
 * slot's cluster, and turns mouse input over that row into four events. Moving the mouse picks the
 * hovered cell and raises SpecialItemSelected when the index changes. A press pins the selection,
 * the first move while held raises SpecialItemDragStart, a left double click raises
 * SpecialItemCommitted and releasing the right button raises SpecialItemRemoved.
 * RecalculateControl rebuilds the cells and all rectangles, and RecalculateSelectionRect must
 * follow each change to selectedItem so the red frame in Draw matches it.
 */
#region Using Statements

using System;
using AlnetixUtil;
using Alnetix.World;
using Alnetix.World.Clusters;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Alnetix.UI.Controls {
	class SpecialItemsViewer : Container {
		public static readonly Color DISABLED_CELL_BACKGROUND_COLOR = new Color(Color.Black, 120);
		public static readonly Color EQUIPPED_CELL_BACKGROUND_COLOR = new Color(Color.Black, 120);
		public static readonly Color AVAILABLE_CELL_BACKGROUND_COLOR = new Color(Color.Black, 10);
		/// <summary>
		/// Cell layout in pixels relative to the control: each cell is 46 wide with 3 between, so
		/// cells repeat every 49 pixels, starting 28 in and 11 down.
		/// </summary>
		const int CELL_SPACING_X = 3;
		const int CELL_WIDTH = 46;
		const int CELL_HEIGHT = 52;
		const int CELL_LEFT_OFFSET = 28;
		const int CELL_TOP_OFFSET = 11;

		/// <summary>
		/// Both arrays are indexed by special slot; a model entry stays null for a slot the
		/// inventory has not enabled, while its bounds entry is always set, in screen coordinates.
		/// </summary>
		private SimpleModelViewer[] specialItemModels = new SimpleModelViewer[ConfigTypeHelper.NumAtoms];
		private Rectangle[] specialItemBounds = new Rectangle[ConfigTypeHelper.NumAtoms];
		private int selectedItem = -1;
		private float selectionWidth;
		private Rectangle selectionLeft;
		private Rectangle selectionRight;
		private Rectangle selectionTop;
		private Rectangle selectionBottom;
		private Rectangle itemBounds;
		private Point mousePos;

		internal delegate void SpecialItemEventHandler ( ISimpleDrawable item, Rectangle bounds, int index );
		public event SpecialItemEventHandler SpecialItemSelected;
		public event SpecialItemEventHandler SpecialItemDragStart;
		public event SpecialItemEventHandler SpecialItemCommitted;
		public event SpecialItemEventHandler SpecialItemRemoved;

		public SpecialItemsViewer ( float x, float y, float w, float h ) : base ( x, y, w, h ) {
			RecalculateControl ( );
			GameEngine.Graphics.DeviceReset += Graphics_DeviceReset;
			Style = new ControlStyle ( AssetLoader.LoadTexture2D ( GameEngine.ContentManager, @"Textures\UI\Customization\SpecialItems" ) );

			itemNotDiscoveredTexture = AssetLoader.LoadTexture2D ( GameEngine.ContentManager, @"Textures\UI\Customization\QuestionMarkSpecial" );
			equippedTexture = AssetLoader.LoadTexture2D ( GameEngine.ContentManager, @"Textures\UI\Customization\CheckSpecial" );
			linesTexture = AssetLoader.LoadTexture2D ( GameEngine.ContentManager, @"Textures\UI\Customization\SpecialLines" );
		}

		/// <summary>
		/// Cell models are disposed only on an explicit dispose, but the device-reset handler is
		/// detached in both cases so the graphics device's event no longer references this control.
		/// </summary>
		protected sealed override void Dispose ( bool isDisposing ) {
			if ( isDisposing ) {
				foreach ( SimpleModelViewer item in specialItemModels ) {
					if ( item != null )
						item.Dispose ( );
				}
			}
			specialItemModels = null;
			GameEngine.Graphics.DeviceReset -= Graphics_DeviceReset;
			base.Dispose ( isDisposing );
		}

		public sealed override bool MousePositionChanged ( Vector2 currPos, Vector2 posDelta ) {
			// The cursor is stored before the bounds test so DiscreteInputPressed sees the latest
			// position even when it lies outside the row.
			mousePos = new Point ( (int) currPos.X, (int) currPos.Y );
			if ( !itemBounds.Contains ( mousePos ) )
				return false;
			mousePos.X = (int) currPos.X;
			mousePos.Y = (int) currPos.Y;
			if ( !trackingMouseDown ) {
				int prev = selectedItem;
				// The index is the horizontal offset divided by the 49-pixel pitch; for example,
				// 100 pixels into the row gives 100 / 49 = 2, the third cell.
				selectedItem = (int) ( ( currPos.X - itemBounds.X ) / selectionWidth );
				if ( selectedItem > 6 )
					selectedItem = 6;
				RecalculateSelectionRect ( );
				if ( selectedItem != prev )
					OnSpecialItemSelected ( );
			}
			// Only the first move after a press raises the drag event; the flag is cleared again
			// on release or double click.
			if ( trackingMouseDown && !triggeredDragStart ) {
				triggeredDragStart = true;
				OnSpecialItemDragStart ( );
			}
			return base.MousePositionChanged ( currPos, posDelta );
		}

		bool triggeredDragStart, trackingMouseDown;
		InputType mouseButton;
		public sealed override bool DiscreteInputPressed ( InputType type, InputSource source ) {
			if ( source == InputSource.MOUSE ) {
				if ( type == InputType.LEFT_BUTTON || type == InputType.RIGHT_BUTTON ) {
					// A strip 12 pixels wide, starting 5 pixels from the control's left edge and
					// so left of the first cell, switches on easter egg flag 5 once and rebuilds
					// the cells.
					Rectangle easterEggRect = Bounds;
					easterEggRect.X += 5;
					easterEggRect.Width = 12;
					if ( !VelraRix.Configs.StartupConfig.CurrentConfig.GetEasterEggEnabled(5) && easterEggRect.Contains ( mousePos ) ) {
						VelraRix.Configs.StartupConfig.CurrentConfig.SetEasterEggEnabled(5, true);
						RecalculateControl ( );
					}

					// The test uses mousePos from the last move event, since a press carries no
					// position.
					if ( !itemBounds.Contains ( mousePos ) )
						return false;
					mouseButton = type;
					trackingMouseDown = true;
					triggeredDragStart = false;
					int prev = selectedItem;
					selectedItem = (int) ( ( mousePos.X - itemBounds.X ) / selectionWidth );
					if ( selectedItem > 6 )
						selectedItem = 6;
					if ( selectedItem < 0 )
						selectedItem = 0;
					RecalculateSelectionRect ( );
					if ( selectedItem != prev )
						OnSpecialItemSelected ( );
					return true;
				}
			}
			return base.DiscreteInputPressed ( type, source );
		}

		public sealed override bool DiscreteInputReleased ( InputType type, InputSource source ) {
			// Removal fires only when the right button both started and ended the tracked press;
			// any release then ends tracking.
			if ( trackingMouseDown && mouseButton == InputType.RIGHT_BUTTON && type == InputType.RIGHT_BUTTON ) {
				OnSpecialItemRemoved ( );
			}
			trackingMouseDown = false;
			triggeredDragStart = false;
			return base.DiscreteInputReleased ( type, source );
		}

		/// <summary>
		/// A left double click commits the selection and ends tracking; other buttons go to the
		/// base handler, which decides the return value.
		/// </summary>
		public sealed override bool InputPressedTwice ( InputType type, InputSource source ) {
			if ( type == InputType.LEFT_BUTTON )
				OnSpecialItemCommitted ( );
			else
				return base.InputPressedTwice ( type, source );
			trackingMouseDown = false;
			triggeredDragStart = false;
			return true;
		}

		private void OnSpecialItemDragStart ( ) {
			if ( selectedItem == -1 )
				return;
			Inventory playerInventory = GameWorld.Player.Inventory;
			// Only a left-button drag on a slot that is enabled and can still be created raises
			// the event, with bounds shifted by minus Offset.
			if ( mouseButton == InputType.LEFT_BUTTON && playerInventory.IsEnabledSpecial ( selectedItem ) && playerInventory.CanCreateSpecial(selectedItem) ) {
				Rectangle itemBound = specialItemBounds[selectedItem];
				itemBound.Offset ( -(int) Offset.X, -(int) Offset.Y );
				if ( SpecialItemDragStart != null )
					SpecialItemDragStart ( specialItemModels[selectedItem].GameObject, itemBound, selectedItem );
			}
		}

		private void OnSpecialItemSelected ( ) {
			if ( selectedItem == -1 )
				return;
			Rectangle itemBound = specialItemBounds[selectedItem];
			itemBound.Offset ( -(int) Offset.X, -(int) Offset.Y );
			if ( SpecialItemSelected != null )
				SpecialItemSelected ( specialItemModels[selectedItem] == null ? null : specialItemModels[selectedItem].GameObject, itemBound, selectedItem );
		}

		private void OnSpecialItemCommitted ( ) {
			if ( selectedItem == -1 )
				return;
			Inventory playerInventory = GameWorld.Player.Inventory;
			if ( playerInventory.IsEnabledSpecial ( selectedItem ) && playerInventory.CanCreateSpecial(selectedItem) ) {
				Rectangle itemBound = specialItemBounds[selectedItem];
				itemBound.Offset ( -(int) Offset.X, -(int) Offset.Y );
				if ( SpecialItemCommitted != null )
					SpecialItemCommitted ( specialItemModels[selectedItem].GameObject, itemBound, selectedItem );
			}
		}

		private void OnSpecialItemRemoved ( ) {
			if ( selectedItem == -1 )
				return;
			Inventory playerInventory = GameWorld.Player.Inventory;
			var list = GameWorld.Player.PlayerObject.AtomClusterList;
			int numClusters = list.Count;
			for ( int i = 0; i < numClusters; i++ ) {
				var item = list[i];
				// The removed item is the first special cluster on the player whose column equals
				// the selected slot; if none matches, no event is raised.
				if ( item.ClusterConfig.IsSpecial && item.ClusterConfig.Col == selectedItem ) {
					Rectangle itemBound = specialItemBounds[selectedItem];
					itemBound.Offset ( -(int) Offset.X, -(int) Offset.Y );
					if ( SpecialItemRemoved != null )
						SpecialItemRemoved ( item, itemBound, selectedItem );
					break;
				}
			}
		}

		public int SelectedItem {
			get { return selectedItem; }
			// Setting the index moves the frame but raises no SpecialItemSelected event.
			set {
				selectedItem = value;
				RecalculateSelectionRect();
			}
		}

		private Texture2D equippedTexture, itemNotDiscoveredTexture, linesTexture;
		public sealed override void Draw ( ) {
			base.Draw ( );

			UIEngine.DrawTexture ( linesTexture, Bounds, Color.White );

			Inventory playerInventory = GameWorld.Player.Inventory;
			for ( int i = 0; i < ConfigTypeHelper.NumAtoms; i++ ) {
				// Undiscovered slots get the question mark, equipped ones a dark background and
				// check mark, unavailable ones a dark overlay, and other enabled slots no overlay.
				if ( playerInventory.IsEnabledSpecial ( i ) ) {
					if ( playerInventory.GetSpecialItem ( i ).Equipped ) {
						UIEngine.DrawSolidColor(specialItemModels[i].Bounds, EQUIPPED_CELL_BACKGROUND_COLOR);
						UIEngine.DrawTexture(equippedTexture, specialItemBounds[i], Color.White);
					}
					else if ( !playerInventory.CanCreateSpecial(i) || GameWorld.Player.PlayerObject.AtomClusterList.Count == 7 + GameWorld.Player.Inventory.Profiles.Count) {
						UIEngine.DrawSolidColor ( specialItemBounds[i], DISABLED_CELL_BACKGROUND_COLOR );
					}
				}
				else
					UIEngine.DrawTexture ( itemNotDiscoveredTexture, specialItemBounds[i], Color.White );
			}

			if ( selectedItem > -1 ) {
				UIEngine.DrawSolidColor ( selectionLeft, Color.Red );
				UIEngine.DrawSolidColor ( selectionRight, Color.Red );
				UIEngine.DrawSolidColor ( selectionTop, Color.Red );
				UIEngine.DrawSolidColor ( selectionBottom, Color.Red );
			}
		}

		void Graphics_DeviceReset ( object sender, EventArgs e ) {
			foreach ( SimpleModelViewer item in specialItemModels ) {
				if ( item != null )
					item.Redraw ( );
			}
		}

		protected sealed override void RecalculateControl ( ) {
			Inventory playerInventory = GameWorld.Player.Inventory;
			// Every existing viewer is deleted and a new one added only for enabled slots; viewers
			// use control-relative positions, while the bounds add Bounds.X and Bounds.Y.
			for ( int i = 0; i < ConfigTypeHelper.NumAtoms; i++ ) {
				if ( specialItemModels[i] != null ) {
					Delete ( specialItemModels[i] );
					specialItemModels[i] = null;
				}
				if ( playerInventory.IsEnabledSpecial ( i ) ) {
					Add ( specialItemModels[i] = new SimpleModelViewer ( CELL_LEFT_OFFSET + i * ( CELL_WIDTH + CELL_SPACING_X ), CELL_TOP_OFFSET, CELL_WIDTH, CELL_HEIGHT, playerInventory.GetSpecialItem ( i ).ClusterConfig.AtomCluster, new Vector3 ( 0, 0, -2.5f ), false ) );
				}
				specialItemBounds[i] = new Rectangle ( CELL_LEFT_OFFSET + i * ( CELL_WIDTH + CELL_SPACING_X ) + Bounds.X, CELL_TOP_OFFSET + Bounds.Y, CELL_WIDTH, CELL_HEIGHT );
			}
			// The row spans seven cells without trailing spacing: 7 * 49 - 3 = 340 pixels wide.
			itemBounds = new Rectangle ( CELL_LEFT_OFFSET + Bounds.X, CELL_TOP_OFFSET + Bounds.Y, 7 * ( CELL_WIDTH + CELL_SPACING_X ) - CELL_SPACING_X, CELL_HEIGHT );
			selectionWidth = CELL_WIDTH + CELL_SPACING_X;
			// Side bars are 3 wide and one cell tall, top and bottom bars one 49-pixel pitch wide
			// and 3 tall, so together they outline a cell plus its left gap.
			selectionLeft.Width = selectionRight.Width = CELL_SPACING_X;
			selectionLeft.Height = selectionRight.Height = specialItemBounds[0].Height;
			selectionTop.Width = selectionBottom.Width = (int) selectionWidth;
			selectionTop.Height = selectionBottom.Height = CELL_SPACING_X;
			selectionBottom.Y = specialItemBounds[0].Bottom - selectionBottom.Height;
			selectionTop.Y = selectionLeft.Y = selectionRight.Y = specialItemBounds[0].Top;
		}

		private void RecalculateSelectionRect ( ) {
			// For index 2 the left bar starts at cell 0's left + 95, filling the gap before cell 2
			// at +98, and the right bar at +144, cell 2's right edge.
			selectionTop.X = selectionBottom.X = selectionLeft.X = specialItemBounds[0].Left - CELL_SPACING_X + (int) ( selectedItem * selectionWidth );
			selectionRight.X = selectionLeft.X + (int) selectionWidth;
		}
	}
}

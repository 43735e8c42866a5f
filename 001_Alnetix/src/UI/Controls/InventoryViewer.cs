/*
 * Shows the player's inventory as a grid of NumAtoms by NumAtoms cells, where selectedCell.X is
 * the row and .Y the column. RecalculateControl lays out each cell rectangle, rebuilds one
 * SimpleModelViewer child for each enabled entry and sizes the selection frame. Moving the mouse
 * selects the cell under it. A left or right press on a cell that has a model starts tracking; the
 * next move raises a drag start, and a right release raises a removal. A left double press raises
 * a commit. Each event receives the cell rectangle with this control's Offset subtracted, plus its
 * row and column.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Inputs;
using AlnetixUtil;
using Alnetix.World.Inventories;
using Alnetix.World.Clusters;
using Alnetix.World;

namespace Alnetix.UI.Controls
{
	internal class InventoryViewer : Container, IDisposable
	{
		internal delegate void ClusterEventHandler(ISimpleDrawable cluster, Rectangle bounds, int row, int col);

		public event ClusterEventHandler ClusterDragStart;
		public event ClusterEventHandler ClusterSelected;
		public event ClusterEventHandler ClusterCommitted;
		public event ClusterEventHandler ClusterRemoved;

		/// <summary>
		/// One cell step is width plus spacing, 47 px across and 34 px down.
		/// </summary>
		public const int CELL_SPACING_X = 3;
		public const int CELL_SPACING_Y = 3;
		public const int CELL_WIDTH = 44;
		public const int CELL_HEIGHT = 31;
		public static readonly Color DISABLED_CELL_BACKGROUND_COLOR = new Color(Color.Black, 120);
		public static readonly Color EQUIPPED_CELL_BACKGROUND_COLOR = new Color(Color.Black, 120);
		public static readonly Color AVAILABLE_CELL_BACKGROUND_COLOR = new Color(Color.Black, 10);
		private static readonly Color CELL_LINE_COLOR = new Color(Color.White, 77);
		private static readonly Color SELECTION_AVAILABLE = Color.Red;
		private static readonly Color SELECTION_UNAVAILABLE = new Color(Color.Red, 120);

		// The bounds of the items
		private Rectangle[,] inventoryBounds = new Rectangle[ConfigTypeHelper.NumAtoms, ConfigTypeHelper.NumAtoms];
		private Rectangle[] cellLineBounds = new Rectangle[12];

		private SimpleModelViewer[,] inventoryModels = new SimpleModelViewer[ConfigTypeHelper.NumAtoms, ConfigTypeHelper.NumAtoms];
		private Label[,] inventoryImages = new Label[ConfigTypeHelper.NumAtoms, ConfigTypeHelper.NumAtoms];
		private Point mousePos = new Point();
		private bool triggeredDragStart;
		private bool trackingMouseDown;
		private InputType mouseButton;

		private Point selectedCell = new Point();
		private Texture2D equippedTexture;
		private Texture2D itemNotDiscoveredTexture;
		private Texture2D inventoryLinesTexture;

		// Selection indicator
		private Rectangle selectionLeft;
		private Rectangle selectionRight;
		private Rectangle selectionTop;
		private Rectangle selectionBottom;

		public InventoryViewer(float x, float y, float w, float h)
			: base(x, y, w, h)
		{
			// Model viewers are redrawn after every graphics device reset until Dispose
			// unsubscribes.
			GameEngine.Graphics.DeviceReset += new EventHandler(Graphics_DeviceReset);

			itemNotDiscoveredTexture = AssetLoader.LoadTexture2D(
				 GameEngine.ContentManager, "Textures\\UI\\Customization\\QuestionMark");

			inventoryLinesTexture = AssetLoader.LoadTexture2D(
				 GameEngine.ContentManager, "Textures\\UI\\Customization\\InventoryLines");

			equippedTexture = AssetLoader.LoadTexture2D(
				 GameEngine.ContentManager, "Textures\\UI\\Customization\\Check");
		}

		protected sealed override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				foreach (SimpleModelViewer smv in inventoryModels)
				{
					if (smv != null)
						smv.Dispose();
				}
			}

			inventoryBounds = null;
			cellLineBounds = null;
			ClusterDragStart = null;
			ClusterSelected = null;
			ClusterCommitted = null;
			ClusterRemoved = null;
			itemNotDiscoveredTexture = null;
			equippedTexture = null;

			// A freshly built delegate unsubscribes the handler, because delegates compare equal
			// by target and method.
			GameEngine.Graphics.DeviceReset -= new EventHandler(Graphics_DeviceReset);
			base.Dispose(isDisposing);
		}

		/// <summary>
		/// A drag starts only for the left button on a cell that is enabled and creatable.
		/// </summary>
		private void OnClusterDragStart()
		{
			Inventory inventory = GameWorld.Player.Inventory;
			int row = selectedCell.X;
			int col = selectedCell.Y;
			if (mouseButton == InputType.LEFT_BUTTON && inventory.IsEnabled(row, col) && inventory.CanCreate(row, col))
			{
				Rectangle bounds = inventoryBounds[row, col];
				bounds.Offset(-(int)Offset.X, -(int)Offset.Y);
				if (ClusterDragStart != null)
					ClusterDragStart(inventoryModels[row, col].GameObject, bounds, row, col);
			}
		}

		private void OnClusterSelected()
		{
			int row = selectedCell.X;
			int col = selectedCell.Y;
			Rectangle bounds = inventoryBounds[row, col];

			UpdateSelectionIndicator(row, col);

			// Receivers get the rectangle relative to this control's Offset; GetItemBounds returns
			// it unshifted.
			bounds.Offset(-(int)Offset.X, -(int)Offset.Y);
			if (ClusterSelected != null)
				ClusterSelected(inventoryModels[row, col] == null ? null : inventoryModels[row, col].GameObject, bounds, row, col);
		}

		private void OnClusterCommitted()
		{
			Inventory inventory = GameWorld.Player.Inventory;
			int row = selectedCell.X;
			int col = selectedCell.Y;

			if (inventory.IsEnabled(row, col) && inventory.CanCreate(row, col))
			{
				Rectangle bounds = inventoryBounds[row, col];
				bounds.Offset(-(int)Offset.X, -(int)Offset.Y);
				if (ClusterCommitted != null)
					ClusterCommitted(inventoryModels[row, col].GameObject, bounds, row, col);
			}
		}

		private void OnClusterRemoved()
		{
			Inventory inventory = GameWorld.Player.Inventory;
			int row = selectedCell.X;
			int col = selectedCell.Y;

			System.Collections.Generic.List<AtomCluster> acs = GameWorld.Player.PlayerObject.AtomClusterList;
			int numClusters = acs.Count;
			// Removal targets the first non-special cluster whose configured row and column match
			// the cell; if none matches, no event is raised.
			for (int i = 0; i < numClusters; i++)
			{
				AtomCluster ac = acs[i];
				if (ac.ClusterConfig.IsSpecial)
					continue;
				if (ac.ClusterConfig.Row == row && ac.ClusterConfig.Col == col)
				{
					Rectangle bounds = inventoryBounds[row, col];
					bounds.Offset(-(int)Offset.X, -(int)Offset.Y);
					if (ClusterRemoved != null)
						ClusterRemoved(ac, bounds, row, col);
					break;
				}
			}
		}

		public Point SelectedCell
		{
			get { return selectedCell; }
			// A negative row or column leaves the frame in place, and Draw then hides it.
			set { selectedCell = value; UpdateSelectionIndicator(value.X, value.Y); }
		}

		public InventoryItem SelectedItem
		{
			get { return GameWorld.Player.Inventory.Get(selectedCell.X, selectedCell.Y); }
		}

		public Rectangle GetItemBounds(int row, int col)
		{
			return inventoryBounds[row, col];
		}

		public sealed override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
		{
			mousePos.X = (int)currPos.X;
			mousePos.Y = (int)currPos.Y;
			// While a press is tracked, selection is frozen, so dragging does not reselect cells.
			if (!trackingMouseDown)
			{
				if (mousePos.X >= Bounds.Left && mousePos.X <= Bounds.Right && mousePos.Y >= Bounds.Top && mousePos.Y <= Bounds.Bottom)
				{
					for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
					{
						for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
						{
							// Cells are 3 px apart, so at most one contains the point. The break
							// leaves only the inner loop, and a selected event fires on every move
							// inside a cell.
							if (inventoryBounds[i, j].Contains(mousePos))
							{
								selectedCell.X = i;
								selectedCell.Y = j;
								OnClusterSelected();
								break;
							}
						}
					}
				}
			}

			// The first move after a tracked press raises drag start once. Release or double press
			// clears the flag again.
			if (trackingMouseDown && !triggeredDragStart)
			{
				triggeredDragStart = true;
				OnClusterDragStart();
			}

			return base.MousePositionChanged(currPos, posDelta);
		}

		public sealed override bool DiscreteInputPressed(InputType type, InputSource source)
		{
			// Left and right mouse presses are always consumed and never reach children, even
			// outside the grid.
			if (source == InputSource.MOUSE && (type == InputType.LEFT_BUTTON || type == InputType.RIGHT_BUTTON))
			{
				if (mousePos.X >= Bounds.Left && mousePos.X <= Bounds.Right && mousePos.Y >= Bounds.Top && mousePos.Y <= Bounds.Bottom)
				{
					for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
					{
						for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
						{
							if (inventoryBounds[i, j].Contains(mousePos))
							{
								// Cells without a model, which are disabled entries, start no
								// tracking.
								if (inventoryModels[i, j] == null)
									break;

								trackingMouseDown = true;
								triggeredDragStart = false;
								mouseButton = type;
								selectedCell.X = i;
								selectedCell.Y = j;
								OnClusterSelected();
								break;
							}
						}
					}
				}

				return true;
			}

			return base.DiscreteInputPressed(type, source);
		}

		public sealed override bool DiscreteInputReleased(InputType type, InputSource source)
		{
			// Removal needs both the tracked press and this release to be the right button. Any
			// release ends tracking.
			if (trackingMouseDown && mouseButton == InputType.RIGHT_BUTTON && type == InputType.RIGHT_BUTTON)
				OnClusterRemoved();

			trackingMouseDown = false;
			triggeredDragStart = false;
			return base.DiscreteInputReleased(type, source);
		}

		public sealed override bool InputPressedTwice(InputType type, InputSource source)
		{
			if (type == InputType.LEFT_BUTTON)
			{
				OnClusterCommitted();
			}
			else
				return base.InputPressedTwice(type, source);
			trackingMouseDown = false;
			triggeredDragStart = false;
			return true;
		}

		public sealed override void Draw()
		{
			// Draw cell lines
			Rectangle bounds = Bounds;
			// The lines texture is drawn before the base, so model viewers paint over it.
			bounds.Offset(-2, 0);
			UIEngine.DrawTexture(inventoryLinesTexture, bounds, Color.White);

			base.Draw();
			Inventory inventory = GameWorld.Player.Inventory;
			for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
			{
				for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
				{
					// A disabled cell shows the question mark. An enabled cell is overlaid with
					// the equipped tint and check mark, or else with the disabled tint when it
					// cannot be created or the player's cluster count equals 7 plus the profile
					// count.
					if (!inventory.IsEnabled(i, j))
						UIEngine.DrawTexture(itemNotDiscoveredTexture, inventoryBounds[i, j], Color.White);
					else
					{
						if (inventory.Get(i, j).Equipped)
						{
							UIEngine.DrawSolidColor(inventoryBounds[i, j], EQUIPPED_CELL_BACKGROUND_COLOR);
							UIEngine.DrawTexture(equippedTexture, inventoryBounds[i, j], Color.White);
						}
						else if (!inventory.CanCreate(i, j) || (GameWorld.Player.PlayerObject.AtomClusterList.Count == 7 + GameWorld.Player.Inventory.Profiles.Count))
							UIEngine.DrawSolidColor(inventoryBounds[i, j], DISABLED_CELL_BACKGROUND_COLOR);
					}
				}
			}

			// Draw selection indicator
			if (selectedCell.X > -1 && selectedCell.Y > -1)
			{
				// The frame is solid red on a creatable cell and translucent red otherwise.
				Color c = GameWorld.Player.Inventory.CanCreate(selectedCell.X, selectedCell.Y) ? SELECTION_AVAILABLE : SELECTION_UNAVAILABLE;
                UIEngine.DrawSolidColor(selectionLeft, c);
                UIEngine.DrawSolidColor(selectionRight, c);
                UIEngine.DrawSolidColor(selectionTop, c);
                UIEngine.DrawSolidColor(selectionBottom, c);
			}
		}

		private void Graphics_DeviceReset(object sender, EventArgs e)
		{
			for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
				for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
					if (inventoryModels[i, j] != null)
						inventoryModels[i, j].Redraw();
		}

		protected sealed override void RecalculateControl()
		{
			int xPos = Bounds.X - 2;
			int yPos = Bounds.Y;

			for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
			{
				for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
				{
					// This works out to xPos + j*47 and yPos + i*34. With Bounds at (100,50), row
					// 2, column 3 starts at (239,118) with size 44×31.
					inventoryBounds[i, j] = new Rectangle(xPos + (CELL_WIDTH + CELL_SPACING_X) + ((j - 1) * (CELL_WIDTH + CELL_SPACING_X)),
						yPos + (CELL_HEIGHT + CELL_SPACING_Y) + ((i - 1) * (CELL_HEIGHT + CELL_SPACING_Y)), CELL_WIDTH, CELL_HEIGHT);
				}
			}


			int lineWidth = (CELL_WIDTH * 7) + (CELL_SPACING_X * 6);
			for (int i = 0; i < 6; i++)
			{
				cellLineBounds[i] = new Rectangle(xPos, yPos + ((i + 1) * CELL_HEIGHT) + (i * CELL_SPACING_Y), lineWidth, 3);
			}

			int lineHeight = (CELL_HEIGHT * 7) + (CELL_SPACING_Y * 6);
			for (int i = 0; i < 6; i++)
			{
				cellLineBounds[i + 6] = new Rectangle(xPos + ((i + 1) * CELL_WIDTH) + (i * CELL_SPACING_X), yPos, 3, lineHeight);
			}

			Inventory inventory = GameWorld.Player.Inventory;
			for (int i = 0; i < ConfigTypeHelper.NumAtoms; i++)
			{
				for (int j = 0; j < ConfigTypeHelper.NumAtoms; j++)
				{
					// Old viewers are deleted before new ones are added, so the child list keeps
					// one model per enabled cell.
					if (inventoryModels[i, j] != null)
					{
						Delete(inventoryModels[i, j]);
						inventoryModels[i, j] = null;
					}
					if (inventory.Get(i, j).Enabled)
						inventoryModels[i, j] = Add(new SimpleModelViewer((j * 47), (i * 34), CELL_WIDTH, CELL_HEIGHT, inventory.Get(i, j).ClusterConfig.AtomCluster));
				}
			}

			selectionLeft.Width = selectionRight.Width = 3;
			selectionTop.Height = selectionBottom.Height = 3;
			// The side bars are 6 px taller than a cell, so they span the top and bottom bars as
			// well.
			selectionLeft.Height = selectionRight.Height = CELL_HEIGHT + 6;
			selectionTop.Width = selectionBottom.Width = CELL_WIDTH;
			UpdateSelectionIndicator(selectedCell.X, selectedCell.Y);
		}

		private void UpdateSelectionIndicator(int row, int col)
		{
			if (row < 0 || col < 0)
				return;

			Rectangle bounds = inventoryBounds[row, col];

			// For a cell at (239,118), this gives left bar (236,115,3,37), top bar (239,115,44,3),
			// right bar (283,115,3,37) and bottom bar (239,149,44,3). Together they frame the cell
			// just outside its edges.
			selectionTop.X = selectionBottom.X = (selectionLeft.X = bounds.X - 3) + 3;
			selectionRight.X = selectionLeft.X + (CELL_WIDTH + CELL_SPACING_X);
			selectionTop.Y = selectionLeft.Y = selectionRight.Y = bounds.Top - 3;
			selectionBottom.Y = selectionLeft.Bottom - 3;
		}
	}
}

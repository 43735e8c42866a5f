/*
 * Shows the player's controller object and its particles in a model viewer, and lets the mouse
 * pick atom clusters on it. Each Update takes the cluster hit by the previous selector pass,
 * clears its mark and raises ClusterUnselected. It then resets the selector and, unless the middle
 * button is held or ShouldSelect is false, visits the player object again, marks the new hit and
 * raises ClusterSelected. A cluster that stays under the cursor therefore gets an unselect and
 * select pair every frame. A keyboard ACCEPT raises ClusterClicked for the current target, and
 * middle-button drags rotate the camera; the constructor's subscriptions to static input and
 * player events are removed only by Dispose.
 */
using Alnetix.Graphics;
using Alnetix.World;
using Alnetix.World.Clusters;
using Alnetix.World.Controllers;
using Alnetix.World.Configurations;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using Alnetix.World.Particles;
using AlnetixUtil;
using Config;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Controls
{
	internal class PlayerModelViewer : ModelViewer
	{
		#region Fields

		private ClusterSelectedEventHandler ClusterSelectedEvent;
		private ClusterClickedEventHandler ClusterClickedEvent;
		private ClusterUnselectedEventHandler ClusterUnselectedEvent;
		#endregion

		#region Events

		public event ClusterSelectedEventHandler ClusterSelected
		{
			add { ClusterSelectedEvent += value; }
			remove { ClusterSelectedEvent -= value; }
		}

		public event ClusterClickedEventHandler ClusterClicked
		{
			add { ClusterClickedEvent += value; }
			remove { ClusterClickedEvent -= value; }
		}

		public event ClusterUnselectedEventHandler ClusterUnselected
		{
			add { ClusterUnselectedEvent += value; }
			remove { ClusterUnselectedEvent -= value; }
		}

		#endregion

		#region Constructors and Destructors

		public PlayerModelViewer(float x, float y, float w, float h)
			: base(x, y, w, h, true)
		{
			// The camera backs off further on wider viewports: at 800 wide the z offset is -30 -
			// 11 = -41, and at 1600 it is -52.
			Camera.Offset = new Vector3(0, 0, -30 - 11 * UIEngine.ViewportWidthF / 800);
			Camera.FocusObject = GameWorld.Player.PlayerObject;
			ShouldSelect = true;
			glowTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Customization\glow");
			InputController.MousePositionChanged += InputController_MousePositionChanged;
			GameWorld.Player.ClusterAdded += Player_OnClusterUpdated;
			GameWorld.Player.ClusterRemoved += Player_OnClusterUpdated;
			GameWorld.Player.ProfileReplaced += Player_OnCoreReplaced;
			// Creates particlesEngine and mouseSelector, which Update, DrawHelper and the player
			// event handlers use without null checks.
			RecalculateControl();
		}

		#endregion


		#region Public Properties

		public bool ShouldSelect { get; set; }

		#endregion


		#region Properties

		private AtomCluster SelectedCluster
		{
			get { return selectedCluster; }

			set
			{
				// The colour is recomputed only for a new non-null cluster. It comes from the
				// primitive index with the largest count. Ties keep the first index, and if all
				// counts are zero it stays Special. The Atoms order must match ConfigType.
				if (selectedCluster != value && value != null)
				{
					ConfigType mainType = ConfigType.Special;
					int mainQ = 0;
					int count = 0;
					foreach (int q in value.ClusterConfig.RequiredPrimitives.Atoms)
					{
						if (q > mainQ)
						{
							mainQ = q;
							mainType = (ConfigType) count;
						}
						++count;
					}
					clusterColor = ColorMap.GetModelColor(mainType);
				}
				selectedCluster = value;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Drops event subscribers and unhooks from InputController and GameWorld.Player; without
		/// this their references would keep this viewer alive and keep calling
		/// RefreshParticlesEngine on a null particlesEngine.
		/// </summary>
		protected sealed override void Dispose(bool isDisposing)
		{
			ClusterSelectedEvent = null;
			ClusterClickedEvent = null;
			ClusterUnselectedEvent = null;
			mouseSelector = null;
			particlesEngine.Clear();
			particlesEngine = null;
			InputController.MousePositionChanged -= InputController_MousePositionChanged;
			GameWorld.Player.ClusterAdded -= Player_OnClusterUpdated;
			GameWorld.Player.ClusterRemoved -= Player_OnClusterUpdated;
			GameWorld.Player.ProfileReplaced -= Player_OnCoreReplaced;
			GameWorld.Player.PlayerObject.ParticlesManager.ControllerCore.RefreshVisibleCores();
			base.Dispose(isDisposing);
		}

		public sealed override void Update(GameTime gameTime)
		{
			// Particles advance only on frames the base class marks for redraw.
			if (NeedRedraw)
			{
				particlesEngine.Update();
			}

			// Reads the target found by the previous frame's visit before the Reset below, so that
			// cluster can be unmarked. If the branch below is skipped, SelectedCluster keeps this
			// value and DrawHelper still draws its glow.
			SelectedCluster = mouseSelector.Target as AtomCluster;
			if (SelectedCluster != null)
			{
				SelectedCluster.SetMouseSelected(false);
				OnClusterUnselected(SelectedCluster);
			}
			mouseSelector.Reset();
			// The middle button drives camera rotation in InputController_MousePositionChanged, so
			// picking pauses while it is held.
			if (!InputController.GetMouseButtonState(MouseButton.MIDDLE_BUTTON) && ShouldSelect)
			{
				GameWorld.Player.PlayerObject.MouseSelectorVisit(mouseSelector);
				SelectedCluster = mouseSelector.Target as AtomCluster;
				if (SelectedCluster != null)
				{
					SelectedCluster.SetMouseSelected(true);
					OnClusterSelected(SelectedCluster);
				}
			}

			base.Update(gameTime);
		}

		protected sealed override void DrawHelper()
		{
			RenderState renderState = GameEngine.Graphics.RenderState;
			renderState.DepthBufferWriteEnable = true;
			renderState.AlphaDestinationBlend = Blend.DestinationAlpha;

			ControllerObject controller = GameWorld.Player.PlayerObject;
			controller.DrawSimple();
			// Particles are drawn after the model, with their rotation taken from the controller's
			// global pose.
			EffectsFactory.ParticleEffect.SetRotations(0, controller.GlobalPose);
			particlesEngine.Draw();

			if (SelectedCluster != null)
			{
				UIEngine.Begin();
				Viewport vp = GameEngine.Graphics.Viewport;
				// Projects the cluster's world position to pixel coordinates, folding the
				// control's Translation into the projection.
				Vector3 projected = vp.Project(SelectedCluster.Position, Camera.ProjectionTransform * Translation, Camera.ViewTransform, Matrix.Identity);
				int textureWidth = glowTexture.Width;
				int textureHeight = glowTexture.Height;
				// Centres the glow on the projected point and tints it with the colour chosen in
				// the SelectedCluster setter: a 64 by 64 texture at (300, 200) lands in the
				// rectangle (268, 168, 64, 64).
				UIEngine.DrawTexture(glowTexture, new Rectangle((int) (projected.X - textureWidth / 2), (int) (projected.Y - textureHeight / 2), textureWidth, textureHeight), clusterColor);
				UIEngine.End();
			}
		}

		protected sealed override void RecalculateControl()
		{
			PresentationParameters p = GameEngine.Graphics.PresentationParameters;

			// The scene is rendered at full back-buffer size, and only a Bounds-sized window from
			// its centre is shown: with a 1280 by 720 back buffer and 400 by 300 bounds,
			// SourceRectangle is (440, 210, 400, 300).
			DrawRectangle = new Rectangle(0, 0, p.BackBufferWidth, p.BackBufferHeight);
			SourceRectangle = new Rectangle(DrawRectangle.Width / 2 - Bounds.Width / 2, DrawRectangle.Height / 2 - Bounds.Height / 2, Bounds.Width, Bounds.Height);

			// The aspect ratio comes from the back buffer, not Bounds, because the projection
			// covers the whole render target.
			Camera.ProjectionTransform = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float) p.BackBufferWidth / p.BackBufferHeight, 0.5f, 1000f);
			// The old engine is cleared before it is replaced, and the new one must exist before
			// RefreshParticlesEngine fills it.
			if (particlesEngine != null)
			{
				particlesEngine.Clear();
			}
			particlesEngine = new ParticlesEngine();
			RefreshParticlesEngine();

			base.RecalculateControl();

			// Places the selector's viewport so screen coordinates map onto the full render: with
			// Bounds at x 100 and SourceRectangle at x 440 its X is -340, putting render pixel 440
			// at screen x 100.
			Viewport mouseSelectorViewport = new Viewport
			{
				X = Bounds.X - SourceRectangle.X,
				Y = Bounds.Y - SourceRectangle.Y,
				Width = DrawRectangle.Width,
				Height = DrawRectangle.Height,
				MinDepth = 0,
				MaxDepth = 1,
			};
			mouseSelector = new MouseSelector(mouseSelectorViewport, Camera)
			{
				TargetSelectionDuration = 10,
			};
		}

		public sealed override bool DiscreteInputPressed(InputType type, InputSource source)
		{
			if (source == InputSource.KEYBOARD)
			{
				// ACCEPT is consumed even when no cluster is targeted.
				if (type == InputType.ACCEPT)
				{
					if (mouseSelector.Target is AtomCluster)
					{
						OnClusterClicked(mouseSelector.Target as AtomCluster);
					}
					mouseSelector.Reset();
					return true;
				}
			}
			return base.DiscreteInputPressed(type, source);
		}

		/// <summary>
		/// Dragging with the middle button held rotates the view: 200 pixels of rightward movement
		/// lower Yaw by 1, and vertical movement changes Pitch the same way.
		/// </summary>
		private void InputController_MousePositionChanged(Vector2 currPos, Vector2 posDelta)
		{
			if (InputController.GetMouseButtonState(MouseButton.MIDDLE_BUTTON))
			{
				Yaw -= posDelta.X / 200f;
				Pitch -= posDelta.Y / 200f;
			}
		}

		/// <summary>
		/// Each of these raisers does nothing when no handler is attached.
		/// </summary>
		private void OnClusterSelected(AtomCluster cluster)
		{
			if (ClusterSelectedEvent != null)
				ClusterSelectedEvent(cluster);
		}

		private void OnClusterClicked(AtomCluster cluster)
		{
			if (ClusterClickedEvent != null)
				ClusterClickedEvent(cluster);
		}

		private void OnClusterUnselected(AtomCluster cluster)
		{
			if (ClusterUnselectedEvent != null)
				ClusterUnselectedEvent(cluster);
		}

		private void Player_OnCoreReplaced(Profile oldProfile, Profile newProfile)
		{
			RefreshParticlesEngine();
		}

		private void Player_OnClusterUpdated(ClusterConfiguration config)
		{
			RefreshParticlesEngine();
		}

		/// <summary>
		/// Rebuilds the engine's contents from the player's particle manager: cores, then bonds,
		/// then the shiny core particle as a Charge1 particle. It runs after each new engine is
		/// created and whenever the player gains or loses a cluster or has its profile replaced.
		/// </summary>
		private void RefreshParticlesEngine()
		{
			var particlesManager = GameWorld.Player.PlayerObject.ParticlesManager;
			particlesEngine.Clear();
			particlesManager.CoreParticles.ForEach(particle => particlesEngine.Add(particle));
			particlesManager.BondParticles.ForEach(particle => particlesEngine.Add(particle));
			particlesEngine.Add(ParticleType.Charge1, particlesManager.ShinyCoreParticle);
		}
		#endregion
		#region Nested Types

		internal delegate void ClusterClickedEventHandler(AtomCluster cluster);

		internal delegate void ClusterSelectedEventHandler(AtomCluster cluster);

		internal delegate void ClusterUnselectedEventHandler(AtomCluster cluster);

		#endregion

		#region NON CSharp Containt

		/// <summary>
		/// mouseSelector and particlesEngine are replaced by RecalculateControl and set to null by
		/// Dispose; clusterColor changes only through the SelectedCluster setter.
		/// </summary>
		private MouseSelector mouseSelector;
		private ParticlesEngine particlesEngine;
		private AtomCluster selectedCluster;
		private Color clusterColor;
		private Texture2D glowTexture;
		#endregion
	}
}

/*
 * Wraps the player's ControllerObject and turns input callbacks into movement, firing, targeting,
 * dimension shifts and a timed boost. It also reacts to the object's pick-up, damage and kill
 * events by updating the inventory, the kill records and startup easter-egg flags. Update is
 * called repeatedly: it runs the end-game camera scene once that has started, counts down the
 * boost timers, plays out the death delay before the game-over screen, and steers the camera and
 * angular damping. The inventory is created by InitializeInventory rather than the constructor,
 * and ActiveProfile reads and writes through it, so the item, kill and profile paths depend on
 * that call. Cluster and profile changes raise events for listeners.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World.Configurations;
using Alnetix.World.Inventories;
using Alnetix.UI;
using Inputs;
using Alnetix.World.GameObjects;
using Alnetix.Graphics;
using Alnetix.Sound;
using VelraRix.Configs;
using Alnetix.World.Clusters;
using Alnetix.World.Controllers;
using AlnetixUtil;
using Alnetix.UI.Screens;

namespace Alnetix.World.Controllers
{
	class Player : IDisposable
	{
		private ControllerObject mPlayerObject;
		private Inventory mInventory;
		
		private Vector2 mMouseDelta;

		public event ProfileReplacedEventHandler ProfileReplaced;
		public event ClusterUpdatedEventHandler ClusterAdded;
		public event ClusterUpdatedEventHandler ClusterRemoved;
		public event ClusterUpdatedEventHandler ClusterObtained;
		public event ProfileUpdatedEventHandler ProfileObtained;

		public event PlayerEventHandler OnDying;
		public event PlayerEventHandler OnDied;
		/// <summary>
		/// Checked by Update only while mIsDead is set; when TickComplete reports true, OnDied
		/// fires and the game-over screen is added.
		/// </summary>
		private Cycle mDeathAnimationFrame = new Cycle(60);
		private bool mIsDead;
		private AtomCollection mKilledRecords = new AtomCollection();
		/// <summary>
		/// One flag per atom config type, indexed by casting ConfigType to int.
		/// </summary>
		private bool[] mBossKilledRecords = new bool[ConfigTypeHelper.NumAtoms];

		public event PlayerEventMessageHandle OnMessageReceived;

		/// <summary>
		/// Counted down once per Update; while this is nonzero, most input handlers return early.
		/// </summary>
		private int mBoostTimer;
		/// <summary>
		/// Set to 120 against the boost's 60, so after a boost ends another 60 Update calls must
		/// pass before the next one.
		/// </summary>
		private int mBoostTimeCoolDown;

		private EndGameSceneController mEndGameScene;

		#region Constructor

		public Player(ControllerObject playerObject)
		{
			this.mPlayerObject = playerObject;
			this.mPlayerObject.ItemPickedUp += new ItemPickedUpEventHandler(mPlayerObject_ItemPickedUp);
			this.mPlayerObject.Damaged += new ControllerObjectDamagedEventHandler(mPlayerObject_Damaged);
			this.mPlayerObject.Killed += new ControllerObjectKilledEventHandler(mPlayerObject_Killed);
		}

		#endregion

		#region Event Operations

		/// <summary>
		/// Relies on InitializeInventory having created mInventory.
		/// </summary>
		void mPlayerObject_ItemPickedUp(Alnetix.World.GameObjects.Atom atom)
		{
			mInventory.PickUp(atom.ConfigType);
		}

		/// <summary>
		/// When the player is hit, the camera shakes; any other damaged object becomes the player's
		/// target.
		/// </summary>
		void mPlayerObject_Damaged(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection)
		{
			if (damageReceiver == mPlayerObject)
			{
				GameWorld.Camera.ShakeCamera();
			}
			else
			{
				this.mPlayerObject.Target = damageReceiver;
			}
		}

		void mPlayerObject_Killed(ControllerObject killer, ControllerObject killedObject)
		{
			// A dead player skips all kill bookkeeping below.
			if (killedObject.IsPlayer)
			{
				Die();
				return;
			}
			this.mKilledRecords.Add(killedObject.ConfigType);

			if (killedObject.IsBoss)
			{
				this.mBossKilledRecords[(int)killedObject.ConfigType] = true;
				// A boss kill grants a new Profile built around a core of the boss's config type
				// and is added to the inventory's profiles.
				Profile profile = new Profile(new ControllerCore(this.PlayerObject, killedObject.ConfigType, 2.0f));
				this.Inventory.Profiles.Add(profile);
				this.ProfileObtained.InvokeNullablely(profile);

				this.UpdateNumEngines();
			}

			ClusterConfiguration droppedConfig = killedObject.ConfigToDrop;
            // The dropped config's row/col slot is unlocked only if it is still disabled, so
            // ClusterObtained fires once per slot.
            if (droppedConfig != null && !this.mInventory.IsEnabled(droppedConfig.Row, droppedConfig.Col))
            {
                this.mInventory.SetEnabled(droppedConfig.Row, droppedConfig.Col, true);
                this.ClusterObtained.InvokeNullablely(droppedConfig);
            }
		}

		/// <summary>
		/// Counts the set boss flags and turns on easter-egg flag 3 once every config type's boss
		/// is marked; for example, with NumAtoms 5 and four flags set, nothing changes.
		/// </summary>
		public void UpdateNumEngines()
		{
			int count = 0;
			foreach (bool isKilled in this.mBossKilledRecords)
			{
				count += isKilled ? 1 : 0;
			}

			if (!StartupConfig.CurrentConfig.GetEasterEggEnabled(3) && count == ConfigTypeHelper.NumAtoms)
			{
				StartupConfig.CurrentConfig.SetEasterEggEnabled(3, true);
			}
		}

		#endregion

		#region Properties
		public ControllerObject PlayerObject { get { return this.mPlayerObject; } }
		public Inventory Inventory { get { return this.mInventory; } }
		public Profile ActiveProfile
		{
			get { return this.mInventory.ActiveProfile; }
			private set { this.mInventory.ActiveProfile = value; }
		}
		public bool IsFreeFlight { get; set; }
		//return the killedRecords
		public AtomCollection KilledRecords { get { return this.mKilledRecords; } }
		public bool[] BossKilledRecords { get { return this.mBossKilledRecords; } }

		#region EndGame
		/// <summary>
		/// True once an end-game scene exists. The setter ignores its value, starts a new scene
		/// from the current camera orientation and switches the skybox to its white-out technique.
		/// </summary>
		public bool IsEndGame
		{
			get { return mEndGameScene != null; }
			set
			{
				mEndGameScene = new EndGameSceneController();
				Alnetix.Graphics.EffectsFactory.SkyboxEffect.UseWhiteOutSkyboxTechnique();
				
			}
		}

		// controls the end game scene, included the camera and effects on screen
		private class EndGameSceneController
		{
			private Vector3 mRotation;
			private Quaternion mCameraOrigRotation;
			private Camera mCamera;

			public EndGameSceneController()
			{
				mCamera = GameWorld.Camera;
				mCameraOrigRotation = mCamera.Orientation;
			}

			/// <summary>
			/// Adds 0.01 to yaw, pitch and roll on each call and applies the sum on top of the
			/// orientation captured at construction, so the camera tumbles steadily.
			/// ShiftTargetDown and Offset ease 1% per call toward 0 and (0,0,0.5); LightIncrease
			/// grows by 0.003 per call, capped at 1, so from 0 it reaches the cap after about 334
			/// calls.
			/// </summary>
			public void Update()
			{
				mRotation += new Vector3(0.01f, 0.01f, 0.01f);

				mCamera.Orientation = mCameraOrigRotation *
					Quaternion.CreateFromYawPitchRoll(mRotation.X, mRotation.Y, mRotation.Z);
				mCamera.ShiftTargetDown = MathHelper.Lerp(mCamera.ShiftTargetDown, 0.0f, 0.01f);
				mCamera.Offset = Vector3.Lerp(mCamera.Offset, new Vector3(0, 0, 0.5f), 0.01f);
				EffectsFactory.SkyboxEffect.LightIncrease =
					Math.Min(EffectsFactory.SkyboxEffect.LightIncrease + 0.003f, 1.0f);
			}
		}
		#endregion

		#endregion

		#region Inputs

		/// <summary>
		/// Handles held inputs and is ignored during the end game or an active boost.
		/// </summary>
		public void ContinuousInputPressed(InputType type, InputSource source)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimer != 0)
			{
				return;
			}

			switch (type)
			{
				case InputType.RIGHT_BUTTON:
					this.mPlayerObject.Fire(GameWorld.MouseSelector.TargetDirection);

					// Easter-egg flag 6 turns on when exactly six attached clusters have special
					// configs at the moment of firing.
					if (!StartupConfig.CurrentConfig.GetEasterEggEnabled(6))
					{
						int count = 0;
						foreach (AtomCluster atomCluster in this.mPlayerObject.AtomClusterList)
						{
							if (atomCluster.ClusterConfig.IsSpecial)
							{
								count++;
							}
						}
						if (count == 6)
						{
							StartupConfig.CurrentConfig.SetEasterEggEnabled(6, true);
						}
					}
					break;

				case InputType.STRAFE_LEFT:
					this.mPlayerObject.MoveLeft();
					break;

				case InputType.STRAFE_RIGHT:
					this.mPlayerObject.MoveRight();
					break;

				case InputType.MOVE_FORWARD:
					this.mPlayerObject.MoveForward();
					break;

				case InputType.MOVE_BACKWARD:
					this.mPlayerObject.MoveBackward();
					break;
			}
		}

		public void DiscreteInputPressed(InputType type, InputSource source)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimer != 0)
			{
				return;
			}

			switch (type)
			{
				case InputType.LEFT_BUTTON:
					// Stores the mouse offset from the screen centre that Update turns into torque
					// in free flight.
					this.mMouseDelta = InputController.MouseDeltaFromCenter;
					if (GameWorld.MouseSelector.Target != null)
					{
						this.PlayerObject.Target = GameWorld.MouseSelector.Target as ControllerObject;
					}
					break;

				case InputType.STOP:
					this.mPlayerObject.Stop();
					break;

				case InputType.SHIFT_DIMENSION:
					GameWorld.Dimension.ShiftDimension();
					break;

				case InputType.NEAREST_TARGET:
					// Prefers the hovered target and falls back to the nearest one.
					this.PlayerObject.Target = GameWorld.MouseSelector.Target != null ?
												GameWorld.MouseSelector.Target as ControllerObject :
												this.PlayerObject.NearestTarget();
					break;

				case InputType.NEXT_TARGET:
					this.PlayerObject.Target = GameWorld.AIManager.NextTarget;
					break;
			}
		}

		/// <summary>
		/// A double press starts a boost only when the cooldown is zero and the object is in its
		/// Boost state; the cooldown outlasts the boost, so a boost cannot restart while one is
		/// running.
		/// </summary>
		public void InputPressedTwice(InputType type, InputSource source)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimeCoolDown != 0)
			{
				return;
			}

			if (!this.mPlayerObject.GetState(ControllerObjectState.Boost))
			{
				return;
			}

			bool canBoost = false;

			switch (type)
			{
				case InputType.MOVE_FORWARD:
					canBoost = true;
					// Sets the velocity directly to fifty times Speed along the facing direction,
					// or against it for backward.
					this.mPlayerObject.MainActor.LinearVelocity = this.mPlayerObject.ForwardDirection * this.mPlayerObject.Speed * 50;
					break;

				case InputType.MOVE_BACKWARD:
					canBoost = true;
					this.mPlayerObject.MainActor.LinearVelocity = -this.mPlayerObject.ForwardDirection * this.mPlayerObject.Speed * 50;
					break;
			}

			if (canBoost)
			{
				SoundEngine.Play(GameSoundEffect.Boost, this.mPlayerObject.Position, this.mPlayerObject.LinearVelocity);

				GameWorld.UseMotionBlur = true;

				// stablize the player to prevent nixing
				mBoostTimer = 60;
				// Thrust is zeroed and linear damping dropped to 0 so the velocity carries for the
				// 60 boost ticks; Update restores damping to 5.0 when mBoostTimer reaches zero.
				this.mPlayerObject.ForwardThrust = 0;
				this.mPlayerObject.SideThrust = 0;

				// boost effects
				this.mPlayerObject.MainActor.LinearDamping = 0.0f;

				mBoostTimeCoolDown = 120;
			}
		}

		public void DiscreteInputReleased(InputType type, InputSource source)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimer != 0)
			{
				return;
			}

			switch (type)
			{
				// Releasing either strafe key stops all lateral motion.
				case InputType.STRAFE_LEFT:
					this.mPlayerObject.StopLateral();
					break;

				case InputType.STRAFE_RIGHT:
					this.mPlayerObject.StopLateral();
					break;
			}
		}

		public void MousePositionChanged(Vector2 currPos, Vector2 posDelta)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimer != 0)
			{
				return;
			}

			// Outside free flight, mMouseDelta is refreshed only by LEFT_BUTTON.
			if (IsFreeFlight)
			{
				this.mMouseDelta = InputController.MouseDeltaFromCenter;
			}
		}

		public void MouseScrollValueChanged(int currValue, int scrollDelta)
		{
			if (IsEndGame)
			{
				return;
			}

			if (mBoostTimer != 0)
			{
				return;
			}

			// Only the sign of the scroll is used, giving steps of 0.1 clamped to [0.1, 2.0]; for
			// example, 1.0 with a positive delta becomes 0.9.
			GameWorld.Camera.ZoomScale = MathHelper.Clamp(GameWorld.Camera.ZoomScale - Math.Sign(scrollDelta) * 0.1f, 0.1f, 2.0f);
		}

		#endregion

		#region Core Operations

		/// <summary>
		/// The object must accept the config first; if it refuses, the profile is left unchanged
		/// and false is returned.
		/// </summary>
		public bool AddConfig(ClusterConfiguration config)
		{
			if (!this.PlayerObject.AddConfig(config))
			{
				return false;
			}

			this.ActiveProfile.AddConfig(config);
			this.PlayerObject.ParticlesManager.UpdateBond();

			this.ClusterAdded.InvokeNullablely(config);

			return true;
		}

		/// <summary>
		/// The effect, profile entry and ClusterRemoved event are handled before the cluster is
		/// detached from the object, and bonds are refreshed last.
		/// </summary>
		public void RemoveClusterConfig(AtomCluster atomCluster)
		{
			this.PlayerObject.RemoveEffect(atomCluster.Effect);
			this.ActiveProfile.RemoveCluster(atomCluster.ClusterConfig);
			this.ClusterRemoved.InvokeNullablely(atomCluster.ClusterConfig);

			this.PlayerObject.RemoveCluster(atomCluster);

			GameWorld.Player.PlayerObject.ParticlesManager.UpdateBond();
		}

		public Profile SwitchCoreProfile(Profile profile)
		{
			// The health fraction is taken before the new profile loads, so it survives a change
			// in MaxHealth: 50 of 100 becomes 100 of 200.
			float healthPercent = this.PlayerObject.Health / this.PlayerObject.MaxHealth;
			Profile origProfile = this.ActiveProfile;
			profile.LoadProfile(this.PlayerObject);
			this.ActiveProfile = profile;
			this.PlayerObject.Health = this.PlayerObject.MaxHealth * healthPercent;
			this.PlayerObject.ParticlesManager.UpdateBond();

			this.ProfileReplaced.InvokeNullablely(origProfile, profile);

			// Returns the profile that was active before the switch.
			return origProfile;
		}

		public void DisplayMessage(String message)
		{
			this.OnMessageReceived.InvokeNullablely(message);
		}

		#endregion

		/// <summary>
		/// Must run before pick-ups, kills or profile operations use the inventory.
		/// </summary>
		public void InitializeInventory()
        {
			this.mInventory = new Inventory();
            EffectsManager.Initialize();
        }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The inventory is disposed only when isDisposing is true; the effects manager is
		/// uninitialized and the references are cleared either way.
		/// </summary>
		protected void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				this.mInventory.Dispose();
			}
			EffectsManager.Uninitialize();
			this.mInventory = null;
			this.mPlayerObject = null;
			this.mEndGameScene = null;
		}

		/// <summary>
		/// Only flags the death; Update runs the delay and raises OnDied.
		/// </summary>
		private void Die()
		{
			this.mIsDead = true;
			this.OnDying.InvokeNullablely();
		}

		public void Update()
		{
			// During the end game, the scene update replaces all other per-call work.
			if (this.IsEndGame)
			{
				mEndGameScene.Update();
				return;
			}

			if (this.mPlayerObject.DistanceFromCenter < 20.0f &&
				!StartupConfig.CurrentConfig.GetEasterEggEnabled(0))
			{
				StartupConfig.CurrentConfig.SetEasterEggEnabled(0, true);
			}

			// A target farther than 1000 units away is dropped.
			if (this.PlayerObject.Target != null &&
				this.PlayerObject.Target.DistanceTo(this.PlayerObject) > 1000.0f)
			{
				this.PlayerObject.Target = null;
			}

			if (mBoostTimer > 0)
			{
				if ((--mBoostTimer) == 0)
				{
					// stop boost effect
					this.mPlayerObject.MainActor.LinearDamping = 5.0f;
					GameWorld.UseMotionBlur = false;
				}
			}
			if (mBoostTimeCoolDown > 0)
			{
				mBoostTimeCoolDown--;
			}
			// While dying, the method returns before camera and steering updates, so the player
			// stops being steered.
			if (this.mIsDead)
			{
				// death animation
				if (this.mDeathAnimationFrame.TickComplete())
				{
					// you are dead
					this.OnDied.InvokeNullablely();
					UIEngine.AddScreen(new GameOverScreen());
					this.mIsDead = false;
				}
				return;
			}

			// The camera closes 20% of its remaining rotation toward the player on each call.
			GameWorld.Camera.Orientation = Quaternion.Lerp(GameWorld.Camera.Orientation, this.PlayerObject.Orientation, 0.2f);

			if (this.IsFreeFlight)
			{
				// The stored mouse offset divided by 500 becomes an impulse torque: an offset of
				// (100, 50) gives (0.1, -0.2, 0).
				this.mPlayerObject.AddLocalTorque(new Vector3(this.mMouseDelta.Y / 500, -this.mMouseDelta.X / 500, 0), StillDesign.PhysX.ForceMode.Impulse);
				this.mPlayerObject.MainActor.AngularDamping = this.mPlayerObject.AngularDamping;
			}
			else
			{
				// Outside free flight, angular damping gains Agility/5 on top of the base value.
				this.mPlayerObject.MainActor.AngularDamping = this.mPlayerObject.AngularDamping + this.mPlayerObject.Agility / 5;
			}
		}
	}
}

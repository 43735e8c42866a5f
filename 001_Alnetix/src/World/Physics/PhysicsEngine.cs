/*
 * Runs the game's rigid-body simulation on PhysX and owns the lists of controllers, bullets and
 * free atoms that live in it. Two scenes exist: a world scene with collision groups and contact
 * reports, and an idle scene with collisions disabled; `scene` points at whichever one is current,
 * and actor creation, pair flags and stepping all go through it. Contact callbacks (the
 * On…Collision methods) only flag objects through NeedRemoval or Crashed, and the next Update or
 * EndShiftDimension pass disposes flagged objects and drops them from the lists. Draw renders
 * controllers and atoms after the model effect is set up.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Alnetix.World.GameObjects;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.Particles;
using Alnetix.Graphics;

using StillDesign.PhysX;
using ActorFlag = StillDesign.PhysX.ActorFlag;

namespace Alnetix.World.Physics
{
	internal class PhysicsEngine : IDisposable, IShiftDimensionListener
	{
		/// <summary>
		/// Fixed simulation step in seconds, passed to every Simulate call regardless of real frame
		/// time.
		/// </summary>
		private const float UPDATE_TIME = 1.0f / 60.0f;

		/// <summary>
		/// Number of groups defined below; each group value must stay below this.
		/// </summary>
		public const short NUM_COLLISION_GROUP = 6;
		public const short PLAYER_GROUP = 0;
		public const short PARTICLE_GROUP = 1;
		public const short ATOM_GROUP = 2;
		public const short FREE_GROUP = 3;
		public const short BULLET_GROUP = 4;
		public const short LIMIT_GROUP = 5;

		private StillDesign.PhysX.Core core = null;
		private Scene scene = null;
		/// <summary>
		/// Both scenes are created once in the constructor and disposed together; `scene` only
		/// aliases one of them.
		/// </summary>
		private Scene worldScene = null;
		private Scene idleScene = null;

		private List<ControllerObject> mControllers = new List<ControllerObject>();
		private List<Bullet> mBullets = new List<Bullet>();
		private HashSet<Atom> mFreeAtoms = new HashSet<Atom>();

		public PhysicsEngine()
		{
			CoreDescription coreDesc = new CoreDescription();
			core = new StillDesign.PhysX.Core(coreDesc, new UserOutput());
			coreDesc.Dispose();

			// Continuous collision detection is switched on for the whole core, so it applies to
			// both scenes.
			core.SetParameter(PhysicsParameter.ContinuousCollisionDetection, true);

			// scene
			SceneDescription sceneDesc = new SceneDescription();
			sceneDesc.SimulationType = SimulationType.Software;
			sceneDesc.Gravity = new Vector3(0.0f, 0.0f, 0.0f);
			sceneDesc.GroundPlaneEnabled = false;
			sceneDesc.UserContactReport = new ContactReport();
			// The world scene simulates on a separate thread with one background and one internal
			// thread per processor.
			sceneDesc.Flags |= SceneFlag.SimulateSeparateThread | SceneFlag.EnableMultithread;
			sceneDesc.BackgroundThreadCount = Environment.ProcessorCount;
			sceneDesc.InternalThreadCount = Environment.ProcessorCount;
			sceneDesc.DynamicStructure = PruningStructure.DynamicAABBTree;
			sceneDesc.StaticStructure = PruningStructure.StaticAABBTree;
			scene = worldScene = core.CreateScene(sceneDesc);
			sceneDesc.Dispose();

			// idle scene
			sceneDesc = new SceneDescription();
			sceneDesc.SimulationType = SimulationType.Software;
			sceneDesc.Gravity = new Vector3(0.0f, 0.0f, 0.0f);
			sceneDesc.GroundPlaneEnabled = false;
			// The idle scene keeps actors without any contact, so it needs no group table or
			// contact report.
			sceneDesc.Flags |= SceneFlag.DisableCollisions;
			sceneDesc.BackgroundThreadCount = 1;
			sceneDesc.InternalThreadCount = 1;
			sceneDesc.DynamicStructure = PruningStructure.DynamicAABBTree;
			sceneDesc.StaticStructure = PruningStructure.StaticAABBTree;
			idleScene = core.CreateScene(sceneDesc);
			sceneDesc.Dispose();

			// collision groups
			scene.SetGroupCollisionFlag(PLAYER_GROUP, PARTICLE_GROUP, false);
			scene.SetGroupCollisionFlag(PLAYER_GROUP, ATOM_GROUP, false);
			scene.SetGroupCollisionFlag(PLAYER_GROUP, BULLET_GROUP, true);
			scene.SetGroupCollisionFlag(PLAYER_GROUP, LIMIT_GROUP, true);
			scene.SetGroupCollisionFlag(PLAYER_GROUP, FREE_GROUP, true);

			scene.SetGroupCollisionFlag(PARTICLE_GROUP, ATOM_GROUP, false);
			scene.SetGroupCollisionFlag(PARTICLE_GROUP, BULLET_GROUP, false);
			scene.SetGroupCollisionFlag(PARTICLE_GROUP, LIMIT_GROUP, false);
			scene.SetGroupCollisionFlag(PARTICLE_GROUP, FREE_GROUP, false);
			scene.SetGroupCollisionFlag(PARTICLE_GROUP, PARTICLE_GROUP, false);

			scene.SetGroupCollisionFlag(ATOM_GROUP, BULLET_GROUP, false);
			scene.SetGroupCollisionFlag(ATOM_GROUP, LIMIT_GROUP, false);
			scene.SetGroupCollisionFlag(ATOM_GROUP, FREE_GROUP, false);
			scene.SetGroupCollisionFlag(ATOM_GROUP, ATOM_GROUP, false);

			scene.SetGroupCollisionFlag(BULLET_GROUP, LIMIT_GROUP, false);
			scene.SetGroupCollisionFlag(BULLET_GROUP, FREE_GROUP, false);
			scene.SetGroupCollisionFlag(BULLET_GROUP, BULLET_GROUP, false);

			scene.SetGroupCollisionFlag(LIMIT_GROUP, FREE_GROUP, true);
			scene.SetGroupCollisionFlag(LIMIT_GROUP, LIMIT_GROUP, false);

			scene.SetGroupCollisionFlag(FREE_GROUP, FREE_GROUP, false);

			// pair flags
			scene.SetActorGroupPairFlags(PLAYER_GROUP, BULLET_GROUP, ContactPairFlag.OnStartTouch);
			scene.SetActorGroupPairFlags(PLAYER_GROUP, FREE_GROUP, ContactPairFlag.OnStartTouch);
			scene.SetActorGroupPairFlags(FREE_GROUP, LIMIT_GROUP, ContactPairFlag.OnStartTouch);
		}

		/// <summary>
		/// The finalizer path skips disposing the PhysX objects and only empties the managed lists.
		/// </summary>
		~PhysicsEngine()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				// dispose all remaining objects
				mControllers.ForEach(controller =>
				{
					controller.Dispose();
				});

				mBullets.ForEach(bullet =>
				{
					bullet.Dispose();
				});

				foreach (Atom atom in mFreeAtoms)
				{
					atom.Dispose();
				}

				// Objects are disposed before the scenes and the core, because their actors belong
				// to those scenes.
				worldScene.Dispose();
				idleScene.Dispose();
				core.Dispose();
			}

			mControllers.Clear();
			mControllers = null;

			mBullets.Clear();
			mBullets = null;

			mFreeAtoms.Clear();
			mFreeAtoms = null;

			scene = null;
			core = null;
		}

		public StillDesign.PhysX.Core Core
		{
			get { return core; }
		}

		public Scene Scene
		{
			get { return scene; }
		}

		public int ControllersCount
		{
			get
			{
				return mControllers.Count;
			}
		}

		public int FreeAtomsCount
		{
			get
			{
				return mFreeAtoms.Count;
			}
		}

		/// <summary>
		/// After switching, CreateActor, SetActorPairFlags and Update all act on the idle scene
		/// until UseWorldScene is called.
		/// </summary>
		public void UseIdleScene()
		{
			scene = idleScene;
		}

		public void UseWorldScene()
		{
			scene = worldScene;
		}

		public void SetActorPairFlags(Actor actorA, Actor actorB, ContactPairFlag contactPairFlag)
		{
			scene.SetActorPairFlags(actorA, actorB, contactPairFlag);
		}

		public void Add(ControllerObject controller)
		{
			mControllers.Add(controller);
		}

		public void Add(Atom atom)
		{
			mFreeAtoms.Add(atom);
		}

		public void Add(Bullet bullet)
		{
			mBullets.Add(bullet);
		}

		public Actor CreateActor(ActorDescription actorDesc)
		{
			return scene.CreateActor(actorDesc);
		}

		/// <summary>
		/// Sets the group on every shape of the actor, since collision filtering is decided per
		/// shape.
		/// </summary>
		public static void SetActorCollisionGroup(Actor a, short g)
		{
			foreach (Shape s in a.Shapes)
			{
				s.Group = g;
			}
		}

		public void OnEnterForcefield(ControllerObject core, IAttractable a)
		{
			// A core already marked for removal does not become an attraction target.
			if (core.NeedRemoval) return;
			a.Target = core;
		}

		public void OnCoreEnterGravFieldCollision(ControllerObject coreWithGravField, ControllerObject enteringCore)
		{
			// Grav-field entry only counts between a player and a non-player core; two players or
			// two enemies are ignored.
			if (!coreWithGravField.NeedRemoval && !enteringCore.NeedRemoval && coreWithGravField.IsPlayer != enteringCore.IsPlayer)
			{
				coreWithGravField.EnterGravField(enteringCore);
			}
		}

		public void OnCoreLeaveGravFieldCollision(ControllerObject coreWithGravField, ControllerObject leavingCore)
		{
			if (!coreWithGravField.NeedRemoval && !leavingCore.NeedRemoval && coreWithGravField.IsPlayer != leavingCore.IsPlayer)
			{
				coreWithGravField.LeaveGravField(leavingCore);
			}
		}

		public void OnCoreToFreeCollision(IAttractable orb, ControllerObject core)
		{
			// Both sides are checked for NeedRemoval so one atom touching two cores in the same
			// step is consumed only once.
			if (core.NeedRemoval) return;

			Atom atom = orb as Atom;
			if (atom != null)
			{
				if (atom.NeedRemoval) return;

				core.CollideWithAtom(atom);
				// A player pickup raises the dimension's consumed energy, while an enemy pickup
				// raises its remaining energy instead.
				if (core.IsPlayer)
				{
					GameWorld.Dimension.ConsumedEnergy++;
				}
				else
				{
					GameWorld.Dimension.RemainingEnergy++;
				}
				// The atom is not disposed here; the next Update pass removes and disposes it.
				atom.NeedRemoval = true;
			}
			else
			{
				EnergyParticle p = orb as EnergyParticle;
				if (p != null && !p.NeedRemoval)
				{
					core.CollideWithEnergy(p);
					p.Crashed = true;
				}
			}
		}

		public void OnBulletToCoreCollision(Bullet bullet, ControllerObject core)
		{
			if (bullet.NeedRemoval || core.NeedRemoval) return;

			// When the draw is below 2, a burst of between RandomHelper.Random(2, 10) explosion
			// particles scattered near the bullet is emitted; otherwise a single tiny explosion is
			// attached to the core at the hit offset.
			if (RandomHelper.Random(10) < 2)
			{
				for (int i = RandomHelper.Random(2, 10), n = 0; n < i; ++n)
					GameWorld.ParticlesEngine.AddExplosionParticle(
						bullet.Position + RandomHelper.RandomVector3(2),
						RandomHelper.Random(10, 30));
			}
			else
				GameWorld.ParticlesEngine.AddTinyExplosionParticle(core, bullet.Position - core.Position, RandomHelper.Random(2, 5));
			bullet.CollideWithController(core);

			bullet.NeedRemoval = true;
			// Collision is disabled at once so the bullet raises no further touches before Update
			// disposes it.
			bullet.Actor.RaiseActorFlag(ActorFlag.DisableCollision);
		}

		public void BeginShiftDimension()
		{
			mControllers.ForEach(controller =>
			{
				controller.BeginShiftDimension();
			});

			foreach (Atom atom in mFreeAtoms)
			{
				atom.BeginShiftDimension();
			}
		}

		public void EndShiftDimension()
		{
			mControllers.ForEach(controller =>
			{
				controller.EndShiftDimension();
			});

			foreach (Atom atom in mFreeAtoms)
			{
				atom.EndShiftDimension();
			}

			// Unlike Update, this pass also removes player controllers that are marked for
			// removal.
			mControllers.RemoveAll(controller =>
			{
				if (controller.NeedRemoval)
				{
					controller.Dispose();
					return true;
				}
				else return false;
			});

			mFreeAtoms.RemoveWhere(atom =>
			{
				if (atom.NeedRemoval)
				{
					atom.Dispose();
					return true;
				}
				else return false;
			});
		}

		public void Update()
		{
			// Simulate, FlushStream and FetchResults must run in this order; FetchResults blocks
			// until the step completes, so poses read below are current.
			scene.Simulate(UPDATE_TIME);
			scene.FlushStream();
			scene.FetchResults(SimulationStatus.AllFinished, true);

			int index = 0;
			ParticleEffect particleEffect = EffectsFactory.ParticleEffect;

			// Player controllers are never removed here, even when NeedRemoval is set; they keep
			// updating.
			mControllers.RemoveAll(controller =>
			{
				if (!controller.IsPlayer && controller.NeedRemoval)
				{
					controller.Dispose();
					return true;
				}

				controller.Update();

				// Indices go only to surviving controllers, so ListId stays contiguous and matches
				// the particle effect's rotation slot. With three controllers where the second is
				// a flagged enemy, the first gets 0 and the third gets 1.
				controller.ListId = index;
				particleEffect.SetRotations(index, controller.GlobalPose);
				index++;

				return false;
			});

			mBullets.RemoveAll(bullet =>
			{
				if (bullet.NeedRemoval)
				{
					bullet.Dispose();
					return true;
				}
				// Bullets are checked before updating, so a flagged bullet is disposed without a
				// final update.
				bullet.Update();
				return false;
			});

			mFreeAtoms.RemoveWhere(atom =>
			{
				// Atoms update before the check, so an atom that flags itself during Update is
				// removed in the same pass.
				atom.Update();
				if (atom.NeedRemoval)
				{
					atom.Dispose();
					return true;
				}
				return false;
			});
		}

		public void Draw()
		{
			RenderState rs = GameEngine.Graphics.RenderState;
			// Standard alpha blending is enabled before the controllers and atoms draw through the
			// model effect.
			rs.AlphaBlendEnable = true;
			rs.SourceBlend = Blend.SourceAlpha;
			rs.DestinationBlend = Blend.InverseSourceAlpha;

			ModelEffect effect = EffectsFactory.ModelEffect;
			effect.ViewProjection = GameWorld.Camera.ViewProjection;
			effect.EyePosition = GameWorld.Camera.CameraPosition;
			effect.UseModelTechnique();

			foreach (ControllerObject controller in mControllers)
			{
				controller.Draw();
			}

			foreach (Atom atom in mFreeAtoms)
			{
				atom.Draw();
			}
		}
	}
}

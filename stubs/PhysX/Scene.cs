// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: scenes. Simulate moves the actors that
// have a body; FetchResults finds the actor pairs whose shapes overlap as spheres during the step
// and tells the scene's UserContactReport, on the caller's thread, when a touch starts or ends.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace StillDesign.PhysX
{
	public enum SimulationType { Software }

	[Flags]
	public enum SceneFlag { DisableCollisions = 1, SimulateSeparateThread = 2, EnableMultithread = 4 }

	public enum PruningStructure { StaticAABBTree, DynamicAABBTree }

	public enum SimulationStatus { AllFinished }

	public class SceneDescription : IDisposable
	{
		public SimulationType SimulationType { set { } }
		public Vector3 Gravity { get; set; }
		public bool GroundPlaneEnabled { set { } }
		public UserContactReport UserContactReport { get; set; }
		/// <summary>DisableCollisions makes a scene where nothing touches; the thread flags change nothing.</summary>
		public SceneFlag Flags { get; set; }
		public int BackgroundThreadCount { set { } }
		public int InternalThreadCount { set { } }
		public PruningStructure DynamicStructure { set { } }
		public PruningStructure StaticStructure { set { } }

		public void Dispose() { }
	}

	public class Scene : IDisposable
	{
		/// <summary>Shape groups run from 0 to 31.</summary>
		private const int NUM_SHAPE_GROUPS = 32;

		private readonly Vector3 mGravity;
		private readonly bool mCollisionsDisabled;
		private readonly UserContactReport mContactReport;
		private readonly List<Actor> mActors = new List<Actor>();
		/// <summary>Shape group pairs that do not collide; all others do.</summary>
		private readonly bool[,] mNoCollision = new bool[NUM_SHAPE_GROUPS, NUM_SHAPE_GROUPS];
		private readonly Dictionary<int, ContactPairFlag> mGroupPairFlags = new Dictionary<int, ContactPairFlag>();
		/// <summary>The pairs touching after the last step, keyed by their actors' ids.</summary>
		private Dictionary<long, ContactPair> mTouching = new Dictionary<long, ContactPair>();
		private int mStep;

		internal Scene(SceneDescription description)
		{
			mGravity = description.Gravity;
			mCollisionsDisabled = (description.Flags & SceneFlag.DisableCollisions) != 0;
			mContactReport = description.UserContactReport;
		}

		public Actor CreateActor(ActorDescription description)
		{
			Actor actor = new Actor(this, description);
			mActors.Add(actor);
			return actor;
		}

		internal void Remove(Actor actor)
		{
			mActors.Remove(actor);
		}

		/// <summary>Whether shapes of the two groups collide (and so can touch); true until set.</summary>
		public void SetGroupCollisionFlag(short group1, short group2, bool enable)
		{
			mNoCollision[group1 & 31, group2 & 31] = mNoCollision[group2 & 31, group1 & 31] = !enable;
		}

		/// <summary>The touch events reported for actors of the two actor groups.</summary>
		public void SetActorGroupPairFlags(short group1, short group2, ContactPairFlag flags)
		{
			mGroupPairFlags[GroupKey(group1, group2)] = flags;
		}

		/// <summary>The touch events reported for the two actors; Ignore keeps them from touching.</summary>
		public void SetActorPairFlags(Actor actorA, Actor actorB, ContactPairFlag flags)
		{
			actorA.PairFlags[actorB] = flags;
			actorB.PairFlags[actorA] = flags;
		}

		/// <summary>Moves each actor that has a body by the step's time.</summary>
		public void Simulate(float elapsedTime)
		{
			mStep++;
			foreach (Actor actor in mActors.ToArray())
			{
				foreach (Shape shape in actor.Shapes)
				{
					shape.PrevCentre = shape.Centre;
					shape.PrevStep = mStep;
				}
				if (actor.IsDynamic)
					actor.Integrate(elapsedTime, mGravity);
			}
		}

		public void FlushStream() { }

		/// <summary>Reports the touches that started and ended in the last step.</summary>
		public bool FetchResults(SimulationStatus status, bool block)
		{
			if (mCollisionsDisabled || mContactReport == null)
			{
				mTouching.Clear();
				return true;
			}

			Dictionary<long, ContactPair> touching = FindTouchingPairs();
			List<KeyValuePair<ContactPair, ContactPairFlag>> events = new List<KeyValuePair<ContactPair, ContactPairFlag>>();
			foreach (KeyValuePair<long, ContactPair> entry in touching)
			{
				if (!mTouching.ContainsKey(entry.Key) && (FlagsOf(entry.Value) & ContactPairFlag.OnStartTouch) != 0)
					events.Add(new KeyValuePair<ContactPair, ContactPairFlag>(entry.Value, ContactPairFlag.OnStartTouch));
			}
			foreach (KeyValuePair<long, ContactPair> entry in mTouching)
			{
				ContactPair pair = entry.Value;
				if (!touching.ContainsKey(entry.Key) && !pair.ActorA.IsDisposed && !pair.ActorB.IsDisposed
					&& (FlagsOf(pair) & ContactPairFlag.OnEndTouch) != 0)
					events.Add(new KeyValuePair<ContactPair, ContactPairFlag>(pair, ContactPairFlag.OnEndTouch));
			}
			mTouching = touching;

			// A handler may dispose actors that later events name; those events are dropped.
			foreach (KeyValuePair<ContactPair, ContactPairFlag> e in events)
			{
				if (!e.Key.ActorA.IsDisposed && !e.Key.ActorB.IsDisposed)
					mContactReport.OnContactNotify(e.Key, e.Value);
			}
			return true;
		}

		public void Dispose()
		{
			mActors.Clear();
			mTouching.Clear();
		}

		private static int GroupKey(short group1, short group2)
		{
			int low = Math.Min(group1, group2), high = Math.Max(group1, group2);
			return (low << 16) | (high & 0xFFFF);
		}

		private ContactPairFlag FlagsOf(ContactPair pair)
		{
			ContactPairFlag flags, groupFlags;
			pair.ActorA.PairFlags.TryGetValue(pair.ActorB, out flags);
			if (mGroupPairFlags.TryGetValue(GroupKey(pair.ActorA.Group, pair.ActorB.Group), out groupFlags))
				flags |= groupFlags;
			return flags;
		}

		/// <summary>
		/// Pairs of colliding actors with at least one body, not ignoring each other, that have a
		/// pair of shapes in colliding groups whose spheres come closer than their radii during the
		/// step (so fast shapes cannot pass through each other unseen). The actors are swept along
		/// X to skip pairs far apart.
		/// </summary>
		private Dictionary<long, ContactPair> FindTouchingPairs()
		{
			List<KeyValuePair<float, Actor>> actors = new List<KeyValuePair<float, Actor>>();
			List<float> maxX = new List<float>();
			foreach (Actor actor in mActors)
			{
				if ((actor.Flags & ActorFlag.DisableCollision) != 0 || actor.Shapes.Count == 0)
					continue;
				float min = float.MaxValue;
				foreach (Shape shape in actor.Shapes)
				{
					shape.SweepEnd = shape.Centre;
					shape.SweepStart = shape.PrevStep == mStep ? shape.PrevCentre : shape.SweepEnd;
					min = Math.Min(min, Math.Min(shape.SweepStart.X, shape.SweepEnd.X) - shape.Radius);
				}
				actors.Add(new KeyValuePair<float, Actor>(min, actor));
			}
			actors.Sort((a, b) => a.Key.CompareTo(b.Key));
			foreach (KeyValuePair<float, Actor> entry in actors)
			{
				float max = float.MinValue;
				foreach (Shape shape in entry.Value.Shapes)
					max = Math.Max(max, Math.Max(shape.SweepStart.X, shape.SweepEnd.X) + shape.Radius);
				maxX.Add(max);
			}

			Dictionary<long, ContactPair> touching = new Dictionary<long, ContactPair>();
			for (int i = 0; i < actors.Count; i++)
			{
				for (int j = i + 1; j < actors.Count && actors[j].Key <= maxX[i]; j++)
				{
					Actor a = actors[i].Value, b = actors[j].Value;
					ContactPairFlag flags;
					if ((!a.IsDynamic && !b.IsDynamic) || !Overlap(a, b)
						|| (a.PairFlags.TryGetValue(b, out flags) && (flags & ContactPairFlag.Ignore) != 0))
						continue;
					if (a.Id > b.Id)
					{
						Actor swap = a;
						a = b;
						b = swap;
					}
					long key = ((long)a.Id << 32) | (uint)b.Id;
					ContactPair pair;
					if (!mTouching.TryGetValue(key, out pair))
						pair = new ContactPair(a, b);
					touching[key] = pair;
				}
			}
			return touching;
		}

		private bool Overlap(Actor a, Actor b)
		{
			foreach (Shape sa in a.Shapes)
			{
				foreach (Shape sb in b.Shapes)
				{
					if (mNoCollision[sa.Group & 31, sb.Group & 31])
						continue;
					// Closest approach of the two centres, moving straight from start to end.
					Vector3 start = sa.SweepStart - sb.SweepStart;
					Vector3 motion = (sa.SweepEnd - sb.SweepEnd) - start;
					float lengthSquared = motion.LengthSquared();
					float t = lengthSquared > 0f ? MathHelper.Clamp(-Vector3.Dot(start, motion) / lengthSquared, 0f, 1f) : 0f;
					float reach = sa.Radius + sb.Radius;
					if ((start + motion * t).LengthSquared() < reach * reach)
						return true;
				}
			}
			return false;
		}
	}
}

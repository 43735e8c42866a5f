// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: actors and their descriptions. An actor
// with a body moves in Scene.Simulate by its velocities, the forces added to it and its damping.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace StillDesign.PhysX
{
	[Flags]
	public enum ActorFlag { DisableCollision = 1, DisableResponse = 2 }

	public enum ForceMode { Impulse }

	public class BodyDescription : IDisposable
	{
		public BodyDescription(float mass) { Mass = mass; }

		public float Mass { get; set; }

		public void Dispose() { }
	}

	public class ActorDescription : IDisposable
	{
		public ActorDescription()
		{
			Shapes = new List<ShapeDescription>();
			GlobalPose = Matrix.Identity;
		}

		/// <summary>Null makes a static actor that never moves.</summary>
		public BodyDescription BodyDescription { get; set; }
		public List<ShapeDescription> Shapes { get; private set; }
		public Matrix GlobalPose { get; set; }
		/// <summary>The actor group that the scene's actor group pair flags are looked up by.</summary>
		public short Group { get; set; }

		public void Dispose() { }
	}

	public class Actor : IDisposable
	{
		private static int gNextId;

		internal readonly int Id = gNextId++;
		internal Scene Scene;
		internal readonly bool IsDynamic;
		/// <summary>Contact pair flags set with Scene.SetActorPairFlags, kept on both actors.</summary>
		internal readonly Dictionary<Actor, ContactPairFlag> PairFlags = new Dictionary<Actor, ContactPairFlag>();
		internal ActorFlag Flags;

		private readonly float mMass, mInertia;
		private Vector3 mPosition, mCentreOfMass;
		private Quaternion mOrientation;
		private Vector3 mVelocityChange, mSpinChange;

		internal Actor(Scene scene, ActorDescription description)
		{
			Scene = scene;
			Group = description.Group;
			List<Shape> shapes = new List<Shape>();
			float extent = 0f;
			foreach (ShapeDescription shapeDescription in description.Shapes)
			{
				Shape shape = new Shape(this, shapeDescription);
				shapes.Add(shape);
				extent = Math.Max(extent, shape.LocalCentre.Length() + shape.Radius);
			}
			Shapes = new ReadOnlyCollection<Shape>(shapes);

			IsDynamic = description.BodyDescription != null;
			mMass = IsDynamic && description.BodyDescription.Mass > 0f ? description.BodyDescription.Mass : 1f;
			// A solid sphere as large as the shapes reach.
			mInertia = extent > 0f ? 0.4f * mMass * extent * extent : mMass;

			Matrix pose = description.GlobalPose;
			mPosition = pose.Translation;
			mOrientation = ToQuaternion(pose);
		}

		public ReadOnlyCollection<Shape> Shapes { get; private set; }
		public short Group { get; set; }
		public object UserData { get; set; }
		public string Name { set { } }
		public float CCDMotionThreshold { set { } }
		public Vector3 LinearVelocity { get; set; }
		/// <summary>Radians per second about a world axis.</summary>
		public Vector3 AngularVelocity { get; set; }
		public float LinearDamping { get; set; }
		public float AngularDamping { get; set; }
		internal bool IsDisposed { get { return Scene == null; } }

		public Vector3 GlobalPosition
		{
			get { return mPosition; }
			set { mPosition = value; }
		}

		public Quaternion GlobalOrientationQuat
		{
			get { return mOrientation; }
			set { mOrientation = Normalised(value); }
		}

		public Matrix GlobalOrientation
		{
			get { return Matrix.CreateFromQuaternion(mOrientation); }
		}

		public Matrix GlobalPose
		{
			get { return Matrix.CreateFromQuaternion(mOrientation) * Matrix.CreateTranslation(mPosition); }
		}

		/// <summary>The point the actor turns about, in its own frame.</summary>
		public Vector3 CenterOfMassLocalPosition
		{
			get { return mCentreOfMass; }
		}

		public void SetCenterOfMassOffsetGlobalPosition(Vector3 position)
		{
			mCentreOfMass = Vector3.Transform(position - mPosition, Quaternion.Inverse(mOrientation));
		}

		public void RaiseActorFlag(ActorFlag flag) { Flags |= flag; }

		/// <summary>The impulse is in the actor's frame and takes effect in the next Simulate.</summary>
		public void AddLocalForce(Vector3 force, ForceMode mode)
		{
			mVelocityChange += Vector3.Transform(force, mOrientation) / mMass;
		}

		/// <summary>The impulse is in the actor's frame and takes effect in the next Simulate.</summary>
		public void AddLocalTorque(Vector3 torque, ForceMode mode)
		{
			mSpinChange += Vector3.Transform(torque, mOrientation) / mInertia;
		}

		/// <summary>Leaves the scene: no more moves and no more contacts, not even an end of touch.</summary>
		public void Dispose()
		{
			if (Scene == null) return;
			Scene.Remove(this);
			foreach (Actor other in PairFlags.Keys)
				other.PairFlags.Remove(this);
			PairFlags.Clear();
			Scene = null;
		}

		/// <summary>
		/// Applies the added forces, then damping, then moves the centre of mass by the linear
		/// velocity and turns the actor about it by the angular velocity.
		/// </summary>
		internal void Integrate(float dt, Vector3 gravity)
		{
			LinearVelocity = Damped(LinearVelocity + mVelocityChange + gravity * dt, LinearDamping, dt);
			AngularVelocity = Damped(AngularVelocity + mSpinChange, AngularDamping, dt);
			mVelocityChange = mSpinChange = Vector3.Zero;

			Vector3 centre = mPosition + Vector3.Transform(mCentreOfMass, mOrientation) + LinearVelocity * dt;
			float speed = AngularVelocity.Length();
			if (speed > 0f)
				mOrientation = Normalised(Quaternion.CreateFromAxisAngle(AngularVelocity / speed, speed * dt) * mOrientation);
			mPosition = centre - Vector3.Transform(mCentreOfMass, mOrientation);
		}

		private static Vector3 Damped(Vector3 velocity, float damping, float dt)
		{
			return velocity * Math.Max(0f, 1f - damping * dt);
		}

		private static Quaternion Normalised(Quaternion q)
		{
			float length = (float)Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W);
			return length > 0f ? new Quaternion(q.X / length, q.Y / length, q.Z / length, q.W / length) : new Quaternion(0f, 0f, 0f, 1f);
		}

		/// <summary>The rotation of a pose matrix (row vectors, as XNA builds them).</summary>
		private static Quaternion ToQuaternion(Matrix m)
		{
			float trace = m.M11 + m.M22 + m.M33, s;
			if (trace > 0f)
			{
				s = (float)Math.Sqrt(trace + 1f);
				float f = 0.5f / s;
				return Normalised(new Quaternion((m.M23 - m.M32) * f, (m.M31 - m.M13) * f, (m.M12 - m.M21) * f, s * 0.5f));
			}
			if (m.M11 >= m.M22 && m.M11 >= m.M33)
			{
				s = (float)Math.Sqrt(1f + m.M11 - m.M22 - m.M33);
				float f = 0.5f / s;
				return Normalised(new Quaternion(s * 0.5f, (m.M12 + m.M21) * f, (m.M13 + m.M31) * f, (m.M23 - m.M32) * f));
			}
			if (m.M22 > m.M33)
			{
				s = (float)Math.Sqrt(1f + m.M22 - m.M11 - m.M33);
				float f = 0.5f / s;
				return Normalised(new Quaternion((m.M21 + m.M12) * f, s * 0.5f, (m.M32 + m.M23) * f, (m.M31 - m.M13) * f));
			}
			s = (float)Math.Sqrt(1f + m.M33 - m.M11 - m.M22);
			float g = 0.5f / s;
			return Normalised(new Quaternion((m.M31 + m.M13) * g, (m.M32 + m.M23) * g, s * 0.5f, (m.M12 - m.M21) * g));
		}
	}
}

// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: shape descriptions and shapes. Every
// shape collides as a sphere: a sphere as itself, a triangle mesh as the sphere around its vertices.
using System;
using Microsoft.Xna.Framework;

namespace StillDesign.PhysX
{
	[Flags]
	public enum ShapeFlag { DisableResponse = 1, DynamicDynamicCCD = 2 }

	public abstract class ShapeDescription : IDisposable
	{
		public ShapeFlag Flags { get; set; }
		public CCDSkeleton CCDSkeleton { get; set; }

		/// <summary>The bounding sphere's centre in the actor's frame.</summary>
		internal virtual Vector3 LocalCentre { get { return Vector3.Zero; } }
		internal abstract float Radius { get; }

		public void Dispose() { }
	}

	public class SphereShapeDescription : ShapeDescription
	{
		private readonly float mRadius;

		public SphereShapeDescription(float radius) { mRadius = radius; }

		internal override float Radius { get { return mRadius; } }
	}

	public class TriangleMeshShapeDescription : ShapeDescription
	{
		public TriangleMesh TriangleMesh { get; set; }

		internal override Vector3 LocalCentre { get { return TriangleMesh == null ? Vector3.Zero : TriangleMesh.Centre; } }
		internal override float Radius { get { return TriangleMesh == null ? 0f : TriangleMesh.Radius; } }
	}

	/// <summary>
	/// A shape of an actor. Its Group (0 to 31) is the collision group that the scene's group
	/// collision flags are looked up by.
	/// </summary>
	public class Shape
	{
		public short Group { get; set; }

		internal readonly Actor Actor;
		internal readonly Vector3 LocalCentre;
		internal readonly float Radius;
		/// <summary>Centre at the start of the last step, valid when PrevStep is the scene's step.</summary>
		internal Vector3 PrevCentre;
		internal int PrevStep = -1;
		/// <summary>Centres at the start and end of the step being checked for contacts.</summary>
		internal Vector3 SweepStart, SweepEnd;

		internal Shape(Actor actor, ShapeDescription description)
		{
			Actor = actor;
			LocalCentre = description.LocalCentre;
			Radius = description.Radius;
		}

		internal Vector3 Centre
		{
			get { return Actor.GlobalPosition + Vector3.Transform(LocalCentre, Actor.GlobalOrientationQuat); }
		}
	}
}

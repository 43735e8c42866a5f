/*
 * Base for particles whose data lives in one dynamic point-sprite field. Position maps to the
 * sprite's first position, and Position2, Color, Offset, Speed and ControllerId forward to the
 * matching sprite fields. Subclasses assign PointSprite in their constructors, before any property
 * reads it. ParticleType always reports Charge1, whatever the subclass.
 */
using System;
using Alnetix.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles {
	abstract class DynamicParticle : Particle {
		private VertexDynamicPointSprite mPointSprite;

		public sealed override Vector3 Position {
			get { return mPointSprite.Position1; }
			set { mPointSprite.Position1 = value; }
		}

		public Vector3 Position2 {
			get { return mPointSprite.Position2; }
			set { mPointSprite.Position2 = value; }
		}

		public VertexDynamicPointSprite PointSprite {
			get { return mPointSprite; }
			protected set { mPointSprite = value; }
		}

		public Color Color
		{
			get { return mPointSprite.Color; }
			set { mPointSprite.Color = value; }
		}

		public byte Alpha
		{
			get { return mPointSprite.Color.A; }
			set { mPointSprite.Color.A = value; }
		}

		public float Offset
		{
			get { return mPointSprite.Offset; }
			set { mPointSprite.Offset = value; }
		}

		public float Speed
		{
			get { return mPointSprite.Speed; }
			set { mPointSprite.Speed = value; }
		}

		public ParticleType ParticleType {
			get { return Particles.ParticleType.Charge1; }
		}

		public DynamicParticleType DynamicParticleType {
			// Type is stored as a number, because constructors pass (int)DynamicParticleType
			// values, so it is cast through int back to the enum.
			get { return (DynamicParticleType)(int)mPointSprite.Type; }
		}

		public int ControllerId
		{
			// The stored id is cast to int on read.
			get { return (int)mPointSprite.ControllerId; }
			set { mPointSprite.ControllerId = value; }
		}

		public void LoadPointSprite(out VertexDynamicPointSprite outPointSprite) {
			outPointSprite = mPointSprite;
		}
	}
}

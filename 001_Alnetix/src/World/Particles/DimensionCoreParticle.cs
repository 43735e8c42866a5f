/*
 * Draws a billboard core that spins and pulses at the world origin. Life carries the accumulated
 * rotation, and MaxLife carries a cosine-pulsed scale. When the player is more than 900 units from
 * the origin, the core is drawn 900 units from the player, toward the origin, and shrunk by
 * 900/dist, but never below 0.1 of its size.
 */
using System;
using Alnetix.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Particles {
	class DimensionCoreParticle : BillboardParticle {
		private const int MAX_LIFE = 32;
		private float mOrigSize;
		private float mRotationSpeed;
		private float mScalingSpeed;
		private float mRotationTime;
		private float mScalingTime;

		public DimensionCoreParticle(float size, float rotationSpeed, float scalingSpeed)
			: base(Vector3.Zero) {
			this.mOrigSize = size;
			for (int c = 0; c < this.Vertices.Length; ++c) {
				// For the first four vertices, c%2 and c/2 give the corner coordinates (0,0),
				// (1,0), (0,1) and (1,1).
				this.Vertices[c] = new VertexBillboard(Vector3.Zero, new Vector2(c % 2, c / 2), Color.White, size, 0, 0);
			}
			this.mRotationSpeed = rotationSpeed;
			this.mScalingSpeed = scalingSpeed;
		}

		public float OriginalSize {
			get { return mOrigSize; }
			set { mOrigSize = value; }
		}

		public float RotationSpeed {
			get { return mRotationSpeed; }
			set { mRotationSpeed = value; }
		}

		public float ScalingSpeed {
			get { return mScalingSpeed; }
			set { mScalingSpeed = value; }
		}

		public sealed override void Update() {
			Vector3 playerPos = GameWorld.Player.PlayerObject.Position;
			float dist = playerPos.Length();

			// The speeds are added once per call, not scaled by elapsed time.
			mRotationTime += this.mRotationSpeed;
			Life = mRotationTime;

			mScalingTime += this.mScalingSpeed;
			// Halving and shifting turns a cosine in -1..1 into 0..1.
			MaxLife = GameEngine.Cos(mScalingTime) * 0.5f + 0.5f;

			// For a player at distance 1800, the core sits halfway to the origin at half size. At
			// distance 10000, the ratio 0.09 is raised to 0.1.
			if (dist > 900) {
				Position = playerPos - (playerPos / dist) * 900;
				Size = mOrigSize * Math.Max(0.1f, 900 / dist);
			} else {
				Position = Vector3.Zero;
				Size = mOrigSize;
			}
		}
	}
}

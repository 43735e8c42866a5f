/*
 * Links a controller to an atom cluster with a two-position dynamic sprite. Each update sets the
 * first position to the controller's position plus the cluster's BondOffset and the second to the
 * cluster's position. Updates stop once this particle or the controller is flagged for removal, or
 * the cluster is set to null.
 */
using Alnetix.Graphics;
using Alnetix.World.Clusters;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Particles {
	class BondParticle : DynamicParticle {
		private ControllerObject mController;
		private AtomCluster mCluster;

		public BondParticle(ControllerObject controller, AtomCluster cluster, float offset, Color color) {
			this.mController = controller;
			this.mCluster = cluster;
			this.PointSprite = new VertexDynamicPointSprite(Vector3.Zero, color, 100f, Vector3.Zero, offset, 1f, (int)DynamicParticleType.SimpleLerp);
		}

		/// <summary>
		/// References are dropped so a disposed particle no longer holds the controller or cluster.
		/// </summary>
		protected sealed override void Dispose(bool isDisposing) {
			mController = null;
			mCluster = null;
			base.Dispose(isDisposing);
		}

		public ControllerObject ControllerObject {
			get { return mController; }
		}

		public AtomCluster AtomCluster {
			get { return mCluster; }
			set { mCluster = value; }
		}

		public sealed override void Update() {
			if (NeedRemoval || mController.NeedRemoval || mCluster == null) return;

			Position = mController.Position + mCluster.BondOffset;
			Position2 = mCluster.Position;
		}
	}
}

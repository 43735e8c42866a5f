namespace Alnetix.World.Clusters {
    using Alnetix.World.GameObjects;
    using AlnetixUtil;
    using Microsoft.Xna.Framework;
    using Alnetix.World.Inventories;

    /// <summary>
    /// The engine cluster is a bunch of atoms that surround
    /// the end of the spaceship when the spaceship isn't moving.
    /// Over time the thruster of the spaceship is changed, though.
    /// </summary>
    class EngineCluster : DirectedCluster {
        private Vector3 stationaryPos;

        /// <summary>
        /// Creates an engine cluster behind the given controller
        /// with the given atoms.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="pieces"></param>
        public EngineCluster(ControllerObject c, AtomCollection pieces) :
            base(new Vector3(0.0f, 0f, -1f), c, Vector3.UnitY, -Vector3.UnitZ, pieces){
            
            this.orbitDist = 9f / 20f;
            stationaryPos = new Vector3(0f, 0f, -1f);
            // Overrides the radius computed by the base constructor, placing the cluster 2 units
            // behind the parent.
            radius = 2.0f;
            relPos = stationaryPos;
        }

        public EngineCluster(ControllerObject c, int num) :
            this( c, new AtomCollection(ConfigType.Speed, num)) {
        }

        public override sealed void Update() {
            // The orbit speed follows the thrust; the direction follows the orientation
            RotationSpeed = ParentController.ForwardThrust/100f;
            // Orientation here is the value copied from the parent during the previous base
            // Update.
            direction = Vector3.Transform(stationaryPos, Orientation);
            base.Update();
        }
    }
}

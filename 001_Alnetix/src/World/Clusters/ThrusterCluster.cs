/*
 * A directed cluster of agility atoms whose direction, during free flight, eases each update
 * toward the opposite of the mouse direction; its offset from the parent is refreshed before the
 * base update runs.
 */
namespace Alnetix.World.Clusters
{
    using AlnetixUtil;
    using Alnetix.World.GameObjects;
    using Microsoft.Xna.Framework;

    internal class ThrusterCluster : DirectedCluster
    {
        public ThrusterCluster(ControllerObject c, AtomCollection pieces)
            : base(3.0f, c, new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0.0f, 0.0f, -1.0f), pieces)
        {
            this.orbitDist = 0.3f;
        }

        public ThrusterCluster(ControllerObject c, int num)
            : this(c, new AtomCollection(ConfigType.Agility, num))
        {

        }

        public sealed override void Update()
        {
            if (GameWorld.Player.IsFreeFlight)
            {
                // A factor of 0.1 covers a tenth of the remaining gap per update, so the turn
                // converges gradually; the result is not renormalized here.
                this.direction = Vector3.Lerp(this.direction, -GameWorld.MouseSelector.MouseDirection, 0.1f);
            }

            this.relPos = this.Position - this.parentPos;

            base.Update();
        }
    }
}

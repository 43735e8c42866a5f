using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Alnetix.World;
using Alnetix.World.GameObjects;

namespace Alnetix.World.GameObjects
{
    /// <summary>
    /// Each of these state manages its own update routine and amount it should contribute to the exhaust level.
    /// </summary>
    enum ControllerObjectState
    {
        /// <summary>
        /// Values run 0 to 5; no state is named for the default value 0 apart from
        /// GravFieldSlowMove.
        /// </summary>
        GravFieldSlowMove = 0,
        GravFieldSlowFire = 1,
        Risk = 2,
        Calm = 3,
        Miracle = 4,
        Boost = 5
    }
}

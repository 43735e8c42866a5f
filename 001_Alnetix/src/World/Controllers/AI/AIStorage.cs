/*
 * Holds per-behaviour scratch state for AI controllers, one small class per combination of
 * controller type and mode (attack, idle, retreat). Stores keep Cycle timers whose TickComplete
 * the AI polls to pace actions such as firing or re-checking, along with flags and target
 * positions a behaviour keeps between updates. The abstract base has no members and only gives
 * every store a common type.
 */
using Alnetix.World.GameObjects;

namespace Alnetix.World.Controllers.AI
{
    abstract class AIStorage
    {
        protected AIStorage()
        {
        }
    }

    class OffensiveAttackStore : AIStorage
    {
        /// <summary>
        /// This is built with 1 rather than the 45 used by the other attack stores, so it paces
        /// firing on a much shorter cycle.
        /// </summary>
        private Cycle fireCycle = new Cycle(1);
        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class AgileAttackStore : AIStorage
    {
        private Cycle fireCycle = new Cycle(45);
        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class SpeedAttackStore : AIStorage
    {
        private Cycle fireCycle = new Cycle(45);
        /// <summary>
        /// Initialized and TargetMovePosition are public fields the behaviour sets itself; nothing
        /// in this class reads them.
        /// </summary>
        public bool Initialized;
        public Microsoft.Xna.Framework.Vector3 TargetMovePosition;
        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class GravityAttackStore : AIStorage
    {
        /// <summary>
        /// The ramming timer is separate from the fire timer and built with 600, so ramming and
        /// firing are paced independently.
        /// </summary>
        private Cycle ramCycle = new Cycle(600);
        private Cycle fireCycle = new Cycle(45);

        public bool RammerTime { get; set; }
        public bool RamTickComplete()
        {
            return ramCycle.TickComplete();
        }

        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class CapacityAttackStore : AIStorage
    {
        private Cycle fireCycle = new Cycle(45);
        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class DefensiveAttackStore : AIStorage
    {
        private Cycle fireCycle = new Cycle(45);

        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }

    class StealthAttackStore : AIStorage
    {
        private Cycle fireCycle = new Cycle(45);
        public bool FireTickComplete()
        {
            return fireCycle.TickComplete();
        }
    }


    class OffensiveIdleStore : AIStorage
    {
        private Cycle randomFireCycle = new Cycle(180);

        public bool RandomFireTickComplete()
        {
            return randomFireCycle.TickComplete();
        }
    }

    class AgileIdleStore : AIStorage
    {
        public ControllerObject DancePartner { get; set; }
    }

    class SpeedIdleStore : AIStorage
    {
        private Cycle checkingCycle = new Cycle(90);

        public bool Checking { get; set; }
        public bool Initialized;
        public Microsoft.Xna.Framework.Vector3 TargetMovePosition;

        /// <summary>
        /// Restarts the checking cycle, letting a behaviour begin a fresh wait instead of
        /// continuing a partly elapsed one.
        /// </summary>
        public void ResetTimer()
        {
            checkingCycle.Reset();
        }
        public bool CheckingTickComplete()
        {
            return checkingCycle.TickComplete();
        }
    }

    /// <summary>
    /// This store has no state; it exists so the retreat behaviour still has an AIStorage instance
    /// of its own type.
    /// </summary>
    class OffensiveRetreatStore : AIStorage
    {
    }

    class AgileRetreatStore : AIStorage
    {
        /// <summary>
        /// Paces how often an agile retreat may flip GoLeft to pick a new sideways direction.
        /// </summary>
        private Cycle pickNewDirectionCycle = new Cycle(30);

        public bool GoLeft { get; set; }
        public bool PickNewDirectionTickComplete()
        {
            return pickNewDirectionCycle.TickComplete();
        }
    }
}

/*
 * Drives one enemy ControllerObject each frame by choosing an objective (idle, attack or retreat)
 * and then one per-configuration action for that objective. Update ages every target, re-rates
 * objectives when reevaluateCycle completes, re-picks the action when subCycle completes, and then
 * invokes whatever actionDelegate currently holds. FindTargets rebuilds the objective list around
 * the player, and RerateObjective scores each entry from health ratios, or from distance to the
 * origin for bosses. The chosen action reads its timers from aiStorage, which PickNewSubAction
 * replaces together with the delegate. Damage events set the Hit flag, which idle and stealth
 * actions react to.
 */
using System;
using System.Collections.Generic;
using AlnetixUtil;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Controllers.AI
{
    class AI
    {
        /// <summary>
        /// Preferred distance to the enemy. The attack actions hold the squared distance between
        /// 0.8 and 1.25 times its square, which is roughly 447 to 559 units.
        /// </summary>
        private const float desiredRange = 500;
        /// <summary>
        /// Lets the range checks compare against DistanceSquaredTo without a square root: 500 * 500
        /// = 250000.
        /// </summary>
        private const float desiredRangeSquared = desiredRange * desiredRange;
        private const int subCycleCap = 100;
        /// <summary>
        /// Number of Update calls an objective's target may go unseen before FindTargets drops it.
        /// </summary>
        private const int attentionSpan = 300;
        private delegate void ActionDelegate();

        /// <summary>
        /// A candidate goal: a type plus, for Attack and Retreat, the enemy it concerns. Importance
        /// is rewritten by RerateObjective on every reevaluation.
        /// </summary>
        private class Objective
        {
            /// <summary>
            /// Used only by the shared IDLE instance, which is the one objective built with a
            /// nonzero starting importance.
            /// </summary>
            private Objective(ObjectiveType type, float imp)
            {
                this.type = type;
                this.Importance = imp;
            }

            public Objective(ObjectiveType type)
            {
                this.type = type;
            }

            public Objective(ControllerObject enemy, ObjectiveType type)
            {
                this.target = new Target(enemy);
                this.type = type;
            }

            /// <summary>
            /// Stays 0 for targeted objectives until RerateObjective scores them. Idle objectives
            /// are never re-rated.
            /// </summary>
            public float Importance { get; set; }
            public enum ObjectiveType { Attack, Retreat, Idle }
            public Target target;
            public ObjectiveType type;
            /// <summary>
            /// A single static instance shared by every AI. Its importance of 0.1 is the bar any
            /// other objective must strictly beat in Reevaluate.
            /// </summary>
            public static Objective IDLE = new Objective(ObjectiveType.Idle, 0.1f);

            public bool IsAttack()
            {
                return this.type == ObjectiveType.Attack;
            }

            public bool IsRetreat()
            {
                return this.type == ObjectiveType.Retreat;
            }

            public bool IsIdle()
            {
                return this.type == ObjectiveType.Idle;
            }

            public bool HasTarget()
            {
                return this.target != null;
            }

            /// <summary>
            /// Two objectives match when their types are equal and either this one has no target or
            /// both name the same enemy instance. Reevaluate uses this to decide whether the goal
            /// really changed.
            /// </summary>
            public bool SameAs(Objective obj)
            {
                if (this.type == obj.type)
                {
                    if (!HasTarget())
                        return true;
                    else
                        return this.target.SameTarget(obj.target);
                }

                return false;
            }
        }

        /// <summary>
        /// Ties an objective to an enemy and counts the Update calls since the objective was
        /// created.
        /// </summary>
        private class Target
        {

            public Target(ControllerObject target)
            {
                this.Enemy = target;
                this.LastSeen = 0;
            }

            public ControllerObject Enemy { get; set; }
            /// <summary>
            /// Incremented by Update and reset only by FindTargets creating a fresh Target, so it
            /// measures time since the last sighting.
            /// </summary>
            public int LastSeen { get; set; }

            public bool SameTarget(Target obj)
            {
                return obj != null && this.Enemy == obj.Enemy;
            }
        }

        private List<Objective> objectives = new List<Objective>();
        /// <summary>
        /// Always points at an entry of objectives. FindTargets and Disable reset it to IDLE before
        /// anything else is chosen.
        /// </summary>
        private Objective currentObjective;
        /// <summary>
        /// Set or cleared by each Damaged event. Idle actions clear it once they react, and
        /// StealthAttack reads it without clearing it.
        /// </summary>
        private bool Hit;
        private Vector3 HitFromDirection;
        private Cycle reevaluateCycle;
        private Cycle subCycle;
        /// <summary>
        /// The per-frame behaviour invoked at the end of Update. It starts as PickNewSubAction, so
        /// the first Update call only chooses an action.
        /// </summary>
        private ActionDelegate actionDelegate;
        private ActionDelegate[] attackDelegates;
        private ActionDelegate[] retreatDelegates;
        private ActionDelegate[] idleDelegates;
        /// <summary>
        /// Per-action timers and state. Each action that casts this field has a matching branch in
        /// PickNewSubAction that creates a fresh store of that type.
        /// </summary>
        private AIStorage aiStorage;
        public ControllerObject Molecule { get; set; }
        private bool boss;
        public bool Enabled { get; set; }

        public AI(ControllerObject obj)
        {
            // A reevaluation cycle cap of 5 is the default when the caller gives none.
            this.Initialize(obj, 5);
        }

        public AI(ControllerObject obj, int cycleCap)
        {
            this.Initialize(obj, cycleCap);
        }

        /// <summary>
        /// Subscribes to the molecule's Damaged event, starts idle, and builds the two cycles and
        /// the action tables. The boss flag is read once here, so later changes to IsBoss are not
        /// seen.
        /// </summary>
        private void Initialize(ControllerObject obj, int cycleCap)
        {
            this.Molecule = obj;
            Molecule.Damaged += new ControllerObjectDamagedEventHandler(Molecule_Damaged);
            objectives.Add(currentObjective = Objective.IDLE);
            this.reevaluateCycle = new Cycle(cycleCap);
            this.subCycle = new Cycle(AI.subCycleCap);
            // These tables are used only for the random fallback in PickNewSubAction, so their
            // order does not affect which action runs.
            this.attackDelegates = new ActionDelegate[]{this.OffensiveAttack,
                                                        this.AgileAttack,
                                                        this.SpeedAttack,
                                                        this.GravityAttack,
                                                        this.CapacityAttack,
                                                        this.DefensiveAttack,
                                                        this.StealthAttack};
            this.retreatDelegates = new ActionDelegate[]{this.OffensiveRetreat,
                                                         this.AgileRetreat,
                                                         this.SpeedRetreat,
                                                         this.GravityRetreat,
                                                         this.CapacityRetreat,
                                                         this.DefensiveRetreat,
                                                         this.StealthRetreat};
            this.idleDelegates = new ActionDelegate[]{this.OffensiveIdle,
                                                      this.AgileIdle,
                                                      this.SpeedIdle,
                                                      this.GravityIdle,
                                                      this.CapacityIdle,
                                                      this.DefensiveIdle,
                                                      this.StealthIdle};
            // With the delegate set to the picker, the first Update call selects an idle action
            // and its storage, and real behaviour begins on the following call.
            this.actionDelegate = this.PickNewSubAction;
            this.boss = this.Molecule.IsBoss;
            this.Enabled = true;
        }

        /// <summary>
        /// An event naming another receiver sets Hit back to false. The shot direction is stored
        /// only when this molecule was hit.
        /// </summary>
        private void Molecule_Damaged(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection)
        {
            this.Hit = this.Molecule == damageReceiver;
            if (this.Hit)
                this.HitFromDirection = shotDirection;
        }

        /// <summary>
        /// Ageing runs before reevaluation, so FindTargets sees the updated LastSeen counts. The
        /// action runs last, so it uses the objective and storage chosen this same call.
        /// </summary>
        public void Update()
        {
            foreach (Objective o in this.objectives)
                if (o.HasTarget())
                    o.target.LastSeen++;

            if (reevaluateCycle.TickComplete())
                Reevaluate();

            if (subCycle.TickComplete())
                this.PickNewSubAction();

            this.actionDelegate();
        }

        /// <summary>
        /// FindTargets resets currentObjective to IDLE. The loop then keeps the first objective
        /// whose fresh score strictly beats the best seen so far. An Attack and a Retreat with
        /// equal scores resolve to Attack, because Attack is added first.
        /// </summary>
        private void Reevaluate()
        {

            Objective oldObjective = currentObjective;

            FindTargets();
            foreach (Objective objective in this.objectives)
                if (this.RerateObjective(objective) > currentObjective.Importance)
                    currentObjective = objective;

            // A real change of goal restarts the sub-action timer and picks an action at once, so
            // the molecule does not keep running an action meant for the old objective.
            if (!oldObjective.SameAs(currentObjective))
            {
                subCycle.Reset();
                this.PickNewSubAction();
            }
        }

        /// <summary>
        /// First tries the action matching the molecule's ConfigType for the current objective
        /// type. A ConfigType outside the seven handled cases clears chosen. Either way the storage
        /// is then rebuilt for whatever delegate ended up selected.
        /// </summary>
        private void PickNewSubAction()
        {
            bool chosen;
            if (chosen = RandomHelper.ChanceOf(1))
                switch (currentObjective.type)
                {
                    case Objective.ObjectiveType.Attack:
                        switch (this.Molecule.ConfigType)
                        {
                            case AlnetixUtil.ConfigType.Attack:
                                actionDelegate = OffensiveAttack;
                                break;
                            case AlnetixUtil.ConfigType.Agility:
                                actionDelegate = AgileAttack;
                                break;
                            case AlnetixUtil.ConfigType.Speed:
                                actionDelegate = SpeedAttack;
                                break;
                            case AlnetixUtil.ConfigType.Gravity:
                                actionDelegate = GravityAttack;
                                break;
                            case AlnetixUtil.ConfigType.Capacity:
                                actionDelegate = CapacityAttack;
                                break;
                            case AlnetixUtil.ConfigType.Defense:
                                actionDelegate = DefensiveAttack;
                                break;
                            case AlnetixUtil.ConfigType.Stealth:
                                actionDelegate = StealthAttack;
                                break;
                            default:
                                chosen = false;
                                break;
                        }
                        break;
                    case Objective.ObjectiveType.Idle:
                        switch (this.Molecule.ConfigType)
                        {
                            case AlnetixUtil.ConfigType.Attack:
                                actionDelegate = OffensiveIdle;
                                break;
                            case AlnetixUtil.ConfigType.Agility:
                                actionDelegate = AgileIdle;
                                break;
                            case AlnetixUtil.ConfigType.Speed:
                                actionDelegate = SpeedIdle;
                                break;
                            case AlnetixUtil.ConfigType.Gravity:
                                actionDelegate = GravityIdle;
                                break;
                            case AlnetixUtil.ConfigType.Capacity:
                                actionDelegate = CapacityIdle;
                                break;
                            case AlnetixUtil.ConfigType.Defense:
                                actionDelegate = DefensiveIdle;
                                break;
                            case AlnetixUtil.ConfigType.Stealth:
                                actionDelegate = StealthIdle;
                                break;
                            default:
                                chosen = false;
                                break;
                        }
                        break;
                    case Objective.ObjectiveType.Retreat:
                        switch (this.Molecule.ConfigType)
                        {
                            case AlnetixUtil.ConfigType.Attack:
                                actionDelegate = OffensiveRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Agility:
                                actionDelegate = AgileRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Speed:
                                actionDelegate = SpeedRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Gravity:
                                actionDelegate = GravityRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Capacity:
                                actionDelegate = CapacityRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Defense:
                                actionDelegate = DefensiveRetreat;
                                break;
                            case AlnetixUtil.ConfigType.Stealth:
                                actionDelegate = StealthRetreat;
                                break;
                            default:
                                chosen = false;
                                break;
                        }
                        break;
                }
            // Fallback to any action of the objective's kind, picked by a random index into the
            // matching table.
            if (!chosen)
                switch (currentObjective.type)
                {
                    case Objective.ObjectiveType.Attack:
                        actionDelegate = attackDelegates[RandomHelper.Random(attackDelegates.Length)];
                        break;
                    case Objective.ObjectiveType.Idle:
                        actionDelegate = idleDelegates[RandomHelper.Random(idleDelegates.Length)];
                        break;
                    case Objective.ObjectiveType.Retreat:
                        actionDelegate = retreatDelegates[RandomHelper.Random(retreatDelegates.Length)];
                        break;
                }

            // Delegates compare equal when they share the same target and method, so these tests
            // identify the selected action. Actions with no branch here never read aiStorage, so
            // they keep the previous store untouched.
            if (actionDelegate == this.OffensiveAttack)
                this.aiStorage = new OffensiveAttackStore();
            else if (actionDelegate == this.AgileAttack)
                this.aiStorage = new AgileAttackStore();
            else if (actionDelegate == this.SpeedAttack)
                this.aiStorage = new SpeedAttackStore();
            else if (actionDelegate == this.DefensiveAttack)
                this.aiStorage = new DefensiveAttackStore();
            else if (actionDelegate == this.GravityAttack)
                this.aiStorage = new GravityAttackStore();
            else if (actionDelegate == this.CapacityAttack)
                this.aiStorage = new CapacityAttackStore();
            else if (actionDelegate == this.StealthAttack)
                this.aiStorage = new StealthAttackStore();
            else if (actionDelegate == this.OffensiveIdle)
                this.aiStorage = new OffensiveIdleStore();
            else if (actionDelegate == this.AgileIdle)
                this.aiStorage = new AgileIdleStore();
            else if (actionDelegate == this.SpeedIdle)
                this.aiStorage = new SpeedIdleStore();
            else if (actionDelegate == this.AgileRetreat)
                this.aiStorage = new AgileRetreatStore();
        }

        /// <summary>
        /// Rebuilds the objective list from scratch. It keeps recent targeted objectives, adds
        /// fresh Attack and Retreat objectives for a spotted player, and re-appends the kept ones
        /// that the fresh set does not duplicate.
        /// </summary>
        private void FindTargets()
        {
            // Only targeted objectives younger than attentionSpan survive. For example, a target
            // unseen for 300 Update calls is forgotten here.
            List<Objective> oldObjectives = this.objectives.FindAll(delegate(Objective obj) { return obj.target != null && obj.target.LastSeen < AI.attentionSpan; });
            this.objectives.Clear();
            // Resetting currentObjective to IDLE here is what lets Reevaluate rank everything from
            // the 0.1 baseline.
            objectives.Add(currentObjective = Objective.IDLE);

            ControllerObject[] potentialTargets = new ControllerObject[]{ GameWorld.Player.PlayerObject };
            foreach (ControllerObject c in potentialTargets)
            {
                // Since && binds tighter than ||, a boss always detects the player. Others need
                // the player within 300 units, in the front half, and a passed chance roll whose
                // argument falls as Stealth rises; Stealth 3 gives 1 - 3/15 = 0.8.
                if ((this.boss ||
                    this.Molecule.DistanceSquaredTo(c) < 300*300 &&
                    this.WithinConeOfAngle(MathHelper.PiOver2, c) &&
                    RandomHelper.ChanceOf(1f - c.Stealth / 15f)))
                {
                    objectives.AddRange(new Objective[]{new Objective(c, Objective.ObjectiveType.Attack),
                                    new Objective(c, Objective.ObjectiveType.Retreat)});
                }
            }


            // A kept objective is dropped when a fresh one has the same enemy and type. A new
            // sighting therefore replaces it and restarts its LastSeen count at 0.
            foreach (Objective oldObj in oldObjectives)
                if (!objectives.Exists(delegate(Objective obj) { return oldObj.target.SameTarget(obj.target) && oldObj.type == obj.type; }))
                    objectives.Add(oldObj);
        }

        /// <summary>
        /// Writes the new score back into the objective and returns it. Idle scores are left as
        /// they were.
        /// </summary>
        private float RerateObjective(Objective objective)
        {
            switch (objective.type)
            {
                case Objective.ObjectiveType.Attack:
                    ControllerObject enemy = objective.target.Enemy;
                    // Grows as the enemy loses health. At MaxHealth 100 and Health 50 the score is
                    // 2. The 1e-9 keeps a zero-health enemy from dividing by zero and yields about
                    // 1e11 instead.
                    objective.Importance = enemy.MaxHealth / (enemy.Health + 1e-9f);
                    break;
                case Objective.ObjectiveType.Retreat:
                    if (boss)
                        objective.Importance = Molecule.Position.LengthSquared() > 90000 ? 1000 : 0;
                    else
                        objective.Importance = Molecule.MaxHealth / (Molecule.Health + 1e-9f);
                    break;
                case Objective.ObjectiveType.Idle:
                    break;
            }
            return objective.Importance;
        }

        #region Attacks
        /// <summary>
        /// Faces the enemy and, while it is in the front half, moves to stay inside the 0.8 to 1.25
        /// band of desiredRangeSquared. It fires whenever the store's fire timer completes, even
        /// when the enemy is behind.
        /// </summary>
        private void OffensiveAttack()
        {
            ControllerObject enemy = currentObjective.target.Enemy;
            Vector3 fireVector = enemy.Position - Molecule.Position;
            Molecule.TurnTowardDirection(fireVector);

            if (WithinConeOfAngle(MathHelper.PiOver2, enemy))
            {
                float lenSqr = Molecule.DistanceSquaredTo(enemy);
                // The band is 200000 to 312500 in squared units, so the molecule stops anywhere
                // between about 447 and 559 units from the enemy.
                if (lenSqr > desiredRangeSquared * 1.25f)
                    Molecule.MoveForward();
                else if (lenSqr < desiredRangeSquared * 0.8f)
                    Molecule.MoveBackward();
                else
                    Molecule.Stop();
            }

            if (((OffensiveAttackStore)aiStorage).FireTickComplete())
                Molecule.Fire(fireVector);
        }

        /// <summary>
        /// Tries to reach a point just behind the enemy, then faces the enemy from there. It fires
        /// only from the enemy's rear side and only when the store's timer allows.
        /// </summary>
        private void AgileAttack()
        {
            ControllerObject enemy = currentObjective.target.Enemy;
            // The goal point lies 10 units behind the enemy along its ForwardDirection.
            Vector3 position = enemy.Position - 10 * enemy.ForwardDirection;
            Vector3 fireVector = Vector3.Normalize(enemy.Position - Molecule.Position);


            Vector3 posRelativeToEnemy = enemy.Position - Molecule.Position;
            // Within 10 units (100 squared) and lined up behind an enemy facing away, the molecule
            // strafes left instead of approaching further.
            if (posRelativeToEnemy.LengthSquared() < 100f && Vector3.Dot(Vector3.Normalize(enemy.Position - Molecule.Position), enemy.ForwardDirection) > 0.2)
                Molecule.MoveLeft();
            else
            if ((position - Molecule.Position).LengthSquared() > 4f)
            {
                Molecule.TurnTowardDirection(position - Molecule.Position);
                // Pi/12 is a 15 degree half-angle. Beyond 2 units from the goal (4 squared) it
                // only drives forward once nearly facing the goal, and otherwise stops to turn.
                if (WithinConeOfAngle(MathHelper.Pi / 12, position))
                    Molecule.MoveForward();
                else
                    Molecule.Stop();
            }
            else
            {
                Molecule.Stop();
                Molecule.TurnTowardDirection(fireVector);
            }
            
            // A positive dot product means the enemy's forward points away from the molecule, so
            // shots are taken only from behind the enemy.
            if (Vector3.Dot(fireVector, enemy.ForwardDirection) > 0 && ( ( AgileAttackStore )this.aiStorage).FireTickComplete())
                Molecule.Fire(fireVector);
        }

        /// <summary>
        /// Circles the enemy by hopping between random points 50 units from it. It fires freely at
        /// short range, with no timer from storage.
        /// </summary>
        private void SpeedAttack()
        {
            ControllerObject enemy = currentObjective.target.Enemy;
            SpeedAttackStore store = (SpeedAttackStore)this.aiStorage;
            Vector3 position = store.TargetMovePosition;

            // The assignment inside the condition marks the store initialized and evaluates true,
            // so the first call always picks a starting point.
            if (!store.Initialized)
                if (store.Initialized = true)
                    position = enemy.Position + 50 * RandomHelper.RandomNormalizedVector3();
            
            if((position - Molecule.Position).LengthSquared() < 25)
            {
                Vector3 enemyDir = Vector3.Normalize(enemy.Position - Molecule.Position);
                // Once within 5 units of the current point, it redraws points until the direction
                // to the new point is within about 37 degrees (cosine 0.8) of the direction to the
                // enemy.
                while (Vector3.Dot(Vector3.Normalize(position  - Molecule.Position), enemyDir) < .8)
                    position = enemy.Position + 50 * RandomHelper.RandomNormalizedVector3();
            }

            store.TargetMovePosition = position;

            Molecule.TurnTowardDirection(position - Molecule.Position);
            if (WithinConeOfAngle(MathHelper.PiOver2, position))
                Molecule.MoveForward();

            Vector3 posToTarget = enemy.WeaponPosition - Molecule.Position;
            // Fires whenever the enemy's WeaponPosition is within 30 units (900 squared) and the
            // enemy is in the front half.
            if (posToTarget.LengthSquared() < 30 * 30 && WithinConeOfAngle(MathHelper.PiOver2, enemy))
                Molecule.Fire(enemy.Position - Molecule.Position);
        }

        /// <summary>
        /// Alternates between ramming and standoff phases. Every completed ram tick flips
        /// RammerTime.
        /// </summary>
        private void GravityAttack()
        {
            GravityAttackStore store = (GravityAttackStore)this.aiStorage;
            ControllerObject enemy = currentObjective.target.Enemy;
            Vector3 fireVector = enemy.Position - Molecule.Position;
            Molecule.TurnTowardDirection(fireVector);

            // While ramming, it drives straight at the enemy and never fires. In the standoff
            // phase it keeps the usual range band and fires on the store's timer. Both phases act
            // only while the enemy is in the front half.
            if (store.RamTickComplete())
                store.RammerTime = !store.RammerTime;

            if (WithinConeOfAngle(MathHelper.PiOver2, enemy))
            {
                if (store.RammerTime)
                    Molecule.MoveForward();
                else
                {
                    float lenSqr = Molecule.DistanceSquaredTo(enemy);
                    if (lenSqr > desiredRangeSquared * 1.25f)
                        Molecule.MoveForward();
                    else if (lenSqr < desiredRangeSquared * 0.8f)
                        Molecule.MoveBackward();
                    else
                        Molecule.Stop();

                    if (store.FireTickComplete())
                        Molecule.Fire(fireVector);
                }
            }
        }

        /// <summary>
        /// Same range-keeping and timed fire as OffensiveAttack, but paced by a
        /// CapacityAttackStore.
        /// </summary>
        private void CapacityAttack()
        {
            ControllerObject enemy = currentObjective.target.Enemy;
            Vector3 fireVector = enemy.Position - Molecule.Position;
            Molecule.TurnTowardDirection(fireVector);

            if (WithinConeOfAngle(MathHelper.PiOver2, enemy))
            {
                float lenSqr = Molecule.DistanceSquaredTo(enemy);
                if (lenSqr > desiredRangeSquared * 1.25f)
                    Molecule.MoveForward();
                else if (lenSqr < desiredRangeSquared * 0.8f)
                    Molecule.MoveBackward();
                else
                    Molecule.Stop();
            }

            if (((CapacityAttackStore)this.aiStorage).FireTickComplete())
                Molecule.Fire(fireVector);
        }

        /// <summary>
        /// Stays in place, turning toward the enemy and firing on the store's timer.
        /// </summary>
        private void DefensiveAttack()
        {
            Vector3 fireVector = currentObjective.target.Enemy.Position - Molecule.Position;
            Molecule.TurnTowardDirection(fireVector);

            if (((DefensiveAttackStore)this.aiStorage).FireTickComplete())
                Molecule.Fire(fireVector);
        }

        /// <summary>
        /// Keeps the usual range band but fires only when the enemy faces away. Being hit swaps the
        /// delegate to StealthRetreat until the next pick, without changing aiStorage or clearing
        /// Hit.
        /// </summary>
        private void StealthAttack()
        {
            if (Hit)
            {
                actionDelegate = StealthRetreat;
                return;
            }
            ControllerObject enemy = currentObjective.target.Enemy;
            Vector3 fireVector = Vector3.Normalize(enemy.Position - Molecule.Position);
            Molecule.TurnTowardDirection(fireVector);

            if (WithinConeOfAngle(MathHelper.PiOver2, enemy))
            {
                float lenSqr = Molecule.DistanceSquaredTo(enemy);
                if (lenSqr > desiredRangeSquared * 1.25f)
                    Molecule.MoveForward();
                else if (lenSqr < desiredRangeSquared * 0.8f)
                    Molecule.MoveBackward();
                else
                    Molecule.Stop();
            }

            // The normalized fireVector makes the dot product depend only on direction, as in
            // AgileAttack.
            if (Vector3.Dot(fireVector, enemy.ForwardDirection) > 0 && ((StealthAttackStore)this.aiStorage).FireTickComplete())
                Molecule.Fire(fireVector);
        }
        #endregion

        #region Idle
        /// <summary>
        /// Shared idle behaviour. After a hit it spends one call turning toward the stored shot
        /// direction. Otherwise it halts forward and backward motion and drifts left while turning
        /// toward right plus a random share of up.
        /// </summary>
        private void Idle()
        {
            if (Hit)
            {
                Molecule.TurnTowardDirection(HitFromDirection);
                Hit = false;
                return;
            }
            Molecule.StopForwardBackward();
            Molecule.TurnTowardDirection(Molecule.RightDirection + (RandomHelper.Random(255) / 255f) * Molecule.UpDirection);
            Molecule.MoveLeft();
        }

        /// <summary>
        /// Holds still and fires in a random direction whenever the store's random-fire timer
        /// completes. A hit only turns it, for one call.
        /// </summary>
        private void OffensiveIdle()
        {
            if (Hit)
            {
                Molecule.TurnTowardDirection(HitFromDirection);
                Hit = false;
                return;
            }
            Molecule.Stop();
            if (((OffensiveIdleStore)this.aiStorage).RandomFireTickComplete())
                Molecule.Fire(RandomHelper.RandomVector3(1));
        }

        /// <summary>
        /// Moves only in reaction to a hit, by turning toward the shot direction. Unlike the other
        /// idles it does not return afterwards, though nothing follows.
        /// </summary>
        private void AgileIdle()
        {
            AgileIdleStore store = (AgileIdleStore)this.aiStorage;
            if (Hit)
            {
                Molecule.TurnTowardDirection(HitFromDirection);
                Hit = false;
            }
            
        }

        /// <summary>
        /// Wanders between random points within 30 units of its current position. A hit freezes the
        /// wandering until the store's checking timer completes.
        /// </summary>
        private void SpeedIdle()
        {
            SpeedIdleStore store = (SpeedIdleStore)this.aiStorage;
            if (Hit)
            {
                Molecule.TurnTowardDirection(HitFromDirection);
                Hit = false;
                store.ResetTimer();
                store.Checking = true;
                return;
            }

            // While Checking, each call just polls the timer, and Checking stays true until
            // CheckingTickComplete reports completion.
            if (store.Checking)
            {
                store.Checking = !store.CheckingTickComplete();
                return;
            }

            Vector3 position = store.TargetMovePosition;
            // The short-circuit sets Initialized on the first call and picks a point then.
            // Afterwards a new point is picked only when the molecule gets within 5 units (25
            // squared) of the old one.
            if ((!store.Initialized  && (store.Initialized = true)) || (position - Molecule.Position).LengthSquared() < 25)
                position = Molecule.Position + 30 * RandomHelper.RandomNormalizedVector3();

            store.TargetMovePosition = position;
            Molecule.TurnTowardDirection(position - Molecule.Position);
            if (WithinConeOfAngle(MathHelper.PiOver2, position))
                Molecule.MoveForward();
        }

        /// <summary>
        /// GravityIdle, CapacityIdle, DefensiveIdle and StealthIdle all use the shared Idle
        /// behaviour.
        /// </summary>
        private void GravityIdle()
        {
            Idle();
            return;
        }

        private void CapacityIdle()
        {
            Idle();
            return;
        }

        private void DefensiveIdle()
        {
            Idle();
            return;
        }

        private void StealthIdle()
        {
            Idle();
            return;
        }
        #endregion

        #region Retreat
        /// <summary>
        /// Faces the origin and moves forward while the origin is in the front half and the
        /// molecule is farther than about 295.8 units (87500 squared) from it.
        /// </summary>
        private void BossRetreat()
        {
            Molecule.TurnTowardDirection(-Molecule.Position);
            if (WithinConeOfAngle(MathHelper.PiOver2, Vector3.Zero))
            {
                double lenSqr = Molecule.Position.LengthSquared();
                // 87500 is slightly below the 90000 threshold in RerateObjective, so a retreating
                // boss keeps moving until a little inside the 300-unit radius where retreat stops
                // scoring.
                if (lenSqr > 87500)
                    Molecule.MoveForward();
                else
                    Molecule.Stop();
            }
            return;
        }

        /// <summary>
        /// Backs away from the enemy while still facing it, and fires every call with no timer.
        /// </summary>
        private void OffensiveRetreat()
        {
            ControllerObject enemy = currentObjective.target.Enemy;
            Vector3 fireVector = enemy.Position - Molecule.Position;

            // A far boss faces away from the origin and reverses toward it. Reversing happens only
            // while the origin lies behind.
            if (boss && Molecule.Position.LengthSquared() > 87500)
            {
                Molecule.TurnTowardDirection(Molecule.Position);
                if (!WithinConeOfAngle(MathHelper.PiOver2, Vector3.Zero))
                    Molecule.MoveBackward();
            }
            else
            {
                Molecule.TurnTowardDirection(fireVector);
                if (WithinConeOfAngle(MathHelper.PiOver2, enemy))
                    Molecule.MoveBackward();
            }

            Molecule.Fire(fireVector);
        }

        /// <summary>
        /// Turns away from the player and moves off while the enemy is outside the front half. It
        /// also strafes to a side that the store re-rolls whenever its direction timer completes.
        /// </summary>
        private void AgileRetreat()
        {
            AgileRetreatStore store = (AgileRetreatStore)this.aiStorage;

            if (boss && Molecule.Position.LengthSquared() > 87500)
            {
                // Turning toward -Position faces the origin. Forward motion is applied only while
                // the origin is inside the front half.
                Molecule.TurnTowardDirection(-Molecule.Position);
                if (WithinConeOfAngle(MathHelper.PiOver2, Vector3.Zero))
                    Molecule.MoveForward();
            }
            else
            {
                // FindTargets only ever targets the player, so facing away from the player and
                // checking the objective's enemy refer to the same object.
                Molecule.TurnTowardDirection(Molecule.Position - GameWorld.Player.PlayerObject.Position);
                if (!WithinConeOfAngle(MathHelper.PiOver2, currentObjective.target.Enemy))
                    Molecule.MoveForward();
            }

            // The chosen side persists in the store between re-rolls, so the strafe direction
            // stays steady between timer ticks.
            if (store.PickNewDirectionTickComplete())
                store.GoLeft = RandomHelper.ChanceOf(0.5);
            if (store.GoLeft)
                Molecule.MoveLeft();
            else
                Molecule.MoveRight();
        }

        /// <summary>
        /// Same homing and flee logic as AgileRetreat, without strafing.
        /// </summary>
        private void SpeedRetreat()
        {
            if (boss && Molecule.Position.LengthSquared() > 87500)
            {
                Molecule.TurnTowardDirection(-Molecule.Position);
                if (WithinConeOfAngle(MathHelper.PiOver2, Vector3.Zero))
                    Molecule.MoveForward();
            }
            else
            {
                Molecule.TurnTowardDirection(Molecule.Position - GameWorld.Player.PlayerObject.Position);
                if (!WithinConeOfAngle(MathHelper.PiOver2, currentObjective.target.Enemy))
                    Molecule.MoveForward();
            }
            return;
        }

        /// <summary>
        /// GravityRetreat, CapacityRetreat, DefensiveRetreat and StealthRetreat all use
        /// SpeedRetreat's behaviour.
        /// </summary>
        private void GravityRetreat()
        {
            SpeedRetreat();
            return;
        }

        private void CapacityRetreat()
        {
            SpeedRetreat();
            return;
        }

        private void DefensiveRetreat()
        {
            SpeedRetreat();
            return;
        }

        private void StealthRetreat()
        {
            SpeedRetreat();
            return;
        }
        #endregion

        public void Enable()
        {
            this.Enabled = true;
            return;
        }

        /// <summary>
        /// Forgets every objective and falls back to IDLE, then picks an idle action so the next
        /// Update runs idle behaviour. Finally it stops the molecule.
        /// </summary>
        public void Disable()
        {
            this.Enabled = false;
            this.objectives.Clear();
            objectives.Add(currentObjective = Objective.IDLE);
            PickNewSubAction();
            this.Molecule.Stop();
            return;
        }

        /// <summary>
        /// Position at a given time for a stationary point, returned unchanged.
        /// </summary>
        public static Vector3 posAt(Vector3 pos, float time)
        {
            return pos;
        }

        public static Vector3 posAt(Vector3 pos, Vector3 vel, float time)
        {
            return pos + vel * time;
        }

        /// <summary>
        /// Constant-acceleration position. For example, pos 0, vel 1, acc 2 on x at time 3 gives 0
        /// + 3 + 2*9/2 = 12.
        /// </summary>
        public static Vector3 posAt(Vector3 pos, Vector3 vel, Vector3 acc, float time)
        {
            return pos + vel * time + acc * time * time / 2;
        }

        /// <summary>
        /// Straight-line distance divided by speed. A speed of 0 gives an infinite or NaN float,
        /// not an exception.
        /// </summary>
        public static float travelTime(Vector3 destination, Vector3 origin, float speed)
        {
            return (destination - origin).Length() / speed;
        }

        public bool WithinConeOfAngle(float angle, ControllerObject target)
        {
            return WithinConeOfAngle(angle, target.Position);
        }

        /// <summary>
        /// The angle is a half-angle: the test passes when the target's direction is within that
        /// angle of ForwardDirection. With PiOver2 the cosine is about 0, so any point in the front
        /// half passes.
        /// </summary>
        public bool WithinConeOfAngle(float angle, Vector3 position)
        {
            return Vector3.Dot(this.Molecule.ForwardDirection, Vector3.Normalize(position - Molecule.Position)) > Math.Cos(angle);
        }

        /// <summary>
        /// The offset is not normalized, so the result scales with the distance to the target.
        /// </summary>
        private double CosTo(ControllerObject target)
        {
            return Vector3.Dot(this.Molecule.ForwardDirection, target.Position - Molecule.Position);
        }

        /// <summary>
        /// Moves toward a point along whichever body axis is closest to the direction: forward,
        /// backward, left or right. It faces accordingly, turning to a perpendicular when strafing.
        /// </summary>
        private void AgileMoveTowards(Vector3 position)
        {
            Vector3 direction = position - Molecule.Position;
            direction.Normalize();

            Molecule.TurnTowardDirection(direction);
            // Each pair is a value and its negation (d1 = -d2, d4 = -d3). The comparisons below
            // therefore reduce to sign tests on the right and forward components.
            float d1 = Vector3.Dot(-Molecule.RightDirection, direction);
            float d2 = Vector3.Dot(Molecule.RightDirection, direction);
            float d3 = Vector3.Dot(Molecule.ForwardDirection, direction);
            float d4 = Vector3.Dot(-Molecule.ForwardDirection, direction);
            // Example: a direction with left part 0.9 and forward part 0.3 gives d1 = 0.9 > d3 =
            // 0.3, so the molecule turns to the cross-product direction and strafes left.
            if (d1 > d2)
                if (d3 > d4)
                    if (d1 > d3)
                    {
                        Molecule.TurnTowardDirection(Vector3.Cross(direction, Molecule.UpDirection));
                        Molecule.MoveLeft();
                    }
                    else
                    {
                        Molecule.TurnTowardDirection(direction);
                        Molecule.MoveForward();
                    }
                else if (d1 > d4)
                {
                    Molecule.TurnTowardDirection(Vector3.Cross(direction, Molecule.UpDirection));
                    Molecule.MoveLeft();
                }
                else
                {
                    Molecule.TurnTowardDirection(direction);
                    Molecule.MoveBackward();
                }
            else
                if (d3 > d4)
                    if (d2 > d3)
                    {
                        Molecule.TurnTowardDirection(Vector3.Cross(Molecule.UpDirection, direction));
                        Molecule.MoveRight();
                    }
                    else
                    {
                        Molecule.TurnTowardDirection(direction);
                        Molecule.MoveForward();
                    }
                else if (d2 > d4)
                {
                    Molecule.TurnTowardDirection(Vector3.Cross(Molecule.UpDirection, direction));
                    Molecule.MoveRight();
                }
                else
                {
                    Molecule.TurnTowardDirection(direction);
                    Molecule.MoveBackward();
                }
            
        }
    }
}

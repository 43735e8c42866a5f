using System;
using System.Linq;
using Microsoft.Xna.Framework;
using AlnetixUtil;
using Alnetix.World.GameObjects;
using Alnetix.World.Controllers;

namespace Alnetix.World.Generators
{
    /// <summary>
    /// A generator responsible for creating enemies and the boss enemy. While mostly similar to the ItemsGenerator,
    /// additional processing goes on with regards to controlling the number of objects spawned as well as how much energy
    /// and which items are given to them.
    /// </summary>
    class EnemiesGenerator : Generator
    {
        /// <summary>
        /// The scale at which atoms are added into the pool to define stats.
        /// </summary>
        private const int STAT_SCALE = 5;

        /// <summary>
        /// The maximum enemies in the game world at any given time.
        /// </summary>
        private const int MAX_ENEMIES = 10;

        /// <summary>
        /// How many items to generate every GENERATE_UPDATE_TIME so that the soft cap won't be passed.
        /// </summary>
        private const int GENERATE_RATE = 1;

        /// <summary>
        /// The maximum distance the player must travel before more enemies are spawned.
        /// </summary>
        private const int REGENERATE_DISTANCE = 500;

        /// <summary>
        /// The difficulty this generator was created with.
        /// </summary>
        private DifficultyLevel mDifficulty;

        /// <summary>
        /// A record of which bosses were killed in the past. Use these records to determine if more bosses should
        /// be spawned. There is only one instance of each boss ever per profile.
        /// </summary>
        private bool[] mBossKilledRecord;

        /// <summary>
        /// The dimension this generator is currently working in.
        /// </summary>
        private Dimension mDimension;

        /// <summary>
        /// A cached (inverted) version of the current difficulty
        /// </summary>
        private int mDifficultyInvFactor;

        /// <summary>
        /// Initializes a new instance of this generator for enemies.
        /// </summary>
        public EnemiesGenerator(DifficultyLevel difficulty)
            : base(MAX_ENEMIES + (((int)(difficulty) * (int)(difficulty))), (int)(Math.Max(1, ((int)(difficulty) / 2f))), REGENERATE_DISTANCE)
        {
            // The base call gets 10 + difficulty squared (14 at difficulty 2) and max(1,
            // difficulty / 2) truncated (1 at difficulty 3).
            mDifficulty = difficulty;
            // 5 - difficulty, e.g. 3 at difficulty 2.
            mDifficultyInvFactor = 5 - (int)(mDifficulty);
            mDimension = GameWorld.Dimension;
            // This holds the player's array itself, so kills recorded there later are seen here.
            mBossKilledRecord = GameWorld.Player.BossKilledRecords;
        }

        public sealed override void GenerateLevel()
        {
            // A new level only gets a boss. Regular enemies come later from Update as the player
            // travels.
            ReloadLevel();
        }

        public sealed override void ReloadLevel()
        {
            //Generate a boss based on the element of the currently loaded dimension.
            ConfigType type = mDimension.NewPrimaryType;

            //Don't generate boss if we've killed it already.
            if (mBossKilledRecord[(int)type])
            {
                // No boss is made and no dimension energy is used.
                return;
            }

            //Compute the new pool of energy that we have. (50 is subtracted to allow the user to naturally defeat the boss with at least a few particles.
            int bossPool = Math.Min(50, mDimension.NewRemainingEnergy);
            // At most 50 is taken. With 30 remaining, the pool is 30 and 0 is left.
            mDimension.NewRemainingEnergy -= bossPool;

            // The boss always spawns at the same fixed point.
            ControllerObject boss = new ControllerObject(type, new Vector3(0, 0, 300), bossPool, false, true);
            GenerateBossStats(boss);

            //The base element:
            boss.AddConfig(GameWorld.Player.Inventory.Get(0, 1).ClusterConfig);

            //Add a stabilized color since bosses are supposed to be tough
            boss.AddConfig(GameWorld.Player.Inventory.Get(2, 2).ClusterConfig);

            // Five random configs are added on top of the two fixed ones.
            for (int i = 0; i < 5; i++)
            {
                boss.AddConfig(GameWorld.Player.Inventory.Get(
                                RandomHelper.Random(ConfigTypeHelper.NumAtoms),
                                RandomHelper.Random(ConfigTypeHelper.NumAtoms)
                            ).ClusterConfig);
            }

            //Update the particles
            boss.ParticlesManager.UpdateBond();

            //Add the generated bos
            GameWorld.PhysicsEngine.Add(boss);
            // Each reload that spawns a boss replaces GameWorld.Boss.
            GameWorld.Boss = boss;
            GameWorld.AIManager.AddAI(boss);
        }

        /// <summary>
        /// A helper function that computes an integer with respect to the current difficulty.
        /// </summary>
        /// <param name="value">The initial value.</param>
        /// <returns>The new value divided inversely by the difficulty and clamped to be non-zero.</returns>
        private int GetRandom(int value)
        {
            // The range runs from value/10 up to (value/5) times difficulty, each kept at least 1.
            // For example, 100 at difficulty 3 gives Random(10, 60).
            return RandomHelper.Random(Math.Max(1, value / 10), Math.Max(1, value / 5) * (int)mDifficulty);
        }

        /// <summary>
        /// A helper function that determines how much new energy should be spawned based on 
        /// the passed type, dimension energy ratio, and current player location.
        /// </summary>
        /// <param name="configType">The type of the generated object.</param>
        /// <returns>The energy factor to use when determining energy count.</returns>
        private int GetEnergyFactor(ConfigType configType)
        {
            // Energy falls with distance from the center. A ratio of 0.5 at difficulty 2 and
            // distance 1000 gives 5.
            return (int)(mDimension.GetEnergyGeneratedRatio(configType) * (int)(mDifficulty) * 5000 /
                GameWorld.Player.PlayerObject.DistanceFromCenter);
        }

        /// <summary>
        /// The heart and soul of this class. Generates a new controller object for the game world.
        /// </summary>
        private void GenerateControllerObject(Vector3 position)
        {
            //Randomly determine how much energy this object will have as well as its composition.
            ConfigType type = GetRandomConfigType();
            int energyFactor = GetEnergyFactor(type);
            int pool = GetRandom(energyFactor);

            //Check the new energy we've got and see how much energy we can use to "compress" into this controllerobject
            if (GameWorld.Dimension.NewRemainingEnergy < pool)
            {
                // The spawn is skipped without using any energy when the dimension cannot pay for
                // the pool.
                return;
            }
            GameWorld.Dimension.NewRemainingEnergy -= pool;

            ControllerObject controllerObj = new ControllerObject(type, position, pool, false, false);
            // Stats come from the energy factor, not from the pool that was actually paid.
            GenerateStats(controllerObj, energyFactor);

            //The base element: 
            controllerObj.AddConfig(GameWorld.Player.Inventory.Get(0, 0).ClusterConfig);

            //The particle distribution comes from a stabilized color.
            controllerObj.AddConfig(GameWorld.Player.Inventory.Get(2, 0).ClusterConfig);

            //Move through and add some more configs to the controller object.
            int childCount = Math.Min(1 + (int)(mDifficulty), GetRandom(energyFactor));
            // The same type and inputs are used as for energyFactor above, so this normally gives
            // the same value.
            int childEnergyFactor = GetEnergyFactor(type);
            // The factor is divided by 3 and clamped to 1..7, e.g. 12 gives 4 and 30 gives 7. The
            // lower bound of 1 keeps the modulo in GenerateChild from dividing by zero.
            int childEnergyFactorClamp = (int)MathHelper.Clamp(childEnergyFactor / 3, 1, 7);

            for (int childCounter = 0; childCounter < childCount; ++childCounter)
            {
                GenerateChild(controllerObj, childEnergyFactor, childEnergyFactorClamp);
            }

            //Randomize slightly starting rotations so the particles will look better over time.
            controllerObj.Orientation = Quaternion.CreateFromYawPitchRoll(
                                            RandomHelper.RandomFloat(0, MathHelper.TwoPi),
                                            RandomHelper.RandomFloat(0, MathHelper.TwoPi),
                                            RandomHelper.RandomFloat(0, MathHelper.TwoPi));

            //Recalcultate the cluster meta data:
            controllerObj.ParticlesManager.UpdateBond();

            //Add the object to both the engine and the world.
            GameWorld.PhysicsEngine.Add(controllerObj);
            // An object that is not registered with the AIManager would sit idle in the world.
            GameWorld.AIManager.AddAI(controllerObj);
        }

        /// <summary>
        /// A helper function that generates an object's stats based on an energy factor.
        /// </summary>
        /// <param name="controllerObj">The object whose stats to set.</param>
        /// <param name="energyFactor">The energy factor used to compute new stats.</param>
        private void GenerateStats(ControllerObject controllerObj, int energyFactor)
        {
            //Generate some semi-random base stats. Big problem: we cannot generate stats for the player! The AI will not
            //be notified, and in general it will be more efficient to let the code that generates the PlayerController instead.
            ConfigTypeHelper.ForEachAtom((ConfigType configType) =>
            {
                // Each atom stat is rolled on its own from the same energy factor.
                controllerObj.SetBaseStat(configType, GetRandom(energyFactor));
            });
        }

        /// <summary>
        /// A helper function that generates a boss' stats.
        /// </summary>
        /// <param name="controllerObj">The boss whose stats to set.</param>
        private void GenerateBossStats(ControllerObject controllerObj)
        {
            //Find the player's stats so we can generate the boss' ones off of the player.
            ControllerObject player = GameWorld.Player.PlayerObject;

            //Assign its strong element a really high stat to make it a bit of a challenge.
            ConfigTypeHelper.ForEachAtom((ConfigType configType) =>
            {
                // The boss's own type is fixed at 15. Every other stat is the player's stat times
                // a random multiplier starting at 1.
                controllerObj.SetBaseStat(configType, configType == controllerObj.ConfigType ? 15 : player.GetStat(configType) * RandomHelper.Random(1, STAT_SCALE));
            });
        }

        /// <summary>
        /// A helper function that generates a child config for an enemy object.
        /// </summary>
        /// <param name="parent">The parent whose child will belong to.</param>
        /// <param name="energyFactorInv">The inverse energy factor evaluate.</param>
        /// <param name="energyFactorClamp">The maximum value to clamp the inverse energy factor by.</param>
        private void GenerateChild(ControllerObject parent, int energyFactorInv, int energyFactorClamp)
        {
            int configType;
            ConfigType type = GetRandomConfigType();

            //Make sure the "pity effect" concept proves true, that is, that there has to be more favored colors in the
            //enemy stat generation. Otherwise the game becomes too hard -- there is mostly a neutral distribution
            //across all colors for stats.
            if (RandomHelper.Random(100) < 70)
                configType = (int)type;
            else
                configType = RandomHelper.Random(ConfigTypeHelper.NumAtoms);
            // The modulo keeps the child's count below energyFactorClamp, so it is at most 6.
            int childEnergyCount = GetRandom(energyFactorInv) % energyFactorClamp;

            parent.AddConfig(GameWorld.Player.Inventory.Get(configType, childEnergyCount).ClusterConfig);
        }

        /// <summary>
        /// Updates this generator by querying the game generator class to see if generating needs to occur.
        /// </summary>
        public sealed override void Update()
        {
            Player player = GameWorld.Player;
            int numObjects = GameWorld.PhysicsEngine.ControllersCount;
            // There are fewer enemies far from the center. With MaxObjects 14, distance 2000 gives
            // 7, and distance 500 gives 28, which is capped at 14.
            int adjustedMax = (int)(MathHelper.Clamp((1000 * MaxObjects / player.PlayerObject.DistanceFromCenter), 5, MaxObjects));

            //Don't generate if we've passed the limit or haven't gone far enough since the last generate.
            if ((numObjects > adjustedMax) || !HasTravelledFarEnough())
                return;

            float maxDist = GameWorld.PlayerVisibleRange + RANDOM_GEN_RANGE / 2;
            // The spawn radius shrinks to 30% while the dimension's energy ratio is above 0.9.
            if (GameWorld.Dimension.EnergyRatio > 0.9f)
                maxDist *= 0.3f;

            Vector3 genPos = GetNewPosition(maxDist);

            //Only create GENERATE_RATE items!
            for (int i = 0; i < GenerateRate; i++)
            {
                // Each object gets its own random position around the single genPos.
                GenerateControllerObject(GetRandomGeneratePos(genPos));
            }

            // The travel reference resets even when every spawn above was skipped for lack of
            // energy.
            PlayerPrevPosition = GameWorld.Player.PlayerObject.Position;
        }

    }

}

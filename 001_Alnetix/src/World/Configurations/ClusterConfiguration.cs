/*
 * Holds one cluster design (its type, name, description, stats, grid row and column, and required
 * atoms) and turns it into a live AtomCluster. InitializeCluster builds a cluster for the player's
 * object and keeps it in mAtomCluster. GenerateAtomCluster picks the concrete cluster class from
 * ClusterType, links it back to this configuration and, for most types, runs one Update before
 * returning it. Disposing releases the held cluster and drops every stored reference.
 */
using System;
using Microsoft.Xna.Framework;
using Alnetix.World.Clusters;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Configurations
{
    /*
     * Defines the basic structure of a configuration
     * For simple things like Grid Clusters
     */


    class ClusterConfiguration : IDisposable
    {
        // this type will define what kind of gameobject the Cluster will be constructed from
        private AlnetixUtil.ClusterType mType;
        private string mName;
        private string mDescription;
        private ConfigStats mStats = new ConfigStats();
        private AtomCluster mAtomCluster;
        private AtomCollection mRequiredPrimitives = new AtomCollection();
        private int row;
        private int col;

        // If true, will apply special rules to the upgrade set compiling.
        public bool IsSpecial { get; set; }

        public int Row { get { return row; } set { row = value; } }
        public int Col { get { return col; } set { col = value; } }

        public AlnetixUtil.ClusterType ClusterType { get { return mType; } set { mType = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }
        // the required primitives (mass+throw)
        public AtomCollection RequiredPrimitives { get { return mRequiredPrimitives; } }
        public AtomCluster AtomCluster { get { return mAtomCluster; } }

        public ConfigStats Stats
        {
            get { return mStats; }
        }

        /// <summary>
        /// Needs GameWorld.Player and its PlayerObject to exist. Each call overwrites mAtomCluster
        /// with a newly generated cluster.
        /// </summary>
        public void InitializeCluster()
        {
            mAtomCluster = GenerateAtomCluster(GameWorld.Player.PlayerObject);
        }



        /// <summary>
        /// Each call builds a new cluster for the given parent. Every concrete cluster receives the
        /// same RequiredPrimitives collection.
        /// </summary>
        public AtomCluster GenerateAtomCluster(ControllerObject parent)
        {
            AtomCluster retval;

            switch (ClusterType)
            {
                case AlnetixUtil.ClusterType.GunCluster:
                    retval = new GunCluster(parent, RequiredPrimitives);
                    break;
                case AlnetixUtil.ClusterType.ThrusterCluster:
                    retval = new ThrusterCluster(parent, RequiredPrimitives);
                    break;
                case AlnetixUtil.ClusterType.EngineCluster:
                    retval = new EngineCluster(parent, RequiredPrimitives);
                    break;
                case AlnetixUtil.ClusterType.ShieldCluster:
                    retval = new ShieldCluster(parent, RequiredPrimitives);
                    break;
                case AlnetixUtil.ClusterType.BatteryCluster:
                    retval = new BatteryCluster(parent, RequiredPrimitives);
                    break;
                default:
                    // Any ClusterType without its own case lands here. The orbit comes from a
                    // random value drawn with bounds 3 and 5 and from the parent's current
                    // position.
                    Orbit orb = RandomHelper.RandomOrbit(RandomHelper.Random(3,5), parent.Position);
                    retval = new OrbitingCluster(orb, parent, RequiredPrimitives);
                    break;
            }

            // Set before the Update call below, so the cluster already points at this
            // configuration when it first updates.
            retval.ClusterConfig = this;
            // Only a subclass that also implements HasEffect attaches itself as the cluster's
            // effect; otherwise Effect is left untouched.
            if (this is HasEffect)
            {
                retval.Effect = this as HasEffect;
            }
         
            // Orbiting clusters skip this first Update, while every other type is updated once
            // before it is returned.
            if (!(retval is OrbitingCluster))
            retval.Update();
            return retval;
        }


        #region Destructor and Dispose
        ~ClusterConfiguration()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The cluster is disposed only on an explicit Dispose call; from the finalizer the
            // references are just dropped.
            if (isDisposing&& mAtomCluster != null)
            {
                mAtomCluster.Dispose();
            }
            mRequiredPrimitives = null;
            mAtomCluster = null;
            mStats = null;
            mName = null;
            mDescription = null;
        }
        #endregion
    }
}

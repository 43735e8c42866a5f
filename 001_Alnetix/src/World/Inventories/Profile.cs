using System;
using System.Collections.Generic;
using Alnetix.World.Configurations;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Inventories
{
    internal class Profile : IDisposable
    {
        private ControllerCore mControllerCore;
        private List<ClusterConfiguration> mClusters = new List<ClusterConfiguration>();

        /// <summary>
        /// Create a new profile
        /// </summary>
        /// <param name="core">Core to save</param>
        public Profile(ControllerCore core)
        {
            mControllerCore = core;
        }

        ~Profile()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose everything
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose disposes the core and clusters; the finalizer just drops
        /// references. Afterwards Clusters returns null.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mControllerCore.Dispose();
                mClusters.ForEach(cluster => cluster.Dispose());
            }
            mControllerCore = null;
            mClusters.Clear();
            mClusters = null;
        }

        /// <summary>
        /// Saved controller core
        /// </summary>
        public ControllerCore ControllerCore => mControllerCore;

        /// <summary>
        /// Add a generated config from the controller
        /// </summary>
        public void AddConfig(ClusterConfiguration cluster)
        {
            mClusters.Add(cluster);
        }

        /// <summary>
        /// Remove a cluster from profile (when it's deleted)
        /// </summary>
        public void RemoveCluster(ClusterConfiguration cluster)
        {
            mClusters.Remove(cluster);
        }

        /// <summary>
        /// All cluster configurations
        /// </summary>
        public List<ClusterConfiguration> Clusters => mClusters;

        /// <summary>
        /// Loads the profile to the controller
        /// </summary>
        public void LoadProfile(ControllerObject controller)
        {
            controller.ReplaceCore(ControllerCore);
            // Old clusters are cleared first so the loaded ones replace them rather than adding to
            // them.
            controller.ClearClusters();

            var inventory = GameWorld.Player.Inventory;
            foreach(var cluster in mClusters)
            {
                // Special clusters are looked up by column alone; the others by row and column.
                if (cluster.IsSpecial)
                    inventory.GetSpecialItem(cluster.Col).Equipped = true;
                else
                    inventory.Get(cluster.Row, cluster.Col).Equipped = true;

                // Each loaded cluster uses up its own required primitives from the player's
                // collection.
                inventory.PrimitivesCollected.RemoveCollection(cluster.RequiredPrimitives);
                controller.AddConfig(cluster);
            }

            // Bonds are refreshed once, after every cluster has been added.
            controller.ParticlesManager.UpdateBond();
        }
    }
}

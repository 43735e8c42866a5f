using System;
using Alnetix.World.Configurations;

namespace Alnetix.World.Inventories
{
	// Represents an item the player owns in their inventory
    internal class InventoryItem : IDisposable
	{
		// Config for this item
        private ClusterConfiguration mClusterConfig;

		// If the item is enabled for the player
        private bool mEnabled;

		// If the item is currently equipped
        private bool mEquipped;

        // Name of the object in the player's inventory
        private string name;

        // Description of the object in the player's inventory
        private string description;

		// A gettable property of the name of this item.
        // Defaults to the Config's name
        public string Name
        {
            get
            {
                // Only null falls back to the config's name; an empty string is kept as set, and
                // assigning null restores the fallback.
                return (name == null ? mClusterConfig.Name : name);
            }
            set
            {
                name = value;
            }
        }
		
		// A gettable property of the description of this item.
        // Defaults to the Config's description
        public string Description
        {
            get
            {
                // Same rule as Name: only null falls back.
                return (description == null ? mClusterConfig.Description : description);
            }
            set
            {
                description = value;
            }
        }
		
		// A gettable property of the config of this item.
        public ClusterConfiguration ClusterConfig
        {
            get
            {
                return mClusterConfig;
            }
            set
            {
                mClusterConfig = value;
            }
        }
		
		// A gettable property of the enabled state of this item
        public bool Enabled
        {
            get
            {
                // If this is an easter egg, just return the setting from the config
                if (mClusterConfig.IsSpecial)
                    return VelraRix.Configs.StartupConfig.CurrentConfig.GetEasterEggEnabled(
                        mClusterConfig.Col);
                // Special items ignore mEnabled, so setting Enabled on them has no visible effect;
                // their state comes from the startup settings, keyed by the config's Col.
                return mEnabled;
            }
            set
            {
                mEnabled = value;
            }
        }
		
		// A gettable property of the equipped state of this item
        public bool Equipped
        {
            get
            {
                return mEquipped;
            }
            set
            {
                mEquipped = value;
            }
        }
		
		// Our destructor
        ~InventoryItem()
        {
            // Passes false so the finalizer never touches the config, which may already be
            // finalized.
            Dispose(false);
        }
		
		// Releases resources
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);    
        }
		
		// Releases resources if we're cleaning up 
		// (have control - not garbage collection)
        protected virtual void Dispose(bool isDisposing)
        {
            // The item owns its config, so disposing the item disposes the config too.
            if (isDisposing)
            {
                // Dispose of our config
                mClusterConfig.Dispose();
            }
        }
    }
}

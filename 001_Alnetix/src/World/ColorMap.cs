using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using AlnetixUtil;

namespace Alnetix.World
{
    /// <summary>
    /// ColorMap maps from ConfigType to the model color
    /// of every atom corresponding to that color
    /// </summary>
    static class ColorMap
    {
        #region Data
        /// <summary>
        /// ConfigType: type of the config
        /// Color: The models color of the Atom corresponding to the type
        /// </summary>
        static Dictionary<ConfigType, Color> gColorMap;
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the color map dictionary
        /// </summary>
        static ColorMap()
        {
            // The static constructor fills the map once, before the first call to GetModelColor.
            gColorMap = new Dictionary<ConfigType, Color>();
            gColorMap.Add(ConfigType.Attack, Color.Red);
            gColorMap.Add(ConfigType.Agility, new Color(255, 128, 0));
            gColorMap.Add(ConfigType.Speed, Color.Yellow);
            gColorMap.Add(ConfigType.Gravity, new Color(0, 255, 0));
            gColorMap.Add(ConfigType.Capacity, new Color(0, 250, 250));
            gColorMap.Add(ConfigType.Defense, Color.Blue);
            gColorMap.Add(ConfigType.Stealth, new Color(255, 0, 255));
            // Special maps to white, the colour used for the default core.
            gColorMap.Add(ConfigType.Special, Color.White);
        }

        /// <summary>
        /// Gets the color from the Core name 
        /// </summary>
        public static Color GetModelColor(ConfigType configType)
        {
            // The indexer throws KeyNotFoundException for any ConfigType not added above; there is
            // no fallback colour.
            return gColorMap[configType];
        }
        #endregion
    }
}

using System;

namespace AlnetixUtil
{
    /// <summary>
    /// Helper class for accessing certain constants in the ConfigType enum,
    /// as well as executing enum-iterative code.
    /// </summary>
    public static class ConfigTypeHelper
    {
        /// <summary>
        /// Cached so each enumeration does not repeat typeof.
        /// </summary>
        private static readonly Type gTypeOfConfigType = typeof(ConfigType);

        /// <summary>
        /// The total number of enumerator constants in ConfigType.
        /// Includes the Special constant.
        /// </summary>
        public static readonly int NumTypes = Enum.GetValues(gTypeOfConfigType).Length;

        /// <summary>
        /// The total number of enumerator constants of ConfigType, NOT
        /// including special, that can be considered "atom types" for the
        /// purposes of weapons, stats, and configurations.
        /// </summary>
        public static readonly int NumAtoms = NumTypes - 1;

        /// <summary>
        /// Enumerates over all of the "atom types" and applies the
        /// action to each one.
        /// </summary>
        /// <param name="action">The Action to apply to each of the atoms.</param>
        public static void ForEachAtom(Action<ConfigType> action)
        {
            // Enum.GetValues returns constants sorted by value, so stopping at Special relies on
            // Special having the largest value; any atom declared after it would be skipped.
            foreach (ConfigType configType in Enum.GetValues(gTypeOfConfigType))
            {
                if (configType == ConfigType.Special)
                {
                    // Stops rather than skips, ending the walk at Special.
                    break;
                }
                action(configType);
            }
        }

        /// <summary>
        /// Enumerates over all of the enumeration constants, including Special,
        /// and applies the action to each one.
        /// </summary>
        /// <param name="action">The Action to apply to each of the constants.</param>
        public static void ForEach(Action<ConfigType> action)
        {
            foreach (ConfigType configType in Enum.GetValues(gTypeOfConfigType))
            {
                action(configType);
            }
        }

        /// <summary>
        /// Finds the ConfigType for which the predicate returns true
        /// </summary>
        /// <param name="predicate">a Predicate to evaluate for each enum constant</param>
        /// <returns>The first enumeration constant for which the predicate is true.
        /// Will be empty if no constant evaluates to true.</returns>
        public static ConfigType? FindFirst(Predicate<ConfigType> predicate)
        {
            // Unlike FindFirstAtom, this also tests Special.
            foreach (ConfigType configType in Enum.GetValues(gTypeOfConfigType))
            {
                if (predicate(configType))
                {
                    return configType;
                }
            }
            // Null rather than a default constant, because Attack is value zero and would be
            // indistinguishable from "not found".
            return null;
        }

        /// <summary>
        /// Finds the ConfigType for which the predicate returns true
        /// </summary>
        /// <param name="predicate">a Predicate to evaluate for each enum constant</param>
        /// <returns>The first enumeration constant for which the predicate is true.
        /// Will be empty if no constant evaluates to true.</returns>
        public static ConfigType? FindFirstAtom(Predicate<ConfigType> predicate)
        {
            // Same order rule as ForEachAtom: only constants ordered before Special are tested.
            foreach (ConfigType configType in Enum.GetValues(gTypeOfConfigType))
            {
                if (configType == ConfigType.Special)
                {
                    break;
                }
                if (predicate(configType))
                {
                    return configType;
                }
            }
            return null;
        }
    }
}

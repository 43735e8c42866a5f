/*
 * Builds the game's data and saved-game folder paths under the user's local application data
 * folder once, creating both folders before either path is first read.
 */
using System;
using System.IO;

namespace AlnetixUtil
{
    public static class Utilities
    {
        private static string gDataPath;
        private static string gSavedGamePath;

        public static string DataPath { get { return gDataPath; } }
        public static string SavedGamePath { get { return gSavedGamePath; } }

        static Utilities()
        {
            // Paths end in a slash so file names can be appended directly.
            gDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/Zenvaria/Alnetix/";
            gSavedGamePath = gDataPath + "Saved Games/";

            // Succeeds too when the folders already exist.
            Directory.CreateDirectory(DataPath);
            Directory.CreateDirectory(SavedGamePath);
        }
    }
}

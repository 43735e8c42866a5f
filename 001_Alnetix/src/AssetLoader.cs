/*
 * Loads game content through an XNA ContentManager so that a missing or broken asset falls back to
 * a built-in default instead of crashing. Initialize must run first. It opens an appending log,
 * writes embedded default bytes to disk for any absent required file, and then loads the default
 * model, font and texture that the Load methods fall back to. Every failed load passes through
 * LoadContent and HandleLoadFailure, which log the failure and show a warning once. Effects have
 * no fallback, so a missing effect ends the process. Uninitialize closes the log and drops the
 * defaults.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;
using System.IO;

using AlnetixUtil;

namespace Alnetix
{
    public static class AssetLoader
    {
        const string DEBUG_LOG_FILE = @"\assetloader.log";

        /// <summary>
        /// Null when the log could not be opened; every log write checks for null and is skipped in
        /// that case.
        /// </summary>
        static StreamWriter logFile;
        /// <summary>
        /// Set on the first failure and never cleared, even by Uninitialize, so the warning box
        /// appears at most once per process.
        /// </summary>
        static bool warningShown;

        /// <summary>
        /// Fallbacks returned when a load of the matching type fails; they stay null until
        /// Initialize has loaded them.
        /// </summary>
        static Texture2D defaultTexture;
        static SpriteFont defaultFont;
        static Model defaultModel;

        public static bool AssetLoadFailedAtLeastOnce
        {
            get { return warningShown; }
        }

        /// <summary>
        /// Order matters here: the log is opened first so failures while writing defaults are
        /// recorded, and the default files are written before they are loaded. While the defaults
        /// load, the fallback fields are still null, so a failed default load leaves its field
        /// null.
        /// </summary>
        public static void Initialize()
        {
            // make log file

            string logFileName = Utilities.DataPath + "assetloader.log";

            try
            {
                // Append mode keeps the entries of earlier runs, and the banner below separates
                // each session.
                logFile = new StreamWriter(File.Open(logFileName, FileMode.Append));
                logFile.WriteLine();
                logFile.WriteLine();
                logFile.WriteLine("----------------------------");
                logFile.WriteLine("Alnetix Asset Loader Log");
                logFile.Write("Started: ");
                logFile.WriteLine(DateTime.Now.ToString());
                logFile.WriteLine("----------------------------");
            }
            catch (Exception)
            {
                // if this doesnt work, then just operate without the log file
                logFile = null;
            }

            // Make sure that we have the default content for the game
            EnsureExists(@"Fonts\", @"DefaultFont.xnb", DefaultContent.DefaultFont);
            EnsureExists(@"Models\", @"Sphere.xnb", DefaultContent.DefaultModel);
            EnsureExists(@"Effects\", @"BillboardEffect.xnb", DefaultContent.BillboardEffect);
            EnsureExists(@"Effects\", @"ModelEffect.xnb", DefaultContent.ModelEffect);
            EnsureExists(@"Effects\", @"ParticleEffect.xnb", DefaultContent.ParticleEffect);
            EnsureExists(@"Effects\", @"SkyboxEffect.xnb", DefaultContent.SkyboxEffect);
            EnsureExists(@"Textures\", @"DefaultTexture.xnb", DefaultContent.DefaultTexture);
            // The cloud and skybox textures get no bytes of their own and are written from the
            // default texture's data.
            EnsureExists(@"Textures\", @"CloudTexture_0.xnb", DefaultContent.DefaultTexture);
            EnsureExists(@"Textures\", @"SkyboxBottom_0.xnb", DefaultContent.DefaultTexture);
            EnsureExists(@"Textures\", @"SkyboxTop_0.xnb", DefaultContent.DefaultTexture);

            // Load the default model
            defaultModel = AssetLoader.LoadModel(GameEngine.ContentManager, @"Models\Sphere");

            // Load the default font
            defaultFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\DefaultFont");

            // Load the default texture
            defaultTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\DefaultTexture");
        }

        /// <summary>
        /// Checks if a asset file exists, and if its not then make the file.
        /// This allows the game to use the default assets if the assets are missing.
        /// </summary>
        /// <param name="contentDir">The content directory to load from.</param>
        /// <param name="assetName">Name of the asset.</param>
        /// <param name="resourceData">The resource data.</param>
        private static void EnsureExists(string contentDir, string assetName, byte[] resourceData)
        {
            // Check for baseDirectory/Content/assetName
            string baseContentDir = (Application.StartupPath + "/Content/" + contentDir).Replace('\\', '/');
            // Only missing files are written, and an existing file is left alone even if it
            // differs from the embedded data. For example, contentDir "Fonts\" gives
            // <StartupPath>/Content/Fonts/ once backslashes become forward slashes.
            if (!File.Exists(baseContentDir + assetName))
            {
                BinaryWriter writer = null;
                try
                {
                    // Ensure the directory exists
                    Directory.CreateDirectory(baseContentDir);
                    writer = new BinaryWriter(new FileStream(baseContentDir + assetName, FileMode.Create));

                    // Write the resource data
                    writer.Write(resourceData);
                }
                catch (Exception ex)
                {
                    // A write failure is only logged and warned about; Initialize carries on, and
                    // the later load of that asset may then fall back.
                    GenericExceptions.LogException(ex);
                    HandleLoadFailure<SpriteFont>("ALNETIX INTERNAL DEFAULT " + contentDir.ToUpper() + ": " + assetName);
                }
                finally
                {
                    // The writer is null if creating the directory or opening the file failed, so
                    // only an opened writer is closed, and it is closed even when Write throws.
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Only the texture is disposed; the font and model references are dropped without Dispose.
        /// Resetting logFile to null stops later failures from writing to a closed stream.
        /// </summary>
        public static void Uninitialize()
        {
            if (defaultTexture != null)
                defaultTexture.Dispose();
            if (logFile != null)
                logFile.Close();
            logFile = null;
            defaultTexture = null;
            defaultFont = null;
            defaultModel = null;
        }

        /// <summary>
        /// The type argument appears only in the log line, for example "[&lt;time&gt;]\tError
        /// loading Texture2D 'Textures\Foo'".
        /// </summary>
        private static void HandleLoadFailure<T>(string assetName)
        {
            if (!warningShown)
            {
                warningShown = true;
                MessageBox.Show("Alnetix could not load one or more of the required resources for this game.\n\nPlease reinstall Alnetix to ensure you get the full experience of the game!",
                    "Alnetix - Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (logFile != null)
            {
                logFile.Write("[");
                logFile.Write(DateTime.Now.ToString());
                logFile.Write("]\tError loading ");
                logFile.Write(typeof(T).Name);
                logFile.Write(" '");
                logFile.Write(assetName);
                logFile.WriteLine("'");
                // Flushed after each entry so the line reaches disk even if Panic then kills the
                // process.
                logFile.Flush();
            }
        }

        private static T LoadContent<T>(ContentManager content, string assetName)
        {
            // default(T) is null for the content types used here, and callers treat null as a
            // failed load.
            T ret = default(T);

            try
            {
                // Any exception from Load is caught below, so this method never throws to its
                // callers.
                ret = content.Load<T>(assetName);
            }
            catch (Exception ex)
            {
                GenericExceptions.LogException(ex);
                HandleLoadFailure<T>(assetName);
            }

            return ret;
        }

        public static SpriteFont LoadSpriteFont(ContentManager content, string assetName)
        {
            SpriteFont ret = AssetLoader.LoadContent<SpriteFont>(content, assetName);

            return ret == null ? AssetLoader.defaultFont : ret;
        }

        public static Texture2D LoadTexture2D(ContentManager content, string assetName)
        {
            Texture2D ret = AssetLoader.LoadContent<Texture2D>(content, assetName);

            return ret == null ? AssetLoader.defaultTexture : ret;
        }

        public static Effect LoadEffect(ContentManager content, string assetName)
        {
            Effect ret = AssetLoader.LoadContent<Effect>(content, assetName);

            // Effects have no default to fall back to, so a missing effect is fatal.
            if (ret == null)
            {
                AssetLoader.Panic();
            }

            return ret;
        }

        public static Model LoadModel(ContentManager content, string assetName)
        {
            Model ret = AssetLoader.LoadContent<Model>(content, assetName);

            return ret == null ? AssetLoader.defaultModel : ret;
        }

        private static void Panic()
        {
            MessageBox.Show("Alnetix cannot continue, as it cannot locate a required resource.\n\nPlease reinstall Alnetix.",
                "Alnetix - Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            // Kill failures are swallowed; if the process survives, LoadEffect returns null to its
            // caller.
            try
            {
                process.Kill();
            }
            catch
            {
            }
        }
    }
}

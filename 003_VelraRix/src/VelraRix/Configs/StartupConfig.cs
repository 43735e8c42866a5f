/*
 * Holds the game's startup settings and keeps them as XML in config.xml under the data path. A
 * static constructor loads CurrentConfig the first time the type is used. If the file is absent or
 * unreadable it uses defaults, and then it makes sure a keys configuration exists. Several boolean
 * switches are packed as bit patterns inside two uint fields. Those fields are serialized as Flags
 * and EFlags, while the boolean views are skipped by the serializer. SetEasterEggEnabled saves at
 * once; other setters change only memory until Save is called.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AlnetixUtil;

namespace VelraRix.Configs
{
    [Serializable]
    public class StartupConfig
    {
        #region fields

        private const string CONFIGURATION_FILE = "config.xml";

        /// <summary>
        /// Default used when no file exists; DisplayWidth and DisplayHeight unpack it.
        /// </summary>
        private DisplayResolution mResolution = DisplayResolution.MODE_800X600;
        private bool mShowDialog = true;
        private bool mPlaySounds = true, mPlayBGM = true;
        private int mLastSaveSlot = -1;
        private KeysConfig mKeysConfig;
        private bool mFullscreen, mMultisample;
        /// <summary>
        /// mFlags holds four separate bit fields read through the special accessors; mEFlags holds
        /// one 4-bit field per easter egg index.
        /// </summary>
        private uint mFlags, mEFlags;

        #endregion

        #region accessors
        public bool PlaySounds { get { return mPlaySounds; } set { mPlaySounds = value; } }
        public bool PlayBGM { get { return mPlayBGM; } set { mPlayBGM = value; } }
        public bool Fullscreen { get { return mFullscreen; } set { mFullscreen = value; } }
        public bool ShowDialog { get { return mShowDialog; } set { mShowDialog = value; } }
        public int LastSaveSlot { get { return mLastSaveSlot; } set { mLastSaveSlot = value; } }
        public DisplayResolution Resolution { get { return mResolution; } set { mResolution = value; } }
        public bool Multisample { get { return mMultisample; } set { mMultisample = value; } }
        /// <summary>
        /// Width sits in the high 16 bits: 0x3200258 &gt;&gt; 16 gives 0x320, which is 800.
        /// </summary>
        public int DisplayWidth { get { return (int)((uint)mResolution >> 16 & 0xFFFF); } }
        /// <summary>
        /// Height is the low 16 bits: 0x3200258 &amp; 0xFFFF gives 0x258, which is 600.
        /// </summary>
        public int DisplayHeight { get { return (int)((uint)mResolution & 0xFFFF); } }
        public KeysConfig KeysConfig { get { return mKeysConfig; } set { mKeysConfig = value; } }
        #endregion

        #region special accessors
        [XmlIgnore]
        public bool DebuggingMode
        {
            // True only when the low 12 bits equal this exact pattern, so any other value reads as
            // false.
            get { return (mFlags & 0xFFF) == 0x327; }
            // Clears the low 12 bits and writes the pattern or zero, leaving the other fields
            // untouched.
            set { mFlags = (mFlags&(~0xFFFu)) | (value ? 0x327u : 0u); }
        }

        [XmlIgnore]
        public bool EasterEggsUnlocked
        {
            // Bits 12 to 15, with the same exact-match rule as DebuggingMode.
            get { return (mFlags >> 12 & 0xF) == 0xC; }
            set { mFlags = (mFlags&(~(0xFu<<12))) | (value ? 0xCu<<12 : 0u); }
        }

        [XmlIgnore]
        public bool ImpossibleMode
        {
            // Bits 16 to 27.
            get { return (mFlags >> 16 & 0xFFF) == 0x333; }
            set { mFlags = (mFlags&(~(0xFFFu<<16))) | (value ? 0x333u<<16 : 0u); }
        }

        [XmlIgnore]
        public bool ImpossibleModeUnlocked
        {
            // Bits 28 to 31, the top nibble.
            get { return (mFlags >> 28 & 0xF) == 0xC; }
            set { mFlags = (mFlags&(~(0xFu<<28))) | (value ? 0xCu<<28 : 0u); }
        }

        public uint Flags { get { return mFlags; } set { mFlags = value; } }
        public uint EFlags { get { return mEFlags; } set { mEFlags = value; } }

        #endregion

        #region members

        public bool GetEasterEggEnabled(int index)
        {
            // Each index owns the nibble at index*4, which must equal (index+1)*2; for index 2,
            // bits 8 to 11 must hold 6.
            return ((mEFlags >> index * 4 & 0xF) == (index + 1) * 2);
        }

        public void SetEasterEggEnabled(int index, bool enabled)
        {
            // Enabling also sets EasterEggsUnlocked, but disabling does not clear it.
            if (enabled)
                EasterEggsUnlocked = true;
            // Clears the index's nibble, then writes (index+1)*2 there or leaves it zero.
            mEFlags = (mEFlags & ~((uint)(0x0F << index*4))) | (uint)((enabled ? (index+1)*2 : 0)<<index*4);
            // Saves at once, so each call rewrites the whole file.
            Save();
        }
        #endregion

        #region static
        public static StartupConfig CurrentConfig { get; set; }

        public void Save()
        {
            XmlSerializer Serializer = null;
            StreamWriter writer = null;

            try
            {
                // Serializes the whole object, so the bit-packed switches persist only through
                // Flags and EFlags.
                Serializer = new XmlSerializer(this.GetType(), "");
                writer = new StreamWriter(Utilities.DataPath + CONFIGURATION_FILE);

                Serializer.Serialize(writer, this);
            }
            catch
            {
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                    writer = null;
                }

                Serializer = null;
            }
        }

        static StartupConfig()
        {
            XmlSerializer Serializer = null;
            StreamReader reader = null;

            try
            {
                Serializer = new XmlSerializer(typeof(StartupConfig));
                reader = new StreamReader(Utilities.DataPath + CONFIGURATION_FILE);
                CurrentConfig = Serializer.Deserialize(reader) as StartupConfig;
            }
            catch
            {
                // Any read or parse error falls back to a fresh instance with default values.
                CurrentConfig = new StartupConfig();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                }

                Serializer = null;
            }

            // A file without keys data gets defaults; otherwise the loaded keys configuration is
            // reloaded.
            if (CurrentConfig.mKeysConfig == null)
            {
                CurrentConfig.mKeysConfig = new KeysConfig();
                CurrentConfig.mKeysConfig.LoadDefaultConfig();
            }
            else
            {
                CurrentConfig.mKeysConfig.ReloadKeysConfig();
            }
        }
        #endregion
    }

    /// <summary>
    /// Each value packs width in the high 16 bits and height in the low 16 bits.
    /// </summary>
    public enum DisplayResolution : uint
    {
        MODE_800X600 = 0x3200258,
        MODE_1024X768 = 0x4000300,
        MODE_1175X864 = 0x4970360,
        MODE_1280X768 = 0x5000300,
        MODE_1280X800 = 0x5000320,
        MODE_1280X960 = 0x50003C0,
        MODE_1280X1024 = 0x5000400,
        MODE_1360X765 = 0x55002FD,
        MODE_1400X1050 = 0x578041A,
        MODE_1440X900 = 0x5A00384,
    }
}

using System.Xml.Serialization;
using System.IO;

namespace AlnetixUtil
{
    /// <summary>
    /// Utility class for converting game data to and from a serialized XML form.
    /// </summary>
    /// <typeparam name="T">The type of the object to be serialized</typeparam>
    public class SaveLoadUtil<T> where T : class
    {
        /// <summary>
        /// Built once per instance; constructing an XmlSerializer is costly, so reuse one
        /// SaveLoadUtil per type.
        /// </summary>
        private XmlSerializer mSerializer = new XmlSerializer(typeof(T));

        /// <summary>
        /// Constructs an instance of SaveLoadUtil
        /// </summary>
        public SaveLoadUtil()
        {
            // Empty until set; loading with it gives null and saving with it returns false.
            Filename = "";
        }

        /// <summary>
        /// The default filename used for load and saving operations if
        /// a different filename is not specified.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Load the data from the specified text file and returns an instance of it.
        /// </summary>
        /// <returns>An instance of the object specified by the type T</returns>
        public T Load()
        {
            // Declared outside the try so the finally block can close it even when opening or
            // parsing throws.
            StreamReader textFile = null;
            T result = null;
            try
            {
                textFile = new StreamReader(Filename);
                // Any failure, such as a missing file or bad XML, is swallowed and null is
                // returned, so callers must check for null.
                result = (T)mSerializer.Deserialize(textFile);
            }
            catch
            {
            }
            finally
            {
                if (textFile != null)
                {
                    textFile.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the data from the specified stream and returns an instance of it.
        /// Closes the stream when done.
        /// </summary>
        /// <param name="s">The stream to read</param>
        /// <returns>An instance of the object specified by the type T.</returns>
        public T Load(Stream s)
        {
            StreamReader textFile = null;
            T result = null;
            try
            {
                textFile = new StreamReader(s);
                // Closing the reader in finally also closes s, even when deserialization fails.
                result = (T)mSerializer.Deserialize(textFile);
            }
            catch
            {
            }
            finally
            {
                if (textFile != null)
                {
                    textFile.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the specified object as an XML file.
        /// </summary>
        /// <param name="obj">The instance to be serialized</param>
        /// <returns>False when the file could not be written; it may then be partly written.</returns>
        public bool Save(T obj)
        {
            StreamWriter textFile = null;
            try
            {
                textFile = new StreamWriter(Filename);
                mSerializer.Serialize(textFile, obj);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (textFile != null)
                {
                    textFile.Close();
                }
            }
        }
    }
}

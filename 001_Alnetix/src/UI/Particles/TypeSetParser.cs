using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;

namespace Alnetix.UI.Particles
{
    class TypeSetParser
    {
        private const string TYPESET_DIRECTORY = "Content/Typeset/";

        /// <summary>
        /// Reads a typeset file and adds a position for every dot in it.
        /// </summary>
        /// <remarks>Each line holds a row number followed by the column numbers of that row, separated by spaces.</remarks>
        public static void Parse(string filename, List<Vector2> positionBuffer, Vector2 offset, float scale)
        {
            // Example: the line "3 10 11" adds (10,3) and (11,3), each times scale plus offset.
            // With scale 4 and offset (0,0) that is (40,12) and (44,12).
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(TYPESET_DIRECTORY + filename);
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // A line without a space gives -1 here, so Substring throws and the catch
                    // below logs it.
                    int separator = line.IndexOf(' ');
                    int row = int.Parse(line.Substring(0, separator));
                    string[] columns = line.Substring(separator + 1).Split(' ');
                    foreach (string column in columns)
                    {
                        positionBuffer.Add(offset + scale * new Vector2(int.Parse(column), row));
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, and positions added before the failure stay in
                // the buffer.
                GenericExceptions.LogException(e);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
}

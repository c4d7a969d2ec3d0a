/*
 * Wraps the StreamWriter that CSV output is written to. The public constructor, also reached by
 * implicit conversion from a string path, first makes the path absolute, creates any missing
 * parent directory and appends ".csv" when the extension differs, then opens the file for
 * overwrite with UTF-8 encoding.
 */
using System;
using System.IO;
using System.Text;

namespace CsvFiles
{
    public class CsvDestination
    {
        public StreamWriter StreamWriter;

        private CsvDestination(StreamWriter streamWriter)
        {
            StreamWriter = streamWriter;
        }

        private CsvDestination(Stream stream)
        {
            StreamWriter = new StreamWriter(stream);
        }

        public CsvDestination(string fullName)
        {
            FixCsvFileName(ref fullName);
            StreamWriter = new StreamWriter(fullName, false, Encoding.UTF8);
        }

        public static implicit operator CsvDestination(string path)
        {
            return new CsvDestination(path);
        }

        /// <summary>
        /// The extension test is an ordinal, case-sensitive comparison, so "data.CSV" becomes
        /// "data.CSV.csv" and "data.txt" becomes "data.txt.csv".
        /// </summary>
        private static void FixCsvFileName(ref string fullName)
        {
            // fullName
            fullName = Path.GetFullPath(fullName);

            // dirname
            string path = Path.GetDirectoryName(fullName);

            // dir exist
            if (path != null && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // has csv extension
            if (!string.Equals(Path.GetExtension(fullName), ".csv"))
            {
                fullName = fullName + ".csv";
            }
        }
    }
}

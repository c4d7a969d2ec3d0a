/*
 * Turns each input a CSV reader can take into a single TextReader: a TextReader as given, a stream
 * or a file path wrapped in a StreamReader, or a CsvFile through its BaseStream. Implicit
 * conversions let callers pass a path, a TextReader or a CsvFile wherever a CsvSource is expected.
 */
using System.IO;

namespace CsvFiles
{
    public class CsvSource
    {
        public readonly TextReader TextReader;

        public CsvSource(TextReader textReader)
        {
            TextReader = textReader;
        }

        public CsvSource(Stream stream)
        {
            TextReader = new StreamReader(stream);
        }

        public CsvSource(string path)
        {
            TextReader = new StreamReader(path);
        }

        public CsvSource(CsvFile csvFile)
            : this(csvFile.BaseStream)
        {
        }

        public static implicit operator CsvSource(CsvFile csvFile)
        {
            return new CsvSource(csvFile);
        }

        public static implicit operator CsvSource(string path)
        {
            return new CsvSource(path);
        }

        public static implicit operator CsvSource(TextReader textReader)
        {
            return new CsvSource(textReader);
        }
    }
}

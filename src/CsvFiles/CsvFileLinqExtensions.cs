/*
 * Writes a sequence to CSV, one row per element, by appending each element to a CsvFile<T> opened
 * on the destination. The file is disposed when the loop ends or throws, and the shorter overload
 * passes a null definition.
 */
using System.Collections.Generic;

namespace CsvFiles
{
    public static class CsvFileLinqExtensions
    {
        public static void ToCsv<T>(this IEnumerable<T> source, CsvDestination csvDestination)
        {
            ToCsv(source, csvDestination, null);
        }

        public static void ToCsv<T>(this IEnumerable<T> source, CsvDestination csvDestination,
            CsvDefinition csvDefinition)
        {
            using (var csvFile = new CsvFile<T>(csvDestination, csvDefinition))
            {
                foreach (T rowObject in source)
                {
                    csvFile.Append(rowObject);
                }
            }
        }
    }
}

using System.Collections.Generic;

namespace CsvFiles
{
    /// <summary>
    /// Describes how CSV text is split into fields: separator, quote character, line ending, and an
    /// optional header or explicit column list.
    /// </summary>
    public class CsvDefinition
    {
        /// <summary>
        ///     <para>Initializes a new instance of the CsvDefinition class.</para>
        ///     <para>Values from CsvFile.DefaultCsvDefinition are copied if existent</para>
        /// </summary>
        public CsvDefinition()
        {
            // Defaults are copied only when CsvFile.DefaultCsvDefinition is set. Otherwise the
            // chars stay '\0' and EndOfLine stays null until a caller assigns them.
            if (CsvFile.DefaultCsvDefinition != null)
            {
                FieldSeparator = CsvFile.DefaultCsvDefinition.FieldSeparator;
                TextQualifier = CsvFile.DefaultCsvDefinition.TextQualifier;
                EndOfLine = CsvFile.DefaultCsvDefinition.EndOfLine;
            }
        }

        /// <summary>
        ///     <para>Gets or sets the header</para>
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        ///     <para>Gets or sets the field separator</para>
        /// </summary>
        public char FieldSeparator { get; set; }

        /// <summary>
        ///     <para>Gets or sets the text qualifier</para>
        /// </summary>
        public char TextQualifier { get; set; }

        /// <summary>
        ///     <para>Gets or sets the columns</para>
        ///     <para>If not set, columns will be built from header and field separator</para>
        /// </summary>
        public IEnumerable<string> Columns { get; set; }

        /// <summary>
        ///     <para>Gets or sets the end of line sequence (usually Environment.NewLine)</para>
        /// </summary>
        public string EndOfLine { get; set; }
    }
}

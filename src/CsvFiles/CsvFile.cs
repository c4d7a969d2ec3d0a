/*
 * Maps CSV text to and from objects by reflection. Read<T> takes a header record, or the
 * definition's Columns, and matches each name to a public field or writable property of T. It then
 * turns each later record into a new T through SetValue. CsvFile<T> goes the other way: its
 * constructor writes T's member names as the header, each Append writes one record in that member
 * order, and Dispose flushes and closes the writer. Both sides use one CsvDefinition for separator
 * and qualifier, and fall back to DefaultCsvDefinition when given null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace CsvFiles
{
    public class CsvFile : IDisposable
    {
        // Built in the static constructor, where CsvDefinition still finds the default null and
        // copies nothing, so the values come from the initializer.
        public static CsvDefinition DefaultCsvDefinition = new CsvDefinition
        {
            FieldSeparator = ',',
            TextQualifier = '"',
            EndOfLine = Environment.NewLine
        };

        public Stream BaseStream { get; protected set; }

        /// <summary>
        /// Reads every row after the header into a new T. Columns are matched by name to T's public
        /// fields and properties; a column with no match is skipped, an empty cell keeps the default.
        /// </summary>
        public static List<T> Read<T>(CsvSource source, CsvDefinition definition = null) where T : new()
        {
            if (definition == null)
            {
                definition = DefaultCsvDefinition;
            }
            var rows = new List<T>();

            // Explicit columns mean the text has no header line.
            List<string> columns = definition.Columns != null
                ? new List<string>(definition.Columns)
                : ReadRecord(source.TextReader, definition);
            // Empty text gives no header record, so an empty list comes back.
            if (columns == null)
            {
                return rows;
            }

            // One slot per column position; a null slot makes the loop below skip that column in
            // every row.
            var members = new MemberInfo[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                members[i] = FindMember(typeof(T), columns[i].Trim());
            }

            List<string> record;
            while ((record = ReadRecord(source.TextReader, definition)) != null)
            {
                // Kept as object and filled through reflection so that a struct T keeps its
                // values; passing an unboxed T would box a copy and the sets would be lost.
                object row = new T();
                // A short record leaves the trailing members at their defaults and cells past the
                // last column are dropped: with columns A,B and the record x, B keeps its default.
                for (int i = 0; i < members.Length && i < record.Count; i++)
                {
                    if (members[i] != null)
                    {
                        SetValue(row, members[i], record[i]);
                    }
                }
                rows.Add((T)row);
            }
            return rows;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Splits one record into fields. A qualified field may hold separators, line breaks and
        /// doubled qualifiers. Blank lines are skipped; returns null at the end of the text.
        /// </summary>
        private static List<string> ReadRecord(TextReader reader, CsvDefinition definition)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool started = false;
            bool quoted = false;
            int c;
            // Any of \r, \n or \r\n ends a record whatever EndOfLine says, while a line break
            // inside qualifiers stays in the field.
            while ((c = reader.Read()) != -1)
            {
                char ch = (char)c;
                if (quoted)
                {
                    // Inside qualifiers everything is literal but the qualifier: a doubled one
                    // yields one, a single one closes quoting and later characters still go into
                    // the same field, so "b,""c""" reads as b,"c".
                    if (ch != definition.TextQualifier)
                    {
                        field.Append(ch);
                    }
                    else if (reader.Peek() == definition.TextQualifier)
                    {
                        field.Append((char)reader.Read());
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    // A line break before any content is a blank line and reading goes on; the
                    // first one after content ends the record.
                    if (started)
                    {
                        break;
                    }
                }
                else
                {
                    // Any other character, even a space, makes the line a record, and a qualifier
                    // anywhere outside quoting opens it, not only at a field's start.
                    started = true;
                    if (ch == definition.TextQualifier)
                    {
                        quoted = true;
                    }
                    else if (ch == definition.FieldSeparator)
                    {
                        fields.Add(field.ToString());
                        field.Length = 0;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
            }
            // Null only at end of text with no content; text ending without a line break still
            // yields its last record.
            if (!started)
            {
                return null;
            }
            // The last field is added here, so the line a, gives two fields, a and an empty one.
            fields.Add(field.ToString());
            return fields;
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            // Fields win over properties of the same name, and both lookups are exact-case and
            // public only, so a header health misses Health.
            FieldInfo field = type.GetField(name);
            if (field != null)
            {
                return field;
            }
            PropertyInfo property = type.GetProperty(name);
            // A read-only property counts as no match and its column is skipped.
            return property != null && property.CanWrite ? property : null;
        }

        private static void SetValue(object row, MemberInfo member, string text)
        {
            var field = member as FieldInfo;
            Type type = field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
            object value;
            // Strings take the cell untrimmed, even when blank; other types ignore a blank cell
            // and keep what new T() gave.
            if (type == typeof(string))
            {
                value = text;
            }
            else if (text.Trim().Length == 0)
            {
                return;
            }
            else
            {
                // An int? converts as int. Enums parse by name or number, so 2 and LevelTwo both
                // give UpgradeLevels.LevelTwo, and the invariant culture reads 1.5 the same on any
                // machine. A cell that does not convert throws and ends the whole Read.
                type = Nullable.GetUnderlyingType(type) ?? type;
                value = type.IsEnum
                    ? Enum.Parse(type, text.Trim())
                    : Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            }

            if (field != null)
            {
                field.SetValue(row, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(row, value, null);
            }
        }
    }

    public class CsvFile<T> : CsvFile
    {
        private readonly CsvDestination destination;
        private readonly CsvDefinition definition;
        private readonly List<MemberInfo> members = new List<MemberInfo>();

        /// <summary>
        /// Writes the header at once: T's public fields, then its readable properties, in
        /// declaration order, leaving out those marked CsvIgnoreProperty.
        /// </summary>
        public CsvFile(CsvDestination csvDestination, CsvDefinition csvDefinition)
        {
            destination = csvDestination;
            definition = csvDefinition ?? DefaultCsvDefinition;
            BaseStream = destination.StreamWriter.BaseStream;

            // Fields come before properties, and the header and every Append walk this one list,
            // so values line up with the header.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsDefined(typeof(CsvIgnorePropertyAttribute), true))
                {
                    members.Add(field);
                }
            }
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0
                    && !property.IsDefined(typeof(CsvIgnorePropertyAttribute), true))
                {
                    members.Add(property);
                }
            }

            var header = new List<string>();
            foreach (MemberInfo member in members)
            {
                header.Add(member.Name);
            }
            // The header is written here, so a CsvFile<T> with no Append still writes one line.
            WriteLine(header);
        }

        public void Append(T item)
        {
            var values = new List<string>();
            foreach (MemberInfo member in members)
            {
                var field = member as FieldInfo;
                object value = field != null ? field.GetValue(item) : ((PropertyInfo)member).GetValue(item, null);
                // Numbers, dates and enums use the invariant culture, so 1.5f is written 1.5 and
                // an enum as its name, both of which Read parses back. Null becomes an empty cell,
                // which a string member reads back as empty, not null.
                var formattable = value as IFormattable;
                if (formattable != null)
                {
                    values.Add(formattable.ToString(null, CultureInfo.InvariantCulture));
                }
                else
                {
                    values.Add(value == null ? string.Empty : value.ToString());
                }
            }
            WriteLine(values);
        }

        public override void Dispose()
        {
            // Flushes before closing so buffered lines reach the stream; the writer is unusable
            // afterwards.
            destination.StreamWriter.Flush();
            destination.StreamWriter.Close();
        }

        private void WriteLine(List<string> values)
        {
            var line = new StringBuilder();
            for (int i = 0; i < values.Count; i++)
            {
                if (i > 0)
                {
                    line.Append(definition.FieldSeparator);
                }
                line.Append(Quote(values[i]));
            }
            line.Append(definition.EndOfLine);
            destination.StreamWriter.Write(line.ToString());
        }

        // A value holding a separator, qualifier or line break is qualified, inner qualifiers
        // doubled.
        private string Quote(string value)
        {
            string qualifier = definition.TextQualifier.ToString();
            if (value.IndexOf(definition.FieldSeparator) < 0 && !value.Contains(qualifier)
                && !value.Contains("\r") && !value.Contains("\n"))
            {
                return value;
            }
            // So say "hi" is written "say ""hi"""; an empty value stays unqualified and reads back
            // as an empty cell.
            return qualifier + value.Replace(qualifier, qualifier + qualifier) + qualifier;
        }
    }
}

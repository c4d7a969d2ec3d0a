/*
 * Marker attribute that carries no data; its ToString returns a fixed description.
 */
using System;

namespace CsvFiles
{
    public class CsvIgnorePropertyAttribute : Attribute
    {
        public CsvIgnorePropertyAttribute()
        {
        }

        public override string ToString()
        {
            return "Ignore Property";
        }
    }
}

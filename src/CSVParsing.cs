using System.Collections.Generic;
using System.IO;
using CsvFiles;

public class CSVParsing {
    private static CSVParsing instance;

    private CSVParsing() { }

    public static CSVParsing Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CSVParsing();
            }
            return instance;
        }
    }

    // One MetaInfo per row, in file order; the first line is the header.
    public List<MetaInfo> readData(string path)
    {
        using (StreamReader reader = new StreamReader(path))
        {
            return CsvFile.Read<MetaInfo>(reader);
        }
    }
}

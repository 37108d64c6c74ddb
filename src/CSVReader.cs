using System.Collections.Generic;

public static class CSVReader
{
    /// <summary>
    /// Splits CSV text into a [column, row] grid. A quoted field may hold commas and doubled quotes.
    /// The grid has one row more than the text, and cells past the end of a line stay null.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        string[] lines = csvText.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
        List<List<string>> rows = new List<List<string>>();
        int width = 0;
        foreach (string line in lines)
        {
            List<string> fields = SplitCsvLine(line);
            rows.Add(fields);
            if (fields.Count > width)
            {
                width = fields.Count;
            }
        }

        string[,] grid = new string[width, rows.Count + 1];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < rows[y].Count; x++)
            {
                grid[x, y] = rows[y][x];
            }
        }
        return grid;
    }

    private static List<string> SplitCsvLine(string line)
    {
        List<string> fields = new List<string>();
        System.Text.StringBuilder field = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
            {
                field.Append('"');
                i++;
            }
            else if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ',' && !quoted)
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else
            {
                field.Append(c);
            }
        }
        fields.Add(field.ToString());
        return fields;
    }
}

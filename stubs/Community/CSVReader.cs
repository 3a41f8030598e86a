// Stands in for the community CSVReader script: splits CSV text into a grid indexed [column, row].
using System.Collections.Generic;
using System.Text;

public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		string[] lines = csvText.Split('\n');
		List<List<string>> rows = new List<List<string>>();
		int width = 0;
		foreach (string line in lines)
		{
			List<string> row = SplitCsvLine(line.TrimEnd('\r'));
			rows.Add(row);
			if (row.Count > width) width = row.Count;
		}
		string[,] grid = new string[width + 1, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
			for (int x = 0; x < rows[y].Count; x++)
				grid[x, y] = rows[y][x];
		return grid;
	}

	static List<string> SplitCsvLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
			else if (c == '"') quoted = !quoted;
			else if (c == ',' && !quoted) { fields.Add(field.ToString()); field.Clear(); }
			else field.Append(c);
		}
		if (line.Length > 0) fields.Add(field.ToString());
		return fields;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// Reads CSV text record by record: quoted fields (commas, doubled quotes, line breaks inside), LF or CRLF line ends, blank lines skipped.
public class CsvDocument : IDisposable
{
	private readonly string text;
	private int position;

	public CsvDocument(string text)
	{
		this.text = text;
	}

	// The first row is the header and must hold exactly the expected field names.
	public CsvDocument(string text, string[] expectedFields) : this(text)
	{
		CsvRecord header = ReadRecord();
		string[] found = header != null ? header.fields : new string[0];
		if (!found.SequenceEqual(expectedFields))
			throw new FormatException("CSV header mismatch: expected \"" + string.Join(",", expectedFields) + "\" but found \"" + string.Join(",", found) + "\"");
	}

	public CsvRecord ReadRecord()
	{
		while (position < text.Length && (text[position] == '\r' || text[position] == '\n'))
			position++;
		if (position >= text.Length)
			return null;

		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		while (position < text.Length)
		{
			char c = text[position++];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (position < text.Length && text[position] == '"')
				{
					field.Append('"');
					position++;
				}
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && position < text.Length && text[position] == '\n')
					position++;
				break;
			}
			else
				field.Append(c);
		}
		fields.Add(field.ToString());
		return new CsvRecord(fields.ToArray());
	}

	public void Dispose()
	{
	}
}

using System;
using System.Globalization;

// One CSV row; fields are read in order. Past the last field NextField gives "".
public class CsvRecord
{
	internal readonly string[] fields;
	private int next;

	internal CsvRecord(string[] fields)
	{
		this.fields = fields;
	}

	public string NextField()
	{
		return next < fields.Length ? fields[next++] : "";
	}

	public T NextField<T>()
	{
		return (T)Convert.ChangeType(NextField(), typeof(T), CultureInfo.InvariantCulture);
	}

	public T NextField<T>(T defaultValue)
	{
		string field = NextField();
		return field.Length == 0 ? defaultValue : (T)Convert.ChangeType(field, typeof(T), CultureInfo.InvariantCulture);
	}
}

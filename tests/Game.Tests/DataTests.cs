/*
 * Reads a small CSV text with CsvDocument and CsvRecord. It covers a quoted field holding a comma,
 * doubled quotes and a newline; CRLF and LF line ends; a blank line; and fields that are empty or
 * missing. Typed reads and a default value are checked too, and a header that differs from the
 * expected names throws FormatException.
 */
using System;
using Xunit;

// The rule the design data rests on: CSV reading.
public class DataTests
{
	[Fact]
	public void CsvReadsQuotedEmptyAndMissingFieldsAndChecksTheHeader()
	{
		string text = "ID,Name,Power\r\n1,\"Fire, \"\"big\"\"\nball\",12.5\r\n\r\n2,,\n";
		using (CsvDocument csv = new CsvDocument(text, new[] { "ID", "Name", "Power" }))
		{
			CsvRecord r = csv.ReadRecord();
			Assert.Equal(1, r.NextField<int>());
			Assert.Equal("Fire, \"big\"\nball", r.NextField());
			Assert.Equal(12.5f, r.NextField<float>());
			// A field past the end of the record reads as an empty string.
			Assert.Equal("", r.NextField());
			r = csv.ReadRecord();
			Assert.Equal("2", r.NextField());
			// NextField(7) on the empty second field gives back the default, 7.
			Assert.Equal(7, r.NextField(7));
			Assert.Equal("", r.NextField());
			Assert.Null(csv.ReadRecord());
		}
		Assert.True(new CsvDocument("TRUE,FALSE").ReadRecord().NextField<bool>());
		Assert.Throws<FormatException>(() => new CsvDocument(text, new[] { "ID", "Power" }));
	}
}

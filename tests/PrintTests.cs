/*
 * Checks the print commands pfst, pfmargintable and pfreport by reading the files they write into
 * the run folder. Printed replaces each timestamp with DATE so that page headers compare exactly.
 * Sectors declares table T with four rows and three columns and makes it current. Margins builds M
 * over T from d.csv, with fields 4 and 5 going to rows 03 and 04.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class PrintTests
{
	const string Sectors = "makesectortable T;\nbeginrowsector;\n01 Agriculture;\n02 Mining;\n03 Trade;\n04 Transport;\nendrowsector;\n"
		+ "begincolumnsector;\n01 Agriculture;\n02 Mining;\n03 Final;\nendcolumnsector;\nendsectortable;\nsectortable T;\n";
	const string Margins = "makemargintable sectortable(T), margintable(M), datafile(d.csv), fieldsep(,), corefield(1,2,3), margin(03 4), margin(04 5);\n"
		+ "beginrowsector;\n01 01;\n02 02;\nendrowsector;\nbegincolumnsector;\n01 01;\n02 02;\n03 03;\nendcolumnsector;\nendmargintable;\n";
	const string Data = "01,01,80,15,5\n02,01,50,0,50\n01,03,10,0,0\n02,02,40,10,0\n";

	static string Printed(string name)
	{
		return Regex.Replace(Runner.Read(name), @"\d{4}\.\d\d\.\d\d \d+:\d\d:\d\d", "DATE");
	}

	[Fact]
	public void PfstPrintsRowsThenColumnsOnPagesWithABlankEveryRowsLines()
	{
		string output = Runner.Run(Sectors + "pfst file(st.txt), sectortable(T), psize(20,80,2);\n");
		Assert.EndsWith("--- End of run ---\n", output);
		// Each page starts with a header and a blank line. The column list starts on a new page,
		// marked by a form feed and page number 002, and a blank line follows every two entries.
		Assert.Equal("  <ADAM>   T : Row sectors                                    DATE  001\n\n"
			+ "     1   01        Agriculture\n     2   02        Mining\n\n     3   03        Trade\n     4   04        Transport\n"
			+ "\f  <ADAM>   T : Column sectors                                 DATE  002\n\n"
			+ "     1   01        Agriculture\n     2   02        Mining\n\n     3   03        Final\n", Printed("st.txt"));
	}

	[Fact]
	public void PfmargintablePrintsEachRecordsSharesUnderTheMarginCodes()
	{
		string output = Runner.Run(Sectors + Margins + "pfmargintable file(mt.txt), margintable(M), psize(20,80,);\n", "d.csv", Data);
		Assert.EndsWith("--- End of run ---\n", output);
		// Each share is a field divided by the sum of the record's fields 3 to 5, for example
		// 80/100 = 0.800000. Records print ordered by column and then by row, not in the order of
		// d.csv. The empty last psize field adds no blank lines.
		Assert.Equal("  <ADAM>   M (T) : Margin shares                              DATE  001\n\n"
			+ "         Row       Column      Producer        03        04\n\n"
			+ "     1   01        01          0.800000  0.150000  0.050000\n"
			+ "     2   02        01          0.500000  0.000000  0.500000\n"
			+ "     3   02        02          0.800000  0.200000  0.000000\n"
			+ "     4   01        03          1.000000  0.000000  0.000000\n", Printed("mt.txt"));
	}

	[Fact]
	public void PrintingATableThatIsNotLoadedStops()
	{
		string output = Runner.Run(Sectors + Margins + "pfst file(x.txt), psize(20,80,), sectortable(X);\n", "d.csv", Data,
			"p.adm", "pfmargintable file(x.txt), margintable(M);\n");
		// An empty last psize field is taken; the table is checked after it.
		Assert.Contains(Msg.MsgString(442010) + "\n--- Run stopped ---", output);
		// A new run starts without the sector table the margin table was made from.
		Assert.Contains(Msg.MsgString(441011) + "\n--- Run stopped ---", Runner.RunAgain("p.adm"));
		// The failed print leaves no x.txt behind.
		Assert.False(File.Exists(Runner.Folder + "x.txt"));
	}

	/// <summary>
	/// Row 3 of x is left zero, so no 03 line appears in the reports below.
	/// </summary>
	const string Matrix = "double x(T);\nx[1,1:3] = {5, 0, 12};\nx[2,1:3] = {7, 3, 0};\nx[4,1:3] = {1, 20, 9};\n";

	[Fact]
	public void PfreportWritesThePassingCellsInCodeOrder()
	{
		string output = Runner.Run(Sectors + Matrix + "pfreport file(all.txt), x[1:4,1:3];\npfreport 3 < x[1:4,1:3] <= 12 8.1, file(some.txt);\n");
		Assert.EndsWith("--- End of run ---\n", output);
		// Without a condition every non-zero cell is listed; the cells are read column by column
		// and come out row by row.
		Assert.Equal("01        Agriculture         01        Agriculture                 5.00\n"
			+ "01        Agriculture         03        Final                      12.00\n"
			+ "02        Mining              01        Agriculture                 7.00\n"
			+ "02        Mining              02        Mining                      3.00\n"
			+ "04        Transport           01        Agriculture                 1.00\n"
			+ "04        Transport           02        Mining                     20.00\n"
			+ "04        Transport           03        Final                       9.00\n", Runner.Read("all.txt"));
		// The lower bound is strict and the upper bound is inclusive, so 3 itself, 20 and 1 fail.
		// Format 8.1 prints one decimal.
		Assert.Equal("01        Agriculture         01        Agriculture              5.0\n"
			+ "01        Agriculture         03        Final                   12.0\n"
			+ "02        Mining              01        Agriculture              7.0\n"
			+ "04        Transport           03        Final                    9.0\n", Runner.Read("some.txt"));
	}

	[Fact]
	public void PfreportTakesNegativeBounds()
	{
		Runner.Run(Sectors + Matrix + "x[2,2] = -3;\nx[4,2] = -20;\npfreport file(n.txt), -5 < x[1:2,1:2] < 2;\npfreport file(n2.txt), x[1:4,1:3] <= -5;\n");
		// A zero cell prints when it passes a condition, as x[1,2] = 0 lies between -5 and 2.
		Assert.Equal("01        Agriculture         02        Mining                      0.00\n"
			+ "02        Mining              02        Mining                     -3.00\n", Runner.Read("n.txt"));
		Assert.Equal("04        Transport           02        Mining                    -20.00\n", Runner.Read("n2.txt"));
	}

	[Fact]
	public void PfreportStopsWhenNoValuePasses()
	{
		string output = Runner.Run(Sectors + Matrix + "pfreport file(none.txt), x[1:4,1:3] == 100;\n");
		// When nothing passes, no file is written.
		Assert.Contains(Msg.MsgString(465022) + "\n--- Run stopped ---", output);
		Assert.False(File.Exists(Runner.Folder + "none.txt"));
	}
}

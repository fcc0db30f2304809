/*
 * Checks margin tables built over sector table T, whose row 09 takes data field 4 of each record,
 * and the commands that use them. The tests cover margindrop and marginback on a matrix, field
 * separators across runs, and a data line whose code is in no table.
 */
using Xunit;

public class MarginTests
{
	const string Table = "makesectortable T;\nbeginrowsector;\n01 Goods;\n02 Services;\n09 Trade;\nendrowsector;\n"
		+ "begincolumnsector;\n01 Goods;\n02 Services;\nendcolumnsector;\nendsectortable;\n";
	const string Margin = "makemargintable sectortable(T), margintable(M), datafile(m.csv), corefield(1,2,3), margin(09 4);\n"
		+ "beginrowsector;\n01 a1;\n02 a2;\nendrowsector;\nbegincolumnsector;\n01 b1;\n02 b2;\nendcolumnsector;\nendmargintable;\n";
	const string Data = "a1,b1,80,20\na1,b2,45,5\na2,b1,30,0\na2,b2,60,15\n";

	[Fact]
	public void DropMovesTheMarginsToTheirRowAndBackRestoresTheCells()
	{
		string script = Table + Margin + "double io(T);\nio[1,1] = 100; io[1,2] = 50; io[2,1] = 30; io[2,2] = 75;\n"
			+ "margindrop margintable(M), io[1:2,1:2];\nlsv io;\nmarginback margintable(M), io[1:2,1:2];\nlsv io;\n";
		string output = Runner.Run(script, "m.csv", Data);
		// Each cell is split in the ratio of its record's fields 3 and 4. io[1,1] = 100 with the
		// record 80,20 keeps 80 and moves 20 to row 3. Row 3 of column 2 collects 5 + 15 = 20.
		Assert.Contains("   [1]          80          45\n   [2]          30          60\n   [3]          20          20\n", output);
		Assert.Contains("   [1]         100          50\n   [2]          30          75\n   [3]           0           0\n", output);
		// Below the error limit a cell without a ratio record stays, and the other cells still drop.
		Tools.comVector.parameter[83] = 1;
		try {
			output = Runner.Run(script, "m.csv", Data.Replace("a1,b1,80,20\n", ""));
		} finally {
			Tools.comVector.parameter[83] = 0;
		}
		// With the a1,b1 record removed, io[1,1] keeps 100 and row 3 of column 1 gets only the 0
		// from a2,b1.
		Assert.Contains("   [1]         100          45\n   [2]          30          60\n   [3]           0          20\n", output);
	}

	[Fact]
	public void WithoutFieldsepTheDataIsCommaSeparatedAfterARunThatGaveAnother()
	{
		Runner.Run(Table + Margin.Replace("m.csv)", "s.csv), fieldsep(;)"), "s.csv", Data.Replace(',', ';'),
			"m.csv", Data, "next.adm", Table + Margin);
		Assert.EndsWith(Msg.MsgString(181020) + "\n", Runner.RunAgain("next.adm"));
	}

	[Fact]
	public void ADataLineWithACodeInNoTableStopsTheTable()
	{
		string output = Runner.Run(Table + Margin, "m.csv", Data + "zz,b2,1,1\n");
		Assert.Contains(Msg.MsgString(423001) + "\n <file : m.csv>\n  Input data line : 5       row-code<zz", output);
		Assert.EndsWith(Msg.MsgString(181021) + "\n", output);
	}
}

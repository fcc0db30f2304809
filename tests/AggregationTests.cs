/*
 * Runs aggrm and aggrv scripts against code and data files written for each test, then compares
 * the message output and the written files. The tests cover summing cells into new row and column
 * codes by code lists and ranges, reading a data file from a data folder, and code-file errors
 * reported with the file, the line and a caret.
 */
using System.IO;
using Xunit;

public class AggregationTests
{
	/// <summary>
	/// The row code file holds a comment line, codes 01 and 02 for A, a quoted name with a range
	/// and a block comment for B, code 3 for C, and a null entry for 9. Data rows with code 9 don't
	/// reach the output.
	/// </summary>
	const string RowCodes = "// rows\nAgri A = 01 02;\n\"Food and drink\" B = 1100:1199; /* range */\nOther C = 3;\nnull = 9;\n";

	[Fact]
	public void AggrmSumsAMatrixIntoNewRowAndColumnCodes()
	{
		string output = Runner.Run("aggrm indatafile(io.csv), outdatafile(io2.csv), inrcodefile(r.txt), inccodefile(c.txt), "
			+ "infield(1,2,3), outfield(0,0,1,2,3), outrnamefile(rn.csv), nzs, cwise;\n",
			"r.txt", RowCodes, "c.txt", "Agri A = 01 02;\nInd B = 1100:1199 3;\n",
			"io.csv", "01,01,1\n02,1150,2\n1100,3,4\n1199,02,8\n3,3,16\n9,01,100\n");
		Assert.Contains(Msg.MsgString(303003), output);
		// Column-wise sums: A,A comes from 01,01=1, B,A from 1199,02=8, A,B from 02,1150=2, B,B
		// from 1100,3=4 and C,B from 3,3=16. C,A is written as 0 with no input cell, and 9,01 is
		// dropped.
		Assert.Equal("A,A,1\nB,A,8\nC,A,0\nA,B,2\nB,B,4\nC,B,16\n", Runner.Read("io2.csv"));
		Assert.Equal("A,Agri\nB,Food and drink\nC,Other\n", Runner.Read("rn.csv"));
	}

	[Fact]
	public void AggrvSumsAVectorAndTakesACodeNestedAfterARange()
	{
		Runner.Run("aggrv indatafile(v.csv), outdatafile(v2.csv), incodefile(r.txt), infield(1,2), outfield(1,2,3), all;\n",
			"r.txt", "A = 500000:500099;\nB = 1234;\nC = 12;\nnull = 9;\n", "v.csv", "500050,1\n1234,2\n1299,4\n9,8\n");
		// 500050 lies in A's range and 1234 is B, while 1299 is expected under C, whose code 12 is
		// listed after the range.
		Assert.Equal("1,A,1\n2,B,2\n3,C,4\n", Runner.Read("v2.csv"));
	}

	[Fact]
	public void BothCommandsReadADataFileFoundInADataFolder()
	{
		Runner.Run("", "r.txt", RowCodes);
		string data = Runner.Folder + "data" + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(data);
		File.WriteAllText(data + "d.csv", "01,01,1\n02,1150,2\n1150,02,3\n3,3,4\n");
		File.WriteAllText(Runner.Folder + "main.adm",
			"aggrm indatafile(d.csv), outdatafile(m.csv), inrcodefile(r.txt), inccodefile(r.txt), infield(1,2,3), outfield(0,0,1,2,3), nz, rwise;\n"
			+ "aggrv indatafile(d.csv), outdatafile(v.csv), incodefile(r.txt), infield(1,3), outfield(0,1,2), nz;\n");
		// d.csv exists only under data, so the run depends on this folder setting; the finally
		// block resets the count so later tests do not search it.
		Tools.comVector.parameter[21] = 1;
		Tools.comVector.datafolderpath[0] = data;
		try {
			Assert.Contains(Msg.MsgString(181020), Runner.RunAgain("main.adm"));
		}
		finally {
			Tools.comVector.parameter[21] = 0;
		}
		// Row-wise order: 01,01,1 gives A,A; 02,1150,2 gives A,B; 1150,02,3 gives B,A; 3,3,4 gives
		// C,C. In v.csv, infield(1,3) sums field 3 by code, so A=1+2=3.
		Assert.Equal("A,A,1\nA,B,2\nB,A,3\nC,C,4\n", Runner.Read("m.csv"));
		Assert.Equal("A,3\nB,3\nC,4\n", Runner.Read("v.csv"));
	}

	[Fact]
	public void ABadCodeFileShowsItsLineAndAMarkOrOnlyItsNameAtItsEnd()
	{
		string script = "aggrv indatafile(v.csv), outdatafile(v2.csv), incodefile(r.txt), infield(1,2), outfield(1,2,3);\n";
		string output = Runner.Run(script, "r.txt", "X = 1200:1250;\n\tY = 1240:1299;\n", "v.csv", "1234,1\n");
		Assert.Contains(Msg.MsgString(311001) + "\n<file : r.txt>\n  line 2: \tY = 1240:1299;\n          \t             ^\n"
			+ Msg.MsgString(308008) + "\n", output);
		// A range cut off at the end of the file is reported with only the file name and no line.
		output = Runner.Run(script, "r.txt", "X = 1200:\n", "v.csv", "1234,1\n");
		Assert.Contains("<file : r.txt>\n" + Msg.MsgString(308005) + "\n", output);
		output = Runner.Run(script, "r.txt", "A = 1;\n\"Open B = 2;\nC = 3;\n", "v.csv", "1234,1\n");
		Assert.Contains("  line 2: \"Open B = 2;\n                     ^\n" + Msg.MsgString(307001) + "\n", output);
		output = Runner.Run(script, "r.txt", "A = 1; B = 2", "v.csv", "1234,1\n");
		Assert.Contains("<file : r.txt>\n" + Msg.MsgString(308009) + "\n", output);
		// None of these failing runs leaves an output file behind.
		Assert.False(File.Exists(Runner.Folder + "v2.csv"));
	}
}

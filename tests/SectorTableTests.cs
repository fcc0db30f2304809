/*
 * Checks sector tables across runs. A table made in one run is loaded by name in the next and sets
 * the sizes of matrices and vectors declared on it. assumedsectortable lets codes index plain
 * arrays, put and get carry values between runs, and move places cells by code. Rows given out of
 * code order, or a get of data put in the same run, must stop the run.
 */
using Xunit;

public class SectorTableTests
{
	const string Table = "makesectortable T;\nbeginrowsector;\n01 Agriculture;\n02 Mining;\nendrowsector;\n"
		+ "begincolumnsector;\n01 Agriculture;\n02 Mining;\n03 Final;\nendcolumnsector;\nendsectortable;\n";

	[Fact]
	public void ATableMadeInOneRunIsLoadedAndDeclaredOnInTheNext()
	{
		Runner.Run(Table, "next.adm",
			"sectortable T;\ndouble io(T);\ndouble r(T,r);\ndouble c(T,c);\nio[2,3] = 4;\nlsv io;\nlsv r;\nlsv c;\n");
		string output = Runner.RunAgain("next.adm");
		// io(T) is rows by columns, 2 by 3. r(T,r) has one entry per row and c(T,c) one per
		// column.
		Assert.Contains("[1]         [2]         [3]\n   [1]           0           0           0\n"
			+ "   [2]           0           0           4\n------ r", output);
		Assert.Matches(@"------ r -+\n   \[1\] +0\n   \[2\] +0\n------ c -+\n   \[1\] +0\n   \[2\] +0\n   \[3\] +0\n", output);
	}

	[Fact]
	public void TheAssumedTableGivesLabelsToAVariableDeclaredWithoutOne()
	{
		string output = Runner.Run(Table + "assumedsectortable T;\ndouble m[2,3];\nm[$02,$03] = 9;\nlsv m;\n");
		Assert.Contains("   [2]           0           0           9\n", output);
	}

	[Fact]
	public void PutWritesFilesThatGetReadsBackInANewRun()
	{
		Runner.Run(Table + "double r(T,r);\ndouble x[3];\nr[2] = 3;\nx[1] = 1; x[3] = 5;\nput r, x(saved);\n",
			"next.adm", "sectortable T;\nget x(saved), r;\nlsv x;\nlsv r;\n");
		string output = Runner.RunAgain("next.adm");
		Assert.Matches(@"------ x -+\n   \[1\] +1\n   \[2\] +0\n   \[3\] +5\n------ r -+\n   \[1\] +0\n   \[2\] +3\n", output);
	}

	[Fact]
	public void MoveCopiesCellsToTheRowsAndColumnsOfTheirCodes()
	{
		string output = Runner.Run(Table + "double src[2,2];\nsrc[1,1] = 1; src[1,2] = 2; src[2,1] = 3; src[2,2] = 4;\n"
			+ "string rc[2]; string cc[2];\nrc[1] = \"02\"; rc[2] = \"01\"; cc[1] = \"03\"; cc[2] = \"01\";\n"
			+ "double io(T);\nmove src[1:2,1:2] rc cc io;\nlsv io;\n");
		// Each src[i,j] goes to the row named by rc[i] and the column named by cc[j]. For example,
		// src[1,1] = 1 lands in io[2,3] and src[2,2] = 4 lands in io[1,1].
		Assert.Contains("   [1]           4           0           3\n   [2]           2           0           1\n", output);
	}

	[Theory]
	[InlineData("makesectortable U;\nbeginrowsector;\n02 Mining;\n01 Agriculture;\nendrowsector;\nendsectortable;\n", 401013)]
	[InlineData("double v[2];\nput v;\nget v;\n", 405003)]
	public void CheckedMistakesStopTheRun(string script, int message)
	{
		string output = Runner.Run(script);
		Assert.Contains(Msg.MsgString(message) + "\n" + Msg.MsgString(181021), output);
	}
}

/*
 * Checks the report commands pf, pfa and pfr on vectors and matrices, some declared over sector
 * table T, by reading the file each one writes. A report page starts with a heading that begins
 * with the statement itself, then column headings, then one line per selected row or cell.
 * Commands that fail must show their messages and write no file.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ReportTests
{
	const string Table = "makesectortable T;\nbeginrowsector;\n01 Agriculture;\n02 Mining;\n03 Manufacturing;\nendrowsector;\n"
		+ "begincolumnsector;\n01 Agriculture;\n02 Mining;\n03 Manufacturing;\n04 Final;\nendcolumnsector;\nendsectortable;\nsectortable T;\n";

	[Fact]
	public void PfPrintsTheRowsWhereAnyConditionHolds()
	{
		string output = Runner.Run(Table + "double x(T,r), y(T,r);\nx[1:3] = {10, -5, 0};\ny[1:3] = {12, 5, 3};\n"
			+ "pf file(out.txt), psize(20,,1), x[1:3] 8.1, y[1:3], absdiff > 2.5 9.2, ratio, consist(1);\n");
		string file = Runner.Read("out.txt");
		Assert.StartsWith("  <ADAM>   pf file(out.txt), psize(20,,1), x[1:3] 8.1,", file);
		// absdiff is |x - y|, giving 2, 10 and 3, so only rows 2 and 3 pass > 2.5. ratio prints
		// -100.000 for -5 against 5 and 0.000 for 0 against 3. The last psize field of 1 puts a
		// blank line after each row.
		Assert.EndsWith(" 001\n\n                              x           y  absdiff       ratio\n"
			+ "02        Mining           -5.0       5.000    10.00    -100.000\n\n"
			+ "03        Manufacturing     0.0       3.000     3.00       0.000\n", file);
		Assert.Contains(Msg.MsgString(181020), output);
	}

	[Fact]
	public void PfaPrintsTheCellsWhereEveryConditionHoldsColumnByColumn()
	{
		Runner.Run(Table + "double m(T), n(T);\nm[1:3,1] = {1, 2, 3};\nm[1:3,2] = {2, 0, 1};\nn[1:3,1] = {1, 0, 4};\n"
			+ "pfa file(out.txt), wise(column), consist(2), 0 < m[1:3,1:2] <= 2, n[1:3,1:2] 6.0;\n");
		// m[1,1] = 1 is in range but is not printed. Each printed cell has n equal to 0, and the
		// cells come out column by column.
		Assert.EndsWith("\n                                                        m     n\n"
			+ "02        Mining        01        Agriculture       2.000     0\n"
			+ "01        Agriculture   02        Mining            2.000     0\n"
			+ "03        Manufacturing 02        Mining            1.000     0\n", Runner.Read("out.txt"));
		// A square selection too runs down each column.
		Runner.Run("double m[2,2];\nm[1,1:2] = {1, 2};\nm[2,1:2] = {3, 4};\npf file(o.txt), wise(column), m[1:2,1:2] 4.0;\n");
		Assert.EndsWith("\n     1      1   1\n     2      1   3\n     1      2   2\n     2      2   4\n", Runner.Read("o.txt"));
	}

	[Fact]
	public void PfStartsANewPageWhenThePageIsFull()
	{
		Runner.Run("double a[30], b[30];\na[1:30] = {" + string.Join(",", Enumerable.Range(1, 30)) + "};\n"
			+ "b[1:30] = {" + string.Join(",", Enumerable.Range(1, 30).Select(i => 31 - i)) + "};\n"
			+ "pfa file(out.txt), psize(20), a[1:30] 6.0, b[1:30] <= 20 6.0, -5 < diff;\n");
		string[] pages = Runner.Read("out.txt").Split('\f');
		Assert.Equal(2, pages.Length);
		// 3 header lines, 15 rows and a blank line after the 5th and the 10th fill 20 lines.
		Assert.Equal(21, pages[0].Split('\n').Length);
		// b <= 20 keeps i >= 11, and diff = a - b = 2i - 31 > -5 keeps i >= 14. That leaves 17
		// rows: 15 on page one, and rows 29 and 30 on page two. The split gives 21 parts because
		// the last line of page one ends in "\n".
		Assert.EndsWith(" 002\n\n           a     b        diff\n    29    29     2      27.000\n    30    30     1      29.000\n", pages[1]);
	}

	[Fact]
	public void PfStopsAtAnItemThatIsNotDeclared()
	{
		string output = Runner.Run("double x[3];\npf file(out.txt), x[1:3], zz[1:3];\n");
		// The header message and the echoed statement come before message 325002, and no file is
		// created.
		Assert.Contains(Msg.MsgString(165001) + "\n  line 2: pf file(out.txt), x[1:3], zz[1:3];\n", output);
		Assert.Contains(Msg.MsgString(325002), output);
		Assert.False(File.Exists(Runner.Folder + "out.txt"));
	}
	[Fact]
	public void PfrRanksByShareAndStopsAtTheCoverage()
	{
		Runner.Run("makesectortable S;\nbeginrowsector;\n01 Agriculture;\n02 Mining;\n03 Food;\n04 Textiles;\n05 Services;\nendrowsector;\n"
			+ "begincolumnsector;\n01 Agriculture;\n02 Final;\nendcolumnsector;\nendsectortable;\nsectortable S;\n"
			+ "double x(S,r), y(S,r), m(S);\nx[1:5] = {20, 5, 40, 10, 25};\ny[1:5] = {1, 4, 2, 5, 3};\nm[1:5,1] = {1, 2, 3, 4, 5};\nm[1:5,2] = {5, 1, 1, 1, 2};\n"
			+ "pfr file(out.txt), coverage(80), sum, rank(4), x[1:5] 8.1, y[1:5] 6.0;\n"
			+ "pfr file(out2.txt), wise(column), rank(2), m[1:5,1:2] 6.0;\n");
		// x sorted largest first gives 40, 25 and 20. The cumulative share reaches 85 at the third
		// row, past coverage 80, so the list stops there. y's shares are of its total 15. The rank
		// column gives each row's place by y, so Food's 2 is fourth.
		Assert.EndsWith(" 001\n\n                            x share%  cum.%     y share%  cum.%  rank\n"
			+ "03        Food           40.0   40.0   40.0     2   13.3   13.3     4\n"
			+ "05        Services       25.0   25.0   65.0     3   20.0   33.3     3\n"
			+ "01        Agriculture    20.0   20.0   85.0     1    6.7   40.0     5\n"
			+ "Total                   100.0  100.0  100.0    15  100.0  100.0\n", Runner.Read("out.txt"));
		// Each column of the matrix is an item; the second ranks its tied entries by index.
		Assert.EndsWith("\n                      m[,1] share%  cum.% m[,2] share%  cum.%  rank\n"
			+ "05        Services        5   33.3   33.3     2   20.0   20.0     2\n"
			+ "04        Textiles        4   26.7   60.0     1   10.0   30.0     5\n", Runner.Read("out2.txt"));
	}

	[Fact]
	public void PfrStopsWhenTheItemsDifferInLength()
	{
		string output = Runner.Run("double v[4], w[3];\npfr file(out.txt), v[1:4], w[1:3];\n");
		Assert.Contains(Msg.MsgString(165001) + "\n  line 2: pfr file(out.txt), v[1:4], w[1:3];\n" + Msg.MsgString(444003) + "\n", output);
		Assert.False(File.Exists(Runner.Folder + "out.txt"));
	}
}

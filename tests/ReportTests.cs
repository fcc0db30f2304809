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
		Assert.EndsWith("\n                                                        m     n\n"
			+ "02        Mining        01        Agriculture       2.000     0\n"
			+ "01        Agriculture   02        Mining            2.000     0\n"
			+ "03        Manufacturing 02        Mining            1.000     0\n", Runner.Read("out.txt"));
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
		Assert.EndsWith(" 002\n\n           a     b        diff\n    29    29     2      27.000\n    30    30     1      29.000\n", pages[1]);
	}

	[Fact]
	public void PfStopsAtAnItemThatIsNotDeclared()
	{
		string output = Runner.Run("double x[3];\npf file(out.txt), x[1:3], zz[1:3];\n");
		Assert.Contains(Msg.MsgString(165001) + "\n  line 2: pf file(out.txt), x[1:3], zz[1:3];\n", output);
		Assert.Contains(Msg.MsgString(325002), output);
		Assert.False(File.Exists(Runner.Folder + "out.txt"));
	}
}

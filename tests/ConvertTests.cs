/*
 * Runs fconvert and fconv scripts between fixed-column and delimited files, then checks selection
 * by position or field, trimming and right justification, space separators, type checks on select
 * values, and a refused outfield mode.
 */
using Xunit;

public class ConvertTests
{
	[Fact]
	public void FixedColumnsToCommaSeparatedSelectsAndTrims()
	{
		string output = Runner.Run("fconvert indatafile(in.txt), outdatafile(out.csv),\n"
			+ "  select(\"01\" == inpos(1:2)), inpos(3:12:t) outfield(1), inpos(13:15:t) outfield(2);\n",
			"in.txt", "01Apple     120\n02Banana     80\n01Cherry    300\n");
		// The message is formatted with 3 and 2, which match the three input lines and the two
		// that pass select.
		Assert.Contains(string.Format(Msg.MsgString(471031), 3, 2), output);
		Assert.Equal("Apple,120\nCherry,300\n", Runner.Read("out.csv"));
	}

	[Fact]
	public void DelimitedToFixedColumnsSelectsARangeAndJustifiesRight()
	{
		Runner.Run("fconv indatafile(in.csv) outdatafile(out.txt) select(0 < infield(2) <= 100)\n"
			+ "  infield(1) outpos(1:4), infield(2) outpos(5:9:r);\n",
			"in.csv", "a,1,x\nbb,22,y\nccc,333,z\nname,code,n\n");
		// Only 1 and 22 pass 0 < x <= 100; 333 fails, and so does the header's "code". Field 1
		// fills columns 1-4 left-justified, and field 2 is right-justified in columns 5-9.
		Assert.Equal("a       1\nbb     22\n", Runner.Read("out.txt"));
	}

	[Fact]
	public void ASpaceSeparatorSplitsAtRunsOfBlanks()
	{
		Runner.Run("fconvert indatafile(sp.txt), outdatafile(o.txt), infieldsep(), infield(2) outfield(1), infield(3) outfield(2);\n",
			"sp.txt", "10  west 9\n20 east  7\n");
		// Doubled blanks produce no empty fields, so fields 2 and 3 are the words and numbers.
		Assert.Equal("west,9\neast,7\n", Runner.Read("o.txt"));
	}

	[Fact]
	public void AValueAfterTheUnitMustBeOfTheKindBeforeIt()
	{
		string script = "fconvert indatafile(in.csv), outdatafile(o.csv), select({0}), infield(1) outfield(1);\n";
		Assert.Contains("must be a number", Runner.Run(script.Replace("{0}", "0 < inf(2) < \"x\""), "in.csv", "a\n"));
		Assert.Contains("must be text", Runner.Run(script.Replace("{0}", "\"a\" < inf(1) < 5"), "in.csv", "a\n"));
	}

	[Fact]
	public void OutfieldWithAModeIsRefused()
	{
		string output = Runner.Run("fconvert indatafile(in.csv), outdatafile(o.csv), infield(1) outfield(2:t);\n", "in.csv", "a\n");
		Assert.Contains(Msg.MsgString(471010), output);
		Assert.False(System.IO.File.Exists(Runner.Folder + "o.csv"));
	}
}

/*
 * Checks the listing commands lss, lsvn and lslabel against a small sector table, some
 * declarations and a labelled procedure, and checks that a listing refuses an argument. DebugTests
 * runs the debug commands from a script and matches the trace lines they print.
 */
using System.Linq;
using Xunit;

public class ListingTests
{
	[Fact]
	public void ListingsShowTablesVariablesAndLabels()
	{
		string output = Runner.Run("// listings\nmakesectortable T;\nbeginrowsector;\n01 Agri;\nendrowsector;\n"
			+ "begincolumnsector;\n01 Agri;\n02 Mine;\nendcolumnsector;\nendsectortable;\n"
			+ "int a, m[2,3]; double x;\nbeginproc P;\nhere: a = 1;\nendproc;\nlss;\nlsvn;\nlslabel;\n");
		Assert.Matches(@"------ T : \S+ \S+  rows 1  columns 2\n", output);
		Assert.Contains("------ a : int\n------ m : int [2,3]\n------ x : double\n", output);
		Assert.Contains("------ here : P  line 13\n", output);
		Assert.Contains(Msg.MsgString(181020), output);
	}

	[Fact]
	public void AListingWithAnArgumentIsRefused()
	{
		string output = Runner.Run("lsvn x;\n");
		// The mark falls under x, the argument that lsvn does not take.
		Assert.Contains("  line 1: lsvn x;\n               ^\n" + Msg.MsgString(205001) + "\n", output);
	}
}

public class DebugTests
{
	[Fact]
	public void DebugCommandsRunFromAScript()
	{
		string output = Runner.Run("tstreamtest a, 12;\ntdlevel 0;\ntcharoder b,a,c;\nint v[3];\n"
			+ "tdmodule 124;\ntsubscript v[1:2];\ntconvertchar;\ntsubsunit 2*3;\nmsg \"after\";\n");
		Assert.Contains("type<2> string<a> dlm<44>\n", output);
		Assert.Contains("debug-level<0>\n", output);
		Assert.Contains("a  b  c  ", output);
		Assert.Contains("    0    1", output);
		Assert.Contains("abcdefghijklmnopqrstuvwxyz\nabcdefghijklmnopqrstuvwxyz\n", output);
		Assert.Contains("subsunit<6>\nafter\n" + Msg.MsgString(181020), output);
		output = Runner.Run("tsubsunit zz+1;\n");
		// The undeclared zz must give the header message once, not repeated, before the run ends.
		Assert.Equal(1, output.Split('\n').Count(l => l == Msg.MsgString(165001)));
		Assert.EndsWith(Msg.MsgString(181021) + "\n", output);
	}
}

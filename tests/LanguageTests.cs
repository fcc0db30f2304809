/*
 * Runs small scripts through Runner.Run and matches listed values, printed messages or error text
 * in what the window shows. Runner.Run writes main.adm and any extra name/content file pairs into
 * a fresh temporary folder, clicks Clear and then Run on the main window, and returns the text box
 * contents with line ends turned into "\n". The extra files stand for scripts reached by submit or
 * for procedures loaded by name. A change in lsv spacing or in message wording therefore shows up
 * in these tests.
 */
using Xunit;

public class LanguageTests
{
	[Fact]
	public void DeclarationsAreListedByLsv()
	{
		string output = Runner.Run(
			"integer n = 5;\ndouble d[2], m[2,2];\nstring s, t[2];\nchar c;\n" +
			"d[1:2] = {1.5, 2};\ns = \"ab\";\n" +
			"lsv n;\nlsv format(6,2) d;\nlsv m[1:2,2];\nlsv s;\n");
		Assert.Matches(@"------ n :\s+5\n", output);
		// format(6,2) prints d[2], which was assigned the integer 2, as 2.00 in a field six wide.
		Assert.Contains("------ d ------------------\n   [1]   1.50\n   [2]   2.00\n", output);
		// m is never assigned, so listing only its second column gives a header ending in [2] and
		// two rows of 0.
		Assert.Matches(@"\[2\]\n\s+\[1\]\s+0\n\s+\[2\]\s+0\n", output);
		Assert.Contains("------ s : ab\n", output);
	}

	[Fact]
	public void AssignmentsAndMatrixProductGiveTheUnitMatrix()
	{
		string output = Runner.Run(
			"int i;\ndouble a[2,2], b[2,2], c[2,2];\nstring s;\n" +
			"i = 7; i += 3; i -= 2; i *= 4; i /= 8; i++;\nlsv i;\n" +
			"a[1,1:2] = {2, 1}; a[2,1:2] = {1, 3};\n" +
			"b[1:2,1:2] = inv(a[1:2,1:2]);\nc[1:2,1:2] = a[1:2,1:2] # b[1:2,1:2];\nlsv c;\n" +
			"s = \"ab\" + \"cd\";\nlsv s;\n");
		// i goes 7, 10, 8, 32, 4 and then 5. The 2x2 matrix a, multiplied by its inverse through
		// the # operator, lists as the unit matrix.
		Assert.Matches(@"------ i :\s+5\n", output);
		Assert.Matches(@"\[1\]\s+1\s+0\n\s+\[2\]\s+0\s+1\n", output);
		Assert.Contains("------ s : abcd\n", output);
	}

	[Fact]
	public void FunctionsComputeTheirResults()
	{
		string output = Runner.Run(
			"int n;\ndouble x, m[2,3], v[3], w[2], u[2,2];\nstring s[2], t;\n" +
			"m[1,1:3] = {1, 2, 3}; m[2,1:3] = {4, 5, 6};\n" +
			"v[1:3] = sum1(m[1:2,1:3]);\nw[1:2] = sum2(m[1:2,1:3]);\nx = sum(m[1:2,1:3]);\n" +
			"lsv v;\nlsv w;\nlsv x;\n" +
			"u[1:2,1:2] = unit(2);\nlsv u;\n" +
			"s[1] = \"p\"; s[2] = \"q\";\nn = index(s, \"q\") * 10 + count(1:3);\nlsv n;\n" +
			"t = string(abc);\nlsv t;\nx = sqrt(16) + abs(-2) + pow(2, 3);\nlsv x;\n");
		// sum1 gives the column sums of m (1+4, 2+5, 3+6), sum2 gives the row sums (6 and 15), and
		// sum gives the total 21.
		Assert.Matches(@"\[1\]\s+5\n\s+\[2\]\s+7\n\s+\[3\]\s+9\n", output);
		Assert.Matches(@"\[1\]\s+6\n\s+\[2\]\s+15\n", output);
		Assert.Matches(@"------ x :\s+21\n", output);
		Assert.Matches(@"------ u -+\n.*\n\s+\[1\]\s+1\s+0\n\s+\[2\]\s+0\s+1\n", output);
		// index(s, "q") is 2 and count(1:3) is 3, so n is 2*10+3 = 23. The later x is
		// sqrt(16)+abs(-2)+pow(2,3) = 4+2+8 = 14.
		Assert.Matches(@"------ n :\s+23\n", output);
		Assert.Contains("------ t : abc\n", output);
		Assert.Matches(@"------ x :\s+14\n", output);
	}

	[Fact]
	public void ConditionsRunOrSkipTheirStatements()
	{
		string output = Runner.Run(
			"int a, b;\na = 2; b = 5;\ndef K 1\n" +
			"(a > 1 && b == 5) msg \"and\";\n(a > 3 || b <= 4) msg \"or wrong\";\n" +
			"!(a != 2) { msg \"not\"; msg \"block\"; }\n(a < 1) { msg \"block wrong\"; }\n" +
			"(@@K) msg \"K set\";\n(@@Z) msg \"Z wrong\";\n");
		// With a = 2 and b = 5, only three tests hold: the and-test, the negated test and the test
		// of the defined macro K. @@Z tests an undefined macro and is false.
		Assert.Contains("and\nnot\nblock\nK set\n", output);
		Assert.DoesNotContain("wrong", output);
	}

	[Fact]
	public void ForLoopsSumAndStopWithBreakAndContinue()
	{
		string output = Runner.Run(
			"int i, s;\ns = 0;\nfor(i = 1; i <= 10; i++) { s += i; }\nlsv s;\n" +
			"s = 0;\nfor(i = 1; i <= 10; i++) {\n(i == 3) continue;\n(i > 5) break;\ns = s + i;\n}\nlsv s;\n" +
			"s = 0;\nfor(i = 1; i < 4; i++) s += i;\nlsv s;\nfor(i = 1; i < 3; i++) s += i;msg \"after\";\n");
		// The totals are 1..10 = 55, then 1+2+4+5 = 12 after skipping 3 and stopping above 5, then
		// 1+2+3 = 6. The last loop has no braces, so its body is only s += i, and msg "after" runs
		// once after that loop ends.
		Assert.Matches(@"------ s :\s+55\n------ s :\s+12\n------ s :\s+6\nafter\n", output);
		// Running b.adm, which has quit inside a loop, and then c.adm, whose break stands outside
		// any loop, must show the text of message 187007.
		Assert.Contains(Msg.MsgString(187007), Runner.Run("submit b.adm c.adm;\n",
			"b.adm", "int i;\nfor(i = 1; i < 3; i++) { quit; }\n", "c.adm", "break;\n"));
	}

	[Fact]
	public void ProceduresRunEachTimeTheyAreCalledAndLoadFromFiles()
	{
		string output = Runner.Run(
			"int n;\nbeginproc P;\nn = n + 1;\nmsg \"in P\";\nendproc;\nproc P;\nproc P;\nlsv n;\nproc Q;\nmsg \"back\";\n",
			"Q.adm", "beginproc Q;\nmsg \"in Q\";\nreturn;\nmsg \"after return\";\nendproc;\n");
		// P is defined in the script and run twice, so n reaches 2. Q is not defined there and is
		// loaded from Q.adm, where return ends it before its last msg.
		Assert.Matches(@"in P\nin P\n------ n :\s+2\nin Q\nback\n", output);
		Assert.DoesNotContain("after return", output);
	}

	[Fact]
	public void GotoJumpsToItsLabel()
	{
		string output = Runner.Run("goto Skip;\nmsg \"skipped\";\nSkip:\nmsg \"after\";\n");
		Assert.Contains("after\n", output);
		Assert.DoesNotContain("skipped", output);
	}

	[Fact]
	public void MacrosAreExpandedKeptByNdefAndDeleted()
	{
		string output = Runner.Run(
			"int x;\ndef SET x = 7;\n@SET\nlsv x;\ndef N 5\nndef N 9\nx = @N + 1;\nlsv x;\ndef N\n(@@N) msg \"still there\";\n");
		// ndef N 9 leaves the existing N of 5 in place, so x = 5 + 1 = 6. def N with no body
		// deletes N, so @@N is false.
		Assert.Matches(@"------ x :\s+7\n------ x :\s+6\n", output);
		Assert.DoesNotContain("still there", output);
	}

	[Fact]
	public void SubmitRunsTheNextFileAndQuitStops()
	{
		string output = Runner.Run(
			"int a;\na = 1;\ncleardata;\nint a;\nlsv a;\nmsg \"main \" + \"ends\";\nsubmit b.adm;\nmsg \"not here\";\n",
			"b.adm", "msg \"in b\";\nquit;\nmsg \"after quit\";\n");
		// cleardata removes a, so the new int a lists as 0. submit starts b.adm under a "--- Run
		// b.adm ---" header. The statements after submit in main.adm do not run, and neither does
		// anything after quit.
		Assert.Matches(@"------ a :\s+0\nmain ends\n \n--- Run b.adm ---\nin b\n", output);
		Assert.DoesNotContain("not here", output);
		Assert.DoesNotContain("after quit", output);
	}

	[Fact]
	public void AFailureStopsTheRunAndTheFilesQueuedAfterIt()
	{
		// zz is not declared in b.adm, so the run fails there, c.adm never runs, and the output
		// ends with message 181021. A bare expression statement ends the same way, and so does an
		// integer literal above the largest 64-bit signed value.
		string output = Runner.Run("submit b.adm c.adm;\n", "b.adm", "int a;\nzz = 3;\n", "c.adm", "msg \"in c\";\n");
		Assert.EndsWith(Msg.MsgString(181021) + "\n", output);
		Assert.DoesNotContain("in c", output);
		Assert.EndsWith(Msg.MsgString(181021) + "\n", Runner.Run("msg \"a\";\n5;\n"));
		Assert.EndsWith(Msg.MsgString(181021) + "\n", Runner.Run("int a;\na = 9300000000000000000;\n"));
	}

	[Fact]
	public void MistakesPrintTheirMessageText()
	{
		// The line echo and the mark line are checked character for character. Each later
		// malformed statement must show the text of its own message.
		Assert.Contains("  line 2: zz = 3;\n             ^\nThe variable is not declared.\n", Runner.Run("int a;\nzz = 3;\n"));
		Assert.Contains(Msg.MsgString(320011), Runner.Run("int a;\na = 3\nlsv a;\n"));
		Assert.Contains(Msg.MsgString(325004), Runner.Run("int a[2];\na = 3;\n"));
		Assert.Contains(Msg.MsgString(321001), Runner.Run("int a;\na = (1 + 2;\n"));
		Assert.Contains("'+' cannot combine a text with a number.", Runner.Run("int a;\nstring s;\na = 1 + s;\n"));
	}

	// Rules the statements rest on, each of which once went wrong.
	[Fact]
	public void NestedConditionsAndSignsAfterOperators()
	{
		string output = Runner.Run(
			"int a, b, x;\na = 2; b = 5;\nx = a * -b;\nlsv x;\n" +
			"((a > 1) || (b > 9)) msg \"nested\";\n(x > -11) msg \"signed\";\n(-a < 0) msg \"leading\";\n");
		// x = a * -b = 2 * -5 = -10, so a sign straight after an operator is read as part of the
		// operand. All three conditions then hold.
		Assert.Matches(@"------ x :\s+-10\nnested\nsigned\nleading\n", output);
	}

	[Fact]
	public void DeletedMacrosDoNotBreakClearingOrLoadingProcedures()
	{
		string output = Runner.Run("def M 1\ndef M\nproc Q;\ncleardata;\nmsg \"done\";\n",
			"Q.adm", "beginproc Q;\nmsg \"in Q\";\nendproc;\n");
		// Defining M and then giving def M with no body deletes the macro. Loading Q from Q.adm
		// and running cleardata must still work after that.
		Assert.Contains("in Q\ndone\n", output);
	}
}

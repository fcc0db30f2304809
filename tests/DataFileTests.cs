/*
 * Runs declarations with input, output, insheet and outsheet statements, and checks the written
 * files. #1 and #2 subscripts either build code lists from fields or look them up, and output
 * writes one line per combination with #1 varying fastest. Written files read back give the same
 * text. The tests also cover finding a file in a data folder, sheet layouts with a head line, and
 * the error texts.
 */
using System.IO;
using Xunit;

public class DataFileTests
{
	[Fact]
	public void InputBuildsTheCodeListsAndFillsTheTable()
	{
		Runner.Run("string rsec[3];\nstring csec[2];\ndouble x[3,2];\n"
			+ "input datafile(io.csv) #1(1, rsec, a) #2(2, csec, d) (3, x[#1,#2]);\n"
			+ "output datafile(chk.csv) #1(1, 1:3) #2(2, 1:2) (3, rsec[#1]) (4, csec[#2]) (5, x[#1,#2], 1);\n",
			"io.csv", "b,y,1.5\na,x,2\n\nc,y,3\n");
		// With a and d, rsec becomes a,b,c and csec becomes y,x; the blank line is skipped and
		// unset cells are 0. For example, (2,1) is b,y with value 1.5.
		Assert.Equal("1,1,a,y,0.0\n2,1,b,y,1.5\n3,1,c,y,3.0\n1,2,a,x,2.0\n2,2,b,x,0.0\n3,2,c,x,0.0\n", Runner.Read("chk.csv"));
	}

	[Fact]
	public void InputTakesNumbersIndexAndFieldsep()
	{
		Runner.Run("string idx[3];\nidx[1] = \"p\";\nidx[2] = \"q\";\nidx[3] = \"r\";\nint n[3,3];\ndouble y[3];\n"
			+ "input datafile(n.csv) fieldsep(;) #1(2) #2(1, index(idx)) (3, n[#1,#2]) (4, y[#1]);\n"
			+ "output datafile(chk.csv) fieldsep(;) #1(1, 1:3) (2, n[#1,2], 3) (3, n[#1,3]) (4, y[#1], 2);\n",
			"n.csv", "q;1;7;0.5\nr;3;8;1.25\n");
		// #2 looks field 1 up in idx (q gives 2, r gives 3) and #1 takes field 2 as a number, so
		// n[1,2]=7, n[3,3]=8, y[1]=0.5 and y[3]=1.25. Format 3 pads the integer to width 3, and
		// format 2 gives two decimals.
		Assert.Equal("1;  7;0;0.50\n2;  0;0;0.00\n3;  0;8;1.25\n", Runner.Read("chk.csv"));
	}

	[Fact]
	public void InputFindsItsFileInTheDataFolder()
	{
		string script = "string rsec[3];\ndouble v[3];\ninput datafile(d.csv) #1(1, rsec, u) (2, v[#1]);\n"
			+ "output datafile(chk.csv) #1(1, 1:3) (2, rsec[#1]) (3, v[#1], 0);\n";
		// The first run fails because d.csv is not in the project folder.
		Assert.Contains(Msg.MsgString(113003), Runner.Run(script));
		string data = Runner.Folder + "data" + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(data);
		File.WriteAllText(data + "d.csv", "k,1\nb,2\nk,3\n");
		Tools.comVector.datafolderpath[0] = data;		// DataFolderPath_0 and its count, as ConfigGetin sets them
		Tools.comVector.parameter[21] = 1;
		try {
			Assert.DoesNotContain(Msg.MsgString(165001), Runner.RunAgain("main.adm"));
		}
		finally {
			Tools.comVector.parameter[21] = 0;
			// Both settings are reset so other tests search only the project folder.
			Tools.comVector.datafolderpath[0] = "";
		}
		// Codes keep their first order, k then b; the second k line sets v[1] to 3, and the unused
		// third slot writes an empty code and 0.
		Assert.Equal("1,k,3\n2,b,2\n3,,0\n", Runner.Read("chk.csv"));
	}

	[Fact]
	public void OutputWritesOneLinePerCombinationAndInputReadsItBack()
	{
		Runner.Run("double x[3,2];\nx[1,1] = 1.5;\nx[2,1] = 2;\nx[3,2] = -3.25;\n"
			+ "output datafile(out.csv) #1(1, 1:3) #2(2, 1:2) (3, x[#1,#2], 6);\n"
			+ "double y[3,2];\ninput datafile(out.csv) #1(1) #2(2) (3, y[#1,#2]);\n"
			+ "output datafile(back.csv) #1(1, 1:3) #2(2, 1:2) (3, y[#1,#2], 6);\n");
		string written = Runner.Read("out.csv");
		// Cells never assigned are written as 0 with 6 decimals, and reading out.csv back into y
		// reproduces the same text.
		Assert.Equal("1,1,1.500000\n2,1,2.000000\n3,1,0.000000\n1,2,0.000000\n2,2,0.000000\n3,2,-3.250000\n", written);
		Assert.Equal(written, Runner.Read("back.csv"));
	}

	[Fact]
	public void InsheetReadsTheHeadLineThenOneLinePerRow()
	{
		// The head line has an empty corner followed by the column codes, and each later line has
		// a row code followed by its values.
		string sheet = ",c1,c2,c3\nr1,1,2,3\nr2,4,5.5,6\nr3,7,8,9\n";
		Runner.Run("string rcode[3];\nstring ccode[3];\ndouble x[3,3];\n"
			+ "insheet datafile(t.csv) #1(1:3) #2(1:3) (rcode<#1>) (ccode<#2>) (x<#1,#2>);\n"
			+ "outsheet datafile(back.csv) #1(1:3) #2(1:3) (rcode<#1>) (ccode<#2>) (x<#1,#2>, 0);\n",
			"t.csv", sheet,
			"rows.adm", "string rcode[3];\nstring ccode[3];\ndouble x[2,3];\ninsheet datafile(t.csv) #1(1:3) #2(1:3) (rcode<#1>) (ccode<#2>) (x<#1,#2>);\n");
		Assert.Equal(sheet, Runner.Read("back.csv"));
		Assert.Contains(string.Format(Msg.MsgString(384003), ""), Runner.RunAgain("rows.adm"));	// #1 beyond the matrix's rows
	}

	[Fact]
	public void OutsheetWritesTheSameLayoutAndInsheetReadsItBack()
	{
		Runner.Run("string rcode[3];\ndouble x[3,3];\nrcode[1] = \"a\";\nrcode[2] = \"b\";\nrcode[3] = \"c\";\nx[1,1] = 1.5;\nx[2,3] = 2;\n"
			+ "outsheet datafile(o.csv) fieldsep(;) #1(1:3) #2(1:3) (rcode<#1>) (x<#1,#2>, 3);\n"
			+ "string r2[3];\ndouble y[3,3];\n"
			+ "insheet datafile(o.csv) fieldsep(;) #1(1:3) #2(1:3) (r2<#1>) (y<#1,#2>);\n"
			+ "outsheet datafile(back.csv) fieldsep(;) #1(1:3) #2(1:3) (r2<#1>) (y<#1,#2>, 3);\n");
		string written = Runner.Read("o.csv");
		// No head variable is given, so no head line is written; format 3 gives every value three
		// decimals, zeros included.
		Assert.Equal("a;1.500;0.000;0.000\nb;0.000;0.000;2.000\nc;0.000;0.000;0.000\n", written);
		Assert.Equal(written, Runner.Read("back.csv"));
	}

	[Fact]
	public void ASpaceSeparatedSheetKeepsTheBlankSideColumnOfItsHeadLine()
	{
		string fields = "#1(1:2) #2(1:2) (rc<#1>) (cn<#2>) (x<#1,#2>, 1);\n";
		Runner.Run("string rc[2];\nstring cn[2];\ndouble x[2,2];\nrc[1] = \"a\";\nrc[2] = \"b\";\ncn[1] = \"u\";\ncn[2] = \"v\";\nx[1,2] = 3;\n"
			+ "outsheet datafile(o.csv) fieldsep() " + fields + "cleardata;\nstring rc[2];\nstring cn[2];\ndouble x[2,2];\n"
			+ "insheet datafile(o.csv) fieldsep() " + fields.Replace(", 1)", ")") + "outsheet datafile(back.csv) fieldsep() " + fields);
		// With a space separator, the empty corner is written as "" so it keeps its column when
		// blanks are joined. The values reach back.csv only through the file, after cleardata and
		// the new declarations.
		Assert.Equal("\"\" u v\na 0.0 3.0\nb 0.0 0.0\n", Runner.Read("back.csv"));
	}

	[Fact]
	public void MistakesStopTheStatementWithTheirTexts()
	{
		// Each script holds one mistake: field 1 used both for #1 and for the value, output
		// without datafile, and a subscript k that is 0.
		string output = Runner.Run("double y[2];\ninput datafile(s.csv) #1(1) (1, y[#1]);\n",
			"s.csv", "1,5\n",
			"nofile.adm", "double y[2];\noutput #1(1, 1:2) (2, y[#1]);\n",
			"zero.adm", "int k;\nk = 0;\ndouble z[2,2];\ninput datafile(s.csv) #1(1) (2, z[#1,k]);\n");
		Assert.Contains(Msg.MsgString(165001) + "\n  line 2: input datafile(s.csv) #1(1) (1, y[#1]);\n", output);
		Assert.Contains(Msg.MsgString(363008) + "\n", output);
		Assert.Contains(Msg.MsgString(367013) + "\n", Runner.RunAgain("nofile.adm"));
		Assert.Contains(Msg.MsgString(363036) + "\n", Runner.RunAgain("zero.adm"));
	}
}

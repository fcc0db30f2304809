using System;
using System.Collections.Generic;

/// <summary>
/// Numbered messages. MsgString gives the text of a number (a number with no text prints as
/// the number itself); the Err and Warning methods print the common error header, the command
/// line being run and the text, the way the commands' own error paths do.
/// </summary>
public class Msg
{
	static readonly Dictionary<int, string> table = new Dictionary<int, string>
	{
		// common
		{ 165001, "*** Error ***" },
		{ 165002, "*** Warning ***" },
		{ 165003, "  line {0}: {1}" },
		{ 165004, "This command cannot run yet." },
		// AFS.cs
		{ 191001, "Cannot open the file: {0}" },
		{ 191002, "Cannot read the file: {0}" },
		{ 191003, "Cannot write the file: {0}" },
		{ 191004, "Field {1} is missing in a data line: {0}" },
		{ 191005, "Field {1} is not a number in a data line: {0}" },
		// 01.Root.cs
		{ 181001, "--- Run " },
		{ 181002, " ---" },
		{ 181003, "The script file was not found." },
		{ 181004, "The blocks, procedures and labels of the script could not be indexed." },
		{ 181008, "The block of this condition is not in the index." },
		{ 181009, "The block of this condition has no end." },
		{ 181010, "A statement cannot start with this symbol or number." },
		{ 181011, "The procedure defined here is not in the index." },
		{ 181012, "A ';' is expected after return." },
		{ 181013, "A label name is expected after goto." },
		{ 181014, "A ';' is expected after the label name in goto." },
		{ 181015, "The label of goto is not found in this procedure." },
		{ 181020, "--- End of run ---" },
		{ 181021, "--- Run stopped ---" },
		{ 184001, "The script is too long to load." },
		{ 185001, "A procedure name is expected after proc." },
		{ 185002, "A ';' is expected after the procedure name." },
		{ 185003, "The procedure is already running; recursive calls are not allowed." },
		{ 185004, "No file for this procedure was found in the project or procedure folders." },
		{ 185005, "The procedure file could not be indexed." },
		{ 185006, "The loaded file does not define this procedure." },
		{ 185007, "Procedure calls are nested too deeply." },
		{ 186001, "No room is left in the index for this block." },
		{ 186002, "The label is defined more than once." },
		{ 186003, "No room is left in the index for this label." },
		{ 186004, "Braces are nested too deeply." },
		{ 186005, "makemargintable cannot be used inside braces." },
		{ 186006, "endmargintable is missing." },
		{ 186007, "A ';' is expected after endmargintable." },
		{ 186008, "makesectortable cannot be used inside braces." },
		{ 186009, "endsectortable is missing." },
		{ 186010, "A ';' is expected after endsectortable." },
		{ 186011, "beginproc cannot be used inside braces." },
		{ 186012, "A procedure name is expected after beginproc." },
		{ 186015, "The procedure is defined more than once." },
		{ 186016, "No room is left in the index for this procedure." },
		{ 186017, "A ';' is expected after endproc." },
		{ 186018, "A brace is still open at endproc." },
		{ 186019, "endproc has no matching beginproc." },
		{ 186020, "The label is defined more than once." },
		{ 186021, "No room is left in the index for this label." },
		{ 186022, "No room is left in the index for this for loop." },
		{ 186023, "The label is defined more than once." },
		{ 186024, "No room is left in the index for this label." },
		{ 186025, "Braces are nested too deeply." },
		{ 186026, "A condition block cannot follow for(...) directly; put it in braces." },
		{ 186027, "Braces are nested too deeply." },
		{ 186028, "This '}' has no matching '{'." },
		{ 186029, "A '{' is not closed by the end of the script." },
		{ 186030, "{0}" },
		{ 186031, "{0}" },
		{ 187001, "For loops are nested too deeply." },
		{ 187002, "The for loop is not in the index." },
		{ 187003, "The body of the for loop has no end." },
		{ 187004, "Procedures and loops are nested too deeply to start the for loop." },
		{ 187005, "The parentheses in the for condition do not match." },
		{ 187006, "The condition of the for loop is empty." },
		{ 187007, "break or continue is used outside a for loop." },
		{ 187008, "Procedures and loops are nested too deeply to run the for initialization." },
		{ 187009, "Procedures and loops are nested too deeply to run the for increment." },
		{ 187010, "Procedures and loops are nested too deeply to test the for condition." },
		{ 187011, "Procedures and loops are nested too deeply to test the for condition." },
		{ 187012, "Procedures and loops are nested too deeply to run the for body." },
		{ 1860013, "A ';' is expected after the procedure name in beginproc." },
		{ 1860014, "The previous procedure is not closed with endproc." },
		// Tools.cs
		{ 111001, "The subprocedure called with '@' is not defined." },
		{ 111002, "Subprocedure calls are nested too deeply." },
		{ 113002, "The file was not found in the project folder." },
		{ 113003, "The data file was not found in the project folder or the data folders." },
		{ 114001, "The script ends before the statement is complete." },
		{ 118001, "The number is too large." },
		{ 118002, "The exponent of the number is too large (at most 300)." },
		{ 119001, "The string is not closed on this line." },
		{ 120001, "A definition name must start with a letter or a digit." },
		{ 122002, "A label name is expected after '$'." },
		{ 122003, "The variable in the subscript is not defined." },
		{ 122004, "A variable in a subscript must be an integer variable." },
		{ 122005, "A value is missing after '-' in the subscript." },
		{ 122006, "A '(' in the subscript is not closed." },
		{ 122007, "An operand is missing in the subscript." },
		{ 122008, "The subscript before ')' is not complete." },
		{ 122009, "The subscript expression is not valid." },
		{ 124001, "'exc' can be used only inside '{ }'." },
		{ 124002, "'exc' appears more than once in one group." },
		{ 124003, "A subscript value is expected here." },
		{ 124004, "A subscript must be 1 or more, not 0." },
		{ 124005, "A range has at most three parts (first:last:step)." },
		{ 124006, "The step of the range goes away from its end." },
		{ 124007, "Too many subscripts; the subscript area is full." },
		{ 124008, "The subscript is larger than the size of the dimension." },
		{ 124009, "Too many subscripts; the subscript area is full." },
		{ 124010, "The subscript is larger than the size of the dimension." },
		{ 124011, "A value is expected after 'exc'." },
		{ 124012, "A '}' in the subscript has no matching '{'." },
		{ 124013, "Subscripts are missing for some dimensions of the table." },
		{ 124014, "A '{' in the subscript is not closed." },
		{ 126001, "'exc' can be used only inside '{ }' in count()." },
		{ 126002, "'exc' appears more than once in one group of count()." },
		{ 126003, "A value is expected here in count()." },
		{ 126004, "A value in count() must be 1 or more, not 0." },
		{ 126005, "A range in count() has at most three parts (first:last:step)." },
		{ 126006, "The step of the range in count() goes away from its end." },
		{ 126007, "Too many values in count(); the subscript area is full." },
		{ 126008, "Too many values in count(); the subscript area is full." },
		{ 126009, "A value is expected after 'exc' in count()." },
		{ 126010, "A '}' in count() has no matching '{'." },
		{ 126011, "The list in count() is not closed properly; check the '}' and the ')'." },
		{ 127001, "A variable name is expected as the first argument of index()." },
		{ 127002, "The variable in index() is not defined." },
		{ 127003, "The first argument of index() must be a string variable." },
		{ 127004, "The first argument of index() must be a one-dimensional variable." },
		{ 127005, "A key is expected after the variable in index()." },
		{ 127006, "The key in index() must be a name, a string or a string variable." },
		{ 127007, "A ')' is expected after the key in index()." },
		{ 127008, "The key variable in index() must be a string variable." },
		{ 127009, "A '[' is expected after the key array in index()." },
		{ 127010, "The subscript of the key array must be 1 or more." },
		{ 127011, "The key array in index() has more than two dimensions." },
		{ 127012, "A second subscript is expected for the two-dimensional key array." },
		{ 127013, "The second subscript of the key array must be 1 or more." },
		{ 127014, "A ']' is expected after the subscript of the key array." },
		{ 127015, "A ')' is expected to close index()." },
		{ 128001, "'$' labels can be used only with one- or two-dimensional tables." },
		{ 128002, "The table has no label table for '$' labels." },
		{ 128003, "The label table for '$' labels is not defined." },
		{ 130001, "The key '{0}' is not in the table." },
		{ 130002, "The key '{0}' is not in the table." },
		{ 130003, "The key '{0}' is not in the table." },
		{ 131001, "A subscript value cannot start with this symbol." },
		{ 131002, "index() cannot be used in this subscript." },
		{ 131003, "The variable in the subscript is not defined." },
		{ 131004, "A variable in a subscript must be an integer variable." },
		{ 131005, "A value is missing after '-' in the subscript." },
		{ 131006, "A '(' in the subscript is not closed." },
		{ 131007, "An operand is missing in the subscript." },
		{ 131008, "The subscript before ')' is not complete." },
		{ 131009, "The subscript expression is not valid." },
		// CmdPack1.cs
		// Formula.cs
		// CmdDebug.cs
		// IOstandard.cs
		// IOsheet.cs
		// ADAM/FctBase.cs
		// FctMargin.cs
		// Aggregation.cs
		// PfCode1.cs
		{ 441001, "The command name must be followed by a space." },
		{ 441002, "An option name is expected: file, margintable or psize." },
		{ 441003, "file must be followed by '('." },
		{ 441004, "file is given twice." },
		{ 441005, "A file name is expected." },
		{ 441006, "The file name must be followed by ')'." },
		{ 441007, "margintable must be followed by '('." },
		{ 441008, "margintable is given twice." },
		{ 441009, "A margin table name is expected." },
		{ 441010, "The margin table name must be followed by ')'." },
		{ 441011, "The sector table of this margin table is not loaded." },
		{ 441012, "The margin table was made from another version of its sector table." },
		{ 441013, "psize must be followed by '('." },
		{ 441014, "psize is given twice." },
		{ 441015, "The lines per page must be a number or left empty." },
		{ 441016, "The lines per page must be an integer." },
		{ 441017, "The lines per page must be 20 to 200." },
		{ 441018, "The characters per line must be a number or left empty." },
		{ 441019, "The characters per line must be an integer." },
		{ 441020, "The characters per line must be 30 to 300." },
		{ 441021, "The rows between blank lines must be a number or left empty." },
		{ 441022, "The rows between blank lines must be an integer." },
		{ 441023, "The rows between blank lines must be 1 to 100." },
		{ 441024, "psize must end with ')'." },
		{ 441025, "Unknown option: use file, margintable or psize." },
		{ 441026, "The file option is missing." },
		{ 441027, "The margintable option is missing." },
		{ 441028, "Margin shares" },
		{ 441029, "Row" },
		{ 441030, "Column" },
		{ 441031, "Producer" },
		{ 442001, "The command name must be followed by a space." },
		{ 442002, "An option name is expected: file, sectortable or psize." },
		{ 442003, "file must be followed by '('." },
		{ 442004, "file is given twice." },
		{ 442005, "A file name is expected." },
		{ 442006, "The file name must be followed by ')'." },
		{ 442007, "sectortable must be followed by '('." },
		{ 442008, "sectortable is given twice." },
		{ 442009, "A sector table name is expected." },
		{ 442010, "The sector table is not loaded." },
		{ 442011, "The sector table name must be followed by ')'." },
		{ 442012, "psize must be followed by '('." },
		{ 442013, "psize is given twice." },
		{ 442014, "The lines per page must be a number or left empty." },
		{ 442015, "The lines per page must be an integer." },
		{ 442016, "The lines per page must be 20 to 200." },
		{ 442017, "The characters per line must be a number or left empty." },
		{ 442018, "The characters per line must be an integer." },
		{ 442019, "The characters per line must be 30 to 300." },
		{ 442020, "The rows between blank lines must be a number or left empty." },
		{ 442021, "The rows between blank lines must be an integer." },
		{ 442022, "The rows between blank lines must be 1 to 100." },
		{ 442023, "psize must end with ')'." },
		{ 442024, "Unknown option: use file, sectortable or psize." },
		{ 442025, "The file option is missing." },
		{ 442026, "The sectortable option is missing." },
		{ 442027, "The row codes of the sector table are not loaded." },
		{ 442028, "The row names of the sector table are not loaded." },
		{ 442029, "Row sectors" },
		{ 442030, "The column codes of the sector table are not loaded." },
		{ 442031, "The column names of the sector table are not loaded." },
		{ 442032, "Column sectors" },
		// PfCode2.cs
		// PfCode3.cs
		// PfReport.-_.cs
		{ 465001, "There are no records to sort." },
		{ 465002, "The command name must be followed by a space." },
		{ 465003, "file is given twice." },
		{ 465004, "A file name is expected." },
		{ 465005, "The file name must be followed by ')'." },
		{ 465006, "Only one variable can be reported." },
		{ 465007, "A comparison operator must follow the value." },
		{ 465008, "A variable name is expected." },
		{ 465009, "The variable is not defined." },
		{ 465010, "The variable is not a vector or matrix on a sector table." },
		{ 465011, "The variable must be an integer or double variable." },
		{ 465012, "The variable must be followed by its subscripts in '[ ]'." },
		{ 465013, "The number of subscripts does not match the variable." },
		{ 465014, "The subscripts must end with ']'." },
		{ 465015, "The codes or names of the variable's sector table are not loaded." },
		{ 465016, "A number must follow the comparison operator." },
		{ 465017, "The format must be a number such as 12.3." },
		{ 465018, "The format width must be 4 to 30, with at most width-3 decimals." },
		{ 465019, "A ',' or ';' is expected here." },
		{ 465020, "The file clause is missing." },
		{ 465021, "The variable to report is missing." },
		{ 465022, "No value passes the condition." },
		// Fconvert.cs
		// ADAM/CodeDraw.cs
	};

	public static string MsgString(int n)
	{
		string text;
		if (table.TryGetValue(n, out text)) {
			return text;
		}
		return n.ToString();
	}

	/// <summary>
	/// Shows the command line being run: its line number in the script and its text, and under
	/// it a mark at the start of the last token (1) or at the current position (2); 0 shows no
	/// mark.
	/// </summary>
	public static void ErrComDisp(int mode)
	{
		if (Root.commandarea == null || Root.nctLine == null) {
			return;
		}
		int depth = Tools.comVector.parameter[38];
		int line = Root.nctLine[depth];
		string text = Root.commandarea[line];
		if (text == null) {
			return;
		}
		text = text.TrimEnd('\r', '\n');
		string head = string.Format(MsgString(165003), Root.commandline[line], "");
		Tools.PutNL(head + text);
		if (mode != 1 && mode != 2) {
			return;
		}
		int pos = (mode == 1) ? Root.nctBeginPos[depth] : Root.nctPos[depth] - 1;
		pos = Math.Max(0, Math.Min(pos, text.Length));
		char[] mark = new char[head.Length + pos];
		for (int i = 0; i < mark.Length; i++) {
			mark[i] = (i >= head.Length && text[i - head.Length] == '\t') ? '\t' : ' ';
		}
		Tools.PutNL(new string(mark) + "^");
	}

	static void Error(int mode, string text)
	{
		Tools.PutNL(MsgString(165001));
		ErrComDisp(mode);
		Tools.PutNL(text);
		Tools.comVector.parameter[3] = 1;
	}

	/// <summary>The error with a mark at the current position.</summary>
	public static void ErrMc(int n)
	{
		Error(2, MsgString(n));
	}

	/// <summary>The error with a mark at the start of the last token.</summary>
	public static void ErrMb(int n)
	{
		Error(1, MsgString(n));
	}

	public static void ErrMsg(int n)
	{
		Error(0, MsgString(n));
	}

	public static void ErrMsg1(int n, string s)
	{
		Error(0, string.Format(MsgString(n), s));
	}

	public static void ErrMsg2(int n, string s, string t)
	{
		Error(0, string.Format(MsgString(n), s, t));
	}

	public static void Warning(int n)
	{
		Tools.PutNL(MsgString(165002));
		Tools.PutNL(MsgString(n));
	}

	public static void Warning1(int n, string s)
	{
		Tools.PutNL(MsgString(165002));
		Tools.PutNL(string.Format(MsgString(n), s));
	}
}

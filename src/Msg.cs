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
		{ 361001, "A space is expected after input." },
		{ 361002, "A '(' is expected after datafile." },
		{ 361003, "datafile is given more than once." },
		{ 361004, "A file name closed by ')' is expected in datafile()." },
		{ 361005, "A '(' is expected after fieldsep." },
		{ 361006, "fieldsep is given more than once." },
		{ 361007, "A separator character is expected in fieldsep()." },
		{ 361008, "fieldsep() takes one character closed by ')'." },
		{ 361009, "The statement has too many fields." },
		{ 361010, "datafile(), fieldsep() or a field in '( )' is expected here." },
		{ 361011, "A ',', a field or ';' is expected after the clause." },
		{ 361012, "The datafile clause is missing." },
		{ 361014, "The subscript {0} is used but no field defines it." },
		{ 363001, "A number is expected after '#'." },
		{ 363002, "A '(' is expected after the subscript number." },
		{ 363003, "The subscript number must be 1 or more." },
		{ 363004, "The subscript number is too large." },
		{ 363005, "The subscript number is defined by another field already." },
		{ 363006, "A field number is expected." },
		{ 363007, "The field number must be 1 or more." },
		{ 363008, "The field number is used by another field already." },
		{ 363009, "A field with only a field number needs a '#n' before it." },
		{ 363010, "A ',' or ')' is expected after the field number." },
		{ 363011, "A variable name or index() is expected after the field number." },
		{ 363012, "A variable name is expected in index()." },
		{ 363013, "The variable in index() is not defined." },
		{ 363014, "The variable in index() must be a one-dimensional string variable." },
		{ 363015, "A ')' is expected after the variable in index()." },
		{ 363016, "A ')' is expected to close the field after index()." },
		{ 363017, "The variable is not defined." },
		{ 363018, "The codes of a '#n' field need a one-dimensional string variable." },
		{ 363019, "A ',' or ')' is expected after the code variable." },
		{ 363020, "An order (a, d or u) is expected after the code variable." },
		{ 363021, "The order must be a (ascend), d (descend) or u (unchange)." },
		{ 363022, "A ')' is expected after the order." },
		{ 363023, "A '[' is expected after the variable name." },
		{ 363024, "A number is expected after '#' in the subscript." },
		{ 363025, "A subscript number must not be negative." },
		{ 363026, "'#0' can be used only with a one-dimensional variable." },
		{ 363027, "The subscript number is too large." },
		{ 363028, "A label name is expected after '$'." },
		{ 363029, "The '$' label is beyond the size of the dimension." },
		{ 363030, "The subscript is larger than the size of the dimension." },
		{ 363032, "The position found by index() is larger than the size of the dimension." },
		{ 363033, "The variable in the subscript is not defined." },
		{ 363034, "A variable in a subscript must be an integer variable." },
		{ 363035, "A variable in a subscript must not have dimensions." },
		{ 363036, "The value of the variable in the subscript must be 1 or more." },
		{ 363037, "The value of the variable in the subscript is larger than the size of the dimension." },
		{ 363038, "A subscript must be '#n', a number, a '$' label, index() or an integer variable." },
		{ 363039, "A ',' or ']' is expected after the subscript." },
		{ 363040, "The number of subscripts does not match the dimensions of the variable." },
		{ 363041, "A ')' is expected after ']'." },
		{ 364001, "The code variable {0} is too small for the codes in the file." },
		{ 364002, "The code variable {0} is too small for the codes in the file." },
		{ 364003, "The code variable {0} is too small for the codes in the file." },
		{ 365001, "A subscript read from the file is beyond the size of the variable:{0}" },
		{ 367001, "A space is expected after output." },
		{ 367002, "A '(' is expected after datafile." },
		{ 367003, "datafile is given more than once." },
		{ 367004, "A file name closed by ')' is expected in datafile()." },
		{ 367005, "The output file name cannot contain a folder." },
		{ 367006, "A '(' is expected after fieldsep." },
		{ 367007, "fieldsep is given more than once." },
		{ 367008, "A separator character is expected in fieldsep()." },
		{ 367009, "fieldsep() takes one character closed by ')'." },
		{ 367010, "The statement has too many fields." },
		{ 367011, "datafile(), fieldsep() or a field in '( )' is expected here." },
		{ 367012, "A ',', a field or ';' is expected after the clause." },
		{ 367013, "The datafile clause is missing." },
		{ 367014, "At least one field needs a column number." },
		{ 367015, "The subscript {0} is used but no field defines it." },
		{ 367016, "The column numbers must run from 1 without a gap." },
		{ 368001, "A number is expected after '#'." },
		{ 368002, "A '(' is expected after the subscript number." },
		{ 368003, "The subscript number must be 1 or more." },
		{ 368004, "The subscript number is too large." },
		{ 368005, "The subscript number is defined by another field already." },
		{ 368006, "A column number or ',' is expected after '('." },
		{ 368007, "The column number must not be negative." },
		{ 368008, "The column number is used by another field already." },
		{ 368009, "A ',' and a range of subscripts are expected after the column number." },
		{ 368010, "A ')' is expected after the range of subscripts." },
		{ 368011, "A ',' is expected after the column number." },
		{ 368012, "A variable name is expected after the column number." },
		{ 368013, "The variable is not defined." },
		{ 368014, "A '[' is expected after the variable name." },
		{ 368015, "A number is expected after '#' in the subscript." },
		{ 368016, "A subscript number must be 1 or more." },
		{ 368017, "The subscript number is too large." },
		{ 368018, "A label name is expected after '$'." },
		{ 368019, "The '$' label is beyond the size of the dimension." },
		{ 368021, "The subscript is larger than the size of the dimension." },
		{ 368022, "The position found by index() is larger than the size of the dimension." },
		{ 368023, "The variable in the subscript is not defined." },
		{ 368024, "A variable in a subscript must be an integer variable." },
		{ 368025, "A variable in a subscript must not have dimensions." },
		{ 368026, "The value of the variable in the subscript must be 1 or more." },
		{ 368027, "The value of the variable in the subscript is larger than the size of the dimension." },
		{ 368028, "A subscript must be '#n', a number, a '$' label, index() or an integer variable." },
		{ 368029, "A ',' or ']' is expected after the subscript." },
		{ 368030, "The number of subscripts does not match the dimensions of the variable." },
		{ 368031, "A ',' and a format, or ')', is expected after ']'." },
		{ 368032, "A format number is expected." },
		{ 368033, "The format of a string must be 1 to 999." },
		{ 368034, "The format of an integer must be 1 to 19." },
		{ 368035, "The format of a real must be 0 to 29." },
		{ 369001, "A subscript is beyond the size of the variable: {0}" },
		{ 3617013, "At least one field is expected." },
		// IOsheet.cs
		{ 381001, "A space is expected after insheet." },
		{ 381002, "A '(' is expected after datafile." },
		{ 381003, "datafile is given more than once." },
		{ 381004, "A file name closed by ')' is expected in datafile()." },
		{ 381005, "A '(' is expected after fieldsep." },
		{ 381006, "fieldsep is given more than once." },
		{ 381007, "A separator character is expected in fieldsep()." },
		{ 381008, "fieldsep() takes one character closed by ')'." },
		{ 381009, "The statement has too many fields." },
		{ 381010, "datafile(), fieldsep() or a field in '( )' is expected here." },
		{ 381011, "A ',', a field or ';' is expected after the clause." },
		{ 381012, "The datafile clause is missing." },
		{ 381013, "At least one field is expected." },
		{ 381014, "The subscript {0} is used but no field defines it." },
		{ 383001, "A number is expected after '#'." },
		{ 383002, "A '(' is expected after the subscript number." },
		{ 383003, "Only #1 (rows) and #2 (columns) can be defined." },
		{ 383004, "The subscript number is defined by another field already." },
		{ 383005, "A ')' is expected after the range of subscripts." },
		{ 383006, "The range of #2 has too many columns." },
		{ 383007, "A variable name is expected after '('." },
		{ 383008, "The variable is not defined." },
		{ 383009, "Only one- and two-dimensional variables can be used." },
		{ 383010, "A '<' is expected after the variable name." },
		{ 383011, "A '#1' or '#2' is expected in '< >'." },
		{ 383012, "A number is expected after '#'." },
		{ 383013, "Only #1 and #2 can be used in '< >'." },
		{ 383014, "A ',' or '>' is expected after the subscript." },
		{ 383015, "The number of subscripts does not match the dimensions of the variable." },
		{ 383016, "A ')' is expected after '>'." },
		{ 383017, "Only one two-dimensional variable can be used in a statement." },
		{ 384001, "The file ends before all head lines are read." },
		{ 384002, "A #2 subscript is beyond the size of the head variable {0}." },
		{ 384003, "A subscript is beyond the size of the variable: {0}" },
		{ 384004, "A subscript is beyond the size of the variable: {0}" },
		{ 384005, "The file ends before all #1 lines are read." },
		{ 386001, "A space is expected after outsheet." },
		{ 386002, "A '(' is expected after datafile." },
		{ 386003, "datafile is given more than once." },
		{ 386004, "A file name closed by ')' is expected in datafile()." },
		{ 386005, "The output file name cannot contain a folder." },
		{ 386006, "A '(' is expected after fieldsep." },
		{ 386007, "fieldsep is given more than once." },
		{ 386008, "A separator character is expected in fieldsep()." },
		{ 386009, "fieldsep() takes one character closed by ')'." },
		{ 386010, "The statement has too many fields." },
		{ 386011, "datafile(), fieldsep() or a field in '( )' is expected here." },
		{ 386012, "A ',', a field or ';' is expected after the clause." },
		{ 386013, "The datafile clause is missing." },
		{ 386014, "At least one field is expected." },
		{ 386015, "The subscript {0} is used but no field defines it." },
		{ 387001, "A number is expected after '#'." },
		{ 387002, "A '(' is expected after the subscript number." },
		{ 387003, "Only #1 (rows) and #2 (columns) can be defined." },
		{ 387004, "The subscript number is defined by another field already." },
		{ 387005, "A ')' is expected after the range of subscripts." },
		{ 387006, "The range of #2 has too many columns." },
		{ 387007, "A variable name is expected after '('." },
		{ 387008, "The variable is not defined." },
		{ 387009, "Only one- and two-dimensional variables can be used." },
		{ 387010, "A '<' is expected after the variable name." },
		{ 387011, "A '#1' or '#2' is expected in '< >'." },
		{ 387012, "A number is expected after '#'." },
		{ 387013, "Only #1 and #2 can be used in '< >'." },
		{ 387014, "A ',' or '>' is expected after the subscript." },
		{ 387015, "The number of subscripts does not match the dimensions of the variable." },
		{ 387016, "A ',' and a format, or ')', is expected after '>'." },
		{ 387017, "A format number is expected." },
		{ 387018, "The format of a string must be 1 to 999." },
		{ 387019, "The format of an integer must be 1 to 19." },
		{ 387020, "The format of a real must be 0 to 29." },
		{ 387021, "A ')' is expected after the format." },
		{ 387022, "Only one two-dimensional variable can be used in a statement." },
		{ 388001, "A subscript is beyond the size of the variable: {0}" },
		{ 388002, "A subscript is beyond the size of the variable: {0}" },
		{ 388003, "A subscript is beyond the size of the variable: {0}" },
		// ADAM/FctBase.cs
		// FctMargin.cs
		// Aggregation.cs
		// PfCode1.cs
		// PfCode2.cs
		// PfCode3.cs
		// PfReport.-_.cs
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

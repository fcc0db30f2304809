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
		{ 201001, "There is no definition of this name to delete." },
		{ 201002, "The definition name must be followed by a space, ';;' or the end of the line." },
		{ 201003, "No room is left in the index for this definition." },
		{ 202001, "A text is expected after the name in ndef." },
		{ 204001, "A variable name is expected after lsv." },
		{ 204002, "A variable name, ',' or ';' is expected here in lsv." },
		{ 204003, "Only format(...) can be given in parentheses in lsv." },
		{ 204004, "format is given more than once." },
		{ 204005, "A width or ')' is expected in format()." },
		{ 204006, "The width in format() must be an integer." },
		{ 204007, "The width in format() must be from 4 to 30." },
		{ 204008, "A number of decimals or ')' is expected in format()." },
		{ 204009, "The number of decimals in format() must be an integer." },
		{ 204010, "format(w,d) needs d from 0 to w-3 and a ')' at its end." },
		{ 204011, "The variable is not declared." },
		{ 204012, "lsv lists only one variable at a time." },
		{ 204013, "lsv lists variables of at most two dimensions." },
		{ 204014, "A scalar variable cannot take a subscript." },
		{ 204015, "The number of subscripts does not match the dimensions of the variable." },
		{ 204016, "A ']' is expected after the subscripts." },
		{ 204017, "No variable is given to lsv." },
		{ 209001, "A text is expected after msg." },
		{ 209002, "msg takes only texts in quotes, joined by '+'." },
		{ 209003, "A '+' or ';' is expected after the text in msg." },
		{ 213001, "A variable name is expected after the type of the declaration." },
		{ 213002, "A variable name is expected here." },
		{ 213003, "The size of a dimension must be 1 or more." },
		{ 213004, "The variable has too many dimensions." },
		{ 213005, "A ']' is expected after the sizes." },
		{ 213006, "A sector table name is expected in the parentheses." },
		{ 213007, "The sector table is not defined." },
		{ 213008, "m, r or c is expected after the sector table name." },
		{ 213009, "Only m (mold), r (row) or c (contiguity) can follow the sector table name." },
		{ 213010, "A ')' is expected after the sector table." },
		{ 213015, "The variable is already declared with another type, rank or sector table." },
		{ 213016, "The variable is already declared with other sizes." },
		{ 213017, "No room is left in the index for this variable." },
		{ 213018, "No room is left in the text data area." },
		{ 213019, "No room is left in the integer data area." },
		{ 213020, "No room is left in the real data area." },
		{ 213021, "A ',' or ';' is expected after the variable." },
		{ 213022, "A ',' or ';' is expected after the declaration." },
		{ 214001, "A file name is expected after submit." },
		{ 214002, "A script file name is expected here in submit." },
		{ 214003, "The file to submit was not found in the project folder." },
		// Formula.cs
		{ 320001, "A condition must start with '(' or '!('." },
		{ 320002, "An assignment operator (=, +=, -=, *=, /=, ++ or --) is expected after the variable." },
		{ 320004, "'!' can be used only in a condition." },
		{ 320005, "string() takes only one word." },
		{ 320006, "A ')' is expected after the word in string()." },
		{ 320007, "The formula has too many operands and functions." },
		{ 320008, "A definition name is expected after '@@'." },
		{ 320009, "The condition does not come to one true or false value." },
		{ 320010, "The condition has no comparison that gives true or false." },
		{ 320011, "A ';' or an arithmetic operator is expected here; comparisons can be used only in a condition." },
		{ 320012, "This symbol cannot be used in a condition." },
		{ 320013, "The formula is not complete at the end of the statement." },
		{ 321001, "A '(' is not closed by a ')'." },
		{ 321002, "The formula holds an unknown operator." },
		{ 321003, "The formula is nested too deeply." },
		{ 321004, "This ')' or ',' has no matching '('." },
		{ 322001, "The formula has too many operands." },
		{ 323001, "Unknown function name." },
		{ 325001, "The formula has too many operands." },
		{ 325002, "The variable is not declared." },
		{ 325003, "A scalar variable cannot take a subscript." },
		{ 325004, "An array variable needs subscripts, such as a[1:3]." },
		{ 325005, "The number of subscripts does not match the dimensions of the variable." },
		{ 325006, "A ']' is expected after the subscripts." },
		{ 326001, "No room is left in the integer work area." },
		{ 326002, "No room is left in the real work area." },
		{ 326003, "No room is left in the text work area." },
		{ 327001, "A value is missing on the right side of the assignment." },
		{ 327002, "The left side of the assignment cannot take a value." },
		{ 327003, "The right side of the assignment is not a number or a text." },
		{ 327004, "The shapes of the two sides of the assignment do not match." },
		{ 327005, "The right side has more elements than the left side can take." },
		{ 327006, "'{0}' cannot be used when the two sides differ in shape; only '=' can." },
		{ 327007, "Text and numbers cannot be assigned to each other." },
		{ 327008, "Division by zero set {0} real elements to 0." },
		{ 327009, "Division by zero set {0} integer elements to 0." },
		{ 327010, "Division by a real value that is 0 as an integer set {0} integer elements to 0." },
		{ 327011, "Division by an integer zero set {0} real elements to 0." },
		{ 327012, "'{0}' cannot be used on text; only '=' and '+=' can." },
		{ 327013, "Text and numbers cannot be assigned to each other." },
		{ 329001, "'{0}' needs a condition on each side." },
		{ 329002, "The left side of '{0}' is not a condition." },
		{ 329003, "The right side of '{0}' is not a condition." },
		{ 329004, "'{0}' needs a condition after it." },
		{ 329005, "'{0}' can be put only before a condition." },
		{ 329006, "'{0}' needs a value on each side." },
		{ 329007, "The left side of '{0}' is not a number or a text." },
		{ 329008, "The right side of '{0}' is not a number or a text." },
		{ 329009, "'{0}' cannot compare a text with a number." },
		{ 329010, "The left side of '{0}' has more than two dimensions." },
		{ 329011, "The right side of '{0}' has more than two dimensions." },
		{ 329012, "The two sides of '{0}' differ in shape." },
		{ 329013, "Unknown comparison operator." },
		{ 331001, "'{0}' needs a value on each side." },
		{ 331002, "The left side of '{0}' is not a number or a text." },
		{ 331003, "The right side of '{0}' is not a number or a text." },
		{ 331004, "The left side of '{0}' has more than two dimensions." },
		{ 331005, "The right side of '{0}' has more than two dimensions." },
		{ 331006, "The two sides of '{0}' differ in shape." },
		{ 331008, "'{0}' cannot combine a text with a number." },
		{ 331009, "Division by zero set {0} elements to 0." },
		{ 331011, "For '#' the columns of the left matrix must match the rows of the right one." },
		{ 333001, "'++' and '--' can be used only on numbers." },
		{ 333002, "'++' and '--' can be used only on variables of at most two dimensions." },
		{ 333003, "'++' and '--' can be used only on a single element." },
		{ 333004, "Too many '++' and '--' in one statement." },
		{ 334001, "A brace list can fill variables of at most two dimensions." },
		{ 334002, "An integer is expected in the brace list." },
		{ 334003, "A ',' or '}' is expected after a value in the brace list." },
		{ 334004, "A ';' cannot end a column of the brace list." },
		{ 334005, "A number is expected in the brace list." },
		{ 334006, "A ',' or '}' is expected after a value in the brace list." },
		{ 334007, "A ';' cannot end a column of the brace list." },
		{ 334008, "A text is expected in the brace list." },
		{ 334009, "A ',' or '}' is expected after a value in the brace list." },
		{ 334010, "A ';' cannot end a column of the brace list." },
		{ 334011, "The brace list has more values than the target has elements, or no '}'." },
		{ 334012, "A ';' is expected after the brace list." },
		{ 334013, "The brace list has fewer values than the target has elements." },
		{ 336001, "'{0}' has no argument." },
		{ 336002, "'{0}' takes exactly one argument." },
		{ 336003, "The argument of '{0}' must be a number." },
		{ 336004, "The argument of '{0}' has more than two dimensions." },
		{ 336005, "unit() needs one integer, the size of the unit matrix." },
		{ 336006, "inverse() needs a square matrix." },
		{ 336007, "The matrix is singular and cannot be inverted." },
		{ 336008, "The inverse could not be completed." },
		{ 336009, "diag() needs a vector, one row or one column." },
		{ 336010, "getdiag() needs a square matrix." },
		{ 337001, "'{0}' has no argument." },
		{ 337002, "'{0}' takes exactly one argument." },
		{ 337003, "The argument of '{0}' must be a number." },
		{ 337004, "The argument of '{0}' has more than two dimensions." },
		{ 337005, "log() needs values above 0." },
		{ 337006, "log10() needs values above 0." },
		{ 337007, "sqrt() needs values of 0 or more." },
		{ 337008, "The formula holds an unknown function." },
		{ 338001, "'{0}' needs two arguments." },
		{ 338002, "'{0}' takes exactly two arguments." },
		{ 338003, "The first argument of '{0}' must be a number." },
		{ 338004, "The second argument of '{0}' must be a number." },
		{ 338005, "The first argument of '{0}' has more than two dimensions." },
		{ 338006, "The second argument of '{0}' has more than two dimensions." },
		{ 338007, "The second argument of '{0}' must be one value, or a row or column that matches the first." },
		{ 338008, "distr() cannot spread a nonzero total over values that add up to 0." },
		{ 338009, "distr() cannot spread a nonzero column total over a column that adds up to 0." },
		{ 338010, "distr() cannot spread a nonzero row total over a row that adds up to 0." },
		{ 338011, "distr() needs its totals as one value, a row or a column." },
		{ 338012, "balance() needs three arguments." },
		{ 338013, "balance() takes exactly three arguments." },
		{ 338014, "The first argument of balance() must be a number." },
		{ 338015, "The second argument of balance() must be a number." },
		{ 338016, "The third argument of balance() must be a number." },
		{ 338017, "The first argument of balance() must be a matrix." },
		{ 338018, "The second argument of balance() must have one or two dimensions." },
		{ 338019, "The third argument of balance() must have one or two dimensions." },
		{ 338020, "balance() needs the row totals as a column and the column totals as a row that match the matrix." },
		{ 338021, "The row totals and the column totals of balance() do not add up to the same sum." },
		{ 338022, "balance() cannot adjust a row with a nonzero total whose values add up to 0." },
		{ 338023, "balance() cannot adjust a column with a nonzero total whose values add up to 0." },
		{ 338024, "balance() cannot solve its equations." },
		{ 338025, "balance() could not complete its solution." },
		{ 338026, "The rounded result of balance() misses these column totals (column, difference):" },
		{ 338027, "The rounded result of balance() misses these row totals (row, difference):" },
		{ 3310007, "'{0}' cannot be used on text; only '+' joins texts." },
		{ 3310010, "The formula holds an unknown arithmetic operator." },
		// CmdDebug.cs
		// IOstandard.cs
		// IOsheet.cs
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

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
		{ 203001, "lss takes no argument; a ';' is expected after it." },
		{ 205001, "lsvn takes no argument; a ';' is expected after it." },
		{ 206001, "lslabel takes no argument; a ';' is expected after it." },
		// Formula.cs
		// CmdDebug.cs
		{ 270001, "A space is expected after tdmodule." },
		{ 270002, "An integer is expected after tdmodule." },
		{ 270003, "A ';' is expected after the number in tdmodule." },
		{ 271001, "A space is expected after tdlevel." },
		{ 271002, "An integer is expected after tdlevel." },
		{ 271003, "A ';' is expected after the number in tdlevel." },
		{ 272001, "A space is expected after tcharoder." },
		{ 272002, "tcharoder needs strings separated by ',' and ending with ';'." },
		{ 272003, "tcharoder takes at most 1999 strings." },
		{ 272004, "The strings in tcharoder must be separated by ',' or a space." },
		{ 273001, "A space is expected after tstreamtest." },
		{ 274001, "A space is expected after tsubsunit." },
		{ 276001, "A space is expected after tsubscript." },
		{ 276002, "The variable in tsubscript is not defined." },
		// IOstandard.cs
		// IOsheet.cs
		// ADAM/FctBase.cs
		// FctMargin.cs
		// Aggregation.cs
		{ 303001, "The data file was not found in the project folder or the data folders." },
		{ 303002, "The data file was not found in the project folder or the data folders." },
		{ 303003, "The aggregation is finished." },
		{ 304001, "A keyword is expected here." },
		{ 304002, "A '(' is expected after infieldsep." },
		{ 304003, "infieldsep is given more than once." },
		{ 304004, "A separator character is expected in infieldsep()." },
		{ 304005, "A ')' is expected after the separator in infieldsep." },
		{ 304006, "A '(' is expected after outfieldsep." },
		{ 304007, "outfieldsep is given more than once." },
		{ 304008, "A separator character is expected in outfieldsep()." },
		{ 304009, "A ')' is expected after the separator in outfieldsep." },
		{ 304010, "A '(' is expected after indatafile." },
		{ 304011, "indatafile is given more than once." },
		{ 304012, "A '(' is expected after outdatafile." },
		{ 304013, "outdatafile is given more than once." },
		{ 304014, "A '(' is expected after inrcodefile." },
		{ 304015, "inrcodefile is given more than once." },
		{ 304016, "inrcodefile cannot be used with aggrv; use incodefile." },
		{ 304017, "A '(' is expected after inccodefile." },
		{ 304018, "inccodefile is given more than once." },
		{ 304019, "inccodefile cannot be used with aggrv; use incodefile." },
		{ 304020, "A '(' is expected after outrnamefile." },
		{ 304021, "outrnamefile is given more than once." },
		{ 304022, "outrnamefile cannot be used with aggrv; use outnamefile." },
		{ 304023, "A '(' is expected after outcnamefile." },
		{ 304024, "outcnamefile is given more than once." },
		{ 304025, "outcnamefile cannot be used with aggrv." },
		{ 304026, "A '(' is expected after incodefile." },
		{ 304027, "incodefile is given more than once." },
		{ 304028, "incodefile cannot be used with aggrm; use inrcodefile and inccodefile." },
		{ 304029, "A '(' is expected after outnamefile." },
		{ 304030, "outnamefile is given more than once." },
		{ 304031, "outnamefile cannot be used with aggrm; use outrnamefile and outcnamefile." },
		{ 304033, "cwise or rwise is given more than once." },
		{ 304034, "cwise and rwise cannot be used with aggrv." },
		{ 304035, "A ',' or ';' is expected after cwise or rwise." },
		{ 304036, "nz, all or nzs is given more than once." },
		{ 304037, "A ',' or ';' is expected after nz, all or nzs." },
		{ 304038, "A '(' is expected after infield." },
		{ 304039, "infield is given more than once." },
		{ 304040, "A field number is expected in infield()." },
		{ 304041, "A field number in infield() must be 1 or more." },
		{ 304042, "A field number is given twice in infield()." },
		{ 304043, "infield() has too many field numbers (aggrm takes 3, aggrv 2)." },
		{ 304044, "A ',' or ')' is expected after the field number in infield()." },
		{ 304045, "infield() has too few field numbers (aggrm takes 3, aggrv 2)." },
		{ 304046, "A '(' is expected after outfield." },
		{ 304047, "outfield is given more than once." },
		{ 304048, "A field number is expected in outfield()." },
		{ 304049, "A field number in outfield() must be 0 or more." },
		{ 304050, "A field number is given twice in outfield()." },
		{ 304051, "outfield() has too many numbers (aggrm takes 5, aggrv 3)." },
		{ 304052, "A ',' or ')' is expected after the field number in outfield()." },
		{ 304053, "outfield() has too few numbers (aggrm takes 5, aggrv 3)." },
		{ 304054, "The field numbers in outfield() other than 0 must run from 1 without gaps." },
		{ 304055, "A '(' is expected after maxerror." },
		{ 304056, "maxerror is given more than once." },
		{ 304057, "A number is expected in maxerror()." },
		{ 304058, "The number in maxerror() must be 1 or more." },
		{ 304059, "A ')' is expected after the number in maxerror." },
		{ 304060, "This keyword is not known here." },
		{ 304061, "A ',' or ';' is expected here." },
		{ 304062, "indatafile is missing." },
		{ 304063, "outdatafile is missing." },
		{ 304064, "infield is missing." },
		{ 304065, "outfield is missing." },
		{ 304066, "incodefile is missing." },
		{ 304067, "inrcodefile is missing." },
		{ 304068, "inccodefile is missing." },
		{ 305001, "A file name followed by ')' is expected." },
		{ 305002, "The file was not found in the project folder." },
		{ 305003, "The file was not found in the project folder or the data folders." },
		{ 307001, "The quoted string is not closed on its line." },
		{ 308001, "The file ends before the new code of the entry." },
		{ 308002, "A '=' is expected after the new code." },
		{ 308003, "The file ends before the original codes of the entry." },
		{ 308004, "null must be the last original code of its entry." },
		{ 308005, "The file ends before the end of the range." },
		{ 308006, "The end of the range is longer than its start." },
		{ 308007, "The start of the range comes after its end." },
		{ 308008, "The code or range overlaps an earlier entry." },
		{ 308009, "A ';' is expected at the end of the entry." },
		{ 309002, "The input fields cannot be set up." },
		{ 309003, "The input fields cannot be set up." },
		{ 309004, "A data line has an empty code." },
		{ 309005, "The code {0} matches no entry of the code file." },
		{ 309006, "Too many errors; the aggregation stops." },
		{ 309007, "A data line has an empty column code." },
		{ 309008, "The column code {0} matches no entry of the column code file." },
		{ 309009, "Too many errors; the aggregation stops." },
		{ 309010, "The code {0} of the code file matches no data." },
		{ 309011, "The range {0}:{1} of the code file matches no data." },
		{ 309012, "Too many errors; the aggregation stops." },
		{ 309013, "The code {0} of the row code file matches no data." },
		{ 309014, "The range {0}:{1} of the row code file matches no data." },
		{ 309015, "Too many errors; the aggregation stops." },
		{ 309016, "The code {0} of the column code file matches no data." },
		{ 309017, "The range {0}:{1} of the column code file matches no data." },
		{ 309018, "Too many errors; the aggregation stops." },
		{ 309019, "Nothing is written because of the errors above." },
		{ 310001, "The output fields cannot be set up." },
		{ 310002, "The fields of the row name file cannot be set up." },
		{ 310003, "The fields of the column name file cannot be set up." },
		{ 310004, "The fields of the name file cannot be set up." },
		{ 311001, "*** Aggregation error ***" },
		// PfCode1.cs
		// PfCode2.cs
		// PfCode3.cs
		// PfReport.-_.cs
		// Fconvert.cs
		{ 471001, "A comparison operator (<, <=, ==, !=, >=, >) is expected after the value." },
		{ 471002, "A unit (infield, inpos, outfield or outpos) is expected." },
		{ 471003, "The unit must be infield, inpos, outfield or outpos." },
		{ 471004, "A '(' is expected after the unit name." },
		{ 471005, "An integer field number or first position is expected." },
		{ 471006, "The field number or first position must be 1 or more." },
		{ 471007, "A ':' and the last position are expected after the first position." },
		{ 471008, "An integer last position is expected." },
		{ 471009, "The last position is before the first position." },
		{ 471010, "outfield takes no mode after ':'." },
		{ 471011, "A mode name is expected after ':'." },
		{ 471012, "The mode is not known: t, nt, ts or te for input, l or r for outpos." },
		{ 471013, "A ')' is expected at the end of the unit." },
		{ 471014, "A comparison operator is expected after the unit." },
		{ 471015, "The value after the unit must be text, like the value before it." },
		{ 471016, "The value after the unit must be a number, like the value before it." },
		{ 471017, "A condition needs a comparison before or after the unit." },
		{ 471018, "A clause of fconvert is expected." },
		{ 471019, "A '(' is expected after the clause name." },
		{ 471020, "This clause is given twice." },
		{ 471021, "A file name closed by ')' is expected." },
		{ 471022, "One separator character closed by ')' is expected." },
		{ 471023, "The statement has more than 100 units." },
		{ 471024, "A condition takes an input unit (infield or inpos)." },
		{ 471025, "A ',' or ')' is expected after a condition." },
		{ 471026, "A mapping starts with an input unit (infield or inpos)." },
		{ 471027, "An output unit (outfield or outpos) is expected after the input unit." },
		{ 471028, "indatafile(...) is missing." },
		{ 471029, "outdatafile(...) is missing." },
		{ 471030, "No input unit is mapped to an output unit." },
		{ 471031, "fconvert: {0} lines read, {1} lines written." },
		// ADAM/CodeDraw.cs
		{ 476001, "No more skyline charts can be opened." },
		{ 476002, "A '(' is expected after skyline." },
		{ 476003, "A skyline keyword or the matrix name is expected." },
		{ 476004, "A '(' is expected after title." },
		{ 476005, "title is given twice." },
		{ 476006, "A title text is expected." },
		{ 476007, "A ')' is expected after the title." },
		{ 476008, "A '(' is expected after windowsize." },
		{ 476009, "windowsize is given twice." },
		{ 476010, "A width, a height, ',' or ')' is expected in windowsize." },
		{ 476011, "The window width must be from 300 to 740." },
		{ 476012, "The window height must be from 150 to 500." },
		{ 476013, "The window width and height must be integers." },
		{ 476014, "A ',' or ')' is expected after a window size." },
		{ 476015, "windowsize takes a width and a height only." },
		{ 476016, "A '(' is expected after option." },
		{ 476017, "option is given twice." },
		{ 476018, "A value, ',' or ')' is expected in option." },
		{ 476019, "An option value must not be negative." },
		{ 476020, "The right edge must not be left of the left edge." },
		{ 476021, "The top must not be below the bottom." },
		{ 476022, "The base line must not be below the bottom." },
		{ 476023, "The base line must not be above the top." },
		{ 476024, "Option values must be integers." },
		{ 476025, "A ',' or ')' is expected after an option value." },
		{ 476026, "option takes seven values at most." },
		{ 476027, "A '(' is expected after model." },
		{ 476028, "model is given twice." },
		{ 476029, "A model name (t1, t2, m1 or m2) or ')' is expected." },
		{ 476030, "The model must be t1, t2, m1 or m2." },
		{ 476031, "A ')' is expected after the model name." },
		{ 476032, "A '(' is expected after color." },
		{ 476033, "color is given twice." },
		{ 476034, "A colour name is expected." },
		{ 476035, "Too many colours are given." },
		{ 476036, "The colour name is not known." },
		{ 476037, "A ',' or ')' is expected after a colour name." },
		{ 476038, "A '(' is expected after sectorname." },
		{ 476039, "sectorname is given twice." },
		{ 476040, "A variable name is expected in sectorname." },
		{ 476041, "The sector name variable is not declared." },
		{ 476042, "The sector name variable must have one dimension." },
		{ 476043, "The sector name variable must be a string variable." },
		{ 476044, "A '[' is expected after the sector name variable." },
		{ 476045, "The sector names take one subscript." },
		{ 476046, "A ']' is expected after the subscript of the sector names." },
		{ 476047, "A ')' is expected after the sector names." },
		{ 476048, "This is neither a skyline keyword nor a declared variable." },
		{ 476049, "The matrix is given twice." },
		{ 476050, "The matrix must have two dimensions." },
		{ 476051, "The matrix must be an integer or double variable." },
		{ 476052, "A '[' is expected after the matrix name." },
		{ 476053, "The matrix takes two subscripts." },
		{ 476054, "A ']' is expected after the matrix subscripts." },
		{ 476056, "The left edge of the chart is outside the window." },
		{ 476057, "The right edge of the chart is outside the window." },
		{ 476058, "The bottom of the chart is outside the window." },
		{ 476059, "The top of the chart is outside the window." },
		{ 476060, "The base line of the chart is outside the window." },
		{ 476061, "The matrix of the chart is missing." },
		{ 476062, "The number of sector names differs from the number of matrix rows." },
		{ 476063, "Models t1 and t2 need a matrix of 4 columns." },
		{ 476064, "Models t1 and t2 need 4 colours." },
		{ 476065, "Models m1 and m2 need a matrix of 5 columns." },
		{ 476066, "Models m1 and m2 need 5 colours." },
		{ 476067, "A sector row does not balance (column 1 must equal column 2 + column 3 - column 4)." },
		{ 476068, "The shares of the sectors add up to zero." },
		{ 476069, "The title position is outside the window." },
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

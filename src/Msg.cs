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
		{ 401001, "A space and a sector table name are expected after makesectortable." },
		{ 401002, "A sector table name is expected." },
		{ 401003, "A ';' is expected after the sector table name." },
		{ 401004, "The sector table is already defined." },
		{ 401005, "No room is left in the index for the sector table." },
		{ 401006, "beginrowsector, begincolumnsector or endsectortable is expected." },
		{ 401007, "A ';' is expected after the keyword." },
		{ 401008, "beginrowsector appears more than once." },
		{ 401009, "begincolumnsector appears more than once." },
		{ 401010, "beginrowsector, begincolumnsector or endsectortable is expected." },
		{ 401011, "A sector code is expected." },
		{ 401012, "A ';' is expected after the end of the section." },
		{ 401013, "Sector codes must be in ascending order, each once." },
		{ 401014, "A sector name is expected after the sector code." },
		{ 401015, "The sector name is not valid." },
		{ 401016, "A sector name cannot start with 'end' or 'begin'." },
		{ 401017, "A ';' is expected after the sector name." },
		{ 401018, "The string area is full; the sectors do not fit." },
		{ 401019, "The section must be closed before endsectortable." },
		{ 401020, "beginrowsector must be closed with endrowsector." },
		{ 401021, "begincolumnsector must be closed with endcolumnsector." },
		{ 401022, "The variable {0} already exists." },
		{ 401023, "No room is left in the index for the sector codes." },
		{ 401024, "The variable {0} already exists." },
		{ 401025, "No room is left in the index for the sector names." },
		{ 401026, "The row sectors (beginrowsector) are missing." },
		{ 401027, "The column sectors (begincolumnsector) are missing." },
		{ 402001, "A space and a sector table name are expected after sectortable." },
		{ 402002, "A sector table name is expected." },
		{ 402003, "A ';' is expected after the sector table name." },
		{ 403005, "No room is left in the index for the sector table." },
		{ 403006, "The sector table file is empty." },
		{ 403007, "The sector table file holds another table." },
		{ 403008, "The variable {0} already exists." },
		{ 403009, "No room is left in the index for the row codes." },
		{ 403010, "The string area is full; the row codes do not fit." },
		{ 403011, "The row codes in the sector table file are damaged." },
		{ 403012, "The variable {0} already exists." },
		{ 403013, "No room is left in the index for the row names." },
		{ 403014, "The string area is full; the row names do not fit." },
		{ 403015, "The row names in the sector table file are damaged." },
		{ 403016, "The variable {0} already exists." },
		{ 403017, "No room is left in the index for the column codes." },
		{ 403018, "The string area is full; the column codes do not fit." },
		{ 403019, "The column codes in the sector table file are damaged." },
		{ 403020, "The variable {0} already exists." },
		{ 403021, "No room is left in the index for the column names." },
		{ 403022, "The string area is full; the column names do not fit." },
		{ 403023, "The column names in the sector table file are damaged." },
		{ 404001, "A space and a sector table name are expected after assumedsectortable." },
		{ 404002, "A sector table name is expected." },
		{ 404003, "A ';' is expected after the sector table name." },
		{ 404004, "No room is left in the index for the assumed sector table." },
		{ 405001, "A space and a variable name are expected after get." },
		{ 405002, "A variable name is expected." },
		{ 405003, "The variable already exists; get cannot replace it." },
		{ 405004, "A file name is expected in '( )'." },
		{ 405005, "A ')' is expected after the file name." },
		{ 405006, "The variable file is empty." },
		{ 405007, "The variable file was written under another name." },
		{ 405008, "The sector table {0} of the variable is not loaded." },
		{ 405009, "The variable was saved with another version of its sector table." },
		{ 405010, "No room is left in the index for the variable." },
		{ 405011, "The string area is full; the variable does not fit." },
		{ 405012, "The integer area is full; the variable does not fit." },
		{ 405013, "The double area is full; the variable does not fit." },
		{ 405014, "The data in the variable file are damaged." },
		{ 405015, "A ',' or ';' is expected after the variable." },
		{ 406001, "A space and a variable name are expected after put." },
		{ 406002, "A variable name is expected." },
		{ 406003, "The variable is not defined." },
		{ 406004, "A variable without dimensions cannot be saved." },
		{ 406005, "The sector table {0} of the variable is not loaded." },
		{ 406006, "A file name is expected in '( )'." },
		{ 406007, "A ')' is expected after the file name." },
		{ 406008, "A ',' or ';' is expected after the variable." },
		{ 407001, "A space and the source matrix are expected after move." },
		{ 407002, "A variable name is expected." },
		{ 407003, "The variable is not defined." },
		{ 407004, "The source must be a two-dimensional variable." },
		{ 407005, "The source must be an integer or double variable." },
		{ 407006, "A '[' with the rows and columns is expected after the source." },
		{ 407007, "The source needs a row and a column subscript." },
		{ 407008, "A ']' is expected after the subscript." },
		{ 407009, "The row code variable is expected after the source." },
		{ 407010, "The row code variable must be one-dimensional." },
		{ 407011, "The row code variable must be a string variable." },
		{ 407012, "The row code variable has fewer codes than the source has rows." },
		{ 407013, "The column code variable must be one-dimensional." },
		{ 407014, "The column code variable must be a string variable." },
		{ 407015, "The column code variable has fewer codes than the source has columns." },
		{ 407016, "The destination must be a two-dimensional variable." },
		{ 407017, "The destination must be an integer or double variable." },
		{ 407018, "The destination must be declared on a sector table." },
		{ 407019, "The row codes of the destination's sector table are not loaded." },
		{ 407020, "The column codes of the destination's sector table are not loaded." },
		{ 407021, "A space or ',' is expected between the variables." },
		{ 407022, "move needs a source, row codes, column codes and a destination." },
		{ 407023, "A row code is empty: {0}" },
		{ 407024, "A column code is empty: {0}" },
		{ 410001, "A space is expected after the command." },
		{ 410002, "margintable(...) and the variable must be separated by ',' and ended by ';'." },
		{ 410003, "A '(' is expected after margintable." },
		{ 410004, "margintable is given more than once." },
		{ 410005, "A margin table name is expected in '( )'." },
		{ 410006, "A ')' is expected after the margin table name." },
		{ 410007, "The sector table of the margin table is not loaded." },
		{ 410008, "The margin table was made with another version of its sector table." },
		{ 410009, "The row codes of the sector table are not loaded." },
		{ 410010, "The column codes of the sector table are not loaded." },
		{ 410012, "The variable is not defined." },
		{ 410013, "The variable must be declared on a sector table." },
		{ 410014, "The variable must be an integer or double variable." },
		{ 410015, "A '[' with the rows and columns is expected after the variable." },
		{ 410016, "The subscript must give every dimension of the variable." },
		{ 410017, "The column subscripts must be in ascending order." },
		{ 410018, "A ']' is expected after the subscript." },
		{ 410019, "margintable(...) is missing." },
		{ 410020, "The variable is missing." },
		{ 410021, "The margin sectors in the margin table file are damaged." },
		{ 410022, "A margin sector of the margin table is not a row of the sector table." },
		{ 410023, "The ratio records in the margin table file are out of order." },
		{ 410024, "No margin ratio is found for row {0}, column {1}." },
		{ 411011, "The variable is given more than once." },
		// FctMargin.cs
		{ 421001, "A space is expected after makemargintable." },
		{ 421002, "A statement such as sectortable(...) is expected." },
		{ 421003, "A '(' is expected after sectortable." },
		{ 421004, "sectortable is given more than once." },
		{ 421005, "A sector table name is expected in sectortable( )." },
		{ 421006, "The sector table is not loaded." },
		{ 421007, "A ')' is expected after the sector table name." },
		{ 421008, "The row codes of the sector table are not loaded." },
		{ 421009, "The column codes of the sector table are not loaded." },
		{ 421010, "A '(' is expected after margintable." },
		{ 421011, "margintable is given more than once." },
		{ 421012, "A margin table name is expected in margintable( )." },
		{ 421013, "A ')' is expected after the margin table name." },
		{ 421014, "A '(' is expected after datafile." },
		{ 421015, "datafile is given more than once." },
		{ 421016, "A file name followed by ')' is expected in datafile( )." },
		{ 421017, "A '(' is expected after fieldsep." },
		{ 421018, "fieldsep is given more than once." },
		{ 421019, "A separator character is expected in fieldsep( )." },
		{ 421020, "A ')' is expected after the separator." },
		{ 421021, "A '(' is expected after corefield." },
		{ 421022, "corefield is given more than once." },
		{ 421023, "A field number is expected in corefield( )." },
		{ 421024, "A field number must be 1 or more." },
		{ 421025, "A field number is given more than once in corefield( )." },
		{ 421026, "Field numbers must be separated by a space or ','." },
		{ 421027, "corefield needs three fields: row code, column code and value." },
		{ 421028, "sectortable(...) must come before margin." },
		{ 421029, "corefield(...) must come before margin." },
		{ 421030, "A '(' is expected after margin." },
		{ 421031, "The margin code is not a row code of the sector table." },
		{ 421032, "Too many margin statements." },
		{ 421033, "A space or ',' is expected after the margin code." },
		{ 421034, "A field number is expected in margin( )." },
		{ 421035, "A field number must be 1 or more." },
		{ 421036, "The field is already used by corefield or another margin." },
		{ 421037, "Field numbers must be separated by a space or ','." },
		{ 421038, "margin needs at least one field number." },
		{ 421039, "The statement is not one of sectortable, margintable, datafile, fieldsep, corefield or margin." },
		{ 421040, "A ',' or ';' is expected after the statement." },
		{ 421041, "sectortable(...) is missing." },
		{ 421042, "margintable(...) is missing." },
		{ 421043, "datafile(...) is missing." },
		{ 421044, "corefield(...) is missing." },
		{ 421045, "At least one margin(...) is needed." },
		{ 422001, "A section keyword is expected." },
		{ 422002, "A ';' is expected after endmargintable." },
		{ 422003, "beginrowsector appears more than once." },
		{ 422004, "begincolumnsector appears more than once." },
		{ 422005, "beginweight appears more than once." },
		{ 422006, "beginextra appears more than once." },
		{ 422007, "beginrowsector, begincolumnsector, beginweight, beginextra or endmargintable is expected." },
		{ 422008, "The row section (beginrowsector) is missing." },
		{ 422009, "The column section (begincolumnsector) is missing." },
		{ 423001, "These data lines have a row or column code that is in no table:" },
		{ 423002, "Too many data lines do not match; reading stops." },
		{ 423003, "These row codes of the table match no data line:" },
		{ 423004, "These column codes of the table match no data line:" },
		{ 423005, "The margin table is not made." },
		{ 424001, "The data file gave no records for the margin table." },
		{ 425001, "The size in beginrowsector( ) must be from 1 to 10000." },
		{ 425002, "A ')' is expected after the size." },
		{ 425003, "A size is expected in beginrowsector( )." },
		{ 425004, "A ';' is expected after beginrowsector( )." },
		{ 425005, "A ';' is expected after beginrowsector." },
		{ 425006, "A ';' is expected after endrowsector." },
		{ 425007, "endrowsector is missing before endmargintable." },
		{ 425008, "The new code is not a row code of the sector table." },
		{ 425009, "A space or ',' is expected after the new code." },
		{ 425010, "Too many row entries; give a larger size in beginrowsector( )." },
		{ 425011, "A weight is expected after '*'." },
		{ 425012, "A weight must not be negative." },
		{ 425013, "A space, ',' or ';' is expected after the code." },
		{ 426001, "The size in begincolumnsector( ) must be from 1 to 10000." },
		{ 426002, "A ')' is expected after the size." },
		{ 426003, "A size is expected in begincolumnsector( )." },
		{ 426004, "A ';' is expected after begincolumnsector( )." },
		{ 426005, "A ';' is expected after begincolumnsector." },
		{ 426006, "A ';' is expected after endcolumnsector." },
		{ 426007, "endcolumnsector is missing before endmargintable." },
		{ 426008, "The new code is not a column code of the sector table." },
		{ 426009, "A space or ',' is expected after the new code." },
		{ 426010, "Too many column entries; give a larger size in begincolumnsector( )." },
		{ 426011, "A weight is expected after '*'." },
		{ 426012, "A weight must not be negative." },
		{ 426013, "A space, ',' or ';' is expected after the code." },
		{ 427001, "The size in beginweight( ) must be from 1 to 10000." },
		{ 427002, "A ')' is expected after the size." },
		{ 427003, "A size is expected in beginweight( )." },
		{ 427004, "A ';' is expected after beginweight( )." },
		{ 427005, "A ';' is expected after beginweight." },
		{ 427006, "A ';' is expected after endweight." },
		{ 427007, "endweight is missing before endmargintable." },
		{ 427008, "Too many weight lines; give a larger size in beginweight( )." },
		{ 427009, "The row code is not in the sector table." },
		{ 427010, "The last row code of the range is not in the sector table." },
		{ 427011, "The row range must go from a lower code to a higher one." },
		{ 427012, "A space or ',' is expected after the row codes." },
		{ 427013, "The column code is not in the sector table." },
		{ 427014, "The last column code of the range is not in the sector table." },
		{ 427015, "The column range must go from a lower code to a higher one." },
		{ 427016, "A '*' and the weights are expected after the column codes." },
		{ 427017, "A '(' is expected after '*'." },
		{ 427018, "A weight is expected." },
		{ 427019, "A weight must not be negative." },
		{ 427020, "More weights are given than there are margins." },
		{ 427021, "A ')' is expected after the weights." },
		{ 427022, "Fewer weights are given than there are margins." },
		{ 427023, "A ';' is expected after the weights." },
		{ 428001, "A ';' is expected after beginextra." },
		{ 428002, "A ';' is expected after endextra." },
		{ 428003, "endextra is missing before endmargintable." },
		{ 428004, "The row code is not in the sector table." },
		{ 428005, "A space or ',' is expected after the row code." },
		{ 428006, "The column code is not in the sector table." },
		{ 428007, "A space or ',' is expected after the column code." },
		{ 428008, "A value is expected after the codes." },
		{ 428009, "The value must be more than 0." },
		{ 428010, "More margin values are given than there are margins." },
		{ 428011, "A margin value is expected." },
		{ 428012, "A margin value must not be negative." },
		{ 428013, "A ';' is expected after the margin values." },
		{ 428014, "Fewer margin values are given than there are margins." },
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

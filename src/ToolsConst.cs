/// <summary>
/// Constants of Tools: token kinds returned by Tools.Extract, variable types, the delimiter
/// characters, index orders and the insheet/outsheet variable modes.
/// </summary>
public partial class Tools
{
	public const int Operator = 1;
	public const int Variable = 2;
	public const int ReservedWord = 3;

	public const int STRING = 2;
	public const int INT64 = 3;
	public const int DOUBLE = 4;

	public const int SPACE = 32;
	public const int SHARP = 35;
	public const int OP_PAREN = 40;
	public const int CL_PAREN = 41;
	public const int COMMA = 44;
	public const int SEMI_COLON = 59;
	public const int LT_BRACKET = 60;
	public const int GT_BRACKET = 62;

	public const int MRC_ORD = 211;
	public const int MRC_AXLE = 212;

	// Modes 1 and 2 are the subscript variables #1 and #2.
	public const int MD_SIDEVAR = 3;
	public const int MD_HEADVAR = 4;
	public const int MD_MTXVAR = 5;
}

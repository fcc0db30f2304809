/// <summary>
/// Shared constants: the failure code that every command returns, the token kinds that
/// Tools.Extract returns and the variable types kept in Root.ndxvartype.
/// </summary>
public class Define
{
	public const int FAIL = -99999;

	public const int TOKNONAME = 1;		// a symbol (delimiter)
	public const int TOKSTRING = 2;		// a name
	public const int TOKINT32 = 3;		// an integer

	public const int CHARVAR = 2;
	public const int INT32VAR = 3;		// stored in Int64
	public const int DOUBLEVAR = 4;
}

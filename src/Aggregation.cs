/*
 * Aggregates numeric values from a delimited data file into totals keyed by new codes, using
 * code-conversion tables that map original codes or code ranges onto new codes. AggrMain drives
 * the run: AggrEditStatement parses the control statement into the static fields, AggrEditCodeConv
 * reads each conversion file twice (first to count entries and size the arrays, then to build a
 * table sorted by original code), AggrSumExec adds each data record's value into aryxx, and
 * AggrFileOut writes the totals and the optional code/name lists. Mode 313 uses a row table and a
 * column table and fills a two-dimensional result; mode 322 uses only a row table and a single
 * column. All state lives in static fields shared by these methods, and the single AFS instance
 * aggrafs is opened and closed around each file in turn. Problems are reported through the AggrErr
 * helpers, which count them in errorcnt, and a -99999 from a step is passed straight up and ends
 * the run.
 */
using System;

#pragma warning disable 219

public partial class Aggregation
{
	/// <summary>
	/// Index into aggrfss of the next character AggrGetChar will return; setting it to -1 before
	/// reading a conversion file makes AggrGetChar start over with a fresh line and reset aggrline.
	/// </summary>
	public static int aggrpos;
	/// <summary>
	/// Default 50, set by maxerror(n) with n greater than 0; the run stops once errorcnt goes past
	/// it, so up to maxerror+1 problems are listed before stopping.
	/// </summary>
	public static int maxerror;		// 記録される最大のエラー数
	/// <summary>
	/// Counts every message from the AggrErr helpers; AggrSumExec fails the run when it is above
	/// zero at the end, so maxerror only limits how many problems are listed, not how many are
	/// tolerated.
	/// </summary>
	public static int errorcnt;		// エラー数
	/// <summary>
	/// nzs (3) is the default; in mode 322 it writes the same records as nz, because the first-row
	/// rule exists only in the matrix output.
	/// </summary>
	public static int outmode;		// 出力モード(1:項目が0のレコードを出力しない   2:すべてのレコードを出力   3:項目が0のレコードは先頭の行か列のみ出力)
	/// <summary>
	/// cwise (1) is the default; both cwise and rwise are rejected by the statement parser in mode
	/// 322.
	/// </summary>
	public static int wisemode;		// mode(1:column-wise   2:row-wise)
	/// <summary>
	/// Number of original codes or ranges in the row table, not distinct new codes; in mode 313 it
	/// is first raised to the column count so the row arrays can also hold the column table while
	/// that is built.
	/// </summary>
	public static int szrowconv;		// 行コードの数
	public static int szcolconv;		// 列コードの数
	/// <summary>
	/// Set by AggrEditCodeConv(1) for whichever table it built last, so AggrMain copies it into
	/// szcolcode right after the column pass, before the row pass overwrites it.
	/// </summary>
	public static int szrowcode;		// 新しい行コードの数
	public static int szcolcode;		// 新しい列コードの数
	/// <summary>
	/// Also counts data records in AggrSumExec for the progress output, and supplies the line
	/// number shown by AggrErrComDisp.
	/// </summary>
	public static int aggrline;		// 入力データの行数(デバッグ用)
    public static string aggrfss;  // 制御文もしくは入力データから読み込んだ文字列
	/// <summary>
	/// Delimiter that ended the last token from AggrExtractString: comma, colon, equals sign,
	/// semicolon, space (when another token follows after blanks) or "" at the end of the file.
	/// </summary>
	public static string aggrdlm;
	/// <summary>
	/// Last token read by AggrExtractString, with surrounding quotes removed and doubled quotes
	/// reduced to one.
	/// </summary>
	public static string aggrstring;
    /// <summary>
    /// One AFS instance serves every file in turn, so only one file is open at a time and each Open
    /// is closed before the next file is opened.
    /// </summary>
    public static AFS aggrafs;

	// 項目の位置
	public static int[] infieldnum;	// 入力データ
	/// <summary>
	/// Positions from outfield(...): five in mode 313 and three in mode 322; a 0 leaves that output
	/// field out, and the positive ones must be exactly 1 to n.
	/// </summary>
	public static int[] outfieldnum;	// 出力データ

	// 項目の区切り文字
	public static string infieldsep;	// 入力データ
	public static string outfieldsep;	// 出力データ

	// ファイルの名前
	public static string exfilename;	// エラーに関したファイルの名前
	public static string indatafilename;
	public static string outdatafilename;
	public static string inrcodefilename;
	public static string inccodefilename;
	public static string outrnamefilename;
	public static string outcnamefilename;

	/// <summary>
	/// AggrEditCodeConv always builds into these aryr arrays; after its building pass aryrnewcode
	/// and aryrnewname hold the distinct new codes, sorted ascending, in slots 0 to szrowcode-1.
	/// </summary>
	public static string[] aryrnewcode;	// 新しい行コード
	public static string[] aryrnewname;	// 新しい行名称
	/// <summary>
	/// Entries are kept sorted by this lower bound; AggrSumExec relies on that order for its binary
	/// search and its early stop.
	/// </summary>
	public static string[] aryrorgcode1;	// 古い行コード(開始値)
	/// <summary>
	/// Equals the lower bound for a single code; a shorter upper bound was padded on the left with
	/// the lower bound's leading characters.
	/// </summary>
	public static string[] aryrorgcode2;	// 古い行コード(終了値)
	/// <summary>
	/// Length of the lower bound, which is how many leading characters of a data code are compared
	/// with this entry.
	/// </summary>
	public static int[] aryrlength;	// 行コードの長さ
	/// <summary>
	/// Number of the new code for each table entry, or -1 when the new code is null, which makes
	/// matching records be skipped.
	/// </summary>
	public static int[] aryrconv;	// 行コードの変換先
	/// <summary>
	/// Holds a sort permutation inside AggrEditCodeConv, then is reset in AggrSumExec and set to 1
	/// for each entry that matched at least one record.
	/// </summary>
	public static int[] aryrwork;	// 変換表にあるかどうか

	/// <summary>
	/// Filled by AggrMain from the aryr arrays right after the column table is built; arycwork is
	/// zeroed in AggrSumExec rather than copied.
	/// </summary>
	public static string[] arycnewcode;	// 新しい列コード
	public static string[] arycnewname;	// 新しい列名称
	public static string[] arycorgcode1;	// 古い列コード(開始値)
	public static string[] arycorgcode2;	// 古い列コード(終了値)
	public static int[] aryclength;	// 列コードの長さ
	public static int[] arycconv;	// 列コードの変換先
	public static int[] arycwork;	// 変換表にあるかどうか

	/// <summary>
	/// Indexed by new row number and new column number; sized by entry counts, which are never
	/// below the distinct new-code counts, and only the szrowcode by szcolcode corner is used. Mode
	/// 322 uses column 0 only.
	/// </summary>
	public static double[,] aryxx;		// 行列の結果

	/// <summary>
	/// Runs the aggregation with both a row table and a column table.
	/// </summary>
	public static int Aggrm()
	{
		return(AggrMain(313));
	}

	/// <summary>
	/// Runs the aggregation with a row table only.
	/// </summary>
	public static int Aggrv()
	{
		return(AggrMain(322));
	}

	/// <summary>
	/// Runs one aggregation: e is 313 for row and column totals or 322 for row totals only; returns
	/// 0 on success or -99999 once an error has been reported.
	/// </summary>
	public static int AggrMain(int e)
	{
		// Sized for mode 313, the larger case, before the statement is parsed into them.
		infieldnum = new int[3];
		outfieldnum = new int[5];
		if (AggrEditStatement(e) == -99999)
		{ return(-99999); }
        aggrafs = new AFS();

		errorcnt     = 0;
		if (e == 313)
		{
			// AggrEditCodeConvでは行列の大きさが確定しないといけない
			exfilename   = inccodefilename;
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos      = -1;
			// Pass 0 only counts entries so the arrays below can be sized; the aggrpos of -1 just
			// before it makes AggrGetChar start the new file from its first line.
			szcolconv    = AggrEditCodeConv(0);
			aggrafs.CloseRead();
			if(szcolconv == -99999)
			{ return(-99999); }
			exfilename   = inrcodefilename;
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos      = -1;
			szrowconv    = AggrEditCodeConv(0);
			aggrafs.CloseRead();
			if(szrowconv == -99999)
			{ return(-99999); }
			// The column table is also built in the aryr arrays, so they need room for whichever
			// table is larger; for example 40 row entries and 60 column entries give aryr arrays
			// of 60.
			if (szrowconv < szcolconv)
			{ szrowconv = szcolconv; }
			aryrnewcode  = new string[szrowconv];
			aryrnewname  = new string[szrowconv];
			aryrorgcode1 = new string[szrowconv];
			aryrorgcode2 = new string[szrowconv];
			aryrlength   = new int[szrowconv];
			aryrconv     = new int[szrowconv];
			aryrwork     = new int[szrowconv];
			arycnewcode  = new string[szcolconv];
			arycnewname  = new string[szcolconv];
			arycorgcode1 = new string[szcolconv];
			arycorgcode2 = new string[szcolconv];
			aryclength   = new int[szcolconv];
			arycconv     = new int[szcolconv];
			arycwork     = new int[szcolconv];
			// Rows and columns are indexed by new-code numbers, which never exceed the entry
			// counts used here.
			aryxx        = new double[szrowconv,szcolconv];
			exfilename   = inccodefilename;
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos      = -1;
			// Builds the column table in the aryr arrays; its distinct new-code count lands in
			// szrowcode and is saved as szcolcode on the next line.
			szcolconv    = AggrEditCodeConv(1);
			aggrafs.CloseRead();
			if(szcolconv == -99999)
			{ return(-99999); }
			szcolcode    = szrowcode;
			// Copies the column table out before the row pass reuses the same arrays; aryrwork is
			// not copied because AggrSumExec zeroes arycwork itself.
			for (int i=0 ; i<szcolconv ; i=i+1)
			{
				arycnewcode [i] = aryrnewcode [i];
				arycnewname [i] = aryrnewname [i];
				arycorgcode1[i] = aryrorgcode1[i];
				arycorgcode2[i] = aryrorgcode2[i];
				aryclength  [i] = aryrlength  [i];
				arycconv    [i] = aryrconv    [i];
			}
			exfilename   = inrcodefilename;
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos      = -1;
			// Rebuilds the row table, overwriting the column data that was just copied out.
			szrowconv    = AggrEditCodeConv(1);
			aggrafs.CloseRead();
			if(szrowconv == -99999)
			{ return(-99999); }
			exfilename   = indatafilename;
			// A 0 from Tools.Exists is taken as found: the project folder is tried first, then
			// each of the parameter[21] data folders in order, and the first folder holding the
			// file is used.
			if (Tools.Exists(Tools.comVector.projfolderpath + exfilename) == 0)
			{
				if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
				{ return(-99999); }
			}
			else
			{
				int i = 0;

				while (i < Tools.comVector.parameter[21])
				{
					if (Tools.Exists(Tools.comVector.datafolderpath[i] + exfilename) == 0)
					{ break; }
					i = i + 1;
				}
				if (i < Tools.comVector.parameter[21])
				{ if(aggrafs.OpenRead(Tools.comVector.datafolderpath[i] + exfilename) == -99999) {return(-99999);} }
				if (i >= Tools.comVector.parameter[21])
				{
					Msg.ErrMc(303001);
					return(-99999);
				}
			}
			// On failure the data file is closed here before returning.
			if (AggrSumExec(313) == -99999)
			{
				aggrafs.CloseRead();
				return(-99999);
			}
			aggrafs.CloseRead();
			exfilename   = outdatafilename;
			if(aggrafs.OpenWrite(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			if (AggrFileOut(313) == -99999)
			{
				aggrafs.CloseWrite();
				return(-99999);
			}
			aggrafs.CloseWrite();
		}
		if (e == 322)
		{
			exfilename  = inrcodefilename;
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos     = -1;
			// Mode 322 has no column table: a single column is set up, so every total lands in
			// aryxx[row, 0].
			szrowconv   = AggrEditCodeConv(0);
			aggrafs.CloseRead();
			szcolconv   = 1;
			szcolcode   = szcolconv;
			if(szrowconv == -99999)
			{ return(-99999); }
			aryrnewcode  = new string[szrowconv];
			aryrnewname  = new string[szrowconv];
			aryrorgcode1 = new string[szrowconv];
			aryrorgcode2 = new string[szrowconv];
			aryrlength   = new int[szrowconv];
			aryrconv     = new int[szrowconv];
			aryrwork     = new int[szrowconv];
			aryxx        = new double[szrowconv,szcolconv];
			// exfilename still names the row code file, so this reopens it for the building pass.
			if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			aggrpos      = -1;
			szrowconv    = AggrEditCodeConv(1);
			aggrafs.CloseRead();
			if(szrowconv == -99999)
			{ return(-99999); }

			exfilename   = indatafilename;
			if (Tools.Exists(Tools.comVector.projfolderpath + exfilename) == 0)
			{
				if(aggrafs.OpenRead(Tools.comVector.projfolderpath + exfilename) == -99999)
				{ return(-99999); }
			}
			else
			{
				int i = 0;

				while (i < Tools.comVector.parameter[21])
				{
					if (Tools.Exists(Tools.comVector.datafolderpath[i] + exfilename) == 0)
					{ break; }
					i = i + 1;
				}
				if (i < Tools.comVector.parameter[21])
				{ if(aggrafs.OpenRead(Tools.comVector.datafolderpath[i] + exfilename) == -99999) {return(-99999);} }
				if (i >= Tools.comVector.parameter[21])
				{
					AggrErrMc(303002);
					return(-99999);
				}
			}
			if (AggrSumExec(322) == -99999)
			{
				aggrafs.CloseRead();
				return(-99999);
			}
			aggrafs.CloseRead();

			exfilename   = outdatafilename;
			if(aggrafs.OpenWrite(Tools.comVector.projfolderpath + exfilename) == -99999)
			{ return(-99999); }
			if (AggrFileOut(322) == -99999)
			{
				aggrafs.CloseWrite();
				return(-99999);
			}
			aggrafs.CloseWrite();
		}
		// The success message is reached only when every step above returned without error.
		Tools.PutNL(Msg.MsgString(303003));
		return(0);
	}

	/// <summary>
	/// Parses the control statement keyword by keyword into the static settings, checking that each
	/// keyword appears at most once and is allowed in mode e; returns 0, or -99999 after printing
	/// the statement error and setting parameter[3] to 1.
	/// </summary>
	public static int AggrEditStatement(int e)
	{
		int	c;
		int c1;
        int rc = 0, rc1;
        object[] args;
		// Each _s flag records that its keyword was seen, both to reject repeats and to check the
		// required keywords at the end.
		int	infield_s	= 0;
		int	outfield_s	= 0;
		int	outrnamefile_s	= 0;
		int	outcnamefile_s	= 0;
		int	maxerror_s	= 0;
		int	incodefile_s	= 0;
		int	outnamefile_s	= 0;
		int	inccodefile_s	= 0;
		int	inrcodefile_s	= 0;
		int	infieldsep_s	= 0;
		int	outmode_s	= 0;
		int	outfieldsep_s	= 0;
		int	outdatafile_s	= 0;
		int	indatafile_s	= 0;
		int	wisemode_s	= 0;

		// Defaults used when the statement leaves a keyword out: comma separators, at most 50
		// listed problems, nzs output and column-wise order.
		infieldsep  = Tools.comVector.char_comma;
		outfieldsep = Tools.comVector.char_comma;
		maxerror    = 50;
		outmode     = 3;
		wisemode    = 1;
		// An empty name means AggrFileOut writes no code/name list for that side.
		outrnamefilename = "";
		outcnamefilename = "";

		// ExtractForce token types used here: 1 is a single character, 2 is a word, 3 is an
		// integer. The delimiter ';' ends the statement.
		c = Tools.ExtractForce(0);
		if (c == -99999)
		{ return(-99999); }

		while (true)
		{
			// Every setting must begin with a word token.
			if (c != 2)
			{
				Tools.PutNL(Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(304001));
				Tools.comVector.parameter[3]=1;
				return(-99999);
			}
			Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);

			//( INFIELDSEP
			if (Tools.comVector.extractstring == "infieldsep")
			{
				// Parenthesised keywords need '(' as the delimiter right after the keyword.
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304002));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (infieldsep_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304003));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				infieldsep_s = 1;
				c = Tools.ExtractForce(0);
				if (c == -99999)
				{ return(-99999); }
				//CHAR
				if (c == 1)
				{
					// When ')' follows the first character token directly, the separator becomes a
					// space instead of the extracted character; otherwise a second character token
					// must follow and be closed by ')'.
					infieldsep = Tools.comVector.extractchar;
					if (Tools.comVector.extractdelimiter == Tools.CL_PAREN)
					{ infieldsep = Tools.comVector.char_space; }
					else
					{
						c = Tools.ExtractForce(0);
						if (c == -99999)
						{ return(-99999); }
						if ((c != 1) || (Tools.comVector.extractdelimiter != Tools.CL_PAREN))
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304005));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
					}
					// A parameter[5] of 304 traces each parsed setting.
					if (Tools.comVector.parameter[5] == 304)
					{ Tools.PutNL(string.Format("infieldsep<{0}>",infieldsep)); }
				}
				else
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304004));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
			}

			//( OUTFIELDSEP
			else if (Tools.comVector.extractstring == "outfieldsep")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304006));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outfieldsep_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304007));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outfieldsep_s = 1;
				c = Tools.ExtractForce(0);
				if (c == -99999)
				{ return(-99999); }
				//CHAR
				if (c == 1)
				{
					outfieldsep = Tools.comVector.extractchar;
					if (Tools.comVector.extractdelimiter == Tools.CL_PAREN)
					{ outfieldsep = Tools.comVector.char_space; }
					else
					{
						c = Tools.ExtractForce(0);
						if (c == -99999)
						{ return(-99999); }
						if ((c != 1) || (Tools.comVector.extractdelimiter != Tools.CL_PAREN))
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304009));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
					}
					if (Tools.comVector.parameter[5] == 304)
					{ Tools.PutNL(string.Format("outfieldsep<{0}>",outfieldsep)); }
				}
				else
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304008));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
			}

			//( INDATAFILE
			else if (Tools.comVector.extractstring == "indatafile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304010));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (indatafile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304011));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				indatafile_s = 1;
				// Mode 2 of AggrFindFileName: the input file must exist in the project folder or
				// in one of the data folders.
				if (AggrFindFileName(2) == -99999)
				{ return(-99999); }
				indatafilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("indatafile<{0}>",indatafilename)); }
			}

			//( OUTDATAFILE
			else if (Tools.comVector.extractstring == "outdatafile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304012));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outdatafile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304013));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outdatafile_s = 1;
				// Mode 0 of AggrFindFileName: output names are taken without a check.
				if (AggrFindFileName(0) == -99999)
				{ return(-99999); }
				outdatafilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("outdatafile<{0}>",outdatafilename)); }
			}

			//( INRCODEFILE
			else if (Tools.comVector.extractstring == "inrcodefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304014));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (inrcodefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304015));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				// The separate row and column code files belong to mode 313; mode 322 uses
				// incodefile instead.
				if (e == 322)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304016));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				inrcodefile_s = 1;
				// Mode 1 of AggrFindFileName: the code file must exist in the project folder.
				if (AggrFindFileName(1) == -99999)
				{ return(-99999); }
				inrcodefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("inrcodefile<{0}>",inrcodefilename)); }
			}

			//( INCCODEFILE
			else if (Tools.comVector.extractstring == "inccodefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304017));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (inccodefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304018));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 322)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304019));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				inccodefile_s = 1;
				if (AggrFindFileName(1) == -99999)
				{ return(-99999); }
				inccodefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("inccodefile<{0}>",inccodefilename)); }
			}

			//( OUTRNAMEFILE
			else if (Tools.comVector.extractstring == "outrnamefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304020));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outrnamefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304021));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 322)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304022));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outrnamefile_s = 1;
				if (AggrFindFileName(0) == -99999)
				{ return(-99999); }
				outrnamefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("outrnamefile<{0}>",outrnamefilename)); }
			}

			//( OUTCNAMEFILE
			else if (Tools.comVector.extractstring == "outcnamefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304023));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outcnamefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304024));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 322)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304025));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outcnamefile_s = 1;
				if (AggrFindFileName(0) == -99999)
				{ return(-99999); }
				outcnamefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("outcnamefile<{0}>",outcnamefilename)); }
			}

			//( INCODEFILE
			else if (Tools.comVector.extractstring == "incodefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304026));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (incodefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304027));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 313)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304028));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				incodefile_s = 1;
				if (AggrFindFileName(1) == -99999)
				{ return(-99999); }
				// incodefile fills the row code file name, so mode 322 runs its single table
				// through the same row path as mode 313.
				inrcodefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("incodefile<{0}>",inrcodefilename)); }
			}

			//( OUTNAMEFILE
			else if (Tools.comVector.extractstring == "outnamefile")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304029));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outnamefile_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304030));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 313)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304031));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outnamefile_s = 1;
				if (AggrFindFileName(0) == -99999)
				{ return(-99999); }
				// outnamefile likewise fills the row name file name used in mode 322.
				outrnamefilename = Tools.comVector.extractstring;
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("outnamefile<{0}>",outrnamefilename)); }
			}

			//> INFIELD
			else if (Tools.comVector.extractstring == "infield")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304038));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (infield_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304039));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				infield_s = 1;
				// Mode 313 needs exactly three positions and mode 322 exactly two; fewer or more
				// is an error.
				int incnt = 2;
				if (e == 313)
				{ incnt = 3; }
				c1 = 0;
				while (true)
				{
					c = Tools.ExtractForce(0);
					if (c == -99999)
					{ return(-99999); }
					if (c == 3)
					{
						rc = Tools.comVector.extractint32;
						// Positions start at 1 and must not repeat.
						if (rc <= 0)
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304041));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
						rc1 = 0;
						for(rc1 = 0 ; rc1 < c1 ; rc1 = rc1 + 1)
						{
							if (rc == infieldnum[rc1])
							{
								Msg.ErrMc(304042);
								return(-99999);
							}
						}
						if (c1 < incnt)
						{
							infieldnum[c1] = rc;
							c1 = c1 + 1;
						}
						else
						{
							Msg.ErrMc(304043);
							return(-99999);
						}
						// Positions may be separated by a space or a comma; ')' ends the list.
						rc1 = Tools.comVector.extractdelimiter;
						if (rc1 == Tools.CL_PAREN)
						{ break; }
						if ((rc1 != Tools.SPACE) && (rc1 != Tools.COMMA))
						{
							Msg.ErrMc(304044);
							return(-99999);
						}
					}
					else
					{
						Tools.PutNL(Msg.MsgString(165001));
						Msg.ErrComDisp(2);
						Tools.PutNL(Msg.MsgString(304040));
						Tools.comVector.parameter[3]=1;
						return(-99999);
					}
				}
				if (c1 != incnt)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304045));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (Tools.comVector.parameter[5] == 304)
				{
					if (e == 313)
					{ Tools.PutNL(string.Format("infield<{0},{1},{2}>",infieldnum[0],infieldnum[1],infieldnum[2])); }
					else if (e == 322)
					{ Tools.PutNL(string.Format("infield<{0},{1}>",infieldnum[0],infieldnum[1])); }
				}
			}

			//> OUTFIELD
			else if (Tools.comVector.extractstring == "outfield")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304046));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (outfield_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304047));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outfield_s = 1;
				c1 = 0;
				rc = 0;
				// rc1 is the number of output slots (5 in mode 313, 3 in mode 322) and rc counts
				// the positive positions among them.
				rc1 = 3;
				if (e == 313)
				{ rc1 = 5; }
				while (true)
				{
					c = Tools.ExtractForce(0);
					if (c == -99999)
					{ return(-99999); }
					if (c == 3)
					{
						int i = Tools.comVector.extractint32;
						int j = 0;
						// A 0 leaves that output field out; only positive positions are checked
						// for repeats and counted in rc.
						if (i < 0)
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304049));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
						if (i > 0)
						{
							rc = rc + 1;
							for(j = 0 ; j < c1 ; j = j + 1)
							{
								if (i == outfieldnum[j])
								{
									Msg.ErrMc(304050);
									return(-99999);
								}
							}
						}
						if (c1 < rc1)
						{
							outfieldnum[c1] = i;
							c1 = c1 + 1;
						}
						else
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304051));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
						i = Tools.comVector.extractdelimiter;
						if (i == Tools.CL_PAREN)
						{ break; }
						if ((i != Tools.SPACE) && (i != Tools.COMMA))
						{
							Tools.PutNL(Msg.MsgString(165001));
							Msg.ErrComDisp(2);
							Tools.PutNL(Msg.MsgString(304052));
							Tools.comVector.parameter[3]=1;
							return(-99999);
						}
					}
					else
					{
						Tools.PutNL(Msg.MsgString(165001));
						Msg.ErrComDisp(2);
						Tools.PutNL(Msg.MsgString(304048));
						Tools.comVector.parameter[3]=1;
						return(-99999);
					}
				}
				if (c1 != rc1)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304053));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				// Checks that the positive positions are exactly 1 to rc: each number must appear,
				// a found number pushes p past 10 and a full scan leaves p below it. For example
				// outfield(2,0,1) passes, while outfield(1,0,3) fails because 2 is missing.
				c1 = 1;
				if (1 <= rc)
				{
					do
					{
						int p = 0;
						while (p < rc1)
						{
							if (outfieldnum[p] == c1)
							{
								p = 10;
							}
							p = p + 1;
						}
						if (p < 10)
						{
							Msg.ErrMc(304054);
							return(-99999);
						}
						c1 = c1 + 1;
					} while(c1 <= rc);
				}
				if (Tools.comVector.parameter[5] == 304)
				{
					if (e == 313)
					{ args = new object[5]; args[0]=outfieldnum[0]; args[1]=outfieldnum[1]; args[2]=outfieldnum[2]; args[3]=outfieldnum[3]; args[4]=outfieldnum[4]; Tools.PutNL(string.Format("outfield<{0},{1},{2},{3},{4}>",args)); }
					else if (e == 322)
					{ Tools.PutNL(string.Format("outfield<{0},{1},{2}>",outfieldnum[0],outfieldnum[1],outfieldnum[2])); }
				}
			}

			//( MAXERROR
			else if (Tools.comVector.extractstring == "maxerror")
			{
				if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304055));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (maxerror_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304056));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				maxerror_s = 1;
				c = Tools.ExtractForce(0);
				if (c == -99999)
				{ return(-99999); }
				if (c != 3)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304057));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				maxerror = Tools.comVector.extractint32;
				// maxerror must be a positive integer closed by ')'.
				if (maxerror <= 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304058));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304059));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("maxerror<{0}>",maxerror)); }
			}

			//( OUTMODE
			else if ((Tools.comVector.extractstring == "nz") || (Tools.comVector.extractstring == "all") || (Tools.comVector.extractstring == "nzs"))
			{
				// nz, all and nzs take no parentheses; the delimiter after them must be a space,
				// comma or semicolon.
				if (outmode_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304036));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				outmode_s = 1;
				if (Tools.comVector.extractstring == "nz")
				{ outmode = 1; }
				if (Tools.comVector.extractstring == "all")
				{ outmode = 2; }
				if (Tools.comVector.extractstring == "nzs")
				{ outmode = 3; }
				c1 = Tools.comVector.extractdelimiter;
				if ((c1 != Tools.SPACE) && (c1 != Tools.COMMA) && (c1 != Tools.SEMI_COLON))
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304037));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("outmode<{0}>",outmode)); }
			}

			//( CWISE
			else if ((Tools.comVector.extractstring == "cwise") || (Tools.comVector.extractstring == "rwise"))
			{
				// cwise and rwise also take no parentheses and follow the same delimiter rule as
				// the output modes.
				if (wisemode_s > 0)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304033));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (e == 322)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304034));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				wisemode_s = 1;
				if (Tools.comVector.extractstring == "cwise")
				{ wisemode = 1; }
				if (Tools.comVector.extractstring == "rwise")
				{ wisemode = 2; }
				c1 = Tools.comVector.extractdelimiter;
				if ((c1 != Tools.SPACE) && (c1 != Tools.COMMA) && (c1 != Tools.SEMI_COLON))
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304035));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				if (Tools.comVector.parameter[5] == 304)
				{ Tools.PutNL(string.Format("wisemode<{0}>",wisemode)); }
			}

			else
			{
				Tools.PutNL(Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(304060));
				Tools.comVector.parameter[3]=1;
				return(-99999);
			}
			// A semicolon after a setting ends the statement; otherwise the next token must be a
			// word, or a single character whose delimiter is ';' (end) or ',' (then the word after
			// it is read).
			if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
			{ break; }
			c = Tools.ExtractForce(0);
			if (c == -99999)
			{ return(-99999); }
			if (c != 2)
			{
				if (c != 1)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304061));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				c1 = Tools.comVector.extractdelimiter;
				if (c1 == Tools.SEMI_COLON)
				{ break; }
				if (c1 != Tools.COMMA)
				{
					Tools.PutNL(Msg.MsgString(165001));
					Msg.ErrComDisp(2);
					Tools.PutNL(Msg.MsgString(304061));
					Tools.comVector.parameter[3]=1;
					return(-99999);
				}
				c = Tools.ExtractForce(0);
				if (c == -99999)
				{ return(-99999); }
			}
		}

		// Required in both modes are indatafile, outdatafile, infield and outfield; mode 322 also
		// needs incodefile, and mode 313 needs both inrcodefile and inccodefile.
		if (indatafile_s == 0)
		{
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(304062));
			Tools.comVector.parameter[3]=1;
			return(-99999);
		}
		if (outdatafile_s == 0)
		{
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(304063));
			Tools.comVector.parameter[3]=1;
			return(-99999);
		}
		if (infield_s == 0)
		{
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(304064));
			Tools.comVector.parameter[3]=1;
			return(-99999);
		}
		if (outfield_s == 0)
		{
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(304065));
			Tools.comVector.parameter[3]=1;
			return(-99999);
		}
		if (e == 322)
		{
			if (incodefile_s == 0)
			{
				Tools.PutNL(Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(304066));
				Tools.comVector.parameter[3]=1;
				return(-99999);
			}
		}
		else if (e == 313)
		{
			if (inrcodefile_s == 0)
			{
				Tools.PutNL(Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(304067));
				Tools.comVector.parameter[3]=1;
				return(-99999);
			}
			if (inccodefile_s == 0)
			{
				Tools.PutNL(Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(304068));
				Tools.comVector.parameter[3]=1;
				return(-99999);
			}
		}
		return(0);
	}

	/// <summary>
	/// Reads a file name token closed by ')' into Tools.comVector.extractstring and checks it by
	/// mode e: 0 no check, 1 must exist in the project folder, any other value must exist in the
	/// project folder or a data folder. Returns 0 or -99999.
	/// </summary>
	public static int AggrFindFileName(int e)
	{
		int c;
		int i;

		c = Tools.ExtractForce(5);
		if (c == -99999)
		{ return(-99999); }
		if ((c == 2) && (Tools.comVector.extractdelimiter == Tools.CL_PAREN))
		{
			if (e == 0)
			{ return (0); }
			if (e == 1)
			{
				if (Tools.Exists(Tools.comVector.projfolderpath + Tools.comVector.extractstring) < 0)
				{
					Msg.ErrMc(305002);
					return(-99999);
				}
				return (0);
			}
			if (Tools.Exists(Tools.comVector.projfolderpath + Tools.comVector.extractstring) == 0)
			{ return (0); }
			i = 0 ;
			while (i < Tools.comVector.parameter[21])
			{
				if (Tools.Exists(Tools.comVector.datafolderpath[i] + Tools.comVector.extractstring) == 0)
				{ return (0); }
				i = i + 1;
			}
			Msg.ErrMc(305003);
			return(-99999);
        }
		// Anything other than a word token closed by ')' is a statement error.
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(305001));
		Tools.comVector.parameter[3]=1;
		return(-99999);
	}

	/// <summary>
	/// 変換表のファイルから1文字を取り出す(コメントと改行は読み飛ばす)
	/// 戻り値は もとの文字 + 半角に直した文字 + 次の文字、ファイルの終わりでは ""
	/// </summary>
	public static string AggrGetChar()
	{
		string ch;	// もとの文字
		string c;	// 半角に直した文字
		string cn;	// 次の文字

		// A negative aggrpos starts a new file: the placeholder line break makes the loop below
		// read the first real line at once.
		if (aggrpos < 0)
		{
			aggrfss  = "\r\n";
			aggrpos  = 0;
			aggrline = 0;
		}
		// Skips line ends and comments until a real character sits at aggrpos. Each line from
		// ReadLine is expected to end in a carriage return and line feed, since the look-ahead at
		// aggrpos+1 and the two-character end test read past the current character.
		while (true)
		{
			ch = aggrfss.Substring(aggrpos,1);
			c  = ch;
			cn = aggrfss.Substring(aggrpos+1,1);
			// Slash and asterisk are folded to half-width first so that full-width comment markers
			// are recognised as well.
			if (c == Tools.comVector.CHAR_slash)
			{ c = Tools.comVector.char_slash; }
			if (cn == Tools.comVector.CHAR_slash)
			{ cn = Tools.comVector.char_slash; }
			if (cn == Tools.comVector.CHAR_aster)
			{ cn = Tools.comVector.char_aster; }
			// 行末もしくは // のコメント
			if (((c == Tools.comVector.char_slash) && (cn == Tools.comVector.char_slash)) || (aggrfss.Substring(aggrpos,2) == "\r\n"))
			{
				// A // comment is handled like the line end: the rest of the line is dropped and
				// the next one read. A null from ReadLine marks the end of the file and gives "".
				aggrfss = aggrafs.ReadLine();
				if (aggrfss == null)
				{ return(""); }
				aggrpos  = 0;
				aggrline = aggrline + 1;
			}
			// /* */ のコメント
			else if ((c == Tools.comVector.char_slash) && (cn == Tools.comVector.char_aster))
			{
				while (true)
				{
					c  = aggrfss.Substring(aggrpos,1);
					cn = aggrfss.Substring(aggrpos+1,1);
					if (c == Tools.comVector.CHAR_aster)
					{ c = Tools.comVector.char_aster; }
					if (cn == Tools.comVector.CHAR_slash)
					{ cn = Tools.comVector.char_slash; }
					if ((c == Tools.comVector.char_aster) && (cn == Tools.comVector.char_slash))
					{ break; }
					if (aggrfss.Substring(aggrpos,2) == "\r\n")
					{
						aggrfss = aggrafs.ReadLine();
						if (aggrfss == null)
						{ return(""); }
						aggrpos  = 0;
						aggrline = aggrline + 1;
					}
					else
					{ aggrpos = aggrpos + 1; }
				}
				aggrpos = aggrpos + 2;
			}
			else
			{ break; }
		}

		// Only delimiter and quote characters are folded to half-width in c; the original
		// character is still returned first, so tokens keep their text as written.
		if (c == Tools.comVector.CHAR_space)
		{ c = Tools.comVector.char_space; }
		else if (c == Tools.comVector.CHAR_comma)
		{ c = Tools.comVector.char_comma; }
		else if (c == Tools.comVector.CHAR_colon)
		{ c = Tools.comVector.char_colon; }
		else if (c == Tools.comVector.CHAR_equal)
		{ c = Tools.comVector.char_equal; }
		else if (c == Tools.comVector.CHAR_semicolon)
		{ c = Tools.comVector.char_semicolon; }
		else if (c == Tools.comVector.CHAR_dquotation)
		{ c = Tools.comVector.char_dquotation; }
		else if (c == Tools.comVector.CHAR_squotation)
		{ c = Tools.comVector.char_squotation; }
		// The look-ahead is folded only for quotes, which AggrExtractString uses to spot doubled
		// quotes.
		if (cn == Tools.comVector.CHAR_dquotation)
		{ cn = Tools.comVector.char_dquotation; }
		else if (cn == Tools.comVector.CHAR_squotation)
		{ cn = Tools.comVector.char_squotation; }
		// aggrpos moves past the returned character only; the look-ahead is not consumed. For
		// example a full-width comma followed by x returns the full-width comma, a half-width
		// comma and x.
		aggrpos = aggrpos + 1;
		if (Tools.comVector.parameter[6] > 16)
		{ Tools.PutNL(string.Format("aggr-ch<{0}>",ch)); }
		return(ch + c + cn);
	}

	/// <summary>
	/// 変換表のファイルから文字列と区切り文字を取り出す
	/// 戻り値 0:取り出した  -1:ファイルの終わり  -99999:エラー
	/// </summary>
	public static int AggrExtractString()
	{
		string c;	// 半角に直した文字
		string ch;	// AggrGetCharの戻り値
		string quote;	// 引用符
		string cn;	// 次の文字

		// Reset first so that a token cut short by the end of the file returns whatever was
		// collected.
		aggrstring = "";
		// 空白を読み飛ばす
		do
		{
			// Only an end of file here, before any token starts, gives -1.
			ch = AggrGetChar();
			if (ch == "")
			{ return(-1); }
			c = ch.Substring(1,1);
		} while (c == Tools.comVector.char_space);

		if ((c != Tools.comVector.char_dquotation) && (c != Tools.comVector.char_squotation))
		{
			// An unquoted token runs up to a comma, colon, equals sign, semicolon, space or the
			// end of the file, keeping the original characters.
			while ((c != Tools.comVector.char_comma) && (c != Tools.comVector.char_colon) && (c != Tools.comVector.char_equal) && (c != Tools.comVector.char_semicolon) && (c != ""))
			{
				aggrstring = aggrstring + ch.Substring(0,1);
				ch = AggrGetChar();
				c  = (ch == "") ? "" : ch.Substring(1,1);
				if (c == Tools.comVector.char_space)
				{ break; }
			}
			// Blanks after the token are skipped to find what follows it.
			while (c == Tools.comVector.char_space)
			{
				ch = AggrGetChar();
				c  = (ch == "") ? "" : ch.Substring(1,1);
			}
			// If something other than a delimiter follows the blanks, aggrpos steps back one so
			// that character starts the next token, and the delimiter is reported as a space. For
			// example A B= gives A with a space delimiter, then B with '='.
			if ((c != Tools.comVector.char_comma) && (c != Tools.comVector.char_colon) && (c != Tools.comVector.char_equal) && (c != Tools.comVector.char_semicolon) && (c != ""))
			{
				aggrpos = aggrpos - 1;
				aggrdlm = Tools.comVector.char_space;
			}
			else
			{ aggrdlm = c; }
			// null を小文字の半角にそろえる
			if (aggrstring.Length == 4)
			{
				// Every four-character unquoted token is rewritten letter by letter: N, U and L in
				// either width or case become half-width n, u and l, so NULL or Null become null.
				// Other letters are kept, so PLAN becomes PlAn.
				ch = aggrstring;
				aggrstring = "";
				for (int i = 0 ; i < 4 ; i = i + 1)
				{
					c = ch.Substring(i,1);
					if ((c == Tools.comVector.char_N) || (c == Tools.comVector.CHAR_n) || (c == Tools.comVector.CHAR_N))
					{ c = Tools.comVector.char_n; }
					if ((c == Tools.comVector.char_U) || (c == Tools.comVector.CHAR_u) || (c == Tools.comVector.CHAR_U))
					{ c = Tools.comVector.char_u; }
					if ((c == Tools.comVector.char_L) || (c == Tools.comVector.CHAR_l) || (c == Tools.comVector.CHAR_L))
					{ c = Tools.comVector.char_l; }
					aggrstring = aggrstring + c;
				}
			}
			if (Tools.comVector.parameter[5] == 307)
			{ Tools.PutNL(string.Format("Aggr string<{0}> dlm<{1}>",aggrstring,aggrdlm)); }
			return(0);
		}

		// 引用符で囲まれた文字列
		quote = c;
		// A quoted token may not span lines: reaching the line end before the closing quote is
		// error 307001. A doubled quote of the opening kind adds one quote character, so 'it''s'
		// gives it's, and the other kind of quote is kept as text.
		while (true)
		{
			if (aggrfss.Substring(aggrpos,2) == "\r\n")
			{
				AggrErrMc(307001);
				return(-99999);
			}
			ch = AggrGetChar();
			c  = ch.Substring(1,1);
			cn = ch.Substring(2,1);
			if (((quote == Tools.comVector.char_dquotation) && (c == Tools.comVector.char_dquotation) && (cn == Tools.comVector.char_dquotation)) ||
				((quote == Tools.comVector.char_squotation) && (c == Tools.comVector.char_squotation) && (cn == Tools.comVector.char_squotation)))
			{
				aggrstring = aggrstring + ch.Substring(0,1);
				// Skips the second quote of the pair, which AggrGetChar only looked at.
				aggrpos = aggrpos + 1;
			}
			else if (c == quote)
			{ break; }
			else
			{ aggrstring = aggrstring + ch.Substring(0,1); }
		}
		// After the closing quote the delimiter is found as for unquoted tokens; the null folding
		// is not applied to quoted text.
		do
		{
			ch = AggrGetChar();
			c  = (ch == "") ? "" : ch.Substring(1,1);
		} while (c == Tools.comVector.char_space);
		if ((c != Tools.comVector.char_comma) && (c != Tools.comVector.char_colon) && (c != Tools.comVector.char_equal) && (c != Tools.comVector.char_semicolon) && (c != ""))
		{
			aggrpos = aggrpos - 1;
			aggrdlm = Tools.comVector.char_space;
		}
		else
		{ aggrdlm = c; }
		if (Tools.comVector.parameter[5] == 307)
		{ Tools.PutNL(string.Format("Aggr string<{0}> dlm<{1}>",aggrstring,aggrdlm)); }
		return(0);
	}

	/// <summary>
	/// 変換表の中身を作る
	/// 行・列どちらにも使える
	/// <param name="e"> 0:件数を返すのみ  1:変換表を作る</param>
	/// </summary>
	public static int AggrEditCodeConv(int e)
	{
		int c, i, j, k, olen, prefixlen;
		int cnt = 0;	// 変換表の件数
		int pos;	// 挿入する位置
		int codelen;	// 古いコード(開始値)の長さ
		int codelen2 = 0;	// 古いコード(終了値)の長さ
		int cmp1, cmp2;
		string newcode, newname, orgcode1, orgcode2;
		string lo, hi, olo, ohi;
		string work;

		// The file is read as entries of the form [name] newcode = code [: code] followed by more
		// codes separated by space or comma, each entry ending with ';'.
		c = AggrExtractString();
		if (c == -99999)
		{ return(-99999); }
		while (true)
		{
			// A negative c here is the end of the file between entries, the normal end of the
			// table; an end inside an entry is an error.
			if (c < 0)
			{ break; }
			newname = "";
			// A first token ended by a space or comma is the optional name, and the token after it
			// must be the new code.
			if ((aggrdlm == Tools.comVector.char_space) || (aggrdlm == Tools.comVector.char_comma))
			{
				newname = aggrstring;
				c = AggrExtractString();
				if (c == -99999)
				{ return(-99999); }
				if (c < 0)
				{
					AggrErrMc(308001);
					return(-99999);
				}
			}
			// The new code must be followed by '='; a first token ended by ':' or ';' fails here
			// as well.
			if (aggrdlm != Tools.comVector.char_equal)
			{
				AggrErrMc(308002);
				return(-99999);
			}
			newcode = aggrstring;
			while (true)
			{
				c = AggrExtractString();
				if (c == -99999)
				{ return(-99999); }
				if (c < 0)
				{
					AggrErrMc(308003);
					return(-99999);
				}
				// Each original code is a single code or a lower:upper range; orgcode1 keeps the
				// lower bound and codelen its length.
				orgcode2 = aggrstring;
				orgcode1 = orgcode2;
				codelen  = orgcode2.Length;
				// An original code of null must be the last one before ';'.
				if ((orgcode2 == "null") && (aggrdlm != Tools.comVector.char_semicolon))
				{
					AggrErrMc(308004);
					return(-99999);
				}
				// A colon after the code makes the next token the upper bound.
				if (aggrdlm == Tools.comVector.char_colon)
				{
					c = AggrExtractString();
					if (c == -99999)
					{ return(-99999); }
					if (c < 0)
					{
						AggrErrMc(308005);
						return(-99999);
					}
					orgcode2 = aggrstring;
					codelen2 = orgcode2.Length;
					if (codelen < codelen2)
					{
						AggrErrMc(308006);
						return(-99999);
					}
					// A shorter upper bound borrows the lower bound's leading characters, so
					// 1200:50 becomes 1200 to 1250; a longer upper bound, or one that sorts below
					// the lower bound, is an error.
					if (codelen > codelen2)
					{ orgcode2 = orgcode2.Insert(0,orgcode1.Substring(0,codelen-codelen2)); }
					if (string.Compare(orgcode1, orgcode2) > 0)
					{
						AggrErrMc(308007);
						return(-99999);
					}
				}
				// In the building pass each code or range is inserted so the table stays sorted by
				// lower bound, and it is checked for overlap with the entries already in.
				if (e > 0 /* execute */)
				{
					pos = -1;
					for (i = 0 ; i < cnt ; i = i + 1)
					{
						// A null original code skips the comparison, so it is appended at the
						// current end.
						if (orgcode1 != "null")
						{
							olen    = aryrlength[i];
							// Entries are compared on their common prefix; on a tie the shorter
							// code counts as lower at the start (cmp1) and higher at the end
							// (cmp2), since a shorter code covers every longer code that begins
							// with it.
							prefixlen    = Math.Min(codelen,olen);
							lo   = orgcode1.Substring(0,prefixlen);
							hi   = orgcode2.Substring(0,prefixlen);
							olo  = aryrorgcode1[i].Substring(0,prefixlen);
							ohi  = aryrorgcode2[i].Substring(0,prefixlen);
							cmp1 = string.Compare(lo, olo);
							cmp2 = string.Compare(hi, ohi);
							if (cmp1 == 0)
							{
								if (codelen < olen)
								{ cmp1 = -1; }
								if (codelen > olen)
								{ cmp1 = 1; }
							}
							if (cmp2 == 0)
							{
								if (codelen < olen)
								{ cmp2 = 1; }
								if (codelen > olen)
								{ cmp2 = -1; }
							}
							// The insertion point is just before the first entry whose lower bound
							// sorts after the new one.
							if ((pos < 0) && (cmp1 < 0))
							{ pos = i; }
							// 範囲が重なっている
							if ((string.Compare(hi, olo) >= 0) && (string.Compare(lo, ohi) <= 0) && ((cmp1 >= 0) || (cmp2 <= 0)) && ((cmp1 <= 0) || (cmp2 >= 0)))
							{
								// Intersecting ranges are rejected unless one strictly contains
								// the other. For example with 1 already in the table, 12 gives
								// cmp1 = 1 and cmp2 = -1 and is accepted as nested, while a second
								// 12 gives 0 and 0 and is rejected.
								AggrErrMc(308008);
								return(-99999);
							}
						}
					}
					if (pos < 0)
					{ pos = cnt; }
					else
					{
						// Shifts the entries from pos up by one to open that slot; aryrconv is
						// filled only after all entries are in, so it is not shifted.
						for (i = cnt ; i > pos ; i = i - 1)
						{
							aryrlength[i]   = aryrlength[i-1];
							aryrnewcode[i]  = aryrnewcode[i-1];
							aryrnewname[i]  = aryrnewname[i-1];
							aryrorgcode1[i] = aryrorgcode1[i-1];
							aryrorgcode2[i] = aryrorgcode2[i-1];
						}
					}
					aryrlength[pos]   = codelen;
					aryrnewcode[pos]  = newcode;
					aryrnewname[pos]  = newname;
					aryrorgcode1[pos] = orgcode1;
					aryrorgcode2[pos] = orgcode2;
				}
				// The counting pass traces each entry only when parameter[5] is 308.
				if (e == 0)
				{
					if (Tools.comVector.parameter[5] == 308)
					{
						object[] args = { newname, newcode, orgcode1, orgcode2 };
						Tools.PutNL(string.Format("Aggr name<{0}> nc<{1}> oc1<{2}> oc2<{3}>",args));
					}
				}
				// cnt counts original codes, not entries: an entry listing three codes adds three
				// table slots.
				cnt = cnt + 1;
				if ((aggrdlm != Tools.comVector.char_space) && (aggrdlm != Tools.comVector.char_comma))
				{ break; }
			}
			// A list of codes must end with ';' before the next entry begins.
			if (aggrdlm != Tools.comVector.char_semicolon)
			{
				AggrErrMc(308009);
				return(-99999);
			}
			c = AggrExtractString();
			if (c == -99999)
			{ return(-99999); }
		}

		// ここから新しい行コードを推定
		if (e == 0)
		{ return(cnt); }

		// Traces the built table in lower-bound order before the new codes are renumbered.
		if (Tools.comVector.parameter[5] == 308)
		{
			k = 0;
			while (k < cnt)
			{
				object[] args = { aryrorgcode1[k], aryrorgcode2[k], aryrnewcode[k], aryrnewname[k] };
				Tools.PutNL(string.Format("{0,-6} {1,-6} {2,-6} {3}",args));
				k = k + 1;
			}
		}
		// aryrwork[i] starts as table position i and the selection sort below moves it with the
		// new codes and names, so afterwards aryrwork[j] is the table position whose new code is
		// j-th in sorted order; original codes and lengths stay in lower-bound order.
		for (i = 0 ; i < cnt ; i = i + 1) { aryrwork[i] = i; }
		for (j = 0 ; j < cnt - 1 ; j = j + 1)
		{
			k = j;
			work = aryrnewcode[j];
			for (i = j + 1 ; i < cnt ; i = i + 1)
			{
				if (string.Compare(work, aryrnewcode[i]) > 0)
				{
					k = i;
					work = aryrnewcode[i];
				}
			}
			aryrnewcode[k] = aryrnewcode[j];
			aryrnewcode[j] = work;
			work           = aryrnewname[k];
			aryrnewname[k] = aryrnewname[j];
			aryrnewname[j] = work;
			i               = aryrwork[k];
			aryrwork[k]    = aryrwork[j];
			aryrwork[j]    = i;
		}

		// Numbers the distinct new codes from 0 in sorted order and stores each number at its
		// table position, with -1 for null new codes. For example a table 10 to X, 20 to Y, 30 to
		// X sorts to X, X, Y with aryrwork 0, 2, 1, giving aryrconv 0, 1, 0.
		c        = -1;
		work     = "";
		k        = 0;
		while(k < cnt)
		{
			if (aryrnewcode[k] == "null")
			{ aryrconv[aryrwork[k]] = -1; }
			else
			{
				if (work != aryrnewcode[k])
				{
					c = c + 1;
					work = aryrnewcode[k];
				}
				if (work == aryrnewcode[k])
				{ aryrconv[aryrwork[k]] = c; }
			}
			k = k + 1;
		}

		if (Tools.comVector.parameter[5] == 308)
		{
			k = 0;
			while (k < cnt)
			{
				Tools.PutNL(string.Format("{0,-6} {1,-6} {2,4}",aryrorgcode1[k],aryrorgcode2[k],aryrconv[k]));
				k = k + 1;
			}
		}
		// Packs the distinct non-null new codes into slots 0 to szrowcode-1 in the same order, so
		// slot n holds the label for aryrconv value n; among duplicates, the name kept is the one
		// that sorted first in its group.
		j        = -1;
		work     = "";
		i        = 0;
		while(i < cnt)
		{
			if (aryrnewcode[i] != "null")
			{
				if (work != aryrnewcode[i])
				{
					j = j + 1;
					work = aryrnewcode[i];
					if (j != i)
					{
						aryrnewcode[j] = aryrnewcode[i];
						aryrnewname[j] = aryrnewname[i];
					}
				}
			}
			i = i + 1;
		}
		szrowcode = j + 1;
		if (Tools.comVector.parameter[5] == 308)
		{
			i = 0;
			while (i < szrowcode)
			{
				Tools.PutNL(string.Format("{0,4} {1,-6} {2}", i, aryrnewcode[i], aryrnewname[i]));
				i = i + 1;
			}
		}
		// Returns the number of original codes, which AggrMain stores as the table size.
		return(cnt);
	}

	/// <summary>
	/// Reads every data record, looks up its row code, and in mode 313 its column code, in the
	/// sorted tables and adds its value to aryxx; afterwards lists every table entry that no record
	/// used. Returns -99999 if any problem was counted, even below maxerror.
	/// </summary>
	public static int AggrSumExec(int e)
	{
		int c;
		long[] fields = new long[3];
		int po, lc;
		// Once the search range is this narrow, halving stops and a linear scan finishes the
		// lookup.
		const int nk = 5;	// 二分探索を行う境界
        uint k;
		long ll, lh, hl, hh;
		long wrkll;	// 記録用
		string readlg;
		string rforg1;
		string rfleft;	// もとのコードの左側
		int rc, rc1, codelen, wlen, pr;
		int fo, et, matchlen;
		int reqt = 0;	// 使われた変換表の位置
		
		if (e == 313)
		{
			// Each field spec joins a field position, scaled by Hmillion, with a constant; the
			// specs are sorted ascending before SetForm.
			fields[0] = infieldnum[0] * Tools.comVector.Hmillion + 20000000L;
			fields[1] = infieldnum[1] * Tools.comVector.Hmillion + 20000001L;
			fields[2] = infieldnum[2] * Tools.comVector.Hmillion + 40000000L;
			/* sort(バブルソート) */ 
			k = 3;
			// Three passes over three values are enough to leave them sorted.
			do {
				for (int j = 0; j < 3 - 1; j = j + 1) {
					ll = fields[j]; hh = fields[j + 1];
					if (ll > hh) {
						wrkll = ll;
						fields[j]   = hh;
						fields[j + 1] = wrkll;
					}
				}
				k = k - 1;
			} while(k > 0);
			if(aggrafs.SetForm(2,0,1,infieldsep,fields) < 0)
			{
				AggrErrMc(309002);
				return(-99999);
			}
		}
		else if (e == 322)
		{
			fields[0] = infieldnum[0] * Tools.comVector.Hmillion + 20000000L;
			fields[1] = infieldnum[1] * Tools.comVector.Hmillion + 40000000L;
			hh = fields[0];
			hl = fields[1];
			if (hh > hl)
			{
				lh    = hh;
				fields[0]  = hl;
				fields[1]  = lh;
			}
			if(aggrafs.SetForm(1,0,1,infieldsep,fields) < 0)
			{
				AggrErrMc(309003);
				return(-99999);
			}
		}

		// aryrwork still holds the sort permutation from AggrEditCodeConv, so it is reset here to
		// serve as the used flags.
		for (po = 0 ; po < szrowconv ; po = po + 1)
		{ aryrwork[po] = 0; }
		// Only the szrowcode by szcolcode corner is cleared and later read.
		for (rc = 0 ; rc < szrowcode ; rc = rc + 1)
		{
			for (lc = 0 ; lc < szcolcode ; lc = lc + 1)
			{ aryxx[rc,lc] = 0; }
		}
		if (e == 313)
		{
			for (po = 0 ; po < szcolcode ; po = po + 1)
			{ arycwork[po] = 0; }
		}

		// aggrline now counts data records; et stays 0 in mode 322, which makes every total go to
		// column 0.
		aggrline = 0;
		et = 0;
		// ReadData gives 0 for a record, a positive value at the end of the file and a negative
		// one on failure; the loop stops on either, and the negative case is turned into -99999
		// after the file is closed.
		c = aggrafs.ReadData();
		while (c >= 0)
		{
			if (c > 0)
			{ break; }
			aggrline = aggrline + 1;
			// Progress is printed every 10,000 records, with the file name before the first such
			// line.
			if ((aggrline % 10000) == 0)
			{
				if (aggrline == 10000)
				{ Tools.PutNL(" <file : " + exfilename + ">"); }
				Tools.PutNL(string.Format("  Input data line : {0}",aggrline));
			}
			// search
			rc =  0;
			rc1 = szrowconv - 1;
			rforg1 = aggrafs.afsstringdata[0];
			// An empty row code stops the run at once instead of counting toward maxerror.
			if (rforg1 == "")
			{
				AggrErrMsg0(309004);
				return(-99999);
			}
			codelen = rforg1.Length;
			// The binary search narrows rc to rc1 by lower bound, comparing only as many leading
			// characters of the code as each entry's length, until at most nk+1 entries remain or
			// a lower bound matches exactly.
			if (rc1 > nk)
			{
				do {
					fo = (rc1 + rc) / 2;
					wlen = aryrlength[fo];	// 古い行コードの長さ
					if (codelen < wlen) { wlen = codelen ; }
					rfleft = rforg1.Substring(0,wlen);
					readlg = aryrorgcode1[fo];	// 古い行コード(開始値)
					if (string.Compare(rfleft, readlg) < 0) { rc1 = fo; }
					else if (string.Compare(rfleft, readlg) > 0) { rc = fo; }
					else { break; }
				} while((rc1 - rc) > nk);
			} 
			// 値が入る行の検索
			fo = -2;
			// fo stays -2 when no range holds the code; -1 means a null new code, whose records
			// are dropped without any message.
			matchlen = 0;
			for (pr = rc ; pr <= rc1 ; pr = pr + 1)
			{
				wlen       = aryrlength[pr];		// 古い行コードの長さ
				if (codelen < wlen) { wlen = codelen ; }
				rfleft     = rforg1.Substring(0,wlen);	// もとの行コードの左側
				// Entries are in lower-bound order, so once a lower bound sorts after the code no
				// later entry can match.
				if (string.Compare(rfleft, aryrorgcode1[pr]) < 0) { break; }
				// Among the ranges that hold the code, a later one with an equal or longer
				// compared length wins, so the most specific code applies. For example with 1 to A
				// and 12 to B, the code 123 matches 1 on one character and then 12 on two, so B is
				// used.
				if ((string.Compare(rfleft, aryrorgcode1[pr]) >= 0) && (string.Compare(rfleft, aryrorgcode2[pr]) <= 0) && (matchlen <= wlen))
				{
					fo = aryrconv[pr];	// 新しい行コードの番号(-1は集計しない)
					matchlen = wlen;	// 以前に比べて長さが同じか長い時,必ずこの条件になる
					reqt = pr;
				}
			}
			// An unknown code is listed and counted; the run goes on until errorcnt passes
			// maxerror.
			if ((fo < 0) && (fo != -1))
			{
				AggrErrMsg1(309005,rforg1);
				if (errorcnt > maxerror)
				{
					AggrErrMsg0(309006);
					return(-99999);
				}
			}
			else if (fo >= 0)
			{
				// Marks the row entry used, in mode 313 even when the column lookup that follows
				// then fails.
				aryrwork[reqt] = 1;
				// 列に対しても同じことをする
				if (e == 313)
				{
					// Same search on the column table, using the second code field of the record.
					rc =  0;
					rc1 = szcolconv - 1;
					rforg1 = aggrafs.afsstringdata[1];
					if (rforg1 == "")
					{
						AggrErrMsg0(309007);
						return(-99999);
					}
					codelen = rforg1.Length;
					if (rc1 > nk)
					{
						do {
							pr = (rc1 + rc) / 2;
							wlen = aryclength[pr];	// 古い列コードの長さ
							if (codelen < wlen) { wlen = codelen ; }
							rfleft = rforg1.Substring(0,wlen);
							readlg = arycorgcode1[pr];	// 古い列コード(開始値)
							if (string.Compare(rfleft, readlg) < 0) { rc1 = pr; }
							else if (string.Compare(rfleft, readlg) > 0) { rc = pr; }
							else { break; }
						} while((rc1 - rc) > nk);
					} 
					// 値が入る列の検索
					et = -2;
					matchlen = 0;
					for (pr = rc ; pr <= rc1 ; pr = pr + 1)
					{
						wlen       = aryclength[pr];		// 古い列コードの長さ
						if (codelen < wlen) { wlen = codelen ; }
						rfleft     = rforg1.Substring(0,wlen);	// もとの列コードの左側
						if (string.Compare(rfleft, arycorgcode1[pr]) < 0) { break; }
						if ((string.Compare(rfleft, arycorgcode1[pr]) >= 0) && (string.Compare(rfleft, arycorgcode2[pr]) <= 0) && (matchlen <= wlen))
						{
							et = arycconv[pr];	// 新しい列コードの番号(-1は集計しない)
							matchlen = wlen;	// 以前に比べて長さが同じか長い時,必ずこの条件になる
							reqt = pr;
						}
					}
					if ((et < 0) && (et != -1))
					{
						AggrErrMsg1(309008,rforg1);
						if (errorcnt > maxerror)
						{
							AggrErrMsg0(309009);
							return(-99999);
						}
					}
					else if (et >= 0)
					{
						arycwork[reqt] = 1;
						aryxx[fo,et] = aryxx[fo,et] + aggrafs.afsdoubledata[0];	// 行列に足す
					}
				}
				else
				{
					// Mode 322: et is still 0 from before the loop, so the value goes to column 0.
					aryxx[fo,et] = aryxx[fo,et] + aggrafs.afsdoubledata[0];	// 行に足す
				}
			}
			c = aggrafs.ReadData();
		}

		aggrafs.CloseRead();
		if (c < 0)
		{ return(-99999); }
		// Lists each table entry that no record matched, skipping null new codes and null original
		// codes, as a single code or as a range.
		if (e == 322)
		{
			for (rc = 0 ; rc < szrowconv ; rc = rc + 1)
			{
				if ((aryrwork[rc] == 0) && (aryrconv[rc] != -1))
				{
					if (aryrorgcode1[rc] == "null") {	continue;}
					if (aryrorgcode1[rc] == aryrorgcode2[rc])
					{ AggrErrMsg1(309010,aryrorgcode1[rc]); }
					else
					{ AggrErrMsg2(309011,aryrorgcode1[rc],aryrorgcode2[rc]); }
					if (errorcnt > maxerror)
					{
						AggrErrMsg0(309012);
						return(-99999);
					}
				}
			}
		}
		else if (e == 313)
		{
			for (rc = 0 ; rc < szrowconv ; rc = rc + 1)
			{
				if ((aryrwork[rc] == 0) && (aryrconv[rc] != -1))
				{
					if (aryrorgcode1[rc] == "null") {	continue;}
					if (aryrorgcode1[rc] == aryrorgcode2[rc])
					{ AggrErrMsg1(309013,aryrorgcode1[rc]); }
					else
					{ AggrErrMsg2(309014,aryrorgcode1[rc],aryrorgcode2[rc]); }
					if (errorcnt > maxerror)
					{
						AggrErrMsg0(309015);
						return(-99999);
					}
				}
			}
			for (po = 0 ; po < szcolconv ; po = po + 1)
			{
				if (arycwork[po] == 0 && arycconv[po] != -1)
				{
					if (arycorgcode1[po] == "null") {	continue;}
					if (arycorgcode1[po] == arycorgcode2[po])
					{ AggrErrMsg1(309016, arycorgcode1[po]); }
					else
					{ AggrErrMsg2(309017, arycorgcode1[po], arycorgcode2[po]); }
					if (errorcnt > maxerror)
					{
						AggrErrMsg0(309018);
						return(-99999);
					}
				}
			}
		}

		// Any counted problem fails the run, so unknown codes and unused entries are fatal even
		// when there are fewer than maxerror.
		if (errorcnt > 0)
		{
			AggrErrMsg0(309019);
			return(-99999);
		}
		return(0);
	}  // end of AggrSumExec

	/// <summary>
	/// Writes the totals in aryxx to the open output file, then the optional code/name lists: row
	/// and column lists in mode 313, a single list in mode 322. Returns 0 or -99999.
	/// </summary>
	public static int AggrFileOut(int e)
	{
		int nfield = 0;
		long[] fields = new long[5];
		double s;
		int rc, nvalue = 0, lc, ls;
		uint k;
		long ll, hh;
		long wrkll;
		int nlc = 0, nrc = 0;

		// Output slots with position 0 are left out and nfield counts the rest; in mode 313 slots
		// 0 and 1 are the 1-based row and column numbers, 2 and 3 the row and column new codes,
		// and 4 the total.
		if (e == 313)
		{
			if (outfieldnum[0] > 0)
			{
				fields[0] = outfieldnum[0] * Tools.comVector.Hmillion + 30010000L;
				nfield   = 1;
				nlc = 1;
			}
			if (outfieldnum[1] > 0)
			{
				fields[nfield] = outfieldnum[1] * Tools.comVector.Hmillion + 30010001L;
				nfield    = nfield + 1;
				nlc  = nlc + 1;
			}
			if (outfieldnum[2] > 0)
			{
				fields[nfield] = outfieldnum[2] * Tools.comVector.Hmillion + 21200000L;
				nfield    = nfield + 1;
				nrc  = 1;
			}
			if (outfieldnum[3] > 0)
			{
				fields[nfield] = outfieldnum[3] * Tools.comVector.Hmillion + 21200001L;
				nfield    = nfield + 1;
				nrc  = nrc + 1;
			}
			if (outfieldnum[4] > 0)
			{
				fields[nfield] = outfieldnum[4] * Tools.comVector.Hmillion + 40000000L;
				nfield    = nfield + 1;
				nvalue  = 1;
			}
			// In mode 313 a single number or code field still sets its count to 2; the three
			// counts go to SetForm alongside the string, integer and value slots this method
			// fills.
			if (nlc > 0)
			{ nlc = 2; }
			if (nrc > 0)
			{ nrc = 2; }
		}
		else if (e == 322)
		{
			// Mode 322 slots are the 1-based row number, the new code and the total.
			if (outfieldnum[0] > 0)
			{
				fields[0] = outfieldnum[0] * Tools.comVector.Hmillion + 30010000L;
				nfield   = 1;
				nlc = 1;
			}
			if (outfieldnum[1] > 0)
			{
				fields[nfield] = outfieldnum[1] * Tools.comVector.Hmillion + 21200000L;
				nfield    = nfield + 1;
				nrc  = 1;
			}
			if (outfieldnum[2] > 0)
			{
				fields[nfield] = outfieldnum[2] * Tools.comVector.Hmillion + 40000000L;
				nfield    = nfield + 1;
				nvalue  = 1;
			}
		}
		// Bubble sort of the nfield specs; nfield passes are enough to sort them.
		if (0 < nfield)	// 小さい順にする = バブルソート
		{
			ls = nfield - 1;
			k = (uint)nfield;
			do
			{
				for (rc = 0; rc < ls; rc = rc + 1) {
					ll = fields[rc]; hh = fields[rc + 1];
					if (ll > hh) {
						wrkll = ll;
						fields[rc]   = hh;
						fields[rc + 1] = wrkll;
					}
				}
            } while (--k > 0);
        }
        if (aggrafs.SetForm(nrc,nlc,nvalue,outfieldsep,fields) < 0)
		{
			AggrErrMc(310001);
			return(-99999);
		}
		if (e == 313)
		{
			// Column-wise order writes all rows of the first column, then those of the next
			// column.
			if (wisemode == 1)
			{
				for (lc = 0 ; lc < szcolcode ; lc = lc + 1)
				{
					for (rc = 0 ; rc < szrowcode ; rc = rc + 1)
					{
						s = aryxx[rc,lc];
						// nz writes nonzero totals, all writes every cell, and nzs writes nonzero
						// totals plus every cell of the first row or first column, so every code
						// appears at least once; numbers are written 1-based.
						if ((s != 0) || (outmode == 2) || ((outmode == 3) && ((rc == 0) || (lc == 0))))
						{
							if (outfieldnum[0] > 0) { aggrafs.afsint64data[0] = rc + 1; }
							if (outfieldnum[1] > 0) { aggrafs.afsint64data[1] = lc + 1; }
							if (outfieldnum[2] > 0) { aggrafs.afsstringdata[0]  = aryrnewcode[rc]; }
							if (outfieldnum[3] > 0) { aggrafs.afsstringdata[1]  = arycnewcode[lc]; }
							if (outfieldnum[4] > 0) { aggrafs.afsdoubledata[0]  = s; }
							aggrafs.WriteData();
						}
					}
				}
			}
			// Row-wise order uses the same filter with rows as the outer loop.
			if (wisemode == 2)
			{
				for (rc = 0 ; rc < szrowcode ; rc = rc + 1)
				{
					for (lc = 0 ; lc < szcolcode ; lc = lc + 1)
					{
						s = aryxx[rc,lc];
						if ((s != 0) || (outmode == 2) || ((outmode == 3) && ((rc == 0) || (lc == 0))))
						{
							if (outfieldnum[0] > 0) { aggrafs.afsint64data[0] = rc + 1; }
							if (outfieldnum[1] > 0) { aggrafs.afsint64data[1] = lc + 1; }
							if (outfieldnum[2] > 0) { aggrafs.afsstringdata[0]  = aryrnewcode[rc]; }
							if (outfieldnum[3] > 0) { aggrafs.afsstringdata[1]  = arycnewcode[lc]; }
							if (outfieldnum[4] > 0) { aggrafs.afsdoubledata[0]  = s; }
							aggrafs.WriteData();
						}
					}
				}
			}
		}
		else if (e == 322)
		{
			for (lc = 0 ; lc < szrowcode ; lc = lc + 1)
			{
				s = aryxx[lc,0];
				// Mode 322 has no first-row rule, so nzs writes the same records as nz.
				if ((s != 0) || (outmode == 2))
				{
					if (outfieldnum[0] > 0) { aggrafs.afsint64data[0] = lc + 1; }
					if (outfieldnum[1] > 0) { aggrafs.afsstringdata[0]  = aryrnewcode[lc]; }
					if (outfieldnum[2] > 0) { aggrafs.afsdoubledata[0]  = s; }
					aggrafs.WriteData();
				}
			}
		}
		aggrafs.CloseWrite();
		// Name files get two string fields, at positions 1 and 2, holding the new code and its
		// name.
		fields[0] = 1L * Tools.comVector.Hmillion + 21200000L;
		fields[1] = 2L * Tools.comVector.Hmillion + 21200001L;
		if (e == 313)
		{
			// Written only when outrnamefile named a file; the column list likewise needs
			// outcnamefile.
			if (outrnamefilename != "")
			{
				exfilename   = outrnamefilename;
				if(aggrafs.OpenWrite(Tools.comVector.projfolderpath + exfilename) == -99999)
				{ return(-99999); }
				if (aggrafs.SetForm(2,0,0,outfieldsep,fields) < 0)
				{
					AggrErrMc(310002);
					return(-99999);
				}
				// Lists the distinct new codes in sorted order, one line per new-code number,
				// matching the numbers in the data output.
				for (lc = 0 ; lc < szrowcode ; lc = lc + 1)
				{
					aggrafs.afsstringdata[0] = aryrnewcode[lc];
					aggrafs.afsstringdata[1] = aryrnewname[lc];
					aggrafs.WriteData();
				}
				aggrafs.CloseWrite();
			}
			if (outcnamefilename != "")
			{
				exfilename   = outcnamefilename;
				if(aggrafs.OpenWrite(Tools.comVector.projfolderpath + exfilename) == -99999)
				{ return(-99999); }
				if (aggrafs.SetForm(2,0,0,outfieldsep,fields) < 0)
				{
					AggrErrMc(310003);
					return(-99999);
				}
				for (lc = 0 ; lc < szcolcode ; lc = lc + 1)
				{
					aggrafs.afsstringdata[0] = arycnewcode[lc];
					aggrafs.afsstringdata[1] = arycnewname[lc];
					aggrafs.WriteData();
				}
				aggrafs.CloseWrite();
			}
		}
		else if (e == 322)
		{
			if (outrnamefilename != "")
			{
				exfilename   = outrnamefilename;
				if(aggrafs.OpenWrite(Tools.comVector.projfolderpath + exfilename) == -99999)
				{ return(-99999); }
				if (aggrafs.SetForm(2,0,0,outfieldsep,fields) < 0)
				{
					AggrErrMc(310004);
					return(-99999);
				}
				for (lc = 0 ; lc < szrowcode ; lc = lc + 1)
				{
					aggrafs.afsstringdata[0] = aryrnewcode[lc];
					aggrafs.afsstringdata[1] = aryrnewname[lc];
					aggrafs.WriteData();
				}
				aggrafs.CloseWrite();
			}
		}
		return(0);
	}  // end of AggrFileOut

	/// <summary>
	/// Lists a message for a data or table problem; the first problem of the run is preceded by a
	/// header and the current file name, and each call adds to errorcnt and sets parameter[3] to 1.
	/// </summary>
	public static void AggrErrMsg0(int e)
	{
		if (errorcnt == 0)
		{
			Tools.PutNL(Msg.MsgString(311001));
			Tools.PutNL("  <file : " + exfilename + ">");
		}
		Tools.PutNL(Msg.MsgString(e));
		errorcnt = errorcnt + 1;
		Tools.comVector.parameter[3]=1;
	}

	/// <summary>
	/// Works as AggrErrMsg0, with s filled into the message's first placeholder.
	/// </summary>
	public static void AggrErrMsg1(int e, string s)
	{
		if (errorcnt == 0)
		{
			Tools.PutNL(Msg.MsgString(311001));
			Tools.PutNL("<file : " + exfilename + ">");
		}
		Tools.PutNL(string.Format(Msg.MsgString(e),s));
		errorcnt = errorcnt + 1;
		Tools.comVector.parameter[3]=1;
	}

	/// <summary>
	/// Works as AggrErrMsg1, with s and t filled into the first two placeholders.
	/// </summary>
	public static void AggrErrMsg2(int e, string s, string t)
	{
		if (errorcnt == 0)
		{
			Tools.PutNL(Msg.MsgString(311001));
			Tools.PutNL("<file : " + exfilename + ">");
		}
		Tools.PutNL(string.Format(Msg.MsgString(e),s,t));
		errorcnt = errorcnt + 1;
		Tools.comVector.parameter[3]=1;
	}

	/// <summary>
	/// Reports a code-file or setup problem with the header and file name every time, then the
	/// position from AggrErrComDisp when a line is loaded; counted like the other helpers.
	/// </summary>
	public	static void AggrErrMc(int e)
	{
		Tools.PutNL(Msg.MsgString(311001));
		Tools.PutNL("<file : " + exfilename + ">");
		AggrErrComDisp();
		Tools.PutNL(Msg.MsgString(e));
		errorcnt = errorcnt + 1;
		Tools.comVector.parameter[3]=1;
	}

	/// <summary>
	/// Shows where in the code-conversion file the error lies: the line number, the line and
	/// under it a mark at the last character read. aggrfss is null after the end of the file and
	/// while data are read; then the file named by the caller is all there is to show.
	/// </summary>
	public static void AggrErrComDisp()
	{
		if (aggrfss == null)
		{ return; }
		// aggrpos has already moved past the last character read, so the mark goes one position to
		// the left, held at 0.
		Msg.ShowLine(aggrline, aggrfss, Math.Max(0, aggrpos - 1));
	}
}

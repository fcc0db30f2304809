/// <summary>
/// Handlers for interpreter debug commands, each reading the rest of the current statement through
/// the shared Tools.comVector extractor and reporting with Tools.PutNL. Most first require the
/// delimiter after the command word to be a space; otherwise they print messages, set the
/// EinEinerror flag and return -99999, while success returns 0. Two handlers store one signed
/// integer into a Root parameter slot, one collects a string list for Tools.StringCharOrder, and
/// one echoes every token the extractor yields. Another resolves a local variable name into the
/// current ctt slot before calling Tools.Subscript.
/// </summary>
class CmdDebug
{
	//====================

	public CmdDebug() {
	}

	public static int Tdmodule(){
		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (270001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		// Kind 3 from ExtractForce is the signed-integer case; a missing ';' after the number is
		// reported with a separate message.
		if (Tools.ExtractForce(0)!=3){		// 第1変数：符号整数
			Msg.ErrMc (270002); return (-99999);
		}
		if (Tools.comVector.extractdelimiter!=';'){	// 「;」以外
			Msg.ErrMc (270003); return (-99999);
		}
		// The extractor has narrowed the int64 value to extractint32, so values outside the int range wrap.
		Tools.comVector.parameter [(int)Root.Einindex.EinModule] = Tools.comVector.extractint32;
		Tools.PutNL ("debug-module<"+Tools.comVector.parameter [(int)Root.Einindex.EinModule]+">");
		return (0);												// 正常

	}
	//====================

	// インタープリター内部データレベル切換
	public static int Tdlevel(){
		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (271001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		if (Tools.ExtractForce(0)!=3){		// 第1変数：符号整数
			Msg.ErrMc (271002); return (-99999);
		}
		if (Tools.comVector.extractdelimiter!=';'){	// 「;」以外
			Msg.ErrMc (271003); return (-99999);
		}
		// The level value is stored as read, with no range check.
		Tools.comVector.parameter [(int)Root.Einindex.EinLevel] = Tools.comVector.extractint32;
		Tools.PutNL ("debug-level<"+Tools.comVector.parameter [(int)Root.Einindex.EinLevel]+">");
		return (0);												// 正常

	}
	//====================

	// 文字範囲の取得
//debug-charoder START,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z ATEXT;
	public static int Tcharoder(){
		// Strings go into slots 0 to 1998, and the count is passed as i.
		string[] cotext = new string[2000];
		int i, delim;
		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (272001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		// i is incremented before each store, so at the check it counts the current string too;
		// reaching 2000 aborts before anything is stored in slot 1999.
		i = 0;
		if (Tools.ExtractForce(0)==2){		// 第１変数：文字列
			do {
				i = i+1;
				if (i>=2000){
					Msg.ErrMc (272003); return (-99999);		// 二重パラメータ不正・不足
				}
				cotext [i-1] = Tools.comVector.extractstring;
				delim = Tools.comVector.extractdelimiter;

				// ';' ends the list and hands over the i strings collected; a space or comma
				// continues, and any other delimiter aborts.
				if (delim==';'){		// 文終了	文正常終了
					Tools.StringCharOrder(cotext,i);
					return (0);										// 正常
				} else if (delim!=' ' && delim!=','){
					Msg.ErrMc (272004); return (-99999);		// 文字を読めない
				}
				// 文脈終了等	第１変数の増加（ループ元に戻る）
			} while (Tools.ExtractForce(0)==2);		// 第１変数：文字列
		}														// 文の不正終了

		// Reached when the first token is not a string, or when a token after a separator is not a
		// string.
		Msg.ErrMc (272002); return (-99999);					// 二重パラメータ不正・不足

	}
	//====================

	// インタープリター部が読み取った文字列を表示する
//		Cstream内の文字列の切り出しテスト
	public static int Tstreamtest(){
		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (273001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		// Kind 1 is a bare delimiter, 2 a string, and 3 or 4 numeric, shown both as int64 and as
		// double; -99999 ends the loop.
		int kind=Tools.Extract(0);
		if (kind!=-99999){
			do {
				if (kind==1){
					Tools.PutNL ("type<"+1+"> dlm<"+Tools.comVector.extractdelimiter+">");
				} else if (kind==2){
					Tools.PutNL ("type<"+2+"> string<"+Tools.comVector.extractstring+"> dlm<"+Tools.comVector.extractdelimiter+">");
				} else if (kind==3 || kind==4){
					Tools.PutNL ("type<"+kind+"> int64<"+Tools.comVector.extractint64+"> double<"+Tools.comVector.extractdouble+"> dlm<"+Tools.comVector.extractdelimiter+">　");
				}
				// Echoing stops at the statement's ';' or once the extractor has raised the error
				// flag.
				if (Tools.comVector.extractdelimiter==';' || Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] == 1){
					break;
				}
				kind=Tools.Extract(0);
			} while (kind!=-99999);
		}
		return (0);
	}
	//====================

// Tsubsunitによって該当するサブユニットが見つかったかどうか

	public static int Tsubsunit(){
		int subsun;

		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (274001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}

		subsun = Tools.SubsUnit();
		// SubsUnit's -99999 is passed on with no extra message.
		if (subsun == -99999) {
			return (-99999);
		}
		Tools.PutNL ("  subsunit<"+subsun+">");
		return (0);		// 正常終了
	}
	//====================
	// 英数字を文字変換して表示する
	public static int Tconvertchar(){
		string HChar = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		string HNum = "0123456789";
		string FChar = "ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ";
		string FChar2 = "ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ";
		string FNum = "０１２３４５６７８９";
		
		// The lowercase alphabet and the raw digits are printed as references, so each converted
		// set can be compared against them.
		Tools.PutNL("abcdefghijklmnopqrstuvwxyz");
		Tools.PutNL(Tools.ConvertChar(HChar));
		Tools.PutNL(Tools.ConvertChar(FChar2));
		Tools.PutNL(Tools.ConvertChar(FChar));
		Tools.PutNL(HNum);
		Tools.PutNL(Tools.ConvertChar(FNum));
		return(0);
	}
	//====================
	// ローカル変数の配列要素を指定して表示する
	public static int Tsubscript(){
		int ivar, i, d;
		if (Tools.comVector.extractdelimiter!=' '){	// スペース以外
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (276001)); Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		if (Tools.ExtractForce(0)==-99999){
			return (-99999);
		}
		// Local variables are looked up in the index table under a "V:" prefix.
		string key = "V:"+Tools.comVector.extractstring;
		
		ivar = 0;
		// This is a linear search over the first EinNumindex entries; with no entries, ivar stays
		// 0 and the check below reports the name as not found.
		if (0 < Tools.comVector.parameter [(int)Root.Einindex.EinNumindex]){
			do {
				if (Root.ndxindexname[ivar]==key){break;}
				ivar = ivar + 1;
				if (ivar >= Tools.comVector.parameter [(int)Root.Einindex.EinNumindex]){break;}
			} while (true);
		}
		if (ivar >= Tools.comVector.parameter [(int)Root.Einindex.EinNumindex]){
			Tools.PutNL (Msg.MsgString (165001)); Msg.ErrComDisp (2);
			Tools.PutNL (Msg.MsgString (276002));
			Tools.comVector.parameter [(int)Root.Einindex.EinEinerror] = 1; return (-99999);
		}
		// The variable's type, start position, dimension count and per-dimension sizes are copied
		// into the ctt slot at cttposition before Tools.Subscript runs.
		Root.cttvartype[Root.cttposition] = Root.ndxvartype[ivar];
		Root.cttbeginpos[Root.cttposition] = Root.ndxbeginpos[ivar];
		Root.cttdim[Root.cttposition] = Root.ndxdim[ivar];

		d = Root.cttdim[Root.cttposition];
		Root.cttvarndxpos[Root.cttposition] = ivar;
		i = 0;
		if (0 < d){
			do {
				Root.cttarraysz[Root.cttposition,i] = Root.ndxarraysz[ivar,i];
				i = i + 1;
			} while (i < d);
		}
		Tools.Subscript();
		// Subscript stops at the ']', so the ';' after it is taken here.
		Tools.TakeChar();
		return (0);
	}
    /// <summary>
    /// Passes the text to Tools.PutNL unchanged and always returns 0.
    /// </summary>
    public static int TViewPut(string str) {
        // putNLの表示をカスタマイズする
        Tools.PutNL(str);
        return (0);
    }
}

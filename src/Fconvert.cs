using System.Windows.Forms;

public class Fconvert {

public static int g_sz;
public static int g_countstringdata;
public static int g_countnumberdata;
public static int[,] g_table;
public static double[] g_numberdata;
public static string[] g_stringdata;

/// <summary>
/// Parses one unit instruction into row 0 of g_table. e == 1 allows a leading comparison value and
/// a trailing comparison; e == 0 stops after the closing delimiter. Returns 0 on success and -99999
/// on any failure.
/// </summary>
public static int EditUnit(int e) {
	int i, j, w, d, t;
	int x;
	string s;

	// Row 0 is cleared first so the zero checks below (slots 1, 3 and 7) only see values set by
	// this call.
	for (i = 0; i < g_sz; i++) {
		g_table[0, i] = 0;
	}

	t = Tools.ExtractForce(0);
	if (t == -99999) { return -99999; }

	// A leading number or a string that is not a field or position keyword is taken as the
	// comparison value; slot 1 records its kind (4 number, 2 string).
	if (e == 1) {
		d = 0;
		if (t == 3 || t == 4 ) {
			d = 2;
			g_table[0, 1] = 4;
			g_numberdata[g_countnumberdata] = Tools.comVector.extractdouble;
			g_table[0, 2] = g_countnumberdata++;
		}
		if (t == 2) {
			s = Tools.ConvertChar(Tools.comVector.extractstring);
			if (s != "inf"  && s != "infield"  &&
				s != "inp"  && s != "inpos"  &&
				s != "outf" && s != "outfield" &&
				s != "outp" && s != "outpos") {
				g_table[0, 1] = 2;
				g_stringdata[g_countstringdata] = Tools.comVector.extractstring;
				g_table[0, 2] = g_countstringdata++;
				d = 2;
			}
		}

		if (d == 2) {
			x = Tools.comVector.extractdelimiter;
			if (x == 60 || x == 61 || x == 62
				|| x == 143 || x == 144 || x == 145 || x == 146 ) {
				if ((x >= 143) && (x <= 146) ) {
					// Delimiters 143 to 146 advance the read position by one more character; 143
					// is then stored as 61.
					Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] + 1;
				}
				if (x == 143) { x = 61; }
				g_table[0, 3] = x;
				t = Tools.ExtractForce(0);
				if(t == -99999) {return -99999; }
			}
			else {
				Tools.PutNL(Msg.MsgString(165001) );
				Msg.ErrComDisp(2);
				Tools.PutNL(Msg.MsgString(471001) );
				Tools.comVector.parameter[3] = 1;
				return -99999;
			}
		}
	}

	if (t != 2) {
		Tools.PutNL(Msg.MsgString(165001) );
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(471002) );
		Tools.comVector.parameter[3] = 1;
		return -99999;
	}


	s = Tools.ConvertChar(Tools.comVector.extractstring);
	if (s == "inf" || s == "infield")  { w = 11; }
	else if (s == "inp" || s == "inpos")    { w = 12; }
	else if (s == "outf" || s == "outfield") { w = 21; }
	else if (s == "outp" || s == "outpos")   { w = 22; }
	else {
		Tools.PutNL(Msg.MsgString(165001) );
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(471003) );
		Tools.comVector.parameter[3] = 1;
		return -99999;
	}

	if (Tools.comVector.extractdelimiter != 40) {
		Msg.ErrMc(471004);
		return -99999;
	}
	g_table[0, 0] = w;

	t = Tools.ExtractForce(0);
	if (t == -99999) { return -99999; }
	if (t != 3) {
		Msg.ErrMc(471005);
		return -99999;
	}
	g_table[0, 4] = Tools.comVector.extractint32;
	if (g_table[0, 4] <= 0) {
		Msg.ErrMc(471006);
		return -99999;
	}
	if (w == 12 || w == 22) {
		if (Tools.comVector.extractdelimiter != 58) {
			Msg.ErrMc(471007);
			return -99999;
		}
		t = Tools.ExtractForce(0);
		if (t == -99999) { return -99999; }
		if (t != 3) {
			Msg.ErrMc(471008);
			return -99999;
		}
		// Position ranges are stored 0-based, so "inpos(3:5)" gives slots 4 and 5 the values 2 and
		// 4. An empty range (start after end) is rejected.
		g_table[0, 4] = --g_table[0, 4];
		g_table[0, 5] = Tools.comVector.extractint32 - 1;
		if (g_table[0, 4] > g_table[0, 5]) {
			Msg.ErrMc(471009);
			return -99999;
		}
	}

	// Default mode is 32 for input and 41 for output; an explicit mode after 58 replaces it, and
	// outfield takes none.
	g_table[0, 6] = 32;
	if (w > 20) {
		g_table[0, 6] = 41;
	}

	if (Tools.comVector.extractdelimiter == 58) {
		if (w == 21) {
			Msg.ErrMc(471010);
			return -99999;
		}
		t = Tools.ExtractForce(0);
		if (t == -99999) { return -99999; }
		if (t != 2) {
			Msg.ErrMc(471011);
			return -99999;
		}
		s = Tools.ConvertChar(Tools.comVector.extractstring);
		if (w < 20) {
			if (s == "t") { g_table[0, 6] = 31; }
			else if (s == "nt") { g_table[0, 6] = 32; }
			else if (s == "ts") { g_table[0, 6] = 33; }
			else if (s == "te") { g_table[0, 6] = 34; }
			else {
				Msg.ErrMc(471012);
				return -99999;
			}
		}
		else {
			if (s == "l") { g_table[0, 6] = 41; }
			else if (s == "r") { g_table[0, 6] = 42; }
			else {
				Msg.ErrMc(471012);
				return -99999;
			}
		}
	}

	x = Tools.comVector.extractdelimiter;
	if (x != 41) {
		Msg.ErrMc(471013);
		return -99999;
	}
	
	if (e == 0) { return 0; }

	for (;;) {
		// Skips characters coded 32, then steps the position back one so the next extract rereads
		// the first other character.
		j = Tools.TakeChar() ;
		if (j == -99999) { return -99999; }
		if (j != 32) {  break; }
	}

	Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] - 1;

	if (j == 60 || j == 61 || j == 62 
		|| j == 143 || j == 144 || j == 145 || j == 146 ) {
        t = Tools.ExtractForce(0);
        if (t == -99999) { return -99999; }
		x = Tools.comVector.extractdelimiter;
		if (t == 1) {
			if (x == 60 || x == 61 || x == 62
				|| x == 143 || x == 144 || x == 145 || x == 146 ) {
				if ((x >= 143) && (x <= 146) ) {
					Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] + 1;
				}
				if (x == 143) { x = 61; }
				g_table[0, 7] = x;

				t = Tools.ExtractForce(0);
				if (t == -99999) { return -99999; }
				if (t == 2) {
					g_stringdata[g_countstringdata] = Tools.comVector.extractstring;
					g_table[0, 8] = g_countstringdata++;
					// A trailing value must be the same kind as a leading one. If there is no
					// leading value, the trailing value sets slot 1.
					if (g_table[0, 1] == 0) { g_table[0, 1] = 2; }
					if (g_table[0, 1] != 2) {
						Msg.ErrMc(471015);
						return -99999;
					}
				}
				else if (t == 3 || t == 4) {
					g_numberdata[g_countnumberdata] = Tools.comVector.extractdouble;
					g_table[0, 8] = g_countnumberdata++;
					if (g_table[0, 1] == 0) { g_table[0, 1] = 4; }
					if (g_table[0, 1] != 4) {
						Msg.ErrMc(471016);
						return -99999;
					}
				}
				Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] - 1;
			}
			else {
				Msg.ErrMc(471014);
				return -99999;
			}
		}
		else {
			Msg.ErrMc(471014);
			return -99999;
		}
	}

	// At least one comparison, leading or trailing, is required when e == 1.
	if (g_table[0, 3] == 0 && g_table[0, 7] == 0) {
		Msg.ErrMc(471017);
		return -99999;
	}
	return 0;
}


	// Not written yet: reports that the command cannot run.
	public static int Fconv()
	{
		Msg.ErrMsg(165004);
		return -99999;
	}
}

using System.Windows.Forms;

public class Fconvert {

public static int g_sz;
public static int g_countstringdata;
public static int g_countnumberdata;
public static int[,] g_table;
public static double[] g_numberdata;
public static string[] g_stringdata;

/// <summary>
/// Parses one unit instruction into row 0 of g_table. select == 1 allows a leading comparison
/// value and a trailing comparison; select == 0 stops after the closing delimiter. Returns 0 on
/// success and -99999 on any failure.
/// </summary>
public static int EditUnit(int select) {
	int i, ch, kind, leading, t;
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
	if (select == 1) {
		leading = 0;
		if (t == 3 || t == 4 ) {
			leading = 2;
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
				leading = 2;
			}
		}

		if (leading == 2) {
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
	if (s == "inf" || s == "infield")  { kind = 11; }
	else if (s == "inp" || s == "inpos")    { kind = 12; }
	else if (s == "outf" || s == "outfield") { kind = 21; }
	else if (s == "outp" || s == "outpos")   { kind = 22; }
	else {
		Tools.PutNL(Msg.MsgString(165001) );
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(471003) );
		Tools.comVector.parameter[3] = 1;
		return -99999;
	}

	if (Tools.comVector.extractdelimiter != Tools.OP_PAREN) {
		Msg.ErrMc(471004);
		return -99999;
	}
	g_table[0, 0] = kind;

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
	if (kind == 12 || kind == 22) {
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
		g_table[0, 4]--;
		g_table[0, 5] = Tools.comVector.extractint32 - 1;
		if (g_table[0, 4] > g_table[0, 5]) {
			Msg.ErrMc(471009);
			return -99999;
		}
	}

	// Default mode is 32 for input and 41 for output; an explicit mode after 58 replaces it, and
	// outfield takes none.
	g_table[0, 6] = 32;
	if (kind > 20) {
		g_table[0, 6] = 41;
	}

	if (Tools.comVector.extractdelimiter == 58) {
		if (kind == 21) {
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
		if (kind < 20) {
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
	if (x != Tools.CL_PAREN) {
		Msg.ErrMc(471013);
		return -99999;
	}
	
	if (select == 0) { return 0; }

	for (;;) {
		// Skips spaces, then steps the position back one so the next extract rereads
		// the first other character.
		ch = Tools.TakeChar() ;
		if (ch == -99999) { return -99999; }
		if (ch != Tools.SPACE) {  break; }
	}

	Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] - 1;

	if (ch == 60 || ch == 61 || ch == 62 
		|| ch == 143 || ch == 144 || ch == 145 || ch == 146 ) {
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
				else {
					Msg.ErrMc(471032);
					return -99999;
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

	// At least one comparison, leading or trailing, is required when select == 1.
	if (g_table[0, 3] == 0 && g_table[0, 7] == 0) {
		Msg.ErrMc(471017);
		return -99999;
	}
	return 0;
}


/// <summary>
/// fconvert (fconv): copies the lines of a text data file that meet the select conditions to an
/// output file, each input unit (a delimited field or fixed positions) placed in its output unit.
///   fconvert indatafile(in), outdatafile(out), infieldsep(c), outfieldsep(c),
///            select(cond, ...), inunit outunit, ...;
/// Returns 0 on success and -99999 on any failure.
/// </summary>
public static int Fconv() {
	int i, k, t, x, c;
	int maxrow, nrow, nfield, nread, nwrite;
	int ninfile, noutfile, ninsep, noutsep;
	double v;
	bool hold;
	string s, line, inpath, outfilename, insep, outsep;
	string[] unit, infields, outfields;
	AFS afs;

	// Row 0 is EditUnit's work row; every unit read is copied to the next row (1 to maxrow). A
	// condition row has slot 3 or 7 set; a mapping is an input row followed by its output row.
	maxrow = 100;
	g_sz = 9;
	g_table = new int[maxrow + 1, g_sz];
	g_numberdata = new double[2 * maxrow];
	g_stringdata = new string[2 * maxrow];
	g_countnumberdata = 0;
	g_countstringdata = 0;
	nrow = 0;
	nfield = 0;
	ninfile = 0;
	noutfile = 0;
	ninsep = 0;
	noutsep = 0;
	inpath = "";
	outfilename = "";
	insep = Tools.comVector.char_comma;
	outsep = Tools.comVector.char_comma;

	if (Tools.comVector.extractdelimiter != Tools.SPACE) {
		Msg.ErrMc(471018);
		return -99999;
	}
	t = Tools.ExtractForce(0);
	if (t == -99999) { return -99999; }

	for (;;) {
		if (t == 1 && Tools.comVector.extractdelimiter == Tools.SEMI_COLON) { break; }
		if (t != 2) {
			Msg.ErrMc(471018);
			return -99999;
		}
		s = Tools.ConvertChar(Tools.comVector.extractstring);
		if (s == "indatafile" || s == "outdatafile") {
			if (Tools.comVector.extractdelimiter != Tools.OP_PAREN) {
				Msg.ErrMc(471019);
				return -99999;
			}
			if ((s == "indatafile" && ninfile > 0) || (s == "outdatafile" && noutfile > 0)) {
				Msg.ErrMc(471020);
				return -99999;
			}
			t = Tools.ExtractForce(5);
			if (t == -99999) { return -99999; }
			if (t != 2 || Tools.comVector.extractdelimiter != Tools.CL_PAREN) {
				Msg.ErrMc(471021);
				return -99999;
			}
			if (s == "indatafile") {
				// The input may be in the project folder or in a data folder.
				ninfile = 1;
				if (Tools.FindFileName(2, Tools.comVector.extractstring) == -99999) { return -99999; }
				inpath = Tools.comVector.extractstring2;
			}
			else {
				noutfile = 1;
				outfilename = Tools.comVector.extractstring;
			}
		}
		else if (s == "infieldsep" || s == "outfieldsep") {
			if (Tools.comVector.extractdelimiter != Tools.OP_PAREN) {
				Msg.ErrMc(471019);
				return -99999;
			}
			if ((s == "infieldsep" && ninsep > 0) || (s == "outfieldsep" && noutsep > 0)) {
				Msg.ErrMc(471020);
				return -99999;
			}
			t = Tools.ExtractForce(0);
			if (t == -99999) { return -99999; }
			if (t != 1) {
				Msg.ErrMc(471022);
				return -99999;
			}
			// An empty "()" is a space, as in the other commands.
			line = Tools.comVector.extractchar;
			if (Tools.comVector.extractdelimiter == Tools.CL_PAREN) { line = Tools.comVector.char_space; }
			else {
				t = Tools.ExtractForce(0);
				if (t == -99999) { return -99999; }
				if (t != 1 || Tools.comVector.extractdelimiter != Tools.CL_PAREN) {
					Msg.ErrMc(471022);
					return -99999;
				}
			}
			if (s == "infieldsep") { insep = line; ninsep = 1; }
			else { outsep = line; noutsep = 1; }
		}
		else if (s == "select") {
			if (Tools.comVector.extractdelimiter != Tools.OP_PAREN) {
				Msg.ErrMc(471019);
				return -99999;
			}
			for (;;) {
				if (nrow >= maxrow) {
					Msg.ErrMc(471023);
					return -99999;
				}
				if (EditUnit(1) == -99999) { return -99999; }
				if (g_table[0, 0] > 20) {
					Msg.ErrMc(471024);
					return -99999;
				}
				nrow++;
				for (i = 0; i < g_sz; i++) { g_table[nrow, i] = g_table[0, i]; }
				t = Tools.ExtractForce(0);
				if (t == -99999) { return -99999; }
				x = Tools.comVector.extractdelimiter;
				if (t != 1 || (x != Tools.CL_PAREN && x != Tools.COMMA)) {
					Msg.ErrMc(471025);
					return -99999;
				}
				if (x == Tools.CL_PAREN) { break; }
			}
		}
		else {
			// A mapping: EditUnit reads the word just read again, as the input unit.
			Root.nctPos[Tools.comVector.parameter[38]] = Root.nctBeginPos[Tools.comVector.parameter[38]];
			if (nrow + 2 > maxrow) {
				Msg.ErrMc(471023);
				return -99999;
			}
			if (EditUnit(0) == -99999) { return -99999; }
			if (g_table[0, 0] > 20) {
				Msg.ErrMc(471026);
				return -99999;
			}
			nrow++;
			for (i = 0; i < g_sz; i++) { g_table[nrow, i] = g_table[0, i]; }
			if (EditUnit(0) == -99999) { return -99999; }
			if (g_table[0, 0] < 20) {
				Msg.ErrMc(471027);
				return -99999;
			}
			nrow++;
			for (i = 0; i < g_sz; i++) { g_table[nrow, i] = g_table[0, i]; }
			if (g_table[0, 0] == 21 && g_table[0, 4] > nfield) { nfield = g_table[0, 4]; }
		}
		t = Tools.ExtractForce(0);
		if (t == -99999) { return -99999; }
		if (t == 1 && Tools.comVector.extractdelimiter == Tools.COMMA) {
			t = Tools.ExtractForce(0);
			if (t == -99999) { return -99999; }
		}
	}

	if (ninfile == 0) {
		Msg.ErrMsg(471028);
		return -99999;
	}
	if (noutfile == 0) {
		Msg.ErrMsg(471029);
		return -99999;
	}
	for (i = 1; i <= nrow; i++) {
		if (g_table[i, 0] > 20) { break; }
	}
	if (i > nrow) {
		Msg.ErrMsg(471030);
		return -99999;
	}

	afs = new AFS();
	if (afs.OpenRead(inpath) == -99999) { return -99999; }
	if (afs.OpenWrite(Tools.comVector.projfolderpath + outfilename) == -99999) {
		afs.CloseRead();
		return -99999;
	}
	unit = new string[nrow + 1];
	outfields = new string[nfield];
	nread = 0;
	nwrite = 0;
	while ((line = afs.ReadLine()) != null) {
		line = line.Substring(0, line.Length - 2);
		nread++;
		infields = AFS.SplitFields(line, insep);

		// Cuts every input unit: slot 4 is the field (1-based) or the first position (0-based),
		// slot 5 the last position, slot 6 the trim mode.
		for (i = 1; i <= nrow; i++) {
			k = g_table[i, 4];
			if (g_table[i, 0] == 11) {
				s = (k <= infields.Length) ? infields[k - 1] : "";
			}
			else if (g_table[i, 0] == 12) {
				s = (k < line.Length) ? line.Substring(k, System.Math.Min(g_table[i, 5] + 1, line.Length) - k) : "";
			}
			else { continue; }
			if (g_table[i, 6] == 31) { s = s.Trim(); }
			else if (g_table[i, 6] == 33) { s = s.TrimStart(); }
			else if (g_table[i, 6] == 34) { s = s.TrimEnd(); }
			unit[i] = s;
		}

		// Every condition must hold: the leading value (slots 3 and 2) reads "value op unit", the
		// trailing one (slots 7 and 8) "unit op value"; slot 1 tells text (2) from number (4). A
		// unit that is not a number fails a numeric condition.
		hold = true;
		for (i = 1; i <= nrow && hold; i++) {
			for (k = 3; k <= 7 && hold; k = k + 4) {
				x = g_table[i, k];
				if (x == 0) { continue; }
				if (g_table[i, 1] == 2) {
					c = string.CompareOrdinal(unit[i], g_stringdata[g_table[i, k == 3 ? 2 : 8]]);
				}
				else if (double.TryParse(unit[i], System.Globalization.NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture, out v)) {
					c = v.CompareTo(g_numberdata[g_table[i, k == 3 ? 2 : 8]]);
				}
				else {
					hold = false;
					break;
				}
				if (k == 3) { c = -c; }
				hold = (x == 60 && c < 0) || (x == 61 && c == 0) || (x == 62 && c > 0)
					|| (x == 144 && c != 0) || (x == 145 && c <= 0) || (x == 146 && c >= 0);
			}
		}
		if (!hold) { continue; }

		// Each output row takes the unit of the input row before it: outfields are joined by the
		// output separator, then outpos units are laid over the line, justified by 41 l / 42 r.
		for (i = 0; i < nfield; i++) { outfields[i] = ""; }
		for (i = 2; i <= nrow; i++) {
			if (g_table[i, 0] == 21) { outfields[g_table[i, 4] - 1] = unit[i - 1]; }
		}
		s = string.Join(outsep, outfields);
		for (i = 2; i <= nrow; i++) {
			if (g_table[i, 0] == 22) {
				k = g_table[i, 5] - g_table[i, 4] + 1;
				line = unit[i - 1];
				if (line.Length > k) { line = line.Substring(0, k); }
				line = (g_table[i, 6] == 42) ? line.PadLeft(k) : line.PadRight(k);
				s = s.PadRight(g_table[i, 5] + 1).Remove(g_table[i, 4], k).Insert(g_table[i, 4], line);
			}
		}
		afs.WriteLine(s);
		nwrite++;
	}
	afs.CloseRead();
	afs.CloseWrite();
	Tools.PutNL(string.Format(Msg.MsgString(471031), nread, nwrite));
	return 0;
}
}

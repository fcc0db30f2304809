using System;
using ADAM;

class Root
{
	// Slots of Tools.comVector.parameter that the debug commands set or read
	public enum Einindex { EinEinerror = 3, EinModule = 5, EinLevel = 6, EinNumindex = 37 }
	// Slots of the option vector that Skyline.DrawPicture hands to SkylineFrame.Draw
	public enum CgrafCopt { SPTitleposX, SPTitleposY, SPRectleft, SPRectbottom, SPRectright, SPRectbase, SPRecttop, SPRowsecsz, SPColsecsz, SPWindowsizeX, SPWindowsizeY }

	static public string forprocname;		// Procedure name given to the frames a for loop pushes
	static public int condition;			// Constants / conditions are stored

	static public long[] int64data;			// 64-bit integer data
	static public double[] doubledata;		// Real number data
	static public string[] stringdata;		// String data
	static public int[] subscriptarea;		// a counter for each dimension of a variable

	static public string[] commandarea;		// After a full line command has been read in its entity, insert the command
	static public int[] commandline;		// A linear equation command inserts the rc -position within that command

/// <summary>
/// Procedure stack
/// </summary>
	static public int[] nctLine,			// If any procedures, if / else, for, while, or a new set within {}
	nctOrgPos,
	nctBeginPos,
	nctPos,
	nctEndLine,
	nctEndPos;

	static public string[] nctName;			// Holds the name of the variable for the scope of the procstack. '.null' must be stored within {}. '.' is necessary

/// <summary>
/// Index area
/// </summary>
	static public string[] ndxindexname;	// Name of the search pattern
	static public int[] ndxvartype;			// Data str type
	static public int[] ndxdim,
	ndxbeginpos,							// 開始位置
	ndxmrctype;

	static public int[,] ndxarraysz;		// Array size
	static public string[] ndxstring;

	static public int[] ndxelement,
	ndxorder;

/// <summary>
/// Getback
/// </summary>
	static public int[] getbackstackcc;
	static public string[] getbackstackchar;

/// <summary>
/// Variable correspondence table
/// </summary>
	static public int cttposition;			// Variable position = number of variables used

/// <summary>
/// Get variable declaration information
/// </summary>
	static public int cttdimcount;

	static public int[] cttvartype,			// Type of variable
	cttvarndxpos,							// The location of the variable name index
	cttbeginpos,							// Starting position
	cttdim;									// Dimensions

	static public int[,] cttarraysz,		// Array size
	cttsubsfrom,							// Array specification range from
	cttsubsto,								// Array specification range to
	cttsubsnum;

/// <summary>
/// Variable statement working area
/// </summary>
	static public string[] cttsectable;		// Name of section table
	static public int[] cttmrctype,			// Margin table/economic value/area type
	cttmode,
	cttfieldnum,
	cttbufferpos,							// Work buffer location
	cttsubsvarnum,
	cttformat;

/// <summary>
/// Condition array
/// </summary>
	static public int[] cttleftcond,		// Left operand type
	cttrightcond;							// Right operand type

	static public double[] cttleftvalue,	// Left operand value
	cttrightvalue;							// Right operand value

	static public string[] cttref1,			// If the left operand is a variable, the index field is
	cttref2;

	static public int ftposition;			// Position in the for loop
	static public int[] ftinitbegin,		// Start position of the initialization formula
	ftinitend,								// End position of initialization formula
	ftdecisionbegin,						// Decision formula start position
	ftdecisionend,							// End position of the decision formula
	ftincbegin,								// Incremental formula start position
	ftincend,								// End position of the increment formula
	ftbodybegin,							// Start position of body part
	ftbodyend,								// Position of the end of the body part
	ftphase;								// Execution phase
											//	1: Initialize, 2: Decision, 3: Increment, 4: Body or exit

	static public int[] polstackvector;		// Used by the formula for coordinating functions

	static public int RootMain()
	{
		int e;

		int64data = new Int64[Tools.comVector.parameter[25]*1000];											// 64-bit integer data area
		doubledata = new Double[Tools.comVector.parameter[27]*1000];											// Real data area
		stringdata = new String[Tools.comVector.parameter[29]*1000];											// String data area
		subscriptarea = new int[Tools.comVector.parameter[65]*1000];											// Subscript area

		commandarea = new String[Tools.comVector.parameter[33]*1000];											// Command Area
		commandline = new int[Tools.comVector.parameter[33]*1000];											// Command Line

		nctLine = new int[Tools.comVector.parameter[36]];													// procedure,if/else,modeles for loop, while, When the set within the {}
		nctOrgPos = new int[Tools.comVector.parameter[36]];
		nctBeginPos = new int[Tools.comVector.parameter[36]];
		nctPos = new int[Tools.comVector.parameter[36]];
		nctEndLine = new int[Tools.comVector.parameter[36]];
		nctEndPos = new int[Tools.comVector.parameter[36]];
		nctName = new String[Tools.comVector.parameter[36]];													// procedureStackName[]

		ndxindexname = new String[Tools.comVector.parameter[31]*1000];										// Index name of search pattern
		ndxvartype = new int[Tools.comVector.parameter[31]*1000];												// data type
		ndxdim = new int[Tools.comVector.parameter[31]*1000];													// dimensions
		ndxarraysz = new Int32[Tools.comVector.parameter[31]*1000, Tools.comVector.parameter[9]];								// array size
		ndxbeginpos = new int[Tools.comVector.parameter[31]*1000];											// Start position
		ndxmrctype = new int[Tools.comVector.parameter[31]*1000];												// Marginal Table / Econ Type/Area Type
		ndxstring = new String[Tools.comVector.parameter[31]*1000];											// Character string data
		ndxelement = new int[Tools.comVector.parameter[31]*1000];												// When searching for procedures and for loops, the first element position
		ndxorder = new int[Tools.comVector.parameter[31]*1000];												// Get index order

		polstackvector = new int[Tools.comVector.parameter[61]];                                         	// Formula calculation vector

		cttvartype = new int[Tools.comVector.parameter[63]];													// Variable type
		cttvarndxpos = new int[Tools.comVector.parameter[63]];
		cttbeginpos = new int[Tools.comVector.parameter[63]];
		cttdim = new int[Tools.comVector.parameter[63]];
		cttarraysz = new Int32[Tools.comVector.parameter[63], Tools.comVector.parameter[9]];
		cttsubsfrom = new int[Tools.comVector.parameter[63], Tools.comVector.parameter[9]];
		cttsubsto = new int[Tools.comVector.parameter[63], Tools.comVector.parameter[9]];
		cttsubsnum = new int[Tools.comVector.parameter[63], Tools.comVector.parameter[9]];
		cttsectable = new String[Tools.comVector.parameter[63]];
		cttmrctype = new int[Tools.comVector.parameter[63]];
		cttmode = new int[Tools.comVector.parameter[63]];
		cttfieldnum = new int[Tools.comVector.parameter[63]];
		cttbufferpos = new int[Tools.comVector.parameter[63]];
		cttsubsvarnum = new int[Tools.comVector.parameter[63]];
		cttformat = new int[Tools.comVector.parameter[63]];													// Variable correspondence table
		cttleftcond = new int[Tools.comVector.parameter[63]];
		cttrightcond = new int[Tools.comVector.parameter[63]];
		cttleftvalue = new Double[Tools.comVector.parameter[63]];
		cttrightvalue = new Double[Tools.comVector.parameter[63]];
		cttref1 = new String[Tools.comVector.parameter[63]];
		cttref2 = new String[Tools.comVector.parameter[63]];

		ftinitbegin = new int[Tools.comVector.parameter[42]];
		ftinitend = new int[Tools.comVector.parameter[42]];
		ftdecisionbegin = new int[Tools.comVector.parameter[42]];
		ftdecisionend = new int[Tools.comVector.parameter[42]];
		ftincbegin = new int[Tools.comVector.parameter[42]];
		ftincend = new int[Tools.comVector.parameter[42]];
		ftbodybegin = new int[Tools.comVector.parameter[42]];
		ftbodyend = new int[Tools.comVector.parameter[42]];
		ftphase = new int[Tools.comVector.parameter[42]];													// for loop control information

		// The top of the index area is filled downward with names of files still to run, while the
		// index entries grow upward from 0; parameter[46] marks the lowest free slot of the upper
		// part and limits how far the lower part may grow.
		Tools.comVector.parameter[46] = Tools.comVector.parameter[31]*ComVector.ONETHOUSAND-1;
		ndxindexname[Tools.comVector.parameter[46]] = Tools.comVector.execfilename;
		Tools.comVector.parameter[46]--;

		// parameter[48] walks the queued file names from the top down, so a file queued while an
		// earlier one runs is also picked up before the loop ends.
		Tools.comVector.parameter[48] = Tools.comVector.parameter[31]*ComVector.ONETHOUSAND-1;
		// The loop re-reads parameter[48] on every pass instead of counting e, because RootCore
		// can change both parameter[46] and parameter[48].
		for (e = Tools.comVector.parameter[48]; e > Tools.comVector.parameter[46]; e = Tools.comVector.parameter[48]) {						// Get the index of the entire file until the routine ends
			if (RootCore(ndxindexname[e]) == -99999) {
				return -99999;
			}
			Tools.comVector.parameter[48]--;
		}
		return 0;

	}

	/// <summary>
	/// Loads one script file, indexes its blocks, procedures and labels, then runs it statement by
	/// statement until the end, an error, an abort or a return from the top level. -99999 means
	/// failure; 0 also covers the case where the user declines the confirmation.
	/// </summary>
	static public int RootCore(string projfname)
	{
		Int32 e,s,t,r;
		string key;
		bool quit=false;

		if (Tools.Exists(Tools.comVector.projfolderpath+projfname)<0) {							// workspace contains the path with the project root file (default), path set in command $env PRJ
			Tools.PutNL (" ");
			Tools.PutNL (Msg.MsgString(181001) + projfname + Msg.MsgString(181002));
			Tools.PutNL (Msg.MsgString(181003));
			Tools.PutNL (Msg.MsgString(181021));
			return (-99999);
		}

		// Every entry counted by parameter[73] is deleted before a new file runs; SkylineDelete
		// must lower that count or this loop does not end.
		if (Tools.comVector.parameter[73]>0) {
			do {
				Skyline.SkylineDelete();
			} while (Tools.comVector.parameter[73]>0);
		}

		// The confirmation is asked only once per session; parameter[76] remembers that it was
		// given.
		if (Tools.comVector.parameter[76]==0) {
			if (Tools.Confirm()==-99999) {
				return 0;
			}
			Tools.comVector.parameter[76]=1;
		}

		if (InitialClear()==-99999) {
			return -99999;
		}

		Tools.PutNL (" ");
		Tools.PutNL (Msg.MsgString(181001) + projfname + Msg.MsgString(181002));
		if (InputCommand(Tools.comVector.projfolderpath+projfname)==-99999) {
			return -99999;
		}

		// The control scope must be built before execution, because jumps, procedure calls and
		// block skips look their targets up in the index it fills. An error that the scan reports
		// and reads on past (as in a statement it skips) stops the run as well.
		if (MakeControlScope()==-99999 || Tools.comVector.parameter[3]!=0) {
			Tools.PutNL (Msg.MsgString(181004));
			Tools.PutNL (Msg.MsgString(181021));
			return (-99999);
		}

		// parameter[3] is the result of the last routed command (0 normal, 1 quit or end, -99999 failed), and
		// parameter[4] is set when input runs out or the run is aborted.
		while (Tools.comVector.parameter[3]==0 && !quit) {								// exit if / 0:normal / 1:error, 2:end
			if (Tools.comVector.parameter[4]!=0) {
				break;
			}
			// parameter[2] is set to 1 before each extraction and cleared for numeric tokens;
			// Tools.Extract reads it.
			Tools.comVector.parameter[2]=1;
			r=Tools.Extract(0);
			if (r==-99999) {
				if (Tools.comVector.parameter[4]!=0) {
					break;
				}
				return -99999;
			}
			if (Tools.comVector.parameter[5]==181) {
				Tools.PutNL (string.Format("Root rc<{0}> str<{1}> dlm<{2}>",r,Tools.comVector.extractstring,Tools.comVector.extractdelimiter));
			}
			if (r==1) {												// Numeric judgment
				Tools.comVector.parameter[2]=0;
				switch (Tools.comVector.extractdelimiter) {
					case 123:										// {
					case 125:										// }
						break;
					case Tools.OP_PAREN:										// (
					case 147:										// 右({)
						// Delimiter 147 marks the point where '(' follows '}' in the same place,
						// so the position is moved past it first, the same way MakeControlScope
						// did, so that the "B:" key built next matches the key stored there.
						if (Tools.comVector.extractdelimiter==147) {
							nctPos[Tools.comVector.parameter[38]]++;
						}
						// Positions pack a command line and a column into one int as
						// line*TENTHOUSAND+column, e.g. line 12, column 34 gives 120034; the
						// division and remainder below undo that.
						e=nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;	// Control Information
						key=string.Format("B:{0}",nctPos[Tools.comVector.parameter[38]]+e);

						// Formula.Main(1) evaluates the parenthesised condition; a result of 11
						// means the condition holds, and any other value makes the block be
						// skipped.
						condition=Formula.Main(1);					// ( )
						if (condition==-99999) {
							return -99999;
						}
						// Line 0 is the small synthetic command line ForControl pushes for its
						// phases, not a script line, so a parenthesis found there belongs to a for
						// loop and is handed back to ForControl.
						if (nctLine[Tools.comVector.parameter[38]]==0 && nctPos[Tools.comVector.parameter[38]]<Tools.comVector.parameter[39]) {			// Decision formula of a for loop
							if (ForControl(1)==-99999) {
								return -99999;
							}
							continue;
						}
						if (condition==11) {						// The condition holds: run the block
							continue;
						}
						// The block is skipped by jumping to the position stored just after its
						// closing brace or single statement; this needs the "B:" entry that
						// MakeControlScope made from the same position.
						for (s=0; s<Tools.comVector.parameter[37];s++) {
							if (ndxindexname[s]==key) {
								break;
							}
						}
						if (s>=Tools.comVector.parameter[37]) {		// Fatal
							Msg.ErrMc(181008);
							return -99999;
						}
						// An end position of 0 means MakeControlScope never saw the block close.
						if (ndxarraysz[s, 1]==0) {						// Should not be undefined
							Msg.ErrMc(181009);
							return -99999;
						}
						e=ndxelement[s]/ComVector.TENTHOUSAND;
						nctLine[Tools.comVector.parameter[38]]=e;
						t=ndxelement[s]%ComVector.TENTHOUSAND;
						nctPos[Tools.comVector.parameter[38]]=t;
						nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
						nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
						break;
					// Delimiter 30 is the control character that ends each synthetic for-phase
					// line, so the next for phase is started when it is reached.
					case 30:										// Control character
						if (ForControl(4)==-99999) {
							return -99999;
						}
						break;
					default:
						Msg.ErrMb(181010);
						quit=true;
						break;
				}
			}
			else if (r==2) {										// Alphabetic judgment
				Tools.comVector.extractstring=Tools.ConvertChar(Tools.comVector.extractstring);
				if (Tools.comVector.extractstring=="submit") {
					if (CmdPack1.Submit()==-99999) {
						return -99999;
					}
					return 0;
				}
				else if (Tools.comVector.extractstring=="beginproc") {			// Skip the procedure definition
					if (Tools.ExtractForce(0)==-99999) {
						return -99999;
					}
					key="P:"+Tools.comVector.extractstring;
					for (s=0; s<Tools.comVector.parameter[37];s++) {
						if (ndxindexname[s]==key) {
							break;
						}
					}
					if (s>=Tools.comVector.parameter[37]) {
						Msg.ErrMsg(181011);
						return -99999;
					}
					// ndxarraysz[s,1] holds the procedure end position, one less than the position
					// of endproc, so adding 1 moves past it.
					e=ndxarraysz[s, 1]/ComVector.TENTHOUSAND;
					nctLine[Tools.comVector.parameter[38]]=e;
					e=ndxarraysz[s, 1]%ComVector.TENTHOUSAND;
					nctPos[Tools.comVector.parameter[38]]=e+1;
					nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
					nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
				}
				else if (Tools.comVector.extractstring=="endproc" || Tools.comVector.extractdelimiter==58) {
					// endproc and labels were resolved when the control scope was made
				}
				else if (Tools.comVector.extractstring=="return") {
					if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
						Msg.ErrMc(181012);
						return -99999;
					}
					// A return at depth 0 ends the whole run instead of popping a frame.
					if (Tools.comVector.parameter[38]==0) {				// Command Mode End
						break;
					}
					Tools.comVector.parameter[38]--;
				}
				else if (Tools.comVector.extractstring=="break") {
					if (ForControl(2)==-99999) {
						return -99999;
					}
				}
				else if (Tools.comVector.extractstring=="continue") {
					if (ForControl(3)==-99999) {
						return -99999;
					}
				}
				else if (Tools.comVector.extractstring=="proc") {
					if (GetProc()==-99999) {
						return -99999;
					}
				}
				else if (Tools.comVector.extractstring=="goto") {
					r=Tools.ExtractForce(0);
					if (r==-99999) {
						return -99999;
					}
					if (r!=2) {
						Msg.ErrMb(181013);
						return -99999;
					}
					if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
						Msg.ErrMc(181014);
						return -99999;
					}
					// Label keys carry the label as ConvertChar gives it and the current procedure name,
					// so a goto can only reach labels in the same procedure, or in "Main" when at the
					// top level.
					key="L:"+Tools.ConvertChar(Tools.comVector.extractstring)+"."+nctName[Tools.comVector.parameter[38]];
					for (s=0; s<Tools.comVector.parameter[37];s++) {
						if (ndxindexname[s]==key) {
							break;
						}
					}
					if (s>=Tools.comVector.parameter[37]) {
						Msg.ErrMb(181015);
						return -99999;
					}
					e=ndxarraysz[s, 0]/ComVector.TENTHOUSAND;
					nctLine[Tools.comVector.parameter[38]]=e;
					e=ndxarraysz[s, 0]%ComVector.TENTHOUSAND;
					nctPos[Tools.comVector.parameter[38]]=e;
					nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
					nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
				}
				else if (Tools.comVector.extractstring=="for" && Tools.comVector.extractdelimiter==Tools.OP_PAREN) {
					if (ForControl(0)==-99999) {
						return -99999;
					}
				}
				else {
					// Router returns 1 for quit or end and -99999 when the command failed; either
					// stops the loop.
					Tools.comVector.parameter[3]=Router();														// In the parenthesis,(without any command)
				}
				continue;
			}
			else {
				Msg.ErrMb(181010);
				quit=true;
			}
		}
		// quit is set only where a statement cannot start; a failure stops the files queued after this one too.
		if ((Tools.comVector.parameter[3]==1 && !quit) || Tools.comVector.parameter[4]==1) {	// End of the file, or quit
			Tools.PutNL (Msg.MsgString(181020));
		}
		else {
			Tools.PutNL (Msg.MsgString(181021));
			return -99999;
		}
		return 0;
	}

//=============================================================================

//
// @(h) Initialization
//
//						First release 2006.04.30

	static public int InitialClear()
	{

		Int32 e;

		// This resets the run state kept in the shared parameter vector; a file started through
		// RootCore always starts at depth 0 with an empty index.
		Tools.comVector.parameter[3]=0;											// Not Completed Error Abort
		Tools.comVector.parameter[4]=0;											// Aborted
		Tools.comVector.parameter[5]=0;											// Trace mode setting
		Tools.comVector.parameter[6]=0;											// 0: Normal Stack Access, 1: lss, lsv, lsvn, lslabel

		Tools.comVector.parameter[34]=1;										// Number of instructions read
		Tools.comVector.parameter[37]=0;										// Index count
		Tools.comVector.parameter[38]=0;										// Number of hierarchies in Procedure Stack
		ftposition=0;															// No for loop is open
		// Command line 0 holds a built-in entry, so script lines are stored from 1 and execution
		// starts there.
		nctLine[0]=1;
		nctOrgPos[0]=0;
		nctBeginPos[0]=0;
		nctPos[0]=0;
		nctName[0]="Main";													// Store "Main" if the command mode, otherwise the executed procedure

		Tools.comVector.parameter[39]=6;                                      // First variable

		string c=Tools.comVector.char_control;
		// commandarea[0] holds the fixed synthetic line ";" ctrl "()" ctrl " ". ForControl runs
		// its phases against line 0, and the column numbers it uses (1, 2, 3, 5) point into this
		// string, so its layout must not change.
		commandarea[0]=";"+c+"()"+c+" ";										// The first predefinition, commandarea['0']="';()'" No initial value
		Tools.comVector.parameter[43]=2;

		int64data[0]=0;														// First predefined: 64-bit integer 0
		int64data[1]=1;														// Second predefined: 64-bit integer 1
		Tools.comVector.parameter[44]=2;

		doubledata[0]=0;														// First predefined: Real number 0
		doubledata[1]=1;														// Second predefined: Real number 1
		Tools.comVector.parameter[45]=1;

		stringdata[0]="";
		Tools.comVector.parameter[49]=50;									// Maximum brace {} nesting depth
		Tools.comVector.parameter[66]=2;									// Subscripts have been carried to

		subscriptarea[0]=0;													// subscriptarea [0] fixed to 0
		subscriptarea[1]=1;													// subscriptarea [1] fixed to 1
		Tools.comVector.parameter[68]=ComVector.TENTHOUSAND;
		// The subscript limit is at most TENTHOUSAND and is kept 500 below the size of the
		// subscript area, e.g. parameter[65]=5 gives a limit of 4500.
		e=Tools.comVector.parameter[65]*ComVector.ONETHOUSAND-500;
		if (Tools.comVector.parameter[68]>=e) {
			Tools.comVector.parameter[68]=e;
		}
		return 0;
	}

//=============================================================================

//
// @(h) Enter Adam's command from a csv file
//
//						First release 2006.04.30

	static public int InputCommand(string fpath)
	{
		string str;
		int e,fileline;

		// Appends the file's lines after those already loaded, so procedure files read by GetProc
		// come after the main file, and a position keeps its meaning across loads.
		AFS afs=new AFS();

		if (afs.OpenRead(fpath)==-99999) {
			return -99999;
		}
		fileline=0;
		// One slot is always kept free; if the file fills every slot, it is reported as too long
		// instead of being cut short without notice.
		while (Tools.comVector.parameter[34]<Tools.comVector.parameter[33]*ComVector.ONETHOUSAND) {
			str=afs.ReadLine();
			if (str==null) {
				break;
			}
			commandarea[Tools.comVector.parameter[34]]=str;
			// fileline counts every physical line, comments included, so commandline keeps the file's own
			// line numbers for messages, while blank and comment lines are overwritten by the next
			// line read.
			fileline++;
			commandline[Tools.comVector.parameter[34]]=fileline;
			e=0;
			// ReadLine ends every line with "\r\n", so an empty line or a line of only spaces
			// still has the two characters compared below.
			if (str.Substring(0,1)==Tools.comVector.char_space) {
				while (str.Substring(e,1)==Tools.comVector.char_space) {
					e=e+1;
				}
			}
			// A line whose first non-space characters are "//" is a comment and is not kept,
			// because the next line is stored in the same slot.
			if (str.Substring(e,2)=="//" || str.Substring(e,2)=="\r\n") {
				continue;
			}
			Tools.comVector.parameter[34]++;
		}
		if (Tools.comVector.parameter[34]>=Tools.comVector.parameter[33]*ComVector.ONETHOUSAND) {
			Msg.ErrMsg(184001);
			afs.CloseRead();
			return -99999;
		}
		// The top frame ends at the last stored line; column 9999 means the end of that line.
		nctEndLine[0]=Tools.comVector.parameter[34]-1;
		nctEndPos[0]=9999;
		afs.CloseRead();

		if (Tools.comVector.parameter[5]==109) {
			for (e=0; e<Tools.comVector.parameter[34]; e++) {
				Tools.Put(string.Format("#{0}: {1}",commandline[e],commandarea[e]));
			}
		}
		return 0;

	}

//=============================================================================

//
// @(h) Get procedures
//
//						First release 2006.04.30

	static public int GetProc()
	{
		int e,t;
		string vs;
		string key;

		int r=Tools.ExtractForce(0);
		if (r==-99999) {
			return -99999;
		}
		if (r!=2) {
			Msg.ErrMb(185001);
			return -99999;
		}
		if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
			Msg.ErrMc(185002);
			return -99999;
		}
		// A procedure that is already on the stack cannot be called again, so recursion is
		// refused.
		for (e=0; e<=Tools.comVector.parameter[38]; e++) {
			if (nctName[e]==Tools.comVector.extractstring) {
				Msg.ErrMc(185003);
				return -99999;
			}
		}
		key="P:"+Tools.comVector.extractstring;
		for (t=0; t<Tools.comVector.parameter[37];t++) {
			if (ndxindexname[t]==key) {
				break;
			}
		}
		// The file is looked for in the project folder, then in each procedure folder in turn,
		// each time first without an extension, then with .adm, .adam and .txt.
		if (t>=Tools.comVector.parameter[37]) {
			vs=Tools.comVector.projfolderpath+Tools.comVector.extractstring;
			if (Tools.Exists(vs)!=0) {
				vs=Tools.comVector.projfolderpath+Tools.comVector.extractstring+".adm";
				if (Tools.Exists(vs)!=0) {
					vs=Tools.comVector.projfolderpath+Tools.comVector.extractstring+".adam";
					if (Tools.Exists(vs)!=0) {
						vs=Tools.comVector.projfolderpath+Tools.comVector.extractstring+".txt";
						if (Tools.Exists(vs)!=0) {
							for (e=0; e<Tools.comVector.parameter[23]; e++) {
								vs=Tools.comVector.procfolderpath[e]+Tools.comVector.extractstring;
								if (Tools.Exists(vs)==0) {
									break;
								}
								vs=Tools.comVector.procfolderpath[e]+Tools.comVector.extractstring+".adm";
								if (Tools.Exists(vs)==0) {
									break;
								}
								vs=Tools.comVector.procfolderpath[e]+Tools.comVector.extractstring+".adam";
								if (Tools.Exists(vs)==0) {
									break;
								}
								vs=Tools.comVector.procfolderpath[e]+Tools.comVector.extractstring+".txt";
								if (Tools.Exists(vs)==0) {
									break;
								}
							}
							if (e>=Tools.comVector.parameter[23]) {
								Msg.ErrMc(185004);
								return -99999;
							}
						}
					}
				}
			}
			// Loading a file again reruns MakeControlScope over every line loaded so far; existing
			// entries are matched by position, so indexing the same place twice is allowed.
			if (InputCommand(vs)==-99999) {
				return -99999;
			}
			if (MakeControlScope()==-99999) {
				Tools.PutNL (Msg.MsgString(185005));
				Tools.PutNL (Msg.MsgString(181021));
				return (-99999);
			}
			for (t=0; t<Tools.comVector.parameter[37];t++) {
				if (ndxindexname[t]==key) {
					break;
				}
			}
			if (t>=Tools.comVector.parameter[37]) {
				Msg.ErrMc(185006);
				return -99999;
			}
		}
		// The frame is pushed only after all lookups succeed, so a failed lookup leaves the stack
		// unchanged.
		Tools.comVector.parameter[38]=Tools.comVector.parameter[38]+1;
		if (Tools.comVector.parameter[38]>=Tools.comVector.parameter[36]) {
			Tools.PutNL (Msg.MsgString(165001));
			Msg.ErrComDisp(0);
			Tools.PutNL (Msg.MsgString(185007));
			Tools.comVector.parameter[3]=1;
			return -99999;
		}
		e=ndxarraysz[t, 0]/ComVector.TENTHOUSAND;
		nctLine[Tools.comVector.parameter[38]]=e;
		e=ndxarraysz[t, 0]%ComVector.TENTHOUSAND;
		nctPos[Tools.comVector.parameter[38]]=e;
		nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
		nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
		vs=key.Remove(0,2);
		e=ndxarraysz[t, 1]/ComVector.TENTHOUSAND;
		nctEndLine[Tools.comVector.parameter[38]]=e;
		// The frame takes in the ';' after endproc, so endproc is read whole before the frame ends.
		e=ndxarraysz[t, 1]%ComVector.TENTHOUSAND;
		nctEndPos[Tools.comVector.parameter[38]]=e+1;
		nctName[Tools.comVector.parameter[38]]=vs;
		if (Tools.comVector.parameter[5]==185) {
			for (e=0; e<=Tools.comVector.parameter[38]; e++) {
				Tools.PutNL (string.Format("procHis<{0}>",nctName[e]));
			}
		}
		return 0;

	}

//=============================================================================

//
// @(h) Make control ranges
//
//						First release 2006.04.30

	static public int MakeControlScope()
	{
		int e,r,s=0,t,n;
		int[] info=Tools.comVector.parameter;
		int bracedepth,delimiter,procpos,line,col;
		string key,vs;
		string[] blockkeys=new string[info[49]];		// Block name held at each brace depth

		// The frame 0 cursor is used for scanning, so it is saved here and restored once the scan
		// succeeds.
		int saveprcdepth=info[38];
		int saveline=nctLine[0];
		int saveorgpos=nctOrgPos[0];
		int savebeginpos=nctBeginPos[0];
		int savepos=nctPos[0];

		Tools.comVector.parameter[38]=0;
		nctLine[0]=1;
		nctOrgPos[0]=0;
		nctBeginPos[0]=0;
		nctPos[0]=0;

		string procname="Main";									// procedure name

		procpos=-1;											// Index of the procedure being defined, -1 if none

		bracedepth=0;												// brace nesting depth
		Tools.comVector.parameter[2]=1;
		Tools.comVector.parameter[4]=0;
		// parameter[47] tells the extractor that the pass only indexes and does not run anything.
		Tools.comVector.parameter[47]=1;					// 初期化モード
		while (Tools.comVector.parameter[4]==0) {
			r=Tools.ExtractForce(0);
			if (r==-99999) {
				if (Tools.comVector.parameter[4]!=0) {
					break;
				}
				return -99999;
			}
			if (r==1) {										// Numeric judgment
				delimiter=Tools.comVector.extractdelimiter;
				if (delimiter==Tools.OP_PAREN || delimiter==147) {				// ( or right half ({): if/else/while
					if (delimiter==147) {
						nctPos[0]++;
					}
					key=string.Format("B:{0}",nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND);
					// Skips the whole condition, counting nested parentheses, so that a ')' inside
					// it does not end the scan early.
					n=1;										// Until one closing paren remains
					do {										// Repeat until the last right paren is removed
						if (Tools.ExtractForce(0)==-99999) {
							return -99999;
						}
						delimiter=Tools.comVector.extractdelimiter;
						if (delimiter==Tools.OP_PAREN) {							// Left (add)
							n++;
						}
						if (delimiter==Tools.CL_PAREN) {							// Right (remove)
							n--;
						}
					} while (n>0);

					for (e=0; e<Tools.comVector.parameter[37];e++) {
						if (ndxindexname[e]==key) {
							break;
						}
					}
					// The index may only grow up to parameter[46], below the queued file names
					// kept at the top of the same arrays.
					if (e>=Tools.comVector.parameter[46]) {			// No room left in the index area
						Tools.PutNL (Msg.MsgString(165001));
						Msg.ErrComDisp(0);
						Tools.PutNL (Msg.MsgString(186001));
						Tools.comVector.parameter[3]=1;
						return -99999;
					}
					ndxindexname[e]=key;
					ndxarraysz[e, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
					ndxarraysz[e, 1]=0;
					info=Tools.comVector.parameter;
					t=info[37];
					if (e>=t) {
						info[37]=t+1;
					}
					r=Tools.ExtractForce(0);					// Delimit after ')'
					if (r==-99999) {
						return -99999;
					}
					// A label written after the condition and before '{' or the statement is
					// indexed with the same position as the block.
					if (r==2 && Tools.comVector.extractdelimiter==58) {		// label L: written before '{'
						vs="L:"+Tools.ConvertChar(Tools.comVector.extractstring)+"."+procname;
						for (s=0; s<Tools.comVector.parameter[37];s++) {
							if (ndxindexname[s]==vs) {
								break;
							}
						}
						// An existing entry with the same name but at a different position is a
						// duplicate definition; at the same position it is the same entry indexed
						// again after another file loaded.
						if (s<Tools.comVector.parameter[37] && ndxarraysz[s, 0]!=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND) {
							Msg.ErrMb(186002);
							return -99999;
						}
						if (s>=Tools.comVector.parameter[46]) {
							Tools.PutNL (Msg.MsgString(165001));
							Msg.ErrComDisp(0);
							Tools.PutNL (Msg.MsgString(186003));
							Tools.comVector.parameter[3]=1;
							return -99999;
						}
						ndxindexname[s]=vs;
						ndxarraysz[s, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
						info=Tools.comVector.parameter;
						t=info[37];
						if (s>=t) {
							info[37]=t+1;
						}
						r=Tools.ExtractForce(0);								// delimit after the label
						if (r==-99999) {
							return -99999;
						}
					}
					// For a braced block, blockkeys remembers its key at this depth, so the
					// matching '}' can write the block end.
					if (r==1 && Tools.comVector.extractdelimiter==123) {
						ndxarraysz[e, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
						bracedepth++;
						if (bracedepth>=Tools.comVector.parameter[49]) {
							Msg.ErrMsg(186004);
							return -99999;
						}
						blockkeys[bracedepth]=key;
						continue;
					}
					// For a block without braces, the end is right after the single statement that
					// follows.
					Tools.SkipCommand();							// a single statement without braces
					ndxelement[e]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
					ndxarraysz[e, 1]=ndxelement[e]-1;
					continue;
				}
			}
			else if (r==2) {									// Alphabetic judgment
				Tools.comVector.extractstring=Tools.ConvertChar(Tools.comVector.extractstring);
				if (Tools.comVector.extractstring=="makemargintable") {
					// Table definitions must be at the top level; their bodies are skipped here
					// and run later by Router.
					if (bracedepth!=0) {
						Msg.ErrMsg(186005);
						return -99999;
					}
					if (Tools.comVector.parameter[4]==0) {
						while (Tools.comVector.extractstring!="endmargintable") {
							r=Tools.ExtractForce(0);			// until " endmargintable "
							if (r==-99999) {
								return -99999;
							}
							if (r==2) {							// alphabet judgment
								Tools.comVector.extractstring=Tools.ConvertChar(Tools.comVector.extractstring);
							}
							if (Tools.comVector.parameter[4]!=0) {
								break;
							}
						}
					}
					if (Tools.comVector.parameter[4]!=0) {
						Msg.ErrMc(186006);
						return -99999;
					}
					if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
						Msg.ErrMsg(186007);
						return -99999;
					}
					continue;
				}
				else if (Tools.comVector.extractstring=="makesectortable") {
					if (bracedepth!=0) {
						Msg.ErrMsg(186008);
						return -99999;
					}
					if (Tools.comVector.parameter[4]==0) {
						while (Tools.comVector.extractstring!="endsectortable") {
							r=Tools.ExtractForce(0);			//	until " endsectortable "
							if (r==-99999) {
								return -99999;
							}
							if (r==2) {							// Alphabet judgment
								Tools.comVector.extractstring=Tools.ConvertChar(Tools.comVector.extractstring);
							}
							if (Tools.comVector.parameter[4]!=0) {
								break;
							}
						}
					}
					if (Tools.comVector.parameter[4]!=0) {
						Msg.ErrMc(186009);
						return -99999;
					}
					if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
						Msg.ErrMsg(186010);
						return -99999;
					}
					continue;
				}
				else {
					Tools.comVector.extractstring=Tools.ConvertChar(Tools.comVector.extractstring);
					if (Tools.comVector.extractstring=="beginproc") {			// beginproc name;
						if (bracedepth!=0) {
							Msg.ErrMsg(186011);
							return -99999;
						}
						r=Tools.ExtractForce(0);
						if (r==-99999) {
							return -99999;
						}
						if (r!=2) {
							Msg.ErrMb(186012);
							return -99999;
						}
						if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
							Msg.ErrMc(1860013);
							return -99999;
						}

						// Procedures cannot be nested; a second beginproc before endproc is
						// refused.
						if (procpos>=0) {						// The previous procedure has not been closed
							Msg.ErrMb(1860014);
							return -99999;
						}
						procname=Tools.comVector.extractstring;
						key="P:"+procname;
						for (e=0; e<Tools.comVector.parameter[37];e++) {
							if (ndxindexname[e]==key) {
								break;
							}
						}
						if (e<Tools.comVector.parameter[37] && ndxarraysz[e, 0]!=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND) {
							Msg.ErrMb(186015);
							return -99999;
						}
						if (e>=Tools.comVector.parameter[46]) {
							Msg.ErrMsg(186016);
							return -99999;
						}
						procpos=e;								// Store for retrieval of endproc
						ndxindexname[e]=key;
						ndxarraysz[e, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
						info=Tools.comVector.parameter;
						t=info[37];
						if (e>=t) {
							info[37]=t+1;
						}
						continue;
					}
					else if (Tools.comVector.extractstring=="endproc") {		// endproc;
						if (Tools.comVector.extractdelimiter!=Tools.SEMI_COLON) {
							Msg.ErrMc(186017);
							return -99999;
						}
						if (bracedepth!=0) {
							Msg.ErrMsg(186018);
							return -99999;
						}
						if (procpos<0) {
							Msg.ErrMc(186019);
							return -99999;
						}
						// The procedure end is stored one before endproc, so both "proc" and the
						// skip in RootCore end at endproc.
						ndxarraysz[procpos, 1]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND-1;
						procpos=-1;
						procname="Main";
						continue;
					}
					else if (Tools.comVector.extractdelimiter==58) {		// label L:
						vs="L:"+Tools.comVector.extractstring+"."+procname;
						for (s=0; s<Tools.comVector.parameter[37];s++) {
							if (ndxindexname[s]==vs) {
								break;
							}
						}
						if (s<Tools.comVector.parameter[37] && ndxarraysz[s, 0]!=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND) {
							Msg.ErrMb(186020);
							return -99999;
						}
						if (s>=Tools.comVector.parameter[46]) {
							Msg.ErrMsg(186021);
							return -99999;
						}
						ndxindexname[s]=vs;
						ndxarraysz[s, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
						info=Tools.comVector.parameter;
						t=info[37];
						if (s>=t) {
							info[37]=t+1;
						}
						continue;
					}
					else if (Tools.comVector.extractstring=="for" && Tools.comVector.extractdelimiter==Tools.OP_PAREN) {			// if it's for (
						key=string.Format("B:{0}",nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND);
						n=1;
						do {									// Repeat until the last right paren is removed
							if (Tools.ExtractForce(0)==-99999) {
								return -99999;
							}
							delimiter=Tools.comVector.extractdelimiter;
							if (delimiter==Tools.OP_PAREN) {						// Left (add)
								n=n+1;
							}
							if (delimiter==Tools.CL_PAREN) {						// Right (remove)
								n=n-1;
							}
						} while (n>0);
						for (e=0; e<Tools.comVector.parameter[37];e++) {
							if (ndxindexname[e]==key) {
								break;
							}
						}
						info=Tools.comVector.parameter;
						t=info[37];
						// An existing "for" entry is kept as it is; unlike if/while, it is not
						// indexed again.
						if (e<t) {
							continue;
						}
						if (t>=info[46]) {
							Msg.ErrMsg(186022);
							return -99999;
						}
						ndxindexname[e]=key;
						ndxarraysz[e, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
						ndxarraysz[e, 1]=0;
						Tools.comVector.parameter[37]=Tools.comVector.parameter[37]+1;
						r=Tools.ExtractForce(0);						// delimit after ')'
						if (r==-99999) {
							return -99999;
						}
						if (r==2 && Tools.comVector.extractdelimiter==58) {		// label L: written before '{'
							vs="L:"+Tools.ConvertChar(Tools.comVector.extractstring)+"."+procname;
							for (s=0; s<Tools.comVector.parameter[37];s++) {
								if (ndxindexname[s]==vs) {
									break;
								}
							}
							if (s<Tools.comVector.parameter[37] && ndxarraysz[s, 0]!=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND) {
								Msg.ErrMb(186023);
								return -99999;
							}
							if (s>=Tools.comVector.parameter[46]) {
								Msg.ErrMsg(186024);
								return -99999;
							}
							ndxindexname[s]=vs;
							ndxarraysz[s, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
							info=Tools.comVector.parameter;
							t=info[37];
							if (s>=t) {
								info[37]=t+1;
							}
							r=Tools.ExtractForce(0);								// delimit after the label
							if (r==-99999) {
								return -99999;
							}
						}
						if (r==1) {
							if (Tools.comVector.extractdelimiter==123) {
								ndxarraysz[e, 0]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
								bracedepth++;
								if (bracedepth>=Tools.comVector.parameter[49]) {
									Msg.ErrMsg(186025);
									return -99999;
								}
								blockkeys[bracedepth]=key;
								continue;
							}
							if (Tools.comVector.extractdelimiter==Tools.OP_PAREN || Tools.comVector.extractdelimiter==147) {
								Msg.ErrMc(186026);
								return -99999;
							}
						}
						Tools.SkipCommand();							// a single statement without braces
						ndxelement[e]=nctLine[0]*ComVector.TENTHOUSAND+nctPos[0];
						ndxarraysz[e, 1]=ndxelement[e];
						continue;
					}
					else {
						Tools.SkipCommand();
					}
				}
			}
			if (Tools.comVector.extractdelimiter==123) {			// {
				bracedepth++;
				if (bracedepth>=Tools.comVector.parameter[49]) {
					Msg.ErrMsg(186027);
					return -99999;
				}
				else {
					// A bare brace is pushed as "null" so that its closing brace writes no end.
					blockkeys[bracedepth]="null";
				}
			}
			else if (Tools.comVector.extractdelimiter==125) {		// }
				key=blockkeys[bracedepth];
				if (key=="null") {
					bracedepth--;
				}
				else {
					for (e=0; e<Tools.comVector.parameter[37];e++) {
						if (ndxindexname[e]==key) {
							break;
						}
					}
					if (e>=Tools.comVector.parameter[37]) {
						Msg.ErrMc(186028);
						return -99999;
					}
					ndxelement[e]=nctPos[0]+nctLine[0]*ComVector.TENTHOUSAND;
					ndxarraysz[e, 1]=ndxelement[e]-1;
					bracedepth--;
				}
			}
		}
		if (bracedepth!=0) {
			Tools.PutNL (Msg.MsgString(165001));
			Msg.ErrComDisp(0);
			Tools.PutNL (Msg.MsgString(186029));
			Tools.comVector.parameter[3]=1;
			return -99999;
		}
		Tools.comVector.parameter[38]=saveprcdepth;
		nctLine[0]=saveline;
		nctOrgPos[0]=saveorgpos;
		nctBeginPos[0]=savebeginpos;
		nctPos[0]=savepos;

		// After the scan, any "B:" or "P:" entry whose end is still 0 was never closed; all of
		// them are reported before failing.
		t=0;
		for (s=0; s<Tools.comVector.parameter[37]; s++) {
			if (ndxindexname[s].StartsWith("B:") && ndxarraysz[s, 1]==0) {
				line=ndxarraysz[s, 0]/ComVector.TENTHOUSAND;
				line=commandline[line];
				col=ndxarraysz[s, 0]%ComVector.TENTHOUSAND-1;
				vs=string.Format("{0}行{1}桁から始まる条件ブロックが閉じていない",line,col);
				Msg.ErrMsg1(186030,vs);
				t=1;
				continue;
			}
			if (ndxindexname[s].StartsWith("P:") && ndxarraysz[s, 1]==0) {
				vs=string.Format("プロシージャ {0} が閉じていない", ndxindexname[s].Remove(0,2));
				Msg.ErrMsg1(186031,vs);
				t=1;
				continue;
			}
		}
		if (t>0) {
			return -99999;
		}

		Tools.comVector.parameter[4]=0;
		Tools.comVector.parameter[47]=0;
		return 0;

	}

//=============================================================================

//
// @(h) for Statement processing
//
//							First release 2006.04.30

	static public int ForControl(int ope)
	{
		int e,r,s,t,n,depth,topdepth,phase;
		int[] info;

		if (ope==0) {							// if it's the statement mode, make the initial setting.
			e=nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;
			string key=string.Format("B:{0}",nctPos[Tools.comVector.parameter[38]]+e);
			ftposition=ftposition+1;
			info=Tools.comVector.parameter;
			if (ftposition>=info[42]) {      	// Full + 1
				Msg.ErrMsg(187001);
				return -99999;
			}

			for (r=0;r<Tools.comVector.parameter[37];r++) {
				if (ndxindexname[r]==key) {
					break;
				}
			}
			if (r>=Tools.comVector.parameter[37]) {			// Fatal
				Tools.PutNL (Msg.MsgString(165001));
				Msg.ErrComDisp(0);
				Tools.PutNL (Msg.MsgString(187002));
				Tools.comVector.parameter[3]=1;
				return -99999;
			}
			ftbodybegin[ftposition]=ndxarraysz[r, 0];							// Get body part
			ftbodyend[ftposition]=ndxarraysz[r, 1];
			if (ftbodyend[ftposition]==0) {
				Tools.PutNL (Msg.MsgString(165001));
				Msg.ErrComDisp(2);
				Tools.PutNL (Msg.MsgString(187003));
				Tools.comVector.parameter[3]=1;
				return -99999;
			}
			info=Tools.comVector.parameter;
			// A copy of the current frame is pushed above it, while the original frame is moved to
			// just past the loop, so popping back resumes after the for statement.
			depth=info[38];										// shift buffer position
			info[38]=depth+1;
			if (info[38]>=info[36]) {
				Msg.ErrMsg(187004);
				return -99999;
			}
			nctLine[Tools.comVector.parameter[38]]=nctLine[depth];
			nctOrgPos[Tools.comVector.parameter[38]]=nctOrgPos[depth];
			nctBeginPos[Tools.comVector.parameter[38]]=nctBeginPos[depth];
			nctPos[Tools.comVector.parameter[38]]=nctPos[depth];
			nctEndLine[Tools.comVector.parameter[38]]=nctEndLine[depth];
			nctEndPos[Tools.comVector.parameter[38]]=nctEndPos[depth];
			nctName[Tools.comVector.parameter[38]]=nctName[depth];
			forprocname=nctName[depth];
			e=ndxelement[r]/ComVector.TENTHOUSAND;				// Setting up the procedures and control of the format
			nctLine[depth]=e;
			e=ndxelement[r]%ComVector.TENTHOUSAND;
			nctPos[depth]=e;
			nctBeginPos[depth]=nctPos[depth];
			nctOrgPos[depth]=nctBeginPos[depth];
			ftinitbegin[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;	// 先頭は左カッコが1つ有る状態
			e=0;
			// The header is read character by character up to each ';'; a part holding only the
			// ';' is empty. An empty init or increment is recorded as position 0 and skipped,
			// while an empty condition is an error.
			do {									// 次の区切りを調べて次のセパレータを取得(非再帰型)
				r=Tools.TakeChar();
				if (r!=Tools.SPACE) {						// 空白文字でない場合
					e=e+1;
				}
			} while (r!=Tools.SEMI_COLON);
			if (e==1) {								// 初期化式にはセミコロンだけあればよい
				ftinitbegin[ftposition]=0;			// 初期化式位置をないものとする
			}
			ftinitend[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;
			ftdecisionbegin[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;
			e=0;
			s=0;
			do {
				r=Tools.TakeChar();								// 次の区切りを調べて次のデリミットを取得(非再帰型)
				if (r==Tools.OP_PAREN) {						// 左カッコの場合
					s=s+1;
				}
				else if (r==Tools.CL_PAREN) {					// 右カッコの場合
					s=s-1;
				}
				else if (r==Tools.SPACE) {					// 空白文字の場合
					continue;						// かさ上げを行わない
				}
				e=e+1;
			} while (r!=Tools.SEMI_COLON);
			if (s!=0) {
				Msg.ErrMc(187005);
				return -99999;
			}
			if (e==1) {								//　決定式にはセミコロンだけしかない
				Msg.ErrMc(187006);
				return -99999;
			}

			ftdecisionend[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND-1;
			ftincbegin[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND;
			e=0;
			// The increment ends at the ')' that closes the header, found by counting from the one
			// '(' still open.
			s=1;										// 残り左カッコ
			do {
				r=Tools.TakeChar();								// 次の区切りを調べて次のデリミットを取得(非再帰型)
				if (r==Tools.OP_PAREN) {						// 左カッコの場合
					s=s+1;
				}
				else if (r==Tools.CL_PAREN) {					// 右カッコの場合
					s=s-1;
				}
				else if (r==Tools.SPACE) {					// 空白文字の場合
					continue;						// かさ上げを行わない
				}
				e=e+1;
			} while (s!=0);
			if (e==1) {								// インクリメント式にはカッコしかない
				ftincbegin[ftposition]=0;			// インクリメント式位置をないものとする
			}
			ftincend[ftposition]=nctPos[Tools.comVector.parameter[38]]+nctLine[Tools.comVector.parameter[38]]*ComVector.TENTHOUSAND-1;
			if (Tools.comVector.parameter[5]==187) {
				Tools.PutNL (string.Format("ftposition<{0}>",ftposition));
				Tools.PutNL (string.Format("init<{0},{1}>",ftinitbegin[ftposition],ftinitend[ftposition]));
				Tools.PutNL (string.Format("dec <{0},{1}>",ftdecisionbegin[ftposition],ftdecisionend[ftposition]));
				Tools.PutNL (string.Format("inc <{0},{1}>",ftincbegin[ftposition],ftincend[ftposition]));
				Tools.PutNL (string.Format("body<{0},{1}>",ftbodybegin[ftposition],ftbodyend[ftposition]));
			}
			ftphase[ftposition]=1;
		}
		if (ftposition==0) {
			Msg.ErrMc(187007);												// (9) コマンドが定義不良
			return -99999;
		}
		if (ope==2) {												// 脱出命令ならば脱出モードを設定する
			// break forces the exit result 10 and goes straight to the exit phase.
			condition=10;
			ftphase[ftposition]=4;
		}
		else if (ope==3) {											// 再検査命令ならば再検査モードを設定する
			ftphase[ftposition]=3;
		}
// --- ここで各ブロックの切り換え --- //
		phase=ftphase[ftposition];
		// Missing parts fall through to the condition phase.
		if (phase==1 && ftinitbegin[ftposition]==0) {				// 初期化式無しの場合は判定式へ進む
			phase=2;
		}
		else if (phase==3 && ftincbegin[ftposition]==0) {			// 再代入式無しの場合は判定式へ進む
			phase=2;
		}
		if (phase==1) {
			nctEndLine[Tools.comVector.parameter[38]]=0;
			nctLine[Tools.comVector.parameter[38]]=0;
			nctPos[Tools.comVector.parameter[38]]=1;                           // 初期化位置は左('('+1=1)
			nctBeginPos[Tools.comVector.parameter[38]]=1;
			nctOrgPos[Tools.comVector.parameter[38]]=1;
			nctEndPos[Tools.comVector.parameter[38]]=2;
			nctName[Tools.comVector.parameter[38]]="null";												// for初期化文用付属情報
			Tools.comVector.parameter[38]=Tools.comVector.parameter[38]+1;
			info=Tools.comVector.parameter;
			if (info[38]>=info[36]) {               					// ブロック内に組は1つ増える
				Msg.ErrMsg(187008);
				return -99999;
			}
			r=ftinitbegin[ftposition]/ComVector.TENTHOUSAND;
			nctLine[Tools.comVector.parameter[38]]=r;
			r=ftinitbegin[ftposition]%ComVector.TENTHOUSAND;			// 左カッコの直後の位置、この区間が初期化部となる
			nctPos[Tools.comVector.parameter[38]]=r;
			nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
			nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
			e=ftinitend[ftposition]/ComVector.TENTHOUSAND;
			nctEndLine[Tools.comVector.parameter[38]]=e;
			e=ftinitend[ftposition]%ComVector.TENTHOUSAND;
			nctEndPos[Tools.comVector.parameter[38]]=e;
			nctName[Tools.comVector.parameter[38]]=forprocname;
			ftphase[ftposition]=2;
			return 0;
		}
		else if (phase==3) {									// 再代入(increment分)実行解析
			nctEndLine[Tools.comVector.parameter[38]]=0;
			nctLine[Tools.comVector.parameter[38]]=0;						// 1行の長さは0
			nctPos[Tools.comVector.parameter[38]]=0;
			nctBeginPos[Tools.comVector.parameter[38]]=0;
			nctOrgPos[Tools.comVector.parameter[38]]=0;
			nctEndPos[Tools.comVector.parameter[38]]=2;
			nctName[Tools.comVector.parameter[38]]="null";
			Tools.comVector.parameter[38]=Tools.comVector.parameter[38]+1;
			info=Tools.comVector.parameter;
			if (info[38]>=info[36]) {								// 現在の組から判断し、動作中の組に対し1を加える
				Msg.ErrMsg(187009);
				return -99999;
			}
			e=ftincbegin[ftposition]/ComVector.TENTHOUSAND;		// 再代入部分の行位置を設定
			nctLine[Tools.comVector.parameter[38]]=e;
			e=ftincbegin[ftposition]%ComVector.TENTHOUSAND;
			nctPos[Tools.comVector.parameter[38]]=e;
			nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
			nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
			t=ftincend[ftposition]/ComVector.TENTHOUSAND;
			nctEndLine[Tools.comVector.parameter[38]]=t;
			t=ftincend[ftposition]%ComVector.TENTHOUSAND;
			nctEndPos[Tools.comVector.parameter[38]]=t;
			nctName[Tools.comVector.parameter[38]]=forprocname;
			ftphase[ftposition]=2;
			return 0;
		}
		else if (phase==2) {                           // 判定式実行解析
			nctEndLine[Tools.comVector.parameter[38]]=0;
			nctLine[Tools.comVector.parameter[38]]=0;
			nctPos[Tools.comVector.parameter[38]]=3;
			nctBeginPos[Tools.comVector.parameter[38]]=3;
			nctOrgPos[Tools.comVector.parameter[38]]=3;
			nctEndPos[Tools.comVector.parameter[38]]=5;
			nctName[Tools.comVector.parameter[38]]="null";
			info=Tools.comVector.parameter;
			info[38]=info[38]+1;
			depth=info[38];
			if (depth>=info[36]) {					// 現在の組から判断し、動作中の組に対し1を加える
				Msg.ErrMb(187010);
				return -99999;
			}
			n=ftdecisionbegin[ftposition]/ComVector.TENTHOUSAND;
			nctLine[Tools.comVector.parameter[38]]=n;
			n=ftdecisionbegin[ftposition]%ComVector.TENTHOUSAND;	// 判定文実行部分を設定
			nctPos[Tools.comVector.parameter[38]]=n;
			nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
			nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
			n=ftdecisionend[ftposition]/ComVector.TENTHOUSAND;
			nctEndLine[Tools.comVector.parameter[38]]=n;
			n=ftdecisionend[ftposition]%ComVector.TENTHOUSAND;
			nctEndPos[Tools.comVector.parameter[38]]=n;
			nctName[Tools.comVector.parameter[38]]=forprocname;
			Tools.comVector.parameter[38]=Tools.comVector.parameter[38]+1;
			info=Tools.comVector.parameter;
			topdepth=info[38];
			if (topdepth>=info[36]) {
				Msg.ErrMsg(187011);
				return -99999;
			}
			nctEndLine[topdepth]=0;
			nctLine[Tools.comVector.parameter[38]]=0;						// 1行の長さは(右カッコ-左カッコ)
			nctPos[Tools.comVector.parameter[38]]=2;
			nctBeginPos[Tools.comVector.parameter[38]]=2;
			nctOrgPos[Tools.comVector.parameter[38]]=2;
			nctEndPos[Tools.comVector.parameter[38]]=3;
			nctName[Tools.comVector.parameter[38]]="null";
			ftphase[ftposition]=4;
			return 0;
		}
		else if (phase==4) {
			// 11 means the condition held, so the body runs and the increment comes next.
			if (condition==11) {			// for文が脱出していなければ、本体部分を設定
				nctEndLine[Tools.comVector.parameter[38]]=0;
				nctLine[Tools.comVector.parameter[38]]=0;						// 1行の長さは(右カッコ-左カッコ)
				nctPos[Tools.comVector.parameter[38]]=1;						// 初期化位置は左('('+1=1)
				nctBeginPos[Tools.comVector.parameter[38]]=1;
				nctOrgPos[Tools.comVector.parameter[38]]=1;
				nctEndPos[Tools.comVector.parameter[38]]=2;
				nctName[Tools.comVector.parameter[38]]="null";
				info=Tools.comVector.parameter;
				info[38]=info[38]+1;
				if (info[38]>=info[36]) {					// 現在の組から判断し、動作中の組に対し1を加える
					Msg.ErrMsg(187012);
					return -99999;
				}
				n=ftbodybegin[ftposition]/ComVector.TENTHOUSAND;
				nctLine[Tools.comVector.parameter[38]]=n;
				n=ftbodybegin[ftposition]%ComVector.TENTHOUSAND;
				nctPos[Tools.comVector.parameter[38]]=n;
				nctBeginPos[Tools.comVector.parameter[38]]=nctPos[Tools.comVector.parameter[38]];
				nctOrgPos[Tools.comVector.parameter[38]]=nctBeginPos[Tools.comVector.parameter[38]];
				s=ftbodyend[ftposition]/ComVector.TENTHOUSAND;
				nctEndLine[Tools.comVector.parameter[38]]=s;
				s=ftbodyend[ftposition]%ComVector.TENTHOUSAND;
				nctEndPos[Tools.comVector.parameter[38]]=s;
				nctName[Tools.comVector.parameter[38]]=forprocname;
				ftphase[ftposition]=3;
				return 0;
			}
			else {							// for文が脱出していれば、for文を終了して戻る
				Tools.comVector.parameter[38]=Tools.comVector.parameter[38]-1;
				if (nctName[Tools.comVector.parameter[38]]=="null") {
					do {
						Tools.comVector.parameter[38]=Tools.comVector.parameter[38]-1;
					} while (nctName[Tools.comVector.parameter[38]]=="null");
				}
				ftposition=ftposition-1;
			}
			return 0;
		}
		else {
			return -99999;
		}
	}

//=============================================================================

//
// @(h) 内部コマンド経路分けルータ
//
//							First release 2006.04.30

	static public int Router()
	{
		if (Tools.comVector.extractstring=="def") {				// 疎データ宣言
			if (CmdPack1.Def()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="ndef") {			// 疎データ宣言(初期値問わず)
			if (CmdPack1.Ndef()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="lss") {			// Local str tracking
			if (CmdPack1.Lss()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="lsv") {			// Local str tracking
			if (CmdPack1.Lsv()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="lsvn") {			// str tracking
			if (CmdPack1.Lsvn()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="lslabel") {      // Label list
			if (CmdPack1.Lslabel()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="integer" || Tools.comVector.extractstring=="int") {	// 64bit integer declaration
			if (CmdPack1.VarDeclare(3)==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="double") {	// Real number declaration
			if (CmdPack1.VarDeclare(4)==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="string" || Tools.comVector.extractstring=="char") {	// Character string declaration
			if (CmdPack1.VarDeclare(2)==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="msg" || Tools.comVector.extractstring=="message") {	// Message command
			if (CmdPack1.Msg()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="input") {			// Character interface
			if (IOstandard.Input()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="output") {		    // Character interface
			if (IOstandard.Output()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="insheet") {				// insheet command
			if (IOsheet.Insheet()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="outsheet") {				// outsheet command
			if (IOsheet.Outsheet()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="margindrop") {			// margindrop command
			if (FctBase.MarginDrop()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="marginback") {			// marginback command
			if (FctBase.MarginBack()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="makesectortable") {		// section definition command
			if (FctBase.MakeSectorTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="sectortable") {			// section utilize command
			if (FctBase.SectorTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="assumedsectortable") {	// Section Application Command
			if (FctBase.AssumedSectorTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="get") {					// get command
			if (FctBase.GetBinaryFile()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="put") {					// put command
			if (FctBase.PutBinaryFile()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="move") {					// move command
			if (FctBase.Move()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="makemargintable") {		// makemargintable command
			if (FctMargin.MakeMarginTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="aggrm") {					// aggrm command
			if (Aggregation.Aggrm()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="aggrv") {					// aggrv command
			if (Aggregation.Aggrv()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pfmargintable") {			// pfmargintable command
			if (PfCode1.PfMarginTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pfst") {					// pfsectortable command
			if (PfCode1.PfSectorTable()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pf") {						// pf command
			if (PfCode2.Pf()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pfa") {					// pfa command
			if (PfCode2.Pfa()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pfr") {					// pfr command
			if (PfCode3.Pfr()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="pfreport") {				// pfreport command
			if (PfReport.Report()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="skyline") {				// skyline command
			if (Skyline.DrawPicture()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="fconvert" || Tools.comVector.extractstring=="fconv") {		// fconvert command
			if (Fconvert.Fconv()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="cleardata") {
			// cleardata empties the data areas back to their predefined entries and keeps only the
			// non-variable index entries, moving them down in order.
			Tools.comVector.parameter[43]=2;
			Tools.comVector.parameter[44]=2;
			Tools.comVector.parameter[45]=2;
			int s=0;
			int e;
			for (e=0; e<Tools.comVector.parameter[37];e++) {
				string prefix=ndxindexname[e].Length<2 ? "" : ndxindexname[e].Substring(0,2);
				if (prefix!="V:" && prefix!="D:" && prefix!="S:" && prefix!="A:") {
					ndxindexname[s]=ndxindexname[e];
					ndxarraysz[s, 0]=ndxarraysz[e, 0];
					ndxarraysz[s, 1]=ndxarraysz[e, 1];
					ndxelement[s]=ndxelement[e]; s++;
				}
			}
			Tools.comVector.parameter[37]=s;
		}
// tstreamtest, tdmodule
		else if (Tools.comVector.extractstring=="tstreamtest") {
			if (CmdDebug.Tstreamtest()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tdmodule") {
			if (CmdDebug.Tdmodule()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tdlevel") {
			if (CmdDebug.Tdlevel()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tcharoder") {
			if (CmdDebug.Tcharoder()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tsubsunit") {
			if (CmdDebug.Tsubsunit()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tconvertchar") {
			if (CmdDebug.Tconvertchar()==-99999) {
				return -99999;
			}
		}
		else if (Tools.comVector.extractstring=="tsubscript") {
			if (CmdDebug.Tsubscript()==-99999) {
				return -99999;
			}
		}
		else {													// Others (expressions)
			if (Tools.comVector.extractdelimiter==Tools.SPACE) {					// Check if there is a white space directly below
				Tools.comVector.extractdelimiter=Tools.SkipSpace();							// Delimit the first character that is not blank
				// The cursor is moved past the skipped space so that the expression starts at the
				// first non-blank character.
				nctPos[Tools.comVector.parameter[38]]++;
			}
			// "q", "quit", "e" and "end" exit only when written as a bare statement ending in ';';
			// otherwise they are treated as an expression.
			if (Tools.comVector.extractstring=="q" || Tools.comVector.extractstring=="quit" || Tools.comVector.extractstring=="e" || Tools.comVector.extractstring=="end") {	// Exit
				if (Tools.comVector.extractdelimiter==Tools.SEMI_COLON) {
					return 1;										// Exit MAIN procedure
				}
			}
			if (Formula.Main(2)==-99999) {								// Coordinating function main
				return -99999;
			}
		}
		return 0;
	}
}

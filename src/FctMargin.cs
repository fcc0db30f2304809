/*
 * Builds a margin table. It parses the margin table options and sections from the command text,
 * turns each line of a delimited data file into weighted records, and writes the sorted, combined
 * and normalized result to a binary .adr file in the project folder. MakeMarginTable runs the
 * stages in a fixed order. MarginFace reads the options. MarginPart reads the row, column, weight
 * and extra sections into sorted static tables. MarginConvert writes records to a temp file, and
 * MarginSortMerge sorts and merges them. The stages pass data through static fields, six temp
 * files and Tools.comVector, and each method returns 0 on success and -99999 on failure.
 */
using System;

public class FctMargin
{
 /// <summary>
 /// Data file reader, created after MarginPart succeeds and used only by MarginConvert, between
 /// OpenRead and CloseRead.
 /// </summary>
 public static AFS afs;
 /// <summary>
 /// Position in Root.ndxindexname of the entry named "V:_rc_" plus the sector table name, found by
 /// MarginFace. Row codes are checked against it with Tools.IndexSearch: margin option codes, row
 /// section new codes, weight row ends and extra record rows.
 /// </summary>
 public static int ndxnorc;
 /// <summary>
 /// Same as ndxnorc for the "V:_cc_" entry. Column section new codes, weight column ends and extra
 /// record columns are checked against it.
 /// </summary>
 public static int ndxnocc;
 /// <summary>
 /// Count of records written to temp file 0, first by ExtraSector and then by MarginConvert.
 /// MarginSortMerge reads exactly this many back, because it stops by count rather than at end of
 /// stream.
 /// </summary>
 public static int dataoutcount;
 /// <summary>
 /// Number of used entries in field: the three core field numbers first, then every margin field
 /// number in option order.
 /// </summary>
 public static int noffield;
 /// <summary>
 /// Number of margin options parsed. Each record carries nofmgtype+1 doubles: the base value first,
 /// then one value per margin.
 /// </summary>
 public static int nofmgtype;
 /// <summary>
 /// Counts of filled row, column and weight table entries. MarginFace resets them, so each run
 /// starts from empty tables.
 /// </summary>
 public static int nofrowitem;
 public static int nofcolitem;
 public static int nofwtitem;
 /// <summary>
 /// Set to 1.0 and 0.0 only after MarginFace succeeds and before MarginPart runs. The row and
 /// column sections use them as the default weight and the lower bound for weights.
 /// </summary>
 public static double one;
 public static double zero;
 /// <summary>
 /// For each margin option, how many consecutive numeric fields MarginConvert adds up to form that
 /// margin's value.
 /// </summary>
 public static int[] countvec;
 /// <summary>
 /// Data field numbers, all positive and distinct, with the core fields in slots 0 to 2.
 /// </summary>
 public static int[] field;
 /// <summary>
 /// Hits per row entry during conversion. An entry still at zero after the data file ends is listed
 /// and makes MarginConvert fail; coltablecnt does the same for columns.
 /// </summary>
 public static int[] rowtablecnt;
 public static int[] coltablecnt;
 /// <summary>
 /// Multiplier per column and row entry, 1.0 by default and never negative. A record's values are
 /// scaled by the product of its row weight and its column weight.
 /// </summary>
 public static double[] coltablewt;
 public static double[] rowtablewt;
 public static string margintablename;
 public static string sectortablename;
 /// <summary>
 /// Taken from Root.ndxstring for the sector table and copied into the .adr header.
 /// </summary>
 public static string sectortablecurrenttime;
 /// <summary>
 /// Character that separates fields in the data file: a comma unless a fieldsep option sets it.
 /// </summary>
 public static string fieldsep;
 public static string datafilename;
 /// <summary>
 /// Code of each margin option. It is checked against the row index and written, with its position,
 /// into the .adr header.
 /// </summary>
 public static string[] mgsectorcode;
 /// <summary>
 /// Parallel arrays: rowtablebase holds codes as they appear in the data, and rowtablenew holds the
 /// code each one maps to. The text null marks a match that writes no record. The coltable arrays
 /// work the same way for columns.
 /// </summary>
 public static string[] rowtablenew;
 public static string[] rowtablebase;
 public static string[] coltablenew;
 public static string[] coltablebase;
 /// <summary>
 /// Weight entries, sorted by wtrowtablefrom. Each has an inclusive range of new row codes, an
 /// inclusive range of new column codes, and in wttableweight one multiplier per margin.
 /// </summary>
 public static string[] wtrowtablefrom;
 public static string[] wtrowtableto;
 public static string[] wtcoltablefrom;
 public static string[] wtcoltableto;
 public static double[,] wttableweight;
 /// <summary>
 /// Names of six temp files in the project folder. Files 0 to 2 and files 3 to 5 take turns as
 /// input and output during the merge passes.
 /// </summary>
 public static string[] binfilename;
 /// <summary>
 /// Shared streams. The temp file each one wraps changes between stages and merge passes, so the
 /// code reopens them before each use.
 /// </summary>
 public static System.IO.BinaryReader bR1, bR2, bR3;
 public static System.IO.BinaryWriter bW1, bW2, bW3;

 /// <summary>
 /// Runs the full build. Returns 0 on success and -99999 on any failure. The six temp files in the
 /// project folder are deleted on both paths. factorfailed stays 1 unless every stage succeeds.
 /// </summary>
 public static int MakeMarginTable()
 {
  int    factorfailed, N_return_code, i;

  // Sized from parameter[81], the same limit MarginFace enforces on the number of margin options.
  // field has three more slots for the core fields.
  field = new int[Tools.comVector.parameter[81]+3];
  countvec = new int[Tools.comVector.parameter[81]];
  mgsectorcode = new string[Tools.comVector.parameter[81]];
  binfilename = new string[6];

  // MarginFace must come first: it resets the counters and fills in the options that every later
  // stage reads.
  N_return_code = MarginFace();
  if ( N_return_code == -99999 ) return (-99999);

  one = 1.0;
  zero = 0.0;
  dataoutcount = 0;

  binfilename[0] = "_temp__0.tmp";
  binfilename[1] = "_temp__1.tmp";
  binfilename[2] = "_temp__2.tmp";
  binfilename[3] = "_temp__3.tmp";
  binfilename[4] = "_temp__4.tmp";
  binfilename[5] = "_temp__5.tmp";

  // Creates all six temp files empty, so the FileMode.Open calls that follow, and those in
  // MarginSortMerge, find them. Files left by an earlier run are truncated.
  i = 0;
  do
  {
   bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[i],System.IO.FileMode.Create));
   bW1.Close();
   i = i + 1;
  }
  while ( i < 6 );

  // Opens each temp file once and closes it again, so a file that cannot be opened fails here,
  // before the sections are parsed.
  bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Open));
  bR2 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[1],System.IO.FileMode.Open));
  bR3 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[2],System.IO.FileMode.Open));
  bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[3],System.IO.FileMode.Open));
  bW2 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[4],System.IO.FileMode.Open));
  bW3 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[5],System.IO.FileMode.Open));
  bR1.Close();
  bR2.Close();
  bR3.Close();
  bW1.Close();
  bW2.Close();
  bW3.Close();

  factorfailed = 1;

  // Temp file 0 is recreated and held open in bW1 before MarginPart, because ExtraSector writes
  // its records through bW1 while the sections are parsed. MarginConvert then appends to the same
  // stream.
  bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Create));

  if ( MarginPart() != -99999 )
  {
   afs = new AFS();
   // FindFileName is called again here. The path handed to OpenRead is the one it leaves in
   // comVector.extractstring2.
   if ( Tools.FindFileName(2,datafilename) != -99999 )
   {
    if ( afs.OpenRead(Tools.comVector.extractstring2) == -99999 ) return (-99999);
    N_return_code = MarginConvert();
    afs.CloseRead();
    if ( N_return_code != -99999 )
    {
     // bW1 must be closed, which flushes temp file 0, before MarginSortMerge reopens that file for
     // reading.
     bW1.Close();
     // Prints the record count handed to MarginSortMerge when parameter[5] is 420 or higher.
     if ( Tools.comVector.parameter[5] >= 420 )
     {
      Tools.PutNL(String.Format("dataoutcount<{0}>",dataoutcount));
     }
     if ( MarginSortMerge() != -99999 ) factorfailed = 0;
    }
   }
  }

  // Every stream was assigned during the open check above, so none is null here, and closing one
  // that is already closed is allowed. These lines run on both success and failure.
  bR1.Close();
  bR2.Close();
  bR3.Close();
  bW1.Close();
  bW2.Close();
  bW3.Close();

  i = 0;
  do
  {
   Tools.Delete(Tools.comVector.projfolderpath+binfilename[i]);
   i = i + 1;
  }
  while ( i < 6 );

  if ( factorfailed == 1 ) return (-99999);

  return (0);
 }

 /// <summary>
 /// Parses the option list of a margin table command until a bare ';'. sectortable, margintable,
 /// datafile, fieldsep and corefield may each appear at most once; margin options may appear any
 /// number of times. Options may come in any order, except that margin needs sectortable and
 /// corefield before it. The required options are checked at the end. Each error prints a message,
 /// usually also sets parameter[3] to 1, and returns -99999.
 /// </summary>
 public static int MarginFace()
 {
  int i;
  int factorsectortable;
  int factormargintable;
  int factordatafile;
  int factorfieldsep;
  int factorfield;
  int N_return_code;
  int tempi;
  int fieldno;

  factorsectortable = 0;
  factormargintable = 0;
  factordatafile = 0;
  factorfieldsep = 0;
  factorfield = 0;
  noffield = 0;
  nofmgtype = 0;
  nofrowitem = 0;
  nofcolitem = 0;
  nofwtitem = 0;
  fieldsep = Tools.comVector.char_comma;

  // The delimiter after the command word must be a blank; any other delimiter is rejected before
  // options are read.
  if ( Tools.comVector.extractdelimiter != ' ' )
  {
   Tools.PutNL(Msg.MsgString(165001));
   Msg.ErrComDisp(2);
   Tools.PutNL(Msg.MsgString(421001));
   Tools.comVector.parameter[3] = 1;
   return (-99999);
  }

  // The first option must be a name token (return code 2). Otherwise the loop is skipped and the
  // message after it is shown.
  N_return_code = Tools.ExtractForce(0);
  if ( N_return_code == -99999 ) return (-99999);

  while ( N_return_code == 2 )
  {
   // Option names are compared after ConvertChar. Values such as table names and codes keep the
   // text as read.
   Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);

   if ( Tools.comVector.extractstring == "sectortable" )
   {
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421003));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factorsectortable > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421004));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    factorsectortable = 1;

    N_return_code = Tools.ExtractForce(0);
    if ( N_return_code == -99999 ) return (-99999);
    if ( N_return_code != 2 ) 
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(1);
     Tools.PutNL(Msg.MsgString(421005));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    sectortablename = Tools.comVector.extractstring;
    
    // Scans the first parameter[37] index names for "S:" plus the table name. Running past the end
    // goes to the not-found message.
    tempi = 0;
    while (true)
    {
     if ( tempi >= Tools.comVector.parameter[37] ) goto e800;
     if ( Root.ndxindexname[tempi] == "S:"+sectortablename ) break;
     tempi = tempi + 1;
    }

    // The closing parenthesis is checked only after the lookup, so an unknown name is reported
    // first.
    if ( Tools.comVector.extractdelimiter != ')' )
    {
     Msg.ErrMb(421007);
     return (-99999);
    }
    sectortablecurrenttime = Root.ndxstring[tempi];

    // The row code and column code index entries for the same table must exist as well. Their
    // positions are kept for IndexSearch checks in later options and sections.
    ndxnorc = 0;
    while (true)
    {
     if ( ndxnorc >= Tools.comVector.parameter[37] ) goto e801;
     if ( Root.ndxindexname[ndxnorc] == "V:_rc_"+sectortablename ) break;
     ndxnorc = ndxnorc + 1;
    }

    ndxnocc = 0;
    while (true)
    {
     if ( ndxnocc >= Tools.comVector.parameter[37] ) goto e802;
     if ( Root.ndxindexname[ndxnocc] == "V:_cc_"+sectortablename ) break;
     ndxnocc = ndxnocc + 1;
    }

    if ( Tools.comVector.parameter[5] == 421 )
    {
     Tools.PutNL(String.Format("sectortable<{0}> current-time<{1}>",sectortablename,sectortablecurrenttime));
    }
   }
   else if ( Tools.comVector.extractstring == "margintable" )
   {
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421010));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factormargintable > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421011));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    factormargintable = 1;

    N_return_code = Tools.ExtractForce(0);
    if ( N_return_code == -99999 ) return (-99999);
    if ( N_return_code != 2 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(1);
     Tools.PutNL(Msg.MsgString(421012));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    margintablename = Tools.comVector.extractstring;
    if ( Tools.comVector.extractdelimiter != ')' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(1);
     Tools.PutNL(Msg.MsgString(421013));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( Tools.comVector.parameter[5] == 421 )
    {
     Tools.PutNL(String.Format("margintable<{0}>",margintablename));
    }
   }
   else if ( Tools.comVector.extractstring == "datafile" )
   {
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421014));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factordatafile > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421015));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    factordatafile = 1;

    // The file name is read with ExtractForce mode 5 and must be closed by ')' in that same token.
    // FindFileName is checked at once, so a missing file stops parsing here.
    N_return_code = Tools.ExtractForce(5);
    if ( N_return_code == -99999 ) return (-99999);
    if ( N_return_code != 2 || Tools.comVector.extractdelimiter != ')' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421016));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    datafilename = Tools.comVector.extractstring;
    if ( Tools.FindFileName(2,datafilename) == -99999 ) return (-99999);
    if ( Tools.comVector.parameter[5] == 421 )
    {
     Tools.PutNL(String.Format("datafile<{0}>",datafilename));
    }
   }
   else if ( Tools.comVector.extractstring == "fieldsep" )
   {
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421017));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factorfieldsep > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421018));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    factorfieldsep = 1;

    // Expects return code 1 and takes the separator from extractchar. If that token already ended
    // at ')', the separator becomes a space instead; otherwise one more code-1 token closed by ')'
    // must follow.
    N_return_code = Tools.ExtractForce(0);
    if ( N_return_code == -99999 ) return (-99999);
    if ( N_return_code != 1 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421019));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    fieldsep = Tools.comVector.extractchar;
    if ( Tools.comVector.extractdelimiter == ')' )
    {
     fieldsep = Tools.comVector.char_space;
    }
    else
    {
     N_return_code = Tools.ExtractForce(0);
     if ( N_return_code == -99999 ) return (-99999);
     if ( N_return_code != 1 || Tools.comVector.extractdelimiter != ')' )
     {
      Tools.PutNL(Msg.MsgString(165001));
      Msg.ErrComDisp(2);
      Tools.PutNL(Msg.MsgString(421020));
      Tools.comVector.parameter[3] = 1;
      return (-99999);
     }
    }
    if ( Tools.comVector.parameter[5] == 421 )
    {
     Tools.PutNL(String.Format("fieldsep<{0}>",fieldsep));
    }
   }
   else if ( Tools.comVector.extractstring == "corefield" )
   {
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421021));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factorfield > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421022));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    factorfield = 1;

    // Reads the core field numbers: positive and separated by blank or comma, with a repeat
    // jumping to the duplicate error. The loop runs at most three times, and fewer than three
    // numbers fail the count check. Because margin options need corefield first, these numbers
    // always sit in field[0] to field[2].
    tempi = 0;
    do
    {
     N_return_code = Tools.ExtractForce(0);
     if ( N_return_code == -99999 ) return (-99999);
     if ( N_return_code != 3 )
     {
      Msg.ErrMc(421023);
      return (-99999);
     }
     fieldno = Tools.comVector.extractint32;
     if ( fieldno <= 0 )
     {
      Msg.ErrMc(421024);
      return (-99999);
     }

     i = 0;
     if ( 0 < tempi )
     do
     {
      if ( fieldno == field[i] ) goto e803;
      i = i + 1;
     }
     while ( i < tempi );

     field[noffield] = fieldno;
     noffield = noffield + 1;

     if ( Tools.comVector.extractdelimiter == ')' ) break;
     if ( Tools.comVector.extractdelimiter != ' ' && Tools.comVector.extractdelimiter != ',' ) goto e804;

     tempi = tempi + 1;
    }
    while ( tempi < 3 );

    if ( noffield != 3 )
    {
     Msg.ErrMc(421027);
     return (-99999);
    }

    if ( Tools.comVector.parameter[5] == 421 )
    {
     Tools.PutNL(String.Format("corefield<{0},{1},{2}>",field[0],field[1],field[2]));
    }
   }
   else if ( Tools.comVector.extractstring == "margin" )
   {
    if ( factorsectortable == 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(1);
     Tools.PutNL(Msg.MsgString(421028));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( factorfield == 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(1);
     Tools.PutNL(Msg.MsgString(421029));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( Tools.comVector.extractdelimiter != '(' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421030));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    // Mode 6 reads the margin code, which must be found in the row code index through ndxnorc.
    if ( Tools.ExtractForce(6) == -99999 )
    {
     return (-99999);
    }
    if ( Tools.IndexSearch(ndxnorc,Tools.comVector.extractstring) < 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421031));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    // At most parameter[81] margin options are accepted, which is the size of countvec and
    // mgsectorcode.
    if ( nofmgtype >= Tools.comVector.parameter[81] )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421032));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    mgsectorcode[nofmgtype] = Tools.comVector.extractstring;
    if ( Tools.comVector.extractdelimiter != ' ' )
    {
     if ( Tools.comVector.extractdelimiter != ',' )
     {
      Tools.PutNL(Msg.MsgString(165001));
      Msg.ErrComDisp(2);
      Tools.PutNL(Msg.MsgString(421033));
      Tools.comVector.parameter[3] = 1;
      return (-99999);
     }
    }

    // Reads one or more positive field numbers up to ')'. Each must be new among all stored
    // fields, and countvec records how many there were. For example, corefield(1,2,3) followed by
    // margin(A 4,5) leaves field as 1,2,3,4,5 and countvec[0] as 2.
    tempi = 0;
    do
    {
     N_return_code = Tools.ExtractForce(0);
     if ( N_return_code == -99999 ) return (-99999);
     if ( N_return_code != 3 )
     {
      Tools.PutNL(Msg.MsgString(165001));
      Msg.ErrComDisp(2);
      Tools.PutNL(Msg.MsgString(421034));
      Tools.comVector.parameter[3] = 1;
      return (-99999);
     }
     fieldno = Tools.comVector.extractint32;
     if ( fieldno <= 0 )
     {
      Tools.PutNL(Msg.MsgString(165001));
      Msg.ErrComDisp(2);
      Tools.PutNL(Msg.MsgString(421035));
      Tools.comVector.parameter[3] = 1;
      return (-99999);
     }

     i = 0;
     if ( 0 < noffield )
     do
     {
      if ( fieldno == field[i] ) goto e805;
      i = i + 1;
     }
     while ( i < noffield );

     field[noffield] = fieldno;
     noffield = noffield + 1;
     tempi = tempi + 1;
     if ( Tools.comVector.extractdelimiter == ')' )
     {
      break;
     }
     if ( Tools.comVector.extractdelimiter != ' ' && Tools.comVector.extractdelimiter != ',' ) goto e806;
    }
    while (true);

    if ( tempi == 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(421038));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
 
    countvec[nofmgtype] = tempi;
    nofmgtype = nofmgtype + 1;
   }
   else
   {
    Tools.PutNL(Msg.MsgString(165001));
    Msg.ErrComDisp(2);
    Tools.PutNL(Msg.MsgString(421039));
    Tools.comVector.parameter[3] = 1;
    return (-99999);
   }

   // The token after an option decides what follows. A name starts the next option, a bare ',' is
   // skipped before the next name is read, a bare ';' ends the list, and anything else is an
   // error. A non-name token after the skipped ',' leaves the loop.
   N_return_code = Tools.ExtractForce(0);
   if ( N_return_code == -99999 ) return (-99999);

   if ( N_return_code != 2 )
   {
    if ( N_return_code != 1 ) goto e807;
    if ( Tools.comVector.extractdelimiter == ';' ) goto e0;
    if ( Tools.comVector.extractdelimiter != ',' ) goto e807;
    N_return_code = Tools.ExtractForce(0);
    if ( N_return_code == -99999 ) return (-99999);
   }
  }

  // Reached when a name was expected but a different token came.
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(2);
  Tools.PutNL(Msg.MsgString(421002));
  Tools.comVector.parameter[3] = 1;
  return (-99999);

e0:

 if ( Tools.comVector.parameter[5] == 421 )
 {
  Tools.Put("field<");
  i = 0;
  if ( 0 < noffield )
  do 
  {
   if ( i < noffield-1 ) Tools.Put(String.Format("{0},",field[i]));
   if ( i == noffield-1 ) Tools.Put(String.Format("{0}>",field[i]));
   i = i + 1;
  }
  while ( i < noffield );
  Tools.PutNL(" ");

  Tools.Put("countvec<");
  i = 0;
  if ( 0 < nofmgtype )
  do
  {
   if ( i < nofmgtype-1 ) Tools.Put(String.Format("{0},",countvec[i]));
   if ( i == nofmgtype-1 ) Tools.Put(String.Format("{0}>",countvec[i]));
   i = i + 1;
  }
  while ( i < nofmgtype );
  Tools.PutNL(" ");

  i = 0;
  if ( 0 < nofmgtype )
  do
  {
   Tools.PutNL(String.Format("mgsectorcode<{0}>",mgsectorcode[i]));
   i = i + 1;
  }
  while ( i < nofmgtype );
 }

 // sectortable, margintable, datafile, corefield and at least one margin are required; fieldsep is
 // optional.
 if ( factorsectortable == 0 )
 {
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(0);
  Tools.PutNL(Msg.MsgString(421041));
  Tools.comVector.parameter[3] = 1;
  return (-99999);
 }
 if ( factormargintable == 0 )
 {
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(0);
  Tools.PutNL(Msg.MsgString(421042));
  Tools.comVector.parameter[3] = 1;
  return (-99999);
 }
 if ( factordatafile == 0 )
 {
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(0);
  Tools.PutNL(Msg.MsgString(421043));
  Tools.comVector.parameter[3] = 1;
  return (-99999);
 }
 if ( factorfield == 0 )
 {
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(0);
  Tools.PutNL(Msg.MsgString(421044));
  Tools.comVector.parameter[3] = 1;
  return (-99999);
 }
 if ( nofmgtype <= 0 )
 {
  Tools.PutNL(Msg.MsgString(165001));
  Msg.ErrComDisp(0);
  Tools.PutNL(Msg.MsgString(421045));
  Tools.comVector.parameter[3] = 1;
  return (-99999);
 }

 return (0);

e800:
 Msg.ErrMc(421006);
 return (-99999);
e801:
 Msg.ErrMb(421008);
 return (-99999);
e802:
 Msg.ErrMb(421009);
 return (-99999);
e803:
 Msg.ErrMc(421025);
 return (-99999);
e804:
 Msg.ErrMc(421026);
 return (-99999);
e805:
 Msg.ErrMc(421036);
 return (-99999);
e806:
 Msg.ErrMc(421037);
 return (-99999);
e807:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(421040));
 Tools.comVector.parameter[3] = 1;
 return (-99999);

 }

 /// <summary>
 /// Parses the sections after the options, one keyword per pass, until endmargintable followed by
 /// ';'. The keywords are beginrowsector, begincolumnsector, beginweight and beginextra, each
 /// allowed at most once and in any order. The row and column sections are required. Each section
 /// method reads up to its own end keyword, and the loop then reads the next keyword.
 /// </summary>
 public static int MarginPart()
 {
  int N_return_code;
  int Tag_beginrowsector;
  int Tag_begincolumnsector;
  int Tag_beginweight;
  int Tag_beginextra;

  Tag_beginrowsector = 0;
  Tag_begincolumnsector = 0;
  Tag_beginweight = 0;
  Tag_beginextra = 0;

  N_return_code = Tools.ExtractForce(0);
  if ( N_return_code == -99999 ) return (-99999);

  do
  {
   if ( N_return_code != 2 )
   {
    Tools.PutNL(Msg.MsgString(165001));
    Msg.ErrComDisp(2);
    Tools.PutNL(Msg.MsgString(422001));
    Tools.comVector.parameter[3] = 1;
    return (-99999);
   }

   Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);

   // The end keyword is accepted only with ';' and only after both the row and column sections
   // were read.
   if ( Tools.comVector.extractstring == "endmargintable" )
   {
    if ( Tools.comVector.extractdelimiter != ';' )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(422002));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( Tag_beginrowsector == 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(0);
     Tools.PutNL(Msg.MsgString(422008));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    if ( Tag_begincolumnsector == 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(0);
     Tools.PutNL(Msg.MsgString(422009));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    return (0);
   }

   if ( Tools.comVector.extractstring == "beginrowsector" )
   {
    if ( Tag_beginrowsector > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(422003));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    Tag_beginrowsector = 1;
    if ( RowSector() == -99999 ) return (-99999);
   }
   else if ( Tools.comVector.extractstring == "begincolumnsector" )
   {
    if ( Tag_begincolumnsector > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(422004));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    Tag_begincolumnsector = 1;
    if ( ColumnSector() == -99999 ) return (-99999);
   }
   else if ( Tools.comVector.extractstring == "beginweight" )
   {
    if ( Tag_beginweight > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(422005));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    Tag_beginweight = 1;
    if ( WeightSector() == -99999 ) return (-99999);
   }
   else if ( Tools.comVector.extractstring == "beginextra" )
   {
    if ( Tag_beginextra > 0 )
    {
     Tools.PutNL(Msg.MsgString(165001));
     Msg.ErrComDisp(2);
     Tools.PutNL(Msg.MsgString(422006));
     Tools.comVector.parameter[3] = 1;
     return (-99999);
    }
    Tag_beginextra = 1;
    if ( ExtraSector() == -99999 ) return (-99999);
   }
   else
   {
    Tools.PutNL(Msg.MsgString(165001));
    Msg.ErrComDisp(2);
    Tools.PutNL(Msg.MsgString(422007));
    Tools.comVector.parameter[3] = 1;
    return (-99999);
   }

   N_return_code = Tools.ExtractForce(0);
   if ( N_return_code == -99999 ) return (-99999);
  }
  while (true);

 }

 /// <summary>
 /// Converts each data line into output records. afsstringdata[0] serves as the line's row code and
 /// afsstringdata[1] as its column code. Every row entry with that base code is paired with every
 /// column entry with that base code, and each pair whose new codes are not null yields one
 /// weighted record. Unmatched lines are listed, and reading stops once there are more than
 /// parameter[83] of them. Row and column entries never hit are listed afterwards. Any listed item
 /// makes the method return -99999.
 /// </summary>
 public static int MarginConvert()
 {
  int    i, count, outfactor, j, m;
  int    iicommon, bpositionrowsearch, epositionrowsearch, mpositionrowsearch;
  int    bpositioncolumnsearch, epositioncolumnsearch, mpositioncolumnsearch, tempi, tempj;
  int    bpositionwtsearch, epositionwtsearch, mpositionwtsearch;
  long   currentkey, nextkey;
  long[] fieldkey = new long[noffield];
  object[] objdebug;
  string workstringrow, workstringcolumn, newstringrow, newstringcolumn;
  double rowtablewtcurrent, coltablewtcurrent;
  double[] outdata = new double[noffield+1];


  count = 0;
  // Builds one key per field: the field number times Hmillion plus a tag. The first two core
  // fields get 20000000 and 20000001; the third core field and each margin field get 40000000 plus
  // 0, 1, 2 and so on, in turn. tempi ends as noffield-2, the number of numeric values the lines
  // below read from afsdoubledata.
  fieldkey[0] = field[0] * Tools.comVector.Hmillion + 20000000;
  fieldkey[1] = field[1] * Tools.comVector.Hmillion + 20000001;
  j = 2;
  tempi = 0;
  if ( 2 < noffield )
  do
  {
   fieldkey[j] = field[j] * Tools.comVector.Hmillion + tempi + 40000000;
   tempi = tempi + 1;
   j = j + 1;
  }
  while (j < noffield);

  // Bubble sort of fieldkey into ascending order, repeated until a pass makes no swap. noffield is
  // at least four here, because MarginFace requires three core fields and one margin field.
  do
  {
   outfactor = 0;
   i = 0;
   if ( 0 >= noffield-1 ) break;
   do
   {
    currentkey = fieldkey[i];
    nextkey = fieldkey[i+1];
    if ( currentkey > nextkey )
    {
     fieldkey[i] = nextkey;
     fieldkey[i+1] = currentkey;
     outfactor = 1;
    }
    i = i + 1;
   }
   while (i < noffield-1);
  }
  while (outfactor == 1);

  // SetForm receives the separator, the number of numeric fields and the sorted keys. A negative
  // result ends the method with failure.
  if ( afs.SetForm(2,0,tempi,fieldsep,fieldkey) < 0 ) return (-99999);

  // A ReadData result of 0 means a line was read. Any other non-negative value jumps to the final
  // check, and a negative value leaves the loop and fails.
  i = afs.ReadData();
  if ( i >= 0 )
  do
  {
   if ( i != 0 )
   {
    i = 0;
    goto e0;
   }

   iicommon = afs.afsline;
   // Prints progress every 10000 lines, with the file name shown before the first report.
   if ( (iicommon%10000) == 0 )
   {
    if ( iicommon == 10000 )
    {
     Tools.PutNL(" <file : "+datafilename+">");
    }
    Tools.PutNL(String.Format("  Input data line : {0,-6}",afs.afsline));
   }

   // Bisection over the sorted rowtablebase narrows the window to at most six entries, or stops
   // early on an exact hit. Both ends move only to the midpoint, so every entry equal to the code
   // stays inside the window for the scan below. This depends on RowSector having sorted with the
   // same string.Compare.
   bpositionrowsearch = 0;
   epositionrowsearch = nofrowitem-1;
   workstringrow = afs.afsstringdata[0];
   if ( epositionrowsearch > 5 )
   {
    do
    {
     mpositionrowsearch = (epositionrowsearch+bpositionrowsearch)/2;
     i = string.Compare(workstringrow,rowtablebase[mpositionrowsearch]);
     if ( i < 0 ) epositionrowsearch = mpositionrowsearch;
     else if ( i > 0 ) bpositionrowsearch = mpositionrowsearch;
     else if ( i == 0 ) break;
    }
    while (epositionrowsearch-bpositionrowsearch > 5);
   }

   // Same bisection for the column code, over coltablebase.
   bpositioncolumnsearch = 0;
   epositioncolumnsearch = nofcolitem-1;
   workstringcolumn = afs.afsstringdata[1];
   if ( epositioncolumnsearch > 5 )
   {
    do
    {
     mpositioncolumnsearch = (epositioncolumnsearch+bpositioncolumnsearch)/2;
     i = string.Compare(workstringcolumn,coltablebase[mpositioncolumnsearch]);
     if ( i < 0 ) epositioncolumnsearch = mpositioncolumnsearch;
     else if ( i > 0 ) bpositioncolumnsearch = mpositioncolumnsearch;
     else if ( i == 0 ) break;
    }
    while (epositioncolumnsearch-bpositioncolumnsearch > 5);
   }

   // Scans the row window in order and stops at the first base code greater than the line's code.
   // Each equal entry counts a hit, so one data line may feed several new codes. A null new code
   // counts as a match but writes nothing, and a null new column code below does the same.
   outfactor = 0;
   iicommon = bpositionrowsearch;
   if ( iicommon <= epositionrowsearch )
   do
   {
    i = string.Compare(workstringrow,rowtablebase[iicommon]);
    if ( i < 0 ) break;
    else if ( i <= 0 && i == 0 )
    {
     m = rowtablecnt[iicommon]+1;
     rowtablecnt[iicommon] = m;
     newstringrow = rowtablenew[iicommon];
     if ( newstringrow == "null" )
     {
      outfactor = 1;
     }
     else
     {
      // For a row entry with a non-null new code, every equal column entry in the column window is
      // processed the same way. Column hits are therefore counted only under such a row entry.
      j = bpositioncolumnsearch;
      if ( j <= epositioncolumnsearch )
      do
      {
       i = string.Compare(workstringcolumn,coltablebase[j]);
       if ( i < 0 ) break;
       else if ( i <= 0 && i == 0 )
       {
        tempi = coltablecnt[j]+1;
        coltablecnt[j] = tempi;
        newstringcolumn = coltablenew[j];
        if ( newstringcolumn == "null" )
        {
         outfactor = 1;
        }
        else
        {
         // outdata[0] is the first numeric value times the row weight times the column weight.
         // Each outdata[i+1] adds margin i's countvec[i] consecutive values and is scaled by the
         // same product. For example, countvec {2,1}, values 10, 1, 2, 4 and weights 0.5 and 4
         // give outdata 20, 6, 8.
         rowtablewtcurrent = rowtablewt[iicommon];
         coltablewtcurrent = coltablewt[j];
         outdata[0] = afs.afsdoubledata[0]*(rowtablewtcurrent*coltablewtcurrent);
         tempj = 1;
         i = 0;
         if ( 0 < nofmgtype )
         do
         {
          double tempdbcurrent;
          tempdbcurrent = zero;
          m = countvec[i];
          if ( m > 0 )
          {
           do
           {
            m = m - 1;
            tempdbcurrent = afs.afsdoubledata[tempj] + tempdbcurrent;
            tempj = tempj + 1;
           }
           while ( m > 0 );
          }
          outdata[i+1] = tempdbcurrent*(rowtablewtcurrent*coltablewtcurrent);
          i = i + 1;
         }
         while ( i < nofmgtype );

         // When weight entries exist, the window is narrowed on wtrowtablefrom alone. Then each
         // entry in it whose row range and column range both contain the new codes, ends included,
         // scales the margin values outdata[1] onward, but not outdata[0], by its weights. Several
         // matching entries multiply one after another.
         if ( nofwtitem > 0 )
         {
          bpositionwtsearch = 0;
          epositionwtsearch = nofwtitem-1;
          if ( epositionwtsearch > 5 )
          {
           do
           {
            mpositionwtsearch = (epositionwtsearch+bpositionwtsearch)/2;
            i = string.Compare(newstringrow,wtrowtablefrom[mpositionwtsearch]);
            if ( i < 0 ) epositionwtsearch = mpositionwtsearch;
            else if ( i > 0 ) bpositionwtsearch = mpositionwtsearch;
            else if ( i == 0 ) break;
           }
           while (epositionwtsearch-bpositionwtsearch > 5);
          }
          m = bpositionwtsearch;
          if ( m <= epositionwtsearch )
          do
          {
           if ( string.Compare(newstringrow,wtrowtablefrom[m]) >= 0 &&
                string.Compare(newstringrow,wtrowtableto[m]) <= 0 &&
                string.Compare(newstringcolumn,wtcoltablefrom[m]) >= 0 &&
                string.Compare(newstringcolumn,wtcoltableto[m]) <= 0 )
           {
            i = 0;
            if ( 0 < nofmgtype )
            do
            {
             outdata[i+1] = wttableweight[m,i]*outdata[i+1];
             i = i + 1;
            }
            while ( i < nofmgtype );
           }
           m = m + 1;
          }
          while ( m <= epositionwtsearch );
         }

         // Record layout: new row code, new column code, then nofmgtype+1 doubles. ExtraSector
         // writes the same layout, and MarginSortMerge reads it back.
         bW1.Write(newstringrow);
         bW1.Write(newstringcolumn);
         m = 0;
         if ( 0 <= nofmgtype )
         do
         {
          bW1.Write(outdata[m]);
          m = m + 1;
         }
         while ( m <= nofmgtype );

         outfactor = 1;
         dataoutcount = dataoutcount + 1;
         // When parameter[5] is 423, traces each record with both code pairs, the combined weight
         // and all of its values.
         if ( Tools.comVector.parameter[5] == 423 )
         {
          objdebug = new object[5];
          objdebug[0] = newstringrow;
          objdebug[1] = newstringcolumn;
          objdebug[2] = workstringrow;
          objdebug[3] = workstringcolumn;
          objdebug[4] = rowtablewtcurrent*coltablewtcurrent;
          Tools.Put(String.Format("nrc<{0}> ncc<{1}> brc<{2}> bcc<{3}> wt<{4}>",objdebug));
          m = 0;
          if ( 0 <= nofmgtype )
          do
          {
           Tools.Put(String.Format(" {0}",outdata[m]));
           m = m + 1;
          }
          while ( m <= nofmgtype );
          Tools.PutNL(" ");
         }
        }
       }
       j = j + 1;
      }
      while ( j <= epositioncolumnsearch );
     }
    }
    iicommon = iicommon + 1;
   }
   while ( iicommon <= epositionrowsearch );

   // A line that wrote a record or hit a null code moves on to the next read; otherwise it is
   // listed as unmatched, with its codes.
   if ( outfactor != 0 ) goto e800;

   if ( count == 0 )
   {
    Tools.PutNL(Msg.MsgString(423001));
    Tools.PutNL(" <file : "+datafilename+">");
   }
   count = count + 1;
   Tools.PutNL(String.Format("  Input data line : {0,-6}  row-code<{1} column-code<{2}>",afs.afsline,workstringrow,workstringcolumn));
   // Reading stops with failure once unmatched lines exceed parameter[83].
   if ( count > Tools.comVector.parameter[83] ) goto e802;
e800:
   i = afs.ReadData();
  }
  while ( i >= 0 );

  return (-99999);

e0:

 tempi = 0;
 // After the file ends, row entries and then column entries that were never hit are listed under
 // their own headings and added to count. Any unmatched line or unused entry makes the result
 // -99999.
 iicommon = 0;
 if ( 0 < nofrowitem )
 do
 {
  if ( rowtablecnt[iicommon] == 0 )
  {
   if ( tempi == 0 )
   {
    Tools.PutNL(Msg.MsgString(423003));
    tempi = 1;
   }
   count = count + 1;
   Tools.PutNL(String.Format("  {0}",rowtablebase[iicommon]));
  }
  iicommon = iicommon + 1;
 }
 while ( iicommon < nofrowitem );

 tempi = 0;
 iicommon = 0;
 if ( 0 < nofcolitem )
 do
 {
  if ( coltablecnt[iicommon] == 0 )
  {
   if ( tempi == 0 )
   {
    Tools.PutNL(Msg.MsgString(423004));
    tempi = 1;
   }
   count = count + 1;
   Tools.PutNL(String.Format("  {0}",coltablebase[iicommon]));
  }
  iicommon = iicommon + 1;
 }
 while ( iicommon < nofcolitem );

 if ( count > 0 )
 {
  Tools.PutNL(Msg.MsgString(423005));
  return (-99999);
 }

 return (0);

e802:
 Tools.PutNL(Msg.MsgString(423002));
 return (-99999);
 }

 /// <summary>
 /// External sort by (column, row) ascending with three-way merging. It then combines records with
 /// equal keys and writes the ".adr" file. nofvalue is the number of doubles per record, nofmgtype+1.
 /// </summary>
 public static int MarginSortMerge()
 {
  int j, outfile, m, i, p, k;
  string[] inkeyrow, inkeycolumn;
  double[,] indata;
  string tempkeyrow, tempkeycolumn;
  int nofvalue, tempcomp, tempmax, tempi, tempj;
  double tempdb;
  double[] nextdata, currentdata;
  int bR1count, bR2count, bR3count, bW1count, bW2count, bW3count, segcount;
  object[] objdebug;

  int factorR1;
  int factorR2;
  int factorR3;
  int factorfound;
  string keyrow1 = null, keyrow2 = null, keyrow3 = null;
  string keycolumn1 = null, keycolumn2 = null, keycolumn3 = null;
  string nextkeyrow = null, nextkeycolumn = null;

  nofvalue = nofmgtype+1;

  // The buffer holds parameter[82] records. Each filled buffer is sorted and written out as one
  // run.
  inkeyrow = new string[Tools.comVector.parameter[82]];
  inkeycolumn = new string[Tools.comVector.parameter[82]];
  indata = new double[Tools.comVector.parameter[82],nofvalue];
  currentdata = new double[nofvalue];
  nextdata = new double[nofvalue];

  bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Open));
  // Runs go to temp files 3, 4 and 5, which are recreated empty.
  bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[3],System.IO.FileMode.Create));
  bW2 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[4],System.IO.FileMode.Create));
  bW3 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[5],System.IO.FileMode.Create));

  outfile = 1;
  segcount = 0;
  bR1count = 0;
  bW1count = 0;
  bW2count = 0;
  bW3count = 0;

  // Each outer pass reads up to parameter[82] records from temp file 0, stopping by dataoutcount
  // rather than at end of stream.
  while (bR1count < dataoutcount)
  {
   j = 0;
   if ( 0 < Tools.comVector.parameter[82] )
   {
    while ( bR1count < dataoutcount )
    {
     inkeyrow[j] = bR1.ReadString();
     inkeycolumn[j] = bR1.ReadString();

     p = 0;
     if ( 0 < nofvalue )
     do
     {
      indata[j,p] = bR1.ReadDouble();
      p = p + 1;
     }
     while ( p < nofvalue );

     bR1count = bR1count + 1;
     j = j + 1;
     if ( j >= Tools.comVector.parameter[82] ) break;
    }
   }

   // Heap sort, first phase: each record sifts up until its parent's (column, row) key is not
   // smaller, which builds a max-heap with the largest key at index 0. Keys and all nofvalue
   // doubles move together.
   p = 1;
   if ( 1 < j )
   {
    do
    {
     k = p;
     if ( p > 0 )
     {
      do
      {
       m = (k-1)/2;
       tempcomp = string.Compare(inkeycolumn[m],inkeycolumn[k]);
       if ( tempcomp > 0 ) break;
       if ( tempcomp == 0 && string.Compare(inkeyrow[m],inkeyrow[k]) >= 0 ) break;

       tempkeyrow = inkeyrow[m];
       tempkeycolumn = inkeycolumn[m];

       inkeyrow[m] = inkeyrow[k];
       inkeycolumn[m] = inkeycolumn[k];
       inkeyrow[k] = tempkeyrow;
       inkeycolumn[k] = tempkeycolumn;

       i = 0;
       if ( 0 < nofvalue )
       do
       {
        tempdb = indata[m,i];
        indata[m,i] = indata[k,i];
        indata[k,i] = tempdb;
        i = i + 1;
       }
       while ( i < nofvalue );

       k = m;
      }
      while ( m > 0 );
     }

     p = p + 1;
    }
    while (p < j);
   }

   // Second phase: the root swaps with the last live slot and the new root sifts down through its
   // larger child, leaving the buffer in ascending (column, row) order. For example, (B,x), (A,z),
   // (A,y) becomes (A,y), (A,z), (B,x).
   tempmax = j-1;
   if ( tempmax > 0 )
   {
    do
    {
     tempkeyrow = inkeyrow[tempmax];
     tempkeycolumn = inkeycolumn[tempmax];
     inkeyrow[tempmax] = inkeyrow[0];
     inkeycolumn[tempmax] = inkeycolumn[0];
     inkeyrow[0] = tempkeyrow;
     inkeycolumn[0] = tempkeycolumn;

     i = 0;
     if ( 0 < nofvalue )
     do
     {
      tempdb = indata[tempmax,i];
      indata[tempmax,i] = indata[0,i];
      indata[0,i] = tempdb;
      i = i + 1;
     }
     while ( i < nofvalue );

     tempj = 0;
     tempi = 1;
     if ( 1 < tempmax )
     {
      m = tempmax-1;
      do
      {
       if ( tempi < m )
       {
        tempcomp = string.Compare(inkeycolumn[tempi],inkeycolumn[tempi+1]);
        if ( tempcomp < 0 || ( tempcomp == 0 && string.Compare(inkeyrow[tempi],inkeyrow[tempi+1]) < 0 ) ) tempi = tempi + 1;
       }
       tempcomp = string.Compare(inkeycolumn[tempj],inkeycolumn[tempi]);
       if ( tempcomp > 0 ) break;
       if ( tempcomp == 0 && string.Compare(inkeyrow[tempj],inkeyrow[tempi]) >= 0 ) break;

       tempkeyrow = inkeyrow[tempj];
       tempkeycolumn = inkeycolumn[tempj];
       inkeyrow[tempj] = inkeyrow[tempi];
       inkeycolumn[tempj] = inkeycolumn[tempi];
       inkeyrow[tempi] = tempkeyrow;
       inkeycolumn[tempi] = tempkeycolumn;

       i = 0;
       if ( 0 < nofvalue )
       do
       {
        tempdb = indata[tempj,i];
        indata[tempj,i] = indata[tempi,i];
        indata[tempi,i] = tempdb;
        i = i + 1;
       }
       while ( i < nofvalue );

       tempj = tempi;
       tempi = (tempi*2)+1;
      }
      while ( tempi < tempmax );
     }

     tempmax = tempmax - 1;
    }
    while (tempmax > 0);
   }

   // outfile cycles 1 to 3, spreading runs round-robin over the three output files.
   if ( outfile == 1 )
   {
    i = 0;
    if ( 0 < j )
    {
     bW1count = j+bW1count;
     do
     {
      bW1.Write(inkeyrow[i]);
      bW1.Write(inkeycolumn[i]);
      k = 0;
      if ( 0 < nofvalue )
      do
      {
       bW1.Write(indata[i,k]);
       k = k + 1;
      }
      while ( k < nofvalue );
      i = i + 1;
     }
     while ( i < j );
    }
   }
   else if ( outfile == 2 )
   {
    i = 0;
    if ( 0 < j )
    {
     bW2count = j+bW2count;
     do
     {
      bW2.Write(inkeyrow[i]);
      bW2.Write(inkeycolumn[i]);
      k = 0;
      if ( 0 < nofvalue )
      do
      {
       bW2.Write(indata[i,k]);
       k = k + 1;
      }
      while ( k < nofvalue );
      i = i + 1;
     }
     while ( i < j );
    }
   }
   else if ( outfile == 3 )
   {
    i = 0;
    if ( 0 < j )
    {
     bW3count = j+bW3count;
     do
     {
      bW3.Write(inkeyrow[i]);
      bW3.Write(inkeycolumn[i]);
      k = 0;
      if ( 0 < nofvalue )
      do
      {
       bW3.Write(indata[i,k]);
       k = k + 1;
      }
      while ( k < nofvalue );
      i = i + 1;
     }
     while ( i < j );
    }
   }

   // segcount counts the runs written in this phase and is used only in the trace.
   segcount = segcount + 1;
   outfile = outfile + 1;
   if ( outfile > 3 ) outfile = 1;
  }

  bR1.Close();
  bW1.Close();
  bW2.Close();
  bW3.Close();

  if ( Tools.comVector.parameter[5] == 424 )
  {
   objdebug = new object[5];
   objdebug[0] = bR1count;
   objdebug[1] = bW1count;
   objdebug[2] = bW2count;
   objdebug[3] = bW3count;
   objdebug[4] = segcount;
   Tools.PutNL(String.Format("bRcount<{0}> bWcount<{1},{2},{3}> segument<{4}>",objdebug));
  }

  // i flips at the start of each merge pass. The first pass reads the runs from files 3 to 5 and
  // writes files 0 to 2; the next reads 0 to 2 and writes 3 to 5, and so on. The output files are
  // recreated empty each time.
  i = 0;

e0:
  i = 1 - i;
  if ( i == 0 )
  {
   bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Open));
   bR2 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[1],System.IO.FileMode.Open));
   bR3 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[2],System.IO.FileMode.Open));
   bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[3],System.IO.FileMode.Create));
   bW2 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[4],System.IO.FileMode.Create));
   bW3 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[5],System.IO.FileMode.Create));
  }
  else
  {
   bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[3],System.IO.FileMode.Open));
   bR2 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[4],System.IO.FileMode.Open));
   bR3 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[5],System.IO.FileMode.Open));
   bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Create));
   bW2 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[1],System.IO.FileMode.Create));
   bW3 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[2],System.IO.FileMode.Create));
  }

  outfile = 1;
  segcount = 0;
  // The write counts of the previous phase become the record counts of the files now being read.
  // Each input is read only that many times, not up to end of stream.
  tempj = bW1count;
  tempmax = bW2count;
  tempi = bW3count;
  bR1count = 0;
  bR2count = 0;
  bR3count = 0;
  bW1count = 0;
  bW2count = 0;
  bW3count = 0;

  // State of each input: 0 means its current key belongs to the run being merged; 1 means its next
  // key is smaller than the last one taken and starts its next run; 2 means the file is used up.
  // An empty file starts at 2.
  factorR1 = 0;
  factorR2 = 0;
  factorR3 = 0;
  if ( tempj == 0 ) factorR1 = 2;
  if ( tempmax == 0 ) factorR2 = 2;
  if ( tempi == 0 ) factorR3 = 2;

  // Reads the first key of each non-empty input. Its doubles stay unread until that record is
  // chosen.
  if ( factorR1 == 0 )
  {
   keyrow1 = bR1.ReadString();
   keycolumn1 = bR1.ReadString();
   bR1count = 1;
  }
  if ( factorR2 == 0 )
  {
   keyrow2 = bR2.ReadString();
   keycolumn2 = bR2.ReadString();
   bR2count = 1;
  }
  if ( factorR3 == 0 )
  {
   keyrow3 = bR3.ReadString();
   keycolumn3 = bR3.ReadString();
   bR3count = 1;
  }

  // Picks the smallest (column, row) key among the inputs in state 0, with ties going to the
  // lower-numbered file, and jumps to copy that record. An input in state 1 waits until every
  // input has finished its current run.
  while (true)
  {
   if ( factorR1 == 0 )
   {
    if ( factorR2 == 0 )
    {
     if ( factorR3 == 0 )
     {
      factorfound = 3;
      tempcomp = string.Compare(keycolumn1,keycolumn2);
      if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow1,keyrow2) > 0 ) )
      {
       tempcomp = string.Compare(keycolumn2,keycolumn3);
       if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow2,keyrow3) > 0 ) ) goto e93040;
       factorfound = 2;
       goto e93020;
      }
      tempcomp = string.Compare(keycolumn1,keycolumn3);
      if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow1,keyrow3) > 0 ) ) goto e93040;
      factorfound = 1;
      goto e93000;
     }
     factorfound = 2;
     tempcomp = string.Compare(keycolumn1,keycolumn2);
     if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow1,keyrow2) > 0 ) ) goto e93020;
     factorfound = 1;
     goto e93000;
    }
    if ( factorR3 == 0 )
    {
     factorfound = 3;
     tempcomp = string.Compare(keycolumn1,keycolumn3);
     if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow1,keyrow3) > 0 ) ) goto e93040;
     factorfound = 1;
     goto e93000;
    }
   }
   if ( factorR2 == 0 && factorR3 == 0 )
   {
    factorfound = 3;
    tempcomp = string.Compare(keycolumn2,keycolumn3);
    if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(keyrow2,keyrow3) > 0 ) ) goto e93040;
    factorfound = 2;
    goto e93020;
   }
   // When only one input is left in state 0, it is taken without comparison. When none is, the
   // loop breaks. This happens when all inputs start empty, and the method then reports an error
   // and fails.
   if ( factorR1 == 0 )
   {
    factorfound = 1;
   }
   else
   {
    if ( factorR2 == 0 )
    {
     factorfound = 2;
     goto e93020;
    }
    if ( factorR3 != 0 ) break;
    factorfound = 3;
    goto e93040;
   }
// Takes the chosen record from input 1: reads its doubles, then reads that input's next key while
// its count allows. A next key smaller than the one just taken closes this input's run (state 1);
// reaching the count marks it used up (state 2). Inputs 2 and 3 are handled the same way below.
e93000:
   tempkeyrow = keyrow1;
   tempkeycolumn = keycolumn1;
   k = 0;
   if ( 0 < nofvalue )
   do
   {
    currentdata[k] = bR1.ReadDouble();
    k = k + 1;
   }
   while ( k < nofvalue );

   if ( bR1count < tempj )
   {
    bR1count = bR1count + 1;
    keyrow1 = bR1.ReadString();
    keycolumn1 = bR1.ReadString();
    tempcomp = string.Compare(tempkeycolumn,keycolumn1);
    if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(tempkeyrow,keyrow1) > 0 ) ) factorR1 = 1;
   }
   else
   {
    factorR1 = 2;
   }
   goto e93080;
e93020:
   tempkeyrow = keyrow2;
   tempkeycolumn = keycolumn2;
   k = 0;
   if ( 0 < nofvalue )
   do
   {
    currentdata[k] = bR2.ReadDouble();
    k = k + 1;
   }
   while ( k < nofvalue );

   if ( bR2count < tempmax )
   {
    bR2count = bR2count + 1;
    keyrow2 = bR2.ReadString();
    keycolumn2 = bR2.ReadString();
    tempcomp = string.Compare(tempkeycolumn,keycolumn2);
    if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(tempkeyrow,keyrow2) > 0 ) ) factorR2 = 1;
   }
   else
   {
    factorR2 = 2;
   }
   goto e93080;
e93040:
   tempkeyrow = keyrow3;
   tempkeycolumn = keycolumn3;
   k = 0;
   if ( 0 < nofvalue )
   do
   {
    currentdata[k] = bR3.ReadDouble();
    k = k + 1;
   }
   while ( k < nofvalue );

   if ( bR3count < tempi )
   {
    bR3count = bR3count + 1;
    keyrow3 = bR3.ReadString();
    keycolumn3 = bR3.ReadString();
    tempcomp = string.Compare(tempkeycolumn,keycolumn3);
    if ( tempcomp > 0 || ( tempcomp == 0 && string.Compare(tempkeyrow,keyrow3) > 0 ) ) factorR3 = 1;
   }
   else
   {
    factorR3 = 2;
   }
// Appends the taken record to the current output file. That file's write count becomes the next
// pass's read count.
e93080:

   if ( outfile == 1 )
   {
    bW1count = bW1count + 1;
    bW1.Write(tempkeyrow);
    bW1.Write(tempkeycolumn);

    k = 0;
    if ( 0 < nofvalue )
    do
    {
     bW1.Write(currentdata[k]);
     k = k + 1;
    }
    while ( k < nofvalue );
   }
   else if ( outfile == 2 )
   {
    bW2count = bW2count + 1;
    bW2.Write(tempkeyrow);
    bW2.Write(tempkeycolumn);

    k = 0;
    if ( 0 < nofvalue )
    do
    {
     bW2.Write(currentdata[k]);
     k = k + 1;
    }
    while ( k < nofvalue );
   }
   else if ( outfile == 3 )
   {
    bW3count = bW3count + 1;
    bW3.Write(tempkeyrow);
    bW3.Write(tempkeycolumn);

    k = 0;
    if ( 0 < nofvalue )
    do
    {
     bW3.Write(currentdata[k]);
     k = k + 1;
    }
    while ( k < nofvalue );
   }

   // Once no input is in state 0, one merged run is finished and counted. If every input is used
   // up, the pass ends. Otherwise output moves to the next file in turn, and each input in state 1
   // resumes with its next run.
   if ( factorR1 > 0 && factorR2 > 0 && factorR3 > 0 )
   {
    segcount = segcount + 1;
    if ( factorR1 == 2 && factorR2 == 2 && factorR3 == 2 ) goto e93100;
    outfile = outfile + 1;
    if ( outfile > 3 ) outfile = 1;
    if ( factorR1 == 1 ) factorR1 = 0;
    if ( factorR2 == 1 ) factorR2 = 0;
    if ( factorR3 == 1 ) factorR3 = 0;
   }
  }

  factorfound = 0;
  Msg.ErrMsg(424001);

e93100:
  bR1.Close();
  bR2.Close();
  bR3.Close();
  bW1.Close();
  bW2.Close();
  bW3.Close();
  if ( Tools.comVector.parameter[5] == 424 )
  {
   objdebug = new object[7];
   objdebug[0] = bR1count;
   objdebug[1] = bR2count;
   objdebug[2] = bR3count;
   objdebug[3] = bW1count;
   objdebug[4] = bW2count;
   objdebug[5] = bW3count;
   objdebug[6] = segcount;
   Tools.PutNL(String.Format("bRcount<{0},{1},{2}> bWcount<{3},{4},{5}> segument<{6}>",objdebug));
  }

  // factorfound is 0 only after the break above.
  if ( factorfound == 0 ) return (-99999);

  // Passes repeat until one pass yields a single run. At least one merge pass always runs, even if
  // the buffer phase wrote only one run.
  if ( segcount != 1 ) goto e0;

  // The single run is in the first output file of the last pass: file 3 when i is 0, and file 0
  // when i is 1.
  if ( i == 0 )
  {
   bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[3],System.IO.FileMode.Open));
  }
  else
  {
   bR1 = new System.IO.BinaryReader(System.IO.File.Open(Tools.comVector.projfolderpath+binfilename[0],System.IO.FileMode.Open));
  }
  // The .adr header holds the margin table name, the sector table name, the sector table's
  // current-time string, nofmgtype, and then each margin's 0-based index and code.
  bW1 = new System.IO.BinaryWriter(System.IO.File.Open(Tools.comVector.projfolderpath+margintablename+".adr",System.IO.FileMode.Create));
  bW1.Write(margintablename);
  bW1.Write(sectortablename);
  bW1.Write(sectortablecurrenttime);
  bW1.Write(nofmgtype);

  j = 0;
  if ( 0 < nofmgtype )
  do
  {
   bW1.Write(j);
   bW1.Write(mgsectorcode[j]);
   j = j + 1;
  }
  while ( j < nofmgtype );

  // tempj is the final run's record count. bR1count counts the records read, including the first
  // one.
  tempj = bW1count;
  bW1count = 0;
  bR1count = 1;
  tempkeyrow = bR1.ReadString();
  tempkeycolumn = bR1.ReadString();
  j = 0;
  if ( 0 < nofvalue )
  do
  {
   currentdata[j] = bR1.ReadDouble();
   j = j + 1;
  }
  while ( j < nofvalue );

  while (true)
  {
   // A nextkeyrow of "_" means no further record was read, so the current record is the last one
   // written.
   nextkeyrow = "_";
   if ( bR1count < tempj )
   {
    nextkeyrow = bR1.ReadString();
    nextkeycolumn = bR1.ReadString();
    j = 0;
    if ( 0 < nofvalue )
    do
    {
     nextdata[j] = bR1.ReadDouble();
     j = j + 1;
    }
    while ( j < nofvalue );
    bR1count = bR1count + 1;
   }
   // Merges consecutive records with equal row and column keys by adding all nofvalue doubles. Sorting
   // by (column, row) puts equal pairs next to each other.
   if ( tempkeyrow == nextkeyrow )
   {
    while ( tempkeycolumn == nextkeycolumn )
    {
     j = 0;
     if ( 0 < nofvalue )
     do
     {
      currentdata[j] = currentdata[j] + nextdata[j];
      j = j + 1;
     }
     while ( j < nofvalue );
     nextkeyrow = "_";
     if ( bR1count < tempj )
     {
      nextkeyrow = bR1.ReadString();
      nextkeycolumn = bR1.ReadString();
      j = 0;
      if ( 0 < nofvalue )
      do
      {
       nextdata[j] = bR1.ReadDouble();
       j = j + 1;
      }
      while ( j < nofvalue );
      bR1count = bR1count + 1;
     }
     if ( tempkeyrow != nextkeyrow ) break;
    }
   }

   // Each output row has a 1-based sequence number, the row and column codes, and nofvalue shares.
   bW1count = bW1count + 1;
   bW1.Write(bW1count);
   bW1.Write(tempkeyrow);
   bW1.Write(tempkeycolumn);

   // Each share is its value divided by the sum of all nofvalue values, including value 0. For
   // example, 2, 3 and 5 give 0.2, 0.3 and 0.5. A sum of zero or less writes zeros instead of
   // dividing.
   tempdb = zero;
   j = 0;
   if ( 0 < nofvalue )
   do
   {
    tempdb = currentdata[j] + tempdb;
    j = j + 1;
   }
   while ( j < nofvalue );

   if ( tempdb > zero )
   {
    j = 0;
    if ( 0 < nofvalue )
    do
    {
     currentdata[j] = currentdata[j]/tempdb;
     bW1.Write(currentdata[j]);
     j = j + 1;
    }
    while ( j < nofvalue );
   }
   else
   {
    m = nofvalue;
    if ( 0 < nofvalue )
    do
    {
     bW1.Write(zero);
     m = m - 1;
    }
    while ( m > 0 );
   }

   // Stops after writing the last record; otherwise the read-ahead record becomes the current one.
   if ( nextkeyrow == "_" ) break;
   tempkeyrow = nextkeyrow;
   tempkeycolumn = nextkeycolumn;
   j = 0;
   if ( 0 < nofvalue )
   do
   {
    currentdata[j] = nextdata[j];
    j = j + 1;
   }
   while ( j < nofvalue );
  }

  // An int 0 after the last record ends the list. Sequence numbers start at 1, so no record
  // carries 0.
  bW1.Write(0);
  bR1.Close();
  bW1.Close();
  if ( Tools.comVector.parameter[5] == 424 )
  {
   Tools.PutNL(String.Format("final bRcount<{0}> bWcount<{1}>",bR1count,bW1count));
  }

  return (0);
 }

 /// <summary>
 /// Parses a row section. An optional '(n)' capacity (n from 1 to 10000, parameter[78] by default)
 /// or an empty '()' may come first, and the header ends with ';'. Each group then gives a new
 /// code, either null or found through ndxnorc, followed by base codes with an optional '*weight'
 /// each, and ends with ';'. Every base code becomes one entry. endrowsector; closes the section,
 /// and the entries are heap-sorted by base code for MarginConvert's bisection.
 /// </summary>
 public static int RowSector()
 {
  int i, j, param, m, delim, temp, n;
  double temp2;
  string factorstring;
  object[] objdebug;
  int maxrowitem = Tools.comVector.parameter[78];

  delim = Tools.comVector.extractdelimiter;
  if ( delim == '(' )
  {
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param == 3 )
   {
    maxrowitem = Tools.comVector.extractint32;
    if ( maxrowitem <= 0 || maxrowitem > 10000 )
    {
     Msg.ErrMc(425001);
     return (-99999);
    }
    if ( Tools.comVector.extractdelimiter != ')' )
    {
     Msg.ErrMc(425002);
     return (-99999);
    }
   }
   else if ( param != 1 || Tools.comVector.extractdelimiter != ')' )
   {
    Msg.ErrMc(425003);
    return (-99999);
   }
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   // The assignment inside the test keeps delim holding ';' so that the check below passes.
   if ( param != 1 || (delim = Tools.comVector.extractdelimiter) != ';' )
   {
    Msg.ErrMc(425004);
    return (-99999);
   }
  }

  if ( delim != ';' )
  {
   Msg.ErrMc(425005);
   return (-99999);
  }

  rowtablecnt = new int[maxrowitem];
  rowtablewt = new double[maxrowitem];
  rowtablenew = new string[maxrowitem];
  rowtablebase = new string[maxrowitem];

  i = 0;
  if ( 0 < maxrowitem )
  do
  {
   rowtablecnt[i] = 0;
   i = i + 1;
  }
  while ( i < maxrowitem );

  // Reads the first group's new code with mode 6. A failing read, at the start or between groups,
  // ends the method with -99999.
  if ( Tools.ExtractForce(6) != -99999 )
  {
   do
   {
    if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endrowsector" ) goto e0;
    // endmargintable before endrowsector is an error.
    if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endmargintable" ) goto e805;

    // The text null, in any form that ConvertChar maps to it, is stored as "null" so MarginConvert
    // can test for it.
    if ( Tools.ConvertChar(Tools.comVector.extractstring) == "null" )
    {
     Tools.comVector.extractstring = "null";
    }
    else if ( Tools.IndexSearch(ndxnorc,Tools.comVector.extractstring) < 0 ) goto e806;

    // For example, "R1 a01,a02*0.5;" adds the entries (R1, a01, 1.0) and (R1, a02, 0.5). Base
    // codes are not looked up and may repeat across groups; every copy is kept and matched.
    factorstring = Tools.comVector.extractstring;

    delim = Tools.comVector.extractdelimiter;
    if ( delim != ' ' && delim != ',' ) goto e811;
    while (true)
    {
     if ( Tools.ExtractForce(6) == -99999 ) return (-99999);
     // The capacity check comes before anything is stored, so nofrowitem never exceeds maxrowitem.
     if ( nofrowitem >= maxrowitem ) goto e807;
     rowtablenew[nofrowitem] = factorstring;
     rowtablebase[nofrowitem] = Tools.comVector.extractstring;
     rowtablewt[nofrowitem] = one;
     // A '*' after a base code must be followed by a number (return code 3 or 4) that is not
     // negative. Zero is accepted and makes that entry's record values zero.
     if ( Tools.comVector.extractdelimiter == '*' )
     {
      param = Tools.ExtractForce(0);
      if ( param == -99999 ) return (-99999);
      if ( param != 3 && param != 4 ) goto e808;
      if ( Tools.comVector.extractdouble < zero ) goto e809;
      rowtablewt[nofrowitem] = Tools.comVector.extractdouble;
     }
     nofrowitem = nofrowitem + 1;
     delim = Tools.comVector.extractdelimiter;
     if ( delim == ';' ) break;
     if ( delim != ' ' && delim != ',' ) goto e810;
    }
   }
   while ( Tools.ExtractForce(6) != -99999 );
  }
  return (-99999);

// The endrowsector keyword itself must end with ';'.
e0:
  if ( Tools.comVector.extractdelimiter != ';' )
  {
   Msg.ErrMc(425006);
   return (-99999);
  }

  // Heap sort on rowtablebase, in the same pattern as the buffer sort in MarginSortMerge, with the
  // new code and weight moving along. Entries with equal base codes may change their relative
  // order.
  m = 1;
  if ( 1 < nofrowitem )
  {
   do
   {
    j = m;
    if ( m > 0 )
    {
     do
     {
      i = (j-1)/2;
      if ( (string.Compare(rowtablebase[i],rowtablebase[j])) >= 0) break;

      factorstring =  rowtablebase[i];
      rowtablebase[i] = rowtablebase[j];
      rowtablebase[j] = factorstring;

      factorstring =  rowtablenew[i];
      rowtablenew[i] = rowtablenew[j];
      rowtablenew[j] = factorstring;

      temp2 = rowtablewt[i];
      rowtablewt[i] = rowtablewt[j];
      rowtablewt[j] = temp2;

      j = i;
     }
     while ( i > 0 );
    }
    m = m + 1;
   }
   while ( m < nofrowitem );
  }

  i = nofrowitem-1;
  if ( i > 0 )
  {
   do
   {
    factorstring = rowtablebase[i];
    rowtablebase[i] = rowtablebase[0];
    rowtablebase[0] = factorstring;

    factorstring = rowtablenew[i];
    rowtablenew[i] = rowtablenew[0];
    rowtablenew[0] = factorstring;

    temp2 = rowtablewt[i];
    rowtablewt[i] = rowtablewt[0];
    rowtablewt[0] = temp2;

    j = 0;
    m = 1;
    if ( 1 < i )
    {
     temp = i-1;
     do
     {
      if ( m < temp )
      {
       n = m+1;
       if ( (string.Compare(rowtablebase[m],rowtablebase[n])) < 0) m = n;
      }
      if ( (string.Compare(rowtablebase[j],rowtablebase[m])) >= 0 ) break;

      factorstring =  rowtablebase[j];
      rowtablebase[j] = rowtablebase[m];
      rowtablebase[m] = factorstring;

      factorstring =  rowtablenew[j];
      rowtablenew[j] = rowtablenew[m];
      rowtablenew[m] = factorstring;

      temp2 = rowtablewt[j];
      rowtablewt[j] = rowtablewt[m];
      rowtablewt[m] = temp2;

      j = m;
      m = (m*2)+1;
     }
     while ( m < i );
    }
    i = i - 1;
   }
   while ( i > 0 );
  }

  // When parameter[5] is 425, lists each entry with its 1-based position, new code, base code and
  // weight.
  if ( Tools.comVector.parameter[5] == 425 )
  {
   Tools.PutNL(String.Format("row-item<{0}>",nofrowitem));
   i = 0;
   if ( 0 < nofrowitem )
   do
   {
    objdebug = new object[4];
    j = i + 1;
    objdebug[0] = j;
    objdebug[1] = rowtablenew[i];
    objdebug[2] = rowtablebase[i];
    objdebug[3] = rowtablewt[i];
    Tools.PutNL(String.Format("{0,7} {1,-12}{2,-12}{3,6}",objdebug));
    i = j;
   }
   while ( i < nofrowitem );
  }

  return (0);

e805:
 Msg.ErrMc(425007);
 return (-99999);
e806:
 Msg.ErrMc(425008);
 return (-99999);
e811:
 Msg.ErrMc(425009);
 return (-99999);
e807:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(425010));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e808:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(425011));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e809:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(425012));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e810:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(425013));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
 }

 /// <summary>
 /// Parses a column section exactly as RowSector parses rows. The capacity comes from parameter[79]
 /// or '(n)', new codes are null or found through ndxnocc, and base codes take optional
 /// non-negative weights. endcolumnsector; closes the section, and the entries are heap-sorted by
 /// coltablebase into the coltable arrays.
 /// </summary>
 public static int ColumnSector()
 {
  int i, j, param, m, delim, temp, n;
  double temp2;
  string factorstring;
  object[] objdebug;
  int maxcolitem = Tools.comVector.parameter[79];

  delim = Tools.comVector.extractdelimiter;
  if ( delim == '(' )
  {
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param == 3 )
   {
    maxcolitem = Tools.comVector.extractint32;
    if ( maxcolitem <= 0 || maxcolitem > 10000 )
    {
     Msg.ErrMc(426001);
     return (-99999);
    }
    if ( Tools.comVector.extractdelimiter != ')' )
    {
     Msg.ErrMc(426002);
     return (-99999);
    }
   }
   else if ( param != 1 || Tools.comVector.extractdelimiter != ')' )
   {
    Msg.ErrMc(426003);
    return (-99999);
   }
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param != 1 || (delim = Tools.comVector.extractdelimiter) != ';' )
   {
    Msg.ErrMc(426004);
    return (-99999);
   }
  }

  if ( delim != ';' )
  {
   Msg.ErrMc(426005);
   return (-99999);
  }

  coltablecnt = new int[maxcolitem];
  coltablewt = new double[maxcolitem];
  coltablenew = new string[maxcolitem];
  coltablebase = new string[maxcolitem];

  i = 0;
  if ( 0 < maxcolitem )
  do
  {
   coltablecnt[i] = 0;
   i = i + 1;
  }
  while ( i < maxcolitem );

  // Unlike RowSector's loop, this returns at once if the first read fails; the result, -99999, is
  // the same.
  if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

  do
  {
   if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endcolumnsector" ) goto e0;
   if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endmargintable" ) goto e807;

   if ( Tools.ConvertChar(Tools.comVector.extractstring) == "null" )
   {
    Tools.comVector.extractstring = "null";
   }
   else if ( Tools.IndexSearch(ndxnocc,Tools.comVector.extractstring) < 0 ) goto e808;

   factorstring = Tools.comVector.extractstring;

   delim = Tools.comVector.extractdelimiter;
   if ( delim != ' ' && delim != ',' ) goto e813;
   while (true)
   {
    if ( Tools.ExtractForce(6) == -99999 ) return (-99999);
    if ( nofcolitem >= maxcolitem ) goto e809;
    coltablenew[nofcolitem] = factorstring;
    coltablebase[nofcolitem] = Tools.comVector.extractstring;
    coltablewt[nofcolitem] = one;
    if ( Tools.comVector.extractdelimiter == '*' )
    {
     param = Tools.ExtractForce(0);
     if ( param == -99999 ) return (-99999);
     if ( param != 3 && param != 4 ) goto e810;
     if ( Tools.comVector.extractdouble < zero ) goto e811;
     coltablewt[nofcolitem] = Tools.comVector.extractdouble;
    }
    nofcolitem = nofcolitem + 1;
    delim = Tools.comVector.extractdelimiter;
    if ( delim == ';' ) break;
    if ( delim != ' ' && delim != ',' ) goto e812;
   }
  }
  while ( Tools.ExtractForce(6) != -99999 );
  return (-99999);

e0:
  if ( Tools.comVector.extractdelimiter != ';' )
  {
   Msg.ErrMc(426006);
   return (-99999);
  }

  // Same heap sort as RowSector, keyed on coltablebase, so MarginConvert can bisect the column
  // codes.
  m = 1;
  if ( 1 < nofcolitem )
  {
   do
   {
    j = m;
    if ( m > 0 )
    {
     do
     {
      i = (j-1)/2;
      if ( (string.Compare(coltablebase[i],coltablebase[j])) >= 0) break;

      factorstring =  coltablebase[i];
      coltablebase[i] = coltablebase[j];
      coltablebase[j] = factorstring;

      factorstring =  coltablenew[i];
      coltablenew[i] = coltablenew[j];
      coltablenew[j] = factorstring;

      temp2 = coltablewt[i];
      coltablewt[i] = coltablewt[j];
      coltablewt[j] = temp2;

      j = i;
     }
     while ( i > 0 );
    }
    m = m + 1;
   }
   while ( m < nofcolitem );
  }

  i = nofcolitem-1;
  if ( i > 0 )
  {
   do
   {
    factorstring = coltablebase[i];
    coltablebase[i] = coltablebase[0];
    coltablebase[0] = factorstring;

    factorstring = coltablenew[i];
    coltablenew[i] = coltablenew[0];
    coltablenew[0] = factorstring;

    temp2 = coltablewt[i];
    coltablewt[i] = coltablewt[0];
    coltablewt[0] = temp2;

    j = 0;
    m = 1;
    if ( 1 < i )
    {
     temp = i-1;
     do
     {
      if ( m < temp )
      {
       n = m+1;
       if ( (string.Compare(coltablebase[m],coltablebase[n])) < 0) m = n;
      }
      if ( (string.Compare(coltablebase[j],coltablebase[m])) >= 0 ) break;

      factorstring =  coltablebase[j];
      coltablebase[j] = coltablebase[m];
      coltablebase[m] = factorstring;

      factorstring =  coltablenew[j];
      coltablenew[j] = coltablenew[m];
      coltablenew[m] = factorstring;

      temp2 = coltablewt[j];
      coltablewt[j] = coltablewt[m];
      coltablewt[m] = temp2;

      j = m;
      m = (m*2)+1;
     }
     while ( m < i );
    }
    i = i - 1;
   }
   while ( i > 0 );
  }

  // When parameter[5] is 426, lists each column entry in sorted order.
  if ( Tools.comVector.parameter[5] == 426 )
  {
   Tools.PutNL(String.Format("column-item<{0}>",nofcolitem));
   i = 0;
   if ( 0 < nofcolitem )
   do
   {
    objdebug = new object[4];
    j = i + 1;
    objdebug[0] = j;
    objdebug[1] = coltablenew[i];
    objdebug[2] = coltablebase[i];
    objdebug[3] = coltablewt[i];
    Tools.PutNL(String.Format("{0,7} {1,-12}{2,-12}{3,6}",objdebug));
    i = j;
   }
   while ( i < nofcolitem );
  }

  return (0);

e807:
 Msg.ErrMc(426007);
 return (-99999);
e808:
 Msg.ErrMc(426008);
 return (-99999);
e813:
 Msg.ErrMc(426009);
 return (-99999);
e809:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(426010));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e810:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(426011));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e811:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(426012));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e812:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(426013));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
 }

 /// <summary>
 /// Parses a weight section. Each entry is a row code or a row range from:to, then a column code or
 /// range, then '*(' and exactly nofmgtype non-negative weights separated by blank or comma, then
 /// ')' and ';'. Range ends must be in the row or column index, and the from code must not sort
 /// after the to code; a single code gives a range with equal ends. endweight; closes the section,
 /// and the entries are heap-sorted by wtrowtablefrom.
 /// </summary>
 public static int WeightSector()
 {
  int i, j, m, n, param, k, delim, temp;
  double temp2;
  string factorstring;
  object[] objdebug;

  int maxwtitem = Tools.comVector.parameter[80];

  delim = Tools.comVector.extractdelimiter;
  if ( delim == '(' )
  {
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param == 3 )
   {
    maxwtitem = Tools.comVector.extractint32;
    if ( maxwtitem <= 0 || maxwtitem > 10000 )
    {
     Msg.ErrMc(427001);
     return (-99999);
    }
    if ( Tools.comVector.extractdelimiter != ')' )
    {
     Msg.ErrMc(427002);
     return (-99999);
    }
   }
   else if ( param != 1 || Tools.comVector.extractdelimiter != ')' )
   {
    Msg.ErrMc(427003);
    return (-99999);
   }
   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param != 1 || (delim = Tools.comVector.extractdelimiter) != ';' )
   {
    Msg.ErrMc(427004);
    return (-99999);
   }
  }

  if ( delim != ';' )
  {
   Msg.ErrMc(427005);
   return (-99999);
  }

  wtrowtablefrom = new string[maxwtitem];
  wtrowtableto = new string[maxwtitem];
  wtcoltablefrom = new string[maxwtitem];
  wtcoltableto = new string[maxwtitem];
  // One weight column per margin option, so nofmgtype from MarginFace must already be set when
  // this section is parsed.
  wttableweight = new double[maxwtitem,nofmgtype];

  if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

  do
  {
   if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endweight" ) goto e0;
   if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endmargintable" ) goto e808;

   // Capacity is checked before anything is stored for the entry.
   if ( nofwtitem >= maxwtitem ) goto e809;
   wtrowtablefrom[nofwtitem] = Tools.comVector.extractstring;
   wtrowtableto[nofwtitem] = Tools.comVector.extractstring;

   if ( Tools.IndexSearch(ndxnorc,Tools.comVector.extractstring) < 0 ) goto e810;

   if ( Tools.comVector.extractdelimiter == ':' )
   {
    if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

    if ( Tools.IndexSearch(ndxnorc,Tools.comVector.extractstring) < 0 ) goto e812;

    wtrowtableto[nofwtitem] = Tools.comVector.extractstring;

    // Range ends are compared with string.Compare, the same ordering MarginConvert uses to test
    // whether a new code lies inside a range.
    if ( string.Compare(wtrowtablefrom[nofwtitem],wtrowtableto[nofwtitem]) > 0 )
     goto e813;
   }
 
   delim = Tools.comVector.extractdelimiter;
   if ( delim != ' ' && delim !=  ',' ) goto e814;

   if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

   wtcoltablefrom[nofwtitem] = Tools.comVector.extractstring;
   wtcoltableto[nofwtitem] = Tools.comVector.extractstring;

   if ( Tools.IndexSearch(ndxnocc,Tools.comVector.extractstring) < 0 ) goto e815;

   if ( Tools.comVector.extractdelimiter == ':' )
   {
    if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

    if ( Tools.IndexSearch(ndxnocc,Tools.comVector.extractstring) < 0 ) goto e817;

    wtcoltableto[nofwtitem] = Tools.comVector.extractstring;

    if ( string.Compare(wtcoltablefrom[nofwtitem],wtcoltableto[nofwtitem]) > 0 ) goto e818;
   }

   // For example, with nofmgtype 3, "A01:A09 C1*(1.2,1,0.5);" scales the three margin values by
   // 1.2, 1 and 0.5. This applies to records whose new row code lies from A01 to A09 and whose new
   // column code is C1.
   if ( Tools.comVector.extractdelimiter != '*' ) goto e819;

   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param != 1 || Tools.comVector.extractdelimiter != '(' ) goto e821;

   m = 0;
   do
   {
    param = Tools.ExtractForce(0);
    if ( param == -99999 ) return (-99999);
    if ( param != 3 && param != 4 ) goto e822;
    if ( Tools.comVector.extractdouble < 0.0 ) goto e823;
    // The count check comes before the store, so a weight beyond nofmgtype fails before anything
    // is written past the entry's row.
    if ( m >= nofmgtype ) goto e824;
    wttableweight[nofwtitem,m] = Tools.comVector.extractdouble;
    m = m + 1;

    delim = Tools.comVector.extractdelimiter;
   }
   while ( delim == ' ' || delim ==  ',' );

   if ( delim != ')' ) goto e825;
   if ( m != nofmgtype ) goto e826;

   param = Tools.ExtractForce(0);
   if ( param == -99999 ) return (-99999);
   if ( param != 1 || Tools.comVector.extractdelimiter != ';' ) goto e827;

   nofwtitem = nofwtitem + 1;

  } while ( Tools.ExtractForce(6) != -99999 );
  return (-99999);

e0:
  if ( Tools.comVector.extractdelimiter != ';' )
  {
   Msg.ErrMc(427006);
   return (-99999);
  }

  // Same heap sort pattern, keyed on wtrowtablefrom. The other three range ends and the weight row
  // move with each entry.
  m = 1;
  if ( 1 < nofwtitem )
  {
   do
   {
    j = m;
    if ( m > 0 )
    {
     do
     {
      i = (j-1)/2;
      if ( (string.Compare(wtrowtablefrom[i],wtrowtablefrom[j])) >= 0) break;

      factorstring =  wtrowtablefrom[i];
      wtrowtablefrom[i] = wtrowtablefrom[j];
      wtrowtablefrom[j] = factorstring;

      factorstring =  wtrowtableto[i];
      wtrowtableto[i] = wtrowtableto[j];
      wtrowtableto[j] = factorstring;

      factorstring =  wtcoltablefrom[i];
      wtcoltablefrom[i] = wtcoltablefrom[j];
      wtcoltablefrom[j] = factorstring;

      factorstring =  wtcoltableto[i];
      wtcoltableto[i] = wtcoltableto[j];
      wtcoltableto[j] = factorstring;

      k = 0;
      if ( 0 < nofmgtype )
      do
      {
       temp2 = wttableweight[i,k];
       wttableweight[i,k] = wttableweight[j,k];
       wttableweight[j,k] = temp2;
       k = k + 1;
      }
      while ( k < nofmgtype );

      j = i;
     }
     while ( i > 0 );
    }
    m = m + 1;
   }
   while ( m < nofwtitem );
  }

  i = nofwtitem-1;
  if ( i > 0 )
  {
   do
   {
    factorstring = wtrowtablefrom[i];
    wtrowtablefrom[i] = wtrowtablefrom[0];
    wtrowtablefrom[0] = factorstring;

    factorstring = wtrowtableto[i];
    wtrowtableto[i] = wtrowtableto[0];
    wtrowtableto[0] = factorstring;

    factorstring = wtcoltablefrom[i];
    wtcoltablefrom[i] = wtcoltablefrom[0];
    wtcoltablefrom[0] = factorstring;

    factorstring = wtcoltableto[i];
    wtcoltableto[i] = wtcoltableto[0];
    wtcoltableto[0] = factorstring;

    k = 0;
    if ( 0 < nofmgtype )
    do
    {
     temp2 = wttableweight[i,k];
     wttableweight[i,k] = wttableweight[0,k];
     wttableweight[0,k] = temp2;
     k = k + 1;
    }
    while ( k < nofmgtype );

    j = 0;
    m = 1;
    if ( 1 < i )
    {
     n = i-1;
     do
     {
      if ( m < n )
      {
       temp = m+1;
       if ( string.Compare(wtrowtablefrom[m],wtrowtablefrom[temp]) < 0) m = temp;
      }
      if ( string.Compare(wtrowtablefrom[j],wtrowtablefrom[m]) >= 0 ) break;

      factorstring = wtrowtablefrom[j];
      wtrowtablefrom[j] = wtrowtablefrom[m];
      wtrowtablefrom[m] = factorstring;

      factorstring = wtrowtableto[j];
      wtrowtableto[j] = wtrowtableto[m];
      wtrowtableto[m] = factorstring;

      factorstring = wtcoltablefrom[j];
      wtcoltablefrom[j] = wtcoltablefrom[m];
      wtcoltablefrom[m] = factorstring;

      factorstring = wtcoltableto[j];
      wtcoltableto[j] = wtcoltableto[m];
      wtcoltableto[m] = factorstring;

      k = 0;
      if ( 0 < nofmgtype )
      do
      {
       temp2 = wttableweight[j,k];
       wttableweight[j,k] = wttableweight[m,k];
       wttableweight[m,k] = temp2;
       k = k + 1;
      }
      while ( k < nofmgtype );

      j = m;
      m = (m*2)+1;
     }
     while ( m < i );
    }
    i = i - 1;
   }
   while ( i > 0 );
  }

  // The trace reads weight columns 0 to 3 and the last two, so it expects nofmgtype to be at least
  // four.
  if ( Tools.comVector.parameter[5] == 427 )
  {
   Tools.PutNL(String.Format("maxwtitem<{0}> nofwtitem<{1}>",maxwtitem,nofwtitem));
   i = 0;
   if ( 0 < nofwtitem )
   do
   {
    objdebug = new object[10];
    objdebug[0] = wtrowtablefrom[i];
    objdebug[1] = wtrowtableto[i];
    objdebug[2] = wtcoltablefrom[i];
    objdebug[3] = wtcoltableto[i];
    objdebug[4] = wttableweight[i,0];
    objdebug[5] = wttableweight[i,1];
    objdebug[6] = wttableweight[i,2];
    objdebug[7] = wttableweight[i,3];
    objdebug[8] = wttableweight[i,nofmgtype-2];
    objdebug[9] = wttableweight[i,nofmgtype-1];
    Tools.PutNL(String.Format("row<{0}:{1}> col<{2}:{3}> weight<{4} {5} {6} {7} ... {8} {9}>",objdebug));
    i = i + 1;
   }
   while ( i < nofwtitem );
  }

  return (0);

e808:
 Msg.ErrMc(427007);
 return (-99999);
e809:
 Msg.ErrMc(427008);
 return (-99999);
e810:
 Msg.ErrMc(427009);
 return (-99999);
e812:
 Msg.ErrMc(427010);
 return (-99999);
e813:
 Msg.ErrMc(427011);
 return (-99999);
e814:
 Msg.ErrMc(427012);
 return (-99999);
e815:
 Msg.ErrMc(427013);
 return (-99999);
e817:
 Msg.ErrMc(427014);
 return (-99999);
e818:
 Msg.ErrMc(427015);
 return (-99999);
e819:
 Msg.ErrMc(427016);
 return (-99999);
e821:
 Msg.ErrMc(427017);
 return (-99999);
e822:
 Msg.ErrMc(427018);
 return (-99999);
e823:
 Msg.ErrMc(427019);
 return (-99999);
e824:
 Msg.ErrMc(427020);
 return (-99999);
e825:
 Msg.ErrMc(427021);
 return (-99999);
e826:
 Msg.ErrMc(427022);
 return (-99999);
e827:
 Msg.ErrMc(427023);
 return (-99999);

 }

 /// <summary>
 /// Parses an extra section whose lines go straight into temp file 0 through bW1, in the record
 /// layout MarginConvert writes, without passing through the row, column or weight tables. Each
 /// line is a row code found through ndxnorc, a column code found through ndxnocc, a positive base
 /// value, exactly nofmgtype non-negative margin values, and ';'. endextra; closes the section. For
 /// example, with nofmgtype 2, "P01 C1 5 1 2;" writes P01, C1 and the doubles 5, 1, 2.
 /// </summary>
 public static int ExtraSector()
 {
  int param, m, delim, n;
  double[] outdata;
  string workstringrow, workstringcolumn;
  object[] objdebug;

  // n is the number of doubles per record: the base value plus one per margin.
  n = nofmgtype+1;

  outdata = new double[n];

  // The beginextra keyword itself must end with ';'.
  if ( Tools.comVector.extractdelimiter != ';' )
  {
   Tools.PutNL(Msg.MsgString(165001));
   Msg.ErrComDisp(2);
   Tools.PutNL(Msg.MsgString(428001));
   Tools.comVector.parameter[3] = 1;
   return (-99999);
  }

  if ( Tools.ExtractForce(6) != -99999 )
  {
   do
   {
    if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endextra" ) goto e0;
    if ( Tools.ConvertChar(Tools.comVector.extractstring) == "endmargintable" ) goto e1;

    workstringrow = Tools.comVector.extractstring;
    if ( Tools.IndexSearch(ndxnorc,workstringrow) < 0 ) goto e2;

    delim = Tools.comVector.extractdelimiter;
    if ( delim != ' ' && delim !=  ',' ) goto e3;

    if ( Tools.ExtractForce(6) == -99999 ) return (-99999);

    workstringcolumn = Tools.comVector.extractstring;
    if ( Tools.IndexSearch(ndxnocc,workstringcolumn) < 0 ) goto e5;
    delim = Tools.comVector.extractdelimiter;
    if ( delim != ' ' && delim !=  ',' ) goto e6;

    param = Tools.ExtractForce(0);
    if ( param == -99999 ) return (-99999);
    if ( param != 3 && param != 4 ) goto e8;
    if ( Tools.comVector.extractdouble <= 0.0 ) goto e9;

    outdata[0] = Tools.comVector.extractdouble;

    m = 1;
    do
    {
     param = Tools.ExtractForce(0);
     if ( param == -99999 ) return (-99999);
     // A value beyond the expected count is caught before it is stored, so outdata never
     // overflows.
     if ( m >= n ) goto e10;
     if ( param != 3 && param != 4 ) goto e12;
     if ( Tools.comVector.extractdouble < 0.0 ) goto e13;

     outdata[m] = Tools.comVector.extractdouble;
     m = m + 1;

     delim = Tools.comVector.extractdelimiter;
    }
    while ( delim == ' ' || delim ==  ',' );

    if ( Tools.comVector.extractdelimiter != ';' ) goto e15;
    if ( m != n ) goto e14;

    bW1.Write(workstringrow);
    bW1.Write(workstringcolumn);

    m = 0;
    if ( 0 < n )
    do
    {
     bW1.Write(outdata[m]);
     m = m + 1;
    }
    while ( m < n );

    // dataoutcount counts these records together with MarginConvert's, so MarginSortMerge reads
    // all of them back.
    dataoutcount = dataoutcount + 1;
    // The dump reads outdata[0..4], so it expects at least four margin types.
    if ( Tools.comVector.parameter[5] == 428 )
    {
     objdebug = new object[9];
     objdebug[0] = workstringrow;
     objdebug[1] = workstringcolumn;
     objdebug[2] = outdata[0];
     objdebug[3] = outdata[1];
     objdebug[4] = outdata[2];
     objdebug[5] = outdata[3];
     objdebug[6] = outdata[4];
     objdebug[7] = outdata[n-2];
     objdebug[8] = outdata[n-1];
     Tools.PutNL(String.Format("row<{0}> col<{1}> pp<{2}> margin<{3} {4} {5} {6} ... {7} {8}>",objdebug));
    }
   }
   while ( Tools.ExtractForce(6) != -99999 );
  }
  // Reached when a read fails at the start of the section or between lines.
  return (-99999);

e0:
 if ( Tools.comVector.extractdelimiter != ';' )
 {
  Msg.ErrMc(428002);
  return (-99999);
 }
 return (0);

e1:
 Msg.ErrMc(428003);
 return (-99999);
e2:
 Msg.ErrMc(428004);
 return (-99999);
e3:
 Msg.ErrMc(428005);
 return (-99999);
e5:
 Msg.ErrMc(428006);
 return (-99999);
e6:
 Msg.ErrMc(428007);
 return (-99999);
e8:
 Msg.ErrMc(428008);
 return (-99999);
e9:
 Msg.ErrMc(428009);
 return (-99999);
e10:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(428010));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e12:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(428011));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e13:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(428012));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e14:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(428014));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
e15:
 Tools.PutNL(Msg.MsgString(165001));
 Msg.ErrComDisp(2);
 Tools.PutNL(Msg.MsgString(428013));
 Tools.comVector.parameter[3] = 1;
 return (-99999);
 }

}

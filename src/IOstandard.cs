/*
 * Implements the script's "input" and "output" statements, which move values between a delimited
 * text file and the program's variables. Input and Output first parse their statement with the
 * Edit methods. These read tokens through Tools.ExtractForce and fill the shared Root.ctt* control
 * table, one row per field entry counted by Root.cttposition, and then sort the rows by mode.
 * Input reads the file twice through one AFS object: Prepare fills index vectors with the distinct
 * strings of their columns, and SubmitInput stores each line into variable elements or into
 * subscript slots of Root.subscriptarea. Output steps through every combination of its declared
 * subscript ranges in SubmitOutput and writes one line per combination. Methods return -99999 on
 * failure and 0 on success, and the static fields carry state from parsing to execution.
 */
using System;

public class IOstandard
{
    /// <summary>
    /// Separator handed to AFS.SetForm; each statement parse resets it to the comma, and a
    /// fieldsep(...) clause replaces it.
    /// </summary>
    public static string fieldsep;
    /// <summary>
    /// File named in the datafile(...) clause; Input resolves it with Tools.FindFileName, while
    /// Output appends it to projfolderpath.
    /// </summary>
    public static string datafilename;
    /// <summary>
    /// Created anew by Input and by Output; Prepare, SubmitInput and SubmitOutput all use whichever
    /// instance was assigned last.
    /// </summary>
    public static AFS afs;
    /// <summary>
    /// Largest output field number seen while parsing; EditOutputStatement requires every number
    /// from 1 up to it to be used by some entry.
    /// </summary>
    public static int maxfieldnum;
    /// <summary>
    /// Counter that gives each output subscript field ('#n(...)') the next mode 1, 2, 3 and so on,
    /// so the ascending sort keeps those rows in declaration order ahead of variable rows (mode
    /// 1000).
    /// </summary>
    public static int modeseq;

    //***************************************************************
    //
    //      Input Statement
    //
    //***************************************************************
    //
    // input  [datafile(data.csv)]  [fieldsep(,)]
    //      #(1)         [1(1,)]    [var(j)]
    //      #(1)         [1(1,)]    [var(j,2)]  ...
    public static int /* STATUS */ Input()
    {
        // Parsing must succeed before any file is opened, because it leaves the control table in
        // Root.ctt* that Prepare and SubmitInput read.
        if (EditInputStatement() == -99999)
            return -99999;

        afs = new AFS();
        // The reader is closed whether Prepare succeeded or not. SubmitInput then reopens the file
        // for a second full pass, so index vectors are complete before any line is stored.
        int status = Prepare();
        afs.CloseRead();
        if (status == -99999)
            return -99999;

        status = SubmitInput();
        afs.CloseRead();

        // Any status other than -99999 is reported as 0.
        return (status != -99999 ? 0 : -99999);
    }

    /////ENTRY          /*  Statement  "input"  */
    public static int /* STATUS */ EditInputStatement()
    {
        // Parses the tokens after the input keyword: datafile(...) and fieldsep(...) clauses in
        // any order, each at most once, and field entries that begin with '(' or '#', each parsed
        // by EditInputVarField. As the checks here use them, ExtractForce status 2 is a name token
        // and status 1 a lone delimiter. After ';' the table is validated and sorted.
        int i;
        int j;
        int k;
        int m;
        int n;
        int tmp;
        int i_asnum;
        int i_maxmode;
        int i_temp;
        int status;
        int num_data;
        int num_fieldsep;

        status = 0;
        // Root.cttposition is both the number of rows parsed so far and the row EditInputVarField
        // writes next.
        Root.cttposition = 0;
        /* flag of input datafile(.csv) name */
        num_data = 0;
        /* flag of field separator */
        num_fieldsep = 0;
        // The keyword must be followed by a space delimiter. Every syntax error in this method
        // prints the same messages, sets parameter[3] to 1 and returns -99999.
        IOstandard.fieldsep = Tools.comVector.char_comma;

        /*--- input data file name---*/
        if (Tools.comVector.extractdelimiter != ' ') {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(2);
            Tools.PutNL(Msg.MsgString(361001));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }
        // The first token after the keyword enters the loop; each pass handles one clause or one
        // field entry, then reads the token that follows it.
        status = Tools.ExtractForce(0);
        if (status == -99999) return -99999;

        while (true) {
            if (status == 2) {  //name=str
                // The name goes through Tools.ConvertChar before it is compared with the clause
                // keywords.
                Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
                /*  datafile   */
                if (Tools.comVector.extractstring == "datafile") {
                    if (Tools.comVector.extractdelimiter != '(') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361002));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }
                    if (num_data > 0) {   // duplicated statement
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361003));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }
                    num_data = 1;
                    // ExtractForce(5) reads the file name, which must come back as a name token
                    // ending at ')'.
                    status = Tools.ExtractForce(5);
                    if (status == -99999) return -99999;
                    if (status != 2 || Tools.comVector.extractdelimiter != ')') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361004));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }

                    /* set datafile for input */
                    IOstandard.datafilename = Tools.comVector.extractstring;

                    /* check input data file exists */
                    if (Tools.FindFileName(2, IOstandard.datafilename) == -99999)
                        return -99999;

                    /*----trace dump---*/
                    if (Tools.comVector.parameter[5] == 361) {
                        Tools.PutNL("datafile<" + IOstandard.datafilename + ">");
                    }

                } else if (Tools.comVector.extractstring == "fieldsep") {    // fieldsep(c)
                    if (Tools.comVector.extractdelimiter != '(') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361005));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }
                    if (num_fieldsep > 0) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361006));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }
                    num_fieldsep = 1;

                    status = Tools.ExtractForce(0);
                    if (status == -99999) return -99999;
                    if (status != 1) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(361007));
                        Tools.comVector.parameter[3] = 1;
                        return -99999;
                    }
                    // If the token after '(' already ends at ')', the separator becomes a space.
                    // Otherwise the extracted character is kept, and a second lone-delimiter token
                    // ending at ')' must follow.
                    IOstandard.fieldsep = Tools.comVector.extractchar;
                    if (Tools.comVector.extractdelimiter == ')')
                        IOstandard.fieldsep = Tools.comVector.char_space;
                    else {
                        status = Tools.ExtractForce(0);
                        if (status == -99999) return -99999;
                        if (status != 1 || Tools.comVector.extractdelimiter != ')') {
                            Tools.PutNL(Msg.MsgString(165001));
                            Msg.ErrComDisp(2);
                            Tools.PutNL(Msg.MsgString(361008));
                            Tools.comVector.parameter[3] = 1;
                            return -99999;
                        }
                    }
                    /*----trace dump---*/
                    if (Tools.comVector.parameter[5] == 361) {
                        Tools.PutNL("fieldsep<" + IOstandard.fieldsep + ">");
                    }
                } else {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(361010));
                    Tools.comVector.parameter[3] = 1;
                    return -99999;
                }
            } else {
                // k holds the delimiter's character code; a field entry must start with '(' or
                // with '#'.
                k = Tools.comVector.extractdelimiter;
                //  #(1)[1(1,)][var(3)]       1st argument
                //  (1)[1(1,)][var(3)]        2nd, 3rd,, argument
                if (status != 1 || (k != '(' && k != '#')) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(361010));
                    Tools.comVector.parameter[3] = 1;
                    return -99999;
                }
                // EditInputVarField fills row Root.cttposition, and the count is increased only
                // after it succeeds.
                if (IOstandard.EditInputVarField() == -99999) return -99999;

                ++Root.cttposition;
                // Reaching parameter[63] is an error, so a statement holds at most parameter[63] -
                // 1 entries.
                if (Root.cttposition >= Tools.comVector.parameter[63]) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(0);
                    Tools.PutNL(Msg.MsgString(361009));
                    Tools.comVector.parameter[3] = 1;
                    return -99999;
                }
            }
            // A name token (status 2) goes straight back to the clause branch. A lone delimiter
            // decides what follows: ';' ends the statement, and '(', '#' or ',' continue.
            status = Tools.ExtractForce(0);
            if (status == -99999) return -99999;
            if (status != 2) {
                k = Tools.comVector.extractdelimiter;
                // ';' is the only normal exit from the loop.
                if (status == 1 && k == ';') break;
                if (status != 1 || (k != '(' && k != '#' && k != ',')) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(361011));
                    Tools.comVector.parameter[3] = 1;
                    return -99999;
                }
                // A comma is consumed by one more extraction. '(' and '#' stay as the current
                // token for the entry branch.
                if (k == ',') {
                    status = Tools.ExtractForce(0);
                    if (status == -99999) return -99999;
                }
            }
        }

        // A datafile clause is required; fieldsep is optional and keeps the comma.
        if (num_data == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(361012));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }
        // At least one field entry is required.
        if (Root.cttposition == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(3617013));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }

        /* every subscript # referred must be defined by a field */
        for (i = 0; i < Root.cttposition; ++i) {
            // Only mode 0 rows carry subscripts. A positive cttsubsnum is a #n reference and must
            // match some row's cttsubsvarnum; zero (row counter) and negative values (fixed
            // positions) need no defining row.
            if (Root.cttmode[i] != 0) continue;
            m = Root.ndxdim[Root.cttvarndxpos[i]];
            for (k = 0; k < m; ++k) {
                n = Root.cttsubsnum[i, k];
                if (n <= 0) continue;
                for (j = 0; j < Root.cttposition; ++j) {
                    if (n == Root.cttsubsvarnum[j]) break;
                }
                // For example, a field written var[#2] with no '#2(' entry anywhere in the
                // statement leaves j equal to cttposition and reports "#2".
                if (j >= Root.cttposition) {
                    Msg.ErrMsg1(361014, "#" + n);
                    return -99999;
                }
            }
        }

        //-------- sort the variable list by 'Root.cttmode' in descending order ---
        for (i = 0; i < Root.cttposition - 1; ++i) {
            // Selection sort by mode, largest first, so rows of modes 5, 4 and 3 lead, then 2 and
            // 1, then 0. Prepare stops at the first row below 3. SubmitInput needs
            // subscript-setting rows ahead of data rows on each line.
            i_maxmode = i;
            i_temp = Root.cttmode[i];
            for (k = i + 1; k < Root.cttposition; ++k) {
                if (i_temp < Root.cttmode[k]) {
                    i_maxmode = k;
                    i_temp = Root.cttmode[k];
                }
            }
            if (i != i_maxmode) {
                // All parallel row arrays, including the parameter[9] subscript columns of
                // cttsubsnum, must be swapped together; otherwise a row's mode would pair with
                // another row's field number or variable.
                m = Tools.comVector.parameter[9];
                tmp = Root.cttmode[i_maxmode];
                Root.cttmode[i_maxmode] = Root.cttmode[i];
                Root.cttmode[i] = tmp;
                tmp = Root.cttsubsvarnum[i_maxmode];
                Root.cttsubsvarnum[i_maxmode] = Root.cttsubsvarnum[i];
                Root.cttsubsvarnum[i] = tmp;
                tmp = Root.cttfieldnum[i_maxmode];
                Root.cttfieldnum[i_maxmode] = Root.cttfieldnum[i];
                Root.cttfieldnum[i] = tmp;
                tmp = Root.cttvarndxpos[i_maxmode];
                Root.cttvarndxpos[i_maxmode] = Root.cttvarndxpos[i];
                Root.cttvarndxpos[i] = tmp;
                for (k = 0; k < m; ++k) {
                    tmp = Root.cttsubsnum[i_maxmode, k];
                    Root.cttsubsnum[i_maxmode, k] = Root.cttsubsnum[i, k];
                    Root.cttsubsnum[i, k] = tmp;
                }
            }
        }
        // Trace dump when parameter[5] is 361; mode 0 rows also print their dimension sizes and
        // subscript codes.
        if (Tools.comVector.parameter[5] == 361) {
            for (i = 0; i < Root.cttposition; ++i) {
                i_asnum = Root.cttvarndxpos[i];
                Tools.PutNL("mode<" + Root.cttmode[i] + "> subs<" + Root.cttsubsvarnum[i] + "> fn<" +
                    Root.cttfieldnum[i] + "> vtype<" + Root.ndxvartype[i_asnum] + "> bpos<" +
                    Root.ndxbeginpos[i_asnum] + "> vn<" + i_asnum + "> dim<" + Root.ndxdim[i_asnum] + ">");
                if (Root.cttmode[i] == 0) {
                    Tools.Put("  <");
                    for (k = 0; k < Root.ndxdim[i_asnum]; ++k) {
                        Tools.Put("" + Root.ndxarraysz[i_asnum, k]);
                        if (k < Root.ndxdim[i_asnum] - 1)  Tools.Put(",");
                        else Tools.Put(">");
                    }
                    Tools.Put("  <");
                    for (k = 0; k < Root.ndxdim[i_asnum]; ++k) {
                        Tools.Put("#" + Root.cttsubsnum[i, k]);
                        if (k < Root.ndxdim[i_asnum] - 1)  Tools.Put(",");
                        else Tools.Put(">");
                    }
                    Tools.PutNL("");
                }
            }
        }
        return 0;
    }

    /////ENTRY

    public static int /* STATUS */ EditInputVarField()
    {
        // Parses one field entry into row Root.cttposition and sets its mode. '#n(f)' gives mode
        // 1, '#n(f, v)' or '#n(f, v, a|d|u)' gives 3, 4 or 5, '(f, index(v))' gives 2, and '(f,
        // v[s1, s2, ...])' gives 0. Errors are reported through Msg.ErrMc or Msg.ErrMb and return
        // -99999.
        int i;
        int j;
        int k;
        int m;
        int n;
        int dim;
        int m1;
        int status;
        int i_asnum;
        int dim_counter;
        string string1;

        /*--- activate data field entry part ---*/
        /* get field number and init subscript of field referd */
        Root.cttsubsvarnum[Root.cttposition] = 0;
        // The row may still hold values from an earlier statement, so its subscript number,
        // variable position and all parameter[9] subscript columns are cleared first.
        Root.cttvarndxpos[Root.cttposition] = 0;
        for (n = 0; n < Tools.comVector.parameter[9]; ++n)
            Root.cttsubsnum[Root.cttposition, n] = 0;

        /* get subscript # (only for referd) */
        if (Tools.comVector.extractdelimiter == '#') {
            // '#n' must be an integer from 1 to parameter[53], followed by '(', and not already
            // defined by an earlier row. It makes this row the definer of subscript #n.
            status = Tools.ExtractForce(0);
            if (status == -99999) return -99999;
            if (status != 3) { Msg.ErrMc(363001); return -99999; }
            if (Tools.comVector.extractdelimiter != '(') { Msg.ErrMc(363002); return -99999; }
            if (Tools.comVector.extractint32 <= 0) { Msg.ErrMc(363003); return -99999; }
            if (Tools.comVector.extractint32 > Tools.comVector.parameter[53]) { Msg.ErrMc(363004); return -99999; }
            for (i = 0; i < Root.cttposition; ++i) {
                if (Root.cttsubsvarnum[i] == Tools.comVector.extractint32) {
                    Msg.ErrMc(363005);
                    return -99999;
                }
            }
            Root.cttsubsvarnum[Root.cttposition] = Tools.comVector.extractint32;
        }
        /* get field number */
        status = Tools.ExtractForce(0);
        // The field number is the 1-based column and must be positive and unused by earlier rows.
        if (status == -99999) return -99999;
        if (status != 3) { Msg.ErrMc(363006); return -99999; }
        if (Tools.comVector.extractint32 <= 0) { Msg.ErrMc(363007); return -99999; }

        /* check double use of the same input column to any variable */
        for (i = 0; i < Root.cttposition; ++i) {
            if (Root.cttfieldnum[i] == Tools.comVector.extractint32) {
                Msg.ErrMc(363008);
                return -99999;
            }
        }

        //----- set field number to openfield
        Root.cttfieldnum[Root.cttposition] = Tools.comVector.extractint32;

        // ')' right after the field number ends a mode 1 entry: the column's integer becomes
        // subscript #n's value. This form is rejected when no '#n' came first.
        k = Tools.comVector.extractdelimiter;
        if (k == ')')
        {
            if (Root.cttsubsvarnum[Root.cttposition] == 0)
            {
                Msg.ErrMc(363009);
                return -99999;
            }
            Root.cttmode[Root.cttposition] = 1;
            return 0;
        }
        if (k != ',' && k != ' ')
        {
            Msg.ErrMc(363010);
            return -99999;
        }
        status = Tools.ExtractForce(0);
        if (status == -99999) return -99999;
        if (status != 2)
        {
            Msg.ErrMc(363011);
            return -99999;
        }
        string1 = Tools.ConvertChar(Tools.comVector.extractstring);

        //*** index(x) reference
        if (string1 == "index" && Tools.comVector.extractdelimiter == '(')
        {
            // index(v) form: v must be a one-dimension string variable (vartype 2, dim 1). Each
            // line's text in this column is then looked up in v.
            status = Tools.ExtractForce(0);
            if (status == -99999) return -99999;
            if (status != 2)
            {
                Msg.ErrMc(363012);
                return -99999;
            }
            string1 = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
            for (m1 = 0; m1 < Tools.comVector.parameter[37]; ++m1)
            {
                if (Root.ndxindexname[m1] == string1) break;
            }
            if (m1 >= Tools.comVector.parameter[37])
            {
                Msg.ErrMc(363013);
                return -99999;
            }

            //--- vectored data field ---
            if (Root.ndxvartype[m1] == 2 && Root.ndxdim[m1] == 1)
            {
                if (Tools.comVector.extractdelimiter != ')')
                {
                    Msg.ErrMc(363015);
                    return -99999;
                }
                // Mode 2 row: cttvarndxpos points at v itself, and the row stores a lookup result
                // rather than data.
                Root.cttmode[Root.cttposition] = 2;
                Root.cttvarndxpos[Root.cttposition] = m1;
                Root.cttsubsnum[Root.cttposition, 0] = 0;
                status = Tools.ExtractForce(0);
                if (status == -99999) return -99999;
                if (status != 1 || Tools.comVector.extractdelimiter != ')')
                {
                    Msg.ErrMc(363016);
                    return -99999;
                }
                return 0;
            }
            Msg.ErrMc(363014);
            return -99999;
        }

        //*** find variable name
        string1 = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
        // Variables are found by the "V:" prefix plus the converted name in Root.ndxindexname,
        // scanning the first parameter[37] entries.
        for (i_asnum = 0; i_asnum < Tools.comVector.parameter[37]; ++i_asnum)
        {
            if (Root.ndxindexname[i_asnum] == string1) break;
        }
        if (i_asnum >= Tools.comVector.parameter[37])
        {
            Msg.ErrMc(363017);
            return -99999;
        }

        Root.cttvarndxpos[Root.cttposition] = i_asnum;
        dim = Root.ndxdim[i_asnum];
        if (dim > 0)
        {
            dim_counter = 0;
            do
            {
                Root.cttsubsnum[Root.cttposition, dim_counter] = 0;
                ++dim_counter;
            } while (dim > dim_counter);
        }
        /*--if self field --*/
        if (Root.cttsubsvarnum[Root.cttposition] > 0)
        {
            // With a '#n' prefix the variable must be a one-dimension string variable. Prepare
            // fills it with the column's distinct strings, and SubmitInput turns each line's text
            // into a position stored as subscript #n.
            if (Root.ndxvartype[i_asnum] != 2 || Root.ndxdim[i_asnum] != 1)
            {
                Msg.ErrMc(363018);
                return -99999;
            }
            // A ')' here selects mode 3 (ascending) by default.
            k = Tools.comVector.extractdelimiter;
            if (k == ')')
            {
                Root.cttmode[Root.cttposition] = 3;
                return 0;
            }
            if (k != ',' && k != ' ')
            {
                Msg.ErrMc(363019);
                return -99999;
            }
            status = Tools.ExtractForce(0);
            if (status == -99999) return -99999;
            if (status != 2)
            {
                Msg.ErrMc(363020);
                return -99999;
            }
            string1 = Tools.ConvertChar(Tools.comVector.extractstring);
            // m1 starts at -1: "a"/"ascend" gives 3, "d"/"descend" gives 4, "u"/"unchange" gives
            // 5, and any other word is rejected.
            m1 = -1;
            if (string1 == "a" || string1 == "ascend")
                m1 = 3;
            if (string1 == "d" || string1 == "descend")
                m1 = 4;
            if (string1 == "u" || string1 == "unchange")
                m1 = 5;
            else if (m1 < 0)
            {
                Msg.ErrMc(363021);
                return -99999;
            }
            Root.cttmode[Root.cttposition] = m1;
            if (Tools.comVector.extractdelimiter != ')')
            {
                Msg.ErrMc(363022);
                return -99999;
            }
            return 0;
        }

        /*   mode 0   */
        Root.cttmode[Root.cttposition] = 0;

        /*---all parenthesis expression---*/
        if (Tools.comVector.extractdelimiter != '[')
        {
            Msg.ErrMc(363023);
            return -99999;
        }
        // Reads one subscript per dimension up to ']'. Each is stored as a positive #n reference,
        // as 0 for the line counter, or as the negated 1-based position. For example, literal 3 is
        // stored as -3, which SubmitInput turns into zero-based 2.
        status = Tools.ExtractForce(0);
        if (status == -99999) return -99999;
        j = 0;
        while (j < dim)
        {
            if (status == 1)
            {
                k = Tools.comVector.extractdelimiter;
                // '#m' refers to subscript #m; m must be a non-negative integer no larger than
                // parameter[53].
                if (k == '#')
                {
                    status = Tools.ExtractForce(0);
                    if (status == -99999) return -99999;
                    if (status != 3) { Msg.ErrMc(363024); return -99999; }
                    m = Tools.comVector.extractint32;
                    if (m < 0) { Msg.ErrMc(363025); return -99999; }
                    // #0 means "current line number" and is allowed only for one-dimension
                    // variables. For a string variable it also sets ndxorder to 0.
                    if (m == 0)
                    {
                        if (dim != 1) { Msg.ErrMc(363026); return -99999; }
                        if (Root.ndxvartype[i_asnum] == 2)
                            Root.ndxorder[i_asnum] = 0;
                    }
                    i = Tools.comVector.extractint32;
                    if (i > Tools.comVector.parameter[53]) { Msg.ErrMc(363027); return -99999; }
                    Root.cttsubsnum[Root.cttposition, j] = i;
                }
                else if (k == '$')
                {
                    /* column field */
                    status = Tools.ExtractForce(6);
                    if (status == -99999) return -99999;
                    if (status != 2) { Msg.ErrMb(363028); return -99999; }
                    // '$' form: the name comes from ExtractForce(6). cttdimcount, cttdim,
                    // cttsectable and cttmrctype are set before Tools.IndexDollar, which returns
                    // the position.
                    Root.cttdimcount = j;
                    Root.cttdim[Root.cttposition] = dim;
                    if (Root.ndxmrctype[i_asnum] > 0) {
                        Root.cttsectable[Root.cttposition] = Root.ndxstring[i_asnum];
                        Root.cttmrctype[Root.cttposition] = Root.ndxmrctype[i_asnum];
                    } else {
                        // Without an ndxmrctype of its own, the table string is taken from the
                        // "A:assumed_st_" entry when it exists. The type becomes 303 for one
                        // dimension, 313 for two and 0 otherwise.
                        Root.cttsectable[Root.cttposition] = "";
                        for (n = 0; n < Tools.comVector.parameter[37]; ++n) {
                            if (Root.ndxindexname[n] == "A:assumed_st_")
                                Root.cttsectable[Root.cttposition] = Root.ndxstring[n];
                        }
                        Root.cttmrctype[Root.cttposition] = 0;
                        if (dim == 1) Root.cttmrctype[Root.cttposition] = 303;
                        else if (dim == 2) Root.cttmrctype[Root.cttposition] = 313;
                    }
                    Tools.comVector.extractint32 = Tools.IndexDollar();
                    if (Tools.comVector.extractint32 == -99999) return -99999;
                    i = Tools.comVector.extractint32;
                    // Positions up to the dimension size are accepted, since they are 1-based.
                    if (i > Root.ndxarraysz[i_asnum, j]) { Msg.ErrMc(363029); return -99999; }
                    Root.cttsubsnum[Root.cttposition, j] = -i;
                }
                else
                {
                    Msg.ErrMb(363038);
                    return -99999;
                }
            }
            else if (status == 3)
            {
                //   Set row numbers or column numbers by numerical values
                i = Tools.comVector.extractint32;
                // An integer literal is taken as a fixed 1-based position.
                if (i > Root.ndxarraysz[i_asnum, j]) { Msg.ErrMc(363030); return -99999; }
                Root.cttsubsnum[Root.cttposition, j] = -i;
            }
            else
            {
                if (status != 2) { Msg.ErrMb(363038); return -99999; }
                string1 = Tools.ConvertChar(Tools.comVector.extractstring);
                if (string1 == "index" && Tools.comVector.extractdelimiter == '(')
                {
                    //    Set row numbers or column numbers by index functions
                    k = Tools.IndexFunction();
                    // index(...) inside a subscript: Tools.IndexFunction and Tools.IndexSearch
                    // yield a position, and a negative result aborts without a message here.
                    if (k == -99999) return -99999;
                    Tools.comVector.extractint32 = Tools.IndexSearch(k, Tools.comVector.tempstring1);
                    i = Tools.comVector.extractint32;
                    if (i == -99999) return -99999;
                    if (i < 0) return -99999;
                    if (Tools.ExtractForce(0) == -99999) return -99999;
                    i = Tools.comVector.extractint32;
                    if (i > Root.ndxarraysz[i_asnum, j]) { Msg.ErrMc(363032); return -99999; }
                    Root.cttsubsnum[Root.cttposition, j] = -i;
                }
                else
                {
                    // Any other name must be a scalar integer variable; its current value, which
                    // must be positive, is used as a fixed position.
                    string1 = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
                    for (k = 0; k < Tools.comVector.parameter[37]; ++k)
                    {
                        if (Root.ndxindexname[k] == string1) break;
                    }
                    if (k >= Tools.comVector.parameter[37]) { Msg.ErrMc(363033); return -99999; }
                    if (Root.ndxvartype[k] != 3) { Msg.ErrMc(363034); return -99999; }
                    if (Root.ndxdim[k] != 0) { Msg.ErrMc(363035); return -99999; }
                    Tools.comVector.extractint32 = (int) Root.int64data[Root.ndxbeginpos[k]];
                    if (Tools.comVector.extractint32 <= 0) { Msg.ErrMc(363036); return -99999; }
                    i = Tools.comVector.extractint32;
                    if (i > Root.ndxarraysz[i_asnum, j]) { Msg.ErrMc(363037); return -99999; }
                    Root.cttsubsnum[Root.cttposition, j] = -i;
                }
            }
            // j counts subscripts read; ']' ends the list early, and any delimiter other than ','
            // or a space is an error.
            ++j;
            k = Tools.comVector.extractdelimiter;
            if (k == ']')
                break;
            if (k != ',' && k != ' ')
            {
                Msg.ErrMc(363039);
                return -99999;
            }
            status = Tools.ExtractForce(0);
            if (status == -99999) return -99999;
        }
        // The count must equal the variable's dimension. For example, two subscripts for a
        // three-dimension variable stop at ']' with j equal to 2 and fail.
        if (j != dim)
        {
            Msg.ErrMc(363040);
            return -99999;
        }
        status = Tools.ExtractForce(0);
        if (status == -99999)
        {
            return -99999;
        }
        // The entry must close with ')' after ']'.
        if (status == 1 && Tools.comVector.extractdelimiter == ')')
        {
            return 0;
        }
        Msg.ErrMc(363041);
        return -99999;
    }

    ////ENTRY           /* prepare input data in buffer */
    //
    public static int /* STATUS */ Prepare()
    {
        // First pass over the data file, only for rows of modes 3, 4 and 5. Each such variable is
        // emptied, then filled with the distinct strings of its column. The strings are kept in
        // ascending order, descending order or order of first appearance, so SubmitInput can map
        // each line's text to a position.
        int i;
        int j;
        int k;
        int m;
        int n;
        int n1;
        int op;
        int num;
        int num_comp;
        int num_order;
        int line;
        int status;
        int i_avrefer;
        long t;
        string string1;
        long[] pointer = new long[Root.cttposition];

        /*     search the original data file */
        if (Tools.FindFileName(2, IOstandard.datafilename) == -99999)
            return -99999;

        // Open file
        if (IOstandard.afs.OpenRead(Tools.comVector.extractstring2) == -99999)
            return (-99999);

        // After the descending sort, rows of modes 3 to 5 form the leading block. The loop stops
        // at the first lower mode, and num_order is both the count and each row's string slot in
        // the reader buffer.
        num_order = 0;
        for (i = 0; i < Root.cttposition; ++i) {
            op = Root.cttmode[i];
            if (op < 3) break;
            // Packed column code: the field number times Hmillion, plus 20000000 for the string
            // band, plus the slot. For example, field 4 in slot 1 gives 4*Hmillion + 20000001.
            pointer[num_order] = Root.cttfieldnum[i] * Tools.comVector.Hmillion + num_order + 20000000L;
            Root.cttbufferpos[i] = num_order;
            // ndxelement counts filled elements, so zero starts the list empty. The ndxorder codes
            // 301, 304 and 318 record modes 3, 4 and 5.
            Root.ndxelement[Root.cttvarndxpos[i]] = 0;
            if (op == 3)
                Root.ndxorder[Root.cttvarndxpos[i]] = 301;
            else if (op == 4)
                Root.ndxorder[Root.cttvarndxpos[i]] = 304;
            else if (op == 5)
                Root.ndxorder[Root.cttvarndxpos[i]] = 318;
            ++num_order;
        }
        // With no index-vector rows, no pass is made; Input still closes the reader.
        if (num_order == 0)
            return 0;

        // Bubble sort, repeated until a pass makes no swap, so SetForm receives the packed codes
        // in ascending order.
        n = num_order - 1;
        do {
            j = 0;
            for (i = 0; i < n; ++i) {
                t = pointer[i];
                if (t > pointer[i + 1]) {
                    pointer[i] = pointer[i + 1];
                    pointer[i + 1] = t;
                    j = 1;
                }
            }
        } while (j == 1);

        // Only string slots are requested, one per index-vector row.
        if (IOstandard.afs.SetForm(num_order, 0, 0, IOstandard.fieldsep, pointer) < 0)
            return (-99999);

        // ReadData returns 0 for a line read and a positive value at the end of the file, which is
        // success. A negative value leaves the loop and makes the method return -99999.
        status = IOstandard.afs.ReadData();
        while (status >= 0)
        {
            if (status > 0)
                return 0;
            line = IOstandard.afs.afsline;
            if (line % 10000 == 0)
            {
                if (line == 10000)
                {
                    Tools.PutNL(" <file : " + IOstandard.datafilename + ">  <preparation>");
                }
                Tools.PutNL("  Input data line : " + IOstandard.afs.afsline);
            }
            // For each index row, string1 is its column text, i_avrefer is the variable's first
            // element in Root.stringdata, and the search covers filled elements j to m, where m is
            // -1 when the list is empty.
            for (n1 = 0; n1 < num_order; ++n1) {
                op = Root.cttmode[n1];
                string1 = IOstandard.afs.afsstringdata[Root.cttbufferpos[n1]];
                k = Root.cttvarndxpos[n1];
                i_avrefer = Root.ndxbeginpos[k];
                j = 0;
                m = Root.ndxelement[k] - 1;
                if (op == 3) {
                    /* ascending */
                    if (m > 3) {
                        // Narrows [j, m] by halving while the gap exceeds 3: in ascending order a
                        // larger string moves j up, otherwise m moves down. string.Compare(string,
                        // string) uses culture-sensitive ordering.
                        do {
                            num = (m + j) / 2;
                            if (string.Compare(string1, Root.stringdata[num + i_avrefer]) > 0) {
                                j = num;
                            } else {
                                m = num;
                            }
                        } while (m - j > 3);
                    }
                    // A linear scan finds the first element not less than string1. When the list
                    // is empty the loop does not run, and the initial 1 keeps the insertion from
                    // being treated as a duplicate.
                    num_comp = 1;
                    for (i = j; i <= m; ++i) {
                        num_comp = string.Compare(string1, Root.stringdata[i + i_avrefer]);
                        if (num_comp <= 0)
                            break;
                    }
                    // An equal element means the string is already present, so the line adds
                    // nothing.
                    if (i <= m && num_comp == 0)
                        continue;
                    // The capacity is the first dimension size; a full list is an error reported
                    // with the name minus its two-character prefix.
                    if (Root.ndxelement[k] >= Root.ndxarraysz[k, 0]) {
                        Msg.ErrMsg1(364001, Root.ndxindexname[k].Remove(0, 2));
                        return (-99999);
                    }
                    // Elements from i upward shift one place to make room. For example, inserting
                    // "banana" into [apple, cherry] stops at i = 1, moves cherry to 2, puts banana
                    // at 1 and sets the count to 3.
                    for (n = Root.ndxelement[k] - 1; n >= i; --n) {
                        Root.stringdata[i_avrefer + 1 + n] = Root.stringdata[n + i_avrefer];
                    }
                    Root.stringdata[i + i_avrefer] = string1;

                    ++Root.ndxelement[k];

                } else if (op == 4) {
                    /* descending */
                    if (m > 3) {
                        do {
                            num = (m + j) / 2;
                            if (string.Compare(string1, Root.stringdata[num + i_avrefer]) < 0) {
                                j = num;
                            } else {
                                m = num;
                            }
                        } while (m - j > 3);
                    }
                    // The descending mirror: smaller strings move j up, and the scan stops at the
                    // first element not greater than string1.
                    num_comp = -1;
                    for (i = j; i <= m; ++i) {
                        num_comp = string.Compare(string1, Root.stringdata[i + i_avrefer]);
                        if (num_comp >= 0)
                            break;
                    }
                    if (i <= m && num_comp == 0)
                        continue;
                    if (Root.ndxelement[k] >= Root.ndxarraysz[k, 0]) {
                        Msg.ErrMsg1(364002, Root.ndxindexname[k].Remove(0, 2));
                        return (-99999);
                    }
                    for (n = Root.ndxelement[k] - 1; n >= i; --n) {
                        Root.stringdata[i_avrefer + 1 + n] = Root.stringdata[n + i_avrefer];
                    }
                    Root.stringdata[i + i_avrefer] = string1;

                    ++Root.ndxelement[k];
                } else if (op == 5)
                {
                    /* order of appearance */
                    for (i = 0; i <= m; ++i) {
                        // Order of appearance: a linear search for an equal string. When none is
                        // found, i ends at m + 1, which equals the count, so the string is
                        // appended.
                        if (string.Compare(string1, Root.stringdata[i + i_avrefer]) == 0)
                            break;
                    }
                    if (i <= m)
                        continue;
                    if (Root.ndxelement[k] >= Root.ndxarraysz[k, 0]) {
                        Msg.ErrMsg1(364003, Root.ndxindexname[k].Remove(0, 2));
                        return (-99999);
                    }
                    Root.stringdata[i + i_avrefer] = string1;

                    ++Root.ndxelement[k];
                }
            }
            status = IOstandard.afs.ReadData();
        }
        // Reached only when ReadData returned a negative status.
        return (-99999);
    }

    ////ENTRY         /*    Submit  input  statement    */
    public static int /* STATUS */ SubmitInput()
    {
        // Second pass: gives every row a reader slot, then for each line stores data rows into
        // variable elements and subscript rows into Root.subscriptarea.
        int i;
        int j;
        int k;
        int m;
        int n;
        int vtype;
        int mm;
        int subsvalue;
        int line;
        int status;
        long t;

        long[] pointer = new long[Root.cttposition];
        // Separate slot counters for the string, integer and real buffers of the reader.
        int relnum_quan = 0;
        int relnum_qual = 0;
        int relnum_back = 0;

        /* get internal pointer quantitative , qualitative and back relative variable */
        for (k = 0; k < Root.cttposition; ++k) {
            // Mode 0 rows take a slot by variable type (2 string, 3 integer, 4 real), mode 1 rows
            // an integer slot, and modes 2 to 5 a string slot. The bands 20000000, 30000000 and
            // 40000000 mark the buffer kind in the packed code.
            n = Root.cttmode[k];
            m = Root.cttvarndxpos[k];
            if (n == 0) {
                vtype = Root.ndxvartype[m];
                if (vtype == 2) {
                    pointer[k] = Root.cttfieldnum[k] * Tools.comVector.Hmillion + relnum_qual + 20000000L;
                    Root.cttbufferpos[k] = relnum_qual;
                    ++relnum_qual;
                } else if (vtype == 3) {
                    pointer[k] = Root.cttfieldnum[k] * Tools.comVector.Hmillion + relnum_quan + 30000000L;
                    Root.cttbufferpos[k] = relnum_quan;
                    ++relnum_quan;
                } else if (vtype == 4) {
                    pointer[k] = Root.cttfieldnum[k] * Tools.comVector.Hmillion + relnum_back + 40000000L;
                    Root.cttbufferpos[k] = relnum_back;
                    ++relnum_back;
                }
            } else if (n == 1) {
                pointer[k] = Root.cttfieldnum[k] * Tools.comVector.Hmillion + relnum_quan + 30000000L;
                Root.cttbufferpos[k] = relnum_quan;
                ++relnum_quan;
            } else if (n >= 2) {
                pointer[k] = Root.cttfieldnum[k] * Tools.comVector.Hmillion + relnum_qual + 20000000L;
                Root.cttbufferpos[k] = relnum_qual;
                ++relnum_qual;
            }
        }
        // Bubble sort of the packed codes into ascending order, repeated until a pass makes no
        // swap.
        do {
            j = 0;
            for (i = 0; i < Root.cttposition - 1; ++i) {
                if (pointer[i] > pointer[i + 1]) {
                    t = pointer[i];
                    pointer[i] = pointer[i + 1];
                    pointer[i + 1] = t;
                    j = 1;
                }
            }
        } while (j == 1);

        /*       prepare  input field  */
        if (IOstandard.afs.OpenRead(Tools.comVector.extractstring2) == -99999)
            return (-99999);

        // The file path left in extractstring2 by Prepare's FindFileName call is reused for this
        // reopen.
        if (IOstandard.afs.SetForm(relnum_qual, relnum_quan, relnum_back, IOstandard.fieldsep, pointer) < 0)
            return (-99999);

        status = IOstandard.afs.ReadData();
        // mm counts data lines from 0, and #0 subscripts take this value.
        mm = -1;
        while (status >= 0)
        {
            if (status > 0)
                return 0;
            line = IOstandard.afs.afsline;
            // print reading data line#
            if (line % 10000 == 0)
            {
                if (line == 10000)
                {
                    Tools.PutNL(" <file : " + IOstandard.datafilename + ">");
                }
                Tools.PutNL("  Input data line : " + IOstandard.afs.afsline);
            }
            ++mm;
            // Rows run in sorted order, so subscript rows of modes 5 to 1 update their slots
            // before mode 0 rows use them on the same line.
            for (int var_i = 0; var_i < Root.cttposition; ++var_i)
            {
                int mode = Root.cttmode[var_i];
                int asnum = Root.cttvarndxpos[var_i];
                int buffer_pos = Root.cttbufferpos[var_i];

                if (mode == 0)
                {
                    int vartype = Root.ndxvartype[asnum];
                    int dim = Root.ndxdim[asnum];
                    int begin_pos = Root.ndxbeginpos[asnum];
                    int total_element = 1;
                    int index_becomes = 0;
                    // Column-major offset: each subscript is multiplied by the product of the
                    // earlier dimension sizes. For example, sizes [4,5] with zero-based subscripts
                    // (2,3) give 2 + 3*4 = 14.
                    for (int element_index = 0; element_index < dim; ++element_index)
                    {
                        int subsnum = Root.cttsubsnum[var_i, element_index];
                        if (subsnum > 0)
                        {
                            // Subscript slots sit at parameter[66] + n and hold 1-based values,
                            // hence the -1.
                            subsvalue = Root.subscriptarea[Tools.comVector.parameter[66] + subsnum] - 1;
                        }
                        else if (subsnum == 0)
                        {
                            subsvalue = mm;
                        }
                        else
                        {
                            // A fixed position stored as -i becomes zero-based i - 1; for example,
                            // -3 gives 2.
                            subsvalue = (-1) - subsnum;
                        }
                        int ref_ndxarraysz_var = Root.ndxarraysz[asnum, element_index];
                        // A subscript at or beyond the dimension size aborts with a message giving
                        // the line, subscript and variable name.
                        if (subsvalue >= ref_ndxarraysz_var)
                        {
                            string string1 = string.Format(" dadaline:{0} 添字値 #{1}={2} は変数{3} の領域を超えた",
                                IOstandard.afs.afsline, Root.cttsubsnum[var_i, element_index], subsvalue,
                                Root.ndxindexname[asnum].Remove(0, 2));
                            Msg.ErrMsg1(365001, string1);
                            return -99999;
                        }
                        index_becomes = (subsvalue) * total_element + index_becomes;
                        total_element = ref_ndxarraysz_var * total_element;
                    }
                    // 2: character, 3: integer, 4: real
                    if (vartype == 2)
                        Root.stringdata[index_becomes + begin_pos] = IOstandard.afs.afsstringdata[buffer_pos];
                    else if (vartype == 3)
                        Root.int64data[index_becomes + begin_pos] = IOstandard.afs.afsint64data[buffer_pos];
                    else if (vartype == 4)
                        Root.doubledata[index_becomes + begin_pos] = IOstandard.afs.afsdoubledata[buffer_pos];
                } else if (mode == 1) {
                    // Mode 1 stores the column's integer unchanged into the slot of subscript #n.
                    subsvalue = (int)IOstandard.afs.afsint64data[buffer_pos];
                    Root.subscriptarea[Root.cttsubsvarnum[var_i] + Tools.comVector.parameter[66]] = subsvalue;
                } else if (mode >= 2) {
                    string string1 = IOstandard.afs.afsstringdata[buffer_pos];
                    // Modes 2 to 5 look the text up in the index vector and store the position
                    // found. A negative result aborts without a message here.
                    j = Tools.IndexSearch(asnum, string1);
                    if (j == -99999)
                        return -99999;
                    if (j < 0)
                        return -99999;
                    Root.subscriptarea[Root.cttsubsvarnum[var_i] + Tools.comVector.parameter[66]] = j;
                }
            }

            /* read next data of field */
            status = IOstandard.afs.ReadData();
        }
        return -99999;
    }

    /////ENTRY
    public static int /* STATUS */ Output()
    {

        // Parsing comes first. SubmitOutput then writes through a fresh AFS, which is closed
        // whatever the result.
        if (EditOutputStatement() == -99999)
            return (-99999);

        afs = new AFS();
        int status = SubmitOutput();
        afs.CloseWrite();
        return (status != -99999 ? 0 : -99999);
    }

    //***************************************************************
    //
    //      Output Statement
    //
    //***************************************************************
    //
    // output  [datafile(data.csv)]  [fieldsep(,)]
    //          [2(0,0-0,5)]    [var(component,2,2)]
    //          [3(4,1-4,3)]    [var(subs,0,3)]
    //
    /////ENTRY          /*  Statement  "output"  */
    public static int /* STATUS */ EditOutputStatement()
    {
        // Resetting modeseq restarts subscript-field modes at 1 for this statement.
        modeseq = 0;
        int k;
        int j;
        int i;
        int n;
        int m;
        int mm;
        int tmp;
        int num_order;
        int num_data;
        int num_fieldsep;

        Tools.comVector.parameter[67] = Tools.comVector.parameter[66] + 110;

        // set fn fieldnumber not set
        maxfieldnum = 0;

        Root.cttposition = 0;
        // datafilename not opened
        num_data = 0;
        // fieldsep not given
        num_fieldsep = 0;

        // Same clause loop and error pattern as the input statement, with message group 367 and
        // trace code 367.
        IOstandard.fieldsep = Tools.comVector.char_comma;

        /*--- output data file name---*/
        if (Tools.comVector.extractdelimiter != ' ') {
            /* disp error */
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(2);
            Tools.PutNL(Msg.MsgString(367001));
            Tools.comVector.parameter[3] = 1;
            return (-99999);
        }
        k = Tools.ExtractForce(0);
        if (k == -99999) return (-99999);
        while (true) {
            if (k == 2) {
                Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
                if (Tools.comVector.extractstring == "datafile") {
                    if (Tools.comVector.extractdelimiter != '(') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367002));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    if (num_data > 0) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367003));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    num_data = 1;
                    k = Tools.ExtractForce(5);
                    if (k == -99999) return (-99999);
                    if (k != 2 || Tools.comVector.extractdelimiter != ')') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367004));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    // The output name is rejected when it contains any of the characters in
                    // char_yen, CHAR_yen or CHAR_colon. SubmitOutput joins the name onto
                    // projfolderpath.
                    if (Tools.comVector.extractstring.IndexOf(Tools.comVector.char_yen) >= 0
                        || Tools.comVector.extractstring.IndexOf(Tools.comVector.CHAR_yen) >= 0
                        || Tools.comVector.extractstring.IndexOf(Tools.comVector.CHAR_colon) >= 0
                        || Tools.comVector.extractstring.IndexOf(Tools.comVector.CHAR_colon) >= 0) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367005));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }

                    IOstandard.datafilename = Tools.comVector.extractstring;
                    /*--trace dump---*/
                    if (Tools.comVector.parameter[5] == 367) {
                        Tools.PutNL("datafile<" + IOstandard.datafilename + ">");
                    }
                } else if (Tools.comVector.extractstring == "fieldsep") {
                    // field separator
                    if (Tools.comVector.extractdelimiter != '(') {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367006));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    if (num_fieldsep > 0) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367007));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    num_fieldsep = 1;
                    k = Tools.ExtractForce(0);
                    if (k == -99999) return (-99999);
                    if (k != 1) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(367008));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                    // As on input, an immediate ')' selects a space; otherwise the character is
                    // kept and a lone ')' must follow.
                    IOstandard.fieldsep = Tools.comVector.extractchar;
                    if (Tools.comVector.extractdelimiter == ')')
                        IOstandard.fieldsep = Tools.comVector.char_space;
                    else {
                        k = Tools.ExtractForce(0);
                        if (k == -99999) return (-99999);
                        if (k != 1 || Tools.comVector.extractdelimiter != ')') {
                            Tools.PutNL(Msg.MsgString(165001));
                            Msg.ErrComDisp(2);
                            Tools.PutNL(Msg.MsgString(367009));
                            Tools.comVector.parameter[3] = 1;
                            return (-99999);
                        }
                    }
                    /*----trace dump---*/
                    if (Tools.comVector.parameter[5] == 367) {
                        Tools.PutNL("fieldsep<" + IOstandard.fieldsep + ">");
                    }
                } else {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(367011));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
            } else {
                // num_order temporarily holds the delimiter's character code.
                num_order = Tools.comVector.extractdelimiter;
                if (k != 1 || (num_order != '(' && num_order != '#')) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(367011));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                if (EditOutputVarField() == -99999) return (-99999);

                ++Root.cttposition;
                if (Root.cttposition >= Tools.comVector.parameter[63]) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(0);
                    Tools.PutNL(Msg.MsgString(367010));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
            }
            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            if (k != 2) {
                num_order = Tools.comVector.extractdelimiter;
                if (k == 1 && num_order == ';') break;
                if (k != 1 || (num_order != '(' && num_order != '#' && num_order != ',')) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(367012));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                if (num_order == ',') {
                    k = Tools.ExtractForce(0);
                    if (k == -99999) return (-99999);
                }
            }
        }

        if (num_data == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(367013));
            Tools.comVector.parameter[3] = 1;
            return (-99999);
        }

        // There must be at least one entry, and at least one must have a positive field number.
        if (Root.cttposition == 0 || maxfieldnum == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(367014));
            Tools.comVector.parameter[3] = 1;
            return (-99999);
        }

        /* every subscript # referred must be defined by a field */
        for (n = 0; n < Root.cttposition; ++n)
        {
            // Only variable rows (mode 1000) are checked. Positive subscripts must match a '#n('
            // row; fixed positions, stored as zero or negative, are skipped.
            if (Root.cttmode[n] != 1000) continue;
            m = Root.ndxdim[Root.cttvarndxpos[n]];
            for (i = 0; i < m; ++i)
            {
                num_order = Root.cttsubsnum[n, i];
                for (j = 0; j < Root.cttposition; ++j)
                {
                    if (num_order == Root.cttsubsvarnum[j]) break;
                }
                if (j >= Root.cttposition && num_order > 0)
                {
                    Msg.ErrMsg1(367015, "#" + num_order);
                    return (-99999);
                }
            }
        }

        /*-------- sort the variable list by 'Root.cttmode' in ascending order ---*/
        m = Tools.comVector.parameter[9];
        // Ascending selection sort: subscript rows (modes 1 to modeseq, in declaration order) come
        // first, then mode 1000 rows. SubmitOutput treats the leading rows below 1000 as counters
        // indexed by row. cttformat, cttsubsfrom and cttsubsto are swapped with the other row
        // arrays.
        for (n = 0; n < Root.cttposition - 1; ++n) {
            mm = n;
            num_order = Root.cttmode[n];
            for (j = n + 1; j < Root.cttposition; ++j) {
                if (num_order > Root.cttmode[j]) {
                    mm = j;
                    num_order = Root.cttmode[j];
                }
            }
            if (n != mm) {
                tmp = Root.cttmode[mm];
                Root.cttmode[mm] = Root.cttmode[n];
                Root.cttmode[n] = tmp;
                tmp = Root.cttsubsvarnum[mm];
                Root.cttsubsvarnum[mm] = Root.cttsubsvarnum[n];
                Root.cttsubsvarnum[n] = tmp;
                tmp = Root.cttfieldnum[mm];
                Root.cttfieldnum[mm] = Root.cttfieldnum[n];
                Root.cttfieldnum[n] = tmp;
                tmp = Root.cttvarndxpos[mm];
                Root.cttvarndxpos[mm] = Root.cttvarndxpos[n];
                Root.cttvarndxpos[n] = tmp;
                tmp = Root.cttformat[mm];
                Root.cttformat[mm] = Root.cttformat[n];
                Root.cttformat[n] = tmp;

                for (j = 0; j < m; ++j) {
                    tmp = Root.cttsubsnum[mm, j];
                    Root.cttsubsnum[mm, j] = Root.cttsubsnum[n, j];
                    Root.cttsubsnum[n, j] = tmp;
                    tmp = Root.cttsubsfrom[mm, j];
                    Root.cttsubsfrom[mm, j] = Root.cttsubsfrom[n, j];
                    Root.cttsubsfrom[n, j] = tmp;
                    tmp = Root.cttsubsto[mm, j];
                    Root.cttsubsto[mm, j] = Root.cttsubsto[n, j];
                    Root.cttsubsto[n, j] = tmp;
                }
            }
        }

        /*---- every field number from 1 to the largest one must be used ----*/
        for (n = 1; n <= maxfieldnum; ++n) {
            // Each field number from 1 to maxfieldnum must belong to some row; for example, fields
            // 1 and 3 without 2 fail.
            for (j = 0; j < Root.cttposition; ++j)
            {
                if (Root.cttfieldnum[j] == n) break;
            }
            if (j >= Root.cttposition)
            {
                Msg.ErrMsg(367016);
                return (-99999);
            }
        }

        // Trace dump when parameter[5] is 367: subscript rows print their from/to values, and
        // variable rows their sizes, subscript codes and format.
        if (Tools.comVector.parameter[5] == 367) {
            for (n = 0; n < Root.cttposition; ++n) {
                j = Root.cttvarndxpos[n];
                if (Root.cttmode[n] < 1000) {
                    Tools.PutNL("mode<" + Root.cttmode[n] + "> subs<" + Root.cttsubsvarnum[n] + "> fn<" + Root.cttfieldnum[n] + "> ");
                    Tools.PutNL("  <" + Root.cttsubsfrom[n, 0] + "," + Root.cttsubsto[n, 0] + ">");
                }

                if (Root.cttmode[n] == 1000) {
                    Tools.PutNL("mode<" + Root.cttmode[n] + "> fn<" + Root.cttfieldnum[n] + "> vtype<" + Root.ndxvartype[j] + "> bpos<" + Root.ndxbeginpos[j] +
                        "> vn<" + j + "> dim<" + Root.ndxdim[j] + "> fmt<" + Root.cttformat[n] + ">");
                    Tools.Put("  <");
                    for (i = 0; i < Root.ndxdim[j]; ++i) {
                        Tools.Put("" + Root.ndxarraysz[j, i]);
                        if (i < Root.ndxdim[j] - 1)  Tools.Put(",");
                        else Tools.Put(">");
                    }
                    Tools.Put("  <");
                    for (i = 0; i < Root.ndxdim[j]; ++i) {
                        Tools.Put("#" + Root.cttsubsnum[n, i]);
                        if (i < Root.ndxdim[j] - 1)  Tools.Put(",");
                        else Tools.Put(">");
                    }
                    Tools.PutNL("");
                }
            }
        }

        return 0;
    }

    /////ENTRY

    public static int /* STATUS */ EditOutputVarField()
    {
        // Parses one output entry. '#n(f, range)' is a subscript field whose values come from
        // Tools.Subscript. '(f, v[s...])' or '(f, v[s...], w)' is a variable field with an
        // optional width or format code w. Errors return -99999.
        int i;
        int j;
        int k;
        int m;
        int n;
        int num;
        int i_sec;
        int vartype;
        string string1;

        while (true)
        {
            /* get field number and init subscript of field referd */
            Root.cttsubsvarnum[Root.cttposition] = 0;
            // The row is cleared first, including its format and the from/to values of all
            // parameter[9] subscript columns.
            Root.cttvarndxpos[Root.cttposition] = 0;
            Root.cttformat[Root.cttposition] = 0;
            for (m = 0; m < Tools.comVector.parameter[9]; ++m) {
                Root.cttsubsnum[Root.cttposition, m] = 0;
                Root.cttsubsfrom[Root.cttposition, m] = 0;
                Root.cttsubsto[Root.cttposition, m] = 0;
            }
            // '#n(' makes this row the definer of subscript #n (1 to parameter[53], unique) and
            // gives it the next modeseq value as its mode.
            if (Tools.comVector.extractdelimiter == '#') {
                k = Tools.ExtractForce(0);
                if (k == -99999) return -99999;
                if (k != 3) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(368001));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                if (Tools.comVector.extractdelimiter != '(') {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(368002));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                i_sec = Tools.comVector.extractint32;
                if (i_sec <= 0) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(368003));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                if (i_sec > Tools.comVector.parameter[53]) {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(368004));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                for (m = 0; m < Root.cttposition; ++m) {
                    if (Root.cttsubsvarnum[m] == Tools.comVector.extractint32) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(368005));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                }
                ++modeseq;
                Root.cttmode[Root.cttposition] = modeseq;
                Root.cttsubsvarnum[Root.cttposition] = Tools.comVector.extractint32;
            }
            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            // The field number is an integer, or a bare ',' that means 0. Field 0 is allowed;
            // SubmitOutput gives such a row no output column.
            if ((k == 1 && Tools.comVector.extractdelimiter != ',') || (k != 1 && k != 3)) {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368006));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            if (k == 1)
                Tools.comVector.extractint32 = 0;
            // assign output column number
            n = Tools.comVector.extractint32;
            if (n < 0) {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368007));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            // Only positive field numbers must be unique, so several rows may use 0.
            if (n > 0) {
                for (m = 0; m < Root.cttposition; ++m) {
                    if (Root.cttfieldnum[m] == Tools.comVector.extractint32) {
                        Tools.PutNL(Msg.MsgString(165001));
                        Msg.ErrComDisp(2);
                        Tools.PutNL(Msg.MsgString(368008));
                        Tools.comVector.parameter[3] = 1;
                        return (-99999);
                    }
                }
            }
            Root.cttfieldnum[Root.cttposition] = Tools.comVector.extractint32;
            k = Tools.comVector.extractint32;
            if (maxfieldnum < k)
                maxfieldnum = k;

            /* subscript field */
            if (Root.cttsubsvarnum[Root.cttposition] > 0) {
                // A subscript field continues with ' ', ',' or '{'. Tools.Subscript parses the
                // range and must leave the delimiter at ')'.
                k = Tools.comVector.extractdelimiter;
                if (k != ' ' && k != ',' && k != '{') {
                    Tools.PutNL(Msg.MsgString(165001));
                    Msg.ErrComDisp(2);
                    Tools.PutNL(Msg.MsgString(368009));
                    Tools.comVector.parameter[3] = 1;
                    return (-99999);
                }
                // When the delimiter is '{', Root.nctPos at slot parameter[38] is moved back by
                // one before Tools.Subscript is called.
                if (k == '{')
                    Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] - 1;
                // Before the range is parsed, the row is set up as one dimension with size
                // parameter[68].
                Root.cttdim[Root.cttposition] = 1;
                Root.cttarraysz[Root.cttposition, 0] = Tools.comVector.parameter[68];
                if (Tools.Subscript() == -99999)
                    return -99999;
                if (Tools.comVector.extractdelimiter == ')')
                    return 0;
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368010));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }

            k = Tools.comVector.extractdelimiter;
            if (k != ' ' && k != ',') {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368011));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            if (k != 2) {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368012));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            /* variable name */
            string1 = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
            for (i = 0; i < Tools.comVector.parameter[37]; ++i) {
                if (Root.ndxindexname[i] == string1) break;
            }
            if (i >= Tools.comVector.parameter[37])
            {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368013));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            // Variable rows get mode 1000, which sorts them after every subscript row.
            Root.cttmode[Root.cttposition] = 1000;
            Root.cttvarndxpos[Root.cttposition] = i;
            if (Tools.comVector.extractdelimiter != '[') {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368014));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }
            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            // Subscripts are parsed as on input, except that '#n' must be at least 1, since output
            // has no line counter. Fixed positions are stored negated.
            m = 0;
            n = Root.ndxdim[i];
            while (m < n)
            {
                if (k == 1)
                {
                    num = Tools.comVector.extractdelimiter;
                    if (num == '#')
                    {
                        k = Tools.ExtractForce(0);
                        if (k == -99999) return (-99999);
                        if (k != 3) { Msg.ErrMc(368015); return (-99999); }
                        i_sec = Tools.comVector.extractint32;
                        if (i_sec <= 0) { Msg.ErrMc(368016); return (-99999); }
                        if (i_sec > Tools.comVector.parameter[53]) { Msg.ErrMc(368017); return (-99999); }
                        Root.cttsubsnum[Root.cttposition, m] = i_sec;
                    }
                    else if (num == '$')
                    {
                        /*********  Dollar   ***********/
                        k = Tools.ExtractForce(6);
                        if (k == -99999) return (-99999);
                        if (k != 2) { Msg.ErrMc(368018); return (-99999); }
                        Root.cttdimcount = m;
                        Root.cttdim[Root.cttposition] = n;
                        if (Root.ndxmrctype[i] > 0) {
                            Root.cttsectable[Root.cttposition] = Root.ndxstring[i];
                            Root.cttmrctype[Root.cttposition] = Root.ndxmrctype[i];
                        } else {
                            Root.cttsectable[Root.cttposition] = "";
                            for (j = 0; j < Tools.comVector.parameter[37]; ++j) {
                                if (Root.ndxindexname[j] == "A:assumed_st_")
                                    Root.cttsectable[Root.cttposition] = Root.ndxstring[j];
                            }
                            Root.cttmrctype[Root.cttposition] = 0;
                            if (n == 1) Root.cttmrctype[Root.cttposition] = 303;
                            else if (n == 2) Root.cttmrctype[Root.cttposition] = 313;
                        }
                        Tools.comVector.extractint32 = Tools.IndexDollar();
                        if (Tools.comVector.extractint32 == -99999) return (-99999);
                        i_sec = Tools.comVector.extractint32;
                        if (i_sec > Root.ndxarraysz[i, m]) { Msg.ErrMc(368019); return (-99999); }
                        Root.cttsubsnum[Root.cttposition, m] = -i_sec;
                    }
                    else
                    {
                        Msg.ErrMb(368028);
                        return (-99999);
                    }
                }
                else if (k == 3)
                {
                    /*********  value  ***********/
                    i_sec = Tools.comVector.extractint32;
                    if (i_sec > Root.ndxarraysz[i, m]) { Msg.ErrMc(368021); return (-99999); }
                    Root.cttsubsnum[Root.cttposition, m] = -i_sec;
                }
                else
                {
                    if (k != 2) { Msg.ErrMb(368028); return (-99999); }
                    string1 = Tools.ConvertChar(Tools.comVector.extractstring);
                    if (string1 == "index" && Tools.comVector.extractdelimiter == '(')
                    {
                        /*********** index ********/
                        num = Tools.IndexFunction();
                        if (num == -99999) return (-99999);
                        Tools.comVector.extractint32 = Tools.IndexSearch(num, Tools.comVector.tempstring1);
                        i_sec = Tools.comVector.extractint32;
                        if (i_sec == -99999) return (-99999);
                        if (i_sec < 0) return (-99999);
                        if (Tools.ExtractForce(0) == -99999) return (-99999);
                        i_sec = Tools.comVector.extractint32;
                        if (i_sec > Root.ndxarraysz[i, m]) { Msg.ErrMc(368022); return (-99999); }
                        Root.cttsubsnum[Root.cttposition, m] = -i_sec;
                    }
                    else
                    {
                        /********* referd field value ********/
                        string1 = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
                        for (num = 0; num < Tools.comVector.parameter[37]; ++num)
                        {
                            if (Root.ndxindexname[num] == string1) break;
                        }
                        if (num >= Tools.comVector.parameter[37]) { Msg.ErrMc(368023); return (-99999); }
                        if (Root.ndxvartype[num] != 3) { Msg.ErrMc(368024); return (-99999); }
                        if (Root.ndxdim[num] != 0) { Msg.ErrMc(368025); return (-99999); }
                        Tools.comVector.extractint32 = (int) Root.int64data[Root.ndxbeginpos[num]];
                        if (Tools.comVector.extractint32 <= 0) { Msg.ErrMc(368026); return (-99999); }
                        i_sec = Tools.comVector.extractint32;
                        if (i_sec > Root.ndxarraysz[i, m]) { Msg.ErrMc(368027); return (-99999); }
                        Root.cttsubsnum[Root.cttposition, m] = -i_sec;
                    }
                }
                ++m;
                num = Tools.comVector.extractdelimiter;
                if (num == ']') break;
                if (num != ',' && num != ' ') { Msg.ErrMc(368029); return (-99999); }
                k = Tools.ExtractForce(0);
                if (k == -99999) return (-99999);
            }
            if (m != n)
            {
                Tools.PutNL(Msg.MsgString(165001));
                Msg.ErrComDisp(2);
                Tools.PutNL(Msg.MsgString(368030));
                Tools.comVector.parameter[3] = 1;
                return (-99999);
            }

            // Default format by type: 120 for strings, 1 for integers, 12 for reals.
            vartype = Root.ndxvartype[i];
            if (vartype == 2)
                Root.cttformat[Root.cttposition] = 120;
            else if (vartype == 3)
                Root.cttformat[Root.cttposition] = 1;
            else if (vartype == 4)
                Root.cttformat[Root.cttposition] = 12;

            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            // ')' ends the entry with the default format. Otherwise an integer must follow: 1 to
            // 999 for strings, 1 to 19 for integers, or 0 to 29 for reals.
            if (k == 1 && Tools.comVector.extractdelimiter == ')')
                return 0;
            num = Tools.comVector.extractdelimiter;
            if (num != ' ' && num != ',') { Msg.ErrMc(368031); return (-99999); }

            k = Tools.ExtractForce(0);
            if (k == -99999) return (-99999);
            if (k != 3) { Msg.ErrMc(368032); return (-99999); }

            i_sec = Tools.comVector.extractint32;
            if (vartype == 2)
            {
                if (i_sec < 1 || i_sec > 999) { Msg.ErrMc(368033); return (-99999); }
                Root.cttformat[Root.cttposition] = Tools.comVector.extractint32;
                return 0;
            }
            if (vartype == 3)
            {
                if (i_sec < 1 || i_sec > 19) { Msg.ErrMc(368034); return (-99999); }
                Root.cttformat[Root.cttposition] = Tools.comVector.extractint32;
                return 0;
            }
            if (vartype == 4)
            {
                if (i_sec < 0 || i_sec > 29) { Msg.ErrMc(368035); return (-99999); }
                Root.cttformat[Root.cttposition] = Tools.comVector.extractint32;
                return 0;
            }
        }
    }

    /*--------- local function --------*/
    public static int /* STATUS */ SubmitOutput()
    {
        // Assigns writer slots, then steps through every combination of the subscript fields'
        // ranges. For each combination it sets the subscript slots, copies the addressed variable
        // elements into the writer buffers and writes one line.
        int e;
        int k;
        int n;
        int s;
        int i1;
        int j1;
        int k1;
        int m;
        int subsvalue;
        int size;
        int i_idx;
        int i_newcolvar = 0;
        int num_subsfield = 0;
        long t;
        long[] pointer = new long[Root.cttposition];
        int[] subsrange = new int[Root.cttposition];
        int[] subscount = new int[Root.cttposition];
        int relnum_qual = 0;
        int relnum_quan = 0;
        int relnum_back = 0;

        /*-- range of subscript fields (mode<1000) --*/
        for (n = 0; n < Root.cttposition; ++n) {
            // Leading rows below 1000 are the subscript fields. Each range is cttsubsto minus
            // cttsubsfrom, and each counter starts at 0.
            if (Root.cttmode[n] == 1000)
                break;
            subsrange[n] = Root.cttsubsto[n, 0] - Root.cttsubsfrom[n, 0];
            subscount[n] = 0;
            ++num_subsfield;
        }

        // Mode 1000 rows take a slot by variable type, and subscript rows with a positive field
        // number take an integer slot. Rows with field 0 get none, so i_newcolvar counts only the
        // written columns.
        for (n = 0; n < Root.cttposition; ++n) {
            i1 = Root.cttmode[n];       // data-set-ID(mode-number)
            j1 = Root.cttvarndxpos[n];  // variable index from variable name
            k1 = Root.cttfieldnum[n];
            m = Root.cttformat[n];
            k = Root.ndxvartype[j1];

            if (i1 == 1000 && k == 2) {
                // Packed code: field times Hmillion, plus format times 10000, plus the band and
                // slot. The largest format, 999, adds 9990000, which stays below the 10000000 step
                // between bands while the slot is below 10000.
                pointer[i_newcolvar] = Tools.comVector.Hmillion * k1 + m * 10000 + relnum_qual + 20000000L;
                ++i_newcolvar;
                Root.cttbufferpos[n] = relnum_qual;
                ++relnum_qual;
            } else if (i1 == 1000 && k == 3) {
                pointer[i_newcolvar] = Tools.comVector.Hmillion * k1 + m * 10000 + relnum_quan + 30000000L;
                ++i_newcolvar;
                Root.cttbufferpos[n] = relnum_quan;
                ++relnum_quan;
            } else if (i1 == 1000 && k == 4) {
                pointer[i_newcolvar] = Tools.comVector.Hmillion * k1 + m * 10000 + relnum_back + 40000000L;
                ++i_newcolvar;
                Root.cttbufferpos[n] = relnum_back;
                ++relnum_back;
            } else if (k1 > 0) {
                // subscript field written as integer
                pointer[i_newcolvar] = Tools.comVector.Hmillion * k1 + m * 10000 + relnum_quan + 30000000L;
                ++i_newcolvar;
                Root.cttbufferpos[n] = relnum_quan;
                ++relnum_quan;
            }
        }
        // Bubble sort over the filled entries only, repeated until no swap occurs.
        n = i_newcolvar - 1;
        do {
            s = 0;
            for (i_idx = 0; i_idx < n; ++i_idx) {
                // sort the value of pointer[]
                if (pointer[i_idx] > pointer[i_idx + 1]) {
                    t = pointer[i_idx];
                    pointer[i_idx] = pointer[i_idx + 1];
                    pointer[i_idx + 1] = t;
                    s = 1;
                }
            }
        } while (s == 1);

        // The file is created under projfolderpath using the checked name.
        if (IOstandard.afs.OpenWrite(Tools.comVector.projfolderpath + IOstandard.datafilename) == -99999)
            return (-99999);

        /*  set  output  field  */
        if (IOstandard.afs.SetForm(relnum_qual, relnum_quan, relnum_back, IOstandard.fieldsep, pointer) < 0)
            return (-99999);

        // Odometer: counter 0 starts at -1 so its first increase gives 0. For example, ranges 2
        // and 3 produce (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), which is six lines. With no subscript
        // fields, the loop ends before any line is written.
        --subscount[0];
        while (true) {
            ++subscount[0];
            if (num_subsfield <= 0)
                break;
            s = 0;
            // A counter that reaches its range resets and carries into the next one. A carry past
            // the last subscript field ends the method with 0, so a range of 0 writes no lines.
            while (subscount[s] >= subsrange[s]) {
                subscount[s] = 0;
                ++s;
                if (s < num_subsfield)
                    ++subscount[s];
                if (s >= num_subsfield)
                    return 0;
            }
            for (e = 0; e < Root.cttposition; ++e) {
                k = Root.cttmode[e];
                j1 = Root.cttbufferpos[e];
                if (k < 1000)
                {
                    // The value is read from subscriptarea at cttsubsfrom + counter, made 1-based,
                    // stored as subscript #n, and written to the integer buffer when the row has
                    // an output field.
                    k1 = Root.subscriptarea[Root.cttsubsfrom[e, 0] + subscount[e]] + 1;
                    Root.subscriptarea[Root.cttsubsvarnum[e] + Tools.comVector.parameter[66]] = k1;
                    m = Root.subscriptarea[Root.cttsubsvarnum[e] + Tools.comVector.parameter[66]];
                    if (Root.cttfieldnum[e] > 0)
                    {
                        IOstandard.afs.afsint64data[j1] = m;
                    }
                } else {
                    i1 = Root.cttvarndxpos[e];
                    k = Root.ndxvartype[i1];
                    int dim = Root.ndxdim[i1];
                    int begin_pos = Root.ndxbeginpos[i1];
                    int total_element = 1;
                    int index_becomes = 0;
                    // Same column-major offset as input. For example, sizes [4,5] with zero-based
                    // (2,3) give 14. Bounds are checked against each dimension size.
                    for (i_idx = 0; i_idx < dim; ++i_idx) {
                        m = Root.cttsubsnum[e, i_idx];
                        if (m > 0) {
                            // References hold 1-based values, and a fixed position -i becomes i -
                            // 1; for example, -3 gives 2.
                            subsvalue = Root.subscriptarea[Tools.comVector.parameter[66] + m] - 1;
                        } else {
                            subsvalue = -1 - m;
                        }
                        size = Root.ndxarraysz[i1, i_idx];
                        if (subsvalue >= size) {
                            string string1 = string.Format("添字値 #{0}={1} は変数 {2} の領域を超えた",
                                Root.cttsubsnum[e, i_idx], subsvalue + 1, Root.ndxindexname[i1].Remove(0, 2));
                            Msg.ErrMsg1(369001, string1);
                            return (-99999);
                        }
                        index_becomes = subsvalue * total_element + index_becomes;
                        total_element = size * total_element;
                    }
                    if (k == 2)
                    // character
                    {
                        IOstandard.afs.afsstringdata[j1] = Root.stringdata[index_becomes + begin_pos];
                    } else if (k == 3)
                    // int64bit / int
                    {
                        IOstandard.afs.afsint64data[j1] = Root.int64data[index_becomes + begin_pos];
                    } else if (k == 4)
                    // real(double)
                    {
                        IOstandard.afs.afsdoubledata[j1] = Root.doubledata[index_becomes + begin_pos];
                    }
                }
            }
            // One line is written per combination, and a negative WriteData result aborts.
            if (IOstandard.afs.WriteData() < 0)
                return (-99999);
        }
        return (0);
    }
}

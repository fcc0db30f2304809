/*
 * Moves data between a delimited text file and the program's declared variables for the INSHEET
 * and OUTSHEET statements. Each direction runs in two stages. First an Edit...Statement parser
 * reads the statement's tokens through Tools.ExtractForce, fills the Root.ctt* tables with one
 * entry per subscript declaration (#1, #2) or variable reference, and sorts those entries by mode.
 * Then a Submit... method turns the entries into field descriptors for the shared AFS object and
 * reads or writes one line per head variable, followed by one line per #1 subscript position. The
 * static fields carry the separator, file name, AFS object and per-mode counts from the parse
 * stage to the submit stage, so the edit method must run first. Every method reports failure by
 * returning -99999.
 */
using System;

/**************************
 *  IOsheet.cs            *
 **************************/

public class IOsheet{
    /// <summary>
    /// Field separator passed to afs.SetForm. Each statement parse resets it to cvc.char_comma, and
    /// a fieldsep(...) option can replace it.
    /// </summary>
    public static string    fieldsep;
    /// <summary>
    /// File name taken from the datafile(...) option. Insheet resolves it through
    /// Tools.FindFileName, while Outsheet appends it directly to projfolderpath.
    /// </summary>
    public static string    datafilename;
    /// <summary>
    /// Reader/writer object created anew by Insheet and Outsheet. The Submit methods configure it
    /// with SetForm before each read or write and exchange values through its afsstringdata,
    /// afsint64data and afsdoubledata buffers.
    /// </summary>
    public static AFS       afs;

    /// <summary>
    /// Number of two-dimensional variables in the statement. Both parsers reject a second one, so
    /// at most one matrix is read or written, and the descriptor array has room for only one set of
    /// columns.
    /// </summary>
    public static int       mtxvarcount;
    /// <summary>
    /// Count of one-dimensional variables subscripted by #2. SubmitInsheet compares it with the
    /// head lines read so far to decide whether end of input is acceptable. Only the INSHEET parser
    /// resets and counts it.
    /// </summary>
    public static int       headvarcount;   // 星取表方式headvar
    /// <summary>
    /// Count of one-dimensional variables subscripted by #1. Each of these takes one field at the
    /// start of every data line, and the count sizes part of the descriptor array.
    /// </summary>
    public static int       sidevarcount;

/*** Insheet *********************************/
public static int Insheet()
{
int ok;
    // The statement must parse completely before any file is touched. The parser sets
    // datafilename, fieldsep and the Root.ctt* entries that SubmitInsheet later reads.
    if( EditInsheetStatement() == -99999 ){ return -99999; }

    afs = new AFS();    // csファイルの入出力オブジェクト

    // FindFileName runs immediately before OpenRead, which opens the path held in
    // comVector.extractstring2.
    if( Tools.FindFileName( 2, datafilename ) == -99999 ){ return -99999; }

    if( afs.OpenRead( Tools.comVector.extractstring2 ) == -99999 ){
        return -99999;
    }

    // The finally block closes the file both when SubmitInsheet throws and when it returns
    // normally, including a -99999 return.
    try{ ok   = SubmitInsheet(); }
    finally{ afs.CloseRead() ; }

    if( ok == -99999 ){ return -99999; }

    return 0;
}


/*** Insheet文を加工する *********************/
public static int EditInsheetStatement()
{
int     i, j, k, form, subsnum, dim, vp, swapped, work;
int     datafile_flag, fieldsep_flag;

ComVector   cvc = Tools.comVector;

    // These are static and EditInsheetVarField only ever increments them, so they are cleared for
    // each statement. Otherwise counts from an earlier statement would carry over.
    mtxvarcount = 0;
    headvarcount   = 0;
    sidevarcount = 0;
    Root.cttposition   = 0;

    cvc.parameter[ 67 ] = cvc.parameter[ 66 ] + 10; // cttarraysz の境界添字検査の上界値 
    
    fieldsep = cvc.char_comma;

    // Each flag lets its option appear once, and a repeat is an error. datafile_flag must also be
    // set by the time the loop ends.
    datafile_flag = 0;  fieldsep_flag = 0;

    // The keyword must be followed by a space. Every error in this parser follows one pattern:
    // message 165001, the context from Msg.ErrComDisp, the specific 381xxx message,
    // cvc.parameter[3] set to 1, then a return of -99999.
    if( cvc.extractdelimiter != Tools.SPACE ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(381001) );
        cvc.parameter[3] = 1;
        return -99999;
    }
    // form is the class of the token just read (Variable, Operator, ReservedWord).
    // cvc.extractdelimiter is the character that ended that token, and the loop below dispatches
    // on both.
    form      = Tools.ExtractForce(0);
    if( form == -99999 ){ return -99999;}

    while(true){
        if( form == Tools.Variable ){
            cvc.extractstring = Tools.ConvertChar( cvc.extractstring );
            if( cvc.extractstring == "datafile" ){
                if( cvc.extractdelimiter != Tools.OP_PAREN ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381002) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                if( datafile_flag > 0 ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381003) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                datafile_flag = 1;
                
                // The token inside datafile(...) is read with ExtractForce(5) rather than 0. It
                // must come back as a Variable form closed directly by ')'.
                form      = Tools.ExtractForce(5);
                if( form == -99999 ){ return -99999;}

                if( form != Tools.Variable ||
                    cvc.extractdelimiter != Tools.CL_PAREN ){

                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381004) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                datafilename = cvc.extractstring;

                // If the file cannot be found, the parse stops here, before any later variable
                // field is examined.
                if( Tools.FindFileName( 2, datafilename ) == -99999 ){ return -99999; }

                // Trace output appears only when cvc.parameter[5] is 381.
                if( cvc.parameter[5] == 381 ){
                    Tools.PutNL( "datafile<"+ datafilename +">" );
                }
            }
            else if( cvc.extractstring == "fieldsep" ){
                if( cvc.extractdelimiter != Tools.OP_PAREN ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381005) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                if( fieldsep_flag > 0 ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381006) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                fieldsep_flag = 1;
                
                form      = Tools.ExtractForce(0);
                if( form == -99999 ){ return -99999;}

                if( form != Tools.Operator ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(381007) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                fieldsep = cvc.extractchar;

                // If the token read after '(' already carries ')' as its delimiter, the separator
                // is set to a space instead of extractchar. Otherwise exactly one more operator
                // token must follow, and it must end at ')'.
                if( cvc.extractdelimiter == Tools.CL_PAREN ){
                    fieldsep = cvc.char_space;  // 空白は fieldsep(" ") で
                }
                else{
                    form      = Tools.ExtractForce(0);
                    if( form == -99999 ){ return -99999;}

                    if( form != Tools.Operator ||
                        cvc.extractdelimiter != Tools.CL_PAREN ){
                        Tools.PutNL( Msg.MsgString(165001) );
                        Msg.ErrComDisp(2);
                        Tools.PutNL( Msg.MsgString(381008) );
                        cvc.parameter[3] = 1;
                        return -99999;
                    }
                }
                if( cvc.parameter[5] == 381 ){
                    Tools.PutNL( "fieldsep<"+ fieldsep +">" );
                }
            }
            else{
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(2);
                Tools.PutNL( Msg.MsgString(381010) );
                cvc.parameter[3] = 1;
                return -99999;
            }
        }
        else if( form == Tools.Operator ){
            // A variable field opens with '(' and a subscript declaration with '#'.
            // EditInsheetVarField continues from the current delimiter and fills the entry at
            // Root.cttposition.
            if( cvc.extractdelimiter != Tools.OP_PAREN &&
                cvc.extractdelimiter != Tools.SHARP ){
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(2);
                Tools.PutNL( Msg.MsgString(381010) );
                cvc.parameter[3] = 1;
                return -99999;
            }
            if( EditInsheetVarField() == -99999 ){ return -99999; }
            
            // An entry counts only after it has parsed. The position must stay below
            // cvc.parameter[63]; for example, with 20 there, the 20th entry triggers 381009, so at
            // most 19 entries are accepted.
            Root.cttposition ++;
            if( Root.cttposition >= cvc.parameter[63] ){
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(0);
                Tools.PutNL( Msg.MsgString(381009) );
                cvc.parameter[3] = 1;
                return -99999;
            }
        }
        else{
            Tools.PutNL( Msg.MsgString(165001) );
            Msg.ErrComDisp(2);
            Tools.PutNL( Msg.MsgString(381010) );
            cvc.parameter[3] = 1;
            return -99999;
        }

        // After each item, the next token decides the step. A Variable token starts the next
        // option directly, ';' ends the statement, '(' or '#' starts another field, and ',' is
        // skipped by reading one more token that the loop top then dispatches. Anything else is
        // error 381011.
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        if( form == Tools.Variable ){ continue; }

        if( form == Tools.Operator ){
            if( cvc.extractdelimiter == Tools.SEMI_COLON ){ break; }
            if( cvc.extractdelimiter == Tools.OP_PAREN ||
                cvc.extractdelimiter == Tools.SHARP ){ continue; }

            if( cvc.extractdelimiter == Tools.COMMA ){
                form      = Tools.ExtractForce(0);
                if( form == -99999 ){ return -99999;}

                continue;
            }
        }
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(381011) );
        cvc.parameter[3] = 1;
        return -99999;
    }

    // Both checks run only after ';' has been seen: the file name is mandatory, and at least one
    // entry must have been parsed.
    if( datafile_flag == 0 ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(0);
        Tools.PutNL( Msg.MsgString(381012) );
        cvc.parameter[3] = 1;
        return -99999;
    }
    if( Root.cttposition == 0 ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(0);
        Tools.PutNL( Msg.MsgString(381013) );
        cvc.parameter[3] = 1;
        return -99999;
    }

    /*** 変数の添字番号が添字変数として宣言されているか ***/
    for(i=0; i<Root.cttposition; i++){
        // Every subscript number a variable uses must have its own '#' declaration among the
        // entries. A zero slot, left by the clearing in EditInsheetVarField, is ignored. For
        // example, x<#1> with only #2 declared fails with 381014 naming "#1".
        if( Root.cttmode[i] < Tools.MD_SIDEVAR ){ continue; }
        dim = Root.ndxdim[ Root.cttvarndxpos[i] ];
        for(j=0; j<dim; j++){
            subsnum = Root.cttsubsnum[ i, j ];
            for(k=0; k<Root.cttposition; k++){
                if( subsnum == Root.cttsubsvarnum[k] ){ break; }
            }
            if( k >= Root.cttposition && subsnum > 0 ){
                Msg.ErrMsg1( 381014, string.Format( "#{0}", subsnum ) );
                return -99999;
            }
        }
    }

    /*** モード順に並べ替える ***/
    do{
        // Bubble sort by cttmode that moves the parallel entry arrays in step. It swaps only on a
        // strictly greater mode, so entries of equal mode keep their statement order, which
        // becomes the field order of side variables within each line. Mode 1 (#1) always precedes
        // mode 2 (#2), and SubmitInsheet's range scan relies on that.
        swapped = 0;
        for(i=0; i<Root.cttposition - 1; i++){
            if( Root.cttmode[i] > Root.cttmode[i+1] ){
                swapped = 1;
                work = Root.cttmode[i];
                Root.cttmode[i] = Root.cttmode[i+1];
                Root.cttmode[i+1] = work;
                work = Root.cttsubsvarnum[i];
                Root.cttsubsvarnum[i] = Root.cttsubsvarnum[i+1];
                Root.cttsubsvarnum[i+1] = work;
                work = Root.cttvarndxpos[i];
                Root.cttvarndxpos[i] = Root.cttvarndxpos[i+1];
                Root.cttvarndxpos[i+1] = work;
                // All cvc.parameter[9] subscript slots are swapped, matching the slots cleared for
                // each entry.
                for(j=0; j<cvc.parameter[9]; j++){
                    work = Root.cttsubsnum[i, j];
                    Root.cttsubsnum[i, j] = Root.cttsubsnum[i+1, j];
                    Root.cttsubsnum[i+1, j] = work;
                    work = Root.cttsubsfrom[i, j];
                    Root.cttsubsfrom[i, j] = Root.cttsubsfrom[i+1, j];
                    Root.cttsubsfrom[i+1, j] = work;
                    work = Root.cttsubsto[i, j];
                    Root.cttsubsto[i, j] = Root.cttsubsto[i+1, j];
                    Root.cttsubsto[i+1, j] = work;
                }
            }
        }
    } while( swapped == 1 );

    // Trace dump of the sorted entries when cvc.parameter[5] is 381. Subscript entries print their
    // mode and range; variable entries print their type, start position, dimension sizes and
    // subscript numbers.
    if( cvc.parameter[5] == 381 ){
        for(i=0; i<Root.cttposition; i++){
            vp = Root.cttvarndxpos[i];
            if( Root.cttmode[i] < Tools.MD_SIDEVAR ){
                Tools.PutNL( string.Format( "mode<{0}> subsnum<{1}> subs<{2},{3}>",
                    Root.cttmode[i], Root.cttsubsvarnum[i],
                    Root.cttsubsfrom[i, 0], Root.cttsubsto[i, 0] ) );
            }
            if( Root.cttmode[i] >= Tools.MD_SIDEVAR ){
                Tools.PutNL( string.Format( "mode<{0}> vtype<{1}> bpos<{2}> vn<{3}> dim<{4}> fmt<{5}>",
                    Root.cttmode[i], Root.ndxvartype[vp], Root.ndxbeginpos[vp],
                    vp, Root.ndxdim[vp], Root.cttformat[i] ) );
                Tools.Put( "  <" );
                for(j=0; j<Root.ndxdim[vp]; j++){
                    Tools.Put( string.Format( "{0}", Root.ndxarraysz[vp, j] ) );
                    if( j < Root.ndxdim[vp] - 1 ){ Tools.Put( "," ); }
                    else{ Tools.Put( ">" ); }
                }
                Tools.Put( "  <" );
                for(j=0; j<Root.ndxdim[vp]; j++){
                    Tools.Put( string.Format( "#{0}", Root.cttsubsnum[i, j] ) );
                    if( j < Root.ndxdim[vp] - 1 ){ Tools.Put( "," ); }
                    else{ Tools.Put( ">" ); }
                }
                Tools.PutNL( "" );
            }
        }
    }
    return 0; 
}

/*** Insheet文のなかの変数文 ***/
public static int EditInsheetVarField()
{
int i, form, delim, subsnum, dim;
string indexname;
ComVector   cvc = Tools.comVector;

    // The slots of the entry being built are cleared first because the arrays persist across
    // statements. The declaration check in EditInsheetStatement treats a zero subscript number as
    // unused.
    Root.cttsubsvarnum[ Root.cttposition ] = 0;  Root.cttvarndxpos[ Root.cttposition ] = 0;

    for(i=0; i < cvc.parameter[9]; i++){
        Root.cttsubsnum[ Root.cttposition, i ] = 0;
        Root.cttsubsfrom[ Root.cttposition, i ] = 0;
        Root.cttsubsto[ Root.cttposition, i ] = 0;
    }

    // '#' starts a subscript declaration such as #1(range). Any other field is a variable
    // reference written as a name followed by <#..>.
    if( cvc.extractdelimiter == Tools.SHARP ){
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        // The number after '#' arrives as a ReservedWord, with its value in extractint32.
        if( form != Tools.ReservedWord ){
            Tools.PutNL( Msg.MsgString(165001)                          );
            Msg.ErrComDisp(2);
            Tools.PutNL( Msg.MsgString(383001) );    
            cvc.parameter[3] = 1;
            return -99999;
        }
        if( cvc.extractdelimiter != Tools.OP_PAREN ){
            Msg.ErrMc( 383002 );
            return -99999;
        }

        // Only #1 and #2 exist, and each may be declared once per statement. The loop checks the
        // number against every entry already built.
        switch( cvc.extractint32 ){
            case 1:
            case 2:
                for(i=0; i<Root.cttposition; i++){
                    if( Root.cttsubsvarnum[ i ] == cvc.extractint32 ){
                        Tools.PutNL( Msg.MsgString(165001)                          );
                        Msg.ErrComDisp(2);
                        Tools.PutNL( Msg.MsgString(383004) );
                        cvc.parameter[3] = 1;
                        return -99999;
                    }
                }
                // A subscript entry's mode equals its number, 1 or 2, which is what the later sort
                // orders on.
                Root.cttmode[ Root.cttposition ] = cvc.extractint32;
                Root.cttsubsvarnum[ Root.cttposition ] = cvc.extractint32;
                Root.cttarraysz[ Root.cttposition, 0 ] = cvc.parameter[68];
                Root.cttdimcount = 1;
                Root.cttdim[ Root.cttposition ] = 1;
                if( cvc.extractint32 == 1){
                    Root.cttmrctype[ Root.cttposition ] = Tools.MRC_ORD ;
                }
                else{
                    Root.cttmrctype[ Root.cttposition ] = Tools.MRC_AXLE ;
                }
                Root.cttsectable[ Root.cttposition ] = "";

                // cttsectable takes the string of the index entry named A:assumed_st_. The loop
                // does not stop at a match, so the last such entry wins, and the value stays empty
                // when there is none.
                for(i=0; i<cvc.parameter[37]; i++){
                    if( Root.ndxindexname[i] == "A:assumed_st_" ){
                        Root.cttsectable[ Root.cttposition ] = 
                            Root.ndxstring[ i ];
                    }
                }
                // Tools.Subscript parses the range. The delimiter it leaves behind must be ')'.
                if( Tools.Subscript() == -99999 ){ return -99999; }

                if( cvc.extractdelimiter != Tools.CL_PAREN ){
                    Tools.PutNL( Msg.MsgString(165001)                          );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(383005) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                // For #2, the width cttsubsto - cttsubsfrom may not exceed cvc.parameter[71]; for
                // example, from 4 and to 10 gives a width of 6. That width becomes the number of
                // column fields per line in SubmitInsheet.
                if( Root.cttsubsvarnum[ Root.cttposition ] == 2 &&
                    Root.cttsubsto[ Root.cttposition, 0 ] - 
                    Root.cttsubsfrom[ Root.cttposition, 0 ] > cvc.parameter[71] ){
                    Tools.PutNL( Msg.MsgString(165001)                          );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(383006) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                // A subscript declaration returns without reading the next token; the statement
                // loop reads it.
                return 0;
            default:
                Msg.ErrMc( 383003 );
                return -99999;
        }
    
    }
    form      = Tools.ExtractForce(0);
    if( form == -99999 ){ return -99999;}

    if( form != Tools.Variable ){
        Tools.PutNL( Msg.MsgString(165001)                          );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(383007) );    
        cvc.parameter[3] = 1;
        return -99999;
    }

    // The variable is looked up as "V:" plus the converted name among the first cvc.parameter[37]
    // index entries.
    indexname  = "V:" +Tools.ConvertChar( cvc.extractstring );

    for(i=0; i< cvc.parameter[37] ; i++){
        if( Root.ndxindexname[ i ] == indexname ){ break; }
    }
    // When no name matched, the search loop leaves i at cvc.parameter[37].
    if( i >= cvc.parameter[37] ){
        Tools.PutNL( Msg.MsgString(165001)                          );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(383008) );    
        cvc.parameter[3] = 1;
        return -99999;
    }

    // This index position links the entry to the variable's type, dimension sizes and data start
    // used by SubmitInsheet.
    Root.cttvarndxpos[ Root.cttposition ] = i;
    dim = Root.ndxdim[ i ];

    // Only one- and two-dimensional variables are accepted. The name must be followed by '<' and
    // then one '#n' per dimension.
    if( dim == 1 || dim == 2 ){
        if( cvc.extractdelimiter != Tools.LT_BRACKET ){
            Msg.ErrMc( 383010 );
            return -99999;
        }

        subsnum      = 0;
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        // Each pass needs a '#' operator followed by the number as a ReservedWord with value 1 or
        // 2. The number's delimiter must be '>', ',' or a space, and '>' ends the list.
        for( ; subsnum<dim; ){
            if( form != Tools.Operator || 
                cvc.extractdelimiter != Tools.SHARP ){
                Msg.ErrMc( 383011 );
                return -99999;
            }

            form  = Tools.ExtractForce(0);
            if( form == -99999 ){ return -99999;}

            if( form != Tools.ReservedWord){
                Msg.ErrMc( 383012 );
                return -99999;
            }
            if( cvc.extractint32 != 1 && cvc.extractint32 != 2 ){
                Msg.ErrMc( 383013 );
                return -99999;
            }
            Root.cttsubsnum[ Root.cttposition, subsnum ] = cvc.extractint32;
            subsnum++;

            delim      = cvc.extractdelimiter;
            if( delim != Tools.GT_BRACKET && delim != Tools.COMMA && delim != Tools.SPACE ){
                Msg.ErrMc( 383014 );
                return -99999;
            }
            if( delim == Tools.GT_BRACKET ){ break; }

            form      = Tools.ExtractForce(0);
            if( form == -99999 ){ return -99999;}
        }
        // A list shorter than the variable's dimension is rejected; for example, a single #1 given
        // for a two-dimensional variable fails with 383015.
        if( subsnum != dim ){
            Msg.ErrMc( 383015 );
            return -99999;
        }
        // The field must close with ')' right after the subscript list.
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        if( form != Tools.Operator ||
            cvc.extractdelimiter != Tools.CL_PAREN ){
            Msg.ErrMc( 383016 );
            return -99999;
        }
        // The mode follows from dimension and subscript. A one-dimensional variable under #1 is a
        // side variable with one field per data line. Under #2 it is a head variable that gets a
        // line of its own. A two-dimensional variable is the matrix.
        if( dim == 1 ){
            if( Root.cttsubsnum[ Root.cttposition, 0 ] == 1 ){
                sidevarcount ++;
                Root.cttmode[ Root.cttposition ] = 
                    Tools.MD_SIDEVAR;
            }
            else{
                headvarcount ++;
                Root.cttmode[ Root.cttposition ] = 
                    Tools.MD_HEADVAR;
            }
        }
        else if( dim == 2 ){
            mtxvarcount ++;
            // Only one matrix is allowed per statement, which matches the single set of column
            // slots in SubmitInsheet's descriptor array.
            if( mtxvarcount > 1 ){
                Msg.ErrMsg( 383017 );
                return -99999;
            }
            Root.cttmode[ Root.cttposition ] = 
                Tools.MD_MTXVAR;
        }

        return 0;
    }

    // Dimensions other than 1 or 2 end here with 383009.
    Tools.PutNL( Msg.MsgString(165001)                          );
    Msg.ErrComDisp(2);
    Tools.PutNL( Msg.MsgString(383009) );    
    cvc.parameter[3] = 1;
    return -99999;
}
/*** INSHEET文を実行する **********************/
public static int SubmitInsheet()
{
// SubmitInsheet reads the head rows first and then one file line for each #1 subscript, storing
// the fields into Root's typed data descriptors.
int i, j, k, fieldnum, mode, headcount;
int vp, vp2, vp3, vtype, dim;
int insertpos, insertpos2, insertpos3, insertpos4, strcount, intcount, dblcount;
int dimcount, rowfrom, rowto, colfrom, colto, arraysize;
int onelinecount;
// One encoded long per field of a line. AFS.SetForm receives this array together with the per-type
// buffer sizes.
long[]  descriptors;
ComVector   cvc = Tools.comVector;

    // Without a #1 entry the row range stays 0..0 and no data lines are read. Without a #2 entry
    // there are no column fields.
    rowfrom = 0;    rowto = 0;
    colfrom = 0;    colto = 0;      
    // rowfrom and rowto are the range of #1, and colfrom and colto the range of #2. Because of
    // the sort, #1 is always seen before #2, and the break stops after #2.
    for(i=0; i < Root.cttposition; i ++){
        if( Root.cttmode[i] == 1 ){
            rowfrom = Root.cttsubsfrom[ i, 0 ];
            rowto   = Root.cttsubsto[ i, 0 ];
        }
        if( Root.cttmode[i] == 2 ){
            colfrom = Root.cttsubsfrom[ i, 0 ];
            colto = Root.cttsubsto[ i, 0 ];
            break;
        }
    }
//------------------------------------------------------
    headcount = 0;
    // onelinecount is the number of #2 columns; for example, colfrom 5 and colto 8 give 3 fields,
    // drawn from subscriptarea[5], [6] and [7]. The descriptor array has one slot per side
    // variable plus these columns.
    onelinecount = colto - colfrom;
    descriptors = new long[ sidevarcount + onelinecount] ;

    // Head lines come first in the file, one per head variable, in sorted entry order.
    for(i=0; i < Root.cttposition ; i ++){
        /***** headvarのみのインサートモード *****/
        if( Root.cttmode[i] == Tools.MD_HEADVAR ){
            headcount ++;
            // vp3 is the variable's start position in Root's typed data array. It is added to
            // every subscript value when a value is stored.
            vp = Root.cttvarndxpos[ i ];  vtype = Root.ndxvartype[ vp ];
            vp3 = Root.ndxbeginpos[ vp ];
            // Head fields are numbered after the side variables. For example, with 2 side
            // variables and 3 columns, k = 0..2 receives field numbers 3..5, each encoded as
            // Hmillion*field + k + vtype*10000000.
            vp2 =  sidevarcount;
            k = 0;
            if( onelinecount > 0 ){
                for(int m=0; m< onelinecount; m++){
                    vp2 = vp2 + 1;
                    descriptors[k] = cvc.Hmillion*vp2 + k + vtype * 10000000;
                    k ++;
                }
            }
            /**** 配列宣言 ****/
            strcount = 0;    intcount = 0;    dblcount = 0;
            // Only the buffer for the variable's own type is sized; the other two counts stay 0.
            if( vtype == Tools.STRING ){ strcount = onelinecount; }
            else if( vtype == Tools.INT64 ){ intcount = onelinecount; }
            else if( vtype == Tools.DOUBLE ){ dblcount = onelinecount; }

            // SetForm runs again before each head line because each head variable may have a
            // different type.
            if( afs.SetForm( strcount , intcount , dblcount , fieldsep , descriptors ) < 0 ){
                return -99999;
            }
            // A positive return from ReadData is end of input. headcount already counts this
            // variable, so that is acceptable only when every head variable was read before it and
            // there are no side or matrix variables to follow.
            if( (dimcount = afs.ReadData()) < 0 ){ return -99999; }
            if( dimcount > 0 ){
                if( headcount > headvarcount && mtxvarcount + sidevarcount <= 0 ){
                    return 0;
                }
                Tools.PutNL( Msg.MsgString(165001)                          );
                Msg.ErrComDisp(0);
                Tools.PutNL( Msg.MsgString(384001) );
                cvc.parameter[3] = 1;
                return -99999;
            }
            

            // dimcount is reused here as the index of the buffer slot being stored.
            dimcount = 0;
            /*** ヘッダー変数値代入 **********/

            if( onelinecount > 0 ){
                for(int m=0; m< onelinecount; m++){
                    // Field m goes to the m-th #2 value, subscriptarea[colfrom + m], and is
                    // bounded by the variable's only dimension size, ndxarraysz[vp,0].
                    insertpos = Root.subscriptarea[ 
                        dimcount + colfrom ]; 
                    if( insertpos >= Root.ndxarraysz[vp,0] ){
                        // The error names the variable with the first two characters of its index
                        // name, such as "V:", removed.
                        Msg.ErrMsg1( 384002, 
                            Root.ndxindexname[vp].Remove(0,2) 
                        );  
                        return -99999;
                    }

                    if( vtype == Tools.STRING ){
                        Root.stringdata[insertpos+vp3] 
                            = afs.afsstringdata[dimcount];
                    }
                    else if( vtype == Tools.INT64 ){
                        Root.int64data[insertpos+vp3] 
                            = afs.afsint64data[dimcount];
                    }
                    else if( vtype == Tools.DOUBLE ){
                        Root.doubledata[insertpos+vp3] 
                            = afs.afsdoubledata[dimcount];
                    }
                    dimcount ++;
                }
            }
            
            //** STRING型はインデックスを下げる。**
            if( vtype == Tools.STRING ){
                Root.ndxorder[vp] = 0;
            }
        }
    }
//-------------------------------------------
    for(i=0; i<Root.cttposition; i++){
        mode = Root.cttmode[ i ];
        vp = Root.cttvarndxpos[i];
        // Every #1 subscript value is checked against each side variable's size and each matrix's
        // first dimension before any data line is read, so a bad range stores nothing.
        if( mode == Tools.MD_SIDEVAR || mode == Tools.MD_MTXVAR ){
            // Every #1 value must lie within the first dimension; for example, with a size of 10,
            // the value 10 fails with 384003.
            for(j = rowfrom; j < rowto; j ++){
                vp2 = Root.subscriptarea[j];
                if( vp2 >= Root.ndxarraysz[vp,0] ){
                    string s1 = string.Format(
                        "添字値 #1={0} は変数 {1} の領域外である" ,
                        vp2 ,
                        Root.ndxindexname[vp].Remove(0,2)
                    );
                    Msg.ErrMsg1( 384003, s1 );
                    return -99999;
                }
            }
        }
        if( mode == Tools.MD_MTXVAR ){
            // The matrix's columns use the #2 values, checked against its second dimension size.
            for(j = colfrom; j < colto; j++){
                vp2 = Root.subscriptarea[j];
                if( vp2 >= Root.ndxarraysz[vp,1] ){
                    string s1 = string.Format(
                        "添字値 #2={0} は変数 {1} の領域外である" ,
                        vp2 ,
                        Root.ndxindexname[vp].Remove(0,2)
                    );
                    Msg.ErrMsg1( 384004, s1 );
                    return -99999;
                }
            }
        }
    }
//--------------------------------------------
    fieldnum  = 0;  k = 0;  insertpos= 0;  insertpos2 = 0;  insertpos3 = 0;

    /**** 配列宣言のための計算 ****/
    for(i=0; i<Root.cttposition; i++){
        // Fields are laid out in sorted entry order: a side variable takes one field and the
        // matrix takes one per column. Each type has its own buffer, so insertpos counts strings,
        // insertpos2 int64 values and insertpos3 doubles. cttbufferpos records the slot where the
        // entry's first value lands.
        mode = Root.cttmode[i];
        vp      = Root.cttvarndxpos[i];
        vtype = Root.ndxvartype[ vp ];
        if( mode == Tools.MD_SIDEVAR ){
            fieldnum ++;
            if( vtype == Tools.STRING ){
                // Each descriptor is Hmillion*fieldnum plus the buffer slot plus a type code of
                // 20000000, 30000000 or 40000000. For example, a string in the second field stored
                // in string slot 1 becomes 2*Hmillion + 1 + 20000000.
                descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                    + insertpos + 20000000; k ++;
                Root.cttbufferpos[i] = insertpos; insertpos ++;
            }
            else if( vtype == Tools.INT64 ){
                descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                    + insertpos2 + 30000000; k ++;
                Root.cttbufferpos[i] = insertpos2; insertpos2 ++;
            }
            else if( vtype == Tools.DOUBLE ){
                descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                    + insertpos3 + 40000000; k ++;
                Root.cttbufferpos[i] = insertpos3; insertpos3 ++;
            }
        }
        else if( mode == Tools.MD_MTXVAR ){
            // The matrix's cttbufferpos is the slot of its first column. Its columns then occupy
            // consecutive slots of one buffer.
            if( vtype == Tools.STRING ){
                Root.cttbufferpos[i] = insertpos;
            }
            else if( vtype == Tools.INT64 ){
                Root.cttbufferpos[i] = insertpos2;
            }
            else if( vtype == Tools.DOUBLE ){
                Root.cttbufferpos[i] = insertpos3; 
            }
            // When colfrom equals colto there are no #2 columns, and the matrix contributes no
            // fields.
            if( colfrom < colto ){
                onelinecount = colto - colfrom;
                for( j = 0; j<onelinecount; j++ ){
                    fieldnum ++;
                    if( vtype == Tools.STRING ){
                        descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                            + insertpos + 20000000; k ++; insertpos ++;
                    }
                    else if( vtype == Tools.INT64 ){
                        descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                            +  insertpos2 + 30000000; k ++; insertpos2 ++;
                    }
                    else if( vtype == Tools.DOUBLE ){
                        descriptors[k] = Tools.comVector.Hmillion*fieldnum 
                            +  insertpos3 + 40000000; k ++; insertpos3 ++;
                    }
                }
            }
        }
    }

    strcount = insertpos;    intcount = insertpos2;    dblcount = insertpos3;

    // Example: string side A, int side B, string side C and a three-column double matrix give
    // fields 1..6. That puts strings in slots 0 and 1, the int in slot 0 and the doubles in slots
    // 0..2, so SetForm receives 2, 1 and 3.
    if( afs.SetForm( strcount , intcount , dblcount , fieldsep , descriptors ) < 0 ){ 
        return -99999;
    }

    /**** 配列ロード以下、インサート文実行**********/
    for(i = rowfrom; i < rowto; i ++){

        // One line is read per #1 position. Unlike the head stage, running out of input before
        // rowto is always error 384005.
        if( (dimcount = afs.ReadData()) < 0 ){ return -99999; }
        if( dimcount > 0 ){
            Tools.PutNL( Msg.MsgString(165001)                          );
            Msg.ErrComDisp(0);
            Tools.PutNL( Msg.MsgString(384005) );
            cvc.parameter[3] = 1;
            return -99999;
        }
        /**** インサートデータ代入 *******/
        for(j=0; j<Root.cttposition; j++){
            mode = Root.cttmode[j];
            vp   = Root.cttvarndxpos[j];
            // insertpos is reused as the entry's buffer slot, and for the matrix it advances
            // across the columns.
            insertpos = Root.cttbufferpos[j];
            vtype = Root.ndxvartype[ vp ];
            dim   = Root.ndxdim[ vp ];
            vp3   = Root.ndxbeginpos[ vp ];
            if( mode == Tools.MD_SIDEVAR ){
                // A side value lands at the row's subscript value plus the variable's start
                // position.
                insertpos2 = Root.subscriptarea[ i ];
                if( vtype == Tools.STRING ){
                    Root.stringdata[insertpos2+vp3] = 
                        afs.afsstringdata[insertpos];
                }
                else if( vtype == Tools.INT64 ){
                    Root.int64data[insertpos2+vp3] = afs.afsint64data[insertpos];
                }
                else if( vtype == Tools.DOUBLE ){
                    Root.doubledata[insertpos2+vp3] = afs.afsdoubledata[insertpos];
                }
            }
            else if( mode == Tools.MD_MTXVAR ){
                // The first dimension size is the stride between columns in the matrix's storage.
                arraysize = Root.ndxarraysz[vp,0];
                insertpos4 = Root.subscriptarea[ i ];
                if( colfrom < colto ){
                    onelinecount = colto - colfrom;
                    for( k = 0; k<onelinecount; k++ ){
                        // Cells are stored column-major; for example, a first dimension of 10, row
                        // value 3 and column value 2 give 2*10 + 3 = 23, and then the start
                        // position is added.
                        insertpos2 = Root.subscriptarea[ k + colfrom ] 
                            * arraysize + insertpos4;
                        if( vtype == Tools.STRING ){
                            Root.stringdata[insertpos2+vp3] 
                                = afs.afsstringdata[insertpos];
                            insertpos ++; 
                        }
                        else if( vtype == Tools.INT64 ){
                            Root.int64data[insertpos2+vp3] 
                                = afs.afsint64data[insertpos];
                            insertpos ++;
                        }
                        else if( vtype == Tools.DOUBLE ){
                            Root.doubledata[insertpos2+vp3] 
                                = afs.afsdoubledata[insertpos];
                            insertpos ++;
                        }
                    }
                }
            }
        }
    }
    return 0;
}
/**************************
 *         N::OUTSHEET    *
 **************************/
/*** Outsheet ********************************/
public static int Outsheet()
{
int ok;
    // Parsing must succeed before the output file is opened at projfolderpath plus the parsed
    // datafilename.
    if( EditOutsheetStatement() == -99999 ){ return -99999; }

    afs = new AFS();    // csファイルの入出力オブジェクト

    if( afs.OpenWrite( 
        Tools.comVector.projfolderpath + datafilename ) == -99999 ){
        return -99999;
    }

    ok   = SubmitOutsheet();
    
    // CloseWrite runs after SubmitOutsheet returns, whether that return is success or -99999, so
    // the file is closed before the result is passed on.
    afs.CloseWrite();

    if( ok == -99999 ){ return -99999; }

    return 0;
}


/*** Outsheet文を加工する *********************/
public static int EditOutsheetStatement()
{
int     i, j, k, form, subsnum, dim, vp, swapped, work;
int     datafile_flag, fieldsep_flag;

ComVector   cvc = Tools.comVector;

    // Counters for this statement are reset here. headvarcount is left alone because neither
    // EditOutsheetVarField nor SubmitOutsheet uses it.
    mtxvarcount = 0;
    sidevarcount = 0;
    Root.cttposition   = 0;

    cvc.parameter[ 67 ] = cvc.parameter[ 66 ] + 10; // cttarraysz の境界添字検査の上界値 
    
    fieldsep = cvc.char_comma;

    datafile_flag = 0;  fieldsep_flag = 0;

    // The token grammar and error pattern match the INSHEET parser, with messages from the 386
    // series.
    if( cvc.extractdelimiter != Tools.SPACE ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(386001) );
        cvc.parameter[3] = 1;
        return -99999;
    }
    form      = Tools.ExtractForce(0);
    if( form == -99999 ){ return -99999;}

    while(true){
        if( form == Tools.Variable ){
            cvc.extractstring = Tools.ConvertChar( cvc.extractstring );
            if( cvc.extractstring == "datafile" ){
                if( cvc.extractdelimiter != Tools.OP_PAREN ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386002) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                if( datafile_flag > 0 ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386003) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                datafile_flag = 1;
                
                form      = Tools.ExtractForce(5);
                if( form == -99999 ){ return -99999;}

                if( form != Tools.Variable ||
                    cvc.extractdelimiter != Tools.CL_PAREN ){

                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386004) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                // The name may not contain the characters held in char_yen, CHAR_yen or
                // CHAR_colon, because Outsheet appends it directly to projfolderpath.
                if( cvc.extractstring.IndexOf( cvc.char_yen ) >= 0
                 || cvc.extractstring.IndexOf( cvc.CHAR_yen ) >= 0
                 || cvc.extractstring.IndexOf( cvc.CHAR_colon ) >= 0 
                 || cvc.extractstring.IndexOf( cvc.CHAR_colon ) >= 0
                  ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386005) );
                    cvc.parameter[3] = 1;
                    return -99999;
                } 

                datafilename = cvc.extractstring;

                if( cvc.parameter[5] == 386 ){
                    Tools.PutNL( "datafile<"+ datafilename +">" );
                }
            }
            else if( cvc.extractstring == "fieldsep" ){
                if( cvc.extractdelimiter != Tools.OP_PAREN ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386006) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }

                if( fieldsep_flag > 0 ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386007) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                fieldsep_flag = 1;
                
                form      = Tools.ExtractForce(0);
                if( form == -99999 ){ return -99999;}

                if( form != Tools.Operator ){
                    Tools.PutNL( Msg.MsgString(165001) );
                    Msg.ErrComDisp(2);
                    Tools.PutNL( Msg.MsgString(386008) );
                    cvc.parameter[3] = 1;
                    return -99999;
                }
                fieldsep = cvc.extractchar;

                if( cvc.extractdelimiter == Tools.CL_PAREN ){
                    fieldsep = cvc.char_space;  // 空白は fieldsep(" ") で
                }
                else{
                    form      = Tools.ExtractForce(0);
                    if( form == -99999 ){ return -99999;}

                    if( form != Tools.Operator ||
                        cvc.extractdelimiter != Tools.CL_PAREN ){
                        Tools.PutNL( Msg.MsgString(165001) );
                        Msg.ErrComDisp(2);
                        Tools.PutNL( Msg.MsgString(386009) );
                        cvc.parameter[3] = 1;
                        return -99999;
                    }
                }
                if( cvc.parameter[5] == 386 ){
                    Tools.PutNL( "fieldsep<"+ fieldsep +">" );
                }
            }
            else{
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(2);
                Tools.PutNL( Msg.MsgString(386011) );
                cvc.parameter[3] = 1;
                return -99999;
            }
        }
        else if( form == Tools.Operator ){
            if( cvc.extractdelimiter != Tools.OP_PAREN &&
                cvc.extractdelimiter != Tools.SHARP ){
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(2);
                Tools.PutNL( Msg.MsgString(386011) );
                cvc.parameter[3] = 1;
                return -99999;
            }
            // EditOutsheetVarField also records an output format for each variable entry in
            // cttformat.
            if( EditOutsheetVarField() == -99999 ){ return -99999; }
            
            Root.cttposition ++;
            // The entry count is bounded by cvc.parameter[63], as in INSHEET.
            if( Root.cttposition >= cvc.parameter[63] ){
                Tools.PutNL( Msg.MsgString(165001) );
                Msg.ErrComDisp(0);
                Tools.PutNL( Msg.MsgString(386010) );
                cvc.parameter[3] = 1;
                return -99999;
            }
        }
        else{
            Tools.PutNL( Msg.MsgString(165001) );
            Msg.ErrComDisp(2);
            Tools.PutNL( Msg.MsgString(386011) );
            cvc.parameter[3] = 1;
            return -99999;
        }

        // The next token decides the step: Variable, '(' or '#' continue the loop, ',' is skipped
        // by reading one more token, and ';' ends the statement. Anything else is 386012.
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        if( form == Tools.Variable ){ continue; }

        if( form == Tools.Operator ){
            if( cvc.extractdelimiter == Tools.SEMI_COLON ){ break; }
            if( cvc.extractdelimiter == Tools.OP_PAREN ||
                cvc.extractdelimiter == Tools.SHARP ){ continue; }

            if( cvc.extractdelimiter == Tools.COMMA ){
                form      = Tools.ExtractForce(0);
                if( form == -99999 ){ return -99999;}

                continue;
            }
        }
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(2);
        Tools.PutNL( Msg.MsgString(386012) );
        cvc.parameter[3] = 1;
        return -99999;
    }

    // A file name is required, and at least one entry must have been parsed.
    if( datafile_flag == 0 ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(0);
        Tools.PutNL( Msg.MsgString(386013) );
        cvc.parameter[3] = 1;
        return -99999;
    }
    if( Root.cttposition == 0 ){
        Tools.PutNL( Msg.MsgString(165001) );
        Msg.ErrComDisp(0);
        Tools.PutNL( Msg.MsgString(386014) );
        cvc.parameter[3] = 1;
        return -99999;
    }

    /*** 変数の添字番号が添字変数として宣言されているか ***/
    for(i=0; i<Root.cttposition; i++){
        // Every #n a variable uses must be declared in this statement; zero slots are ignored.
        if( Root.cttmode[i] < Tools.MD_SIDEVAR ){ continue; }
        dim = Root.ndxdim[ Root.cttvarndxpos[i] ];
        for(j=0; j<dim; j++){
            subsnum = Root.cttsubsnum[ i, j ];
            for(k=0; k<Root.cttposition; k++){
                if( subsnum == Root.cttsubsvarnum[k] ){ break; }
            }
            if( k >= Root.cttposition && subsnum > 0 ){
                Msg.ErrMsg1( 386015, string.Format( "#{0}", subsnum ) );
                return -99999;
            }
        }
    }

    /*** モード順に並べ替える ***/
    do{
        // A stable bubble sort on mode, with equal modes keeping statement order, so side columns
        // are written in the order the statement lists them.
        swapped = 0;
        for(i=0; i<Root.cttposition - 1; i++){
            if( Root.cttmode[i] > Root.cttmode[i+1] ){
                swapped = 1;
                work = Root.cttmode[i];
                Root.cttmode[i] = Root.cttmode[i+1];
                Root.cttmode[i+1] = work;
                work = Root.cttsubsvarnum[i];
                Root.cttsubsvarnum[i] = Root.cttsubsvarnum[i+1];
                Root.cttsubsvarnum[i+1] = work;
                work = Root.cttvarndxpos[i];
                Root.cttvarndxpos[i] = Root.cttvarndxpos[i+1];
                Root.cttvarndxpos[i+1] = work;
                // Unlike the INSHEET sort, this one also moves cttformat, because each variable
                // entry carries its own output format.
                work = Root.cttformat[i];
                Root.cttformat[i] = Root.cttformat[i+1];
                Root.cttformat[i+1] = work;
                for(j=0; j<cvc.parameter[9]; j++){
                    work = Root.cttsubsnum[i, j];
                    Root.cttsubsnum[i, j] = Root.cttsubsnum[i+1, j];
                    Root.cttsubsnum[i+1, j] = work;
                    work = Root.cttsubsfrom[i, j];
                    Root.cttsubsfrom[i, j] = Root.cttsubsfrom[i+1, j];
                    Root.cttsubsfrom[i+1, j] = work;
                    work = Root.cttsubsto[i, j];
                    Root.cttsubsto[i, j] = Root.cttsubsto[i+1, j];
                    Root.cttsubsto[i+1, j] = work;
                }
            }
        }
    } while( swapped == 1 );

    // Trace dump of the sorted entries, including each format, when cvc.parameter[5] is 386.
    if( cvc.parameter[5] == 386 ){
        for(i=0; i<Root.cttposition; i++){
            vp = Root.cttvarndxpos[i];
            if( Root.cttmode[i] < Tools.MD_SIDEVAR ){
                Tools.PutNL( string.Format( "mode<{0}> subsnum<{1}> subs<{2},{3}>",
                    Root.cttmode[i], Root.cttsubsvarnum[i],
                    Root.cttsubsfrom[i, 0], Root.cttsubsto[i, 0] ) );
            }
            if( Root.cttmode[i] >= Tools.MD_SIDEVAR ){
                Tools.PutNL( string.Format( "mode<{0}> vtype<{1}> bpos<{2}> vn<{3}> dim<{4}> fmt<{5}>",
                    Root.cttmode[i], Root.ndxvartype[vp], Root.ndxbeginpos[vp],
                    vp, Root.ndxdim[vp], Root.cttformat[i] ) );
                Tools.Put( "  <" );
                for(j=0; j<Root.ndxdim[vp]; j++){
                    Tools.Put( string.Format( "{0}", Root.ndxarraysz[vp, j] ) );
                    if( j < Root.ndxdim[vp] - 1 ){ Tools.Put( "," ); }
                    else{ Tools.Put( ">" ); }
                }
                Tools.Put( "  <" );
                for(j=0; j<Root.ndxdim[vp]; j++){
                    Tools.Put( string.Format( "#{0}", Root.cttsubsnum[i, j] ) );
                    if( j < Root.ndxdim[vp] - 1 ){ Tools.Put( "," ); }
                    else{ Tools.Put( ">" ); }
                }
                Tools.PutNL( "" );
            }
        }
    }
    return 0; 
}

/*** Outsheet文のなかの変数文 ***/
public static int EditOutsheetVarField()
{
int i, vtype, form, delim, subsnum, dim, fm;
string indexname;
ComVector   cvc = Tools.comVector;

    // cttformat is cleared along with the other entry slots, so subscript entries keep format 0.
    Root.cttsubsvarnum[ Root.cttposition ] = 0;  Root.cttvarndxpos[ Root.cttposition ] = 0;
    Root.cttformat[ Root.cttposition ] = 0;

    for(i=0; i < cvc.parameter[9]; i++){
        Root.cttsubsnum[ Root.cttposition, i ] = 0;
        Root.cttsubsfrom[ Root.cttposition, i ] = 0;
        Root.cttsubsto[ Root.cttposition, i ] = 0;
    }

    // A subscript declaration, #1(range) or #2(range), is parsed as in INSHEET, but errors are
    // reported through Msg.ErrMc.
    if( cvc.extractdelimiter == Tools.SHARP ){
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        if( form != Tools.ReservedWord ){
            Msg.ErrMc( 387001 );
            return -99999;
        }
        if( cvc.extractdelimiter != Tools.OP_PAREN ){
            Msg.ErrMc( 387002 );
            return -99999;
        }

        // Only #1 or #2 is allowed, each declared once, and the #2 width may not exceed
        // cvc.parameter[71].
        switch( cvc.extractint32 ){
            case 1:
            case 2:
                for(i=0; i<Root.cttposition; i++){
                    if( Root.cttsubsvarnum[ i ] == cvc.extractint32 ){
                        Msg.ErrMc( 387004 );
                        return -99999;
                    }
                }
                Root.cttmode[ Root.cttposition ] = cvc.extractint32;
                Root.cttsubsvarnum[ Root.cttposition ] = cvc.extractint32;
                Root.cttarraysz[ Root.cttposition, 0 ] = cvc.parameter[68];
                Root.cttdimcount = 1;
                Root.cttdim[ Root.cttposition ] = 1;
                if( cvc.extractint32 == 1){
                    Root.cttmrctype[ Root.cttposition ] = Tools.MRC_ORD ;
                }
                else{
                    Root.cttmrctype[ Root.cttposition ] = Tools.MRC_AXLE ;
                }
                Root.cttsectable[ Root.cttposition ] = "";

                for(i=0; i<cvc.parameter[37]; i++){
                    if( Root.ndxindexname[i] == "A:assumed_st_" ){
                        Root.cttsectable[ Root.cttposition ] = 
                            Root.ndxstring[ i ];
                    }
                }
                if( Tools.Subscript() == -99999 ){ return -99999; }

                if( cvc.extractdelimiter != Tools.CL_PAREN ){
                    Msg.ErrMc( 387005 );
                    return -99999;
                }

                if( Root.cttsubsvarnum[ Root.cttposition ] == 2 &&
                    Root.cttsubsto[ Root.cttposition, 0 ] - 
                    Root.cttsubsfrom[ Root.cttposition, 0 ] > cvc.parameter[71] ){
                        Msg.ErrMc( 387006 );
                        return -99999;
                }
                return 0;
            default:
                Msg.ErrMc( 387003 );
                return -99999;
        }
    
    }
    form      = Tools.ExtractForce(0);
    if( form == -99999 ){ return -99999;}

    if( form != Tools.Variable ){
        Msg.ErrMc( 387007 );
        return -99999;
    }

    // The variable is looked up as "V:" plus the converted name among the first cvc.parameter[37]
    // index entries; if none matches, the error is 387008.
    indexname  = "V:" +Tools.ConvertChar( cvc.extractstring );

    for(i=0; i< cvc.parameter[37] ; i++){
        if( Root.ndxindexname[ i ] == indexname ){ break; }
    }
    if( i >= cvc.parameter[37] ){
        Msg.ErrMc( 387008 );
        return -99999;
    }

    Root.cttvarndxpos[ Root.cttposition ] = i;
    dim = Root.ndxdim[ i ];

    if( dim == 1 || dim == 2 ){
        if( cvc.extractdelimiter != Tools.LT_BRACKET ){
            Msg.ErrMc( 387010 );
            return -99999;
        }

        subsnum      = 0;
        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        // Each pass needs a '#' followed by 1 or 2, closed by '>', ',' or a space, and the count
        // must equal the dimension.
        for( ; subsnum<dim; ){
            if( form != Tools.Operator || 
                cvc.extractdelimiter != Tools.SHARP ){
                Msg.ErrMb( 387011 );
                return -99999;
            }

            form  = Tools.ExtractForce(0);
            if( form == -99999 ){ return -99999;}

            if( form != Tools.ReservedWord){
                Msg.ErrMc( 387012 );
                return -99999;
            }
            if( cvc.extractint32 != 1 && cvc.extractint32 != 2 ){
                Msg.ErrMc( 387013 );
                return -99999;
            }
            Root.cttsubsnum[ Root.cttposition, subsnum ] = cvc.extractint32;
            subsnum++;

            delim      = cvc.extractdelimiter;
            if( delim != Tools.GT_BRACKET && delim != Tools.COMMA && delim != Tools.SPACE ){
                Msg.ErrMc( 387014 );
                return -99999;
            }
            if( delim == Tools.GT_BRACKET ){ break; }

            form      = Tools.ExtractForce(0);
            if( form == -99999 ){ return -99999;}
        }

        if( subsnum != dim ){
            Msg.ErrMc( 387015 );
            return -99999;
        }        

        // Default output formats by type are 120 for strings, 1 for int64 and 12 for doubles.
        // These apply when no format number follows the subscript list.
        vtype = Root.ndxvartype[ i ];
        if( vtype == Tools.STRING ){
            Root.cttformat[ Root.cttposition ] = 120;
        }
        else if( vtype == Tools.INT64 ){
            Root.cttformat[ Root.cttposition ] = 1;
        }
        else if( vtype == Tools.DOUBLE ){
            Root.cttformat[ Root.cttposition ] = 12;
        }

        form      = Tools.ExtractForce(0);
        if( form == -99999 ){ return -99999;}

        // If the token after the subscript list is not ')', it must end with a space or comma, and
        // the next token must be a format number.
        if( form != Tools.Operator ||
            cvc.extractdelimiter != Tools.CL_PAREN ){

            delim = cvc.extractdelimiter;
            if( delim != Tools.SPACE && delim != Tools.COMMA ){
                Msg.ErrMc( 387016 );
                return -99999;
            }

            form  = Tools.ExtractForce(0);
            if( form == -99999 ){ return -99999;}

            if( form != Tools.ReservedWord){
                Msg.ErrMc( 387017 );
                return -99999;
            }
            // Accepted format ranges are 1..999 for strings, 1..19 for int64 and 0..29 for
            // doubles; for example, 30 on a double fails with 387020.
            if( vtype == Tools.STRING ){
                fm = cvc.extractint32 ;
                if( fm >= 1 && fm <= 999 ){
                    Root.cttformat[ Root.cttposition ] = cvc.extractint32;
                }
                else{
                    Msg.ErrMc( 387018 );
                    return -99999;
                }
            }
            else if( vtype == Tools.INT64 ){
                fm = cvc.extractint32;
                if( fm >= 1 && fm <= 19 ){
                    Root.cttformat[ Root.cttposition ] = cvc.extractint32;
                }
                else{
                    Msg.ErrMc( 387019 );
                    return -99999;
                }
            }
            else if( vtype == Tools.DOUBLE ){
                fm = cvc.extractint32;
                if( fm >= 0 && fm <= 29 ){
                    Root.cttformat[ Root.cttposition ] = cvc.extractint32;
                }
                else{
                    Msg.ErrMc( 387020 );
                    return -99999;
                }
            }
            else{
                // A variable of any other type gets no range check here; instead, the token read
                // next must be ')'.
                form      = Tools.ExtractForce(0);
                if( form == -99999 ){ return -99999;}

                if( form != Tools.Operator ||
                    cvc.extractdelimiter != Tools.CL_PAREN ){
                    Msg.ErrMc( 387021 );
                    return -99999;
                }
            }
        }

        // Head variables are not counted here; SubmitOutsheet finds them by their mode.
        if( dim == 1 ){
            if( Root.cttsubsnum[ Root.cttposition, 0 ] == 1 ){
                sidevarcount ++;
                Root.cttmode[ Root.cttposition ] = 
                    Tools.MD_SIDEVAR;
            }
            else{
                Root.cttmode[ Root.cttposition ] = 
                    Tools.MD_HEADVAR;
            }
        }
        else if( dim == 2 ){
            mtxvarcount ++;
            if( mtxvarcount > 1 ){
                Msg.ErrMsg( 387022 );
                return -99999;
            }
            Root.cttmode[ Root.cttposition ] = 
                Tools.MD_MTXVAR;
        }
        return 0;
    }
    // Dimensions other than 1 or 2 end with 387009.
    Msg.ErrMc( 387009 );
    return -99999;
}
/*** OUTSHEET文を実行する **********************/
public static int SubmitOutsheet()
{
int i, j, k, fieldnum, mode;
int vp, vp2, vp3, vtype, dim;

int insertpos, insertpos2, insertpos3, insertpos4;
int rowfrom, rowto, colfrom, colto, arraysize;
int loopcount1, onelinecount;

long[]  descriptors;
ComVector   cvc = Tools.comVector;

    rowfrom = 0;    rowto = 0;
    colfrom = 0;    colto = 0;      
    // This is the same range scan as SubmitInsheet: #1 gives the rows written and #2 the columns.
    for(i=0; i < Root.cttposition; i ++){
        if( Root.cttmode[i] == 1 ){
            rowfrom = Root.cttsubsfrom[ i, 0 ];
            rowto   = Root.cttsubsto[ i, 0 ];
        }
        if( Root.cttmode[i] == 2 ){
            colfrom = Root.cttsubsfrom[ i, 0 ];
            colto = Root.cttsubsto[ i, 0 ];
            break;
        }
    }
//------------------------------------------------------
    onelinecount = colto - colfrom;
    // The array holds one slot per side column plus one per #2 column, and both the head lines and
    // the data lines reuse it.
    descriptors = new long[ sidevarcount + onelinecount ];

    // Each head variable is written as its own line before any data lines.
    for(i=0; i < Root.cttposition ; i ++){
        /***** headvarのみのアウトサートモード *****/
        if( Root.cttmode[i] == Tools.MD_HEADVAR ){
            vp = Root.cttvarndxpos[ i ];  vtype = Root.ndxvartype[ vp ];
            vp3 = Root.ndxbeginpos[ vp ];
            // The first sidevarcount fields are blank string fields that line up with the
            // side-variable columns below. Their code 21200000 equals 120*10000 + 20000000, the
            // string code with format 120, and field n uses string slot n-1.
            fieldnum = 0;  insertpos = 0;  insertpos2 = 0;  insertpos3 = 0;

            /**** 配列宣言 ****/
            while( fieldnum < sidevarcount ){
                fieldnum ++;
                descriptors[fieldnum-1] = Tools.comVector.Hmillion*fieldnum 
                    + insertpos + 21200000;
                insertpos ++;
            }
            // The head values follow as fields sidevarcount+1 onward. Strings continue in the
            // string buffer after the blanks, while other types start at slot 0 of their own
            // buffer. Format is added as cttformat*10000; for example, format 12 on a double in
            // field 3, slot 0, gives 120000 + 3*Hmillion + 40000000.
            if( onelinecount > 0 ){
                loopcount1  = fieldnum - 1;
                for( j = 0; j<onelinecount; j++ ){
                    fieldnum ++;
                    loopcount1 ++;
                    if( vtype == Tools.STRING ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos + 20000000; insertpos ++;
                    }
                    else if( vtype == Tools.INT64 ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos2 + 30000000; insertpos2 ++;
                    }
                    else if( vtype == Tools.DOUBLE ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos3 + 40000000; insertpos3 ++;
                    }
                }
            }
            
            // SetForm gets the final slot counts; for example, a string head variable with 2 side
            // variables and 3 columns gives 5 strings and no numbers.
            if( afs.SetForm( insertpos , insertpos2 , insertpos3
                , fieldsep , descriptors ) < 0 ){ return -99999; }

            // The blank leading fields are filled with empty strings.
            insertpos = 0;  insertpos2 = 0;  insertpos3 = 0;
            while( insertpos < sidevarcount ){
                afs.afsstringdata[ insertpos ] = "";
                insertpos ++;
            }

            // Value m is read from the variable at the m-th #2 value plus its start position and
            // is bounded by its size. A failure returns before WriteData, so this head line is not
            // written, although earlier head lines already were.
            for(int m=0; m< onelinecount; m++){
                vp2 = Root.subscriptarea[ m + colfrom ];
                if( vp2 >= Root.ndxarraysz[vp,0] ){
                    string s1 = string.Format(
                        "添字変数 #2={0} は変数 {1} の領域外である" ,
                        vp2 ,
                        Root.ndxindexname[vp].Remove(0,2)
                    );
                    Msg.ErrMsg1( 388001, s1 );
                    return -99999;
                }

                if( vtype == Tools.STRING ){
                    afs.afsstringdata[ insertpos ] = Root.stringdata[ vp2+vp3 ];
                    insertpos ++;
                }
                else if( vtype == Tools.INT64 ){
                    afs.afsint64data[ insertpos2 ] = Root.int64data[ vp2+vp3 ];
                    insertpos2 ++;
                }
                else if( vtype == Tools.DOUBLE ){
                    afs.afsdoubledata[ insertpos3 ] = Root.doubledata[ vp2+vp3 ];
                    insertpos3 ++;
                }
            }
            if( afs.WriteData() < 0 ){ return -99999; }
        }
    }
//-------------------------------------------
    for(i=0; i<Root.cttposition; i++){
        // All #1 and #2 values are checked against the side and matrix sizes before any data line
        // is written.
        mode = Root.cttmode[ i ];
        vp = Root.cttvarndxpos[i];
        if( mode == Tools.MD_SIDEVAR || mode == Tools.MD_MTXVAR ){
            for(j = rowfrom; j < rowto; j++){
                vp2 = Root.subscriptarea[j];
                if( vp2 >= Root.ndxarraysz[vp,0] ){
                    string s1 = string.Format(
                        "添字値 #1={0} は変数 {1} の領域外である" ,
                        vp2 ,
                        Root.ndxindexname[vp].Remove(0,2)
                    );
                    Msg.ErrMsg1( 388002, s1 );
                    return -99999;
                }
            }
            if( mode == Tools.MD_MTXVAR ){
                for(j = colfrom; j < colto ; j ++){
                    vp3 = Root.subscriptarea[j];
                    if( vp3 >= Root.ndxarraysz[vp,1] ){
                        string s1 = string.Format(
                            "添字値 #2={0} は変数 {1} の領域外である" ,
                            vp3 ,
                            Root.ndxindexname[vp].Remove(0,2)
                        );
                        Msg.ErrMsg1( 388003, s1 );
                        return -99999;
                    }
                }
            }
        }
    }
//--------------------------------------------
    fieldnum  = 0;  insertpos= 0;  insertpos2 = 0;  insertpos3 = 0;

    /**** 配列宣言のための計算 ****/
    for(i=0; i<Root.cttposition; i++){
        // The data-line layout mirrors SubmitInsheet: one field per side variable and one per
        // matrix column, with separate slot counts per type and cttbufferpos holding the first
        // slot. Each descriptor here also carries cttformat*10000.
        mode = Root.cttmode[i];
        vp      = Root.cttvarndxpos[i];
        vtype = Root.ndxvartype[ vp ];
        if( mode == Tools.MD_SIDEVAR ){
            fieldnum ++;
            if( vtype == Tools.STRING ){
                descriptors[fieldnum-1] = Root.cttformat[i] * 10000 
                    + Tools.comVector.Hmillion*fieldnum 
                    + insertpos + 20000000;
                Root.cttbufferpos[i] = insertpos; insertpos ++;
            }
            else if( vtype == Tools.INT64 ){
                descriptors[fieldnum-1] = Root.cttformat[i] * 10000 
                    + Tools.comVector.Hmillion*fieldnum 
                    + insertpos2 + 30000000;
                Root.cttbufferpos[i] = insertpos2; insertpos2 ++;
            }
            else if( vtype == Tools.DOUBLE ){
                descriptors[fieldnum-1] = Root.cttformat[i] * 10000 
                    + Tools.comVector.Hmillion*fieldnum 
                    + insertpos3 + 40000000;
                Root.cttbufferpos[i] = insertpos3; insertpos3 ++;
            }
        }
        else if( mode == Tools.MD_MTXVAR ){
            if( vtype == Tools.STRING ){
                Root.cttbufferpos[i] = insertpos;
            }
            else if( vtype == Tools.INT64 ){
                Root.cttbufferpos[i] = insertpos2;
            }
            else if( vtype == Tools.DOUBLE ){
                Root.cttbufferpos[i] = insertpos3; 
            }
            if( colfrom < colto ){
                onelinecount = colto - colfrom;
                // loopcount1 keeps the descriptor index equal to fieldnum - 1 while the matrix
                // fields are appended.
                loopcount1  = fieldnum - 1;
                for( j = 0; j<onelinecount; j++ ){
                    fieldnum ++;
                    loopcount1 ++;
                    if( vtype == Tools.STRING ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos + 20000000; insertpos ++;
                    }
                    else if( vtype == Tools.INT64 ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos2 + 30000000; insertpos2 ++;
                    }
                    else if( vtype == Tools.DOUBLE ){
                        descriptors[loopcount1] = Root.cttformat[i] * 10000 
                            + Tools.comVector.Hmillion*fieldnum 
                            + insertpos3 + 40000000; insertpos3 ++;
                    }
                }
            }
        }
    }
    /**** 配列宣言以下、出力データ配列の生成 **********/
    if( afs.SetForm( insertpos , insertpos2 , insertpos3 , 
        fieldsep , descriptors ) < 0 ){ return -99999; }

    // There is one output line per #1 position: the buffers are filled from Root's arrays, and
    // then WriteData emits the line.
    for(i = rowfrom; i < rowto; i ++){
        for(j=0; j<Root.cttposition; j++){
            mode = Root.cttmode[j];
            vp   = Root.cttvarndxpos[j];
            insertpos = Root.cttbufferpos[j];
            vtype = Root.ndxvartype[ vp ];
            dim   = Root.ndxdim[ vp ];
            vp3   = Root.ndxbeginpos[ vp ];
            if( mode == Tools.MD_SIDEVAR ){
                insertpos2 = Root.subscriptarea[ i ];
                if( vtype == Tools.STRING ){
                    afs.afsstringdata[ insertpos ] = Root.stringdata[ insertpos2+vp3 ];
                }
                else if( vtype == Tools.INT64 ){
                    afs.afsint64data[ insertpos ] = 
                        Root.int64data[ insertpos2+vp3 ];
                }
                else if( vtype == Tools.DOUBLE ){
                    afs.afsdoubledata[ insertpos ] = 
                        Root.doubledata[ insertpos2+vp3 ];
                }
            }
            else if( mode == Tools.MD_MTXVAR ){
                arraysize = Root.ndxarraysz[vp,0];
                insertpos4 = Root.subscriptarea[ i ];
                if( colfrom < colto ){
                    onelinecount = colto - colfrom;
                    for( k = 0; k<onelinecount; k++ ){
                        // This uses the same column-major address as input: column value * first
                        // dimension size + row value, plus the start position.
                        insertpos2 = Root.subscriptarea[ 
                            k + colfrom ] * arraysize + insertpos4;

                        if( vtype == Tools.STRING ){
                            afs.afsstringdata[ insertpos ] = 
                                Root.stringdata[ insertpos2+vp3 ];
                        }
                        else if( vtype == Tools.INT64 ){
                            afs.afsint64data[ insertpos ] = 
                                Root.int64data[ insertpos2+vp3 ];
                        }
                        else if( vtype == Tools.DOUBLE ){
                            afs.afsdoubledata[ insertpos ] = 
                                Root.doubledata[ insertpos2+vp3 ];
                        }
                        // insertpos advances for every column whatever the type, walking the
                        // entry's consecutive buffer slots.
                        insertpos ++;
                    }
                }
            }
        }
        if( afs.WriteData() < 0 ){ return -99999; }
    }

    return 0;
}
}

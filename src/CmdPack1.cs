/*
 * Command handlers for a script language that share one name index in Root: definitions under
 * "D:", variables under "V:", sector tables under "S:" and labels under "L:". parameter[37] counts
 * the used slots and parameter[46] is their limit. Each handler checks the delimiter left in
 * Tools.comVector by the previous token, pulls further tokens with Tools.Extract or
 * Tools.ExtractForce, and returns 0 or -99999. Most errors print message 165001, call
 * Msg.ErrComDisp, print a command-specific message and set parameter[3] to 1. Slots emptied by Def
 * leave an empty name behind, and Def, Ndef and VarDeclare reuse such slots before growing the
 * index.
 */
using System;
using System.Windows.Forms;
using ADAM;

/// <summary>
/// All members are static and keep no state of their own; they read and write the shared tables in
/// Tools.comVector and Root, and the constructor does nothing.
/// </summary>
public class CmdPack1
{
  //=================================================================================

  public CmdPack1()
  {
  }

  //=================================================================================

  public static int Def()
  {
    int[] parameter;
    int     delimiter;
    int     i;
	  int     j;

    // Extract(11) reads the name and returns the delimiter after it. The name is filed as "D:"
    // plus the name. The delimiter picks the action: 136 or 150 deletes an existing definition, a
    // space adds or replaces one, and anything else is error 201002.
    delimiter = Tools.Extract(11);
    if (delimiter == -99999)
      return( -99999 );
    Tools.comVector.extractstring = "D:"+ Tools.comVector.extractstring;
    i = 0;
    // Linear search over the used slots. When the name is absent, i ends equal to parameter[37],
    // and the later tests read that as not found; with an empty index i stays 0, which is also
    // equal to the count.
    if (i < (Tools.comVector.parameter[37]))
      for (; ! (Root.ndxindexname[i] == (Tools.comVector.extractstring)); ) 
      {
       i++;
       if (i >= (Tools.comVector.parameter[37]))
         break;
      }
    switch(delimiter)
    {
    case  136  :   
    case  150  :   
      // Deleting empties both name and value but leaves parameter[37] unchanged, so the slot stays
      // inside the used range as a hole for later reuse. Deleting a name that is not defined is
      // error 201001.
      if (i < (Tools.comVector.parameter[37]))
      {
        Root.ndxindexname[i] = "";
        Root.ndxstring[i] = "";
        return(0);
      }
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(201001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    case Tools.SPACE:
      // A new name first takes the lowest empty slot. Only when no slot is free does i stay at
      // parameter[37], and the index then grows by one.
      if (i >= (Tools.comVector.parameter[37]))
      {
        i = 0;
        j = (Tools.comVector.parameter[37]);
        if (i < j)
          for (; ! (Root.ndxindexname[i] == ""); ) 
          {
           i++;
           if (i >= (Tools.comVector.parameter[37]))
             break;
          }
      }
      parameter = Tools.comVector.parameter;
      j = parameter[37];
      if (i >= j)
      {
        parameter[37] = j + 1;
        // The grown count must stay below parameter[46]. For example, with parameter[46] = 50 and
        // 49 slots in use, the next new name fails with 201003.
        if (parameter[37] >= (parameter[46]))
        {
          Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(0);
          Tools.PutNL(global::Msg.MsgString(201003));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
      }
      // The name is saved before Extract(12) overwrites extractstring with the value. The slot is
      // cleared first, so a failed read or an empty value leaves it empty; a Def with an empty
      // value therefore removes an existing definition.
      string name = (Tools.comVector.extractstring);
      Root.ndxindexname[i] = "";
      Root.ndxstring[i] = "";
      if (Tools.Extract(12) == -99999)
        return( -99999 );
      if ((Tools.comVector.extractstring) == "")
        return( 0 );
      Root.ndxindexname[i] = name;
      Root.ndxstring[i] = (Tools.comVector.extractstring);
      // Setting parameter[5] to 201 turns on a trace line showing the stored name and value.
      if ((Tools.comVector.parameter[5]) == 201)
        Tools.PutNL( String.Format("def indexname<{0}> string<{1}>", Root.ndxindexname[i], Root.ndxstring[i]) );
      return( 0 );
    default  :   
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(201002));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
  }

  //=================================================================================

  public static int Ndef()
  {
    int[] parameter;
    int     delimiter;
    int     i;
	  int     j;

    // Ndef defines a name only when it is not defined yet. When "D:" plus the name is found, the
    // value is still read with Extract(12) so that the command is consumed, but the stored value
    // stays as it was.
    delimiter = Tools.Extract(11);
    if (delimiter == -99999)
      return( -99999 );
    Tools.comVector.extractstring = "D:"+ Tools.comVector.extractstring;
    i = 0;
    if (i < (Tools.comVector.parameter[37]))
      do 
      {
        if (Root.ndxindexname[i] == (Tools.comVector.extractstring))
          goto L1_bof_1;
        i++;
      } while ( i < (Tools.comVector.parameter[37]) );
    goto L2_bof_1;
L1_bof_1:
    return( (Tools.Extract(12) == - 99999)?(- 99999):0 );

// Unlike Def, only a space delimiter is accepted here; there is no delete form.
L2_bof_1:
    if (delimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(202001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    parameter = Tools.comVector.parameter;
    j = parameter[37];
    // At this point i always equals the end of the search, so the empty-slot search runs for every
    // new name; from here on the code matches Def's add path.
    if (i >= j)
    {
      i = 0;
      j = (Tools.comVector.parameter[37]);
      if (i < j)
        for (; ! (Root.ndxindexname[i] == ""); ) 
        {
         i++;
         if (i >= (Tools.comVector.parameter[37]))
           break;
        }
    }
    j = parameter[37];
    if (i >= j)
    {
      parameter[37] = j + 1;
      if (parameter[37] >= (parameter[46]))
      {
        Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(0);
        Tools.PutNL(global::Msg.MsgString(201003));
        Tools.comVector.parameter[3] = 1;
        return( -99999 );
      }
    }
    // As in Def, an empty value leaves the freshly taken slot empty, and the call still returns 0.
    string name = (Tools.comVector.extractstring);
    Root.ndxindexname[i] = "";
    Root.ndxstring[i] = "";
    if (Tools.Extract(12) == -99999)
      return( -99999 );
    if ((Tools.comVector.extractstring) == "")
      return( 0 );
    Root.ndxindexname[i] = name;
    Root.ndxstring[i] = (Tools.comVector.extractstring);
    if ((Tools.comVector.parameter[5]) == 201)
      Tools.PutNL( String.Format("ndef indexname<{0}> string<{1}>", Root.ndxindexname[i], Root.ndxstring[i]) );
    return( 0 );
  }

  //=================================================================================

  public static int Lsv()
  {
    // Lsv prints one variable. The variable may be preceded by format(width,decimals) and followed
    // by subscripts, and the command ends at ';'. Parsing stores the chosen index ranges in
    // cttsubsfrom and cttsubsto, which point into subscriptarea, and the printing part walks those
    // ranges.
    int ret;
    string line="";
    int     i, j, n;
    int     pos;
    int     vartype = 0;
    int     datapos = 0;
    int     dim = 0;
    int     rows = 0;
    int     cols;
    string sname = null;
    int     varfound, width;
    int     formatgiven;
    int     decimals;

    varfound = 0;
    formatgiven = 0;
    width = 12;
    decimals = 0;
    // parameter[67] is the write cursor into subscriptarea. It restarts at parameter[66], so each
    // listing fills the area from its base.
    Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(204001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    // As used here, ret 2 is a name, ret 3 an integer held in extractint32, and ret 1 an empty
    // item before the delimiter. The item loop runs while a name was read.
    ret = Tools.ExtractForce(0);
    if (ret == -99999)
      return( -99999 );
    if (ret == 2)
      do 
      {
        // A name followed by '(' must be the format keyword, and it may appear only once. An empty
        // width keeps 12 and an empty decimal count keeps 0. For example, format(10,2) prints
        // doubles 10 wide with 2 decimals, while format(,3) keeps width 12 and uses 3 decimals.
        if (Tools.comVector.extractdelimiter == Tools.OP_PAREN)
        {
          Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
          if ((Tools.comVector.extractstring) != "format")
          {
            global::Msg.ErrMc(204003);
            return( -99999 );
          }
          if (formatgiven == 1)
          {
            global::Msg.ErrMc(204004);
            return( -99999 );
          }
          formatgiven = 1;
          ret = Tools.ExtractForce(0);
          if (ret == -99999)
            return( -99999 );
          if (ret == 1)
          {
            if ((Tools.comVector.extractdelimiter != Tools.CL_PAREN)
              && (Tools.comVector.extractdelimiter != Tools.COMMA))
            {
              global::Msg.ErrMc(204005);
              return( -99999 );
            }
          }
          else if (ret == 3)
          {
            width = Tools.comVector.extractint32;
            // The width must be 4 to 30. It sets the field size of every number and of the numeric
            // column headers.
            if ((width > 30)
             || (width < 4))
            {
              global::Msg.ErrMc(204007);
              return( -99999 );
            }
          }
          else
          {
            global::Msg.ErrMc(204006);
            return( -99999 );
          }
          if ((Tools.comVector.extractdelimiter == Tools.SPACE)
           || (Tools.comVector.extractdelimiter == Tools.COMMA))
          {
            ret = Tools.ExtractForce(0);
            if (ret == -99999)
              return( -99999 );
            if (ret == 1)
            {
              if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
              {
                global::Msg.ErrMc(204008);
                return( -99999 );
              }
            }
            else if (ret == 3)
            {
              decimals = Tools.comVector.extractint32;
              // The decimal count must be 0 to width-3, leaving room for a sign, a digit and
              // the point. With width 12 at most 9 decimals are allowed.
              if ((decimals > (width - 3))
               || (decimals < 0))
              {
                global::Msg.ErrMc(204010);
                return( -99999 );
              }
            }
            else
            {
              global::Msg.ErrMc(204009);
              return( -99999 );
            }
          }
          // Both the width-only form and the full form must close with ')'. Otherwise the error is
          // 204010, the same message used for an out-of-range decimal count.
          if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
          {
            global::Msg.ErrMc(204010);
            return( -99999 );
          }
          // After the format group, ';' ends the command before any variable is named, which is
          // then caught as 204017 below. ',' moves on to the next item, and a name is used at once
          // as the variable.
          ret = Tools.ExtractForce(0);
          if (ret == -99999)
            return( -99999 );
          if (ret == 1)
          {
            if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
              goto L3_bof_3;
            if (Tools.comVector.extractdelimiter == Tools.COMMA)
            {
              ret = Tools.ExtractForce(0);
              if (ret == -99999)
                return( -99999 );
              continue;
            }
          }
        }
  
        // Variable names are looked up with the "V:" prefix after ConvertChar. Only one variable
        // may be named per command; a second one is error 204012.
        sname = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
        i = 0;
        if (i < (Tools.comVector.parameter[37]))
          for (; ! (Root.ndxindexname[i] == (sname)); ) 
          {
           i++;
           if (i >= (Tools.comVector.parameter[37]))
             break;
          }
        if (i >= (Tools.comVector.parameter[37]))
        {
          Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(204011));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }

        if (varfound == 1)
        {
          Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(204012));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        varfound = 1;
        // The entry's type, its start position in its data pool, its sizes and its dimension count
        // are copied. The ctt fields for position 0 are set before Tools.Subscript is called.
        vartype = Root.ndxvartype[i];
        datapos = Root.ndxbeginpos[i];
        rows = Root.ndxarraysz[i, 0];
        cols = Root.ndxarraysz[i, 1];
        dim = Root.ndxdim[i];
        Root.cttposition = 0;
        Root.cttarraysz[0, 0] = rows;
        Root.cttarraysz[0, 1] = cols;
        Root.cttdim[0] = dim;
        if (dim > 2)
        {
          global::Msg.ErrMc(204013);
          return( -99999 );
        }
        if ((dim == 0)
         && ((Tools.comVector.extractdelimiter)/*[*/ == 91))
        {
          global::Msg.ErrMc(204014);
          return( -99999 );
        }
        // Without subscripts, the listing defaults to the first 20 rows and the first 20 columns:
        // the indices 0..n-1 are appended to subscriptarea and their range is stored. With rows =
        // 5 and cols = 30, subscriptarea receives 0..4 and then 0..19.
        if ((Tools.comVector.extractdelimiter)/*[*/ != 91)
        {
          n = 20;
          if (20 > rows)
            n = rows;
          Root.cttsubsfrom[0, 0] = Tools.comVector.parameter[67];
          j = 0;
          if (j < n)
            do 
            {
              Root.subscriptarea[Tools.comVector.parameter[67]] = j;
              Tools.comVector.parameter[67]++;
              j++;
            } while ( j < n );
          Root.cttsubsto[0, 0] = Tools.comVector.parameter[67];

          n = 20;
          if (20 > cols)
            n = cols;
          Root.cttsubsfrom[0, 1] = Tools.comVector.parameter[67];
          j = 0;
          if (j < n)
            do 
            {
              Root.subscriptarea[Tools.comVector.parameter[67]] = j;
              Tools.comVector.parameter[67]++;
              j++;
            } while ( j < n );
          Root.cttsubsto[0, 1] = Tools.comVector.parameter[67];

          if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
            goto L3_bof_3;
          if (ret == 1)
          {
            if (Tools.comVector.extractdelimiter == Tools.COMMA)
            {
              ret = Tools.ExtractForce(0);
              if (ret == -99999)
                return( -99999 );
              continue;
            }
          }
        }
        else
        {
          // After Tools.Subscript, cttdimcount must equal the variable's dimension count and the
          // delimiter must be ']'.
          if (Tools.Subscript() == -99999)
            return( -99999 );
          if ((Root.cttdimcount) != dim)
          {
            global::Msg.ErrMc(204015);
            return( -99999 );
          }
          if ((Tools.comVector.extractdelimiter)/*]*/ != 93)
          {
            global::Msg.ErrMc(204016);
            return( -99999 );
          }
          ret = Tools.ExtractForce(0);
          if (ret == -99999)
            return( -99999 );
          // After ']', a ';' goes to printing, a ',' reads the next item, and any other delimiter
          // leaves the loop with error 204002.
          if (ret == 1)
          {
            if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
              goto L3_bof_3;
            if (Tools.comVector.extractdelimiter != Tools.COMMA)
              break;
            ret = Tools.ExtractForce(0);
            if (ret == -99999)
              return( -99999 );
            continue;
          }
        }
      } while (ret == 2);

    // Reached whenever the item loop stops without a ';', for instance when the item after ',' is
    // not a name.
    Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
    Tools.PutNL(global::Msg.MsgString(204002));
    Tools.comVector.parameter[3] = 1;
    return( -99999 );

    L3_bof_3:
    if (varfound == 0)
    {
       Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
       Tools.PutNL(global::Msg.MsgString(204017));
       Tools.comVector.parameter[3] = 1;
       return( -99999 );
    }

    // The "V:" prefix is dropped for display. Scalars print on one line. Types 2, 3 and 4 are
    // text, 64-bit integers and doubles, each read from its own pool at datapos.
    sname = sname.Remove(0,2);
    if (dim == 0)
    {
      if (vartype == 2)
      {
        Tools.PutNL(String.Format("------ {0} : {1}", sname, Root.stringdata[datapos]));
        return( 0 );
      }
      if (vartype == 3)
      {
        // The format string is built at run time. With width 12 it becomes "{1,12:D}", and for a
        // double with 2 decimals it becomes "{1,12:F2}".
        Tools.PutNL(String.Format("------ {0} : {1,"+width.ToString()+":D}", sname, Root.int64data[datapos]));
        return( 0 );
      }
      if (vartype == 4)
      {
        Tools.PutNL(String.Format("------ {0} : {1,"+width.ToString()+":F"+decimals.ToString()+"}", sname, Root.doubledata[datapos]));
        return( 0 );
      }
      return( 0 );
    }
    if (dim == 1)
    {
      Tools.PutNL(String.Format("------ {0} ------------------", sname));
      // A one-dimensional variable prints one line for each selected index in the first range,
      // labelled with the index plus one in brackets. "{0,4}]" gives "   3]" for index 2, and "["
      // goes after the last space, giving "   [3]". A four-digit number has no space, so
      // LastIndexOf yields -1 and "[" goes to the front.
      n = Root.cttsubsfrom[0, 0];
      if (n < Root.cttsubsto[0, 0])
        do 
        {
          string  label;
          int  sub;
          sub = Root.subscriptarea[n];
          label = String.Format(@"{0,4}]", sub + 1);
          label = label.Insert(label.LastIndexOf(" ")+1, "[");
          if (vartype == 2)
            Tools.PutNL(String.Format("{0} {1}", label, Root.stringdata[sub + datapos]));
          if (vartype == 3)
            Tools.PutNL(String.Format(@"{0} {1,"+width.ToString()+":D}", label, Root.int64data[sub + datapos]));
          if (vartype == 4)
            Tools.PutNL(String.Format(@"{0} {1,"+width.ToString()+":F"+decimals.ToString()+"}", label, Root.doubledata[sub + datapos]));
          n++;
        } while ( n < Root.cttsubsto[0, 0] );
    }
    else
    {
      Tools.PutNL(String.Format("------ {0} ------------------", sname));
      // Two-dimensional data prints in column blocks, each under its own header line. Text columns
      // use a fixed width of 40, which matches the {0,-40} cells below.
      int blockcols = 10;
      if (vartype == 2)
      {
        blockcols = 2;
        width = 40;
      }

      int colfrom = Root.cttsubsfrom[0, 1];
      int colcount = Root.cttsubsto[0, 1] - colfrom;
      i = 0;
      if (i < colcount)
        do 
        {
          int blockend;
          int subpos;
          int col;
          n = Root.cttsubsfrom[0, 0];
          // Columns are printed in blocks of blockcols, 10 for numbers and 2 for text. With 25
          // columns the blocks are 0..9, 10..19 and 20..24.
          blockend = blockcols + i;
          if ((blockcols + i) > colcount)
            blockend = colcount;
          line = "      ";
          if (i < blockend)
          {
            subpos = colfrom + i;
            j = blockend - i;
            do 
            {
              col = Root.subscriptarea[subpos];
              if (vartype == 2)
              {
                // For text a negative field width of 2-width (-38 here) left-aligns the column
                // number; the spaces that padding adds are then walked back so that "]" lands
                // right after the digits.
                line = line + String.Format(" [{0," + (2 - width).ToString() + "}", col + 1);
                pos = line.Length-1;
                if (line.Substring(pos,1) == " ")
                  for (; ! (line.Substring(pos,1) != " "); ) 
                  {
                   pos--;
                  }
                line = line.Insert(pos+1, "]");
              }
              else
              {
                // Numeric column headers take width-2 characters plus the two brackets, so
                // they line up with values printed width characters wide.
                line = line + String.Format("{0,"+(width-2).ToString()+"}]", col + 1);
                line = line.Insert(line.LastIndexOf(" ")+1, "[");
              }
              subpos++;
              j--;
            } while ( j > 0 );
          }
          // Every block after the first is preceded by a line of two spaces.
          if (i != 0)
            Tools.PutNL("  ");
          Tools.PutNL(line);
          // Each selected row then prints its bracketed label, followed by the cells of this block
          // only.
          pos = Root.cttsubsfrom[0, 0];
          if (pos < Root.cttsubsto[0, 0])
            do 
            {
              int row;
              row = Root.subscriptarea[pos];
              line = String.Format(@"{0,4}]", row + 1);
              line = line.Insert(line.LastIndexOf(" ")+1, "[");

              if (vartype == 2)
              {
                for (j = i; j < blockend; j++)
                {
                  // Two-dimensional data is stored with the first subscript varying fastest:
                  // element [r,c] sits at c*rows + r. For rows = 3, [2,1] (zero-based) is at
                  // offset 1*3 + 2 = 5.
                  int offset = Root.subscriptarea[colfrom + j] * rows + row;
                  line = line + String.Format(@" {0,-40}", Root.stringdata[(datapos + offset)]);
                }
              }
              else
              {
                for (j = i; j < blockend; j++)
                {
                  int offset = Root.subscriptarea[colfrom + j] * rows + row;
                  if (vartype == 3)
                    line = line + String.Format(@"{0,"+width.ToString()+":D}", Root.int64data[(datapos + offset)]);
                  else if (vartype == 4)
                    line = line + String.Format(@"{0,"+width.ToString()+":F"+decimals.ToString()+"}", Root.doubledata[(datapos + offset)]);
                }
              }
              Tools.PutNL(line);

              pos++;
            } while ( pos < Root.cttsubsto[0, 0] );
          // The next block starts where this one ended, so every selected column appears exactly
          // once.
          i = blockend;
        } while ( i < colcount );
    }
    return( 0 );
  }

  //=================================================================================

  public static int Msg()
  {
    int ret;
    int delimiter;
    string text="";

    // Msg joins items linked by '+' and prints them as one line when ';' or '}' follows. For
    // example, a + b; prints the two items joined. Any item that is not read as ret 2 is error
    // 209002.
    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(209001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    ret = Tools.ExtractForce(0);  // text
    if (ret != -99999)
      do 
      {
        if (ret != 2)
        {
          global::Msg.ErrMc(209002);
          return( -99999 );
        }
        text = text + Tools.comVector.extractstring;
        delimiter = Tools.comVector.extractdelimiter;
        if (delimiter == Tools.SEMI_COLON) goto L1_bof_3;
        if (delimiter == 125) /* } */ goto L1_bof_3;
        // Any other delimiter between items is error 209003.
        if (delimiter != 43) /* + */
        {
          global::Msg.ErrMc(209003);
          return( -99999 );
        }
        ret = Tools.ExtractForce(0);
      } while ( ret != -99999 );
    // A failed read returns -99999 without printing the text gathered so far.
    return( -99999 );


    L1_bof_3:
    Tools.PutNL(text);
    return( 0 );
  }

  //=================================================================================

  public static int StringDeclare()
  {
    // The three declare commands differ only in the type code they pass to VarDeclare: 2 for text,
    // 3 for Int64 and 4 for double.
    return( VarDeclare(2) );
  }

  //=================================================================================

  public static int Int64Declare()
  {
    return( VarDeclare(3) );
  }

  //=================================================================================

  public static int DoubleDeclare()
  {
    return( VarDeclare(4) );
  }

  //=================================================================================

  public static int VarDeclare(int vartype)
  {
    int ret;
    int index;
    int j;
    int elements;
    int delimiter;
    int datapos;
    int[] parameter;
    // sizearray has one slot for each allowed dimension, and parameter[8] gives how many
    // dimensions are allowed.
    int[] sizearray = new int[Tools.comVector.parameter[8]];
    int dim;
    string sname;
    string sectable;
    string tablekey;

    // VarDeclare handles a list of declarations separated by spaces or commas and ending at ';',
    // such as a, b[3,4], c(table). Each name gets an index entry or reuses a matching one, and its
    // storage is reset to "" or 0. A scalar may be followed by '=', which hands control to
    // Formula.Main(2).
    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(213001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    ret = Tools.ExtractForce(0);
    if (ret == -99999)
      return( -99999 );
    if (ret != 2)
    {
      Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
      Tools.PutNL(global::Msg.MsgString(213002));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }

    while (true)
    {
      elements = 1;
      int varmrctype = 0;
      sectable = "";
      dim = 0;
      j = 0;
      if (j < Tools.comVector.parameter[8])
        do 
        {
          // Unused dimensions stay at 1, so the product in elements counts only the declared
          // dimensions. [3,4] gives 12 elements.
          sizearray[j] = 1;
          j++;
        } while ( j < Tools.comVector.parameter[8] );
      sname = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
      delimiter = Tools.comVector.extractdelimiter;
      // Bracketed sizes come from Tools.SubsUnit. Each size must be positive, at most parameter[8]
      // sizes are allowed, they may be separated by spaces or commas, and the list must end with
      // ']'.
      if (delimiter == 91)  // [
      {
        for (; ; ) 
        {
          ret = Tools.SubsUnit();
          if (ret == -99999)
            return( -99999 );
          if (ret <= 0)
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213003));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
          if (dim >= Tools.comVector.parameter[8]) 
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213004));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
          sizearray[dim] = ret;
          dim++;
          delimiter = Tools.comVector.extractdelimiter;
          if (! (
                  (delimiter == Tools.SPACE)
                || (delimiter == Tools.COMMA)))
            break;
        }
        if (Tools.comVector.extractdelimiter != 93) /* ] */
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(213005));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        j = 0;
        if (j < dim)
          do 
          {
            elements = sizearray[j] * elements;
            j++;
          } while ( j < dim );
      }
      else if (delimiter == Tools.OP_PAREN)
      {
        // A name in parentheses ties the variable to a sector table, looked up as "S:" plus the
        // table name. A table already in the index gives dim 2 and sizes of rows by columns.
        // Otherwise FctBase.SectorTableRead is called and the lookup is repeated, and a table
        // still missing after that is error 213007.
        ret = Tools.ExtractForce(0);  
        if (ret == -99999)
          return( -99999 );
        if (ret != 2)
        {
          global::Msg.ErrMb(213006);
          return( -99999 );
        }
        sectable = Tools.comVector.extractstring;
        tablekey = "S:" + sectable;
        index = 0;
        if (index < (Tools.comVector.parameter[37]))
          do 
          {
            if (Root.ndxindexname[index] == (tablekey))
              goto L1_bof_6;
            index++;
          } while ( index < (Tools.comVector.parameter[37]) );
        goto L2_bof_6;
L1_bof_6:
        dim = 2;
        varmrctype = 313;
        sizearray[0] = Root.ndxarraysz[index, 0];
        sizearray[1] = Root.ndxarraysz[index, 1];
// Control reaches this point both after a hit and after a miss. After a hit, index is below
// parameter[37], so the table read is skipped.
L2_bof_6:
        if (index >= Tools.comVector.parameter[37])
        {
          if (FctBase.SectorTableRead(sectable) == -99999)
            return( -99999 );
          index = 0;
          if (index < (Tools.comVector.parameter[37]))
            do 
            {
              if (Root.ndxindexname[index] == (tablekey))
                goto L3_bof_6;
              index++;
            } while ( index < (Tools.comVector.parameter[37]) );
          goto L4_bof_6;
L3_bof_6:
          dim = 2;
          varmrctype = 313;
          sizearray[0] = Root.ndxarraysz[index, 0];
          sizearray[1] = Root.ndxarraysz[index, 1];
L4_bof_6:;
        }
        if (index >= (Tools.comVector.parameter[37]))
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
          Tools.PutNL(global::Msg.MsgString(213007));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        
        // An optional keyword after the table name reshapes the variable. char_m keeps rows by
        // columns (mrctype 313), char_r gives one dimension of rows (303), and char_c gives one
        // dimension of columns (305). A table of 5 rows and 8 columns therefore yields 40, 5 or 8
        // elements.
        delimiter = Tools.comVector.extractdelimiter;
        if ((delimiter == Tools.SPACE)
         || (delimiter == Tools.COMMA))
        {
          ret = Tools.ExtractForce(0);  // mold,row,contiguity
          if (ret == -99999)
            return( -99999 );
          if (ret != 2) 
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
            Tools.PutNL(global::Msg.MsgString(213008));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
          Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
          if ((Tools.comVector.extractstring) == (Tools.comVector.char_m)) // mold
          {
            dim = 2;
            varmrctype = 313;
          }
          else if ((Tools.comVector.extractstring) == (Tools.comVector.char_r)) // row
          {
            dim = 1;
            varmrctype = 303;
          }
          else if ((Tools.comVector.extractstring) == (Tools.comVector.char_c)) // contiguity
          {
            dim = 1;
            varmrctype = 305;
            sizearray[0] = sizearray[1];
          }
          else
          {
            global::Msg.ErrMb(213009);
            return( -99999 );
          }
        }
        if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(213010));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        j = 0;
        if (j < dim)
          do 
          {
            elements = sizearray[j] * elements;
            j++;
          } while ( j < dim );
      }

      // A name that is already declared must match in dimension count, type, mrctype, sector table
      // and every size. A matching redeclaration keeps its slot and storage, and the code below
      // only resets its values.
      index = 0;
      if (index < (Tools.comVector.parameter[37]))
        do 
        {
          if (Root.ndxindexname[index] == (sname))
            goto L1_bof_7;
          index++;
        } while ( index < (Tools.comVector.parameter[37]) );
      goto L2_bof_7;
L1_bof_7:
      if ((dim != Root.ndxdim[index])
       || (vartype != Root.ndxvartype[index])
       || (varmrctype != Root.ndxmrctype[index])
       || (sectable != Root.ndxstring[index]))
      {
        Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
        Tools.PutNL(global::Msg.MsgString(213015)); 
        Tools.comVector.parameter[3] = 1;
        return( -99999 );
      }
      j = 0;
      if (j < dim)
        do 
        {
          if (sizearray[j] != Root.ndxarraysz[index, j])
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213016));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
          j++;
        } while ( j < dim );

L2_bof_7:
      int isnew=0;
      j = Tools.comVector.parameter[37];
      if (index >= j)
      {
        isnew = 1;
        index = 0;
        int count = (Tools.comVector.parameter[37]);
        if (index < count)
          for (; ! (Root.ndxindexname[index] == ""); ) 
          {
           index++;
           if (index >= (Tools.comVector.parameter[37]))
             break;
          }
        parameter = Tools.comVector.parameter;
        j = parameter[37];
        if (index >= j)
        {
          parameter[37] = j + 1;
          if (parameter[37] >= (parameter[46]))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(0);
            Tools.PutNL(global::Msg.MsgString(213017));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }

        Root.ndxindexname[index] = sname;
        Root.ndxvartype[index] = vartype;
        Root.ndxdim[index] = dim;
        j = 0;
        if (j < dim)
          do 
          {
            Root.ndxarraysz[index, j] = sizearray[j];
            j++;
          } while ( j < dim );
        Root.ndxmrctype[index] = varmrctype;
        Root.ndxstring[index] = (sectable);
        Root.ndxelement[index] = elements;
        Root.ndxorder[index] = 0;
      }
      // Storage is reserved only for new entries; an existing entry keeps its old start position.
      // In both cases every element is reset.
      if (vartype == 2)
      {
        if (isnew == 1)
        {
          parameter = Tools.comVector.parameter;
          // The start position is taken from the pool's next-free counter, which then grows by
          // elements. The limit is 1000 times the configured size, for example parameter[29] for text.
          Root.ndxbeginpos[index] = parameter[45];
          parameter[45] = parameter[45] + elements;
          if (parameter[45] >= (parameter[29] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213018));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        datapos = Root.ndxbeginpos[index];
        j = 0;
        if (j < elements)
          do 
          {
            Root.stringdata[datapos + j] = "";
            j++;
          } while ( j < elements );
      }
      else if (vartype == 3)
      {
        if (isnew == 1)
        {
          parameter = Tools.comVector.parameter;
          // The Int64 and double pools work the same way with their own counters. The Int64
          // counter is parameter[43], limited by parameter[25]*1000; with parameter[25] = 2, a
          // counter of 1990 plus 10 elements reaches 2000 and fails with 213019.
          Root.ndxbeginpos[index] = parameter[43];
          parameter[43] = parameter[43] + elements;
          if (parameter[43] >= (parameter[25] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213019));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        datapos = Root.ndxbeginpos[index];
        j = 0;
        if (j < elements)
          do 
          {
            Root.int64data[datapos + j] = 0;
            j++;
          } while ( j < elements );
      }
      else if (vartype == 4)
      {
        if (isnew == 1)
        {
          parameter = Tools.comVector.parameter;
          Root.ndxbeginpos[index] = parameter[44];
          parameter[44] = parameter[44] + elements;
          if (parameter[44] >= (parameter[27] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213020));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        datapos = Root.ndxbeginpos[index];
        j = 0;
        if (j < elements)
          do 
          {
            Root.doubledata[datapos + j] = 0;
            j++;
          } while ( j < elements );
      }
      // Setting parameter[5] to 213 turns on a trace of each declared entry, showing its pool
      // position and sizes.
      if ((Tools.comVector.parameter[5]) == 213)
      {
        Tools.PutNL(" ");
        Tools.Put(String.Format("name<{0}> vartype<{1}> dim<{2}>", sname, vartype, dim));
        Tools.Put(String.Format(" datapos<{0}> mrctype<{1}>  sectable<{2}>", Root.ndxbeginpos[index], varmrctype, sectable));
        j = 0;
        if (j < dim)
          do 
          {
            Tools.Put(String.Format(" <{0}>", sizearray[j]));
            j++;
          } while ( j < dim );
      }


      // Only a scalar may take an initializer. When '=' follows, Formula.Main(2) takes over, and
      // the delimiter it leaves behind decides whether the list ends or continues. Arrays go
      // straight on to the next item.
      if (dim == 0)
      {
        if ((Tools.comVector.extractdelimiter)/*=*/ == 61
         && (Formula.Main(2) == -99999))
          return( -99999 );
        delimiter = Tools.comVector.extractdelimiter;
        if (delimiter == Tools.SEMI_COLON)
          goto L5_bof_7;
        if (delimiter != Tools.SPACE)
          if (delimiter != Tools.COMMA)
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(213021));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
      }
      // A name here starts the next declaration. Otherwise ';' ends the list, and ',' must be
      // followed by a name, so "a,,b" fails with 213002.
      ret = Tools.ExtractForce(0);
      if (ret == -99999)
        return( -99999 );
      if (ret != 2)
      {
        delimiter = Tools.comVector.extractdelimiter;
        if (delimiter == Tools.SEMI_COLON)
          goto L5_bof_7;
        if (delimiter != Tools.COMMA)
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(213022));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        ret = Tools.ExtractForce(0);  // variable name
        if (ret == -99999)
          return( -99999 );
        if (ret != 2)
          break;
      }
    }
    Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
    Tools.PutNL(global::Msg.MsgString(213002));
    Tools.comVector.parameter[3] = 1;
    return( -99999 );

    // Success ends with an extra empty line when tracing is on.
    L5_bof_7:
    if ((Tools.comVector.parameter[5]) == 213)
      Tools.PutNL(" ");
    return( 0 );
  }

  //=================================================================================

  public static int Submit()
  {
    int ret;
    int i;
    int upper;

    // Submit queues one or more code files, each of which must exist under projfolderpath. The
    // names are kept at the top of ndxindexname, above parameter[46], and parameter[46] drops by
    // one per file, so the name index loses one slot of room for each file.
    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(214001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    upper = Tools.comVector.parameter[48] - 1;  // Length of indexname buffer minus 1 
    ret = Tools.ExtractForce(5);  // name of code file
    if (ret == -99999)
      return( -99999 );
    if (ret != 2)
    {
      Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
      Tools.PutNL(global::Msg.MsgString(214002));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    for (; ;) 
    {
      if (Tools.Exists(Tools.comVector.projfolderpath + Tools.comVector.extractstring) < 0)
      {
        global::Msg.ErrMb(214003);
        return( -99999 );
      }
      // Slots parameter[46]+1 to upper move down one place, and the new name goes to upper. With
      // parameter[48] = 100, parameter[46] = 90 and files A then B, A lands in slot 99 and B in
      // 98, and parameter[46] ends at 88. A later call with file C starts again at 99 and pushes A
      // to 98 and B to 97.
      i = Tools.comVector.parameter[46];
      if (i < upper)
        do 
        {
          int next = i + 1;
          Root.ndxindexname[i] = Root.ndxindexname[next];
          i = next;
        } while ( i < upper );
      Root.ndxindexname[upper] = (Tools.comVector.extractstring);
      upper--;
      Tools.comVector.parameter[46]--;
      // A ';' after a name ends the list; otherwise another file name must follow.
      if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
        break;
      ret = Tools.ExtractForce(5);  // name of code file
      if (ret == -99999)
        return( -99999 );
      if (ret != 2)
      {
        Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
        Tools.PutNL(global::Msg.MsgString(214002));
        Tools.comVector.parameter[3] = 1;
        return( -99999 );
      }
    }
    return( 0 );
  }


  //=================================================================================

  // Nothing may stand between the command word and the ';': else message n.
  static int NoArgument(int n)
  {
    int ret;

    // ret starts at 1, so a command word followed directly by ';' passes. After a space, the next
    // item must be empty and end with ';'. "lss;" passes, while "lss x;" fails with message n
    // because ret is 2.
    ret = 1;
    if (Tools.comVector.extractdelimiter == Tools.SPACE)
      ret = Tools.ExtractForce(0);
    if (ret == -99999)
      return( -99999 );
    if ((ret != 1) || (Tools.comVector.extractdelimiter != Tools.SEMI_COLON))
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(1);
      Tools.PutNL(global::Msg.MsgString(n));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    return( 0 );
  }

  //=================================================================================

  public static int Lss()
  {
    int     i;

    // Tables print in slot order, with no sorting.
    if (NoArgument(203001) == -99999)
      return( -99999 );
    // Sector tables are filed as "S:" plus the name, with the creation time in ndxstring and the
    // row and column counts in ndxarraysz. Freed entries have an empty name and match no prefix.
    for (i = 0; i < (Tools.comVector.parameter[37]); i++)
      if (Root.ndxindexname[i].StartsWith("S:"))
        Tools.PutNL(String.Format("------ {0} : {1}  rows {2}  columns {3}", Root.ndxindexname[i].Remove(0,2),
          Root.ndxstring[i], Root.ndxarraysz[i, 0], Root.ndxarraysz[i, 1]));
    return( 0 );
  }

  //=================================================================================

  public static int Lsvn()
  {
    int     i, j;
    string text;

    if (NoArgument(205001) == -99999)
      return( -99999 );
    // Each variable is shown as it is declared: type, sizes in brackets and, in parentheses, the
    // sector table that VarDeclare keeps in ndxstring.
    for (i = 0; i < (Tools.comVector.parameter[37]); i++)
    {
      if (! Root.ndxindexname[i].StartsWith("V:"))
        continue;
      // Type 2 shows as string, 3 as int and any other type as double. A variable a holding 3 by 4
      // doubles tied to table t prints "------ a : double [3,4] (t)".
      text = (Root.ndxvartype[i] == 2) ? "string" : ((Root.ndxvartype[i] == 3) ? "int" : "double");
      for (j = 0; j < Root.ndxdim[i]; j++)
        text = text + ((j == 0) ? " [" : ",") + Root.ndxarraysz[i, j].ToString() + ((j == Root.ndxdim[i] - 1) ? "]" : "");
      if (! String.IsNullOrEmpty(Root.ndxstring[i]))
        text = text + " (" + Root.ndxstring[i] + ")";
      Tools.PutNL(String.Format("------ {0} : {1}", Root.ndxindexname[i].Remove(0,2), text));
    }
    return( 0 );
  }

  //=================================================================================

  public static int Lslabel()
  {
    int     i, j;
    string key;

    if (NoArgument(206001) == -99999)
      return( -99999 );
    // Labels are filed as "L:label.procedure" at line*TENTHOUSAND+column, where the line counts
    // the loaded commands and commandline turns it into the line of the script.
    for (i = 0; i < (Tools.comVector.parameter[37]); i++)
    {
      key = Root.ndxindexname[i];
      if (! key.StartsWith("L:"))
        continue;
      // The name is split at its first '.': the label comes before it and the procedure after it.
      // The integer division keeps only the line part of the stored position.
      j = key.IndexOf('.');
      Tools.PutNL(String.Format("------ {0} : {1}  line {2}", key.Substring(2, j - 2), key.Substring(j + 1),
        Root.commandline[Root.ndxarraysz[i, 0] / ComVector.TENTHOUSAND]));
    }
    return( 0 );
  }
}

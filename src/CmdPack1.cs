using System;
using System.Windows.Forms;
using ADAM;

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
    int     extkind;
    int     i;
	  int     j;

    extkind = Tools.Extract(11);
    if (extkind == -99999)
      return( -99999 );
    // Macros share the index table with variables ("V:") and sector tables ("S:"), so the "D:"
    // prefix keeps their names from clashing.
    Tools.comVector.extractstring = "D:"+ Tools.comVector.extractstring;
    i = 0;
    if (i < (Tools.comVector.parameter[37]))
      for (; ! (Root.ndxindexname[i] == (Tools.comVector.extractstring)); ) 
      {
       i++;
       if (i >= (Tools.comVector.parameter[37]))
         break;
      }
    // 136 and 150 are the delimiters that remove a macro. Only 32 defines one, reusing an existing
    // entry of the same name or the first empty slot.
    switch(extkind)
    {
    case  136  :   
    case  150  :   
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
      // No free slot below the count, so the table grows by one. It is full once the count reaches
      // the limit in parameter[46].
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
      string dummy1 = (Tools.comVector.extractstring);
      // The slot is cleared before the macro text is read, so a failed read or empty text leaves
      // the slot free and the old definition gone.
      Root.ndxindexname[i] = "";
      Root.ndxstring[i] = "";
      if (Tools.Extract(12) == -99999)
        return( -99999 );
      // Empty macro text removes the definition and still counts as success.
      if ((Tools.comVector.extractstring) == "")
        return( 0 );
      Root.ndxindexname[i] = dummy1;
      Root.ndxstring[i] = (Tools.comVector.extractstring);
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
    int     autokind;
    int     i;
	  int     j;

    autokind = Tools.Extract(11);
    if (autokind == -99999)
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
// An existing macro is never overwritten by ndef; its text is still read so that the command is
// used up.
L1_bof_1:
    return( (Tools.Extract(12) == - 99999)?(- 99999):0 );

L2_bof_1:
    if (autokind != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(202001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    parameter = Tools.comVector.parameter;
    j = parameter[37];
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
    string dummy1 = (Tools.comVector.extractstring);
    Root.ndxindexname[i] = "";
    Root.ndxstring[i] = "";
    if (Tools.Extract(12) == -99999)
      return( -99999 );
    if ((Tools.comVector.extractstring) == "")
      return( 0 );
    Root.ndxindexname[i] = dummy1;
    Root.ndxstring[i] = (Tools.comVector.extractstring);
    if ((Tools.comVector.parameter[5]) == 201)
      Tools.PutNL( String.Format("ndef indexname<{0}> string<{1}>", Root.ndxindexname[i], Root.ndxstring[i]) );
    return( 0 );
  }

  //=================================================================================

  public static int Lsv()
  {
    int ret;
    string sdummy="";
    int     i, j, n;
    int     nameind;
    int     vartype = 0;
    int     execpos = 0;
    int     cttdim = 0;
    int     sizeI = 0;
    int     sizeR;
    string sname = null;
    int     recfirst, precision;
    int     formatfirst;
    int     seplines;

    recfirst = 0;
    formatfirst = 0;
    precision = 12;
    seplines = 0;
    // parameter[67] is reset to parameter[66] so the subscript list built for this listing starts
    // at the fixed base every time.
    Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(204001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    ret = Tools.ExtractForce(0);
    if (ret == -99999)
      return( -99999 );
    if (ret == 2)
      do 
      {
        if (Tools.comVector.extractdelimiter == Tools.OP_PAREN)
        {
          Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
          if ((Tools.comVector.extractstring) != "format")
          {
            global::Msg.ErrMc(204003);
            return( -99999 );
          }
          if (formatfirst == 1)
          {
            global::Msg.ErrMc(204004);
            return( -99999 );
          }
          formatfirst = 1;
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
            precision = Tools.comVector.extractint32;
            // The field width must be 4 to 30; it is 12 if no format is given.
            if ((precision > 30)
             || (precision < 4))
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
              seplines = Tools.comVector.extractint32;
              // The decimal count must be 0 to precision-3, leaving room for a sign, a digit and
              // the point. With width 12 at most 9 decimals are allowed.
              if ((seplines > (precision - 3))
               || (seplines < 0))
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
          if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
          {
            global::Msg.ErrMc(204010);
            return( -99999 );
          }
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

        // Only one variable can be listed per command; a second name is rejected.
        if (recfirst == 1)
        {
          Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(204012));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
        recfirst = 1;
        vartype = Root.ndxvartype[i];
        execpos = Root.ndxbeginpos[i];
        sizeI = Root.ndxarraysz[i, 0];
        sizeR = Root.ndxarraysz[i, 1];
        cttdim = Root.ndxdim[i];
        Root.cttposition = 0;
        Root.cttarraysz[0, 0] = sizeI;
        Root.cttarraysz[0, 1] = sizeR;
        Root.cttdim[0] = cttdim;
        if (cttdim > 2)
        {
          global::Msg.ErrMc(204013);
          return( -99999 );
        }
        if ((cttdim == 0)
         && ((Tools.comVector.extractdelimiter)/*[*/ == 91))
        {
          global::Msg.ErrMc(204014);
          return( -99999 );
        }
        if ((Tools.comVector.extractdelimiter)/*[*/ != 91)
        {
          // With no subscript given, at most the first 20 rows and 20 columns are listed; the
          // chosen indices go into subscriptarea from parameter[67] onward, and
          // cttsubsfrom/cttsubsto mark each range.
          n = 20;
          if (20 > sizeI)
            n = sizeI;
          Root.cttsubsfrom[0, 0] = Tools.comVector.parameter[67];
          j = 0;
          if (j < n)
            do 
            {
              Root.subscriptarea[Tools.comVector.parameter[67]] = j;
              Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + 1;
              j++;
            } while ( j < n );
          Root.cttsubsto[0, 0] = Tools.comVector.parameter[67];

          n = 20;
          if (20 > sizeR)
            n = sizeR;
          Root.cttsubsfrom[0, 1] = Tools.comVector.parameter[67];
          j = 0;
          if (j < n)
            do 
            {
              Root.subscriptarea[Tools.comVector.parameter[67]] = j;
              Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + 1;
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
          if (Tools.Subscript() == -99999)
            return( -99999 );
          if ((Root.cttdimcount) != cttdim)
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

    Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
    Tools.PutNL(global::Msg.MsgString(204002));
    Tools.comVector.parameter[3] = 1;
    return( -99999 );

    L3_bof_3:
    if (recfirst == 0)
    {
       Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
       Tools.PutNL(global::Msg.MsgString(204017));
       Tools.comVector.parameter[3] = 1;
       return( -99999 );
    }

    // The "V:" prefix added for the index lookup is removed before the name is printed.
    sname = sname.Remove(0,2);
    if (cttdim == 0)
    {
      if (vartype == 2)
      {
        Tools.PutNL(String.Format("------ {0} : {1}", sname, Root.stringdata[execpos]));
        return( 0 );
      }
      if (vartype == 3)
      {
        Tools.PutNL(String.Format("------ {0} : {1,"+precision.ToString()+":D}", sname, Root.int64data[execpos]));
        return( 0 );
      }
      if (vartype == 4)
      {
        Tools.PutNL(String.Format("------ {0} : {1,"+precision.ToString()+":F"+seplines.ToString()+"}", sname, Root.doubledata[execpos]));
        return( 0 );
      }
      return( 0 );
    }
    if (cttdim == 1)
    {
      Tools.PutNL(String.Format("------ {0} ------------------", sname));
      n = Root.cttsubsfrom[0, 0];
      if (n < Root.cttsubsto[0, 0])
        do 
        {
          string  k;
          int  i0;
          i0 = Root.subscriptarea[n];
          // The subscript is shown one-based with the bracket moved directly in front of the
          // digits: 4 prints as "   [5]".
          k = String.Format(@"{0,4}]", i0 + 1);
          k = k.Insert(k.LastIndexOf(" ")+1, "[");
          if (vartype == 2)
            Tools.PutNL(String.Format("{0} {1}", k, Root.stringdata[i0 + execpos]));
          if (vartype == 3)
            Tools.PutNL(String.Format(@"{0} {1,"+precision.ToString()+":D}", k, Root.int64data[i0 + execpos]));
          if (vartype == 4)
            Tools.PutNL(String.Format(@"{0} {1,"+precision.ToString()+":F"+seplines.ToString()+"}", k, Root.doubledata[i0 + execpos]));
          n++;
        } while ( n < Root.cttsubsto[0, 0] );
    }
    else
    {
      Tools.PutNL(String.Format("------ {0} ------------------", sname));
      int wordwidth = 10;
      if (vartype == 2)
      {
        wordwidth = 2;
        // Text cells are printed 40 wide, so only two columns fit in a block.
        precision = 40;
      }

      int n1 = Root.cttsubsfrom[0, 1];
      int tmax = Root.cttsubsto[0, 1] - n1;
      i = 0;
      if (i < tmax)
        do 
        {
          int kk;
          int i0;
          int i1;
          n = Root.cttsubsfrom[0, 0];
          // Columns are printed in blocks of wordwidth, 10 for numbers and 2 for text. With 25
          // columns the blocks are 0..9, 10..19 and 20..24.
          kk = wordwidth + i;
          if ((wordwidth + i) > tmax)
            kk = tmax;
          sdummy = "      ";
          if (i < kk)
          {
            i0 = n1 + i;
            j = kk - i;
            do 
            {
              i1 = Root.subscriptarea[i0];
              if (vartype == 2)
              {
                // For text a negative width of 2-precision (-38 here) left-aligns the column
                // number; the spaces that padding adds are then walked back so that "]" lands
                // right after the digits.
                sdummy = sdummy + String.Format(" [{0," + (2 - precision).ToString() + "}", i1 + 1);
                nameind = sdummy.Length-1;
                if (sdummy.Substring(nameind,1) == " ")
                  for (; ! (sdummy.Substring(nameind,1) != " "); ) 
                  {
                   nameind--;
                  }
                sdummy = sdummy.Insert(nameind+1, "]");
              }
              else
              {
                // Numeric column headers take precision-2 characters plus the two brackets, so
                // they line up with values printed at width precision.
                sdummy = sdummy + String.Format("{0,"+(precision-2).ToString()+"}]", i1 + 1);
                sdummy = sdummy.Insert(sdummy.LastIndexOf(" ")+1, "[");
              }
              i0++;
              j--;
            } while ( j > 0 );
          }
          if (i != 0)
            Tools.PutNL("  ");
          Tools.PutNL(sdummy);
          nameind = Root.cttsubsfrom[0, 0];
          if (nameind < Root.cttsubsto[0, 0])
            do 
            {
              int k1;
              k1 = Root.subscriptarea[nameind];
              sdummy = String.Format(@"{0,4}]", k1 + 1);
              sdummy = sdummy.Insert(sdummy.LastIndexOf(" ")+1, "[");

              if (vartype == 2)
              {
                for (j = i; j < kk; j++)
                {
                  // Two-dimensional data is stored with the first subscript varying fastest:
                  // element [r,c] sits at c*sizeI + r. For sizeI = 3, [2,1] (zero-based) is at
                  // offset 1*3 + 2 = 5.
                  int k2 = Root.subscriptarea[n1 + j] * sizeI + k1;
                  sdummy = sdummy + String.Format(@" {0,-40}", Root.stringdata[(execpos + k2)]);
                }
              }
              else
              {
                for (j = i; j < kk; j++)
                {
                  int k2 = Root.subscriptarea[n1 + j] * sizeI + k1;
                  if (vartype == 3)
                    sdummy = sdummy + String.Format(@"{0,"+precision.ToString()+":D}", Root.int64data[(execpos + k2)]);
                  else if (vartype == 4)
                    sdummy = sdummy + String.Format(@"{0,"+precision.ToString()+":F"+seplines.ToString()+"}", Root.doubledata[(execpos + k2)]);
                }
              }
              Tools.PutNL(sdummy);

              nameind++;
            } while ( nameind < Root.cttsubsto[0, 0] );
          i = kk;
        } while ( i < tmax );
    }
    return( 0 );
  }

  //=================================================================================

  public static int Msg()
  {
    int ret;
    int answerdelimiter;
    string sdummy="";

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
        // Text pieces joined by "+" are printed as one line. The command ends at ";" or "}"; any
        // other delimiter is an error.
        sdummy = sdummy + Tools.comVector.extractstring;
        answerdelimiter = Tools.comVector.extractdelimiter;
        if (answerdelimiter == Tools.SEMI_COLON) goto L1_bof_3;
        if (answerdelimiter == 125) /* } */ goto L1_bof_3;
        if (answerdelimiter != 43) /* + */
        {
          global::Msg.ErrMc(209003);
          return( -99999 );
        }
        ret = Tools.ExtractForce(0);
      } while ( ret != -99999 );
    return( -99999 );


    L1_bof_3:
    Tools.PutNL(sdummy);
    return( 0 );
  }

  //=================================================================================

  public static int StringDeclare()
  {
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
    int mult;
    int answerdelimiter;
    int execpos;
    int[] parameter;
    int[] sizearray = new int[Tools.comVector.parameter[8]];
    int dim;
    string sname;
    string sectable;
    string sdummy;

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
      mult = 1;
      int varmrctype = 0;
      sectable = "";
      dim = 0;
      j = 0;
      if (j < Tools.comVector.parameter[8])
        do 
        {
          // Unused dimensions stay at 1, so the product in mult counts only the declared
          // dimensions. [3,4] gives 12 elements.
          sizearray[j] = 1;
          j++;
        } while ( j < Tools.comVector.parameter[8] );
      sname = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
      answerdelimiter = Tools.comVector.extractdelimiter;
      if (answerdelimiter == 91)  // [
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
          answerdelimiter = Tools.comVector.extractdelimiter;
          if (! (
                  (answerdelimiter == Tools.SPACE)
                || (answerdelimiter == Tools.COMMA)))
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
            mult = sizearray[j] * mult;
            j++;
          } while ( j < dim );
      }
      else if (answerdelimiter == Tools.OP_PAREN)
      {
        ret = Tools.ExtractForce(0);  
        if (ret == -99999)
          return( -99999 );
        if (ret != 2)
        {
          global::Msg.ErrMb(213006);
          return( -99999 );
        }
        sectable = Tools.comVector.extractstring;
        sdummy = "S:" + sectable;
        index = 0;
        if (index < (Tools.comVector.parameter[37]))
          do 
          {
            if (Root.ndxindexname[index] == (sdummy))
              goto L1_bof_6;
            index++;
          } while ( index < (Tools.comVector.parameter[37]) );
        goto L2_bof_6;
L1_bof_6:
        dim = 2;
        // A sector-table variable defaults to a two-dimensional mold whose shape is copied from
        // the table's index entry.
        varmrctype = 313;
        sizearray[0] = Root.ndxarraysz[index, 0];
        sizearray[1] = Root.ndxarraysz[index, 1];
L2_bof_6:
        if (index >= Tools.comVector.parameter[37])
        {
          // The table is loaded only when no "S:" entry exists, and the index is searched again
          // afterwards.
          if (FctBase.SectorTableRead(sectable) == -99999)
            return( -99999 );
          index = 0;
          if (index < (Tools.comVector.parameter[37]))
            do 
            {
              if (Root.ndxindexname[index] == (sdummy))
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
        
        answerdelimiter = Tools.comVector.extractdelimiter;
        if ((answerdelimiter == Tools.SPACE)
         || (answerdelimiter == Tools.COMMA))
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
            // A contiguity vector takes its length from the second dimension of the sector table.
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
            mult = sizearray[j] * mult;
            j++;
          } while ( j < dim );
      }

      index = 0;
      if (index < (Tools.comVector.parameter[37]))
        do 
        {
          if (Root.ndxindexname[index] == (sname))
            goto L1_bof_7;
          index++;
        } while ( index < (Tools.comVector.parameter[37]) );
      goto L2_bof_7;
// Redeclaring a name is allowed only if its type, rank, shape and sector table all match; the
// existing storage is then reset to empty or zero.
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
      int newcheck=0;
      j = Tools.comVector.parameter[37];
      if (index >= j)
      {
        newcheck = 1;
        index = 0;
        int i1 = (Tools.comVector.parameter[37]);
        if (index < i1)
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
        Root.ndxelement[index] = mult;
        Root.ndxorder[index] = 0;
      }
      if (vartype == 2)
      {
        if (newcheck == 1)
        {
          parameter = Tools.comVector.parameter;
          // The start position is taken from the pool's next-free counter, which then grows by
          // mult. The limit is 1000 times the configured size, for example parameter[29] for text.
          Root.ndxbeginpos[index] = parameter[45];
          parameter[45] = parameter[45] + mult;
          if (parameter[45] >= (parameter[29] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213018));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        execpos = Root.ndxbeginpos[index];
        j = 0;
        if (j < mult)
          do 
          {
            string dummy3 = (@"");
            Root.stringdata[execpos + j] = (dummy3);
            j++;
          } while ( j < mult );
      }
      else if (vartype == 3)
      {
        if (newcheck == 1)
        {
          parameter = Tools.comVector.parameter;
          Root.ndxbeginpos[index] = parameter[43];
          parameter[43] = parameter[43] + mult;
          if (parameter[43] >= (parameter[25] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213019));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        execpos = Root.ndxbeginpos[index];
        j = 0;
        if (j < mult)
          do 
          {
            Root.int64data[execpos + j] = 0;
            j++;
          } while ( j < mult );
      }
      else if (vartype == 4)
      {
        if (newcheck == 1)
        {
          parameter = Tools.comVector.parameter;
          Root.ndxbeginpos[index] = parameter[44];
          parameter[44] = parameter[44] + mult;
          if (parameter[44] >= (parameter[27] * 1000))
          {
            Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
            Tools.PutNL(global::Msg.MsgString(213020));
            Tools.comVector.parameter[3] = 1;
            return( -99999 );
          }
        }
        execpos = Root.ndxbeginpos[index];
        j = 0;
        if (j < mult)
          do 
          {
            Root.doubledata[execpos + j] = 0;
            j++;
          } while ( j < mult );
      }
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


      if (dim == 0)
      {
        // Only scalars can take an initializer with "="; the formula is evaluated after the
        // storage has been zeroed.
        if ((Tools.comVector.extractdelimiter)/*=*/ == 61
         && (Formula.Main(2) == -99999))
          return( -99999 );
        answerdelimiter = Tools.comVector.extractdelimiter;
        if (answerdelimiter == Tools.SEMI_COLON)
          goto L5_bof_7;
        if (answerdelimiter != Tools.SPACE)
          if (answerdelimiter != Tools.COMMA)
        {
          Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(2);
          Tools.PutNL(global::Msg.MsgString(213021));
          Tools.comVector.parameter[3] = 1;
          return( -99999 );
        }
      }
      ret = Tools.ExtractForce(0);
      if (ret == -99999)
        return( -99999 );
      if (ret != 2)
      {
        answerdelimiter = Tools.comVector.extractdelimiter;
        if (answerdelimiter == Tools.SEMI_COLON)
          goto L5_bof_7;
        if (answerdelimiter != Tools.COMMA)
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
    // Reached when a name is expected after a comma but something else follows.
    Tools.PutNL(global::Msg.MsgString(165001));global::Msg.ErrComDisp(1);
    Tools.PutNL(global::Msg.MsgString(213002));
    Tools.comVector.parameter[3] = 1;
    return( -99999 );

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

    if (Tools.comVector.extractdelimiter != Tools.SPACE)
    {
      Tools.PutNL(global::Msg.MsgString(165001)); global::Msg.ErrComDisp(2);
      Tools.PutNL(global::Msg.MsgString(214001));
      Tools.comVector.parameter[3] = 1;
      return( -99999 );
    }
    // Queued files fill the buffer from this top slot downward, one slot per file name.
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
      // Each file is checked before it is queued, so a missing file stops the command with the
      // earlier files already queued.
      if (Tools.Exists(Tools.comVector.projfolderpath + Tools.comVector.extractstring) < 0)
      {
        global::Msg.ErrMb(214003);
        return( -99999 );
      }
      i = Tools.comVector.parameter[46];
      if (i < upper)
        do 
        {
          int n1 = i + 1;
          // The pending file name is never stored at the slot just vacated by parameter[46];
          // instead each entry from parameter[46]+1 up to upper moves down one slot and the new
          // name goes at upper, so names queued by one command keep their typed order at the top
          // of the buffer.
          ref string dummy1 = ref Root.ndxindexname[n1];
          Root.ndxindexname[i] = (dummy1);
          i = n1;
        } while ( i < upper );
      Root.ndxindexname[upper] = (Tools.comVector.extractstring);
      upper--;
      // parameter[46] is also the ceiling on index entries tested by Def, Ndef and VarDeclare, so
      // every queued file takes one slot away from macros and variables.
      Tools.comVector.parameter[46] = Tools.comVector.parameter[46] - 1;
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
    string sdummy;

    if (NoArgument(205001) == -99999)
      return( -99999 );
    // Each variable is shown as it is declared: type, sizes in brackets and, in parentheses, the
    // sector table that VarDeclare keeps in ndxstring.
    for (i = 0; i < (Tools.comVector.parameter[37]); i++)
    {
      if (! Root.ndxindexname[i].StartsWith("V:"))
        continue;
      sdummy = (Root.ndxvartype[i] == 2) ? "string" : ((Root.ndxvartype[i] == 3) ? "int" : "double");
      for (j = 0; j < Root.ndxdim[i]; j++)
        sdummy = sdummy + ((j == 0) ? " [" : ",") + Root.ndxarraysz[i, j].ToString() + ((j == Root.ndxdim[i] - 1) ? "]" : "");
      if (! String.IsNullOrEmpty(Root.ndxstring[i]))
        sdummy = sdummy + " (" + Root.ndxstring[i] + ")";
      Tools.PutNL(String.Format("------ {0} : {1}", Root.ndxindexname[i].Remove(0,2), sdummy));
    }
    return( 0 );
  }

  //=================================================================================

  public static int Lslabel()
  {
    int     i, j;
    string sdummy;

    if (NoArgument(206001) == -99999)
      return( -99999 );
    // Labels are filed as "L:label.procedure" at line*TENTHOUSAND+column, where the line counts
    // the loaded commands and commandline turns it into the line of the script.
    for (i = 0; i < (Tools.comVector.parameter[37]); i++)
    {
      sdummy = Root.ndxindexname[i];
      if (! sdummy.StartsWith("L:"))
        continue;
      j = sdummy.IndexOf('.');
      Tools.PutNL(String.Format("------ {0} : {1}  line {2}", sdummy.Substring(2, j - 2), sdummy.Substring(j + 1),
        Root.commandline[Root.ndxarraysz[i, 0] / ComVector.TENTHOUSAND]));
    }
    return( 0 );
  }
}

/*
 * Writes two paged listings to a file in the project folder: the row and column codes and names of
 * a sector table, and the records of a margin table's .adr file. Each entry point parses its
 * options from the command tokens in Tools.comVector, using FileOption for file(...) and PSize for
 * psize(...), then opens g_afs and calls LineCountUp before each line it writes. The static fields
 * hold the page state that LineCountUp reads and updates: the limits psize sets, the running line
 * and separator counts, the page number, and the title, date and subtitle lines printed at each
 * page top. Each method returns 0, or -99999 on an error.
 */
using System;

public class PfCode1
{
    /// <summary>
    /// Page length in lines, counting the title, blank and subtitle lines; LineCountUp breaks the
    /// page before a write that would take the count past it.
    /// </summary>
    public static int g_maxline;
    /// <summary>
    /// Number of lines written between blank separator lines.
    /// </summary>
    public static int g_maxsepline;
    /// <summary>
    /// Line width; here it bounds the title cut from the command text to g_maxchar less 36
    /// characters.
    /// </summary>
    public static int g_maxchar;
    /// <summary>
    /// Lines used on the current page, including its header and separators.
    /// </summary>
    public static int g_linecount;
    /// <summary>
    /// Lines written since the last blank separator or page top.
    /// </summary>
    public static int g_seplinecount;
    public static int g_page;
    /// <summary>
    /// Count of g_subtitle lines printed under the title on each page; 0 prints none and no blank
    /// line after them.
    /// </summary>
    public static int g_subtitleline;
    public static string g_date;
    public static string g_title;
    public static string[] g_subtitle;
    public static AFS g_afs;

    /// <summary>
    /// Makes room for lines the caller is about to write. It starts a new page when they would not
    /// fit, counting a blank separator that is due, and otherwise writes that separator. Example:
    /// g_maxline 85, g_linecount 84, g_seplinecount 5 with g_maxsepline 5 gives 1 + 84 + 1 = 86
    /// &gt; 85, so a page starts; without the due separator the sum would be 85 and the blank line
    /// would push the page to 86.
    /// </summary>
    public static int LineCountUp(int lines)
    {
        if (lines + g_linecount + (g_seplinecount >= g_maxsepline ? 1 : 0) > g_maxline)
        {
            g_page = g_page + 1;
            // Two lines for the title and the blank line after it; the subtitle lines are added
            // below.
            g_linecount = 2;
            // The reset means the separator test below never writes a blank line straight after a
            // header.
            g_seplinecount = 0;
            if (g_page > 1)
            {
                // A form feed separates pages; the first page has none, which needs g_page to
                // start at 0.
                g_afs.Write("\u000C");
            }
            // The page number is right-aligned in four places with at least three digits, so page
            // 7 prints as " 007".
            g_afs.WriteLine(string.Format("  <ADAM>   {0} {1} {2,4:D3}", new object[] { g_title, g_date, g_page }));
            g_afs.WriteLine("");
            if (g_subtitleline > 0)
            {
                int index = 0;
                if (0 < g_subtitleline)
                {
                    do
                    {
                        g_afs.WriteLine(g_subtitle[index]);
                        index++;
                    }
                    while (index < g_subtitleline);
                }
                g_afs.WriteLine("");
                // The subtitle lines plus the blank line after them.
                g_linecount += g_subtitleline + 1;
            }
        }
        // Due once g_maxsepline lines have been written since the last separator or page top.
        if (g_seplinecount >= g_maxsepline)
        {
            g_afs.WriteLine("");
            g_linecount++;
            g_seplinecount = 0;
        }
        // The lines are counted here, before the caller writes them.
        g_linecount += lines;
        g_seplinecount++;
        return 0;
    }

    /// <summary>
    /// Parses file(...), sectortable(...) and an optional psize(...), then writes the named sector
    /// table's rows and then its columns as two listings in one file, each line holding the 1-based
    /// number, the code and the name.
    /// </summary>
    public static int PfSectorTable()
    {
        int result;
        int delimiter;
        int index;
        int beginPos;
        int namePos;
        string key;
        string sectorName = null;
        string fileName = null;
        int rowCount = 0;
        int columnCount = 0;
        int fileSet = 0;
        int sectorSet = 0;
        int sizeSet = 0;
        // Page defaults that psize(...) may override; they are set on every call because the
        // fields are static and would keep an earlier command's values.
        g_maxline = 85;
        g_maxchar = 114;
        g_maxsepline = 5;
        // The command text less its last three characters, cut to g_maxchar - 36 characters (78
        // with the default 114); the title is replaced by the sector name before anything is
        // written.
        key = Root.commandarea[Root.nctLine[Tools.comVector.parameter[38]]];
        key = key.Remove(key.Length - 3, 3);
        g_title = key.Substring(0, Math.Min(key.Length, g_maxchar - 36));
        // The command name must be followed by a space; this error and the two for missing options
        // below also set parameter[3] to 1.
        if (Tools.comVector.extractdelimiter != Tools.SPACE)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(2);
            Tools.PutNL(Msg.MsgString(442001));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }
        // Each pass of the loop starts with the token just read, which must be a word (result 2)
        // followed by '('; names are compared after ConvertChar.
        result = Tools.ExtractForce(0);
        if (result == -99999)
        {
            return -99999;
        }
        while (true)
        {
            if (result != 2)
            {
                Msg.ErrMc(442002);
                return -99999;
            }
            Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
            if (Tools.comVector.extractstring == "file")
            {
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(442003);
                    return -99999;
                }
                if (fileSet == 1)
                {
                    Msg.ErrMc(442004);
                    return -99999;
                }
                fileSet = 1;
                // FileOption reads the name up to ')' and reports its own errors with the two
                // message numbers given.
                if (FileOption(ref fileName, 442005, 442006) == -99999)
                {
                    return -99999;
                }
                // When parameter[5] is 440 each option is echoed as it is parsed.
                if (Tools.comVector.parameter[5] == 440)
                {
                    Tools.PutNL(string.Format("file<{0}>", fileName));
                }
            }
            else if (Tools.comVector.extractstring == "sectortable")
            {
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(442007);
                    return -99999;
                }
                if (sectorSet == 1)
                {
                    Msg.ErrMc(442008);
                    return -99999;
                }
                sectorSet = 1;
                result = Tools.ExtractForce(0);
                if (result == -99999)
                {
                    return -99999;
                }
                if (result != 2)
                {
                    Msg.ErrMc(442009);
                    return -99999;
                }
                sectorName = Tools.comVector.extractstring;
                // Sector tables are indexed under "S:" plus their name; the scan runs over the
                // parameter[37] index entries and stops at the first match.
                key = "S:" + sectorName;
                index = 0;
                while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
                {
                    index++;
                }
                if (index >= Tools.comVector.parameter[37])
                {
                    Msg.ErrMc(442010);
                    return -99999;
                }
                // Row and column counts of the table; they bound the two listing loops below.
                rowCount = Root.ndxarraysz[index, 0];
                columnCount = Root.ndxarraysz[index, 1];
                if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
                {
                    Msg.ErrMc(442011);
                    return -99999;
                }
                if (Tools.comVector.parameter[5] == 440)
                {
                    Tools.PutNL(string.Format("sectortable<{0}>", sectorName));
                }
            }
            else
            {
                // Any word other than the three option names is an error.
                if (Tools.comVector.extractstring != "psize")
                {
                    Msg.ErrMc(442024);
                    return -99999;
                }
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(442012);
                    return -99999;
                }
                if (sizeSet == 1)
                {
                    Msg.ErrMc(442013);
                    return -99999;
                }
                sizeSet = 1;
                if (PSize(442014) == -99999)
                {
                    return -99999;
                }
            }
            // After an option, ';' ends the list, ',' moves on to the next token, and a word read
            // after a space is taken as the next option directly; any other symbol or a number
            // fails the word check at the top of the loop.
            result = Tools.ExtractForce(0);
            if (result == -99999)
            {
                return -99999;
            }
            if (result == 1)
            {
                delimiter = Tools.comVector.extractdelimiter;
                if (delimiter == Tools.SEMI_COLON)
                {
                    break;
                }
                if (delimiter == Tools.COMMA)
                {
                    result = Tools.ExtractForce(0);
                    if (result == -99999)
                    {
                        return -99999;
                    }
                }
            }
        }
        // file and sectortable are required; psize may be left out.
        if (fileSet == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(442025));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }
        if (sectorSet == 0)
        {
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(0);
            Tools.PutNL(Msg.MsgString(442026));
            Tools.comVector.parameter[3] = 1;
            return -99999;
        }
        // From here on every error return closes the output file first.
        g_afs = new AFS();
        if (g_afs.OpenWrite(Tools.comVector.projfolderpath + fileName) == -99999)
        {
            return -99999;
        }
        g_subtitle = new string[2];
        // Row codes and row names are string vectors indexed "V:_rc_" and "V:_rn_" plus the sector
        // name; their start positions in Root.stringdata are what the listing reads.
        key = "V:_rc_" + sectorName;
        index = 0;
        while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
        {
            index++;
        }
        if (index >= Tools.comVector.parameter[37])
        {
            Msg.ErrMsg(442027);
            g_afs.CloseWrite();
            return -99999;
        }
        beginPos = Root.ndxbeginpos[index];
        key = "V:_rn_" + sectorName;
        index = 0;
        while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
        {
            index++;
        }
        if (index >= Tools.comVector.parameter[37])
        {
            Msg.ErrMsg(442028);
            g_afs.CloseWrite();
            return -99999;
        }
        namePos = Root.ndxbeginpos[index];
        // Padded to 50 characters so the date and page number stand in the same place on every
        // title line.
        g_title = string.Format("{0,-50}", sectorName + " : " + Msg.MsgString(442029));
        g_page = 0;
        g_subtitleline = 0;
        // Setting the count to the page length makes the first LineCountUp start page 1.
        g_linecount = g_maxline;
        g_date = Tools.CurrentTime();
        for (int row = 0; row < rowCount; row++)
        {
            LineCountUp(1);
            // The number takes six places, then three spaces, then the code padded to ten; e.g.
            // row 0 with code A01 gives "     1   A01       " followed by the name.
            string rowLine = string.Format("{0,6:D}   {1,-10}{2}", row + 1, Root.stringdata[beginPos + row], Root.stringdata[namePos + row]);
            g_afs.WriteLine(rowLine);
        }
        // Column codes and names are found the same way under "V:_cc_" and "V:_cn_".
        key = "V:_cc_" + sectorName;
        index = 0;
        while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
        {
            index++;
        }
        if (index >= Tools.comVector.parameter[37])
        {
            Msg.ErrMsg(442030);
            g_afs.CloseWrite();
            return -99999;
        }
        beginPos = Root.ndxbeginpos[index];
        key = "V:_cn_" + sectorName;
        index = 0;
        while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
        {
            index++;
        }
        if (index >= Tools.comVector.parameter[37])
        {
            Msg.ErrMsg(442031);
            g_afs.CloseWrite();
            return -99999;
        }
        namePos = Root.ndxbeginpos[index];
        g_title = string.Format("{0,-50}", sectorName + " : " + Msg.MsgString(442032));
        // Forces a new page so the columns start on their own page under the new title; g_page is
        // not reset, so page numbers run on.
        g_linecount = g_maxline;
        for (int column = 0; column < columnCount; column++)
        {
            LineCountUp(1);
            string columnLine = string.Format("{0,6:D}   {1,-10}{2}", column + 1, Root.stringdata[beginPos + column], Root.stringdata[namePos + column]);
            g_afs.WriteLine(columnLine);
        }
        g_afs.CloseWrite();
        return 0;
    }

    /// <summary>
    /// Reads the name of a file(...) option whose '(' was just read into fileName and checks the
    /// ')' after it; msgName and msgClose are the messages of a missing name and a missing ')'.
    /// Returns 0, or -99999 on an error.
    /// </summary>
    public static int FileOption(ref string fileName, int msgName, int msgClose)
    {
        int result;
        result = Tools.ExtractForce(5);
        if (result == -99999)
        {
            return -99999;
        }
        // A number or symbol in place of the name is an error.
        if (result != 2)
        {
            Msg.ErrMc(msgName);
            return -99999;
        }
        fileName = Tools.comVector.extractstring;
        if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
        {
            Msg.ErrMc(msgClose);
            return -99999;
        }
        return 0;
    }

    /// <summary>
    /// Reads the fields of a psize(...) option whose '(' was just read, up to its ')', into
    /// g_maxline, g_maxchar and g_maxsepline. msg to msg + 9 are the messages of its errors, in the
    /// order they are checked here. Returns 0, or -99999 on an error.
    /// </summary>
    public static int PSize(int msg)
    {
        int result;
        int delimiter;
        // Each of the three fields is a number or empty; an empty field reads as a symbol (result
        // 1) with ',' or ')' and keeps the caller's default. Example: psize(60,,3) sets g_maxline
        // 60, keeps g_maxchar and sets g_maxsepline 3.
        result = Tools.ExtractForce(0);
        if (result == -99999)
        {
            return -99999;
        }
        if (result == 1)
        {
            delimiter = Tools.comVector.extractdelimiter;
            if (delimiter != Tools.CL_PAREN && delimiter != Tools.COMMA)
            {
                Msg.ErrMc(msg);
                return -99999;
            }
        }
        else
        {
            if (result != 3)
            {
                Msg.ErrMc(msg + 1);
                return -99999;
            }
            // Page length must be 20 to 200 lines.
            g_maxline = Tools.comVector.extractint32;
            if ((g_maxline < 20) || (g_maxline > 200))
            {
                Msg.ErrMc(msg + 2);
                return -99999;
            }
        }
        // A space or ',' after the first field leads on to the second; ')' skips straight to the
        // closing check.
        delimiter = Tools.comVector.extractdelimiter;
        if (delimiter == Tools.SPACE || delimiter == Tools.COMMA)
        {
            result = Tools.ExtractForce(0);
            if (result == -99999)
            {
                return -99999;
            }
            if (result == 1)
            {
                delimiter = Tools.comVector.extractdelimiter;
                if (delimiter != Tools.CL_PAREN && delimiter != Tools.COMMA)
                {
                    Msg.ErrMc(msg + 3);
                    return -99999;
                }
            }
            else
            {
                if (result != 3)
                {
                    Msg.ErrMc(msg + 4);
                    return -99999;
                }
                // Line width must be 30 to 300 characters.
                g_maxchar = Tools.comVector.extractint32;
                if ((g_maxchar < 30) || (g_maxchar > 300))
                {
                    Msg.ErrMc(msg + 5);
                    return -99999;
                }
            }
        }
        delimiter = Tools.comVector.extractdelimiter;
        if (delimiter == Tools.SPACE || delimiter == Tools.COMMA)
        {
            result = Tools.ExtractForce(0);
            if (result == -99999)
            {
                return -99999;
            }
            if (result == 1)
            {
                if (Tools.comVector.extractdelimiter != Tools.CL_PAREN && Tools.comVector.extractdelimiter != Tools.COMMA)
                {
                    Msg.ErrMc(msg + 6);
                    return -99999;
                }
            }
            else
            {
                if (result != 3)
                {
                    Msg.ErrMc(msg + 7);
                    return -99999;
                }
                // Lines between separators must be 1 to 100.
                g_maxsepline = Tools.comVector.extractint32;
                if ((g_maxsepline < 1) || (g_maxsepline > 100))
                {
                    Msg.ErrMc(msg + 8);
                    return -99999;
                }
            }
        }
        // Whatever ended the last field read must be ')'; a fourth field leaves ',' here and
        // fails.
        if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
        {
            Msg.ErrMc(msg + 9);
            return -99999;
        }
        if (Tools.comVector.parameter[5] == 440)
        {
            Tools.PutNL(string.Format("psize<{0},{1},{2}>", g_maxline, g_maxchar, g_maxsepline));
        }
        return 0;
    }

    /// <summary>
    /// Parses the file(...), margintable(...) and psize(...) options, checks the margin table's
    /// .adr file against its loaded sector table, then writes one line per record: its number, row
    /// code, column code, producer share and the share of each margin sector. Returns 0 on success
    /// and -99999 on any error.
    /// </summary>
    public static int PfMarginTable()
    {
        int result;
        int delimiter;
        int index;
        int count = 0;
        int record;
        string line;
        string marginName = null;
        string sectorName = null;
        string fileName = null;
        System.IO.BinaryReader reader = null;
        int fileSet = 0;
        int marginSet = 0;
        int sizeSet = 0;
        g_maxline = 85;
        g_maxchar = 114;
        g_maxsepline = 5;
        // The command name must be followed by a space.
        if (Tools.comVector.extractdelimiter != Tools.SPACE)
        {
            Msg.ErrMc(441001);
            return -99999;
        }
        result = Tools.ExtractForce(0);
        if (result == -99999)
        {
            return -99999;
        }
        while (true)
        {
            if (result != 2)
            {
                Msg.ErrMc(441002);
                return -99999;
            }
            Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
            if (Tools.comVector.extractstring == "file")
            {
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(441003);
                    return -99999;
                }
                if (fileSet == 1)
                {
                    Msg.ErrMc(441004);
                    return -99999;
                }
                fileSet = 1;
                if (FileOption(ref fileName, 441005, 441006) == -99999)
                {
                    return -99999;
                }
                if (Tools.comVector.parameter[5] == 440)
                {
                    Tools.PutNL(string.Format("file<{0}>", fileName));
                }
            }
            else if (Tools.comVector.extractstring == "margintable")
            {
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(441007);
                    return -99999;
                }
                if (marginSet == 1)
                {
                    Msg.ErrMc(441008);
                    return -99999;
                }
                marginSet = 1;
                result = Tools.ExtractForce(0);
                if (result == -99999)
                {
                    return -99999;
                }
                if (result != 2)
                {
                    Msg.ErrMc(441009);
                    return -99999;
                }
                marginName = Tools.comVector.extractstring;
                if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
                {
                    Msg.ErrMc(441010);
                    return -99999;
                }
                // FindFileName locates the .adr file; the path opened below is taken from
                // extractstring2 once it succeeds.
                if (Tools.FindFileName(1, marginName + ".adr") == -99999)
                {
                    return -99999;
                }
                // The file is read into memory, so no handle stays open on an error return. Its
                // header is the margin table name, the sector table name, that table's creation
                // time and the margin sector count, as ADAM/FctBase.cs Run reads it.
                reader = new System.IO.BinaryReader(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(Tools.comVector.extractstring2)));
                // The first header string is skipped; the listing uses the name given in the
                // option.
                reader.ReadString();
                sectorName = reader.ReadString();
                string time = reader.ReadString();
                // The reader stays just past this count until the subtitle is built after the
                // options are parsed, where the (index, code) pairs that follow are read; no other
                // read may come between.
                count = reader.ReadInt32();
                index = 0;
                // The sector table named in the header must be loaded, indexed under "S:" plus its
                // name.
                while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != "S:" + sectorName)
                {
                    index++;
                }
                if (index >= Tools.comVector.parameter[37])
                {
                    Msg.ErrMc(441011);
                    return -99999;
                }
                // The shares are keyed by sector codes, so the table must be the version they were
                // made from.
                if (time != Root.ndxstring[index])
                {
                    Msg.ErrMc(441012);
                    return -99999;
                }
                if (Tools.comVector.parameter[5] == 440)
                {
                    Tools.PutNL(string.Format("margintable<{0}>", marginName));
                }
            }
            else
            {
                if (Tools.comVector.extractstring != "psize")
                {
                    Msg.ErrMc(441025);
                    return -99999;
                }
                if (Tools.comVector.extractdelimiter != Tools.OP_PAREN)
                {
                    Msg.ErrMc(441013);
                    return -99999;
                }
                if (sizeSet == 1)
                {
                    Msg.ErrMc(441014);
                    return -99999;
                }
                sizeSet = 1;
                if (PSize(441015) == -99999)
                {
                    return -99999;
                }
            }
            // Separators between options work as in PfSectorTable.
            result = Tools.ExtractForce(0);
            if (result == -99999)
            {
                return -99999;
            }
            if (result == 1)
            {
                delimiter = Tools.comVector.extractdelimiter;
                if (delimiter == Tools.SEMI_COLON)
                {
                    break;
                }
                if (delimiter == Tools.COMMA)
                {
                    result = Tools.ExtractForce(0);
                    if (result == -99999)
                    {
                        return -99999;
                    }
                }
            }
        }
        // file and margintable are required; psize is optional.
        if (fileSet == 0)
        {
            // These two errors use ErrMsg, unlike the command-display messages in PfSectorTable.
            Msg.ErrMsg(441026);
            return -99999;
        }
        if (marginSet == 0)
        {
            Msg.ErrMsg(441027);
            return -99999;
        }
        g_afs = new AFS();
        if (g_afs.OpenWrite(Tools.comVector.projfolderpath + fileName) == -99999)
        {
            return -99999;
        }
        // One subtitle line heads the columns: the record number, the row and column codes, the
        // producer share and then each margin sector's code, in the order of its (index, code)
        // entry in the header.
        g_subtitle = new string[1];
        g_subtitle[0] = string.Format("{0,6}   {1,-10}{2,-10}{3,10}", "", Msg.MsgString(441029), Msg.MsgString(441030), Msg.MsgString(441031));
        for (index = 0; index < count; index++)
        {
            // The index of each pair is read and dropped; the code is right-aligned in ten
            // characters over its share column.
            reader.ReadInt32();
            g_subtitle[0] += string.Format("{0,10}", reader.ReadString());
        }
        // e.g. margin table M on sector table S gives "M (S) : " followed by message 441028,
        // padded to 50.
        g_title = string.Format("{0,-50}", marginName + " (" + sectorName + ") : " + Msg.MsgString(441028));
        g_page = 0;
        // One subtitle line, so each page header takes four lines: title, blank, subtitle, blank.
        g_subtitleline = 1;
        g_linecount = g_maxline;
        g_date = Tools.CurrentTime();
        // Records are numbered 1, 2, ... and a 0 in place of the number ends them.
        record = reader.ReadInt32();
        while (record != 0)
        {
            line = string.Format("{0,6:D}   {1,-10}{2,-10}", record, reader.ReadString(), reader.ReadString());
            // count + 1 values: the producer share, then one per margin sector, each ten
            // characters wide with six decimals, so 0.25 prints as "  0.250000".
            for (index = 0; index <= count; index++)
            {
                line += string.Format("{0,10:F6}", reader.ReadDouble());
            }
            // LineCountUp runs before the write so a page header can come before the line.
            LineCountUp(1);
            g_afs.WriteLine(line);
            record = reader.ReadInt32();
        }
        g_afs.CloseWrite();
        return 0;
    }
}

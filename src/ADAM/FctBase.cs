/*
 * Implements the commands that define and load sector tables, save and load variables as binary
 * files, copy a matrix into a sector-indexed matrix by matching codes, and move values into margin
 * sectors and back. Each command parses its own arguments token by token through
 * Tools.ExtractForce and the fields of comVector, then works on the shared Root index and data
 * arrays. In that index, parameter[37] counts used slots, parameter[46] caps them, and
 * parameter[45] is the next free stringdata cell. MakeSectorTable writes a table to an .adt file
 * and SectorTableRead loads it back. GetBinaryFile, PutBinaryFile, Move and Run need a table to be
 * loaded already whenever a variable or margin file refers to it. The command methods report a
 * message and return -99999 on failure, and return 0 on success.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;


namespace ADAM
{
    /// <summary>
    /// Every member is static, so the two fields below are shared by all calls; Run and the two
    /// margin wrappers pass the open margin file between them through these fields.
    /// </summary>
    public class FctBase
    {
        /// <summary>
        /// Set to 1 by Run once the margin table file is opened, and reset to 0 by MarginDrop and
        /// MarginBack before each run. The wrappers therefore close bR1 only when Run really opened
        /// it, whether Run then succeeded or failed.
        /// </summary>
        static public int openfile;
        /// <summary>
        /// Reader on the opened .adr margin file. Run reads the header while parsing and reads the
        /// margin list and ratio records afterwards, so the stream position carries over between
        /// those phases.
        /// </summary>
        static public BinaryReader bR1;

        /* search index table, returns parameter[37] if not found */
        static int FindNdx(string name)
        {
            // Linear scan over the used slots 0 to parameter[37]-1. The not-found result equals
            // the count, and callers use it two ways: ndxn below the count means found, and
            // otherwise ndxn is the append slot. Searching for an empty name finds a used slot
            // whose name is empty, which GetBinaryFile reuses.
            int ndxn = 0;
            while (ndxn < Tools.comVector.parameter[37] && Root.ndxindexname[ndxn] != name)
                ndxn++;
            return ndxn;
        }

        /* command error display */
        static int ComError(int disp, int msgno)
        {
            // Prints a header message, the command display chosen by disp and then the given
            // message, and sets parameter[3] to 1. Returning -99999 lets callers write return
            // ComError(...) in a single statement.
            Tools.PutNL(Msg.MsgString(165001));
            Msg.ErrComDisp(disp);
            Tools.PutNL(Msg.MsgString(msgno));
            Tools.comVector.parameter[3] = 1;
            return (-99999);
        }

        /* register one sector code or name variable */
        static void SetSectorIndex(int ndxn, string name, int size, int beginpos, int mrctype, string tablename, int order)
        {
            // Fills every field of a one-dimensional string variable slot (vartype 2 is the type
            // stored in stringdata, as the data-area code in GetBinaryFile shows) holding size
            // elements from beginpos, with the owning table name in ndxstring. parameter[37] is
            // incremented unconditionally, so ndxn must be the append slot that FindNdx returned
            // as not found.
            Root.ndxindexname[ndxn] = name;
            Root.ndxvartype[ndxn] = 2;
            Root.ndxdim[ndxn] = 1;
            Root.ndxarraysz[ndxn, 0] = size;
            Root.ndxbeginpos[ndxn] = beginpos;
            Root.ndxmrctype[ndxn] = mrctype;
            Root.ndxstring[ndxn] = tablename;
            Root.ndxelement[ndxn] = size;
            Root.ndxorder[ndxn] = order;
            Tools.comVector.parameter[37]++;
        }

        /*40 sectortable*/
        static public int MakeSectorTable()
        {
            // Parses "name; beginrowsector; code name; ... endrowsector; begincolumnsector; ...
            // endcolumnsector; endsectortable;". It registers the table as S:name plus four string
            // variables: row codes, row names, column codes and column names. Each section may
            // appear once, in either order. Once endsectortable is reached, the whole table is
            // written to name.adt for SectorTableRead. idxsize is the slot capacity of the index.
            int idxsize = Tools.comVector.parameter[46];
            int stat;
            int ndxn;
            int tablendx;
            int row;
            int count;
            int section;
            int codepos;
            int namecell;
            int nametop;
            int namepos;
            string ndxname;
            string tablename;
            string codename = null;
            string lastcode;
            int rowseen = 0;
            int colseen = 0;
            int rowcount = 0;
            int colcount = 0;
            int mrctype = 0;
            int rowcodepos = 0;
            int rownamepos = 0;
            int colcodepos = 0;
            int colnamepos = 0;
            BinaryWriter bW;

            /* check first delimiter */
            if (Tools.comVector.extractdelimiter != ' ')
            {
                // The command word must be separated from the table name by a space; anything else
                // is an argument error.
                return ComError(2, 401001);
            }

            /* get sector table name */
            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            if (stat != 2)
            {
                Msg.ErrMb(401002);
                return (-99999);
            }
            if (Tools.comVector.extractdelimiter != ';')
            {
                Msg.ErrMb(401003);
                return (-99999);
            }
            tablename = Tools.comVector.extractstring;
            // The S: prefix keeps table entries apart from the V: variable entries kept in the
            // same index.
            ndxname = "S:" + tablename;

            // An existing S: entry means the table is already defined or loaded. The definition is
            // refused rather than replacing it.
            ndxn = FindNdx(ndxname);
            if (ndxn < Tools.comVector.parameter[37])
            {
                Msg.ErrMb(401004);
                return (-99999);
            }
            if (ndxn >= idxsize)
            {
                Msg.ErrMsg(401005);
                return (-99999);
            }
            // tablendx keeps the table's slot, so its row and column sizes can be stored once each
            // section closes.
            tablendx = ndxn;
            Root.ndxindexname[ndxn] = ndxname;
            // This creation time is stored in the .adt file and copied into .adv and .adr files.
            // GetBinaryFile and Run later compare it, to reject data built against another
            // definition of the same table.
            Root.ndxstring[ndxn] = Tools.CurrentTime();      // create time
            // The table slot is claimed before the sections are read, so the four code and name
            // variables registered later occupy the slots after it.
            Tools.comVector.parameter[37]++;

            /*set row,col sector*/
            stat = Tools.ExtractForce(0);
            // Reads one keyword per pass. endsectortable leaves the loop, a begin keyword opens a
            // section, and a failed extraction ends the loop and is returned below.
            while (stat != -99999)
            {
                if (stat != 2)
                {
                    Msg.ErrMb(401006);
                    return (-99999);
                }
                if (Tools.comVector.extractdelimiter != ';')
                {
                    Msg.ErrMb(401007);
                    return (-99999);
                }
                if (Tools.comVector.extractstring == "endsectortable")
                    break;
                // section records which block this is: 1 for rows, 2 for columns. The later
                // checks use it to make sure the closing keyword matches the opening one.
                section = 0;

                /* check row or column */
                if (Tools.comVector.extractstring == "beginrowsector")
                {
                    // rowseen and colseen are the "seen" flags for the row and column
                    // sections. Each section may appear at most once, and both are required before
                    // endsectortable.
                    if (rowseen != 0)
                    {
                        Msg.ErrMb(401008);
                        return (-99999);
                    }
                    rowseen = 1;
                    section = 1;
                }
                // For beginrowsector, section is already 1, so the else-if below does not fire.
                // Only a keyword matching neither begin form reaches that error.
                if (Tools.comVector.extractstring == "begincolumnsector")
                {
                    if (colseen != 0)
                    {
                        Msg.ErrMb(401009);
                        return (-99999);
                    }
                    colseen = 2;
                    section = 2;
                }
                else if (section == 0)
                {
                    Msg.ErrMb(401010);
                    return (-99999);
                }

                count = 0;
                lastcode = "";

                // Codes are stored upward from the free stringdata position parameter[45]. Names
                // are stacked downward from the last cell of the string area, parameter[29]*1000 -
                // 1. Growing from both ends lets one pass collect codes and names before the count
                // is known.
                codepos = Tools.comVector.parameter[45];    //index for stringdata
                nametop = Tools.comVector.parameter[29] * 1000 - 1;
                namecell = nametop;
                while (true)
                {
                    stat = Tools.ExtractForce(6);
                    if (stat == -99999)
                        return (-99999);
                    if (stat != 2)
                    {
                        Msg.ErrMb(401011);
                        return (-99999);
                    }
                    if (Tools.comVector.extractstring == "endrowsector"
                            || Tools.comVector.extractstring == "endcolumnsector"
                            || Tools.comVector.extractstring == "endsectortable")
                        break;
                    // Codes must strictly ascend in String.Compare order, and a repeated code
                    // counts as out of order. After code B, a following A or B fails with 401013.
                    if (String.Compare(lastcode, Tools.comVector.extractstring) >= 0)
                    {
                        Msg.ErrMb(401013);
                        return (-99999);
                    }
                    lastcode = Tools.comVector.extractstring;
                    // The code is written before its name is checked. If the name then fails,
                    // parameter[45] has not moved, so the cell is reused by later allocations.
                    Root.stringdata[count + codepos] = lastcode;

                    /* get sector name */
                    if (Tools.comVector.extractdelimiter != ' ' && Tools.comVector.extractdelimiter != ',')
                    {
                        Msg.ErrMc(401014);
                        return (-99999);
                    }
                    // Code and name are separated by a space or a comma, and the name must be
                    // followed by ';'.
                    stat = Tools.ExtractForce(6);
                    if (stat == -99999)
                        return (-99999);
                    if (stat != 2)
                    {
                        Msg.ErrMc(401015);
                        return (-99999);
                    }
                    // Names of five or more characters starting with end or begin are rejected.
                    // This catches a missing name, where the next keyword would otherwise be taken
                    // as the name. A four-character name starting with end still passes the length
                    // test.
                    if (Tools.comVector.extractstring.Length >= 5
                            && (Tools.comVector.extractstring.Substring(0, 3) == "end"
                                    || Tools.comVector.extractstring.Substring(0, 5) == "begin"))
                    {
                        Msg.ErrMc(401016);
                        return (-99999);
                    }
                    if (Tools.comVector.extractdelimiter != ';')
                    {
                        Msg.ErrMc(401017);
                        return (-99999);
                    }
                    // The upward code area and the downward name area must not meet. With codepos
                    // 100 and nametop 999, pairs 0 to 449 fit, the last code going to 549 and its
                    // name to 550. The 451st pair fails because 550 >= 549.
                    if (count + codepos >= namecell)
                    {
                        Msg.ErrMsg(401018);
                        return (-99999);
                    }

                    /* save sector name*/
                    Root.stringdata[namecell] = Tools.comVector.extractstring;
                    count++;
                    namecell--;
                    // parameter[5] set to this command's number, 401, turns on one trace line per
                    // pair. namecell + 1 is the cell just written, because namecell was already
                    // decremented.
                    if (Tools.comVector.parameter[5] == 401)
                        Tools.PutNL(String.Format("sector<{0}> code<{1}> name<{2}>",
                            count, Root.stringdata[count + codepos - 1], Root.stringdata[namecell + 1]));
                }
                // The closing keyword must itself be followed by ';'.
                if (Tools.comVector.extractdelimiter != ';')
                {
                    Msg.ErrMb(401012);
                    return (-99999);
                }

                /* check endsectortable */
                if (Tools.comVector.extractstring == "endsectortable")
                {
                    // endsectortable inside an open section means that section was never closed.
                    Msg.ErrMb(401019);
                    return (-99999);
                }

                /* check close sector */
                if (Tools.comVector.extractstring == "endrowsector")
                {
                    // The closing keyword must match the opening one: endrowsector after
                    // begincolumnsector fails with 401020.
                    if (section != 1)
                    {
                        Msg.ErrMb(401020);
                        return (-99999);
                    }
                    rowcount = count;
                    // The row count becomes dimension 0 of the table slot and the column count
                    // dimension 1. SectorTableRead restores both from the file header.
                    Root.ndxarraysz[tablendx, 0] = count;
                    mrctype = 303;
                    // _rc_ and _rn_ name the row code and row name variables, and the column
                    // branch uses _cc_ and _cn_. Move and Run find a table's codes by building
                    // these same names.
                    codename = "V:_rc_" + tablename;
                    ndxname = "V:_rn_" + tablename;
                }
                if (Tools.comVector.extractstring == "endcolumnsector")
                {
                    if (section != 2)
                    {
                        Msg.ErrMb(401021);
                        return (-99999);
                    }
                    colcount = count;
                    Root.ndxarraysz[tablendx, 1] = count;
                    mrctype = 305;
                    codename = "V:_cc_" + tablename;
                    ndxname = "V:_cn_" + tablename;
                }

                // Both derived names must be new. The message shows the name without its V:
                // prefix.
                ndxn = FindNdx(codename);
                if (ndxn < Tools.comVector.parameter[37])
                {
                    Msg.ErrMsg1(401022, codename.Remove(0, 2));
                    return (-99999);
                }
                if (ndxn >= idxsize)
                {
                    Msg.ErrMsg(401023);
                    return (-99999);
                }

                /* row or column code */
                SetSectorIndex(ndxn, codename, count, codepos, mrctype, tablename, 301);
                // The codes already sit at codepos, so registering them only records that start.
                // Advancing parameter[45] past them makes the names copied below begin right after
                // the codes.
                Tools.comVector.parameter[45] += count;

                ndxn = FindNdx(ndxname);
                if (ndxn < Tools.comVector.parameter[37])
                {
                    Msg.ErrMsg1(401024, ndxname);
                    return (-99999);
                }
                if (ndxn >= idxsize)
                {
                    Msg.ErrMsg(401025);
                    return (-99999);
                }

                /* row or column name */
                namepos = Tools.comVector.parameter[45];
                // namepos is the free position just after the codes. With codepos 100 and three
                // pairs, the codes occupy 100 to 102 and the names are copied to 103 to 105 from
                // the top of the area.
                for (row = 0; row < count; row++)
                {
                    // Reading from nametop - row undoes the downward stacking, so name i lines up
                    // with code i. For three names, cells nametop, nametop-1 and nametop-2 become
                    // positions 0, 1 and 2.
                    Root.stringdata[namepos + row] = Root.stringdata[nametop - row];
                }
                SetSectorIndex(ndxn, ndxname, count, namepos, mrctype, tablename, 318);
                Tools.comVector.parameter[45] += count;

                // The start positions are kept per section because the file is written only after
                // both sections are read. The file always puts rows first, whichever section came
                // first.
                if (section == 1)
                {
                    rowcodepos = codepos;
                    rownamepos = namepos;
                }
                else
                {
                    colcodepos = codepos;
                    colnamepos = namepos;
                }
                // Reads the next top-level keyword, which is either the other begin keyword or
                // endsectortable.
                stat = Tools.ExtractForce(0);
            }
            if (stat == -99999)
                return (-99999);

            /* endsectortable */
            if (rowseen == 0)
            {
                // Both sections are required, even though the loop accepts them in either order.
                return ComError(0, 401026);
            }
            if (colseen == 0)
            {
                Msg.ErrMsg(401027);
                return (-99999);
            }

            // .adt layout: the index name with its S: prefix, the creation time, the row count and
            // the column count. Then come four blocks of (key, string) pairs: row codes keyed
            // 100000+i, row names 200000+i, column codes 300000+i and column names 400000+i.
            // FileMode.Create replaces an existing file. SectorTableRead reads the blocks back in
            // this order and checks each key.
            bW = new BinaryWriter(File.Open(Tools.comVector.projfolderpath + tablename + ".adt", FileMode.Create));
            bW.Write(Root.ndxindexname[tablendx]);
            bW.Write(Root.ndxstring[tablendx]);
            bW.Write(rowcount);
            bW.Write(colcount);
            for (row = 0; row < rowcount; row++)
            {
                bW.Write(100000 + row);
                bW.Write(Root.stringdata[rowcodepos + row]);
            }
            for (row = 0; row < rowcount; row++)
            {
                bW.Write(200000 + row);
                bW.Write(Root.stringdata[rownamepos + row]);
            }
            for (row = 0; row < colcount; row++)
            {
                bW.Write(300000 + row);
                bW.Write(Root.stringdata[colcodepos + row]);
            }
            for (row = 0; row < colcount; row++)
            {
                bW.Write(400000 + row);
                bW.Write(Root.stringdata[colnamepos + row]);
            }
            bW.Close();
            return (0);
        }
        /*40.5 sectortable*/
        static public int SectorTable()
        {
            // Loads a sector table by name. It parses one name followed by ';', checks that
            // name.adt can be found, and leaves the loading to SectorTableRead, which returns at
            // once if the table is already indexed.
            int stat;
            string ndxname;
            if (Tools.comVector.extractdelimiter != ' ')
            {
                return ComError(2, 402001);
            }

            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            if (stat != 2)
            {
                Msg.ErrMb(402002);
                return (-99999);
            }
            if (Tools.comVector.extractdelimiter != ';')
            {
                Msg.ErrMb(402003);
                return (-99999);
            }

            ndxname = Tools.comVector.extractstring;

            /* check file exist */
            if (Tools.FindFileName(1, ndxname + ".adt") == -99999)
            {
                return (-99999);
            }
            // Checking the file here gives the error before SectorTableRead claims an index slot
            // for the table.
            return SectorTableRead(ndxname) == -99999 ? -99999 : 0;

        }

        /* read one sector part from the .adt file */
        static int ReadSectorPart(BinaryReader bR, string tablename, string prefix, int count,
            int mrctype, int order, int keybase, int msgno)
        {
            // Reads one block of (key, string) pairs from an .adt stream into stringdata and
            // registers it as the string variable prefix+tablename. The message numbers form a
            // block of four: msgno for an existing variable, msgno+1 for a full index, msgno+2 for
            // a full string area and msgno+3 for a key out of sequence. For row codes, 403008
            // gives 403008 to 403011, and the row names block starts at 403012.
            string indexname = prefix + tablename;
            // posmaxn is the end of the string area, the same limit MakeSectorTable uses for its
            // name stack.
            int posmaxn = Tools.comVector.parameter[29] * 1000;
            int ndxn;
            int beginpos;
            int row;
            int key;

            ndxn = FindNdx(indexname);
            if (ndxn < Tools.comVector.parameter[37])
            {
                Msg.ErrMsg1(msgno, indexname.Remove(0, 2));
                return (-99999);
            }
            if (ndxn >= Tools.comVector.parameter[46])
            {
                return ComError(0, msgno + 1);
            }
            beginpos = Tools.comVector.parameter[45];
            // The slot is registered, and parameter[37] counted, before the space check, so a
            // failure after this point leaves the entry in the index.
            SetSectorIndex(ndxn, indexname, count, beginpos, mrctype, tablename, order);
            // Needs room for count strings starting at parameter[45]. With parameter[29] = 5,
            // posmaxn is 5000, and a block of 10 fails once parameter[45] reaches 4990.
            if (Tools.comVector.parameter[45] + count >= posmaxn)
            {
                return ComError(0, msgno + 2);
            }

            for (row = 0; row < count; row++)
            {
                // Keys must run keybase, keybase+1 and so on, exactly as MakeSectorTable wrote
                // them. The string is stored before its key is checked.
                key = bR.ReadInt32();
                Root.stringdata[beginpos + row] = bR.ReadString();
                if (key != keybase + row)
                {
                    return ComError(0, msgno + 3);
                }
            }
            // parameter[45] moves only after the whole block has been read.
            Tools.comVector.parameter[45] += count;
            // beginpos is never -99999, so callers can tell a start position apart from failure.
            return beginpos;
        }

        /// <summary>
        /// Loads name.adt once. If the S: entry already exists it returns 0 without reading, so
        /// repeated calls add no entries. Otherwise it claims the next slot for the table, reads
        /// the header, and reads the four blocks through ReadSectorPart in the order
        /// MakeSectorTable wrote them. Codes get order 301 and names 318, row blocks use mrctype
        /// 303 and column blocks 305, matching the values MakeSectorTable registers.
        /// </summary>
        static public int SectorTableRead(String ndxname) //40.5
        {
            int ndxn;
            string indexname;
            int rown;
            int coln;
            int row;
            int rowcode;
            int rowname;
            int colcode;
            int colname;
            BinaryReader bR;
            int idxsize = Tools.comVector.parameter[46];

            /* already read? */
            indexname = "S:" + ndxname;
            ndxn = FindNdx(indexname);
            if (ndxn < Tools.comVector.parameter[37])
            {
                return (0);
            }
            if (ndxn >= idxsize)
            {
                return ComError(0, 403005);
            }
            // The slot is counted before the file is opened, so the four variables read after it
            // are appended in the following slots.
            Tools.comVector.parameter[37]++;

            if (Tools.FindFileName(1, ndxname + ".adt") == -99999)
            {
                return (-99999);
            }

            // The full path is taken from comVector.extractstring2, as left by the FindFileName
            // call just before.
            bR = new BinaryReader(File.Open(Tools.comVector.extractstring2, FileMode.Open));

            // An empty file is refused before any header field is read.
            if (bR.PeekChar() == -1)
            {
                return ComError(1, 403006);
            }
            /*check index name,create time,row size and column size*/
            Root.ndxindexname[ndxn] = bR.ReadString();
            Root.ndxstring[ndxn] = bR.ReadString();
            // rown and coln are the block lengths for the four ReadSectorPart calls below.
            rown = bR.ReadInt32();
            Root.ndxarraysz[ndxn, 0] = rown;
            coln = bR.ReadInt32();
            Root.ndxarraysz[ndxn, 1] = coln;
            // The stored name includes the S: prefix, so it is compared with indexname. A file
            // renamed to another table name fails here.
            if (indexname != Root.ndxindexname[ndxn])
            {
                Msg.ErrMb(403007);
                return (-99999);
            }
            // parameter[5] equal to 403 traces the header and every code and name pair.
            if (Tools.comVector.parameter[5] == 403)
                Tools.PutNL(String.Format("idxname<{0}> ctime<{1}> row<{2}> col<{3}>",
                    Root.ndxindexname[ndxn], Root.ndxstring[ndxn],
                    Root.ndxarraysz[ndxn, 0], Root.ndxarraysz[ndxn, 1]));

            /*read row sector*/
            rowcode = ReadSectorPart(bR, ndxname, "V:_rc_", rown, 303, 301, 100000, 403008);
            if (rowcode == -99999)
                return (-99999);
            /* row name sector */
            rowname = ReadSectorPart(bR, ndxname, "V:_rn_", rown, 303, 318, 200000, 403012);
            if (rowname == -99999)
                return (-99999);
            if (Tools.comVector.parameter[5] == 403 && 0 < rown)
            {
                for (row = 0; row < rown; row++)
                {
                    Tools.PutNL(String.Format("<{0}> rc<{1}> rn<{2}>", row + 1,
                        Root.stringdata[rowcode + row], Root.stringdata[rowname + row]));
                }
            }

            /*read column sector*/
            colcode = ReadSectorPart(bR, ndxname, "V:_cc_", coln, 305, 301, 300000, 403016);
            if (colcode == -99999)
                return (-99999);
            /* column name sector */
            colname = ReadSectorPart(bR, ndxname, "V:_cn_", coln, 305, 318, 400000, 403020);
            if (colname == -99999)
                return (-99999);
            bR.Close();
            if (Tools.comVector.parameter[5] == 403 && 0 < coln)
            {
                for (row = 0; row < coln; row++)
                {
                    Tools.PutNL(String.Format("<{0}> cc<{1}> cn<{2}>", row + 1,
                        Root.stringdata[colcode + row], Root.stringdata[colname + row]));
                }
            }
            return (0);
        }
        /// <summary>
        /// Stores one table name as the assumed sector table in a single fixed slot named
        /// A:assumed_st_, then loads that table. Running the command again reuses the slot and
        /// replaces the name, so this method creates at most one such slot. Move copies the name
        /// from this slot into cttsectable.
        /// </summary>
        static public int AssumedSectorTable()
        {
            int ndxn;
            int stat;
            string indexname;
            string tablename;

            /* check first delimiter */
            if (Tools.comVector.extractdelimiter != ' ')
            {
                return ComError(2, 404001);
            }

            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            if (stat != 2)
            {
                Msg.ErrMb(404002);
                return (-99999);
            }
            if (Tools.comVector.extractdelimiter != ';')
            {
                Msg.ErrMb(404003);
                return (-99999);
            }
            tablename = Tools.comVector.extractstring;

            indexname = "A:assumed_st_";
            // FindNdx returns either the existing slot or the append position; only an appended
            // slot increments parameter[37] below.
            ndxn = FindNdx(indexname);
            /* out of range */
            if (ndxn >= Tools.comVector.parameter[46])
            {
                Msg.ErrMsg(404004);
                return (-99999);
            }

            Root.ndxindexname[ndxn] = indexname;
            // The name is stored before the table is loaded, so the slot keeps it even if
            // SectorTableRead then fails.
            Root.ndxstring[ndxn] = tablename;
            if (ndxn == Tools.comVector.parameter[37])
                Tools.comVector.parameter[37]++;
            if (SectorTableRead(tablename) == -99999)
            {
                return (-99999);
            }
            if (Tools.comVector.parameter[5] == 404)
            {
                Tools.PutNL(String.Format("id<{0}> assumedsectortable<{1}>", Root.ndxindexname[ndxn],
                            Root.ndxstring[ndxn]));
            }
            return (0);
        }
        /* 41 binaryfile */
        static public int GetBinaryFile()
        {
            // Loads one or more variables from .adv files written by PutBinaryFile, written as
            // "var, var2(file) ...;". For each one it reads the header and checks that any sector
            // table it names is loaded with the same creation time. It then claims an index slot,
            // reserves cells in the data area for the variable's type, and reads the values in the
            // order PutBinaryFile wrote them.
            int maxdim = Tools.comVector.parameter[8];
            // iidx has one more entry than the dimension limit, so the carry out of the last
            // dimension has a cell to land in.
            int[] iidx = new int[maxdim + 1];
            int[] idimz = new int[maxdim];
            int stat;
            int ndxn;
            int sndx;
            int vartype;
            int dim;
            int elemcount;
            int mrctype;
            int i;
            int offset;
            int digit;
            int weight;
            int beginpos;
            int delim;
            string varname;
            string filename;
            string tablename;
            string storedname;
            string ctime;
            BinaryReader bR;

            if (Tools.comVector.extractdelimiter != ' ')
            {
                return ComError(2, 405001);
            }
            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            if (stat == 2)
            {
                while (true)
                {
                    varname = Tools.comVector.extractstring;
                    filename = varname;
                    // A variable of that name must not exist yet, so loading does not replace a
                    // variable.
                    if (FindNdx("V:" + varname) < Tools.comVector.parameter[37])
                    {
                        Msg.ErrMc(405003);
                        return (-99999);
                    }

                    /* (file name) notation*/
                    if (Tools.comVector.extractdelimiter == '(')
                    {
                        // The (file) form lets the variable take a name different from its file;
                        // without it the file is varname.adv.
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                        if (stat != 2)
                        {
                            Msg.ErrMc(405004);
                            return (-99999);
                        }
                        if (Tools.comVector.extractdelimiter != ')')
                        {
                            Msg.ErrMc(405005);
                            return (-99999);
                        }
                        filename = Tools.comVector.extractstring;
                    }

                    /* open binary file*/
                    if (Tools.FindFileName(1, filename + ".adv") == -99999)
                    {
                        return (-99999);
                    }
                    bR = new BinaryReader(File.Open(Tools.comVector.extractstring2, FileMode.Open));
                    if (bR.PeekChar() == -1)
                    {
                        Msg.ErrMb(405006);
                        return (-99999);
                    }
                    elemcount = 1;
                    tablename = "";
                    storedname = bR.ReadString();
                    // The file stores the file name it was written under, so a renamed file is
                    // rejected.
                    if (storedname != filename)
                    {
                        Msg.ErrMc(405007);
                        return (-99999);
                    }
                    vartype = bR.ReadInt32();
                    dim = bR.ReadInt32();
                    // elemcount ends as the product of all dimension sizes. For a 3
                    // x 4 variable it is 12.
                    for (i = 0; i < dim; i++)
                    {
                        idimz[i] = bR.ReadInt32();
                        elemcount = idimz[i] * elemcount;
                    }

                    /* sector table check */
                    mrctype = bR.ReadInt32();
                    // A positive mrctype means the variable was tied to a sector table. That
                    // table must already be loaded and have the same creation time, so codes saved
                    // against one version of the table are not read against another.
                    if (mrctype > 0)
                    {
                        tablename = bR.ReadString();
                        ctime = bR.ReadString();
                        sndx = FindNdx("S:" + tablename);
                        if (sndx >= Tools.comVector.parameter[37])
                        {
                            Msg.ErrMsg1(405008, tablename);
                            return (-99999);
                        }
                        if (ctime != Root.ndxstring[sndx])
                        {
                            Msg.ErrMc(405009);
                            return (-99999);
                        }
                    }

                    /* free index */
                    ndxn = FindNdx("");
                    // A used slot with an empty name is reused when one exists. Otherwise the
                    // append slot is taken after checking it against the capacity in
                    // parameter[46].
                    if (ndxn >= Tools.comVector.parameter[37])
                    {
                        if (Tools.comVector.parameter[37] >= Tools.comVector.parameter[46])
                        {
                            Msg.ErrMsg(405010);
                            return (-99999);
                        }
                        Tools.comVector.parameter[37]++;
                    }
                    Root.ndxindexname[ndxn] = "V:" + varname;
                    Root.ndxvartype[ndxn] = vartype;
                    Root.ndxdim[ndxn] = dim;
                    Root.ndxmrctype[ndxn] = mrctype;
                    Root.ndxstring[ndxn] = tablename;
                    Root.ndxelement[ndxn] = elemcount;
                    // Loaded variables get order 0, unlike the 301 and 318 given to sector code
                    // and name variables.
                    Root.ndxorder[ndxn] = 0;
                    for (i = 0; i < dim; i++)
                    {
                        Root.ndxarraysz[ndxn, i] = idimz[i];
                    }

                    /* data area */
                    if (vartype == 2)
                    {
                        // Each type has its own data area and free pointer: strings use
                        // parameter[45] up to parameter[29]*1000, int64 values parameter[43] up to
                        // parameter[25]*1000, and doubles parameter[44] up to parameter[27]*1000.
                        // The pointer is advanced before the limit test, so the variable fits only
                        // if the new pointer stays below the limit.
                        Root.ndxbeginpos[ndxn] = Tools.comVector.parameter[45];
                        Tools.comVector.parameter[45] += elemcount;
                        if (Tools.comVector.parameter[45] >= Tools.comVector.parameter[29] * 1000)
                        {
                            Msg.ErrMc(405011);
                            return (-99999);
                        }
                    }
                    else if (vartype == 3)
                    {
                        Root.ndxbeginpos[ndxn] = Tools.comVector.parameter[43];
                        Tools.comVector.parameter[43] += elemcount;
                        if (Tools.comVector.parameter[43] >= Tools.comVector.parameter[25] * 1000)
                        {
                            Msg.ErrMc(405012);
                            return (-99999);
                        }
                    }
                    else if (vartype == 4)
                    {
                        Root.ndxbeginpos[ndxn] = Tools.comVector.parameter[44];
                        Tools.comVector.parameter[44] += elemcount;
                        if (Tools.comVector.parameter[44] >= Tools.comVector.parameter[27] * 1000)
                        {
                            Msg.ErrMc(405013);
                            return (-99999);
                        }
                    }
                    beginpos = Root.ndxbeginpos[ndxn];

                    /* data read */
                    for (i = 0; i <= dim; i++)
                    {
                        iidx[i] = 0;
                    }
                    // iidx works as an odometer over the dimensions, with the first index changing
                    // fastest, and starting iidx[0] at -1 makes the first increment produce all
                    // zeros. For a 2 x 3 variable it visits (0,0), (1,0), (0,1), (1,1), (0,2),
                    // (1,2). The next step carries into iidx[2], digit reaches dim, and the loop
                    // ends.
                    iidx[0] -= 1;
                    while (true)
                    {
                        iidx[0] += 1;
                        digit = 0;
                        // A variable with no dimensions reads no data.
                        if (0 >= dim)
                            break;
                        while (iidx[digit] >= idimz[digit])
                        {
                            iidx[digit] = 0;
                            iidx[digit + 1] += 1;
                            digit++;
                            if (digit >= dim)
                                break;
                        }
                        if (digit >= dim)
                            break;
                        // At the start of each run of the first index, the file holds the current
                        // second index as a check value, so a 2 x 3 file has the markers 0, 1 and
                        // 2, one before each pair. For one dimension iidx[1] is only the carry
                        // cell, and the single marker is 0.
                        if (iidx[0] == 0)
                        {
                            if (iidx[1] != bR.ReadInt32())
                            {
                                Msg.ErrMc(405014);
                                return (-99999);
                            }
                        }
                        // offset is the column-major position iidx[0] + iidx[1]*d0 +
                        // iidx[2]*d0*d1. In a 2 x 3 variable, (1,2) maps to 1 + 2*2 = 5.
                        weight = 1;
                        offset = 0;
                        for (i = 0; i < dim; i++)
                        {
                            offset = iidx[i] * weight + offset;
                            weight = idimz[i] * weight;
                        }
                        if (vartype == 2)
                            Root.stringdata[offset + beginpos] = bR.ReadString();
                        else if (vartype == 3)
                            Root.int64data[offset + beginpos] = bR.ReadInt64();
                        else if (vartype == 4)
                            Root.doubledata[offset + beginpos] = bR.ReadDouble();
                    }
                    bR.Close();
                    // A ';' right after the name or the ')' ends the command; otherwise the next
                    // token decides whether another variable follows.
                    if (Tools.comVector.extractdelimiter == ';')
                        return (0);
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    // A result of 2 is treated as a name, and the outer loop handles it as the
                    // next variable. A result of 1 is treated as a bare delimiter: ';' ends the
                    // command and ',' must be followed by a name. Anything else leaves the loop
                    // for the 405002 error.
                    if (stat != 2)
                    {
                        /* end delimiter or , */
                        if (stat != 1)
                        {
                            Msg.ErrMc(405015);
                            return (-99999);
                        }
                        delim = Tools.comVector.extractdelimiter;
                        if (delim == ';')
                            return (0);
                        if (delim != ',')
                        {
                            Msg.ErrMc(405015);
                            return (-99999);
                        }
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                        if (stat != 2)
                            break;
                    }
                }
            }

            // Reached when the first token is not a name, or when a comma is not followed by one.
            Msg.ErrMc(405002);
            return (-99999);
        }
        /*42 binaryfile*/
        static public int PutBinaryFile()
        {
            // Writes each listed variable to filename.adv in the project folder, replacing any
            // existing file. The layout is the one GetBinaryFile expects: file name, vartype, dim,
            // the dimension sizes and mrctype, then the sector table name and its creation time
            // when mrctype is positive, then the values. Argument parsing and the odometer walk
            // mirror GetBinaryFile, so the two must change together.
            BinaryWriter bW;
            int maxdim = Tools.comVector.parameter[8];
            int[] iidx = new int[maxdim + 1];
            int[] idimz = new int[maxdim];
            int ndxn;
            int sndx = 0;
            int stat;
            int dim;
            int vartype;
            int mrctype;
            int beginpos;
            int i;
            int offset;
            int digit;
            int weight;
            int delim;
            string varname;
            string filename;
            string tablename;

            if (Tools.comVector.extractdelimiter != ' ')
            {
                return ComError(2, 406001);
            }
            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            if (stat == 2)
            {
                while (true)
                {
                    varname = Tools.comVector.extractstring;
                    filename = varname;
                    // Unlike loading, saving requires the variable to exist already.
                    ndxn = FindNdx("V:" + varname);
                    /* not found */
                    if (ndxn >= Tools.comVector.parameter[37])
                    {
                        Msg.ErrMc(406003);
                        return (-99999);
                    }

                    dim = Root.ndxdim[ndxn];
                    // Variables with no dimensions cannot be saved.
                    if (dim < 1)
                    {
                        Msg.ErrMc(406004);
                        return (-99999);
                    }

                    tablename = "";
                    mrctype = Root.ndxmrctype[ndxn];
                    // A variable tied to a sector table can be saved only while that table is
                    // loaded, because the table's creation time is copied from its S: slot into
                    // the file.
                    if (mrctype > 0)
                    {
                        tablename = Root.ndxstring[ndxn];
                        sndx = FindNdx("S:" + tablename);
                        if (sndx >= Tools.comVector.parameter[37])
                        {
                            Msg.ErrMsg1(406005, tablename);
                            return (-99999);
                        }
                    }

                    /* (file name) notation*/
                    if (Tools.comVector.extractdelimiter == '(')
                    {
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                        if (stat != 2)
                        {
                            Msg.ErrMc(406006);
                            return (-99999);
                        }
                        if (Tools.comVector.extractdelimiter != ')')
                        {
                            Msg.ErrMc(406007);
                            return (-99999);
                        }
                        filename = Tools.comVector.extractstring;
                    }

                    vartype = Root.ndxvartype[ndxn];
                    beginpos = Root.ndxbeginpos[ndxn];
                    for (i = 0; i < dim; i++)
                    {
                        idimz[i] = Root.ndxarraysz[ndxn, i];
                    }

                    // filename defaults to the variable name. The name written first in the file
                    // is this file name, which GetBinaryFile compares with the name it opens.
                    bW = new BinaryWriter(File.Open(Tools.comVector.projfolderpath + filename + ".adv",
                            FileMode.Create));

                    /* header write */
                    bW.Write(filename);
                    bW.Write(vartype);
                    bW.Write(dim);
                    for (i = 0; i < dim; i++)
                    {
                        bW.Write(idimz[i]);
                    }

                    /*sector table name write*/
                    bW.Write(mrctype);
                    if (mrctype > 0)
                    {
                        bW.Write(tablename);
                        bW.Write(Root.ndxstring[sndx]);
                    }

                    /* data write */
                    for (i = 0; i <= dim; i++)
                    {
                        iidx[i] = 0;
                    }
                    iidx[0] -= 1;
                    while (true)
                    {
                        iidx[0] += 1;
                        digit = 0;
                        if (0 >= dim)
                            break;
                        while (iidx[digit] >= idimz[digit])
                        {
                            iidx[digit] = 0;
                            iidx[digit + 1] += 1;
                            digit++;
                            if (digit >= dim)
                                break;
                        }
                        if (digit >= dim)
                            break;
                        // Writes the check marker that GetBinaryFile verifies at the start of each
                        // run of the first index.
                        if (iidx[0] == 0)
                        {
                            bW.Write(iidx[1]);
                        }
                        weight = 1;
                        offset = 0;
                        for (i = 0; i < dim; i++)
                        {
                            offset = iidx[i] * weight + offset;
                            weight = idimz[i] * weight;
                        }
                        if (vartype == 2)
                            bW.Write(Root.stringdata[offset + beginpos]);
                        else if (vartype == 3)
                            bW.Write(Root.int64data[offset + beginpos]);
                        else if (vartype == 4)
                            bW.Write(Root.doubledata[offset + beginpos]);
                    }
                    bW.Close();
                    if (Tools.comVector.extractdelimiter == ';')
                        return (0);
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    if (stat != 2)
                    {
                        /* end delimiter or , */
                        if (stat != 1)
                        {
                            Msg.ErrMc(406008);
                            return (-99999);
                        }
                        delim = Tools.comVector.extractdelimiter;
                        if (delim == ';')
                            return (0);
                        if (delim != ',')
                        {
                            Msg.ErrMc(406008);
                            return (-99999);
                        }
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                        if (stat != 2)
                            break;
                    }
                }
            }

            Msg.ErrMc(406002);
            return (-99999);
        }
        /// <summary>
        /// Copies selected cells of a two-dimensional int64 or double source into a destination
        /// matrix tied to a sector table, placing each value by codes rather than by position. The
        /// operands are the source with [rows, columns] subscripts, a string variable holding the
        /// code of each source row, one holding the code of each source column, and the
        /// destination. Each source cell's row and column codes are looked up among the destination
        /// table's codes, and the value goes to the matching cell. Operand details are kept in the
        /// ctt arrays, indexed by operand number.
        /// </summary>
        static public int Move()
        {
            int i;
            int k;
            int operand;
            int stat;
            int delim;
            int ndxn;
            int dim;
            int vartype;
            int j;
            int rcndx = 0;
            int ccndx = 0;
            int missing;
            int srctype;
            int dsttype;
            int rowfrom;
            int colfrom;
            int rowcount;
            int colcount;
            int srcrowsz;
            int srcbegin;
            int dstrowsz;
            int dstbegin;
            int row;
            int col;
            int src;
            int dst;
            int drow;
            int dcol;
            string str;

            Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
            if (Tools.comVector.extractdelimiter != ' ')
            {
                return ComError(2, 407001);
            }

            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            // Each pass fills ctt slot number operand with its description. cttposition must reach
            // 3, which means all four operands were given.
            for (operand = 0; operand < 4; operand++)
            {
                Root.cttposition = operand;
                if (stat != 2)
                {
                    return ComError(2, 407002);
                }
                str = "V:" + Tools.comVector.extractstring;
                ndxn = FindNdx(str);
                if (ndxn >= Tools.comVector.parameter[37])
                {
                    return ComError(2, 407003);
                }

                dim = Root.ndxdim[ndxn];
                vartype = Root.ndxvartype[ndxn];
                Root.cttvarndxpos[Root.cttposition] = ndxn;
                Root.cttvartype[Root.cttposition] = vartype;
                Root.cttdim[Root.cttposition] = dim;
                Root.cttbeginpos[Root.cttposition] = Root.ndxbeginpos[ndxn];
                Root.cttarraysz[Root.cttposition, 0] = Root.ndxarraysz[ndxn, 0];
                Root.cttarraysz[Root.cttposition, 1] = Root.ndxarraysz[ndxn, 1];
                Root.cttsectable[Root.cttposition] = "";
                // The scan over all used slots takes the table name from the A:assumed_st_ slot
                // set by AssumedSectorTable. With no such slot, cttsectable keeps the value set
                // just above.
                for (j = 0; j < Tools.comVector.parameter[37]; j++)
                {
                    if (Root.ndxindexname[j] == "A:assumed_st_")
                        Root.cttsectable[Root.cttposition] = Root.ndxstring[j];
                }

                if (operand == 0)
                {
                    /* source matrix */
                    if (dim != 2)
                        return ComError(2, 407004);
                    if (vartype != 3 && vartype != 4)
                        return ComError(2, 407005);
                    if (Tools.comVector.extractdelimiter != '[')
                        return ComError(2, 407006);
                    // After Subscript, the selected row indices are read from subscriptarea,
                    // starting at cttsubsfrom[0,0] and stopping before cttsubsto[0,0]; columns use
                    // [0,1] the same way. cttdimcount must be 2.
                    if (Tools.Subscript() == -99999)
                        return (-99999);
                    if (Root.cttdimcount != 2)
                    {
                        Msg.ErrMc(407007);
                        return (-99999);
                    }
                    if (Tools.comVector.extractdelimiter != ']')
                    {
                        Msg.ErrMc(407008);
                        return (-99999);
                    }
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    // A name right after ']' starts the next operand directly. continue skips the
                    // delimiter check below, which applies only when a bare delimiter follows.
                    if (stat == 2)
                        continue;
                    if (stat != 1)
                    {
                        Msg.ErrMc(407009);
                        return (-99999);
                    }
                }
                else if (operand == 1)
                {
                    /* row code */
                    if (dim != 1)
                        return ComError(2, 407010);
                    if (vartype != 2)
                        return ComError(2, 407011);
                    // The row code variable is indexed by source row number, so its length
                    // cttarraysz[1,0] must be at least the source row size cttarraysz[0,0].
                    if (Root.cttarraysz[1, 0] < Root.cttarraysz[0, 0])
                    {
                        Msg.ErrMc(407012);
                        return (-99999);
                    }
                }
                else if (operand == 2)
                {
                    /* column code */
                    if (dim != 1)
                        return ComError(2, 407013);
                    if (vartype != 2)
                        return ComError(2, 407014);
                    // Likewise, the column code variable must have at least as many entries as the
                    // source has columns.
                    if (Root.cttarraysz[2, 0] < Root.cttarraysz[0, 1])
                    {
                        Msg.ErrMc(407015);
                        return (-99999);
                    }
                }
                else if (operand == 3)
                {
                    /* destination matrix */
                    if (dim != 2)
                        return ComError(2, 407016);
                    if (vartype != 3 && vartype != 4)
                    {
                        Msg.ErrMc(407017);
                        return (-99999);
                    }
                    // The destination must have mrctype 313. Its ndxstring then names the sector
                    // table whose _rc_ and _cc_ code variables decide where each value is placed.
                    if (Root.ndxmrctype[ndxn] != 313)
                    {
                        Msg.ErrMc(407018);
                        return (-99999);
                    }
                    rcndx = FindNdx("V:_rc_" + Root.ndxstring[ndxn]);
                    if (rcndx >= Tools.comVector.parameter[37])
                        return ComError(2, 407019);
                    ccndx = FindNdx("V:_cc_" + Root.ndxstring[ndxn]);
                    if (ccndx >= Tools.comVector.parameter[37])
                        return ComError(2, 407020);
                }

                delim = Tools.comVector.extractdelimiter;
                // A ';' ends the operand list. The count check after the loop then rejects the
                // command unless this was the fourth operand.
                if (delim == ';')
                    break;
                if (delim != ' ' && delim != ',')
                    return ComError(2, 407021);
                stat = Tools.ExtractForce(0);
                if (stat == -99999)
                    return (-99999);
            }

            if (Root.cttposition != 3)
            {
                return ComError(0, 407022);
            }

            // parameter[5] equal to 407 traces the four operands, the source subscript ranges and
            // the destination code slots.
            if (Tools.comVector.parameter[5] == 407)
            {
                for (i = 0; i < 4; ++i)
                {
                    Tools.Put(String.Format("var{0} ndxpos<{1}> type<{2}> dim<{3}> ",
                        i, Root.cttvarndxpos[i], Root.cttvartype[i], Root.cttdim[i]));
                    if (i == 0 || i == 3)
                    {
                        Tools.Put(String.Format("size<{0},{1}> ",
                                        Root.cttarraysz[i, 0], Root.cttarraysz[i, 1]));
                    }

                    if (i == 1 || i == 2)
                    {
                        Tools.Put(String.Format("size<{0}> ",
                                    Root.cttarraysz[i, 0]));
                    }

                    if (i == 0)
                    {
                        Tools.PutNL(String.Format("subs-row<{0},{1}> subs-col<{2},{3}>",
                                    Root.cttsubsfrom[0, 0], Root.cttsubsto[0, 0],
                                    Root.cttsubsfrom[0, 1], Root.cttsubsto[0, 1]));
                    }
                    else if (i == 3)
                    {
                        Tools.Put(String.Format("ndxnorc<{0}> ndxnocc<{1}>", rcndx, ccndx));
                    }

                    Tools.PutNL("");
                }
            }

            srctype = Root.cttvartype[0];
            rowfrom = Root.cttsubsfrom[0, 0];
            colfrom = Root.cttsubsfrom[0, 1];
            // rowcount and colcount are the numbers of selected rows and columns. With cttsubsfrom
            // 10 and cttsubsto 13, the source rows are subscriptarea[10], [11] and [12].
            rowcount = Root.cttsubsto[0, 0] - rowfrom;
            colcount = Root.cttsubsto[0, 1] - colfrom;
            srcrowsz = Root.cttarraysz[0, 0];
            srcbegin = Root.cttbeginpos[0];
            dsttype = Root.cttvartype[3];
            dstrowsz = Root.cttarraysz[3, 0];
            dstbegin = Root.cttbeginpos[3];

            /* code check */
            missing = 0;
            // Every selected source row must have a non-empty code entry. The first gap is
            // reported as an error and later ones as warnings, and the command fails only after
            // both loops, so every gap is listed. Positions are counted from 1 in the message, so
            // row index 4 is reported as the 5th.
            for (i = 0; i < rowcount; ++i)
            {
                row = Root.subscriptarea[i + rowfrom];
                if (Root.stringdata[Root.cttbeginpos[1] + row] == "")
                {
                    if (missing == 0)
                        Msg.ErrMsg1(407023, String.Format("行部門コード変数 第{0}番目のコードがない",
                                    row + 1));
                    else
                        Msg.Warning1(407023, String.Format("行部門コード変数 第{0}番目のコードがない",
                                    row + 1));
                    missing = 1;
                }
            }

            // The same check for the selected columns. missing carries over from the row loop, so
            // only the first gap across both loops is reported as an error.
            for (i = 0; i < colcount; ++i)
            {
                col = Root.subscriptarea[i + colfrom];
                if (Root.stringdata[Root.cttbeginpos[2] + col] == "")
                {
                    if (missing == 0)
                        Msg.ErrMsg1(407024, String.Format("列部門コード変数 第{0}番目のコードがない",
                                        col + 1));
                    else
                        Msg.Warning1(407024, String.Format("列部門コード変数 第{0}番目のコードがない",
                                        col + 1));
                    missing = 1;
                }
            }
            if (missing != 0)
                return (-99999);

            if ((srctype != 3 && srctype != 4) || (dsttype != 3 && dsttype != 4))
                return (0);

            /* matrix copy by sector code */
            for (i = 0; i < colcount; i++)
            {
                // Columns are the outer loop, so the destination column is looked up once per
                // source column. IndexSearch results are used as 1-based positions in the
                // destination table's code lists. A negative result stops the command, and cells
                // copied before it stay copied.
                col = Root.subscriptarea[i + colfrom];
                dcol = Tools.IndexSearch(ccndx, Root.stringdata[Root.cttbeginpos[2] + col]);
                if (dcol < 0)
                    return (-99999);
                // Both matrices are stored column-major, so element (r, c) sits at begin +
                // c*rowsize + r. With source row size 3 and cell (2, 1), src + row is srcbegin +
                // 5. If its codes are found at destination positions 7 (row) and 4 (column) and
                // the destination row size is 10, the target is dstbegin + 3*10 + 6.
                src = col * srcrowsz + srcbegin;
                dst = (dcol - 1) * dstrowsz + dstbegin;
                for (k = 0; k < rowcount; k++)
                {
                    row = Root.subscriptarea[k + rowfrom];
                    drow = Tools.IndexSearch(rcndx, Root.stringdata[Root.cttbeginpos[1] + row]);
                    if (drow < 0)
                        return (-99999);
                    if (srctype == 3)
                    {
                        if (dsttype == 3)
                            Root.int64data[dst + drow - 1] = Root.int64data[src + row];
                        else
                            Root.doubledata[dst + drow - 1] = Root.int64data[src + row];
                    }
                    else
                    {
                        // Double to int64 uses a C# cast, which truncates toward zero, so 2.9
                        // becomes 2 and -2.9 becomes -2. Int64 to double in the branch above
                        // converts implicitly.
                        if (dsttype == 3)
                            Root.int64data[dst + drow - 1] = (long)Root.doubledata[src + row];
                        else
                            Root.doubledata[dst + drow - 1] = Root.doubledata[src + row];
                    }
                }
            }
            return (0);
        }
        /// <summary>
        /// Runs the margin command in drop mode, Run(1), then closes the margin file if Run opened
        /// it, so the file is released whether Run succeeded or failed. Any result other than
        /// -99999 is reported as 0.
        /// </summary>
        static public int MarginDrop()
        {
            openfile = 0;
            int iretc = Run(1);
            /* close if file opened */
            if (openfile == 1)
            {
                bR1.Close();
            }

            return iretc == -99999 ? -99999 : 0;
        }
        /// <summary>
        /// The same wrapper as MarginDrop, with Run in back mode, Run(2).
        /// </summary>
        static public int MarginBack()
        {
            openfile = 0;
            int iretc = Run(2);
            /* close if file opened */
            if (openfile == 1)
            {
                bR1.Close();
            }

            return iretc == -99999 ? -99999 : 0;
        }
        /// <summary>
        /// Shared body of the margin commands: se 1 moves parts of each cell into margin sector
        /// rows, and se 2 scales cells back by ratio[0] and clears those rows. It parses
        /// "margintable(file)" and a target "var[rows, cols]" in either order, each exactly once,
        /// ending with ';'. The .adr file names the sector table it was made for, lists the margin
        /// sectors as row codes, and holds ratio records keyed by row and column codes. The target
        /// is walked column by column, and each non-zero cell is matched to its record.
        /// </summary>
        static public int Run(int se)
        {
            int marginfile = 0;
            int varfound = 0;
            int nmargin = 0;
            int vartype = 0;
            int rcndx = 0;
            int rcpos = 0;
            int ccpos = 0;
            int databegin = 0;
            int rowsize = 0;
            int ndxn;
            int stat;
            int delim;
            int rowno;
            int s;
            int colsub;
            int rowsub;
            int row;
            int col;
            int colbase;
            int pos;
            int recno;
            int readcount;
            int errcount;
            long recpos;
            int rowcmp;
            int colcmp;
            int[] marginarr;
            long[] isum;
            double[] dsum;
            double[] ratio;
            double qtty;
            double drest;
            double dpart;
            long lrest;
            long lpart;
            bool finished = false;
            bool found;
            string name;
            string ctime;
            string rowcode;
            string colcode;
            string rowname;
            string colname;

            if (Tools.comVector.extractdelimiter != ' ')
            {
                Msg.ErrMc(410001);
                return (-99999);
            }

            stat = Tools.ExtractForce(0);
            if (stat == -99999)
            {
                return (-99999);
            }
            while (stat == 2)
            {
                // The keyword is compared after Tools.ConvertChar is applied, while the target
                // variable name below is used exactly as extracted.
                if (Tools.ConvertChar(Tools.comVector.extractstring) == "margintable")
                {
                    /* margin table file */
                    if (Tools.comVector.extractdelimiter != '(')
                    {
                        Msg.ErrMc(410003);
                        return (-99999);
                    }
                    // A second margintable clause is rejected.
                    if (marginfile == 1)
                    {
                        Msg.ErrMc(410004);
                        return (-99999);
                    }
                    marginfile = 1;
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    if (stat != 2)
                    {
                        Msg.ErrMc(410005);
                        return (-99999);
                    }
                    if (Tools.comVector.extractdelimiter != ')')
                    {
                        Msg.ErrMc(410006);
                        return (-99999);
                    }
                    if (Tools.FindFileName(1, Tools.comVector.extractstring + ".adr") == -99999)
                        return (-99999);

                    bR1 = new BinaryReader(File.Open(Tools.comVector.extractstring2, FileMode.Open));
                    openfile = 1;
                    // .adr header: one skipped string, the sector table name, its creation time,
                    // and the margin sector count nmargin.
                    bR1.ReadString();
                    name = bR1.ReadString();
                    ctime = bR1.ReadString();
                    nmargin = bR1.ReadInt32();

                    ndxn = FindNdx("S:" + name);
                    if (ndxn >= Tools.comVector.parameter[37])
                    {
                        Msg.ErrMc(410007);
                        return (-99999);
                    }
                    // The file's creation time must equal the loaded table's, so ratios made for
                    // another definition of the table are refused.
                    if (ctime != Root.ndxstring[ndxn])
                    {
                        Msg.ErrMb(410008);
                        return (-99999);
                    }
                    rcndx = FindNdx("V:_rc_" + name);
                    if (rcndx >= Tools.comVector.parameter[37])
                    {
                        Msg.ErrMb(410009);
                        return (-99999);
                    }
                    // rcpos and ccpos are the stringdata starts of the table's row and column
                    // codes. rcndx is kept for the IndexSearch lookups of margin sector codes.
                    rcpos = Root.ndxbeginpos[rcndx];
                    ndxn = FindNdx("V:_cc_" + name);
                    if (ndxn >= Tools.comVector.parameter[37])
                    {
                        Msg.ErrMb(410010);
                        return (-99999);
                    }
                    ccpos = Root.ndxbeginpos[ndxn];
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    // After the clause, a bare ';' ends parsing, ',' moves on to the next clause,
                    // and any other delimiter leaves finished false, so the command fails with
                    // 410002. A name token instead of a delimiter continues the loop directly.
                    if (stat == 1)
                    {
                        delim = Tools.comVector.extractdelimiter;
                        if (delim == ';')
                        {
                            finished = true;
                            break;
                        }
                        if (delim != ',')
                            break;
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                    }
                }
                else
                {
                    /* target variable */
                    if (varfound == 1)
                    {
                        Msg.ErrMc(410011);
                        return (-99999);
                    }
                    varfound = 1;
                    ndxn = FindNdx("V:" + Tools.comVector.extractstring);
                    if (ndxn >= Tools.comVector.parameter[37])
                    {
                        Msg.ErrMc(410012);
                        return (-99999);
                    }
                    // The target must have mrctype 313, the same requirement Move places on its
                    // destination.
                    if (Root.ndxmrctype[ndxn] != 313)
                    {
                        Msg.ErrMc(410013);
                        return (-99999);
                    }
                    // cttposition and the slot 0 ctt fields are set before Subscript is called, as
                    // Move does for its source operand.
                    Root.cttposition = 0;
                    vartype = Root.ndxvartype[ndxn];
                    databegin = Root.ndxbeginpos[ndxn];
                    rowsize = Root.ndxarraysz[ndxn, 0];
                    Root.cttdim[0] = Root.ndxdim[ndxn];
                    Root.cttarraysz[0, 0] = Root.ndxarraysz[ndxn, 0];
                    Root.cttarraysz[0, 1] = Root.ndxarraysz[ndxn, 1];
                    /* double or int64 is Only accepted */
                    if (vartype != 3 && vartype != 4)
                    {
                        Msg.ErrMc(410014);
                        return (-99999);
                    }
                    if (Tools.comVector.extractdelimiter != '[')
                    {
                        Msg.ErrMc(410015);
                        return (-99999);
                    }
                    if (Tools.Subscript() == -99999)
                        return (-99999);
                    // Every dimension of the target must be subscripted.
                    if (Root.cttdimcount != Root.cttdim[0])
                    {
                        Msg.ErrMc(410016);
                        return (-99999);
                    }
                    /* column subscripts must be ascending */
                    for (colsub = Root.cttsubsfrom[0, 1] + 1; colsub < Root.cttsubsto[0, 1]; colsub++)
                    {
                        // Strictly ascending, so 2, 5, 7 passes and 2, 5, 5 fails. MakeSectorTable
                        // keeps codes ascending, so ascending column indices give ascending column
                        // codes, which matches the forward-only search through the ratio records.
                        if (Root.subscriptarea[colsub - 1] >= Root.subscriptarea[colsub])
                        {
                            Msg.ErrMc(410017);
                            return (-99999);
                        }
                    }
                    if (Tools.comVector.extractdelimiter != ']')
                    {
                        Msg.ErrMc(410018);
                        return (-99999);
                    }
                    stat = Tools.ExtractForce(0);
                    if (stat == -99999)
                        return (-99999);
                    if (stat == 1)
                    {
                        delim = Tools.comVector.extractdelimiter;
                        if (delim == ';')
                        {
                            finished = true;
                            break;
                        }
                        if (delim != ',')
                            break;
                        stat = Tools.ExtractForce(0);
                        if (stat == -99999)
                            return (-99999);
                    }
                }
            }

            // Parsing must end on ';', and both clauses must be present.
            if (!finished)
            {
                Msg.ErrMc(410002);
                return (-99999);
            }
            if (marginfile == 0)
            {
                Msg.ErrMc(410019);
                return (-99999);
            }
            if (varfound == 0)
            {
                Msg.ErrMc(410020);
                return (-99999);
            }

            /* margin sector position */
            marginarr = new int[nmargin];
            isum = new long[nmargin];
            dsum = new double[nmargin];
            // ratio[0] is the divisor used in back mode and ratio[1] to ratio[nmargin] are the
            // shares for each margin sector, so nmargin + 1 entries are needed.
            ratio = new double[nmargin + 1];
            // The margin list follows the header, read from where parsing left bR1. Each entry is
            // a key equal to s and a row code, stored as a 0-based row index: a code IndexSearch
            // finds at position 12 gives marginarr[s] = 11.
            for (s = 0; s < nmargin; s++)
            {
                if (s != bR1.ReadInt32())
                {
                    Msg.ErrMsg(410021);
                    return (-99999);
                }
                name = bR1.ReadString();
                rowno = Tools.IndexSearch(rcndx, name);
                if (rowno < 0)
                {
                    Msg.ErrMsg(410022);
                    return (-99999);
                }
                marginarr[s] = rowno - 1;
            }

            // recno starts at 1, so the first non-zero cell triggers a search. readcount counts
            // ratio records consumed, and errcount counts unmatched cells.
            recno = 1;
            readcount = 0;
            errcount = 0;
            for (colsub = Root.cttsubsfrom[0, 1]; colsub < Root.cttsubsto[0, 1]; colsub++)
            {
                col = Root.subscriptarea[colsub];
                // colbase is where the selected column starts in the target's data area. The
                // column code is taken from the table's column codes at the same index.
                colbase = col * rowsize + databegin;
                colcode = Root.stringdata[col + ccpos];
                // Margin sums are kept per column and start at zero for each one.
                for (s = 0; s < nmargin; s++)
                {
                    if (vartype == 3)
                        isum[s] = 0L;
                    else
                        dsum[s] = 0.0;
                }
                for (rowsub = Root.cttsubsfrom[0, 0]; rowsub < Root.cttsubsto[0, 0]; rowsub++)
                {
                    row = Root.subscriptarea[rowsub];
                    rowcode = Root.stringdata[row + rcpos];
                    pos = colbase + row;
                    if (vartype == 3)
                        qtty = Root.int64data[pos];
                    else
                        qtty = Root.doubledata[pos];
                    // Zero cells take no record and are left unchanged. Records written for them
                    // sort before later cells and are passed over by the next search.
                    if (qtty == 0.0)
                        continue;

                    /* search ratio record */
                    found = recno <= 0;
                    // Once the terminator record (recno 0) has been read, recno stays 0, so every
                    // later search counts as found without reading anything.
                    while (!found)
                    {
                        recpos = bR1.BaseStream.Position;
                        recno = bR1.ReadInt32();
                        if (recno == 0)
                        {
                            found = true;
                            break;
                        }
                        readcount++;
                        // Record numbers must run 1, 2, 3 and so on with no gap. A record stepped
                        // back over is uncounted first, so it is checked again under the same
                        // number.
                        if (recno != readcount)
                        {
                            Msg.ErrMsg(410023);
                            return (-99999);
                        }
                        rowname = bR1.ReadString();
                        colname = bR1.ReadString();
                        // Each record carries nmargin + 1 ratios, so with two margin sectors it
                        // holds three doubles.
                        for (s = 0; s <= nmargin; s++)
                        {
                            ratio[s] = bR1.ReadDouble();
                        }
                        // The records must be in the same column-then-row order as the traversal.
                        // The search moves forward only, and a record that sorts past the current
                        // cell ends the search. That record is read again by the next search.
                        rowcmp = String.Compare(rowname, rowcode);
                        colcmp = String.Compare(colname, colcode);
                        if (rowcmp == 0 && colcmp == 0)
                        {
                            found = true;
                            break;
                        }
                        // A record for an earlier cell (a smaller column code, or the same column
                        // code with a smaller row code) falls through here, and the loop reads the
                        // next record.
                        if (colcmp > 0 || colcmp == 0 && rowcmp > 0)
                        {
                            bR1.BaseStream.Position = recpos;
                            readcount--;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Msg.ErrMsg2(410024, rowcode, colcode);
                        errcount++;
                        // parameter[83] caps unmatched cells. With a cap of 5, the sixth miss
                        // stops the command, and cells and margins already changed stay changed.
                        if (errcount > Tools.comVector.parameter[83])
                            return (-99999);
                        // An unmatched cell is left as it is.
                        continue;
                    }
                    // After the terminator, the remaining rows of the current column are skipped.
                    // The margin store below still runs for that column.
                    if (recno == 0)
                        break;

                    // A record whose ratio[0] is zero leaves its cell unchanged in both modes, and
                    // in drop mode adds nothing to the margin sums.
                    if (ratio[0] != 0.0)
                    {
                        // Back mode divides each cell by ratio[0]: 70 with ratio[0] 0.7 becomes
                        // 100. Int64 cells are rounded by adding 0.5 and truncating.
                        if (se == 1)
                        {
                            /* drop to margin sectors */
                            if (vartype == 3)
                            {
                                // Each part is rounded by adding 0.5 and truncating, and the cell
                                // keeps what is left, so the cell plus its parts still equals the
                                // original value. With qtty 10 and ratios 0.25 and 0.3, the parts
                                // are 3 (2.5 + 0.5) and 3 (3.0 + 0.5, truncated), leaving 4.
                                lrest = Root.int64data[pos];
                                for (s = 0; s < nmargin; s++)
                                {
                                    lpart = (long)(ratio[s + 1] * qtty + 0.5);
                                    isum[s] += lpart;
                                    lrest -= lpart;
                                }
                                Root.int64data[pos] = lrest;
                            }
                            else
                            {
                                // Double parts are not rounded, and the remainder is the original
                                // value minus the exact parts.
                                drest = qtty;
                                for (s = 0; s < nmargin; s++)
                                {
                                    dpart = ratio[s + 1] * qtty;
                                    dsum[s] += dpart;
                                    drest -= dpart;
                                }
                                Root.doubledata[pos] = drest;
                            }
                        }
                        else if (vartype == 3)
                        {
                            /* back from margin */
                            Root.int64data[pos] = (long)(qtty / ratio[0] + 0.5);
                        }
                        else
                        {
                            Root.doubledata[pos] = qtty / ratio[0];
                        }
                    }
                }

                /* margin sector store */
                for (s = 0; s < nmargin; s++)
                {
                    // In drop mode each margin row of this column is overwritten with the sum of
                    // the parts taken from the column; in back mode it is cleared. This runs for
                    // every selected column, including one whose row loop stopped at the
                    // terminator, whose sums then cover only the cells handled before it.
                    if (se == 1)
                    {
                        if (vartype == 3)
                            Root.int64data[marginarr[s] + colbase] = isum[s];
                        else
                            Root.doubledata[marginarr[s] + colbase] = dsum[s];
                    }
                    else
                    {
                        if (vartype == 3)
                            Root.int64data[marginarr[s] + colbase] = 0L;
                        else
                            Root.doubledata[marginarr[s] + colbase] = 0.0;
                    }
                }
            }
            return (0);
        }
    }
}

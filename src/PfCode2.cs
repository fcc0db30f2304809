/*
 * Implements the pf and pfa listings: PfCom parses clauses and items into the Root.ctt item table
 * and writes one line per selected row of a vector, or per cell of a matrix, with its label and
 * every item's value. Pf and Pfa differ only in g_pfstyle, which MakeLine reads when conditions or
 * consist are given: pf keeps a line when any item's conditions hold or the first two variables
 * are inconsistent, pfa only when every item's conditions hold and, with consist, they are
 * inconsistent. Open, Clause, StatementEnd, Next, SignedValue, Operator, Format, Count and Labels
 * are parsing and layout helpers that PfCode3 also calls. PfCom sets the static paging fields
 * before PrintHeadLine and PrintLine use them.
 */
using System;
using System.Windows.Forms;

public partial class PfCode2
{
    /// <summary>
    /// 0 for none, else the consist(n) rule, 1 or 2, that MakeLine applies to the first two
    /// variables.
    /// </summary>
    public static int g_consist;
    /// <summary>
    /// Dimension count of the first variable, 1 for a vector and 2 for a matrix; every later
    /// variable must match it.
    /// </summary>
    public static int g_fieldstyle;
    public static int g_linecount;
    public static int g_maxline;
    public static int g_maxchar;
    public static int g_maxsepline;
    public static int g_noitems;
    /// <summary>
    /// 1 when any condition or consist was given; MakeLine filters lines only then.
    /// </summary>
    public static int g_restrict;
    public static int g_page;
    /// <summary>
    /// 1 for pf, 2 for pfa.
    /// </summary>
    public static int g_pfstyle;
    public static int g_seplinecount;
    /// <summary>
    /// Table positions of the first and second variables, -1 until read; derived items and consist
    /// take their values from these two.
    /// </summary>
    public static int g_var1pos;
    public static int g_var2pos;
    /// <summary>
    /// 1 lists a matrix row by row, 2 column by column.
    /// </summary>
    public static int g_wise;
    /// <summary>
    /// Every item's value for the row or cell being listed, indexed like the item table.
    /// </summary>
    public static double[] g_datavector;
    public static string g_date;
    /// <summary>
    /// The line being built: PfCom puts the labels in, MakeLine appends the values.
    /// </summary>
    public static string g_printline;
    public static string g_title;
    public static string g_subtitle;
    public static AFS g_afs;

    public static int Pf()
    {
        g_pfstyle = 1;
        if (PfCom() == -99999)
        {
            return -99999;
        }
        return 0;
    }

    public static int Pfa()
    {
        g_pfstyle = 2;
        if (PfCom() == -99999)
        {
            return -99999;
        }
        return 0;
    }

    /// <summary>
    /// Fills g_datavector for one row (column &lt; 0, a vector) or one cell, applies the filters
    /// when g_restrict is set, and appends the formatted values to g_printline. Returns 1 when the
    /// line is to be printed and 0 when it is filtered out, in which case no values are appended.
    /// </summary>
    public static int MakeLine(int row, int column)
    {
        int item;
        double value2;
        double value1;
        int mode;
        int varType;
        int beginPos;
        for (item = 0; item < Root.cttposition; item++)
        {
            // Variables (mode 0) are read first; derived items need a second pass because they use
            // the first two variables' values.
            if (Root.cttmode[item] < 1000)
            {
                beginPos = Root.cttbeginpos[item];
                varType = Root.cttvartype[item];
                if (column < 0)
                {
                    // subscriptarea holds the selected 0-based positions from cttsubsfrom on, so
                    // the row-th selection is looked up there.
                    int position = Root.subscriptarea[Root.cttsubsfrom[item, 0] + row];
                    if (varType == 3)
                    {
                        // Type 3 values come from the 64-bit integer store and are held as
                        // doubles.
                        g_datavector[item] = Root.int64data[position + beginPos];
                    }
                    else if (varType == 4)
                    {
                        g_datavector[item] = Root.doubledata[position + beginPos];
                    }
                }
                else
                {
                    // Matrices are stored column by column: with 10 rows, row position 2 and
                    // column position 3 read element 3 * 10 + 2 = 32 after the start.
                    int rowSize = Root.cttarraysz[item, 0];
                    int rowPos = Root.subscriptarea[Root.cttsubsfrom[item, 0] + row];
                    int columnPos = Root.subscriptarea[Root.cttsubsfrom[item, 1] + column];
                    if (varType == 3)
                    {
                        g_datavector[item] = Root.int64data[(columnPos * rowSize) + rowPos + beginPos];
                    }
                    else if (varType == 4)
                    {
                        g_datavector[item] = Root.doubledata[(columnPos * rowSize) + rowPos + beginPos];
                    }
                }
            }
        }
        for (item = 0; item < Root.cttposition; item++)
        {
            mode = Root.cttmode[item];
            // Modes 1001 to 1004 are absdiff, diff, absratio and ratio, in the order PfCom lists
            // the names.
            if (mode > 1000)
            {
                value1 = g_datavector[g_var1pos];
                value2 = g_datavector[g_var2pos];
                switch (mode)
                {
                    case 1001:
                        g_datavector[item] = Math.Abs(value1 - value2);
                        break;

                    case 1002:
                        g_datavector[item] = value1 - value2;
                        break;

                    case 1003:
                        // Ratios are percentages: value1 6 and value2 -3 give 200 here and -200
                        // for ratio. A zero divisor gives 0 when value1 is also 0, else 9999.
                        if (value2 != 0.0)
                        {
                            g_datavector[item] = Math.Abs(value1 / value2) * 100.0;
                        }
                        else if (value1 == 0.0)
                        {
                            g_datavector[item] = 0.0;
                        }
                        else
                        {
                            g_datavector[item] = 9999.0;
                        }
                        break;

                    case 1004:
                        if (value2 != 0.0)
                        {
                            g_datavector[item] = (value1 / value2) * 100.0;
                        }
                        else if (value1 == 0.0)
                        {
                            g_datavector[item] = 0.0;
                        }
                        else
                        {
                            g_datavector[item] = 9999.0;
                        }
                        break;
                }
            }
        }
        // Each item's two conditions score 1 on a match, 0 on a miss and 2 when absent, so their
        // product is 4 with no condition, 0 when either given one fails, and 1 or 2 when all given
        // ones hold.
        if (g_restrict == 1)
        {
            int selected = 0;
            // pfa starts selected and drops the line at the first failing item; pf starts
            // unselected and takes it at the first item whose conditions hold.
            if (g_pfstyle == 2)
            {
                selected = 1;
            }
            for (item = 0; item < Root.cttposition; item++)
            {
                int leftMatch = 2;
                value1 = g_datavector[item];
                int leftCond = Root.cttleftcond[item];
                if (leftCond > 0)
                {
                    leftMatch = 0;
                    value2 = Root.cttleftvalue[item];
                    switch (leftCond)
                    {
                        // Condition codes are the characters '<', '=', '>' and three codes above
                        // 143 for not-equal, <= and >=. The left value is written as "value op
                        // item", e.g. "5 < x".
                        case 60:
                            if (value2 < value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 61:
                            if (value2 == value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 62:
                            if (value2 > value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 144:
                            if (value2 != value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 145:
                            if (value2 <= value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 146:
                            if (value2 >= value1)
                            {
                                leftMatch = 1;
                            }
                            break;
                    }
                }
                // The right value is written "item op value", so the comparison runs the other
                // way: "x < 5" holds for x 3.
                int rightMatch = 2;
                int rightCond = Root.cttrightcond[item];
                if (rightCond > 0)
                {
                    rightMatch = 0;
                    value2 = Root.cttrightvalue[item];
                    switch (rightCond)
                    {
                        case 60:
                            if (value1 < value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 61:
                            if (value1 == value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 62:
                            if (value1 > value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 144:
                            if (value1 != value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 145:
                            if (value1 <= value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 146:
                            if (value1 >= value2)
                            {
                                rightMatch = 1;
                            }
                            break;
                    }
                }
                int match = rightMatch * leftMatch;
                // Items without conditions (product 4) leave the choice as it is.
                if (match != 4)
                {
                    if (g_pfstyle == 1)
                    {
                        if (match > 0)
                        {
                            selected = 1;
                            break;
                        }
                    }
                    else if (match == 0)
                    {
                        selected = 0;
                        break;
                    }
                }
            }
            bool print = selected != 0;
            // consist 1 calls the two values inconsistent when their signs differ or exactly one
            // is zero; consist 2 the same but lets value1 be 0 with value2 non-zero. Example:
            // value1 0 and value2 5 are inconsistent under 1 and consistent under 2.
            if (g_consist != 0)
            {
                int inconsistent = 0;
                value1 = g_datavector[g_var1pos];
                value2 = g_datavector[g_var2pos];
                if (g_consist == 1)
                {
                    if ((value2 * value1) < 0.0 || (value1 != 0.0 && value2 == 0.0) || (value1 == 0.0 && value2 != 0.0))
                    {
                        inconsistent = 1;
                    }
                }
                else if ((value2 * value1) < 0.0 || (value1 != 0.0 && value2 == 0.0))
                {
                    inconsistent = 1;
                }
                // pf prints an inconsistent line even when no condition chose it; pfa keeps a
                // chosen line only if it is also inconsistent.
                if (g_pfstyle == 1)
                {
                    if (inconsistent > 0)
                    {
                        print = true;
                    }
                }
                else if (inconsistent == 0)
                {
                    print = false;
                }
            }
            if (!print)
            {
                return 0;
            }
        }
        for (item = 0; item < Root.cttposition; item++)
        {
            // cttformat holds width * 100 + decimals: 1203 builds "{0,12:F3}", so 1.5 prints as "
            // 1.500".
            int format = Root.cttformat[item];
            int width = format / 100;
            object[] args = new object[] { "{0,", width, ":F", format - (width * 100), "}" };
            g_printline = g_printline + string.Format(string.Format("{0}{1}{2}{3}{4}", args), g_datavector[item]);
        }
        return 1;
    }

    /// <summary>
    /// Starts a page with a form feed before every page after the first, then title, blank and
    /// subtitle; g_linecount 3 counts those three lines and no blank follows the subtitle.
    /// </summary>
    public static int PrintHeadLine()
    {
        g_page = g_page + 1;
        g_linecount = 3;
        g_seplinecount = 0;
        if (g_page > 1)
        {
            g_afs.Write("\u000C");
        }
        g_afs.WriteLine(string.Format("  <ADAM>   {0} {1} {2,4:D3}", new object[] { g_title, g_date, g_page }));
        g_afs.WriteLine("");
        g_afs.WriteLine(g_subtitle);
        return 0;
    }

    /// <summary>
    /// Reads "pf|pfa clauses and items;": the clauses file(f), psize(lines, chars, rows), wise(row|
    /// column) and consist(1|2), and the items "[value op] name[subscripts] [op value] [w.d]",
    /// where name is a numeric vector or matrix or a derived item of the first two variables
    /// (absdiff, diff, absratio, ratio). Writes the title, then every row (cell) that MakeLine
    /// lets through, with its label. Returns 0 or -99999.
    /// </summary>
    public static int PfCom()
    {
        int result;
        int item;
        int first = -1;
        int mode;
        int derived = 0;
        string key;
        // Item names by table position, room for as many items as the table can hold
        // (parameter[63]).
        string[] names = new string[Tools.comVector.parameter[63]];
        string[] fileName = new string[1];
        // Counts of file, psize, wise and consist, used to reject a repeated clause.
        int[] set = new int[4];
        // Lines, characters and rows between blank lines as pfst's defaults, then the order.
        int[] size = new int[] { 85, 114, 5, 1 };
        g_consist = 0;
        g_restrict = 0;
        g_var1pos = -1;
        g_var2pos = -1;
        // Open reads the first token; the title is cut with the default width because psize has
        // not been read yet.
        result = Open(size[1], out g_title);
        while (true)
        {
            if (result == -99999)
            {
                return -99999;
            }
            // A word followed by '(' is a clause; anything else starts an item.
            if (result == 2 && Tools.comVector.extractdelimiter == Tools.OP_PAREN)
            {
                key = Tools.ConvertChar(Tools.comVector.extractstring);
                result = Clause(key, set, fileName, size);
                if (result == -99999)
                {
                    return -99999;
                }
                // Clause returns 0 for names it does not know; consist is the one other clause pf
                // and pfa accept, taking 1 or 2.
                if (result == 0)
                {
                    if (key != "consist")
                    {
                        Msg.ErrMb(443011);
                        return -99999;
                    }
                    if (++set[3] > 1)
                    {
                        Msg.ErrMb(443002);
                        return -99999;
                    }
                    result = Tools.ExtractForce(0);
                    if (result == -99999)
                    {
                        return -99999;
                    }
                    g_consist = Tools.comVector.extractint32;
                    if (result != 3 || (g_consist != 1 && g_consist != 2))
                    {
                        Msg.ErrMb(443010);
                        return -99999;
                    }
                    if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
                    {
                        Msg.ErrMc(443004);
                        return -99999;
                    }
                }
                // The token after the clause's ')' goes to StatementEnd below.
                result = Tools.ExtractForce(0);
            }
            else
            {
                int leftCond = 0;
                double leftValue = 0.0;
                // An optional left condition "value op": a number, possibly negative, then an
                // operator.
                result = SignedValue(result);
                if (result == 3 || result == 4)
                {
                    leftValue = Tools.comVector.extractdouble;
                    leftCond = Operator();
                    if (leftCond == 0)
                    {
                        Msg.ErrMc(443012);
                        return -99999;
                    }
                    result = Tools.ExtractForce(0);
                    if (result == -99999)
                    {
                        return -99999;
                    }
                }
                if (result != 2)
                {
                    Msg.ErrMb(443013);
                    return -99999;
                }
                key = Tools.ConvertChar(Tools.comVector.extractstring);
                // IndexOf gives -1 for other words, so mode 1000, which the test below sends to
                // the variable branch; "ratio" gives 1004.
                mode = Array.IndexOf(new string[] { "absdiff", "diff", "absratio", "ratio" }, key) + 1001;
                // A derived name followed by delimiter 91 is read as a variable instead.
                if (mode > 1000 && Tools.comVector.extractdelimiter != 91)
                {
                    if (Root.cttposition >= Tools.comVector.parameter[63])
                    {
                        Msg.ErrMb(443019);
                        return -99999;
                    }
                    // A derived item takes a table slot without Formula.Variable; MakeLine
                    // computes its values.
                    derived = 1;
                    Root.cttposition = Root.cttposition + 1;
                    result = Next();
                }
                else
                {
                    mode = 0;
                    // The entry at Root.cttposition - 1 is taken as the variable just read, and
                    // Formula.type as the kind of the token after it.
                    if (Formula.Variable() == -99999)
                    {
                        return -99999;
                    }
                    result = Formula.type;
                    item = Root.cttposition - 1;
                    // Scalars (dimension 0) and variables of type 2 cannot be listed.
                    if (Root.cttdim[item] == 0 || Root.cttvartype[item] == 2)
                    {
                        Msg.ErrMb(443014);
                        return -99999;
                    }
                    // Every variable selects as many rows (and columns) as the first one.
                    if (first < 0)
                    {
                        first = item;
                        g_fieldstyle = Root.cttdim[item];
                    }
                    else if (Root.cttdim[item] != g_fieldstyle || Count(item, 0) != Count(first, 0) || (g_fieldstyle == 2 && Count(item, 1) != Count(first, 1)))
                    {
                        Msg.ErrMb(443015);
                        return -99999;
                    }
                    // Only the first two variables are recorded; later ones are listed but not
                    // used by derived items or consist.
                    if (g_var1pos < 0)
                    {
                        g_var1pos = item;
                    }
                    else if (g_var2pos < 0)
                    {
                        g_var2pos = item;
                    }
                }
                item = Root.cttposition - 1;
                names[item] = key;
                Root.cttmode[item] = mode;
                Root.cttleftcond[item] = leftCond;
                Root.cttleftvalue[item] = leftValue;
                Root.cttrightcond[item] = 0;
                // Default format: width 12, three decimals.
                Root.cttformat[item] = 1203;
                if (leftCond > 0)
                {
                    g_restrict = 1;
                }
                // The assignment stores the right operator, 0 when the delimiter is none, before
                // it is tested.
                if (result == 1 && (Root.cttrightcond[item] = Operator()) > 0)
                {
                    g_restrict = 1;
                    // A right condition needs a number after the operator.
                    result = Tools.ExtractForce(3);
                    if (result != 3 && result != 4)
                    {
                        Msg.ErrMb(443016);
                        return -99999;
                    }
                    Root.cttrightvalue[item] = Tools.comVector.extractdouble;
                    result = Next();
                }
                // A number left after the item is its w.d format.
                if (result == 3 || result == 4)
                {
                    Root.cttformat[item] = Format();
                    if (Root.cttformat[item] == -99999)
                    {
                        return -99999;
                    }
                    result = Next();
                }
            }
            if (StatementEnd(ref result))
            {
                break;
            }
        }
        if (set[0] == 0)
        {
            Msg.ErrMsg(443020);
            return -99999;
        }
        if (first < 0)
        {
            Msg.ErrMsg(443021);
            return -99999;
        }
        // Derived items and consist need two variables.
        if ((derived == 1 || g_consist > 0) && g_var2pos < 0)
        {
            Msg.ErrMsg(443022);
            return -99999;
        }
        // consist filters lines even when no condition was given.
        if (g_consist > 0)
        {
            g_restrict = 1;
        }
        g_maxline = size[0];
        g_maxchar = size[1];
        g_maxsepline = size[2];
        g_wise = size[3];
        g_noitems = Root.cttposition;
        g_datavector = new double[g_noitems];
        // Labels come from the first variable; the shape check above makes every variable select
        // the same counts.
        string[] rowLabels = Labels(first, 0);
        string[] columnLabels = new string[] { "" };
        if (g_fieldstyle == 2)
        {
            columnLabels = Labels(first, 1);
        }
        int rowCount = rowLabels.Length;
        int columnCount = columnLabels.Length;
        // The subtitle puts each item's name over its values, after the room of the labels.
        g_subtitle = new string(' ', rowLabels[0].Length + ((g_fieldstyle == 2) ? columnLabels[0].Length + 1 : 0));
        for (item = 0; item < g_noitems; item++)
        {
            // Each name is right-aligned in its item's width, over the values MakeLine writes in
            // that width.
            g_subtitle = g_subtitle + string.Format("{0," + (Root.cttformat[item] / 100) + "}", names[item]);
        }
        g_afs = new AFS();
        if (g_afs.OpenWrite(Tools.comVector.projfolderpath + fileName[0]) == -99999)
        {
            return -99999;
        }
        g_date = Tools.CurrentTime();
        g_page = 0;
        PrintHeadLine();
        // Row order runs the columns of each row; column order the rows of each column.
        bool columnWise = (g_fieldstyle == 2 && g_wise == 2);
        int outer = columnWise ? columnCount : rowCount;
        int inner = columnWise ? rowCount : columnCount;
        // Example: a 2 x 3 matrix with wise(column) lists cells (1,1), (2,1), (1,2), ...; with
        // wise(row) (1,1), (1,2), (1,3), (2,1), ...
        for (int i = 0; i < outer; i++)
        {
            for (int j = 0; j < inner; j++)
            {
                int row = columnWise ? j : i;
                int column = columnWise ? i : j;
                g_printline = rowLabels[row];
                if (g_fieldstyle == 2)
                {
                    g_printline = g_printline + " " + columnLabels[column];
                }
                else
                {
                    // For a vector columnLabels holds one empty label, so the inner loop runs
                    // once, and column -1 tells MakeLine to read a vector.
                    column = -1;
                }
                // MakeLine appends the values; a filtered line is dropped with its labels.
                if (MakeLine(row, column) == 1)
                {
                    PrintLine(g_printline);
                }
            }
        }
        g_afs.CloseWrite();
        return 0;
    }

    /// <summary>
    /// Writes one line, starting a new page when the page is full and a blank line after every
    /// g_maxsepline lines.
    /// </summary>
    public static void PrintLine(string line)
    {
        // The page check comes first; PrintHeadLine resets g_seplinecount, so no blank line
        // follows a header.
        if (g_linecount >= g_maxline)
        {
            PrintHeadLine();
        }
        if (g_seplinecount >= g_maxsepline)
        {
            g_afs.WriteLine("");
            g_linecount++;
            g_seplinecount = 0;
        }
        g_afs.WriteLine(line);
        g_linecount++;
        g_seplinecount++;
    }

    /// <summary>
    /// After a word or number whose delimiter was read: the next token when the delimiter is a
    /// space, else 1, as if that delimiter had been read as a symbol.
    /// </summary>
    public static int Next()
    {
        if (Tools.comVector.extractdelimiter == Tools.SPACE)
        {
            return Tools.ExtractForce(0);
        }
        return 1;
    }

    /// <summary>Entries item selects in dimension dim.</summary>
    public static int Count(int item, int dim)
    {
        // Example: cttsubsfrom 10 and cttsubsto 14 give 4 entries, at subscriptarea[10] to [13].
        return Root.cttsubsto[item, dim] - Root.cttsubsfrom[item, dim];
    }

    /// <summary>
    /// The opening pf, pfa and pfr share: empties the item table, makes the title from the command
    /// text less its last three characters, as pfst makes it, and checks the space after the
    /// command name. Returns the first token after it, or -99999.
    /// </summary>
    public static int Open(int maxchar, out string title)
    {
        Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
        Root.cttposition = 0;
        string key = Root.commandarea[Root.nctLine[Tools.comVector.parameter[38]]];
        key = key.Remove(key.Length - 3, 3);
        // With maxchar 114 the title is at most 78 characters.
        title = key.Substring(0, Math.Min(key.Length, maxchar - 36));
        if (Tools.comVector.extractdelimiter != Tools.SPACE)
        {
            Msg.ErrMc(443001);
            return -99999;
        }
        return Tools.ExtractForce(0);
    }

    /// <summary>
    /// Reads the clause file(f), psize(lines, chars, rows) or wise(row|column) whose name and '('
    /// were just read; each once (set counts them). size gets the lines, characters and rows
    /// between blank lines (pfst's limits, an empty field keeps its value) and the order (1 row,
    /// 2 column). Returns 1 when read, 0 when the name is none of these, or -99999.
    /// </summary>
    public static int Clause(string name, int[] set, string[] fileName, int[] size)
    {
        int result;
        int[] low = new int[] { 20, 30, 1 };
        int[] high = new int[] { 200, 300, 100 };
        // The index is also the clause's slot in set: file 0, psize 1, wise 2.
        int clause = Array.IndexOf(new string[] { "file", "psize", "wise" }, name);
        if (clause < 0)
        {
            return 0;
        }
        if (++set[clause] > 1)
        {
            Msg.ErrMb(443002);
            return -99999;
        }
        if (clause == 0)
        {
            // The file name is read with ExtractForce mode 5 and must be a word.
            result = Tools.ExtractForce(5);
            if (result == -99999)
            {
                return -99999;
            }
            if (result != 2)
            {
                Msg.ErrMb(443003);
                return -99999;
            }
            fileName[0] = Tools.comVector.extractstring;
        }
        else if (clause == 1)
        {
            // Up to three fields, each an integer in its range or empty; the loop stops at the
            // first delimiter other than ','. Example: psize(60,,3) sets size[0] to 60, keeps
            // size[1] and sets size[2] to 3; an out-of-range field n gives message 443005 + n.
            for (int field = 0; field < 3; field++)
            {
                result = Tools.ExtractForce(0);
                if (result == -99999)
                {
                    return -99999;
                }
                if (result == 3)
                {
                    if (Tools.comVector.extractint32 < low[field] || Tools.comVector.extractint32 > high[field])
                    {
                        Msg.ErrMb(443005 + field);
                        return -99999;
                    }
                    size[field] = Tools.comVector.extractint32;
                }
                else if (result != 1)
                {
                    Msg.ErrMb(443008);
                    return -99999;
                }
                if (Tools.comVector.extractdelimiter != Tools.COMMA)
                {
                    break;
                }
            }
        }
        else
        {
            result = Tools.ExtractForce(0);
            if (result == -99999)
            {
                return -99999;
            }
            // row gives 1, column 2 and any other token 0, which is an error.
            size[3] = Array.IndexOf(new string[] { "row", "column" }, Tools.ConvertChar(Tools.comVector.extractstring)) + 1;
            if (result != 2 || size[3] == 0)
            {
                Msg.ErrMb(443009);
                return -99999;
            }
        }
        // Each clause must end in ')' right after its last field.
        if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
        {
            Msg.ErrMc(443004);
            return -99999;
        }
        return 1;
    }

    /// <summary>
    /// After a clause or an item of pf, pfa or pfr: items and clauses are separated by ',' or a
    /// space, and ';' ends the statement. True at ';'; else result becomes the next token after a
    /// ',', or -99999 on an error, which the caller's loop returns.
    /// </summary>
    public static bool StatementEnd(ref int result)
    {
        if (result == -99999)
        {
            return false;
        }
        if (result == 1)
        {
            if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
            {
                return true;
            }
            if (Tools.comVector.extractdelimiter != Tools.COMMA)
            {
                Msg.ErrMc(443018);
                result = -99999;
                return false;
            }
            result = Tools.ExtractForce(0);
        }
        // Any other token, such as a word or number read after a space, stays in result and starts
        // the next item or clause.
        return false;
    }

    /// <summary>
    /// A leading '-' is read as a symbol, so a negative value is read after it; returns the kind
    /// of what was read, as ExtractForce does.
    /// </summary>
    public static int SignedValue(int result)
    {
        if (result == 1 && Tools.comVector.extractdelimiter == 45)
        {
            result = Tools.ExtractForce(3);
            // Only extractdouble is negated; callers take the value from there.
            Tools.comVector.extractdouble = -Tools.comVector.extractdouble;
        }
        return result;
    }

    /// <summary>
    /// The comparison in the delimiter just read, as MakeLine tests it (60 '<', 61 '=' or '==', 62
    /// '>', 144 '!=', 145 '<=', 146 '>='), stepping past the second character of a two-character
    /// one; 0 when it is none.
    /// </summary>
    public static int Operator()
    {
        int op = Tools.comVector.extractdelimiter;
        if (op == 60 || op == 61 || op == 62)
        {
            return op;
        }
        if (op < 143 || op > 146)
        {
            return 0;
        }
        Root.nctPos[Tools.comVector.parameter[38]] = Root.nctPos[Tools.comVector.parameter[38]] + 1;
        if (op == 143)
        {
            op = 61;
        }
        return op;
    }

    /// <summary>
    /// The format w.d in the number just read, as width * 100 + decimals: a width of 4 to 30 and
    /// one decimal digit, at most the width less 3. -99999 when it is not.
    /// </summary>
    public static int Format()
    {
        int width = Tools.comVector.extractint32;
        // Example: 8.2 gives width 8 and decimals (8.2 - 8) * 10, close enough to 2, so 802; 8.25
        // leaves 2.5 and fails, and 4.2 fails because 2 exceeds 4 - 3.
        double decimals = (Tools.comVector.extractdouble - width) * 10.0;
        if (width < 4 || width > 30 || Math.Abs(decimals - Math.Round(decimals)) > 1e-6 || Math.Round(decimals) > width - 3)
        {
            Msg.ErrMb(443017);
            return -99999;
        }
        return (width * 100) + (int)Math.Round(decimals);
    }

    /// <summary>
    /// Labels of the entries item selects in dimension dim (0 rows, 1 columns): the sector code
    /// and name where the variable is declared on a sector table, else the 1-based number, all
    /// padded to the longest.
    /// </summary>
    public static string[] Labels(int item, int dim)
    {
        int ndx = Root.cttvarndxpos[item];
        int from = Root.cttsubsfrom[item, dim];
        int codePos = -1;
        int namePos = -1;
        int width = 0;
        string[] labels = new string[Count(item, dim)];
        // A row vector and a matrix's rows take the row codes; a column vector and a matrix's
        // columns the column codes.
        string part = (Root.ndxmrctype[ndx] == 305 || dim == 1) ? "V:_c" : "V:_r";
        // The code and name vectors are searched only when the index entry's ndxmrctype is
        // non-zero; they are indexed part + "c_" or "n_" plus ndxstring[ndx].
        for (int i = 0; Root.ndxmrctype[ndx] > 0 && i < Tools.comVector.parameter[37]; i++)
        {
            if (Root.ndxindexname[i] == part + "c_" + Root.ndxstring[ndx])
            {
                codePos = Root.ndxbeginpos[i];
            }
            if (Root.ndxindexname[i] == part + "n_" + Root.ndxstring[ndx])
            {
                namePos = Root.ndxbeginpos[i];
            }
        }
        for (int i = 0; i < labels.Length; i++)
        {
            int entry = Root.subscriptarea[from + i];
            labels[i] = string.Format("{0,6:D}", entry + 1);
            // Both vectors must be found; otherwise the label stays the six-wide number, e.g.
            // entry 4 as "     5".
            if (codePos >= 0 && namePos >= 0)
            {
                labels[i] = string.Format("{0,-10}{1}", Root.stringdata[codePos + entry], Root.stringdata[namePos + entry]);
            }
            width = Math.Max(width, labels[i].Length);
        }
        // Padding to the longest label keeps the values after the labels in line.
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i] = labels[i].PadRight(width);
        }
        return labels;
    }
}

/*
 * Implements the pfr ranking listing. Pfr parses clauses and items with PfCode2's helpers, splits
 * every matrix into one item per selected row or column, copies all values into g_valuevector and
 * their totals into g_sumvector, then Sort ranks each item and leaves the entries in item 0's
 * descending order. Lines are written in that order by MakeLine and PrintLine, each showing every
 * item's value, its share of the item total and the cumulative share, plus the rank for items
 * after the first. rank(n) and coverage(p) cut the list short, and the word sum adds a total line.
 */
using System;
using System.Windows.Forms;

public class PfCode3
{
    /// <summary>
    /// 1 when the word sum asks for the total line.
    /// </summary>
    public static int g_sum;
    public static int g_consist;
    public static int g_linecount;
    public static int g_maxline;
    public static int g_maxchar;
    public static int g_maxsepline;
    public static int g_noitems;
    public static int g_page;
    public static int g_seplinecount;
    /// <summary>
    /// Line limit from rank(n); 0 for none.
    /// </summary>
    public static int g_rank;
    public static int g_wise;
    /// <summary>
    /// Entry order; after Sort, entries by descending value of item 0.
    /// </summary>
    public static int[] g_secvector;
    /// <summary>
    /// 0-based rank of each entry within each item.
    /// </summary>
    public static int[,] g_rankvector;
    /// <summary>
    /// Cumulative share of item 0 at which the listing stops; 0 for none.
    /// </summary>
    public static double g_coverage;
    public static double[] g_sumvector;
    /// <summary>
    /// Running share totals of the lines written so far, per item.
    /// </summary>
    public static double[] g_cummvector;
    public static double[,] g_valuevector;
    public static string g_date;
    public static string g_printline;
    public static string g_title;
    public static string g_subtitle;
    public static AFS g_afs;

    /// <summary>
    /// Selection sort by descending value, run for every item from last to first so that
    /// g_secvector ends in item 0's order, which the listing uses. Example: values 3, 5, 5 give the
    /// order 1, 2, 0, so entries 0, 1, 2 get ranks 2, 0, 1.
    /// </summary>
    public static int Sort(int count)
    {
        for (int item = Root.cttposition - 1; item >= 0; item--)
        {
            for (int i = 0; i < count; i++)
            {
                g_secvector[i] = i;
            }
            for (int i = 0; i < count - 1; i++)
            {
                int best = i;
                double bestValue = g_valuevector[item, g_secvector[i]];
                for (int j = i + 1; j < count; j++)
                {
                    double value = g_valuevector[item, g_secvector[j]];
                    if (bestValue < value)
                    {
                        best = j;
                        bestValue = value;
                    }
                    else if ((bestValue == value) && (g_secvector[best] > g_secvector[j]))
                    {
                        best = j;
                    }
                }
                int swap = g_secvector[i];
                g_secvector[i] = g_secvector[best];
                g_secvector[best] = swap;
            }
            for (int rank = 0; rank < count; rank++)
            {
                g_rankvector[item, g_secvector[rank]] = rank;
            }
        }
        return 0;
    }

    /// <summary>
    /// Appends every item's value for one entry, its share of the item total and the cumulative
    /// share. The cumulation happens here, so entries must be passed in listing order and each only
    /// once. Example: total 200 and value 50 give a share of 25.0.
    /// </summary>
    public static int MakeLine(int entry)
    {
        int index = 0;
        if (0 < Root.cttposition)
        {
            do
            {
                object[] args;
                double share;
                int format = Root.cttformat[index];
                int width = format / 100;
                args = new object[] { "{0,", width, ":F", format - (width * 100), "}" };
                g_printline = g_printline + string.Format(string.Format("{0}{1}{2}{3}{4}", args), g_valuevector[index, entry]);
                share = 0.0;
                if (g_sumvector[index] != 0.0)
                {
                    share = (g_valuevector[index, entry] / g_sumvector[index]) * 100.0;
                }
                g_cummvector[index] += share;
                // Item 0 has no rank column, since the lines follow its order.
                if (index == 0)
                {
                    g_printline = g_printline + string.Format("{0,7:F1}{1,7:F1}", share, g_cummvector[0]);
                }
                else
                {
                    g_printline = g_printline + string.Format("{0,7:F1}{1,7:F1}{2,6}", share, g_cummvector[index], g_rankvector[index, entry] + 1);
                }
                index++;
            }
            while (index < Root.cttposition);
        }
        return 0;
    }

    /// <summary>
    /// Same page header as PfCode2.PrintHeadLine, on this class's own page state.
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
    /// Reads "pfr clauses and items;": the clauses file(f), psize(lines, chars, rows), wise(row|
    /// column), rank(n) and coverage(p), the word sum, and the items "name[subscripts] [w.d]",
    /// each a numeric vector or a matrix, whose selected rows (wise(row)) or columns each give an
    /// item. Ranks every item and writes the entries in item 0's order with their labels, up to
    /// rank n or until item 0's cumulative share reaches p %, and with sum a total line. Returns
    /// 0 or -99999.
    /// </summary>
    public static int Pfr()
    {
        int result;
        int item;
        string key;
        string[] names = new string[Tools.comVector.parameter[63]];
        string[] fileName = new string[1];
        // Counts of file, psize, wise, rank, coverage and sum, used to reject a repeat.
        int[] set = new int[6];
        // Lines, characters and rows between blank lines as pfst's defaults, then the order.
        int[] size = new int[] { 85, 114, 5, 1 };
        g_rank = 0;
        g_coverage = 0.0;
        g_sum = 0;
        result = PfCode2.Open(size[1], out g_title);
        while (true)
        {
            if (result == -99999)
            {
                return -99999;
            }
            if (result == 2 && Tools.comVector.extractdelimiter == Tools.OP_PAREN)
            {
                key = Tools.ConvertChar(Tools.comVector.extractstring);
                result = PfCode2.Clause(key, set, fileName, size);
                if (result == -99999)
                {
                    return -99999;
                }
                if (result == 0)
                {
                    // Clause handles file, psize and wise; rank and coverage use slots 3 and 4 of
                    // set.
                    int clause = Array.IndexOf(new string[] { "rank", "coverage" }, key);
                    if (clause < 0)
                    {
                        Msg.ErrMb(443011);
                        return -99999;
                    }
                    if (++set[3 + clause] > 1)
                    {
                        Msg.ErrMb(443002);
                        return -99999;
                    }
                    result = Tools.ExtractForce(0);
                    if (result == -99999)
                    {
                        return -99999;
                    }
                    if (clause == 0)
                    {
                        g_rank = Tools.comVector.extractint32;
                        // rank needs a positive integer; coverage below needs a number above 0 and
                        // at most 100.
                        if (result != 3 || g_rank < 1)
                        {
                            Msg.ErrMb(444001);
                            return -99999;
                        }
                    }
                    else
                    {
                        g_coverage = Tools.comVector.extractdouble;
                        if ((result != 3 && result != 4) || g_coverage <= 0.0 || g_coverage > 100.0)
                        {
                            Msg.ErrMb(444002);
                            return -99999;
                        }
                    }
                    if (Tools.comVector.extractdelimiter != Tools.CL_PAREN)
                    {
                        Msg.ErrMc(443004);
                        return -99999;
                    }
                }
                result = Tools.ExtractForce(0);
            }
            else
            {
                if (result != 2)
                {
                    Msg.ErrMb(443013);
                    return -99999;
                }
                key = Tools.ConvertChar(Tools.comVector.extractstring);
                // sum is a keyword unless followed by delimiter 91, when it is read as a variable.
                if (key == "sum" && Tools.comVector.extractdelimiter != 91)
                {
                    if (++set[5] > 1)
                    {
                        Msg.ErrMb(443002);
                        return -99999;
                    }
                    g_sum = 1;
                    result = PfCode2.Next();
                }
                else
                {
                    if (Formula.Variable() == -99999)
                    {
                        return -99999;
                    }
                    result = Formula.type;
                    item = Root.cttposition - 1;
                    names[item] = key;
                    if (Root.cttdim[item] == 0 || Root.cttvartype[item] == 2)
                    {
                        Msg.ErrMb(443014);
                        return -99999;
                    }
                    Root.cttformat[item] = 1203;
                    if (result == 3 || result == 4)
                    {
                        Root.cttformat[item] = PfCode2.Format();
                        if (Root.cttformat[item] == -99999)
                        {
                            return -99999;
                        }
                        result = PfCode2.Next();
                    }
                }
            }
            if (PfCode2.StatementEnd(ref result))
            {
                break;
            }
        }
        if (set[0] == 0)
        {
            Msg.ErrMsg(443020);
            return -99999;
        }
        if (Root.cttposition == 0)
        {
            Msg.ErrMsg(443021);
            return -99999;
        }
        g_maxline = size[0];
        g_maxchar = size[1];
        g_maxsepline = size[2];
        g_wise = size[3];
        // A vector is one item; a matrix gives one item per selected row (wise(row)) or column,
        // and the entries run along it.
        int slots = Root.cttposition;
        int[] along = new int[slots];
        int[] slotOf = new int[Tools.comVector.parameter[63]];
        int[] lineOf = new int[Tools.comVector.parameter[63]];
        g_noitems = 0;
        for (int slot = 0; slot < slots; slot++)
        {
            int lines = 1;
            if (Root.cttdim[slot] == 2)
            {
                // along is the dimension the entries run through: wise(row) gives 1, so each
                // selected row becomes an item whose entries are its columns, and wise(column)
                // gives 0. Vectors keep the array's 0.
                along[slot] = 2 - g_wise;
                lines = PfCode2.Count(slot, 1 - along[slot]);
            }
            // Every item must have as many entries as slot 0.
            if (PfCode2.Count(slot, along[slot]) != PfCode2.Count(0, along[0]))
            {
                Msg.ErrMsg(444003);
                return -99999;
            }
            for (int line = 0; line < lines; line++)
            {
                if (g_noitems >= Tools.comVector.parameter[63])
                {
                    Msg.ErrMsg(443019);
                    return -99999;
                }
                slotOf[g_noitems] = slot;
                lineOf[g_noitems] = line;
                g_noitems++;
            }
        }
        int count = PfCode2.Count(0, along[0]);
        int[] formats = new int[g_noitems];
        string[] itemNames = new string[g_noitems];
        g_valuevector = new double[g_noitems, count];
        g_sumvector = new double[g_noitems];
        g_cummvector = new double[g_noitems];
        g_secvector = new int[count];
        g_rankvector = new int[g_noitems, count];
        for (item = 0; item < g_noitems; item++)
        {
            int slot = slotOf[item];
            int fixedPos = 0;
            // Formats are copied out because cttformat is rewritten per item further on, and an
            // item index can run ahead of its slot index.
            formats[item] = Root.cttformat[slot];
            itemNames[item] = names[slot];
            if (Root.cttdim[slot] == 2)
            {
                // fixedPos is the row or column this item stands for; its name shows that 1-based
                // number, e.g. x[3,] for row 3.
                fixedPos = Root.subscriptarea[Root.cttsubsfrom[slot, 1 - along[slot]] + lineOf[item]];
                itemNames[item] = names[slot] + ((along[slot] == 1) ? "[" + (fixedPos + 1) + ",]" : "[," + (fixedPos + 1) + "]");
            }
            for (int entry = 0; entry < count; entry++)
            {
                int position = Root.subscriptarea[Root.cttsubsfrom[slot, along[slot]] + entry];
                if (Root.cttdim[slot] == 2)
                {
                    // Column-major index: with 4 rows, fixed row 2 and column entry 3 give 3 * 4 +
                    // 2 = 14.
                    position = (along[slot] == 0) ? (fixedPos * Root.cttarraysz[slot, 0]) + position : (position * Root.cttarraysz[slot, 0]) + fixedPos;
                }
                position = position + Root.cttbeginpos[slot];
                g_valuevector[item, entry] = (Root.cttvartype[slot] == 3) ? Root.int64data[position] : Root.doubledata[position];
                g_sumvector[item] = g_sumvector[item] + g_valuevector[item, entry];
            }
        }
        // Labels come from slot 0, along the entries' dimension.
        string[] labels = PfCode2.Labels(0, along[0]);
        // From here the item table counts expanded items, so MakeLine loops over them and reads
        // their formats from cttformat.
        Root.cttposition = g_noitems;
        // The subtitle puts each item's name over its values, then the share, cumulative share
        // and rank headings.
        g_subtitle = new string(' ', labels[0].Length);
        for (item = 0; item < g_noitems; item++)
        {
            Root.cttformat[item] = formats[item];
            g_subtitle = g_subtitle + string.Format("{0," + (formats[item] / 100) + "}{1,7}{2,7}", itemNames[item], Msg.MsgString(444020), Msg.MsgString(444021));
            if (item > 0)
            {
                g_subtitle = g_subtitle + string.Format("{0,6}", Msg.MsgString(444022));
            }
        }
        g_afs = new AFS();
        if (g_afs.OpenWrite(Tools.comVector.projfolderpath + fileName[0]) == -99999)
        {
            return -99999;
        }
        g_date = Tools.CurrentTime();
        g_page = 0;
        PrintHeadLine();
        Sort(count);
        for (int line = 0; line < count; line++)
        {
            // Stops after g_rank lines, or once item 0's cumulative share has reached g_coverage.
            if ((g_rank > 0 && line >= g_rank) || (g_coverage > 0.0 && Math.Round(g_cummvector[0], 6) >= g_coverage))
            {
                break;
            }
            // The test comes before each line, so the line that brings the share to p is still
            // written: shares 30 and 25 with coverage(50) print two lines. Rounding to six places
            // lets a sum such as 99.99999999 count as reaching 100.
            g_printline = labels[g_secvector[line]];
            MakeLine(g_secvector[line]);
            PrintLine(g_printline);
        }
        if (g_sum == 1)
        {
            g_printline = Msg.MsgString(444023).PadRight(labels[0].Length);
            for (item = 0; item < g_noitems; item++)
            {
                // Each item's share of its own total is 100, or 0 for a zero total; field {1}
                // prints it in both share columns.
                double share = (g_sumvector[item] != 0.0) ? 100.0 : 0.0;
                g_printline = g_printline + string.Format("{0," + (formats[item] / 100) + ":F" + (formats[item] % 100) + "}{1,7:F1}{1,7:F1}", g_sumvector[item], share);
                if (item > 0)
                {
                    // Blank space where the rank column stands.
                    g_printline = g_printline + "      ";
                }
            }
            PrintLine(g_printline.TrimEnd());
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
}

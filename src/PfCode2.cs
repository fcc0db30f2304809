using System;
using System.Windows.Forms;

public partial class PfCode2
{
    /// <summary>
    /// Static state for the data-table listings; Pf and Pfa differ only in g_pfstyle, which sets
    /// how row filters combine.
    /// </summary>
    public static int g_consist;
    public static int g_fieldstyle;
    public static int g_linecount;
    public static int g_maxline;
    public static int g_maxchar;
    public static int g_maxsepline;
    public static int g_noitems;
    public static int g_restrict;
    public static int g_page;
    public static int g_pfstyle;
    public static int g_seplinecount;
    public static int g_var1pos;
    public static int g_var2pos;
    public static int g_wise;
    public static double[] g_datavector;
    public static string g_date;
    public static string g_printline;
    public static string g_title;
    public static string g_subtitle;
    public static AFS g_afs;

    /// <summary>
    /// Style 1: a row prints if any condition matches or the sign check finds it inconsistent.
    /// </summary>
    public static int Pf()
    {
        g_pfstyle = 1;
        if (PfCom() == -99999)
        {
            return -99999;
        }
        return 0;
    }

    /// <summary>
    /// Style 2: a row prints only if every condition holds and the sign check finds it
    /// inconsistent.
    /// </summary>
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
    /// Fills g_datavector for one table row (or one cell when column is 0 or more), works out the
    /// derived items, applies the filters, and appends the formatted values to g_printline. Returns
    /// 1 if the line should print and 0 if it is filtered out.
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
            // Modes below 1000 read stored data; modes above 1000 are derived from other items in
            // the second loop, so those must come after this one. Mode exactly 1000 is left
            // unchanged.
            if (Root.cttmode[item] < 0x3e8)
            {
                beginPos = Root.cttbeginpos[item];
                varType = Root.cttvartype[item];
                if (column < 0)
                {
                    int position = Root.subscriptarea[Root.cttsubsfrom[item, 0] + row];
                    if (varType == 3)
                    {
                        g_datavector[item] = Root.int64data[position + beginPos];
                    }
                    else if (varType == 4)
                    {
                        g_datavector[item] = Root.doubledata[position + beginPos];
                    }
                }
                else
                {
                    int rowSize = Root.cttarraysz[item, 0];
                    int rowPos = Root.subscriptarea[Root.cttsubsfrom[item, 0] + row];
                    int columnPos = Root.subscriptarea[Root.cttsubsfrom[item, 1] + column];
                    if (varType == 3)
                    {
                        // Two-dimensional data is column-major: row r, column c is at c * rowSize
                        // + r.
                        g_datavector[item] = Root.int64data[(columnPos * rowSize) + rowPos + beginPos];
                    }
                    else if (varType == 4)
                    {
                        g_datavector[item] = Root.doubledata[(columnPos * rowSize) + rowPos + beginPos];
                    }
                }
            }
        }
        // Derived items always use items g_var1pos and g_var2pos, so every derived item on a line
        // shares the same two operands.
        for (item = 0; item < Root.cttposition; item++)
        {
            mode = Root.cttmode[item];
            if (mode > 0x3e8)
            {
                value1 = g_datavector[g_var1pos];
                value2 = g_datavector[g_var2pos];
                switch (mode)
                {
                    case 0x3e9:
                        g_datavector[item] = Math.Abs(value1 - value2);
                        break;

                    case 0x3ea:
                        g_datavector[item] = value1 - value2;
                        break;

                    case 0x3eb:
                        // Ratio as a percentage, e.g. 3 / 4 gives 75. When the divisor is zero the
                        // result is 0 if both are zero, or 9999 otherwise.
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

                    case 0x3ec:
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
        if (g_restrict == 1)
        {
            int selected = 0;
            if (g_pfstyle == 2)
            {
                selected = 1;
            }
            for (item = 0; item < Root.cttposition; item++)
            {
                // A match value of 2 means no condition; 0 means it failed and 1 means it passed.
                // The product is 4 only when an item has neither condition, and such an item is
                // skipped.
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
                        // 0x8F for not-equal, <= and >=. The left value is written as "value op
                        // item", e.g. "5 < x".
                        case 60:
                            if (value2 < value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 0x3d:
                            if (value2 == value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 0x3e:
                            if (value2 > value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 0x90:
                            if (value2 != value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 0x91:
                            if (value2 <= value1)
                            {
                                leftMatch = 1;
                            }
                            break;

                        case 0x92:
                            if (value2 >= value1)
                            {
                                leftMatch = 1;
                            }
                            break;
                    }
                }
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

                        case 0x3d:
                            if (value1 == value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 0x3e:
                            if (value1 > value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 0x90:
                            if (value1 != value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 0x91:
                            if (value1 <= value2)
                            {
                                rightMatch = 1;
                            }
                            break;

                        case 0x92:
                            if (value1 >= value2)
                            {
                                rightMatch = 1;
                            }
                            break;
                    }
                }
                // Product 0 means one side failed; 1 or 2 means every condition given passed.
                int match = rightMatch * leftMatch;
                if (match != 4)
                {
                    if (g_pfstyle == 1)
                    {
                        if (match > 0)
                        {
                            selected = 1;
                            // Style 1 keeps a row as soon as one item passes; style 2 drops it as
                            // soon as one fails.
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
            if (g_consist != 0)
            {
                int inconsistent = 0;
                value1 = g_datavector[g_var1pos];
                value2 = g_datavector[g_var2pos];
                // Mode 1 flags opposite signs or a zero on only one side; other modes flag
                // opposite signs or a nonzero first value with a zero second value.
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
            int format = Root.cttformat[item];
            int width = format / 100;
            // cttformat packs width and decimals as width * 100 + decimals, e.g. 1203 gives
            // "{0,12:F3}".
            object[] args = new object[] { "{0,", width, ":F", format - (width * 100), "}" };
            g_printline = g_printline + string.Format(string.Format("{0}{1}{2}{3}{4}", args), g_datavector[item]);
        }
        return 1;
    }

    /// <summary>
    /// Starts a new page; g_linecount is 3 for the title, the blank line and the one subtitle line.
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

    // Not written yet: reports that the command cannot run.
    public static int PfCom()
    {
    	Msg.ErrMsg(165004);
    	return -99999;
    }
}

using System.Windows.Forms;

/// <summary>
/// Static state for the ranking report: the sorted order, ranks, totals and running cumulative
/// shares for each item.
/// </summary>
public class PfCode3
{
    public static int g_sum;
    public static int g_consist;
    public static int g_linecount;
    public static int g_maxline;
    public static int g_maxchar;
    public static int g_maxsepline;
    public static int g_noitems;
    public static int g_page;
    public static int g_seplinecount;
    public static int g_rank;
    public static int g_wise;
    public static int[] g_secvector;
    public static int[,] g_rankvector;
    public static double g_coverage;
    public static double[] g_sumvector;
    public static double[] g_cummvector;
    public static double[,] g_valuevector;
    public static string g_date;
    public static string g_printline;
    public static string g_title;
    public static string g_subtitle;
    public static AFS g_afs;

    /// <summary>
    /// Ranks the first count entries of each item by value, highest first; equal values keep the
    /// lower entry index first, e.g. values 5, 9, 5 give ranks 1, 0, 2. g_secvector ends up holding
    /// item 0's order because items are processed in reverse.
    /// </summary>
    public static int Sort(int count)
    {
        for (int item = Root.cttposition - 1; item >= 0; item--)
        {
            for (int i = 0; i < count; i++)
            {
                g_secvector[i] = i;
            }
            // Selection sort, O(count squared), with the tie-break above keeping it stable.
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
    /// Appends each item's value, share and running cumulative share for one entry; item 0 has no
    /// rank column. Entries must be passed in print order, since g_cummvector carries the running
    /// total between calls.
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
                // A zero total gives a 0 share instead of dividing by zero.
                if (g_sumvector[index] != 0.0)
                {
                    share = (g_valuevector[index, entry] / g_sumvector[index]) * 100.0;
                }
                double cumulative = g_cummvector[index] + share;
                g_cummvector[index] = cumulative;
                if (index == 0)
                {
                    g_printline = g_printline + string.Format("{0,7:F1}{1,7:F1}", share, g_cummvector[0]);
                }
                else
                {
                    // Ranks are shown 1-based.
                    g_printline = g_printline + string.Format("{0,7:F1}{1,7:F1}{2,6}", share, g_cummvector[index], g_rankvector[index, entry] + 1);
                }
                index++;
            }
            while (index < Root.cttposition);
        }
        return 0;
    }

    /// <summary>
    /// Same page header as PfCode2: a form feed before every page but the first, and 3 lines
    /// counted.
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
    public static int Pfr()
    {
    	Msg.ErrMsg(165004);
    	return -99999;
    }
}

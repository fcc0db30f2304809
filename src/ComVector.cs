/*
 * Builds one object that carries a program's shared settings and lookup text as public fields. The
 * constructor first fills the 300-slot parameter table with default numbers. It then sizes the
 * skyline, combofilename, datafolderpath, procfolderpath and configitem arrays from particular
 * slots of that table, so those defaults must be in place before the arrays are made. After that
 * it sets string fields to empty or label text, writes setting key names into configitem, and
 * fills two families of one-character strings: char_ ones with ASCII characters and CHAR_ ones
 * with matching wide characters. The constructor is the only code in the class, and it ends by
 * recording the working directory.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ADAM;

public class ComVector
{
    // Positions pack a line and a column as line*TENTHOUSAND+column.
    public const int TENTHOUSAND = 10000;
    public const int ONETHOUSAND = 1000;

    /// <summary>
    /// The parameter array is created by its field initializer before this body runs, so the index
    /// writes below land in a live 300-slot array. Slots not written here, including everything
    /// from 100 upward, keep the default 0.
    /// </summary>
    public ComVector()
    {
        parameter[0] = 0;
        parameter[1] = 0;
        parameter[2] = 0;
        parameter[3] = 0;
        parameter[4] = 0;
        parameter[5] = 0;
        parameter[6] = 0;
        parameter[7] = 0;
        parameter[8] = 5;
        parameter[9] = 5;
        parameter[10] = 750;
        parameter[11] = 750;
        parameter[12] = 900;
        parameter[13] = 900;
        parameter[14] = 80;
        parameter[15] = 80;
        parameter[16] = 80;
        parameter[17] = 80;
        // Slot 18 sets the length of combofilename to 10. That matches the ten ComboFileName_0 to
        // ComboFileName_9 keys written into configitem further down, and changing one without the
        // other breaks that one-to-one match.
        parameter[18] = 10;
        parameter[19] = 0;
        // Slot 20 sizes datafolderpath at 6, matching DataFolderPath_0 to DataFolderPath_5. Slot
        // 22 below does the same for procfolderpath and ProcFolderPath_0 to ProcFolderPath_5.
        parameter[20] = 6;
        parameter[21] = 0;
        parameter[22] = 6;
        parameter[23] = 0;
        parameter[24] = 4000;
        parameter[25] = 4000;
        parameter[26] = 4000;
        parameter[27] = 4000;
        parameter[28] = 7;
        parameter[29] = 7;
        parameter[30] = 1;
        parameter[31] = 1;
        parameter[32] = 3;
        parameter[33] = 3;
        parameter[34] = 0;
        parameter[35] = 20;
        parameter[36] = 20;
        parameter[37] = 0;
        parameter[38] = 0;
        parameter[39] = 0;
        // Slot 40 sizes configitem at 60, so key indices 0 to 59 are valid. Writing index 60 or
        // more would throw IndexOutOfRangeException.
        parameter[40] = 60;
        parameter[41] = 10;
        parameter[42] = 10;
        parameter[43] = 0;
        parameter[44] = 0;
        parameter[45] = 0;
        parameter[46] = 0;
        parameter[47] = 0;
        parameter[48] = 0;
        parameter[49] = 0;
        parameter[50] = 10;
        parameter[51] = 0;
        parameter[52] = 30;
        parameter[53] = 99;
        parameter[54] = 0;
        parameter[55] = 0;
        parameter[56] = 0;
        parameter[57] = 0;
        parameter[58] = 50;
        parameter[59] = 0;
        parameter[60] = 30;
        parameter[61] = 30;
        parameter[62] = 30;
        parameter[63] = 30;
        parameter[64] = 20;
        parameter[65] = 20;
        parameter[66] = 0;
        parameter[67] = 0;
        parameter[68] = 0;
        parameter[69] = 0;
        parameter[70] = 250;
        parameter[71] = 250;
        // Slot 72 sets how many entries the skyline array gets, 10 by default.
        parameter[72] = 10;
        parameter[74] = 5;
        parameter[78] = 800;
        parameter[79] = 600;

        parameter[80] = 800;
        parameter[81] = 20;

        parameter[82] = 1000;
        parameter[83] = 0;
        parameter[84] = 0;
        parameter[85] = 0;
        parameter[86] = 0;
        parameter[87] = 0;
        parameter[88] = 0;
        parameter[89] = 0;
        parameter[90] = 0;
        parameter[91] = 0;
        parameter[92] = 0;
        parameter[93] = 0;
        parameter[94] = 0;
        parameter[95] = 0;
        parameter[96] = 0;
        parameter[97] = 0;
        parameter[98] = 0;
        parameter[99] = 0;

        int     i;
        // The arrays must be allocated after the defaults above. If they were moved earlier, every
        // length would read 0, the arrays would be empty and the first configitem write would
        // throw IndexOutOfRangeException. skyline only receives its slots here, and no
        // SkylineFrame values are created for them.
        skyline = new SkylineFrame[parameter[72]];
        combofilename = new string[parameter[18]];
        datafolderpath = new string[parameter[20]];
        procfolderpath = new string[parameter[22]];
        configitem = new string[parameter[40]];

        // Each path slot is set to the empty string because a new string array holds null. Code
        // calling string members on an unset entry would otherwise throw NullReferenceException.
        for(i = 0; i<parameter[18]; ++i)
            combofilename[i] = "";
        for(i = 0; i<parameter[20]; ++i)
            datafolderpath[i] = "";
        for(i = 0; i<parameter[22]; ++i)
            procfolderpath[i] = "";

        // These strings start empty rather than null for the same reason. version and userid
        // instead start with label text.
        tempstring1 = "";
        tempstring2 = "";
        tempstring3 = "";
        projfolderpath = "";
        execfilename = "";
        rowsectortablepath = "";
        colsectortablepath = "";
        version = "Version :";
        userid = "User ID :";
        // The numeric extract assignments repeat the field defaults of zero. The three string
        // assignments below them are the ones that replace null with the empty string.
        extractdouble = 0.0;
        extractint32 = 0;
        extractint64 = 0;
        extractdelimiter = 0;
        extractchar = "";
        extractstring = "";
        extractstring2 = "";

        // Each key sits at a fixed index of configitem. Entries holding the empty string separate
        // the groups, and any index never written stays null.
        configitem[0] = "Form1Size_Width";
        configitem[1] = "Form1Size_Height";
        configitem[2] = "Form1Location_X";
        configitem[3] = "Form1Location_Y";
        configitem[4] = "";
        configitem[6] = "";
        configitem[7] = "";
        configitem[8] = "";
        configitem[9] = "";

        // Each count key sits just before its numbered keys. NumberofComboFileNames at 10 is
        // followed by ComboFileName_0 at 11, so combo name k sits at 11+k. Data folder keys follow
        // the same rule from 22, and proc folder keys from 31.
        configitem[10] = "NumberofComboFileNames";
        configitem[11] = "ComboFileName_0";
        configitem[12] = "ComboFileName_1";
        configitem[13] = "ComboFileName_2";
        configitem[14] = "ComboFileName_3";
        configitem[15] = "ComboFileName_4";
        configitem[16] = "ComboFileName_5";
        configitem[17] = "ComboFileName_6";
        configitem[18] = "ComboFileName_7";
        configitem[19] = "ComboFileName_8";
        configitem[20] = "ComboFileName_9";
        configitem[21] = "NumberofDataFolderPaths";
        configitem[22] = "DataFolderPath_0";
        configitem[23] = "DataFolderPath_1";
        configitem[24] = "DataFolderPath_2";
        configitem[25] = "DataFolderPath_3";
        configitem[26] = "DataFolderPath_4";
        configitem[27] = "DataFolderPath_5";
        configitem[28] = "";
        configitem[29] = "";

        configitem[30] = "NumberofProcFolderPaths";
        configitem[31] = "ProcFolderPath_0";
        configitem[32] = "ProcFolderPath_1";
        configitem[33] = "ProcFolderPath_2";
        configitem[34] = "ProcFolderPath_3";
        configitem[35] = "ProcFolderPath_4";
        configitem[36] = "ProcFolderPath_5";
        configitem[37] = "";
        configitem[38] = "";
        configitem[39] = "ProjFolderPath";
        configitem[40] = "ExecFileName";
        configitem[41] = "RowSectorTablePath";
        configitem[42] = "ColSectorTablePath";
        configitem[43] = "";
        configitem[44] = "";
        configitem[45] = "";

        configitem[46] = "SizeofInt64DataArea";
        configitem[47] = "SizeofDoubleDataArea";
        configitem[48] = "SizeofStringDataArea";
        configitem[49] = "SizeofSubscriptArea";
        configitem[50] = "SizeofCommandArea";
        configitem[51] = "SizeofNameIndexarea";
        configitem[52] = "NumberofDimensions";

        configitem[53] = "SizeofExcelColumnon";
        configitem[54] = "";
        configitem[55] = "";
        configitem[56] = "";

        // The char_ values are strings rather than char values, so they can be concatenated or
        // compared with other strings directly. char_esc_v holds the same vertical-tab character
        // that the \v escape would give, written as a Unicode escape.
        char_control = "\u0002";
        char_esc_b = "\b";
        char_esc_f = "\f";
        char_esc_n = "\n";
        char_esc_r = "\r";
        char_esc_t = "\t";
        char_esc_v = "\u000B";
        char_space = " ";
        char_exclamation = "!";
        char_dquotation = "\"";
        char_sharp = "#";
        char_dollar = "$";
        char_parcent = "%";
        char_ampersand = @"&";
        char_squotation = @"'";
        char_lparen = "(";
        char_rparen = ")";
        char_aster = "*";
        char_plus = "+";
        char_comma = ",";
        char_minus = "-";
        char_period = ".";
        char_slash = @"/";
        char_equal = "=";
        char_0 = "0";
        char_1 = "1";
        char_2 = "2";
        char_3 = "3";
        char_4 = "4";
        char_5 = "5";
        char_6 = "6";
        char_7 = "7";
        char_8 = "8";
        char_9 = "9";
        char_colon = ":";
        char_semicolon = ";";
        char_less = "<";
        char_greater = ">";
        char_question = "?";
        char_A = "A";
        char_B = "B";
        char_C = "C";
        char_D = "D";
        char_E = "E";
        char_F = "F";
        char_G = "G";
        char_H = "H";
        char_I = "I";
        char_J = "J";
        char_K = "K";
        char_L = "L";
        char_M = "M";
        char_N = "N";
        char_O = "O";
        char_P = "P";
        char_Q = "Q";
        char_R = "R";
        char_S = "S";
        char_T = "T";
        char_U = "U";
        char_V = "V";
        char_W = "W";
        char_X = "X";
        char_Y = "Y";
        char_Z = "Z";
        char_at = "@";
        char_lbracket = @"[";
        // char_yen holds a backslash, the same value that char_backslash gets below, so a test
        // against either field matches the same character. The full-width yen sign is kept in
        // CHAR_yen.
        char_yen = @"\";
        char_rbracket = @"]";
        char_underscore = "_";
        char_a = "a";
        char_b = "b";
        char_c = "c";
        char_d = "d";
        char_e = "e";
        char_f = "f";
        char_g = "g";
        char_h = "h";
        char_i = "i";
        char_j = "j";
        char_k = "k";
        char_l = "l";
        char_m = "m";
        char_n = "n";
        char_o = "o";
        char_p = "p";
        char_q = "q";
        char_r = "r";
        char_s = "s";
        char_t = "t";
        char_u = "u";
        char_v = "v";
        char_w = "w";
        char_x = "x";
        char_y = "y";
        char_z = "z";
        char_lbrace = "{";
        char_vline = "|";
        char_rbrace = "}";

        char_backslash = @"\";

        // Each CHAR_ field pairs with a char_ field of the same suffix and holds a wide form. Most
        // are full-width characters, while CHAR_space is the ideographic space and CHAR_dquotation
        // and CHAR_squotation are curly right quotation marks.
        CHAR_space = "　";
        CHAR_exclamation = "！";
        CHAR_dquotation = "”";
        CHAR_sharp = "＃";
        CHAR_dollar = "＄";
        CHAR_parcent = "％";
        CHAR_ampersand = "＆";
        CHAR_squotation = "’";
        CHAR_lparen = "（";
        CHAR_rparen = "）";
        CHAR_aster = "＊";
        CHAR_plus = "＋";
        CHAR_comma = "，";
        CHAR_minus = "－";
        CHAR_period = "．";
        CHAR_slash = "／";
        CHAR_equal = "＝";
        CHAR_0 = "０";
        CHAR_1 = "１";
        CHAR_2 = "２";
        CHAR_3 = "３";
        CHAR_4 = "４";
        CHAR_5 = "５";
        CHAR_6 = "６";
        CHAR_7 = "７";
        CHAR_8 = "８";
        CHAR_9 = "９";
        CHAR_colon = "：";
        CHAR_semicolon = "；";
        CHAR_less = "＜";
        CHAR_greater = "＞";
        CHAR_question = "？";
        CHAR_A = "Ａ";
        CHAR_B = "Ｂ";
        CHAR_C = "Ｃ";
        CHAR_D = "Ｄ";
        CHAR_E = "Ｅ";
        CHAR_F = "Ｆ";
        CHAR_G = "Ｇ";
        CHAR_H = "Ｈ";
        CHAR_I = "Ｉ";
        CHAR_J = "Ｊ";
        CHAR_K = "Ｋ";
        CHAR_L = "Ｌ";
        CHAR_M = "Ｍ";
        CHAR_N = "Ｎ";
        CHAR_O = "Ｏ";
        CHAR_P = "Ｐ";
        CHAR_Q = "Ｑ";
        CHAR_R = "Ｒ";
        CHAR_S = "Ｓ";
        CHAR_T = "Ｔ";
        CHAR_U = "Ｕ";
        CHAR_V = "Ｖ";
        CHAR_W = "Ｗ";
        CHAR_X = "Ｘ";
        CHAR_Y = "Ｙ";
        CHAR_Z = "Ｚ";
        CHAR_at  = "＠";
        CHAR_lbracket = "［";
        CHAR_yen = "￥";
        CHAR_rbracket = "］";
        CHAR_underscore = "＿";
        CHAR_a = "ａ";
        CHAR_b = "ｂ";
        CHAR_c = "ｃ";
        CHAR_d = "ｄ";
        CHAR_e = "ｅ";
        CHAR_f = "ｆ";
        CHAR_g = "ｇ";
        CHAR_h = "ｈ";
        CHAR_i = "ｉ";
        CHAR_j = "ｊ";
        CHAR_k = "ｋ";
        CHAR_l = "ｌ";
        CHAR_m = "ｍ";
        CHAR_n = "ｎ";
        CHAR_o = "ｏ";
        CHAR_p = "ｐ";
        CHAR_q = "ｑ";
        CHAR_r = "ｒ";
        CHAR_s = "ｓ";
        CHAR_t = "ｔ";
        CHAR_u = "ｕ";
        CHAR_v = "ｖ";
        CHAR_w = "ｗ";
        CHAR_x = "ｘ";
        CHAR_y = "ｙ";
        CHAR_z = "ｚ";
        CHAR_lbrace = "｛";
        CHAR_vline = "｜";
        CHAR_rbrace = "｝";

        // currentdir is read once, at construction, with a trailing backslash appended so a file
        // name can be joined to it directly. It does not follow later changes to the process
        // working directory.
        currentdir = Environment.CurrentDirectory + char_backslash;
    }

    public double extractdouble;
    public Int32 extractint32;
    public Int64 extractint64;
    public Int32 extractdelimiter;
    /// <summary>
    /// The constructor writes defaults only within indices 0 to 99. The remaining slots start at 0.
    /// </summary>
    public Int32[] parameter = new Int32[300];

    public SkylineFrame[] skyline;
    public string   extractchar;
    public string   extractstring;
    public string   extractstring2;
    public string   currentdir;
    public string   projfolderpath;
    public string   execfilename;
    public string   version;
    public string   userid;
    public string   rowsectortablepath;
    public string   colsectortablepath;
    public string   tempstring1;
    public string   tempstring2;
    public string   tempstring3;
    /// <summary>
    /// The lengths of these three arrays are fixed from parameter slots 18, 20 and 22 when the
    /// object is built. Changing those slots afterwards does not resize the arrays.
    /// </summary>
    public string[] combofilename;
    public string[] datafolderpath;
    public string[] procfolderpath;
    public string[] configitem;
    /// <summary>
    /// Hmillion is a long, so multiplying an Int32 by it is carried out in 64-bit arithmetic and
    /// yields an Int64.
    /// </summary>
    public long Hmillion = 100000000;

    /// <summary>
    /// Each char_ field below is set by the constructor to a one-character string.
    /// </summary>
    public string   char_control;
    public string   char_esc_b;
    public string   char_esc_f;
    public string   char_esc_n;
    public string   char_esc_r;
    public string   char_esc_t;
    public string   char_esc_v;
    public string   char_space;
    public string   char_exclamation;
    public string   char_dquotation;
    public string   char_sharp;
    public string   char_dollar;
    public string   char_parcent;
    public string   char_ampersand;
    public string   char_squotation;
    public string   char_lparen;
    public string   char_rparen;
    public string   char_aster;
    public string   char_plus;
    public string   char_comma;
    public string   char_minus;
    public string   char_period;
    public string   char_slash;
    public string   char_equal;
    public string   char_0;
    public string   char_1;
    public string   char_2;
    public string   char_3;
    public string   char_4;
    public string   char_5;
    public string   char_6;
    public string   char_7;
    public string   char_8;
    public string   char_9;
    public string   char_colon;
    public string   char_semicolon;
    public string   char_less;
    public string   char_greater;
    public string   char_question;
    public string   char_A;
    public string   char_B;
    public string   char_C;
    public string   char_D;
    public string   char_E;
    public string   char_F;
    public string   char_G;
    public string   char_H;
    public string   char_I;
    public string   char_J;
    public string   char_K;
    public string   char_L;
    public string   char_M;
    public string   char_N;
    public string   char_O;
    public string   char_P;
    public string   char_Q;
    public string   char_R;
    public string   char_S;
    public string   char_T;
    public string   char_U;
    public string   char_V;
    public string   char_W;
    public string   char_X;
    public string   char_Y;
    public string   char_Z;
    public string   char_at;
    public string   char_lbracket;
    public string   char_yen;
    public string   char_rbracket;
    public string   char_underscore;
    public string   char_a;
    public string   char_b;
    public string   char_c;
    public string   char_d;
    public string   char_e;
    public string   char_f;
    public string   char_g;
    public string   char_h;
    public string   char_i;
    public string   char_j;
    public string   char_k;
    public string   char_l;
    public string   char_m;
    public string   char_n;
    public string   char_o;
    public string   char_p;
    public string   char_q;
    public string   char_r;
    public string   char_s;
    public string   char_t;
    public string   char_u;
    public string   char_v;
    public string   char_w;
    public string   char_x;
    public string   char_y;
    public string   char_z;
    public string   char_lbrace;
    public string   char_vline;
    public string   char_rbrace;
    public string   char_backslash;
    public string   CHAR_space;
    public string   CHAR_exclamation;
    public string   CHAR_dquotation;
    public string   CHAR_sharp;
    public string   CHAR_dollar;
    public string   CHAR_parcent;
    public string   CHAR_ampersand;
    public string   CHAR_squotation;
    public string   CHAR_lparen;
    public string   CHAR_rparen;
    public string   CHAR_aster;
    public string   CHAR_plus;
    public string   CHAR_comma;
    public string   CHAR_minus;
    public string   CHAR_period;
    public string   CHAR_slash;
    public string   CHAR_equal;
    public string   CHAR_0;
    public string   CHAR_1;
    public string   CHAR_2;
    public string   CHAR_3;
    public string   CHAR_4;
    public string   CHAR_5;
    public string   CHAR_6;
    public string   CHAR_7;
    public string   CHAR_8;
    public string   CHAR_9;
    public string   CHAR_colon;
    public string   CHAR_semicolon;
    public string   CHAR_less;
    public string   CHAR_greater;
    public string   CHAR_question;
    public string   CHAR_A;
    public string   CHAR_B;
    public string   CHAR_C;
    public string   CHAR_D;
    public string   CHAR_E;
    public string   CHAR_F;
    public string   CHAR_G;
    public string   CHAR_H;
    public string   CHAR_I;
    public string   CHAR_J;
    public string   CHAR_K;
    public string   CHAR_L;
    public string   CHAR_M;
    public string   CHAR_N;
    public string   CHAR_O;
    public string   CHAR_P;
    public string   CHAR_Q;
    public string   CHAR_R;
    public string   CHAR_S;
    public string   CHAR_T;
    public string   CHAR_U;
    public string   CHAR_V;
    public string   CHAR_W;
    public string   CHAR_X;
    public string   CHAR_Y;
    public string   CHAR_Z;
    public string   CHAR_at;
    public string   CHAR_rbracket;
    public string   CHAR_yen;
    public string   CHAR_lbracket;
    public string   CHAR_underscore;
    public string   CHAR_a;
    public string   CHAR_b;
    public string   CHAR_c;
    public string   CHAR_d;
    public string   CHAR_e;
    public string   CHAR_f;
    public string   CHAR_g;
    public string   CHAR_h;
    public string   CHAR_i;
    public string   CHAR_j;
    public string   CHAR_k;
    public string   CHAR_l;
    public string   CHAR_m;
    public string   CHAR_n;
    public string   CHAR_o;
    public string   CHAR_p;
    public string   CHAR_q;
    public string   CHAR_r;
    public string   CHAR_s;
    public string   CHAR_t;
    public string   CHAR_u;
    public string   CHAR_v;
    public string   CHAR_w;
    public string   CHAR_x;
    public string   CHAR_y;
    public string   CHAR_z;
    public string   CHAR_lbrace;
    public string   CHAR_vline;
    public string   CHAR_rbrace;
    public string   CHAR_backslash;
}

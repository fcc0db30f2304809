/*
 * Parses a skyline drawing statement (named option groups plus a two-dimensional data matrix) from
 * the shared token stream and opens a frame that draws the result. DrawPicture reads keyword
 * groups through Tools.ExtractForce, checks each group, and records the matrix and sector-name
 * variables in the Root ctt tables. It then turns the matrix rows into x edges and flipped y
 * heights and passes them to a new SkylineFrame. Open frames sit in Tools.comVector.skyline, with
 * their count held in parameter[73]. DrawPicture adds to the top of that stack and SkylineDelete
 * removes from the top.
 */
using System;
using System.Windows.Forms;
namespace ADAM
{
public class ComBox
{
	/// <summary>
	/// DrawPicture copies the checked window width here just before it creates the frame.
	/// </summary>
	public static int windowszwidth;
	/// <summary>
	/// DrawPicture copies the checked window height here along with the width.
	/// </summary>
	public static int windowszheight;
	public static float af;
	public static float bf;
}
// skyline demo
public class Skyline
{
	 public static ComBox combox;
	 // skyline delete
	 public static int SkylineDelete()
	 {
		  // parameter[73] holds the number of open frames, so decrementing it first makes it the
		  // index of the newest frame, which is then disposed; frames are removed in reverse order
		  // of creation.
		  Tools.comVector.parameter[73]--;
		  Tools.comVector.skyline[Tools.comVector.parameter[73]].Dispose();
		  return 0;
	 }
	 // draw - draw picture
	 public static int DrawPicture()
	 {
		  // Sized by parameter[74], the same limit the color group checks against; the five
		  // entries set below are the defaults used when no color group is given.
		  string[] color = new string[Tools.comVector.parameter[74]];
		  color[0] = "white";
		  color[1] = "white";
		  color[2] = "yellow";
		  color[3] = "skyBlue";
		  color[4] = "blue";
		  // Names accepted by the color group; each given name is matched after ConvertChar
		  // against this table.
		  string[] allcolor = new string[63];
		  allcolor[0] = "aqua";
		  allcolor[1] = "aquamarine";
		  allcolor[2] = "black";
		  allcolor[3] = "blue";
		  allcolor[4] = "blueviolet";
		  allcolor[5] = "brown";
		  allcolor[6] = "cyan";
		  allcolor[7] = "darkblue";
		  allcolor[8] = "darkcyan";
		  allcolor[9] = "darkgray";
		  allcolor[10] = "darkgreen";
		  allcolor[11] = "darkmagenta";
		  allcolor[12] = "darkorange";
		  allcolor[13] = "darkred";
		  allcolor[14] = "darksalmon";
		  allcolor[15] = "darkviolet";
		  allcolor[16] = "deeppink";
		  allcolor[17] = "deepskyblue";
		  allcolor[18] = "gold";
		  allcolor[19] = "gray";
		  allcolor[20] = "green";
		  allcolor[21] = "greenyellow";
		  allcolor[22] = "hotpink";
		  allcolor[23] = "ivory";
		  allcolor[24] = "lawngreen";
		  allcolor[25] = "lightblue";
		  allcolor[26] = "lightcyan";
		  allcolor[27] = "lightgreen";
		  allcolor[28] = "lightgrey";
		  allcolor[29] = "lightpink";
		  allcolor[30] = "lightsalmon";
		  allcolor[31] = "lightskyblue";
		  allcolor[32] = "lightyellow";
		  allcolor[33] = "lime";
		  allcolor[34] = "limegreen";
		  allcolor[35] = "magenta";
		  allcolor[36] = "mediumblue";
		  allcolor[37] = "mediumorchid";
		  allcolor[38] = "mediumpurple";
		  allcolor[39] = "mediumvioletred";
		  allcolor[40] = "midnightblue";
		  allcolor[41] = "navy";
		  allcolor[42] = "olive";
		  allcolor[43] = "orange";
		  allcolor[44] = "orangered";
		  allcolor[45] = "palegreen";
		  allcolor[46] = "pink";
		  allcolor[47] = "plum";
		  allcolor[48] = "purple";
		  allcolor[49] = "red";
		  allcolor[50] = "salmon";
		  allcolor[51] = "sandybrown";
		  allcolor[52] = "seagreen";
		  allcolor[53] = "silver";
		  allcolor[54] = "skyblue";
		  allcolor[55] = "snow";
		  allcolor[56] = "springgreen";
		  allcolor[57] = "violet";
		  allcolor[58] = "wheat";
		  allcolor[59] = "white";
		  allcolor[60] = "whitesmoke";
		  allcolor[61] = "yellow";
		  allcolor[62] = "yellowgreen";
		  int allcolornum = allcolor.Length;
		  // parameter[73] is both the count of open frames and the slot the new frame will take,
		  // so it must stay below the limit held in parameter[72].
		  if (Tools.comVector.parameter[73] >= Tools.comVector.parameter[72])  {
			   Msg.ErrMc(476001);
			   return Define.FAIL;
		  }
		  string title = "";
		  // Defaults for the title position, the picture rectangle (xfrom..xto, yfrom..yto), the
		  // baseline ybox and the window size; they are measured upward from the bottom and
		  // flipped near the end.
		  int xtitle = 40;
		  int ytitle = 240;
		  int xfrom = 50;
		  int yfrom = 15;
		  int xto = 710;
		  int yto = 165;
		  int ybox = 70;
		  int windowszwidth = 720;
		  int windowszheight = 260;
		  string drawmodel = "t1";
		  int count = 0, i, k, varindex;
		  int beginpos, subsndxfrom;
		  int cttpos = 0, secstart = 0, vartype = 0;
		  // begin
		  int colorSet = 0;
		  int matrixSet = 0;
		  int windowsizeSet = 0;
		  int titleSet = 0;
		  int sectornameSet = 0;
		  int modelSet = 0;
		  int optionSet = 0;
		  // Resets the ctt slot counter, so the matrix and sector-name variables of this statement
		  // fill slots from 0 in the order they appear.
		  Root.cttposition = 0;
		  Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
		  // The statement must open with '('; each loop pass below then handles one keyword group
		  // or the matrix variable.
		  if (Tools.comVector.extractdelimiter != '(')  {
			   Msg.ErrMc(476002);
			   return Define.FAIL;
		  }
		  int stat = Tools.ExtractForce(0);
		  if (stat == Define.FAIL)
			   return Define.FAIL;
		  // Each pass starts with a string token, either a keyword or the name of the matrix
		  // variable; any other token type ends parsing with an error.
		  while (true)  {
			   if (stat != Define.TOKSTRING)  {
				   Msg.ErrMc(476003);
				   return Define.FAIL;
			   }
			   string str = Tools.ConvertChar(Tools.comVector.extractstring);
			   if (str == "title")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476004);
					   return Define.FAIL;
				   }
				   if (titleSet > 0)  {
					   Msg.ErrMc(476005);
					   return Define.FAIL;
				   }
				   titleSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   if (stat != Define.TOKSTRING)  {
					   Msg.ErrMc(476006);
					   return Define.FAIL;
				   }
				   title = Tools.comVector.extractstring;
				   if (Tools.comVector.extractdelimiter != ')')  {
					   Msg.ErrMc(476007);
					   return Define.FAIL;
				   }
				   // When parameter[5] equals 476, each group prints what it parsed, which serves
				   // as a trace of the statement.
				   if (Tools.comVector.parameter[5] == 476)
					   Tools.PutNL(String.Format("title<{0}>", title));
			   }
			   else if (str == "windowsize")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476008);
					   return Define.FAIL;
				   }
				   if (windowsizeSet > 0)  {
					   Msg.ErrMc(476009);
					   return Define.FAIL;
				   }
				   windowsizeSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   // Takes up to two integers, width then height; an empty position keeps the
				   // default, so windowsize(,400) leaves the width at 720 and sets the height to
				   // 400.
				   for (int argno = 0; argno < 2; argno++)  {
					   if (stat == Define.TOKNONAME)  {
						   int emptydelim = Tools.comVector.extractdelimiter;
						   if (emptydelim != ')' && emptydelim != ',')  {
							   Msg.ErrMc(476010);
							   return Define.FAIL;
						   }
					   }
					   else if (stat == Define.TOKINT32)  {
						   if (argno == 0)  {
							   windowszwidth = Tools.comVector.extractint32;
							   // Width must be in 300..740 and height in 150..500.
							   if (windowszwidth < 300 || windowszwidth > 740)  {
								   Msg.ErrMc(476011);
								   return Define.FAIL;
							   }
						   }
						   else if (argno == 1)  {
							   windowszheight = Tools.comVector.extractint32;
							   if (windowszheight < 150 || windowszheight > 500)  {
								   Msg.ErrMc(476012);
								   return Define.FAIL;
							   }
						   }
					   }
					   else  {
						   Msg.ErrMc(476013);
						   return Define.FAIL;
					   }
					   // A ')' ends the list early; a ',' moves on to the next position.
					   int delim = Tools.comVector.extractdelimiter;
					   if (delim == ')')
						   break;
					   if (delim != ',')  {
						   Msg.ErrMc(476014);
						   return Define.FAIL;
					   }
					   stat = Tools.ExtractForce(0);
					   if (stat == Define.FAIL)
						   return Define.FAIL;
				   }
				   if (Tools.comVector.extractdelimiter != ')')  {
					   Msg.ErrMc(476015);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.parameter[5] == 476)
					   Tools.PutNL(String.Format("windowsize<{0},{1}>", windowszwidth, windowszheight));
			   }
			   else if (str == "option")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476016);
					   return Define.FAIL;
				   }
				   if (optionSet > 0)  {
					   Msg.ErrMc(476017);
					   return Define.FAIL;
				   }
				   optionSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   // Up to seven non-negative integers, in this order: xtitle, ytitle, xfrom,
				   // yfrom, xto, yto, ybox. Empty positions keep their current values.
				   for (int argno = 0; argno < 7; argno++)  {
					   if (stat == Define.TOKNONAME)  {
						   int emptydelim = Tools.comVector.extractdelimiter;
						   if (emptydelim != ')' && emptydelim != ',')  {
							   Msg.ErrMc(476018);
							   return Define.FAIL;
						   }
					   }
					   else if (stat == Define.TOKINT32)  {
						   int value = Tools.comVector.extractint32;
						   if (value < 0)  {
							   Msg.ErrMc(476019);
							   return Define.FAIL;
						   }
						   if (argno == 0)
							   xtitle = value;
						   else if (argno == 1)
							   ytitle = value;
						   else if (argno == 2)
							   xfrom = value;
						   else if (argno == 3)
							   yfrom = value;
						   else if (argno == 4)  {
							   xto = value;
							   // Each check compares against the value already in effect, either
							   // from this group or the default. For example, option(,,100,,50)
							   // sets xfrom to 100 and then rejects xto 50.
							   if (xto < xfrom)  {
								   Msg.ErrMc(476020);
								   return Define.FAIL;
							   }
						   }
						   else if (argno == 5)  {
							   yto = value;
							   if (yto < yfrom)  {
								   Msg.ErrMc(476021);
								   return Define.FAIL;
							   }
						   }
						   else if (argno == 6)  {
							   // The baseline must lie inside the vertical range yfrom..yto.
							   ybox = value;
							   if (ybox < yfrom)  {
								   Msg.ErrMc(476022);
								   return Define.FAIL;
							   }
							   if (ybox > yto)  {
								   Msg.ErrMc(476023);
								   return Define.FAIL;
							   }
						   }
					   }
					   else  {
						   Msg.ErrMc(476024);
						   return Define.FAIL;
					   }
					   int delim = Tools.comVector.extractdelimiter;
					   if (delim == ')')
						   break;
					   if (delim != ',')  {
						   Msg.ErrMc(476025);
						   return Define.FAIL;
					   }
					   stat = Tools.ExtractForce(0);
					   if (stat == Define.FAIL)
						   return Define.FAIL;
				   }
				   if (Tools.comVector.extractdelimiter != ')')  {
					   Msg.ErrMc(476026);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.parameter[5] == 476)  {
					   Tools.PutNL(String.Format("option titlepos<{0},{1}> picrectBase<{2}>",
						xtitle, ytitle, ybox));
					   Tools.PutNL(String.Format("option " +
						"picrectLeft<{0}> Bottom<{1}> Right<{2}> Top<{3}>",
						xfrom, yfrom, xto, yto));
				   }
			   } // structure
			   else if (str == "model")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476027);
					   return Define.FAIL;
				   }
				   if (modelSet > 0)  {
					   Msg.ErrMc(476028);
					   return Define.FAIL;
				   }
				   modelSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   // An empty model() keeps the default t1. Otherwise only t1, t2, m1 or m2 is
				   // accepted.
				   if (stat == Define.TOKNONAME)  {
					   if (Tools.comVector.extractdelimiter != ')')  {
						   Msg.ErrMc(476029);
						   return Define.FAIL;
					   }
				   } // token - no name
				   else if (stat == Define.TOKSTRING)  {
					   drawmodel = Tools.ConvertChar(Tools.comVector.extractstring);
					   if (drawmodel != "t1" && drawmodel != "t2" &&
						  drawmodel != "m1" && drawmodel != "m2")  {
						   Msg.ErrMc(476030);
						   return Define.FAIL;
					   }
					   if (Tools.comVector.extractdelimiter != ')')  {
						   Msg.ErrMc(476031);
						   return Define.FAIL;
					   }
					   if (Tools.comVector.parameter[5] == 476)
						   Tools.PutNL(String.Format("model<{0}>", drawmodel));
				   } // drawmodel
			   } // structure model
			   else if (str == "color")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476032);
					   return Define.FAIL;
				   }
				   if (colorSet > 0)  {
					   Msg.ErrMc(476033);
					   return Define.FAIL;
				   }
				   colorSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   // Reads a comma-separated list of color names into color from index 0,
				   // replacing the defaults one at a time; count ends up as the number of names
				   // given.
				   while (true)  {
					   if (stat != Define.TOKSTRING)  {
						   Msg.ErrMc(476034);
						   return Define.FAIL;
					   }
					   if (count >= Tools.comVector.parameter[74])  {
						   Msg.ErrMc(476035);
						   return Define.FAIL;
					   }
					   str = Tools.ConvertChar(Tools.comVector.extractstring);
					   int colorindex = 0;
					   for (; colorindex < allcolornum; colorindex++)  {
						   if (str == allcolor[colorindex])  {
							   // Stores the name as it was written, not the converted form used
							   // for the match.
							   color[count] = Tools.comVector.extractstring;
							   count++;
							   break;
						   }
					   }
					   // The loop reaches allcolornum only when no table entry matched.
					   if (colorindex >= allcolornum)  {
						   Msg.ErrMc(476036);
						   return Define.FAIL;
					   }
					   int delim = Tools.comVector.extractdelimiter;
					   if (delim == ')')
						   break;
					   if (delim != ',')  {
						   Msg.ErrMc(476037);
						   return Define.FAIL;
					   }
					   stat = Tools.ExtractForce(0);
					   if (stat == Define.FAIL)
						   return Define.FAIL;
				   }
				   if (Tools.comVector.parameter[5] == 476)  {
					   int index = 0;
					   if (index < count)  {
						   do  {
							   Tools.PutNL(string.Format("color<{0}>", color[index]));
							   index++;
						   }
						   while (index < count);
					   }
				   }
			   } // range color
			   else if (str == "sectorname")  {
				   if (Tools.comVector.extractdelimiter != '(')  {
					   Msg.ErrMc(476038);
					   return Define.FAIL;
				   }
				   if (sectornameSet > 0)  {
					   Msg.ErrMc(476039);
					   return Define.FAIL;
				   }
				   sectornameSet++;
				   stat = Tools.ExtractForce(0);
				   if (stat == Define.FAIL)
					   return Define.FAIL;
				   if (stat != Define.TOKSTRING)  {
					   Msg.ErrMc(476040);
					   return Define.FAIL;
				   }
				   // Variables are looked up by "V:" plus the written name among the first
				   // parameter[37] entries of Root.ndxindexname.
				   str = "V:" + Tools.comVector.extractstring;
				   for (varindex = 0; varindex < Tools.comVector.parameter[37]; varindex++)  {
					   if (Root.ndxindexname[varindex] == str)
						   break;
				   }
				   if (varindex >= Tools.comVector.parameter[37])  {
					   Msg.ErrMc(476041);
					   return Define.FAIL;
				   }
				   // The sector-name variable's ctt slot is remembered in secstart so its
				   // subscript range and data can be read after parsing.
				   secstart = Root.cttposition;
				   int secvartype = Root.ndxvartype[varindex];
				   Root.cttvartype[Root.cttposition] = secvartype;
				   Root.cttvarndxpos[Root.cttposition] = varindex;
				   Root.cttbeginpos[Root.cttposition] = Root.ndxbeginpos[varindex];
				   int secdim = Root.ndxdim[varindex];
				   Root.cttdim[Root.cttposition] = secdim;
				   Root.cttarraysz[Root.cttposition, 0] = Root.ndxarraysz[varindex, 0];
				   // The sector names must come from a one-dimensional char variable given with a
				   // single subscript, as in name[...].
				   if(secdim != 1)  {
					   Msg.ErrMc(476042);
					   return Define.FAIL;
				   }
				   if(secvartype != Define.CHARVAR)  {
					   Msg.ErrMc(476043);
					   return Define.FAIL;
				   }
				   if(Tools.comVector.extractdelimiter != '[')  {
					   Msg.ErrMc(476044);
					   return Define.FAIL;
				   }
				   // Tools.Subscript parses the bracketed subscript and sets Root.cttdimcount to
				   // the number of subscripts that were given.
				   if(Tools.Subscript() == Define.FAIL)
					   return Define.FAIL;
				   if(Root.cttdimcount != 1)  {
					   Msg.ErrMc(476045);
					   return Define.FAIL;
				   }
				   if(Tools.comVector.extractdelimiter != ']')  {
					   Msg.ErrMc(476046);
					   return Define.FAIL;
				   }
				   stat = Tools.ExtractForce(0);
				   if(stat == Define.FAIL)
					   return Define.FAIL;
				   if(Tools.comVector.extractdelimiter != ')')  {
					   Msg.ErrMc(476047);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.parameter[5] == 476)  {
					   varindex = Root.cttposition;
					   str = Root.ndxindexname[Root.cttvarndxpos[varindex]].Remove(0,2);
					   Tools.PutNL(String.Format(
					    "secname<{0}> dim<{1}> type<{2}> ndxpos<{3}> beginpos<{4}>"
					    , str, Root.cttdim[varindex], Root.cttvartype[varindex]
					    , Root.cttvarndxpos[varindex], Root.cttbeginpos[varindex]));
				   }
				   // Moves on to a fresh ctt slot, so a later matrix variable does not overwrite
				   // this one.
				   Root.cttposition++;
			   } // var - structure sectorname
			   else  {
				   // Any other word has to be a known two-dimensional int or double array; this is
				   // the data matrix. It may be given only once (matrixSet).
				   str = "V:" + Tools.comVector.extractstring;
				   // Any word that is not a keyword has to name a known variable; it becomes the
				   // data matrix.
				   for (varindex = 0; varindex < Tools.comVector.parameter[37]; varindex++)  {
					   if (Root.ndxindexname[varindex] == str)
						   break;
				   }
				   if (varindex >= Tools.comVector.parameter[37])  {
					   Msg.ErrMc(476048);
					   return Define.FAIL;
				   }
				   if (matrixSet > 0)  {
					   Msg.ErrMc(476049);
					   return Define.FAIL;
				   }
				   matrixSet++;
				   // cttpos records the matrix slot; vartype is kept because the copy loop later
				   // uses it to choose between integer and double storage.
				   cttpos = Root.cttposition;
				   vartype = Root.ndxvartype[varindex];
				   Root.cttvartype[Root.cttposition] = vartype;
				   Root.cttvarndxpos[Root.cttposition] = varindex;
				   Root.cttbeginpos[Root.cttposition] = Root.ndxbeginpos[varindex];
				   int dim = Root.ndxdim[varindex];
				   Root.cttdim[Root.cttposition] = dim;
				   Root.cttarraysz[Root.cttposition, 0] = Root.ndxarraysz[varindex, 0];
				   Root.cttarraysz[Root.cttposition, 1] = Root.ndxarraysz[varindex, 1];
				   // The matrix must be two-dimensional, of int32 or double type, and be given
				   // with two subscripts.
				   if (dim != 2)  {
					   Msg.ErrMc(476050);
					   return Define.FAIL;
				   }
				   if (vartype != Define.INT32VAR && vartype != Define.DOUBLEVAR)  {
					   Msg.ErrMc(476051);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.extractdelimiter != '[')  {
					   Msg.ErrMc(476052);
					   return Define.FAIL;
				   }
				   if (Tools.Subscript() == Define.FAIL)
					   return Define.FAIL;
				   if (Root.cttdimcount != 2)  {
					   Msg.ErrMc(476053);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.extractdelimiter != ']')  {
					   Msg.ErrMc(476054);
					   return Define.FAIL;
				   }
				   if (Tools.comVector.parameter[5] == 476)  {
					   varindex = Root.cttposition;
					   str = Root.ndxindexname[Root.cttvarndxpos[varindex]].Remove(0,2);
					   Tools.PutNL(String.Format(
					    "varname<{0}> dim<{1}> type<{2}> ndxpos<{3}> beginpos<{4}>"
					    , str, Root.cttdim[varindex], Root.cttvartype[varindex]
					    , Root.cttvarndxpos[varindex], Root.cttbeginpos[varindex]));
				   }
				   Root.cttposition++;
			   } // var
			   // After a group, a nameless token ending in ';' finishes the statement, and one
			   // ending in ',' fetches the next token. Otherwise the token just read becomes the
			   // next keyword, and a nameless token with any other delimiter fails the string
			   // check at the top of the loop.
			   stat = Tools.ExtractForce(0);
			   if (stat == Define.FAIL)
				   return Define.FAIL;
			   if (stat == Define.TOKNONAME)  {
				   int delim = Tools.comVector.extractdelimiter;
				   if (delim == ';')
					   break;
				   if (delim == ',')  {
					   stat = Tools.ExtractForce(0);
					   if (stat == Define.FAIL)
						   return Define.FAIL;
				   }
			   }
		  } // endwhile
		  // All drawing happens only when the title position lies inside the window; otherwise the
		  // method falls through to the error after this block.
		  if (xtitle < windowszwidth && ytitle < windowszheight)  {
			   // Every edge of the picture rectangle and the baseline has to fall inside the
			   // window size chosen above.
			   if (xfrom >= windowszwidth)  {
				   Msg.ErrMsg(476056);
				   return Define.FAIL;
			   }
			   if (xto >= windowszwidth)  {
				   Msg.ErrMsg(476057);
				   return Define.FAIL;
			   }
			   if (yfrom >= windowszheight)  {
				   Msg.ErrMsg(476058);
				   return Define.FAIL;
			   }
			   if (yto >= windowszheight)  {
				   Msg.ErrMsg(476059);
				   return Define.FAIL;
			   }
			   if (ybox >= windowszheight)  {
				   Msg.ErrMsg(476060);
				   return Define.FAIL;
			   }
			   if (matrixSet == 0)  {
				   Msg.ErrMsg(476061);
				   return Define.FAIL;
			   }
			   // The row and column counts come from the subscript range that Subscript stored for
			   // the matrix slot.
			   int rowcount = Root.cttsubsto[cttpos, 0] - Root.cttsubsfrom[cttpos, 0];
			   int colcount = Root.cttsubsto[cttpos, 1] - Root.cttsubsfrom[cttpos, 1];
			   if (Tools.comVector.parameter[5] == 476)
				   Tools.PutNL(string.Format("matrix size<{0},{1}>", rowcount, colcount));
			   if (sectornameSet != 0)  {
				   // With sector names, the subscript range of the names must be as long as the
				   // matrix row range, giving one name per row.
				   if (rowcount != Root.cttsubsto[secstart, 0] - Root.cttsubsfrom[secstart, 0])  {
					   Msg.ErrMsg(476062);
					   return Define.FAIL;
				   }
			   }
			   // Models t1 and t2 need 4 matrix columns and m1 and m2 need 5. If no colors were
			   // given, count takes that number and the defaults are used. Otherwise exactly that
			   // many colors are required.
			   if (drawmodel == "t1" || drawmodel == "t2")  {
				   if (colcount != 4)  {
					   Msg.ErrMsg(476063);
					   return Define.FAIL;
				   }
				   if (count == 0)
					   count = 4;
				   else if (count != 4)  {
					   Msg.ErrMsg(476064);
					   return Define.FAIL;
				   }
			   }
			   if (drawmodel == "m1" || drawmodel == "m2")  {
				   if (colcount != 5)  {
					   Msg.ErrMsg(476065);
					   return Define.FAIL;
				   }
				   if (count == 0)
					   count = 5;
				   else if (count != 5)  {
					   Msg.ErrMsg(476066);
					   return Define.FAIL;
				   }
			   }
			   int[] coption = new int[11];
			   string[] secname = new string[rowcount];
			   // One extra column, index colcount, keeps a copy of the original column 1, which
			   // later serves as the divisor for the height columns.
			   double[,] grid = new Double[rowcount, colcount + 1];
			   // Without a sectorname group, every sector label is an empty string.
			   if (sectornameSet == 0)  {
				   for (k = 0; k < rowcount; k++)  {
					   secname[k] = "";
				   }
			   } else  {
				   beginpos = Root.cttbeginpos[secstart];
				   subsndxfrom = Root.cttsubsfrom[secstart, 0];
				   for (k = 0; k < rowcount; k++)  {
					   // Row k's label is read from stringdata at the variable's begin position
					   // plus the k-th row subscript.
					   secname[k] = Root.stringdata[
					    Root.subscriptarea[subsndxfrom + k] + beginpos];
				   }
			   }
			   // af is the drawing height between the bottom of the rectangle and the baseline. It
			   // scales the height columns, for example 70 - 15 = 55 with the defaults.
			   float af = ybox - yfrom;
			   beginpos = Root.cttbeginpos[cttpos];
			   subsndxfrom = Root.cttsubsfrom[cttpos, 0];
			   int colsubsfrom =
				Root.cttsubsfrom[cttpos, 1];
			   int rowsize = Root.cttarraysz[cttpos, 0];
			   // Elements are addressed as beginpos + row + column * rowsize. For example, with
			   // rowsize 10, row subscript 2, column subscript 3 and beginpos 100, the element is
			   // at 132.
			   for (i = 0; i < colcount; i++)  {
				   int coloffset =
				    Root.subscriptarea[i+colsubsfrom] * rowsize;
				   for (k = 0; k < rowcount; k++)  {
					   // Int32 matrices are read from int64data and converted to double; double
					   // matrices are read from doubledata.
					   if (vartype == Define.INT32VAR)
						   grid[k, i] = (double)
						    Root.int64data[Root.subscriptarea[subsndxfrom + k]
						    + coloffset + beginpos];
					   else  {
						   grid[k, i] =
						    Root.doubledata[Root.subscriptarea[subsndxfrom + k]
						    + coloffset + beginpos];
					   }
				   }
			   }
			   // Saves column 1 before the loops below overwrite it.
			   for (k = 0; k < rowcount; k++)  {
				   grid[k, colcount] = grid[k, 1];
			   }
			   double sum = 0;
			   for (k = 0; k < rowcount; k++)  {
				   sum = grid[k, 0] + sum;
				   // [ea,ml,me]h,s
				   double chsum = grid[k, 2] + grid[k, 1];
				   // Each row must satisfy column0 = column1 + column2 - column3 within 0.0001.
				   // For example, 10 = 6 + 7 - 3 passes.
				   if (System.Math.Abs(grid[k, 0] - (chsum - grid[k, 3])) > 0.0001)  {
					   Msg.ErrMsg(476067);
					   return Define.FAIL;
				   }
			   }
			   // Models t2 and m2 take the sector widths from column 1 instead of column 0.
			   if (drawmodel == "t2" || drawmodel == "m2")  {
				   for (k = 0; k < rowcount; k++)  {
					   grid[k, 0] = grid[k, 1];
				   }
			   }
			   // standard to fix sum
			   sum = 0;
			   for (k = 0; k < rowcount; k++)  {
				   sum = grid[k, 0] + sum;
			   }
			   // The total width divides the rectangle width, so a zero total is rejected.
			   if (sum == 0)  {
				   Msg.ErrMsg(476068);
				   return Define.FAIL;
			   }
			   // ybase - baseline
			   float ybase = ybox;
			   // Each unit of width is worth xwidth pixels. For example, with xfrom 50, xto 710
			   // and widths 30 and 70, the total is 100 and xwidth is 6.6.
			   double xwidth = (xto- xfrom)/sum;
			   // share
			   grid[0, 0] = grid[0, 0] * xwidth + xfrom;
			   for (k = 1; k < rowcount; k++)  {
				   grid[k, 0] = grid[k-1, 0] + grid[k, 0] * xwidth;
			   }
			   // ea
			   for (k = 0; k < rowcount; k++)  {
				   // A zero saved column-1 value would be a divisor of zero; such rows are drawn
				   // flat at the baseline.
				   if (grid[k, colcount] == 0)  {
					   // the height equals zero is height=0,base=ybase
					   grid[k, 1] = ybase;
					   grid[k, 2] = ybase;
					   grid[k, 3] = ybase;
				   } else  {
					   // Heights are scaled by af divided by the saved column-1 value. For
					   // example, with columns 6, 7, 3 and af 55: column2 = 7*55/6 + 70 ≈ 134.17,
					   // and column1 = 134.17 - 3*55/6 ≈ 106.67.
					   double chz = grid[k, 2] * af;
					   grid[k, 2] = chz/grid[k,colcount] + ybase;
					   double chm = grid[k, 3] * af;
					   grid[k, 1] = grid[k, 2] - chm/grid[k, colcount];
					   // For t models column 3 equals column 2. For m models column 4 adds a
					   // further height above column 2, scaled the same way.
					   if(drawmodel == "t1" || drawmodel == "t2")  {
						   grid[k, 3] = grid[k, 2];
					   }
					   else  {
						   double chs = grid[k, 4] * af;
						   double chme = chs/grid[k, colcount];
						   grid[k, 3] = grid[k, 2] + chme;
					   }
				   }
				   // Heights are capped at the top of the rectangle, yto.
				   if (grid[k, 1] > yto)
					   grid[k, 1] = yto;
				   if (grid[k, 2] > yto)
					   grid[k, 2] = yto;
				   if (grid[k, 3] > yto)
					   grid[k, 3] = yto;
			   }
			   for (k = 0; k < rowcount; k++)  {
				   float yh = windowszheight;  // window height
				   // Converts the upward-measured heights to Windows Forms coordinates, where y
				   // grows downward. For example, with a window height of 260, 134.17 becomes
				   // 125.83.
				   grid[k, 1] = yh-grid[k, 1];
				   grid[k, 2] = yh-grid[k, 2];
				   grid[k, 3] = yh-grid[k, 3];
			   }
				 //分别为标题的位置,画图区域,
				 //行数,图像窗口大小,列数
			   coption[0] = xtitle;
			   // The y entries are flipped in the same way as the grid, so the frame receives them
			   // in window coordinates.
			   coption[1] = windowszheight-ytitle;
			   coption[2] = xfrom;
			   coption[3] = windowszheight-yfrom;
			   coption[4] = xto;
			   coption[5] = windowszheight-ybox;
			   coption[6] = windowszheight-yto;
			   coption[7] = rowcount;
			   // Fixed value 4, passed as entry 8 of the options given to the frame.
			   coption[8] = 4;  // graph
			   coption[9] = windowszwidth;
			   coption[10] = windowszheight;
			   if (Tools.comVector.parameter[5] == 476)  {
				   for (k = 0; k < rowcount; k++) {
					   Tools.PutNL(String.Format
						("Share<{0,5:F1} Xm<{1,5:F1}> Xe<{2,5:F1}> Xme<{3,5:F1}>"
						, grid[k, 0], grid[k, 1], grid[k, 2], grid[k, 3]));
				   }
				   for (k = 0; k < 11; k++)  {
					   Tools.PutNL(string.Format("coption[{0,2}] ={1,5}", k, coption[k]));
				   }
			   }
			   // The sizes are copied to ComBox before the frame is created.
			   ComBox.windowszwidth = windowszwidth;
			   ComBox.windowszheight = windowszheight;
			   // The new frame takes the slot given by the current count; the count goes up only
			   // after it is drawn and shown, so SkylineDelete can find it at count - 1.
			   Tools.comVector.skyline[Tools.comVector.parameter[73]] =
			    new SkylineFrame();
			   Tools.comVector.skyline[Tools.comVector.parameter[73]].Draw
			    (title, coption, color, grid, secname);
			   Tools.comVector.skyline[Tools.comVector.parameter[73]].Show();
			   Tools.comVector.parameter[73]++;
			   return 0;
		  } // draw complete
	  // Reached when the title position lies outside the window.
	  Msg.ErrMsg(476069);
	  return Define.FAIL;
	 }
}
} // namespace

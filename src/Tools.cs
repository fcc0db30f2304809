/*
 * Reads and writes the settings file, and scans the text in Root.commandarea into tokens, integer
 * expressions and subscript lists. ConfirmChar classifies one character as a numeric code.
 * TakeChar and SkipSpace build on it: they skip comments, cross line ends and expand '@' names
 * through SubProc, which pushes a read level, and CommandLineFeed, which pops it. The Extract
 * routines turn those codes into tokens and leave the results in comVector fields such as
 * extractstring, extractint32 and extractdelimiter. SubsUnit evaluates expressions from those
 * tokens, and Subscript and Count turn lists of them into 0-based entries in Root.subscriptarea.
 * Most failures return -99999 after writing a message to the form's text box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ADAM;

public partial class Tools
{
	/// <summary>
	/// Shared store for settings, token results and parameter slots. Most methods here dereference
	/// it, so it must be assigned before any of them runs, and each call sees the values the
	/// previous one left behind.
	/// </summary>
	public static ComVector comVector;

	public Tools()
	{
	}

	/// <summary>
	/// Splits path at its last char_backslash. tempstring1 gets everything up to and including that
	/// separator, and tempstring2 gets the rest. With no separator, tempstring1 is empty and
	/// tempstring2 is the whole path. A path that ends with the separator leaves tempstring2 empty.
	/// </summary>
	public static void PathSplit(string path)
	{
		comVector.tempstring1 = "";
		comVector.tempstring2 = "";

		int pend = path.Length;

		// ファイル名の分割
		int sepid = path.LastIndexOf(comVector.char_backslash);

		if (sepid < 0)
		{
			comVector.tempstring1 = "";
			comVector.tempstring2 = path;
		}
		else
		{
			int sepid2 = sepid + 1;
			comVector.tempstring1 = string.Copy(path.Substring(0, sepid2));
			// The name part's length is pend - sepid - 1. For a 10-character path whose last
			// separator is at index 3, tempstring1 takes indices 0 to 3 and tempstring2 takes the
			// 6 characters from index 4.
			comVector.tempstring2 = string.Copy(path.Substring(sepid2, pend - sepid - 1));
		}

		// parameter[5] selects one trace output at a time across these routines. The value 101
		// prints the input and both parts with their lengths.
		if (comVector.parameter[5] == 101)
		{
			string debugtext = string.Format("path<{0}>", path);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);

			debugtext = string.Format("string1<{0}> leng<{1}>", comVector.tempstring1, comVector.tempstring1.Length);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);

			debugtext = string.Format("string2<{0}> leng<{1}>", comVector.tempstring2, comVector.tempstring2.Length);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
		}
	}

	/// <summary>
	/// Reads config.inf line by line. The first word of each line is matched against the key table
	/// comVector.configitem, and the value that follows is stored in the slot tied to that key's
	/// index. Numbers are read with CGNumber and strings with CGString, starting where the key
	/// ended. Unknown keys are passed over, and a key that appears twice keeps the later value.
	/// When OpenRead does not return 0, nothing is read and the form is left untouched.
	/// </summary>
	public static void ConfigGetin()
	{
		string sequence;
		int i;
		int k;
		AFS afs;
		int param;

		// Only the first parameter[40] entries of configitem are compared, so keys beyond that
		// count are treated as unknown.
		int maxitem = comVector.parameter[40];

		// 設定ディレクトリがなければ作る
		//
		if (!Directory.Exists("C:\\adamconfig\\"))
		{
			Directory.CreateDirectory("C:\\adamconfig\\");
		}

		sequence = "C:\\adamconfig\\config.inf";

		afs = new AFS();
		if (afs.OpenRead(sequence) == 0)
		{
			sequence = afs.ReadLine();

			if (sequence != null)
			{
				do
				{
					// Reads the key word at the start of the line into extractstring. i is where
					// the key ended, and the value read starts there, skipping the separating
					// spaces.
					i = CGString(sequence, 0);

					// Linear search of the key table. The break after the switch stops at the
					// first match, so if configitem held the same text twice, only the lower index
					// would be used.
					for (k = 0; k < maxitem; k++)
					{
						if (comVector.extractstring == comVector.configitem[k])
						{
							// Each key index has a fixed destination. Numbers go to parameter
							// slots, indexes 11 to 20 fill combofilename[0..9], 22 to 27 fill
							// datafolderpath[0..5], 31 to 36 fill procfolderpath[0..5], and 39 to
							// 42 fill the four single paths. Indexes 4 to 9, 28 to 29, 37 to 38
							// and 43 to 45 are recognised but stored nowhere.
							switch (k)
							{

								case 0:
									CGNumber(sequence, i);
									comVector.parameter[11] = comVector.extractint32;
									break;

								case 1:
									CGNumber(sequence, i);
									comVector.parameter[13] = comVector.extractint32;
									break;

								case 2:
									CGNumber(sequence, i);
									comVector.parameter[15] = comVector.extractint32;
									break;

								case 3:
									CGNumber(sequence, i);
									comVector.parameter[17] = comVector.extractint32;
									break;

								case 4:
								case 5:
								case 6:
								case 7:
								case 8:
								case 9:
									break;

								case 10:
									CGNumber(sequence, i);
									comVector.parameter[19] = comVector.extractint32;
									break;

								case 11:
									CGString(sequence, i);
									comVector.combofilename[0] = comVector.extractstring;
									break;

								case 12:
									CGString(sequence, i);
									comVector.combofilename[1] = comVector.extractstring;
									break;

								case 13:
									CGString(sequence, i);
									comVector.combofilename[2] = comVector.extractstring;
									break;

								case 14:
									CGString(sequence, i);
									comVector.combofilename[3] = comVector.extractstring;
									break;

								case 15:
									CGString(sequence, i);
									comVector.combofilename[4] = comVector.extractstring;
									break;

								case 16:
									CGString(sequence, i);
									comVector.combofilename[5] = comVector.extractstring;
									break;

								case 17:
									CGString(sequence, i);
									comVector.combofilename[6] = comVector.extractstring;
									break;

								case 18:
									CGString(sequence, i);
									comVector.combofilename[7] = comVector.extractstring;
									break;

								case 19:
									CGString(sequence, i);
									comVector.combofilename[8] = comVector.extractstring;
									break;

								case 20:
									CGString(sequence, i);
									comVector.combofilename[9] = comVector.extractstring;
									break;

								case 21:
									CGNumber(sequence, i);
									comVector.parameter[21] = comVector.extractint32;
									break;

								case 22:
									CGString(sequence, i);
									comVector.datafolderpath[0] = comVector.extractstring;
									break;

								case 23:
									CGString(sequence, i);
									comVector.datafolderpath[1] = comVector.extractstring;
									break;

								case 24:
									CGString(sequence, i);
									comVector.datafolderpath[2] = comVector.extractstring;
									break;

								case 25:
									CGString(sequence, i);
									comVector.datafolderpath[3] = comVector.extractstring;
									break;

								case 26:
									CGString(sequence, i);
									comVector.datafolderpath[4] = comVector.extractstring;
									break;

								case 27:
									CGString(sequence, i);
									comVector.datafolderpath[5] = comVector.extractstring;
									break;

								case 28:
								case 29:
									break;

								case 30:
									CGNumber(sequence, i);
									comVector.parameter[23] = comVector.extractint32;
									break;

								case 31:
									CGString(sequence, i);
									comVector.procfolderpath[0] = comVector.extractstring;
									break;

								case 32:
									CGString(sequence, i);
									comVector.procfolderpath[1] = comVector.extractstring;
									break;

								case 33:
									CGString(sequence, i);
									comVector.procfolderpath[2] = comVector.extractstring;
									break;

								case 34:
									CGString(sequence, i);
									comVector.procfolderpath[3] = comVector.extractstring;
									break;

								case 35:
									CGString(sequence, i);
									comVector.procfolderpath[4] = comVector.extractstring;
									break;

								case 36:
									CGString(sequence, i);
									comVector.procfolderpath[5] = comVector.extractstring;
									break;

								case 37:
								case 38:
									break;

								case 39:
									CGString(sequence, i);
									comVector.projfolderpath = comVector.extractstring;
									break;

								case 40:
									CGString(sequence, i);
									comVector.execfilename = comVector.extractstring;
									break;

								case 41:
									CGString(sequence, i);
									comVector.rowsectortablepath = comVector.extractstring;
									break;

								case 42:
									CGString(sequence, i);
									comVector.colsectortablepath = comVector.extractstring;
									break;

								case 43:
								case 44:
								case 45:
									break;

								// Items 46 to 53 land in the odd slots 25, 27, 29, 65, 33, 31, 9
								// and 71, the same slots ConfigPutout writes for these items.
								case 46:
									CGNumber(sequence, i);
									comVector.parameter[25] = comVector.extractint32;
									break;

								case 47:
									CGNumber(sequence, i);
									comVector.parameter[27] = comVector.extractint32;
									break;

								case 48:
									CGNumber(sequence, i);
									comVector.parameter[29] = comVector.extractint32;
									break;

								case 49:
									CGNumber(sequence, i);
									comVector.parameter[64 + 1] = comVector.extractint32;
									break;

								case 50:
									CGNumber(sequence, i);
									comVector.parameter[32 + 1] = comVector.extractint32;
									break;

								case 51:
									CGNumber(sequence, i);
									comVector.parameter[30 + 1] = comVector.extractint32;
									break;

								case 52:
									CGNumber(sequence, i);
									comVector.parameter[8 + 1] = comVector.extractint32;
									break;

								case 53:
									CGNumber(sequence, i);
									comVector.parameter[70 + 1] = comVector.extractint32;
									break;

								case 54:
									CGNumber(sequence, i);
									comVector.parameter[64 + 1] = comVector.extractint32;
									break;

								default:
									break;
							}
							break;
						}
					}

					sequence = afs.ReadLine();

				} while (sequence != null);
			}

			// After reading, the form is refreshed from the loaded values. The combo text shows
			// execfilename when it is not empty, label1 shows projfolderpath cut down to 70
			// characters, and the combo list gets the first parameter[19] names.
			Form1.refForm.textBox1.Clear();
			Form1.refForm.label1.Text = "";
			Form1.refForm.comboBox1.Text = "";
			if (comVector.execfilename != "")
			{
				Form1.refForm.comboBox1.Text = comVector.execfilename;
			}
			
			if (comVector.projfolderpath != "")
			{
				Form1.refForm.label1.Text = PathCutDown(comVector.projfolderpath, 70);
			}
			
			param = comVector.parameter[19];
			// A zero or negative count adds nothing to the list.
			if (param > 0)
			{
				k = 0;
				if (0 < param)
				{
					do
					{
						Form1.refForm.comboBox1.Items.Add(comVector.combofilename[k]);
						k ++;
					} while (k < comVector.parameter[19]);
				}
			}
			
		}
	}

	/// <summary>
	/// Reads one word starting at startpoint, after skipping spaces. The word is either the text
	/// between a pair of char_dquotation marks or an unquoted run that ends at the next char_space.
	/// The word goes to comVector.extractstring, and the return value is the position to continue
	/// from.
	/// </summary>
	public static int CGString(string line, int startpoint)
	{
		int rp = startpoint;
		if (line.Substring(startpoint, 1) == comVector.char_space)
		{
			do
			{
				rp ++;
			} while (line.Substring(rp, 1) == comVector.char_space);
		}
		int end;
		
		// Quoted form: for an opening mark at index 5 and a closing mark at index 8, extractstring
		// gets the two characters at 6 and 7 and the result is 9, just past the closing mark.
		if (line.Substring(rp, 1) == comVector.char_dquotation)
		{
			rp += 1;
			end = rp;
			string nchar = line.Substring(rp, 1);
			// Two marks in a row leave end at rp, which yields an empty string.
			if (nchar != comVector.char_dquotation)
			{
				do
				{
					end += 1;
					nchar = line.Substring(end, 1);
				} while (nchar != comVector.char_dquotation);
			}
			comVector.extractstring = line.Substring(rp, end - rp);
			end += 1;
		}
		else
		{
			// Unquoted form: the result is the index of the space that ends the word, not the
			// position past it, so a following CGString or CGNumber call skips that space itself.
			end = rp;
			string nchar = line.Substring(rp, 1);
			if (nchar != comVector.char_space)
			{
				do
				{
					end += 1;
					nchar = line.Substring(end, 1);
				} while (nchar != comVector.char_space);
			}
			comVector.extractstring = line.Substring(rp, end - rp);
		}
		return (end);
	}

	//--------------------------
	// 数列 [digit]の整数抜き取り
	//
	public static int CGNumber(string line, int startpoint)
	{
		// Skips spaces from startpoint, then folds each char_0 to char_9 into value as value * 10
		// + digit. The digits 4, 0, 7 give 4, 40 and 407. No sign is read. The number goes to
		// comVector.extractint32 and the index of the first non-digit is returned. If no digit is
		// found, the value is 0.
		string wchar;
		int digit;
		int rp;
		int value = 0;
		
		rp = startpoint;
		if (line.Substring(startpoint, 1) == comVector.char_space)
		{
			do 
			{
				rp ++;
			} while (line.Substring(rp, 1) == comVector.char_space);
		}
		do 
		{
			wchar = line.Substring(rp, 1);
			if (wchar == comVector.char_0)
			{
				digit = 0;
			}
			else if (wchar == comVector.char_1)
			{
				digit = 1;
			}
			else if (wchar == comVector.char_2)
			{
				digit = 2;
			}
			else if (wchar == comVector.char_3)
			{
				digit = 3;
			}
			else if (wchar == comVector.char_4)
			{
				digit = 4;
			}
			else if (wchar == comVector.char_5)
			{
				digit = 5;
			}
			else if (wchar == comVector.char_6)
			{
				digit = 6;
			}
			else if (wchar == comVector.char_7)
			{
				digit = 7;
			}
			else if (wchar == comVector.char_8)
			{
				digit = 8;
			}
			else if (wchar == comVector.char_9)
			{
				digit = 9;
			}
			else
			{
				break;
			}
			value = value * 10 + digit;
			rp ++;
		} while (true);
		
		comVector.extractint32 = value;
		return (rp);
	}
	
	/// <summary>
	/// Writes the current settings back to config.inf in the format ConfigGetin reads: each line
	/// holds a configitem key, a space, and a number or a quoted string. Some groups are written
	/// only under conditions, and for those groups ConfigGetin keeps whatever values were already
	/// loaded on the next read.
	/// </summary>
	public static void ConfigPutout()
	{
		int item; 
		int elem;
		int[] parameterPointer; 
		int sideE; 
		int sideS;
		AFS afs;

		if (!Directory.Exists("C:\\adamconfig\\"))
		{
			Directory.CreateDirectory("C:\\adamconfig\\");
		}
		
		string sequence = "C:\\adamconfig\\config.inf";

		afs = new AFS();
		// Nothing is written unless OpenWrite returns 0.
		if (afs.OpenWrite(sequence) == 0)
		{
			
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[0], comVector.parameter[11]));
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[1], comVector.parameter[13]));
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[2], comVector.parameter[15]));
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[3], comVector.parameter[17]));
			
			// The combo list is written only with a positive count. Item 10 holds the count and
			// items 11 onward hold one quoted name each, matching the indexes ConfigGetin maps to
			// combofilename.
			int param = comVector.parameter[19];
			if (param > 0)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[10], param));
				item = 0;
				if (0 < comVector.parameter[19])
				{
					do
					{
						string dq = comVector.char_dquotation;
						afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
							comVector.configitem[item + 11], comVector.combofilename[item]));
						item ++;
					} while (item < comVector.parameter[19]);
				}
			}
			
			// The data folder count is always written. The loop then writes entries 0 through
			// parameter[21] inclusive, so a count of 2 writes three lines, under items 22, 23 and
			// 24.
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[21], comVector.parameter[21]));
			item = 0;
			if (0 <= comVector.parameter[21])
			{
				do
				{
					string dq = comVector.char_dquotation;
					afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
						comVector.configitem[item + 22], comVector.datafolderpath[item]));
					item ++;
				} while (item <= comVector.parameter[21]);
			}

			// Processing folders follow the same pattern: they are counted by parameter[23] and
			// written under items 31 onward.
			afs.WriteLine(string.Format("{0} {1}", comVector.configitem[30], comVector.parameter[23]));
			elem = 0;
			if (0 <= comVector.parameter[23])
			{
				do
				{
					string dq = comVector.char_dquotation;
					afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
						comVector.configitem[elem + 31], comVector.procfolderpath[elem]));
					elem ++;
				} while (elem <= comVector.parameter[23]);
			}

			// The four single paths are written only when not empty, so an empty one produces no
			// line rather than an empty quoted value.
			if (comVector.projfolderpath != "")
			{
				string dq = comVector.char_dquotation;
				afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
					comVector.configitem[39], comVector.projfolderpath));
			}

			if (comVector.execfilename != "")
			{
				string dq = comVector.char_dquotation;
				afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
					comVector.configitem[40], comVector.execfilename));
			}

			if (comVector.rowsectortablepath != "")
			{
				string dq = comVector.char_dquotation;
				afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
					comVector.configitem[41], comVector.rowsectortablepath));
			}

			if (comVector.colsectortablepath != "")
			{
				string dq = comVector.char_dquotation;
				afs.WriteLine(string.Format("{0} " + dq + "{1}" + dq, 
					comVector.configitem[42], comVector.colsectortablepath));
			}

			// Each of items 46 to 53 is written only when its odd parameter slot differs from the
			// even slot just below it. For example, item 46 is written with parameter[25] only
			// when parameter[25] differs from parameter[24].
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[25]; 
			if (parameterPointer[24] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[46], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[27]; 
			if (parameterPointer[26] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[47], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[29]; 
			if (parameterPointer[28] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[48], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideE = parameterPointer[64 + 1]; 
			if (parameterPointer[64] != sideE)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[49], sideE));
			}
			
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[33]; 
			if (parameterPointer[32] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[50], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[31]; 
			if (parameterPointer[30] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[51], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideS = parameterPointer[9]; 
			if (parameterPointer[8] != sideS)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[52], sideS));
			}
			
			parameterPointer = comVector.parameter;
			sideE = parameterPointer[71]; 
			if (parameterPointer[70] != sideE)
			{
				afs.WriteLine(string.Format("{0} {1}", comVector.configitem[53], sideE));
			}

			afs.CloseWrite();
		}
	}

	//
	// file 存在確認 : 存在 0, 不存在 -1
	//
	public static int Exists(string path)
	{
		// ~0 is -1, so a missing file gives -1 and an existing one gives 0.
		bool endecide = true;
		int existence = 0;
		
		if (System.IO.File.Exists (path) !=  endecide)
		{
			existence = ~ existence;
		}
		
		return (existence);
	}
	
	//
	// file 削除
	//
	public static void Delete(string path)
	{
		File.Delete(path);
	}

	// ------------------------------
	// string data の並べ変えは　小 → 大
	//
	public static void StringCharOrder(string[] strings, int tlength)
	{
		// Sorts the first tlength strings in place with a bubble sort: tlength - 1 passes, each
		// sweeping all adjacent pairs and swapping any pair that culture-sensitive string.Compare
		// finds out of order. For 3 strings this is 2 passes of 2 comparisons. A tlength of 0 or 1
		// leaves the array as it is. The list is printed afterwards.
		int i;
		uint pass;
		int last, k;
		int column;
		
		last = tlength - 1;
		if (0 < last)
		{
			pass = (uint) last;
			do
			{
				for (k = 0; k < last; k++)
				{
					if (string.Compare(strings[k], strings[k + 1]) > 0)
					{
						string temp = strings[k];
						strings[k] = strings[k + 1];
						strings[k + 1] = temp;
					}
				}
				pass--;
			} while (pass > 0);
		}
		
		// The header has no line break. Before every group of 16 entries, two lines holding one
		// space are added, and entries on a line are separated by two spaces.
		Form1.refForm.textBox1.AppendText("--- Order of String Character ---");
		
		i = 0;
		if (0 < tlength)
		{
			do
			{
				column = i % 16;
				if (column == 0)
				{
					string spacestring = " ";
					Form1.refForm.textBox1.AppendText(spacestring + System.Environment.NewLine);
				}
				if (column == 0)
				{
					string spacestring = " ";
					Form1.refForm.textBox1.AppendText(spacestring + System.Environment.NewLine);
				}
				
				
				string entry = string.Format("{0}  ", strings[i]);
				Form1.refForm.textBox1.AppendText(entry);
				
				i ++;
			} while (i < tlength);
		}
	}

	//------------------------------------------
	//  nct[] 内の sequence の character
	//
	public static int ConfirmChar(int line, int bpos)
	{
		// Classifies the character at column bpos of Root.commandarea[line] for the current read
		// level (parameter[38]) and returns a code. The codes are 150 at the level's end or at a
		// CR-LF pair, 0 to 9 for digits, 300 for other name characters, 304 and 305 for the d and
		// e forms, 130 to 149 for two-character forms, SPACE for blanks, 999 for anything
		// unrecognised, and a code of its own for each single symbol. The position is never
		// changed here. The end test uses only this level's end line and end position, and returns
		// 150 before extractchar is touched.
		if (line >= Root.nctEndLine[comVector.parameter[38]])
		{
			if (line > Root.nctEndLine[comVector.parameter[38]] || bpos >= Root.nctEndPos[comVector.parameter[38]])
			{
				return (150);
			}
		}
		
		// Trace 112 prints the position, the level's end and the line length before the read.
		if (comVector.parameter[5] == 112)
		{
			string debugtext = string.Format("Line<{0}> bcol<{1}> param[38]<{2}> EndLine<{3}> EndPos<{4}> Len<{5}>", 
											  Root.commandline[line], bpos, comVector.parameter[38], 
											  Root.nctEndLine[comVector.parameter[38]], Root.nctEndPos[comVector.parameter[38]], Root.commandarea[line].Length);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
		}
		
		// extractchar is set on every call that gets this far, so after TakeChar the caller can
		// append the character it just passed.
		comVector.extractchar = Root.commandarea[line].Substring(bpos, 1);
		string ch = comVector.extractchar;
		
		if (comVector.parameter[5] == 112)
		{
			string debugtext = string.Format("ch1<{0}>", ch);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
		}

		// When bpos is the last column, the look-ahead is a space, so a two-character form is
		// recognised only when both characters are in the same string.
		string nextch = " ";
		int nextpos = bpos + 1;
		if (nextpos < Root.commandarea[line].Length)
		{
			nextch = Root.commandarea[line].Substring(nextpos, 1);
		}

		// Name characters are tested first. Anything that sorts at or after char_a under
		// culture-sensitive string.Compare counts as a name character. The d and e forms are
		// singled out so ExtractNumber can spot an exponent.
		if (string.Compare(ch, comVector.char_a) >= 0)
		{
			if (ch == comVector.char_d || ch == comVector.char_D || ch == comVector.CHAR_d || ch == comVector.CHAR_D)
			{
				return (304);
			}

			if (ch == comVector.char_e || ch == comVector.char_E || ch == comVector.CHAR_e || ch == comVector.CHAR_E)
			{
				return (305);
			}

			return (300);
		}
		
		if (ch == comVector.char_underscore || ch == comVector.CHAR_underscore)
		{
			return (300);
		}
		
		// Characters that sort between char_0 and CHAR_9 are narrowed by the CHAR_4, CHAR_2 and
		// CHAR_7 boundaries before exact matches are tried. A character inside that span that
		// matches none of the digit fields returns -1.
		if (string.Compare(ch, comVector.char_0) >= 0 && string.Compare(ch, comVector.CHAR_9) <= 0)
		{
			if (string.Compare(ch, comVector.CHAR_4) <= 0)
			{
				if (string.Compare(ch, comVector.CHAR_2) <= 0)
				{
					if (ch == comVector.char_0)
					{
						return (0);
					}
					if (ch == comVector.char_1) 
					{
						return (1);
					}    
					if (ch == comVector.char_2) 
					{
						return (2);
					}
					
					
					if (ch == comVector.CHAR_0) 
					{
						return (0);
					}
					if (ch == comVector.CHAR_1) 
					{
						return (1);
					}
					if (ch == comVector.CHAR_2)
					{
						return (2);
					}
					
					return (-1);
				}
				if (ch == comVector.char_3) 
				{
					return (3);
				}
				if (ch == comVector.char_4) 
				{
					return (4);
				}
				
				if (ch == comVector.CHAR_3)
				{
					return (3);
				}
				if (ch == comVector.CHAR_4)
				{
					return (4);
				}
				return (-1);
			}
			if (string.Compare(ch, comVector.CHAR_7) <= 0)
			{
				if (ch == comVector.char_5) 
				{
					return (5);
				}
				if (ch == comVector.char_6) 
				{
					return (6);
				}   
				if (ch == comVector.char_7) 
				{
					return (7);
				}   
				
				if (ch == comVector.CHAR_5) 
				{
					return (5);
				}
				if (ch == comVector.CHAR_6)
				{
					return (6);
				}
				if (ch == comVector.CHAR_7)
				{
					return (7);
				}
				return (-1);
			}
			if (ch == comVector.char_8)
			{
				return (8);
			}
			if (ch == comVector.char_9) 
			{
				return (9);
			}   
			
			if (ch == comVector.CHAR_8)
			{
				return (8);
			}
			if (ch == comVector.CHAR_9)
			{
				return (9);
			}
			return (-1);
		}
		
		// Single-symbol results such as 47, 43 and 45 equal the character codes of '/', '+' and
		// '-', which lets callers compare them with char literals. A symbol that can pair with the
		// next character returns a pair code instead: 130 before another char_slash, 131 before
		// char_aster, 140 before char_equal. TakeChar still moves only one column, so callers that
		// treat a pair as one unit step past its second character themselves.
		if (ch == comVector.char_slash || ch == comVector.CHAR_slash)
		{
			if (nextch == comVector.char_slash || nextch == comVector.CHAR_slash)
			{
				return (130);
			}
			if (nextch == comVector.char_aster || nextch == comVector.CHAR_aster)
			{
				return (131);
			}
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (140);
			}

			return (47);
		}
		if (ch == comVector.char_aster || ch == comVector.CHAR_aster)
		{
			if (nextch == comVector.char_slash || nextch == comVector.CHAR_slash)
			{
				return (132);
			}
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (139);
			}

			return (42);
		}
		if (ch == comVector.char_space || ch == comVector.CHAR_space)
		{
			return (SPACE);
		}
		if (ch == comVector.char_lparen || ch == comVector.CHAR_lparen)
		{
			return (OP_PAREN);
		}
		if (ch == comVector.char_rparen || ch == comVector.CHAR_rparen)
		{
			return (CL_PAREN);
		}
		if (ch == comVector.char_plus || ch == comVector.CHAR_plus)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (137);
			}
			if (nextch == comVector.char_plus || nextch == comVector.CHAR_plus)
			{
				return (148);
			}

			return (43);
		}
		if (ch == comVector.char_minus || ch == comVector.CHAR_minus)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (138);
			}
			if (nextch == comVector.char_minus || nextch == comVector.CHAR_minus)
			{
				return (149);
			}

			return (45);
		}
		if (ch == comVector.char_equal || ch == comVector.CHAR_equal)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (143);
			}

			return (61);
		}
		if (ch == comVector.char_lbracket || ch == comVector.CHAR_lbracket)
		{
			return (91);
		}
		if (ch == comVector.char_rbracket || ch == comVector.CHAR_rbracket)
		{
			return (93);
		}
		if (ch == comVector.char_sharp || ch == comVector.CHAR_sharp)
		{
			return (SHARP);
		}
		if (ch == comVector.char_period || ch == comVector.CHAR_period)
		{
			return (46);
		}
		if (ch == comVector.char_comma || ch == comVector.CHAR_comma)
		{
			return (COMMA);
		}
		if (ch == comVector.char_dollar || ch == comVector.CHAR_dollar)
		{
			return (36);
		}
		if (ch == comVector.char_lbrace || ch == comVector.CHAR_lbrace)
		{
			return (123);
		}
		if (ch == comVector.char_rbrace || ch == comVector.CHAR_rbrace)    
		{
			return (125);
		}
		if (ch == comVector.char_parcent || ch == comVector.CHAR_parcent)
		{
			return (37);
		}
		if (ch == comVector.char_colon || ch == comVector.CHAR_colon)
		{
			return (58);
		}
		if (ch == comVector.char_at || ch == comVector.CHAR_at)
		{
			if (nextch == comVector.char_at || nextch == comVector.CHAR_at)
			{
				return (135);
			}

			return (64);
		}
		if (ch == comVector.char_semicolon || ch == comVector.CHAR_semicolon)
		{
			if (nextch == comVector.char_semicolon || nextch == comVector.CHAR_semicolon)
			{
				return (136);
			}

			return (SEMI_COLON);
		}
		if (ch == comVector.char_dquotation || ch == comVector.CHAR_dquotation)
		{
			if (nextch == comVector.char_dquotation || nextch == comVector.CHAR_dquotation)
			{
				return (133);
			}

			return (34);
		}
		if (ch == comVector.char_squotation || ch == comVector.CHAR_squotation)
		{
			if (nextch == comVector.char_squotation || nextch == comVector.CHAR_squotation)
			{
				return (134);
			}

			return (39);
		}
		if (ch == comVector.char_less || ch == comVector.CHAR_less)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (145);
			}

			return (LT_BRACKET);
		}
		if (ch == comVector.char_greater || ch == comVector.CHAR_greater)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (146);
			}

			return (GT_BRACKET);
		}
		if (ch == comVector.char_ampersand || ch == comVector.CHAR_ampersand)
		{
			if (nextch == comVector.char_ampersand || nextch == comVector.CHAR_ampersand)
			{
				return (142);
			}

			return (38);
		}
		if (ch == comVector.char_yen || ch == comVector.CHAR_yen)
		{
			return (92);
		}
		if (ch == comVector.char_exclamation || ch == comVector.CHAR_exclamation)
		{
			if (nextch == comVector.char_equal || nextch == comVector.CHAR_equal)
			{
				return (144);
			}
			if (nextch == comVector.char_lparen || nextch == comVector.CHAR_lparen)
			{
				return (147);
			}

			return (33);
		}
		if (ch == comVector.char_vline || ch == comVector.CHAR_vline)
		{
			if (nextch == comVector.char_vline || nextch == comVector.CHAR_vline)
			{
				return (141);
			}

			return (124);
		}
		// A CR followed by an LF ends the line.
		if (string.Concat(ch, nextch) == "\r\n")
		{
			return (150);
		}
		
		// The listed escape characters all count as SPACE, so they separate tokens like a blank.
		if (ch == comVector.char_esc_b)
		{
			return (SPACE);
		}
		if (ch == comVector.char_esc_t)
		{
			return (SPACE);
		}
		if (ch == comVector.char_esc_n)
		{
			return (SPACE);
		}
		if (ch == comVector.char_esc_v)
		{
			return (SPACE);
		}
		if (ch == comVector.char_esc_f)
		{
			return (SPACE);
		}
		if (ch == comVector.char_esc_r)
		{
			return (SPACE);
		}
		// char_control gets its own code, 30.
		if (ch == comVector.char_control)
		{
			return (30);
		}

		// Unrecognised characters return 999. Since that is at least 300, loops that accept codes
		// of 300 or more as name characters (SubProc, ExtractString) take them into names as well.
		return (999);
		
	}

	//
	//  Subprocedure:
	//
	public static int SubProc()
	{
		// Expands an '@' reference. It reads the name after the '@' and looks up "D:" plus that
		// name among the parameter[37] entries of Root.ndxindexname. It then appends the matching
		// Root.ndxstring text to the end of commandarea[0] and pushes a new read level over that
		// text. Returns 0 on success. Returns -99999 with parameter[3] set to 1 when the name is
		// unknown or the level limit parameter[36] is reached.
		int bl;
		int level, temppointer, code;
		string name;
		name = "D:";

		bl = comVector.parameter[38];
		int line = Root.nctLine[bl];
		// TakeChar calls this with nctPos still on the '@', so reading starts one column after it.
		int bpoint = Root.nctPos[bl] + 1;
		code = ConfirmChar(line, bpoint);

		// Digits and codes of 300 or more make up the name. The name is not case-folded here.
		while (code >= 0 && code <= 9 || code >= 300)
		{
			name = name + comVector.extractchar;
			bpoint ++;
			code = ConfirmChar(line, bpoint);
		}
		
		// The outer level resumes at the first character after the name. A '.' there is also
		// consumed, so '@name.' can end the name right before other name characters.
		Root.nctPos[bl] = bpoint;
		
		if (code == '.')
		{
			Root.nctPos[bl] ++;
		}
		
		// With parameter[37] at 0 the loop is skipped and temppointer stays 0, which equals the
		// count and is reported as not found.
		temppointer = 0;
		if (0 < comVector.parameter[37])
		{
			while (Root.ndxindexname[temppointer] != name)
			{
				temppointer ++;
				if (temppointer >= comVector.parameter[37])
				{
					break;
				}
			}
		}
		
		int[] localparameter = comVector.parameter;
		if (temppointer == localparameter[37])
		{
			string debugtext = Msg.MsgString(165001);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			Msg.ErrComDisp(1);
			
			debugtext = Msg.MsgString(111001);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			
			// Errors found here set parameter[3] to 1 as well as returning -99999.
			comVector.parameter[3] = 1;
			return (-99999) ;
		}
		
		// The new level is bl + 1 and must stay below parameter[36].
		bl ++;
		if (bl >= localparameter[36])
		{
			string debugtext = Msg.MsgString(165001);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			Msg.ErrComDisp(1);
			
			debugtext = Msg.MsgString(111002);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			
			comVector.parameter[3] = 1;
			return (-99999) ;
		}
		
		localparameter[38] = bl;
		Root.nctEndLine[bl] = 0;
		Root.nctLine[bl] = 0;
		
		Root.nctPos[bl] = comVector.parameter[39];
		
		Root.nctBeginPos[bl] = Root.nctPos[bl];
		Root.nctOrgPos[bl] = Root.nctBeginPos[bl];
		
		Root.nctName[bl] = name;
		
		Root.commandarea[0] = Root.commandarea[0] + Root.ndxstring[temppointer];
		
		comVector.parameter[39] = Root.commandarea[0].Length;
		
		Root.nctEndPos[bl] = comVector.parameter[39];

		int[] localparameter2 = comVector.parameter;
		if (localparameter2[5] == 113)//q
		{
			level = 0;
			if (level <= localparameter2[38])
			{
				do
				{
					if (Root.nctName[level].StartsWith("D:"))
					{
						string text;
						temppointer = Root.nctOrgPos[level];
						if (ConfirmChar(0, temppointer) != 150)
						{
							do
							{
								temppointer ++;
							} while (ConfirmChar(0, temppointer) != 150);
						}
						
						object[] args = new object[4] {level, Root.commandarea[0].Substring(Root.nctOrgPos[level], temppointer - Root.nctOrgPos[level]), Root.nctOrgPos[level], Root.nctPos[level]};
						text = string.Format("SubProc lv<{0}> command<{1}> OrgPos<{2}> Pos<{3}>", args);
						Form1.refForm.textBox1.AppendText(text + System.Environment.NewLine);
					}
					level ++;
				} while (level <= comVector.parameter[38]);
			}
		}
		
		
		return (0);
	}

	//
	// Confirm:
	//
	public static int Confirm()
	{
		// Stores fixed values into parameter[75] and comVector.version and always returns 0.
		comVector.parameter[75] = 20150401;
		
		comVector.version = "Version : 6.0";
		
		return (0);
	}

	//
	// FindFileName:
	//
	public static int FindFileName(int category, string fileName)
	{
		// Resolves fileName to a full path in comVector.extractstring2 by joining it directly onto
		// a folder, so each folder path must already end with its separator. Category 1 tries only
		// projfolderpath. Any other category tries projfolderpath and then datafolderpath[0] to
		// datafolderpath[parameter[21] - 1] in order, stopping at the first existing file. Returns
		// 0 on success, or -99999 after an error message, in which case extractstring2 holds the
		// last path tried.
		bool endecide = true;
		
		if (category == 1) 
		{
			comVector.extractstring2 = comVector.projfolderpath + fileName;
			if (System.IO.File.Exists (comVector.extractstring2) !=  endecide)
			{
				Msg.ErrMc(113002);
				return (-99999);
			}
		}
		else
		{
			comVector.extractstring2 = comVector.projfolderpath + fileName;
			if (System.IO.File.Exists (comVector.extractstring2) !=  endecide)
			{
				int i = 0;
				if (0 < comVector.parameter[21])
				{
					do
					{
						comVector.extractstring2 = comVector.datafolderpath[i] + fileName;
						if (System.IO.File.Exists (comVector.extractstring2) ==  endecide)
						{
							return (0);
						}
						i ++;
					} while (i < comVector.parameter[21]);
				}

				string debugtext = Msg.MsgString(165001);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
				Msg.ErrComDisp(2);
				
				debugtext = Msg.MsgString(113003);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
				
				comVector.parameter[3] = 1;
				return (-99999);
			}
		}

		return (0);
	}

	/////////////////////////////////////
	/// ultities
	
	
	// [command line] 更新
	//
	public static int CommandLineFeed()
	{
		// Moves the current read level to its next line. Within the level's end line, the column
		// resets to 0. Past the end line, level 0 finishes input: a message is shown unless
		// parameter[2] is set, parameter[4] becomes 1, and -99999 is returned. A deeper level is
		// popped instead and 0 is returned.
		int[] localparameter;
		int bl;
		
		Root.nctLine[comVector.parameter[38]] ++;
		
		if (Root.nctLine[comVector.parameter[38]] <= Root.nctEndLine[comVector.parameter[38]])
		{
			Root.nctPos[comVector.parameter[38]] = 0;
		}
		else
		{
			localparameter = comVector.parameter;
			bl = localparameter[38];
			
			// Level 0 has no outer level to return to.
			if (bl == 0)
			{
				if (localparameter[2] == 0)
				{
					Msg.ErrMsg(114001);
				}

				localparameter[4] = 1;
				
				return (-99999);
			}
			
			// Only levels named with the "D:" prefix hold text appended by SubProc. Cutting
			// commandarea[0] at nctOrgPos and resetting parameter[39] there undoes that append, so
			// the next expansion starts from the same column.
			if (Root.nctName[bl].StartsWith("D:"))
			{
				comVector.parameter[39] = Root.nctOrgPos[comVector.parameter[38]];
				Root.commandarea[0] = Root.commandarea[0].Remove(comVector.parameter[39]);
			}

			localparameter = comVector.parameter;
			// After the pop, reading continues at the outer level's saved nctPos, which SubProc
			// left just past the '@' name.
			localparameter[38] = localparameter[38] - 1;
		}
		
		return (0);
	}
	
	
	// [ch in nct] 取得 - 行の流れ
	//
	public static int TakeChar()
	{
		int rechar;
		int[] localparameter; 
		
		rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);
		
		while (rechar == 64 || rechar == 130 || rechar == 131 || rechar == 150)
		{
			// A '//' comment is handled like a line end, so the rest of the line is never read.
			if (rechar == 130 || rechar == 150)
			{
				if (CommandLineFeed() == -99999)
				{
					return (-99999);
				}
				
				rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);
			}
			
			if (rechar == 131) 
			{
				// The loop steps once before it looks, so an empty "/**/" is found too.
				Root.nctPos[comVector.parameter[38]] += 1;

				do 
				{
					Root.nctPos[comVector.parameter[38]] ++;
					rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);

					if (rechar == 150) 
					{
						if (CommandLineFeed() == -99999)
						{
							return (-99999);
						}
						
						rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);
					}
				} while (rechar != 132) ;
		
				// rechar is 132 here, with the position on the first character of the closing
				// pair, so adding 2 lands just after the pair.
				Root.nctPos[comVector.parameter[38]] += 2;
				rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);
			}
			
			// With parameter[7] or parameter[47] equal to 1, the '@' is not expanded. The break
			// returns it as 64, like an ordinary character.
			if (rechar == 64)
			{
				localparameter = comVector.parameter;
				if (localparameter[7] == 1 || localparameter[47] == 1)
				{
					break;
				}

				if (SubProc() == -99999)
				{
					return (-99999);
				}
				
				rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);
			}
		}

		// Advancing only after the loop means the return value and extractchar both describe the
		// character just passed, and the position points at the next one.
		int[] copyparameter = comVector.parameter;
		Root.nctPos[copyparameter[38]]++;
		
		
		// parameter[6] above 16 traces every character taken.
		if (copyparameter[6] > 16)
		{
			string debugtext = string.Format("ch<{0}><{1}>", comVector.extractchar, rechar);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
		}
		
		
		return (rechar);
	}
	
	
	// [space, comment, cr] 飛ばす
	//
	public static int SkipSpace()
	{
		// Skips blanks, comments and line ends, then leaves the position on the first other
		// character and returns its code without consuming it, so the next TakeChar returns that
		// same code. If the current character cannot be skipped, nothing moves.
		int rechar;
		
		rechar = ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]);

		if (rechar == SPACE || rechar == 130 || rechar == 131 || rechar == 150)
		{
			while (rechar == SPACE || rechar == 130 || rechar == 131 || rechar == 150)
			{
				rechar = TakeChar();
			}
				
			// TakeChar has already passed the character that ended the loop, so stepping back one
			// column puts it under the position again. A -99999 also ends the loop and is
			// returned.
			Root.nctPos[comVector.parameter[38]] --;
		}

		return (rechar);
	}
	
	
	// [数値] 抜き取り extract number
	//
	public static int ExtractNumber()
	{
		// Reads a number with an optional sign, integer digits, a fraction and an exponent, all
		// through TakeChar. The integer part goes to extractint64 and extractint32 and the full
		// value to extractdouble. parameter[1] becomes 3 for a plain integer, or 4 when a fraction
		// or exponent was seen. extractdelimiter and the return value are the code of the first
		// character after the number, which has already been consumed.
		int rechar;
		long llnumb;
		int fractiondigits;
		double doublenumb;
		int signoffloat;
		
		rechar = TakeChar();
		if (rechar == -99999)
		{
			return (-99999) ;
		}

		signoffloat = 1;

		// A leading sign may be followed by blanks or comments before the digits. Only '-' changes
		// signoffloat.
		if (rechar == '+' || rechar == '-')
		{
			if (rechar == '-')
			{
				signoffloat = -1;
			}

			if (SkipSpace() == -99999)
			{
				return (-99999);
			}

			rechar = TakeChar();
			if (rechar == -99999)
			{
				return (-99999);
			}
		}

		llnumb = 0;

		// Digits have codes 0 to 9, so any larger code or a negative one ends the integer part.
		if (rechar >= 0)
		{
			do
			{
				if (rechar > 9)
				{
					break;
				}

				// The check runs before the multiply. 922337203685477500 * 10 + 9 is still below
				// long.MaxValue (9223372036854775807), so a value up to the limit can take one
				// more digit, and anything larger is rejected with an error.
				if (llnumb > 922337203685477500L)
				{
					Msg.ErrMc(118001);
					return (-99999);
				}
		
				llnumb = llnumb * 10 + rechar;
		
				rechar = TakeChar();
				if (rechar == -99999)
				{
					return (-99999);
				}
			} while (rechar >= 0);
		}
		
		// The integer part is also the start of doublenumb, so fraction digits extend it.
		comVector.parameter[1] = 3;
		doublenumb = llnumb;
		fractiondigits = 0;

		if (rechar == '.')
		{
			comVector.parameter[1] = 4;
			
			rechar = TakeChar();
			if (rechar == -99999)
			{
				return (-99999) ;
			}

			if (rechar >= 0) 
			{
				do 
				{
					if (rechar > 9)
					{
						break;
					}
					
					// Fraction digits are folded into the mantissa and counted in fractiondigits. For
					// "12.34", this gives 1234 with fractiondigits 2.
					doublenumb = doublenumb * 10.000000 + rechar;
					fractiondigits ++;

					rechar = TakeChar() ;
					if (rechar == -99999)
					{
						return (-99999);
					}
				} while (rechar >= 0) ;
			}
		}

		int exponent = 0;
		int expsign = 1;
		// Codes 304 and 305 are the d and e forms from ConfirmChar, so either letter in either
		// case starts an exponent. The exponent may again have a sign and blanks before its
		// digits.
		if (rechar == 304 || rechar == 305)
		{
			comVector.parameter[1] = 4;
			if (SkipSpace() == -99999)
			{
				return (-99999);
			}

			rechar = TakeChar();
			if (rechar == -99999) 
			{
				return (-99999) ;
			}

			if (rechar == '+' || rechar == '-')
			{
				if (rechar == '-')
				{
					expsign = -1;
				}

				if (SkipSpace() == -99999) 
				{
					return (-99999) ;
				}

				rechar = TakeChar() ;
				if (rechar == -99999) 
				{
					return (-99999) ;
				}
			}

			if (rechar >= 0)
			{
				do
				{
					if (rechar > 9)
					{
						break;
					}

					exponent = exponent * 10 + rechar;
					// An exponent is rejected as soon as it passes 300.
					if (exponent > 300) 
					{
						Msg.ErrMb(118002);
						return (-99999);
					}

					rechar = TakeChar();
					if (rechar == -99999) 
					{
						return (-99999) ;
					}
				} while (rechar >= 0);
			}
		}
		
		// extractint64 keeps only the signed integer part and ignores fraction and exponent:
		// "12.5e2" gives 12 here but 1250 in extractdouble.
		comVector.extractint64 = signoffloat * llnumb;
		comVector.extractint32 = (int) comVector.extractint64;

		// The scale is 10 to the power of the exponent minus the fraction digits. For "12.5e2",
		// doublenumb is 125 and fractiondigits is 1, so the result is 10^(2 - 1) * 125 = 1250.
		comVector.extractdouble = Math.Pow(10, expsign * exponent - fractiondigits) * doublenumb * signoffloat;
		comVector.extractdelimiter = rechar;
		
		int[] copyparameter = comVector.parameter;
		if (copyparameter[5] == 118)
		{
			object[] args = new object[4] {copyparameter[1], comVector.extractint64, comVector.extractdouble, comVector.extractdelimiter};
			PutNL(string.Format("ExtractNumber type<{0}> int64<{1}> double<{2}> dlm<{3}>", args));
		}
		
		return (rechar);
	}
	
	
	//
	// [?] 抜き取り - extract character
	//
	public static int ExtractString(int mode)
	{
		// Reads a string token into comVector.extractstring. Quoted text in double or single
		// quotes can be joined with '+' into one string. Unquoted text is read as a word: mode 200
		// takes digits and name characters, mode 201 also takes '.' and backslash, and any other
		// mode reads no unquoted characters. parameter[1] is set to 2, and the code of the
		// character after the token, already consumed, is returned and stored in extractdelimiter.
		int rechar, quote;
		
		comVector.parameter[1] = 2;
		comVector.extractstring = "";
		
		rechar = TakeChar();
		if (rechar == -99999)
		{
			return (-99999);
		}
		
		// A doubled quote at the start comes back as 133 or 134, but TakeChar moved only one
		// column. It is treated as an opening quote, and the second quote, read next, closes it,
		// so the result is an empty string.
		if (rechar == 133)
		{
			rechar = '"';
		}
		else if (rechar == 134)
		{
			rechar = '\'';
		}

		while (rechar == '"' || rechar == '\'')
		{
			quote = rechar;
			while (true)
			{

				rechar = TakeChar();
				if (rechar == -99999)
				{
					return (-99999);
				}
				// A quote followed by a second quote returns 133 or 134 rather than the quote's
				// own code, so it does not end the string.
				if (rechar == quote)
				{
					break;
				}
		
				comVector.extractstring = comVector.extractstring + comVector.extractchar;

				// Inside the string, a doubled quote of the enclosing kind adds one quote
				// character and skips the second. For example, "a""b" gives a"b.
				if (quote == '"')
				{
					if (rechar == 133)
					{
						rechar = TakeChar();
						if (rechar == -99999)
						{
							return (-99999);
						}
					}
				}
				else
				{
					if (quote == '\'' && rechar == 134)
					{
						if (TakeChar() == -99999) 
						{
							return (-99999);
						}
					}
				}
		
				// Outside an expansion level, a string that reaches its line's end before the
				// closing quote is an error. In text appended by SubProc, the check is skipped.
				if (!Root.nctName[comVector.parameter[38]].StartsWith("D:") &&
					ConfirmChar(Root.nctLine[comVector.parameter[38]], Root.nctPos[comVector.parameter[38]]) == 150)
				{
					Msg.ErrMc(119001);
					return (-99999);
				}
			}
		
			rechar = TakeChar();
			if (rechar == -99999)
			{
				return (-99999);
			}

			// A '+' after the closing quote joins the next quoted piece onto the same string, so
			// "ab" + "cd" gives abcd. Any other delimiter ends the token.
			comVector.extractdelimiter = rechar;
			if (rechar != '+')
			{
				int[] copyparameter = comVector.parameter;
				if (copyparameter[5] == 119)
				{
					PutNL(string.Format("ExtractString type<{0}> string<{1}> dlm<{2}>", copyparameter[1], comVector.extractstring, comVector.extractdelimiter));
				}
				
				return (rechar);
			}

			SkipSpace();
			rechar = TakeChar();
			if (rechar == -99999)
			{
				return (-99999);
			}
	
			if (rechar == 133)
			{
				rechar = '"' ;
			}
			else if (rechar == 134)
			{
				rechar = '\'' ;
			}
		}
		
		// Unquoted text, or text after a '+' that does not start a new quote, continues as a word.
		// Its first character is already in rechar and extractchar.
		if (mode == 200)
		{
			while ((rechar >= 0 && rechar <= 9) || rechar >= 300)
			{
				comVector.extractstring = comVector.extractstring + comVector.extractchar;
				rechar = TakeChar();
				if (rechar == -99999)
				{
					return (-99999);
				}
			}
		}
		else if (mode == 201)
		{
			// Mode 201 also accepts '.' and the backslash (code 92), so a path with folders and an
			// extension stays one word.
			while ((rechar >= 0 && rechar <= 9) || rechar >= 300 || rechar == '.' || rechar == '\\')
			{
				comVector.extractstring = comVector.extractstring + comVector.extractchar;
				rechar = TakeChar();
				if (rechar == -99999)
				{
					return (-99999);
				}
			}
		}

		comVector.extractdelimiter = rechar;
		
		int[] copyparameter2 = comVector.parameter;
		if (copyparameter2[5] == 119)
		{
			PutNL(string.Format("ExtractString type<{0}> string<{1}> dlm<{2}>", copyparameter2[1], comVector.extractstring, comVector.extractdelimiter));
		}
		
		return (rechar);
	}
	
	//---------------------------------------------------------
	// def symbol, def value, token の抜き取り
	//
	public static int Extract(int mode)
	{
		// 11 reads a definition symbol and 12 reads a definition value, both without skipping
		// comments through TakeChar. 5 and 6 read path-like or plain strings, 3 reads a number and
		// 0 reads any token. Returns the token kind: 1 symbol, 2 string, 3 or 4 number.
		int checker, last;
		
		//
		// def symbol
		//
		if (mode == 11) 
		{
			// Mode 11 reads straight from the current position with ConfirmChar, so '//' and '@'
			// get no special treatment and the read never crosses to the next line.
			comVector.extractstring = "";
			int level = comVector.parameter[38];
			int line = Root.nctLine[level];
			int bpos = Root.nctPos[level];
			
			checker = ConfirmChar(line, bpos);
			if (checker == SPACE)
			{
				do
				{
					bpos ++;
					checker = ConfirmChar(line, bpos);
				} while (checker == SPACE);
			}
			
			// The symbol must begin with a digit or a name character. Anything else is an error.
			if ((checker < 0 || checker > 9) && checker < 300)
			{
				Msg.ErrMb(120001);
				return (-99999);
			}
			
			// The symbol runs to the next blank, line end or ';;', so other symbol characters such
			// as parentheses become part of it.
			while (checker != SPACE && checker != 150 && checker != 136)
			{
				comVector.extractstring = comVector.extractstring + comVector.extractchar;
				bpos ++;
				checker = ConfirmChar(line, bpos);
			}
			
			if (checker == SPACE)
			{
				do
				{
					bpos ++;
					checker = ConfirmChar(line, bpos);
				} while (checker == SPACE);
			}
			
			Root.nctPos[level] = bpos;
			
			// ';;' is consumed here by moving two columns. Any other stop apart from a line end is
			// reported as SPACE, so callers see only 136, 150 or SPACE.
			if (checker == 136)
			{
				Root.nctPos[comVector.parameter[38]] = Root.nctPos[comVector.parameter[38]] + 2;
			}
			else if (checker != 150)
			{
				checker = SPACE;
			}

			int[] copyparameter = comVector.parameter;
			if (copyparameter[5] == 120)
			{
				string debugtext = string.Format("def-symbol<{0}>", comVector.extractstring);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			}
			
			return (checker);
		}

		//
		// mode == defvalue
		//
		
		if (mode == 12) 
		{
			comVector.extractstring = "";
			int level = comVector.parameter[38];
			int line = Root.nctLine[level];
			int bpos = Root.nctPos[level];
			
			checker = ConfirmChar(line, bpos);
			if (checker == SPACE)
			{
				do
				{
					bpos ++;
					checker = ConfirmChar(line, bpos);
				} while (checker == SPACE);
			}
			
			// Mode 12 takes the rest of the definition, blanks included, up to '//', ';;' or the
			// line end.
			while (checker != 130 && checker != 136 && checker != 150)
			{
				comVector.extractstring = comVector.extractstring + comVector.extractchar;
				
				bpos ++;
				checker = ConfirmChar(line, bpos);
			}
			
			// After '//' the scan skips to the line end, but a ';;' inside that comment still ends
			// the definition.
			if (checker == 130)
			{
				while (checker != 150)
				{
					bpos ++;
					checker = ConfirmChar(line, bpos);
					if (checker == 136)
					{
						break;
					}
				}
			}
			
			// Trailing char_space and CHAR_space characters are trimmed one at a time, so "abc  "
			// becomes "abc". A value of only blanks becomes empty.
			last = comVector.extractstring.Length - 1;
			if (last >= 0)
			{
				do
				{
					string ch = comVector.extractstring.Substring(last, 1);
					if (ch != comVector.char_space && ch != comVector.CHAR_space)
					{
						break;
					}

					comVector.extractstring = comVector.extractstring.Remove(last, 1);
					last --;
				} while (last >= 0);
			}
			
			Root.nctPos[level] = bpos;
			if (checker == 136)
			{
				Root.nctPos[level] = Root.nctPos[level] + 2;
			}

			int[] copyparameter2 = comVector.parameter;
			if (copyparameter2[5] == 120)
			{
				string debugtext = string.Format("def-value<{0}>", comVector.extractstring);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
			}
			
			return (checker);
		}

		// The remaining modes skip blanks, comments and line ends first. nctBeginPos records where
		// the token starts.
		checker = SkipSpace();
		if (checker == -99999)
		{
			return (-99999);
		}
		
		Root.nctBeginPos[comVector.parameter[38]] = Root.nctPos[comVector.parameter[38]];
		
		if (mode == 5)
		{
			if (ExtractString(201) == -99999)
			{
				return (-99999);
			}
			
			return (comVector.parameter[1]);
		}
		
		if (mode == 6)
		{
			if (ExtractString(200) == -99999)
			{
				return (-99999);
			}
			
			return (comVector.parameter[1]);
		}

		// Taking one character and stepping back lets TakeChar deal with comments, line ends and
		// '@' expansion before the token is classified, without consuming it.
		checker = TakeChar();
		if (checker == -99999)
		{
			return (-99999);
		}
		
		Root.nctPos[comVector.parameter[38]]--;
		
		int[] copyparameter4 = comVector.parameter;
		if (mode == 0)
		{
			// Mode 0 picks the token type from its first character. Name characters and quotes
			// make a string, digits and '.' make a number, and any other character below 300 makes
			// a one-character symbol. Negative codes also go to ExtractNumber.
			if (checker < 300 && checker != '"' && checker != '\'' && checker != 133 && checker != 134)
			{
				// A symbol is consumed and its code left in extractdelimiter, with kind 1. '+' and
				// '-' arrive here as symbols, so signs are left to callers such as SubsUnit.
				if (checker > 9 && checker != '.')
				{
					comVector.extractdelimiter = TakeChar();
					if (comVector.extractdelimiter == -99999)
					{
						return (-99999);
					}
					comVector.parameter[1] = 1;

					if (copyparameter4[5] == 120)
					{
						PutNL(string.Format("Extract type<{0}> dlm<{1}>", copyparameter4[1], comVector.extractdelimiter));
					}
					
					return (comVector.parameter[1]);
				}
				
				if (ExtractNumber() == -99999) 
				{
					return (-99999);
				}
				
				return (comVector.parameter[1]);
			}
			
			if (ExtractString(200) == -99999)
			{
				return (-99999);
			}

			return (comVector.parameter[1]);
		}
		
		if (mode == 3)
		{
			if (ExtractNumber() == -99999)
			{
				return (-99999);
			}

			return (comVector.parameter[1]);
		}
		
		return (0);
	}
	
	
	//---------------------
	//
	// extract and checker
	//
	public static int ExtractForce(int mode)
	{
		// As Extract, but when the delimiter is blank it looks past spaces. A following
		// operator-like symbol becomes the delimiter. Quotes, '$', '@' or an identifier leave
		// SPACE, so the next token is not consumed.
		int delim;
		string debugtext;
		
		int kind = Extract(mode);
		delim = comVector.extractdelimiter;

		// Only a blank delimiter is looked past. With "a + b", the blank after a is replaced by
		// '+' (43), which is consumed. With "a b", b has a code of at least 300, so the delimiter
		// stays SPACE.
		if (delim == SPACE)
		{
			delim = SkipSpace();
			if (delim == -99999)
			{
				return (-99999);
			}

			if ((delim >= 10 && delim <= 299) && 
				delim != '"' && delim != '$' && delim != '\'' && delim != '@' && 
				delim != 133 && delim != 134)
			{
				delim = TakeChar();
				if (delim == -99999)
				{
					return (-99999);
				}
			}
			else
			{
				delim = SPACE;
			}
		}
		
		comVector.extractdelimiter = delim;
			
		int[] copyparameter = comVector.parameter;
		if (copyparameter[5] == 120)
		{
			debugtext = string.Format("ExtractForce dlm2<{0}>", comVector.extractdelimiter);
			Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
		}

		// The token kind from Extract is returned, not the delimiter.
		return (kind);
		
	}

	
	//
	// subscriptions ave [] を返す for function Subscript
	//
	public static int SubsUnit()
	{
		// Evaluates one integer expression and returns its value. The expression uses +, -, *, /
		// and parentheses over integers, integer variables, '$' names and index(...) calls, and is
		// parsed with operator precedence on two stacks. The delimiter that ended it is left in
		// extractdelimiter. -10 means the first token was a symbol that cannot start an expression
		// (that symbol is in extractdelimiter). -20 means the first token was exc or exclude.
		// -99999 means an error.
		int recon, rechar, cix;
		string name;
		string debugtext;
		int entry;
		int i;
		int opstp;
		int first;
		int ch1 = 0;
		int priorcon;
		bool finished = false;
		
		int nsvarsz;
		nsvarsz = comVector.parameter[52];

		// parameter[52] sizes both stacks, so it caps how many operands and pending operators one
		// expression can hold.
		int[] nsopstack = new int[nsvarsz];
		int[] nsvalstack = new int[nsvarsz];
		
		cix = 0;
		opstp = 0; 
		// recon is 1 while an operand is expected, which is when a '+' or '-' is unary.
		recon = 1;
		first = 1;

		while (!finished)
		{

			rechar = ExtractForce(0);

			if (rechar == -99999)
			{
				return (-99999);
			}

			// Only the first token is checked for the two markers. exc and exclude are matched
			// after case folding by ConvertChar, and only when followed by a blank.
			if (first == 1)
			{
				first = 0;
				if (rechar == 2)
				{
					if (comVector.extractdelimiter == SPACE)
					{
						name = ConvertChar(comVector.extractstring);
						if (name == "exc" || name == "exclude")
						{
							return (-20);
						}
					}
				}
				else if (rechar == 1)
				{
					int first_dlm = comVector.extractdelimiter;
					if (first_dlm != '(' && first_dlm != '-' && first_dlm != '+' && first_dlm != '$')
					{
						return (-10);
					}
				}
			}
				
			// '(' pushes the marker 1 and keeps expecting an operand. A unary '-' pushes operator
			// 18, and a unary '+' pushes nothing.
			if (rechar == 1)
			{
				int temp_dlm = comVector.extractdelimiter;
				if (temp_dlm == '(')
				{
					nsopstack[opstp] = 1;
					opstp ++;
					recon = 1;
					continue;
				}

				if (recon == 1)
				{
					if (temp_dlm == '+' || temp_dlm == '-')
					{
						if (temp_dlm == '-')
						{
							nsopstack[opstp] = 18;
							opstp ++;
						}

						recon = 0;
						continue;
					}
				}
			}

			recon = 0;
			
			// A symbol token is an operand only when it is '$'. The name after it is read by
			// ExtractForce(6) and turned into a position by IndexDollar. Any other symbol ends the
			// expression.
			if (rechar == 1)
			{
				if (comVector.extractdelimiter != '$')
				{
					break;
				}

				rechar = ExtractForce(6);
				if (rechar == -99999)
				{
					return (-99999);
				}

				if (rechar != 2)
				{
					Msg.ErrMb(122002);
					return (-99999);
				}

				comVector.extractint32 = IndexDollar();
				if (comVector.extractint32 == -99999)
				{
					return (-99999);
				}

				nsvalstack[cix] = comVector.extractint32;
				cix ++;
			}
			else if (rechar == 2)
			{
				// index(table, key) is handled by IndexFunction, which returns the table's index
				// entry and leaves the key in tempstring1. IndexSearch then gives the key's
				// 1-based position, which becomes the operand.
				if (ConvertChar(comVector.extractstring) == "index" && comVector.extractdelimiter == '(')
				{
					rechar = IndexFunction();
					if (rechar == -99999)
					{
						return (-99999);
					}

					comVector.extractint32 = IndexSearch(rechar, comVector.tempstring1);
					int found = comVector.extractint32;
					if (found == -99999)
					{
						return (-99999);
					}
					if (found < 0)
					{
						return (-99999);
					}

					// IndexFunction consumed the closing ')', so the next delimiter is found here.
					// A symbol code from 10 to 299 is taken, and anything else counts as a blank.
					int nextch = SkipSpace();
					if (nextch == -99999)
					{
						return (-99999);
					}

					if (nextch >= 10 && nextch <= 299)
					{
						comVector.extractdelimiter = TakeChar();
					}
					else
					{
						comVector.extractdelimiter = SPACE;
					}

					nsvalstack[cix] = comVector.extractint32;
					cix ++;
				}
				else
				{
					// Any other name is an integer variable. "V:" plus the case-folded name must
					// be in ndxindexname with ndxvartype 3. Its value is the int64data entry at
					// its begin position, cast to int.
					name = "V:" + ConvertChar(comVector.extractstring);
					entry = 0;
					
					if (0 < comVector.parameter[37])
					{
						while (Root.ndxindexname[entry] != name)
						{
							entry ++;
							if (entry >= comVector.parameter[37]) 
							{
								break;
							}
						}
					}
					
					if (entry >= comVector.parameter[37]) 
					{
						debugtext = Msg.MsgString(165001);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						Msg.ErrComDisp(2);
						
						debugtext = Msg.MsgString(122003);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						
						comVector.parameter[3] = 1;
						return (-99999);
					}
					
					if (Root.ndxvartype[entry] != 3)
					{
						debugtext = Msg.MsgString(165001);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						Msg.ErrComDisp(2);
						
						debugtext = Msg.MsgString(122004);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						
						comVector.parameter[3] = 1;
						return (-99999);
					}
					
					nsvalstack[cix] = (int) Root.int64data[Root.ndxbeginpos[entry]];
					cix ++;
				}
			}
			else if (rechar == 3)
			{
				// Kind 3 is an integer literal. A kind-4 number with a fraction or exponent, or
				// any other kind, ends the expression.
				nsvalstack[cix] = comVector.extractint32;
				cix ++;
			}
			else
			{
				break;
			}

			
			// The delimiter after an operand decides what happens next. + and - push operators 11
			// and 12 with priority 10, * and / push 14 and 15 with priority 13, ')' has priority
			// 1, and anything else has priority 0, which finishes the expression.
			int temp_dlm2 = comVector.extractdelimiter;

			while (true)
			{
				if (temp_dlm2 == '+')
				{
					ch1 = 11;
					priorcon = 10;
				}
				else if (temp_dlm2 == '-')
				{
					ch1 = 12;
					priorcon = 10;
				}
				else if (temp_dlm2 == '*')
				{
					ch1 = 14;
					priorcon = 13;
				}
				else if (temp_dlm2 == '/')
				{
					ch1 = 15;
					priorcon = 13;
				}
				else if (temp_dlm2 == ')')
				{
					ch1 = 1;
					priorcon = 1;
				}
				else
				{
					priorcon = 0;
				}

				// Operators on the stack whose code is above the incoming priority are applied
				// first. For "2+3*4]", '+' is pushed, then '*' (priority 13) does not pop 11 and
				// is pushed too. Finally ']' (priority 0) applies 14 to give 12 and then 11 to
				// give 14, which is returned.
				i = 0;
				if (opstp > 0)
				{
					int cixPreviously = cix - 1;
					
					do
					{
						int top = opstp - 1;
						i = nsopstack[top];
						if (i <= priorcon)
						{
							break;
						}

						// Unary minus (18) is above every priority, so the next operator applies
						// it. In "-2*3", 2 is negated before the '*' is pushed.
						if (i == 18)
						{
							if (cix < 1)
							{
								Msg.ErrMc(122005);
								return (-99999);
							}

							int[] localparameter = comVector.parameter;
							if (localparameter[5] == 'z')
							{
								PutNL(string.Empty);
								Put("valuestack<");
								int k = 0;
								if (0 < cix)
								{
									do
									{
										Put(string.Format(" {0}", nsvalstack[k]));
										k ++;
									} while (k < cix);
								}
								PutNL(" >");
								
								Put("opstack<");
								k = 0;
								if (0 < opstp)
								{
									do
									{
										Put(string.Format(" {0}", nsopstack[k]));
										k ++;
									} while (k < opstp);
								}
							}

							nsvalstack[cixPreviously] = -nsvalstack[cixPreviously];
							
							localparameter = comVector.parameter;
							if (localparameter[5] == 'z')
							{
								Put(string.Format(" >  op<{0}> value<{1}>", 18, nsvalstack[cixPreviously]));
							}
							
							opstp = top;
							continue;
						}
	
						// Reaching a '(' marker here means a delimiter other than ')' ended the
						// expression while a parenthesis was still open.
						if (i == 1)
						{
							Msg.ErrMc(122006);
							return (-99999);
						}

						if (cix < 2)
						{
							Msg.ErrMc(122007);
							return (-99999);
						}
						
						// left and right keep source order, so subtraction and division work as
						// written. For "7-2", left is 7 and right is 2, giving 5.
						int left = nsvalstack[cixPreviously - 1];
						int right = nsvalstack[cixPreviously];
						int result;
				
						if (i == 11)
						{
							result = right + left;
						}
						else if (i == 12)
						{
							result = left - right;
						}
						else if (i == 14)
						{
							result = right * left;
						}
						else
						{
							// Division truncates toward zero, as C# integer division does: 7/2
							// gives 3 and -7/2 gives -3. A zero divisor gives 0 instead of an
							// exception.
							result = 0;
							if (right != 0)
							{
								result = left / right;
							}
						}

						int[] localparameter2 = comVector.parameter;
						if (localparameter2[5] == 'z')
						{
							PutNL(string.Empty);
							Put("valuestack<");
							int k = 0;
							if (0 < cix)
							{
								do
								{
									Put(string.Format(" {0}", nsvalstack[k]));
									k ++;
								} while (k < cix);
							}
							
							PutNL(" >");
							Put("opstack<");
							k = 0;
							if (0 < opstp)
							{
								do
								{
									Put(string.Format(" {0}", nsopstack[k]));
									k ++;
								} while (k < opstp);
							}

							Put(string.Format(" >  op<{0}> value<{1}>", i, result));
						}

						nsvalstack[cixPreviously - 1] = result;
						cix --;

						cixPreviously --;
						opstp = top;
						
					} while (opstp > 0);
				}
				
				// Priority 0 means another delimiter, such as ',', ':', ']' or '}', ended the
				// expression. It stays in extractdelimiter for the caller.
				if (priorcon == 0)
				{
					finished = true;
					break;
				}
				
				if (priorcon != 1)
				{
					nsopstack[opstp] = ch1;
					opstp ++;
					break;
				}
				
				// A ')' with no '(' on the stack belongs to the caller, so the expression must
				// already be reduced to one value. Stepping back one column makes the next
				// ExtractForce read that ')' as a symbol, which ends the loop with ')' in
				// extractdelimiter.
				if (i != 1)
				{
					if (opstp != 0 || cix != 1)
					{
						Msg.ErrMc(122008);
						return (-99999);
					}

					Root.nctPos[comVector.parameter[38]] --;
					break;
				}

				// A matched ')' pops its marker. The next character is only peeked: it becomes the
				// new delimiter when it is another operator or ')', and otherwise the expression
				// ends with a blank delimiter.
				opstp --;
				
				temp_dlm2 = SkipSpace();
				if (temp_dlm2 == -99999)
				{
					return (-99999);
				}
		
				if (temp_dlm2 != ')' && temp_dlm2 != '*' && temp_dlm2 != '+' && temp_dlm2 != '-' && temp_dlm2 != '/')
				{
					comVector.extractdelimiter = SPACE;
					finished = true;
					break;
				}
				
				temp_dlm2 = TakeChar();
				if (temp_dlm2 == -99999)
				{
					return (-99999);
				}
			}
				
		}

		// A complete expression leaves exactly one value and no pending operators.
		if (opstp == 0 && cix == 1)
		{
			return (nsvalstack[0]);
		}

		string st1 = Msg.MsgString(165001);
		Form1.refForm.textBox1.AppendText(st1 + System.Environment.NewLine);
		Msg.ErrComDisp(2);
		
		string st2 = Msg.MsgString(122009);
		Form1.refForm.textBox1.AppendText(st2 + System.Environment.NewLine);
		
		comVector.parameter[3] = 1;
		return (-99999);
	}
	
	
	
	//
	// convert_char 小～大文字
	//
	public static string ConvertChar(string sequence)
	{
		
		// Returns a copy of sequence in which each character matching one of the char_A to char_Z,
		// CHAR_a to CHAR_z or CHAR_A to CHAR_Z fields is replaced by the matching char_a to char_z
		// field, and each CHAR_0 to CHAR_9 by char_0 to char_9. Other characters are kept, and an
		// empty string gives an empty string. Callers use it to compare names regardless of these
		// variants.
		string ch;
		int i;
		int length;
		string targetText;

		targetText = "";
		length = sequence.Length;
		i = 0;
		if (0 < length)
		{
			do
			{
				ch = sequence.Substring(i, 1);
				
				// The string.Compare tests against char_a, char_n, char_g, char_d, char_j, char_t,
				// char_q and char_w split the characters into small buckets, so each character is
				// compared with only a few fields. A character that lands in a bucket without its
				// match stays unchanged.
				if (string.Compare(ch, comVector.char_a) < 0)
				{

					if (string.Compare(ch, comVector.CHAR_5) < 0)
					{
						if (ch == comVector.CHAR_0)
						{
							ch = comVector.char_0;
						}
						else if (ch == comVector.CHAR_1)
						{
							ch = comVector.char_1;
						}
						else if (ch == comVector.CHAR_2)
						{
							ch = comVector.char_2;
						}
						else if (ch == comVector.CHAR_3)
						{
							ch = comVector.char_3;
						}
						else if (ch == comVector.CHAR_4)
						{
							ch = comVector.char_4;
						}
					}
					else if (ch == comVector.CHAR_5)
					{
						ch = comVector.char_5;
					}
					else if (ch == comVector.CHAR_6)
					{
						ch = comVector.char_6;
					}
					else if (ch == comVector.CHAR_7)
					{
						ch = comVector.char_7;
					}
					else if (ch == comVector.CHAR_8)
					{
						ch = comVector.char_8;
					}
					else if (ch == comVector.CHAR_9)
					{
						ch = comVector.char_9;
					}
				}
				else if (string.Compare(ch, comVector.char_n) < 0)
				{
					if (string.Compare(ch, comVector.char_g) < 0)
					{
						if (string.Compare(ch, comVector.char_d) < 0)
						{
							if (ch == comVector.char_A)
							{
								ch = comVector.char_a;
							}
							else if (ch == comVector.char_B)
							{
								ch = comVector.char_b;
							}
							else if (ch == comVector.char_C)
							{
								ch = comVector.char_c;
							}
							else if (ch == comVector.CHAR_a)
							{
								ch = comVector.char_a;
							}
							else if (ch == comVector.CHAR_b)
							{
								ch = comVector.char_b;
							}
							else if (ch == comVector.CHAR_c)
							{
								ch = comVector.char_c;
							}
							else if (ch == comVector.CHAR_A)
							{
								ch = comVector.char_a;
							}
							else if (ch == comVector.CHAR_B)
							{
								ch = comVector.char_b;
							}
							else if (ch == comVector.CHAR_C)
							{
								ch = comVector.char_c;
							}
						}
						else if (ch == comVector.char_D)
						{
							ch = comVector.char_d;
						}
						else if (ch == comVector.char_E)
						{
							ch = comVector.char_e;
						}
						else if (ch == comVector.char_F)
						{
							ch = comVector.char_f;
						}
						else if (ch == comVector.CHAR_d)
						{
							ch = comVector.char_d;
						}
						else if (ch == comVector.CHAR_e)
						{
							ch = comVector.char_e;
						}
						else if (ch == comVector.CHAR_f)
						{
							ch = comVector.char_f;
						}
						else if (ch == comVector.CHAR_D)
						{
							ch = comVector.char_d;
						}
						else if (ch == comVector.CHAR_E)
						{
							ch = comVector.char_e;
						}
						else if (ch == comVector.CHAR_F)
						{
							ch = comVector.char_f;
						}
					}
					else if (string.Compare(ch, comVector.char_j) < 0)
					{
						if (ch == comVector.char_G)
						{
							ch = comVector.char_g;
						}
						else if (ch == comVector.char_H)
						{
							ch = comVector.char_h;
						}
						else if (ch == comVector.char_I)
						{
							ch = comVector.char_i;
						}
						else if (ch == comVector.CHAR_g)
						{
							ch = comVector.char_g;
						}
						else if (ch == comVector.CHAR_h)
						{
							ch = comVector.char_h;
						}
						else if (ch == comVector.CHAR_i)
						{
							ch = comVector.char_i;
						}
						else if (ch == comVector.CHAR_G)
						{
							ch = comVector.char_g;
						}
						else if (ch == comVector.CHAR_H)
						{
							ch = comVector.char_h;
						}
						else if (ch == comVector.CHAR_I)
						{
							ch = comVector.char_i;
						}
					}
					else if (ch == comVector.char_J)
					{
						ch = comVector.char_j;
					}
					else if (ch == comVector.char_K)
					{
						ch = comVector.char_k;
					}
					else if (ch == comVector.char_L)
					{
						ch = comVector.char_l;
					}
					else if (ch == comVector.char_M)
					{
						ch = comVector.char_m;
					}
					else if (ch == comVector.CHAR_j)
					{
						ch = comVector.char_j;
					}
					else if (ch == comVector.CHAR_k)
					{
						ch = comVector.char_k;
					}
					else if (ch == comVector.CHAR_l)
					{
						ch = comVector.char_l;
					}
					else if (ch == comVector.CHAR_m)
					{
						ch = comVector.char_m;
					}
					else if (ch == comVector.CHAR_J)
					{
						ch = comVector.char_j;
					}
					else if (ch == comVector.CHAR_K)
					{
						ch = comVector.char_k;
					}
					else if (ch == comVector.CHAR_L)
					{
						ch = comVector.char_l;
					}
					else if (ch == comVector.CHAR_M)
					{
						ch = comVector.char_m;
					}
				}
				else if (string.Compare(ch, comVector.char_t) < 0)
				{
					if (string.Compare(ch, comVector.char_q) < 0)
					{
						if (ch == comVector.char_N)
						{
							ch = comVector.char_n;
						}
						else if (ch == comVector.char_O) 
						{
							ch = comVector.char_o;
						}
						else if (ch == comVector.char_P) 
						{
							ch = comVector.char_p;
						}
						else if (ch == comVector.CHAR_n) 
						{
							ch = comVector.char_n;
						}
						else if (ch == comVector.CHAR_o)
						{
							ch = comVector.char_o;
						}
						else if (ch == comVector.CHAR_p)
						{
							ch = comVector.char_p;
						}
						else if (ch == comVector.CHAR_N)
						{
							ch = comVector.char_n;
						}
						else if (ch == comVector.CHAR_O)
						{
							ch = comVector.char_o;
						}
						else if (ch == comVector.CHAR_P)
						{
							ch = comVector.char_p;
						}
					}
					else if (ch == comVector.char_Q)
					{
						ch = comVector.char_q;
					}
					else if (ch == comVector.char_R)
					{
						ch = comVector.char_r;
					}
					else if (ch == comVector.char_S)
					{
						ch = comVector.char_s;
					}
					else if (ch == comVector.CHAR_q)
					{
						ch = comVector.char_q;
					}
					else if (ch == comVector.CHAR_r)
					{
						ch = comVector.char_r;
					}
					else if (ch == comVector.CHAR_s)
					{
						ch = comVector.char_s;
					}
					else if (ch == comVector.CHAR_Q)
					{
						ch = comVector.char_q;
					}
					else if (ch == comVector.CHAR_R)
					{
						ch = comVector.char_r;
					}
					else if (ch == comVector.CHAR_S)
					{
						ch = comVector.char_s;
					}
				}
				else if (string.Compare(ch, comVector.char_w) < 0)
				{
					if (ch == comVector.char_T)
					{
						ch = comVector.char_t;
					}
					else if (ch == comVector.char_U)
					{
						ch = comVector.char_u;
					}
					else if (ch == comVector.char_V)
					{
						ch = comVector.char_v;
					}
					else if (ch == comVector.CHAR_t)
					{
						ch = comVector.char_t;
					}
					else if (ch == comVector.CHAR_u)
					{
						ch = comVector.char_u;
					}
					else if (ch == comVector.CHAR_v)
					{
						ch = comVector.char_v;
					}
					else if (ch == comVector.CHAR_T)
					{
						ch = comVector.char_t;
					}
					else if (ch == comVector.CHAR_U)
					{
						ch = comVector.char_u;
					}
					else if (ch == comVector.CHAR_V)
					{
						ch = comVector.char_v;
					}
				}
				else if (ch == comVector.char_W)
				{
					ch = comVector.char_w;
				}
				else if (ch == comVector.char_X)
				{
					ch = comVector.char_x;
				}
				else if (ch == comVector.char_Y)
				{
					ch = comVector.char_y;
				}
				else if (ch == comVector.char_Z)
				{
					ch = comVector.char_z;
				}
				else if (ch == comVector.CHAR_w)
				{
					ch = comVector.char_w;
				}
				else if (ch == comVector.CHAR_x)
				{
					ch = comVector.char_x;
				}
				else if (ch == comVector.CHAR_y)
				{
					ch = comVector.char_y;
				}
				else if (ch == comVector.CHAR_z)
				{
					ch = comVector.char_z;
				}
				else if (ch == comVector.CHAR_W)
				{
					ch = comVector.char_w;
				}
				else if (ch == comVector.CHAR_X)
				{
					ch = comVector.char_x;
				}
				else if (ch == comVector.CHAR_Y)
				{
					ch = comVector.char_y;
				}
				else if (ch == comVector.CHAR_Z)
				{
					ch = comVector.char_z;
				}
				
				targetText = targetText + ch;
			
				i ++;
			} while (i < length);
		}
		
		return (targetText);
	}
	
	//
	// Subscript
	//
	public static int Subscript()
	{
		// Reads the subscript list for each dimension of the current target (Root.cttposition) and
		// writes the chosen positions, 0-based, into Root.subscriptarea from parameter[67] onward,
		// advancing parameter[67]. For each dimension, cttsubsfrom and cttsubsto record the slice
		// it filled. An item is a value, a range a:b or a:b:step, or a {...} group of items that
		// may contain one exc section. At the top level, a blank or comma moves to the next
		// dimension. Returns 0, or -99999 on an error.
		int sp4, sp2, step, j, tpos;
		int[] range = new int[3];
		Root.cttdimcount = 0;
		int groupstart, depth, excstart, ms, part;
		int maxlen;
		int lop;
		int more, next;
		int value;
		string debugtext;
		int[] localparameter;
		int[] localparameter2;
		int[] localparameter3;
		int[] localparameter4;
		
		// subscriptarea can hold parameter[65] * 1000 entries, and going past that is an error.
		maxlen = comVector.parameter[65] * 1000;
		
		lop = SubsUnit();
		if (lop == -99999) 
		{
			return (-99999);
		}
		
		more = 1;
		do 
		{
			groupstart = 0; depth = 0; excstart = 0;
			next = 0;
			
			// tpos is this dimension's size, so a value above it is rejected.
			tpos = Root.cttarraysz[Root.cttposition, Root.cttdimcount];
			
			Root.cttsubsfrom[Root.cttposition, Root.cttdimcount] = comVector.parameter[67];
			
			while (true) 
			{
				// '{' opens a group. groupstart records where the group's entries start, so a
				// later exclusion can filter them.
				if (lop == -10 && comVector.extractdelimiter == '{')
				{
					depth ++;
					groupstart = comVector.parameter[67];
					lop = SubsUnit() ;
					if (lop == -99999)
					{
						return (-99999);
					}
		
					continue;
				}
				
				// "exc" inside a group marks the point where excluded values begin. It needs an
				// open group (groupstart != 0) and may appear only once per group
				// (excstart == 0).
				if (lop == -20)
				{
					if (groupstart == 0)
					{
						debugtext = Msg.MsgString(165001);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						Msg.ErrComDisp(2);
						
						debugtext = Msg.MsgString(124001);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						
						comVector.parameter[3] = 1;
						return (-99999);
					}

					if (excstart != 0) 
					{
						debugtext = Msg.MsgString(165001);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						Msg.ErrComDisp(2);
						
						debugtext = Msg.MsgString(124002);
						Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
						
						comVector.parameter[3] = 1;
						return (-99999);
					}
					
					excstart = comVector.parameter[67];
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
		
					continue;
				}
				
				// part counts the colon-separated values read so far.
				part = 0;
				while (true) 
				{
					// Start and end must be positive. A negative value, including the -10 and -20
					// markers, is allowed only in the step place. Zero is rejected in any place,
					// and a fourth part is an error.
					if (part < 2 && lop < 0)
					{
						Msg.ErrMc(124003);
						return (-99999);
					}
					
					if (lop == 0)
					{
						Msg.ErrMc(124004);
						return (-99999);
					}

					if (part >= 3) 
					{
						Msg.ErrMc(124005);
						return (-99999);
					}
					
					// A single value v acts as v:v with step 0.
					range[part] = lop;
					if (part == 0)
					{
						range[1] = range[0];
						range[2] = 0;
					}

					if (comVector.extractdelimiter != ':') 
					{
						break;
					}
					
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
		
					part ++;
				}

				// An explicit step that points away from the end is an error, so 5:1:2 and 1:5:-1
				// both fail. A missing step becomes 1, or -1 when the start is above the end.
				step = range[2];
				
				if (step > 0 && range[0] > range[1] || step < 0 && range[0] < range[1])
				{
					Msg.ErrMc(124006);
					return (-99999);
				}

				if (step == 0)
				{
					range[2] = 1;
					if (range[0] > range[1])
					{
						range[2] = -1;
					}
				}

				// Each value v is stored as v - 1. For 2:6:2, the values 2, 4 and 6 store 1, 3 and
				// 5. For 5:1, the default step -1 stores 4, 3, 2, 1 and 0.
				if (range[2] > 0)
				{
					value = range[0];
					if (value <= range[1])
					{
						do
						{
							int slot = comVector.parameter[67];
							if (slot >= maxlen)
							{
								Msg.ErrMc(124007);
								return (-99999);
							}
							if (value > tpos)
							{
								Msg.ErrMc(124008);
								return (-99999);
							}

							Root.subscriptarea[slot] = value - 1;
							localparameter = comVector.parameter;
							localparameter[67] = localparameter[67] + 1;
							value = range[2] + value;
						} while (value <= range[1]);
					}
				}
				else
				{
					value = range[0];
					if (value >= range[1])
					{
						do
						{
							int slot = comVector.parameter[67];
							if (slot >= maxlen)
							{
								Msg.ErrMc(124009);
								return (-99999);
							}
							if (value > tpos)
							{
								Msg.ErrMc(124010);
								return (-99999);
							}
							Root.subscriptarea[slot] = value - 1;
							
							localparameter2 = comVector.parameter;
							localparameter2[67] = localparameter2[67] + 1;
							
							value = range[2] + value;
						} while (value >= range[1]);
					}
				}

				// Inside a group, a blank or comma reads the next item of the same group. At depth
				// 0 it ends this dimension with next = 2.
				int extDelim = comVector.extractdelimiter;
				if (extDelim == SPACE || extDelim == COMMA) 
				{
					if (depth == 0)
					{
						next = 2;
						break;
					}

					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
	
					continue;
				}
				
				// A delimiter other than a blank, comma or '}' ends the item list with next = 0.
				if (extDelim != '}')
				{
					next = 0;
					break;
				}

				// Closing a group that had an exclusion. Every included entry in
				// [groupstart, excstart) that matches any excluded entry in [excstart, end) is
				// marked -1. The survivors are then compacted back starting at groupstart, which
				// drops the excluded block. For example, {1:5 exc 2,4} keeps the positions for 1, 3
				// and 5.
				if (excstart != 0)
				{
					int end = comVector.parameter[67];
					// An exc section with no entries is an error.
					if (excstart == end)
					{
						Msg.ErrMc(124011);
						return (-99999);
					}

					sp4 = excstart;
					if (excstart < end)
					{
						do 
						{
							int excluded = Root.subscriptarea[sp4];
							sp2 = groupstart;
							if (groupstart < excstart)
							{
								do
								{
									if (excluded == Root.subscriptarea[sp2])
									{
										Root.subscriptarea[sp2] = -1;
									}
									sp2 ++;
								} while (sp2 < excstart);
							}
							sp4 ++;
						} while (sp4 < comVector.parameter[67]);
					}

					localparameter3 = comVector.parameter;
					localparameter3[67] = groupstart;
					
					int source = groupstart;
					if (groupstart < excstart)
					{
						do
						{
							if (Root.subscriptarea[source] >= 0)
							{
								int[] copyparameter3 = comVector.parameter;
								Root.subscriptarea[copyparameter3[67]] = Root.subscriptarea[source];
								localparameter4 = comVector.parameter;
								localparameter4[67] = localparameter4[67] + 1;
							}
							source ++;
						} while (source < excstart);
					}

					groupstart = 0;
					excstart = 0;
				}
				
				// Each '}' lowers depth. SubsUnit returns -10 when the next token is another '}',
				// so consecutive closing braces are consumed here one per pass.
				do 
				{
					if (depth < 0)
					{
						Msg.ErrMc(124012);
						return (-99999);
					}

					depth --;

					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
				} while (lop == -10 && comVector.extractdelimiter == '}');
				
				// Back at depth 0 or below, next becomes 1 when a ',' or '{' follows the closed
				// group, and 0 otherwise. While still inside an outer group, a following ',' is
				// skipped and the loop reads the next item.
				if (depth <= 0)
				{
					next = 0;
					if (depth == 0 && lop == -10 && (comVector.extractdelimiter == ',' || comVector.extractdelimiter == '{'))
					{
						next = 1;
					}
					break;
				}
				
				if (lop == -10 && comVector.extractdelimiter == ',')
				{
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
				}
			}
			
			// next = 0 on the last dimension finishes the list. On any other dimension, the list
			// must have ended on '{', which starts the next dimension as a group (lop = -10).
			if (next == 0)
			{
				if (1 + Root.cttdimcount == Root.cttdim[Root.cttposition])
				{
					more = 0;
					next = 1;
				}
				else
				{
					if (depth != 0 || comVector.extractdelimiter != '{')
					{
						Msg.ErrMc(124013);
						return (-99999);
					}
					
					lop = -10;
					next = 2;
				}
			}
			
			// Finishing while a group is still open is an error.
			if (next == 1 && depth != 0)
			{
				debugtext = Msg.MsgString(165001);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
				Msg.ErrComDisp(2);
				
				debugtext = Msg.MsgString(124014);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
				
				comVector.parameter[3] = 1;
				return (-99999);
			} 
			
			// The slice for this dimension is [cttsubsfrom, cttsubsto) in subscriptarea.
			Root.cttsubsto[Root.cttposition, Root.cttdimcount] = comVector.parameter[67];
			
			int[] copyparameter4 = comVector.parameter;
			// Trace 124 prints each dimension's slice, ten entries per line and five columns each.
			if (copyparameter4[5] == 124)
			{
				string uu = "  ";
				Form1.refForm.textBox1.AppendText(uu + System.Environment.NewLine);
				debugtext = string.Format("dim<{0}> from<{1}> to<{2}>", Root.cttdimcount, 
												 Root.cttsubsfrom[Root.cttposition, Root.cttdimcount], 
												 Root.cttsubsto[Root.cttposition, Root.cttdimcount]);
				Form1.refForm.textBox1.AppendText(debugtext + System.Environment.NewLine);
				sp2 = Root.cttsubsfrom[Root.cttposition, Root.cttdimcount];
				if (sp2 < Root.cttsubsto[Root.cttposition, Root.cttdimcount])
				{
					j = sp2 + 10;
					do
					{
						ms = Root.cttsubsto[Root.cttposition, Root.cttdimcount];
						if (ms > j)
						{
							ms = j;
						}

						sp4 = sp2;
						if (sp2 < ms)
						{
							do
							{
								string entry = string.Format("{0,5}", Root.subscriptarea[sp4]);
								Form1.refForm.textBox1.AppendText(entry);
								sp4 ++;
							} while (sp4 < ms);
						}
						PutNL("  ");

						sp2 = sp2 + 10;
						j = j + 10;
					} while (sp2 < Root.cttsubsto[Root.cttposition, Root.cttdimcount]);
				}
			}
			
			// A blank or comma after the dimension reads the first unit of the next one before the
			// loop repeats.
			Root.cttdimcount ++;
			
			int extDelimiterCopy = comVector.extractdelimiter;
			if (extDelimiterCopy == SPACE || extDelimiterCopy == COMMA)
			{
				lop = SubsUnit();
				if (lop == -99999)
				{
					return (-99999);
				}
			} 
		} while (more == 1);
		
		return (0) ;
	}


	//
	// count function
	//
	public static int Count()
	{
		// Reads a list the way Subscript does, but as a single list ended by ')', and returns how
		// many positions it selects. Entries are written 0-based into subscriptarea from
		// parameter[67] onward using a local counter. parameter[67] itself is never changed, so
		// the entries sit above the next free slot. Blanks and commas separate items at any depth.
		// For 1:3 {5:7 exc 6}, the entries are 0, 1, 2, 4 and 6 and the result is 5.
		int emp, sp, ev, orgev;
		int[] range = new int[3];
		Root.cttdimcount = 0;
		int excstart, depth, groupstart;
		int lop, rp, step, j, ds;
		int mlen;
		int next;
		
		string msn2, msn3;
		
		// Only the capacity is checked here. Values are not compared with any dimension size.
		mlen = 1000 * comVector.parameter[65];
		
		lop = SubsUnit();
		if (lop == -99999)
		{
			return (-99999);
		}
		
		ev = comVector.parameter[67];
		orgev = ev;

		while (true)
		{
			groupstart = 0;
			excstart = 0;
			depth = 0;
			next = 0;

			while (true) 
			{
				if (lop == -10 && comVector.extractdelimiter == '{')
				{
					depth ++;
					groupstart = ev;
					
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
					
					continue;
				}
				
				if (lop == -20)
				{
					if (groupstart == 0)
					{
						msn3 = Msg.MsgString (165001);
						Form1.refForm.textBox1.AppendText (msn3 + System.Environment.NewLine) ;
						Msg.ErrComDisp(2);
						
						msn2 = Msg.MsgString(126001);
						Form1.refForm.textBox1.AppendText (msn2 + System.Environment.NewLine) ;
						
						comVector.parameter[3] = 1;
						return (-99999) ;
					}

					if (excstart != 0) 
					{
						msn3 = Msg.MsgString (165001);
						Form1.refForm.textBox1.AppendText (msn3 + System.Environment.NewLine) ;
						Msg.ErrComDisp(2);

						msn2 = Msg.MsgString(126002);
						Form1.refForm.textBox1.AppendText (msn2 + System.Environment.NewLine) ;
						
						comVector.parameter[3] = 1;
						return (-99999) ;
					}

					excstart = ev;
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
					
					continue;
				}
				
				rp = 0;

				while (true)
				{

					if (rp < 2 && lop < 0)
					{
						Msg.ErrMc(126003);
						return (-99999) ;
					}
					
					if (lop == 0)
					{
						Msg.ErrMc(126004);
						return (-99999) ;
					}

					if (rp >= 3)
					{
						Msg.ErrMc(126005);
						return (-99999) ;
					}

					range[rp] = lop;
					if (rp == 0) 
					{
						range[1] = range[0] ;
						range[2] = 0 ;
					}

					if (comVector.extractdelimiter != ':')
					{
						break;
					}
					
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
		
					rp = rp + 1;
				}

				step = range[2];
				
				if (step > 0 && range[0] > range[1] || step < 0 && range[0] < range[1])
				{
					Msg.ErrMc(126006);
					return (-99999) ;
				}

				if (step == 0) 
				{
					range[2] = 1;
					if (range[0] > range[1])
					{
						range[2] = -1;
					}
				}

				int value;

				if (range[2] > 0)
				{
					value = range[0];
					if (value <= range[1])
					{
						do
						{
							if (ev >= mlen)
							{
								Msg.ErrMc(126007);
								return (-99999) ;
							}
							
							Root.subscriptarea[ev] = value - 1;
							ev = ev + 1;
							value = range[2] + value;
							
						} while (value <= range[1]);
					}
				}
				else
				{
					value = range[0];
					if (value >= range[1])
					{
						do
						{
							if (ev >= mlen) 
							{
								Msg.ErrMc(126008);
								return (-99999) ;
							}
							
							Root.subscriptarea[ev] = value - 1;
							ev = ev + 1;
							value = range[2] + value;
						} while (value >= range[1]);
					}
				}

				// A blank or comma reads the next unit. Inside a group the same group continues,
				// and at depth 0 the outer loop starts a new item.
				rp = comVector.extractdelimiter;
				if (rp == SPACE || rp == COMMA) 
				{
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
					
					if (depth > 0) 
					{
						continue;
					}
					
					if (depth == 0) 
					{
						next = 0;
						break;
					}
				}

				// Any delimiter other than a blank, comma or '}' ends the list with next = 2. That
				// delimiter must then be ')' unless it is '{'.
				if (comVector.extractdelimiter != '}')
				{
					next = 2;
					break;
				}

				// Same exclusion filtering as in Subscript. Here too groupstart marks the group
				// start and excstart marks where excluded values begin.
				if (excstart != 0) 
				{
					if (excstart == ev) 
					{
						Msg.ErrMc(126009);
						return (-99999) ;
					}

					sp = excstart;
					if (excstart < ev)
					{
						do
						{
							ds = Root.subscriptarea[sp];
							emp = groupstart;
							if (groupstart < excstart)
							{
								do
								{
									if (ds == Root.subscriptarea[emp]) 
									{
										Root.subscriptarea[emp] = -1;
									}
									emp ++;
								} while (emp < excstart);
							}
							sp ++;
						} while (sp < ev);
					}
					
					
					ev = groupstart;
					emp = groupstart;
					
					if (groupstart < excstart) 
					{
						do
						{
							if (Root.subscriptarea[emp] >= 0)
							{
								Root.subscriptarea[ev] = Root.subscriptarea[emp];
								ev ++;
							}
							emp ++;
						} while (emp < excstart);
					}

					groupstart = 0;
					excstart = 0;
				}

				// Each '}' lowers depth, and consecutive closing braces are consumed in turn, as
				// in Subscript.
				do
				{
					if (depth < 0)
					{
						Msg.ErrMc(126010);
						return (-99999) ;
					}

					depth = depth - 1;
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
				} while (lop == -10 && comVector.extractdelimiter == '}');
				
				if (depth <= 0)
				{
					next = 1;
					break;
				}
				
				if (lop == -10 && comVector.extractdelimiter == ',')
				{
					lop = SubsUnit();
					if (lop == -99999)
					{
						return (-99999);
					}
				}
			}
			
			// next = 0 continues with the unit already read. next = 1, after a closed group,
			// continues on a following ',' (reading the next unit) or on '{'.
			if (next == 0)
			{
				continue;
			}
			
			if (next == 1)
			{
				if (depth != 0) 
				{
					Msg.ErrMc(126011);
					return (-99999) ;
				}
				
				if (lop == -10)
				{
					rp = comVector.extractdelimiter;
					
					if (rp == ',')
					{
						lop = SubsUnit();
						if (lop == -99999)
						{
							return (-99999);
						}
						
						continue;
					}
					
					if (rp == '{')
					{
						continue;
					}
				}
			}

			if (depth != 0) 
			{
				Msg.ErrMc(126011);
				return (-99999) ;
			}
			
			if (comVector.extractdelimiter != '{')
			{
				break;
			}
			
			lop = -10;
		}
		
		// The list must end with ')'.
		if (comVector.extractdelimiter != ')')
		{
			Msg.ErrMc(126011);
			return (-99999) ;
		}

		if (comVector.parameter[5] == 126)
		{
			string adt = "  ";
			Form1.refForm.textBox1.AppendText (adt + System.Environment.NewLine);
			
			sp = orgev;
			
			if (orgev < ev)
			{
				do
				{
					j = ev;
					if (ev > sp + 10)
					{
						j = sp + 10;
					}
					
					rp = sp;
					if (sp < j)
					{
						do
						{
							string entry = string.Format("{0,5}", Root.subscriptarea[rp]);
							Form1.refForm.textBox1.AppendText (entry);
							rp ++;
						} while (rp < j);
					}
					
					string cdt = "  ";
					Form1.refForm.textBox1.AppendText (cdt + System.Environment.NewLine);
					
					sp = sp + 10;
				} while (sp < ev);
			}
		}
		
		// The result is the number of entries written.
		return (ev - orgev);
	}

	//
	// IndexFunction:
	//
	public static int IndexFunction()
	{
		// Parses the arguments of index(table, key) after the opening parenthesis. table must name
		// a variable with ndxvartype 2 and ndxdim 1, and its index entry is returned. key is
		// either such a variable, plain or with [row] or [row, col] subscripts, whose
		// Root.stringdata element goes to tempstring1, or, when the name is not a variable, the
		// name text itself, which must then be followed by ')'. Returns -99999 on an error.
		int checker;
		int cix, cjx, row, col, dims, begin;
		string name;
		string debugtext;
		int delim;
		
		checker = ExtractForce(0);
		if (checker == -99999)
		{
			return (-99999) ;
		}

		if (checker != 2)
		{
			Msg.ErrMc(127001);
			return (-99999) ;
		}
		
		name = "V:" + ConvertChar(comVector.extractstring);

		cix = 0;
		if (0 < comVector.parameter[37])
		{
			while (Root.ndxindexname[cix] != name)
			{
				cix ++;
				if (cix >= comVector.parameter[37])
				{
					break;
				}
			}
		}
		
		if (cix >= comVector.parameter[37])
		{
			debugtext = Msg.MsgString (165001);
			Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
			Msg.ErrComDisp(2);

			debugtext = Msg.MsgString(127002);
			Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						
			comVector.parameter[3] = 1;
			return (-99999) ;
		}
		
		if (Root.ndxvartype[cix] != 2)
		{
			debugtext = Msg.MsgString (165001);
			Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
			Msg.ErrComDisp(2);

			debugtext = Msg.MsgString(127003);
			Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						
			comVector.parameter[3] = 1;
			return (-99999) ;
		}
		
		if (Root.ndxdim[cix] != 1)
		{
			Msg.ErrMc(127004);
			return (-99999);
		}
		
		// The table name must be followed by a blank or comma before the key.
		delim = comVector.extractdelimiter;
		if (delim == SPACE || delim == COMMA) 
		{
			checker = ExtractForce(6);
			if (checker == -99999)
			{
				return (-99999) ;
			}

			if (checker != 2)
			{
				Msg.ErrMc(127006);
				return (-99999) ;
			}
		
			name = "V:" + ConvertChar(comVector.extractstring);

			cjx = 0;
			if (0 < comVector.parameter[37])
			{
				while (Root.ndxindexname[cjx] != name)
				{
					cjx ++;
					if (cjx >= comVector.parameter[37])
					{
						break;
					}
				}
			}
		
			if (cjx >= comVector.parameter[37])
			{
				if (comVector.extractdelimiter != ')')
				{
					Msg.ErrMc(127007);
					return (-99999) ;
				}
				
				// A name that is not a variable is used literally as the key.
				comVector.tempstring1 = comVector.extractstring;
				return (cix);
			}
			
			dims = Root.ndxdim[cjx];
			begin = Root.ndxbeginpos[cjx];
			
			if (Root.ndxvartype[cjx] != 2)
			{
				Msg.ErrMc(127008);
				return (-99999);
			}
			
			// A variable with no dimensions holds its single string at its begin position.
			if (dims == 0)
			{
				comVector.tempstring1 = Root.stringdata[begin];
				
				return (cix) ;
			}
			
			if (comVector.extractdelimiter != '[')
			{
				Msg.ErrMc(127009);
				return (-99999);
			}
			
			// Subscripts are 1-based expressions read by SubsUnitIndex, and a value of zero or
			// less is an error.
			row = SubsUnitIndex();
			if (row == -99999)
			{
				return (-99999) ;
			}

			if (row <= 0)
			{
				Msg.ErrMc(127010);
				return (-99999);
			}
		
			row --;
			if (dims == 1)
			{
				comVector.tempstring1 = Root.stringdata[row + begin];
			}
			else if (dims > 2)
			{
				Msg.ErrMc(127011);
				return (-99999);
			}
			else
			{
				delim = comVector.extractdelimiter ;
				if (delim != SPACE && delim != COMMA) 
				{
					Msg.ErrMc(127012);
					return (-99999);
				}
				
				col = SubsUnitIndex();
				if (col == -99999)
				{
					return (-99999) ;
				}

				if (col <= 0) 
				{
					Msg.ErrMc(127013);
					return (-99999);
				}
				
				col --;
				// Two-dimensional data is stored column by column: the element sits at rows * col
				// + row past begin. With 3 rows, [2, 3] gives row 1, col 2 and offset 3 * 2 + 1 =
				// 7.
				comVector.tempstring1 = Root.stringdata[Root.ndxarraysz[cjx, 0] * col + row + begin];
			}

			if (comVector.extractdelimiter != ']')
			{
				Msg.ErrMc(127014);
				return (-99999);
			}
			
			// After ']', the next token must be the symbol ')', which closes the call.
			checker = Extract(0);
			if (checker == -99999)
			{
				return (-99999) ;
			}

			if (checker == 1 && comVector.extractdelimiter == ')')
			{
				return (cix);
			}

			Msg.ErrMc(127015);
			return (-99999);
		}

		Msg.ErrMc(127005);
		return (-99999);
		
	}

	//
	// IndexDollar - $index
	//
	public static int IndexDollar()
	{
		// Turns the name in extractstring, read after '$', into a 1-based position in a table of
		// the current target. The table variable is cttsectable with a "V:_rc_" or "V:_cc_"
		// prefix. The prefix depends on cttmrctype and, for some types, on which dimension
		// (cttdimcount) is being read. Only targets with 1 or 2 dimensions are accepted. A missing
		// table name, a table variable that is not found, or a key that is not in the table
		// returns -99999.
		string tablename;
		int dims, mrctype, pos;
		object[] localobj;
		int entry;
		string debugtext;
		
		dims = Root.cttdim[Root.cttposition];
		mrctype = Root.cttmrctype[Root.cttposition];
		tablename = Root.cttsectable[Root.cttposition];
		if (dims == 1 || dims == 2)
		{
			if (tablename == "")
			{
				debugtext = Msg.MsgString (165001);
				Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
				Msg.ErrComDisp(1);
						
				debugtext = Msg.MsgString(128002);
				Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						
				comVector.parameter[3] = 1;
				return (-99999) ;
			}
			
			// Type 313 picks "V:_rc_" for the first dimension and "V:_cc_" for the second. Type 0
			// does the same and adds a further "V:_cc_" prefix when the target has one dimension.
			// Types 303 and 211 always use "V:_rc_", 305 and 212 always use "V:_cc_", and any
			// other type leaves the name as it is.
			if (mrctype == 313)
			{
				if (Root.cttdimcount == 0)
				{
					tablename = "V:_rc_" + tablename;
				}

				if (Root.cttdimcount == 1)
				{
					tablename = "V:_cc_" + tablename;
				}
			}
			else if (mrctype == 303)
			{
				tablename = "V:_rc_" + tablename;
			}
			else if (mrctype == 305)
			{
				tablename = "V:_cc_" + tablename;
			}
			else if (mrctype == 0)
			{
				if (Root.cttdimcount == 0)
				{
					tablename = "V:_rc_" + tablename;
				}

				if (Root.cttdimcount == 1)
				{
					tablename = "V:_cc_" + tablename;
				}

				if (dims == 1)
				{
					tablename = "V:_cc_" + tablename;
				}
			}
			else if (mrctype == 211)
			{
				tablename = "V:_rc_" + tablename;
			}
			else if (mrctype == 212)
			{
				tablename = "V:_cc_" + tablename;
			}
			
			entry = 0;
			if (0 < comVector.parameter[37])
			{
				while (Root.ndxindexname[entry] != tablename)
				{
					entry ++;
					if (entry >= comVector.parameter[37])
					{
						break;
					}
				}
			}
			
			if (entry >= comVector.parameter[37])
			{
				debugtext = Msg.MsgString (165001);
				Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
				Msg.ErrComDisp(1);
						
				debugtext = Msg.MsgString(128003);
				Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						
				comVector.parameter[3] = 1;
				return (-99999) ;
			}
			
			// IndexSearch returns -1 after reporting a missing key, and here both that and -99999
			// become -99999.
			pos = IndexSearch(entry, comVector.extractstring);
			if (pos == -99999)
			{
				return (-99999) ;
			}

			if (pos < 0)
			{
				return (-99999);
			}

			int[] copyparameter = comVector.parameter;
			if (copyparameter[5] == 128)
			{
				localobj = new object[] {pos, dims, mrctype, Root.cttdimcount};
				debugtext = string.Format("$ rc<{0}> dim<{1}> mrc<{2}> dimcount<{3}>", localobj);
				Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
			}
			
			return (pos);
		}

		Msg.ErrMb(128001);
		return (-99999) ;
	}

	//
	// IndexSearch - index No. を返す, 未発見は -1
	//
	public static int IndexSearch(int ndx, string key)
	{
		// Returns the 1-based position of key in the string table of index entry ndx. On a
		// miss it reports the key through ErrMsg1 and returns -1. Callers treat any negative value
		// as failure.
		int order, begin;
		
		order = Root.ndxorder[ndx];
		begin = Root.ndxbeginpos[ndx];

		int size = Root.ndxarraysz[ndx, 0];
		int count = Root.ndxelement[ndx];
		int c2;
		int ord = 0;
		bool found;
		
		// Order 0 means the table has not been examined yet. This pass trims every entry in place
		// and drops trailing empty entries from the element count. It then classifies the table as
		// 301 (ascending), 304 (descending) or 318 (neither) and stores that in ndxorder, so the
		// work is done once per table.
		if (order == 0)
		{
			// trim
			if (0 < size)
			{
				int ssd = begin;
				uint index = (uint) size;
				do
				{
					Root.stringdata[ssd] = Root.stringdata[ssd].Trim();
					ssd ++;
					index --;
				} while (index > 0);
			}
			
			int last = size - 1;
			if (last >= 0)
			{
				// Walks back past trailing empty strings, so the element count excludes them. If
				// every entry is empty, last ends at -1 and the count becomes 0.
				while (Root.stringdata[last + begin] == "")
				{
					last --;						
					if (last < 0)
					{
						break;
					}
				}
			}
			
			Root.ndxelement[ndx] = last + 1;
			count = Root.ndxelement[ndx];
			order = 318;
			
			// The first non-empty entry that has a successor is compared with that successor.
			// Smaller gives 301, larger gives 304, and equal leaves 318.
			ord = 0;
			if (0 < count)
			{
				c2 = 1;
				found = false;

				do
				{
					if (Root.stringdata[c2 + begin - 1] != "" && c2 < count)
					{
						found = true;
						break;
					}

					ord ++;
					c2 ++;
				} while (ord < count);
				
				if (found)
				{
					string str = Root.stringdata[begin + ord];
					
					if (string.Compare(str, Root.stringdata[begin + ord + 1]) < 0)
					{
						order = 301;
					}
					
					if (string.Compare(str, Root.stringdata[begin + ord + 1]) > 0)
					{
						order = 304;
					}

					// The guess is then checked over every adjacent pair of the counted entries,
					// and a single pair in the other direction turns it into 318. Equal neighbours
					// are allowed.
					if (order == 301)
					{
						for (int ssd = begin; ssd - begin + 1 < count; ssd ++)
						{
							if (string.Compare(Root.stringdata[ssd], Root.stringdata[ssd + 1]) > 0)
							{
								order = 318;
								break;
							}
						}
					}
					else if (order == 304)
					{
						for (int sss = begin; sss - begin + 1 < count; sss ++)
						{
							if (string.Compare(Root.stringdata[sss], Root.stringdata[sss + 1]) < 0)
							{
								order = 318;
								break;
							}
						}
					}
				}
			}
			
			Root.ndxorder[ndx] = order;
		}


		
		// Searches use the element count, which excludes trailing empty entries.
		int low = 0;
		int high = count - 1;
		
		if (order == 301)
		{
			if (high > 3)
			{
				do
				{
					// Binary narrowing over an ascending table: if the key sorts after the
					// midpoint entry, the lower bound moves up, otherwise the upper bound moves
					// down. It stops once at most four entries remain, and those are scanned
					// linearly. For example, with 20 entries (high = 19), t goes 9, then 4 or 14,
					// and so on.
					int t = (high + low) / 2;

					if (string.Compare(key, Root.stringdata[t + begin]) > 0)
					{
						low = t;
					}
					else 
					{
						high = t;
					}
					
				} while (high - low > 3);
			}
			
			for (int t3 = low; t3 <= high; t3 ++)
			{
				if (key == Root.stringdata[t3 + begin])
				{
					return (t3 + 1);
				}
			}
			
			Msg.ErrMsg1(130001, key);
			return (-1);
			
		}

		if (order == 304)
		{
			// This is the same narrowing for a descending table, with the comparison reversed.
			if (high > 3)
			{
				do
				{
					int t = (high + low) / 2;

					if (string.Compare(key, Root.stringdata[t + begin]) < 0)
					{
						low = t;
					}
					else
					{
						high = t;
					}

				} while (high - low > 3);
			}
			
			for (int t2 = low; t2 <= high; t2 ++)
			{
				if (key == Root.stringdata[t2 + begin])
				{
					return (t2 + 1);
				}
			}
			
			Msg.ErrMsg1(130002, key);
			return (-1);
			
		}

		// Unordered tables are scanned from the start, and the first equal entry wins.
		if (order == 318)
		{
			for (int k = 0; k <= high; k ++)
			{
				if (key == Root.stringdata[k + begin])
				{
					return (k + 1);
				}
			}
			
			Msg.ErrMsg1(130003, key);
			return (-1);
			
		}

		// An order value other than the three above returns -1 without a message.
		return (-1);
	}

	//
	//  SubsUnitIndex
	//
	public static int SubsUnitIndex()
	{
		// Evaluates an integer expression for an index(...) subscript the same way SubsUnit does,
		// but with fewer operand forms: only integer literals and integer variables, with no '$'
		// names, no index() calls and no first-token markers. Returns the value, or -99999.
		int rp, opstp, cix, rechar, recon;
		int ch1 = 0;
		int priorcon;
		bool finished = false;
		string debugtext;
		int nsvarsz = comVector.parameter[52];
		int[] nsopstack, nsvalstack;
		nsopstack = new int[nsvarsz];
		nsvalstack = new int[nsvarsz];
		
		opstp = 0;
		cix = 0;
		recon = 1;

		while (!finished)
		{
			rechar = ExtractForce(0);
			if (rechar == -99999)
			{
				return (-99999) ;
			}

			if (rechar == 1)
			{
				int delim = comVector.extractdelimiter;

				if (delim == '(')
				{
					nsopstack[opstp] = 1;
					opstp ++;
					recon = 1;
					continue;
				}

				// Where an operand is expected, a symbol other than '(', '+' or '-' is an error.
				if (recon == 1)
				{
					if (delim == '-')
					{
						nsopstack[opstp] = 18;
						opstp ++;
					}
					else if (delim != '+')
					{
						Msg.ErrMc(131001);
						return (-99999);
					}
					recon = 0;
					continue;
				}
			}

			recon = 0;
			
			if (rechar == 2)
			{
				string vname = "V:" + ConvertChar(comVector.extractstring);
				rp = 0;

				if (0 < comVector.parameter[37])
				{
					while (Root.ndxindexname[rp] != vname)
					{
						rp ++;
						if (rp >= comVector.parameter[37])
						{
							break;
						}
					}
				}

				// An unknown name is an error. "index" gets its own message, since index() calls
				// are not allowed here.
				if (rp >= comVector.parameter[37])
				{
					if (ConvertChar(comVector.extractstring) == "index")
					{
						debugtext = Msg.MsgString (165001);
						Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						Msg.ErrComDisp(2);
									
						debugtext = Msg.MsgString(131002);
						Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
									
						comVector.parameter[3] = 1;
						return (-99999) ;
					}
					
					debugtext = Msg.MsgString (165001);
					Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
					Msg.ErrComDisp(2);
									
					debugtext = Msg.MsgString(131003);
					Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
									
					comVector.parameter[3] = 1;
					return (-99999) ;
				}

				if (Root.ndxvartype[rp] != 3)
				{
					debugtext = Msg.MsgString (165001);
					Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
					Msg.ErrComDisp(2);
					
					debugtext = Msg.MsgString(131004);
					Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
					
					comVector.parameter[3] = 1;
					return (-99999) ;
				}
				
				// Variables must have ndxvartype 3, and the int64 value is cast to int.
				nsvalstack[cix] = (int) Root.int64data[Root.ndxbeginpos[rp]];
				cix ++;
			}
			else if (rechar == 3)
			{
				// Kind 3 is an integer literal. Any other kind ends the expression.
				nsvalstack[cix] = comVector.extractint32;
				cix ++;
			}
			else
			{
				break;
			}

			int delim_2 = comVector.extractdelimiter;
			
			while (true)
			{
				if (delim_2 == '+')
				{
					ch1 = 11;
					priorcon = 10;
				}
				else if (delim_2 == '-')
				{
					ch1 = 12;
					priorcon = 10;
				}
				else if (delim_2 == '*')
				{
					ch1 = 14;
					priorcon = 13;
				}
				else if (delim_2 == '/')
				{
					ch1 = 15;
					priorcon = 13;
				}
				else if (delim_2 == ')')
				{
					ch1 = 1;
					priorcon = 1;
				}
				else
				{
					priorcon = 0;
				}

				rp = 0;
				
				if (opstp > 0)
				{
					int cixPreviously = cix - 1;

					do 
					{
						int top = opstp - 1;
						rp = nsopstack[top];

						if (rp <= priorcon)
						{
							break;
						}

						if (rp == 18)
						{
							if (cix < 1)
							{
								Msg.ErrMc(131005);
								return (-99999);
							}

							int[] localparameter = comVector.parameter;
							if (localparameter[5] == 'z')
							{
								PutNL (string.Empty);
								Put ("valuestack<");
								int k = 0;
								if (0 < cix)
								{
									do
									{
										debugtext = string.Format(" {0}", nsvalstack[k]);
										Put (debugtext);
										k ++;
									} while (k < cix);
								}
								PutNL(" >");

								Put ("opstack<");
								k = 0;
								if (0 < opstp)
								{
									do 
									{
										debugtext = string.Format(" {0}", nsopstack[k]);
										Put(debugtext);
										k ++;
									} while (k < opstp);
								}
							}

							nsvalstack[cixPreviously] = -nsvalstack[cixPreviously];
							
							localparameter = comVector.parameter;
							if (localparameter[5] == 'z')
							{
								debugtext = string.Format(" >  op<{0}> value<{1}>", 18, nsvalstack[cixPreviously]);
								Put (debugtext);
							}

							opstp = top;
							continue;
						}
		
						if (rp == 1)
						{
							Msg.ErrMc(131006);
							return (-99999);
						}
						
						if (cix < 2)
						{
							Msg.ErrMc(131007);
							return (-99999);
						}

						int left = nsvalstack[cixPreviously - 1];
						int right = nsvalstack[cixPreviously];
						int result;
				
						if (rp == 11)
						{
							result = right + left;
						}
						else if (rp == 12)
						{
							// left and right keep source order, so "9-4" gives 5 and "9/4" gives
							// 2.
							result = left - right;
						}
						else if (rp == 14)
						{
							result = right * left;
						}
						else
						{
							result = 0;
							if (right != 0)
							{
								result = left / right;
							}
						}
					
						int[] localparameter2 = comVector.parameter;
						if (localparameter2[5] == 'z')
						{
							PutNL (string.Empty);
							Put ("valuestack<");
							int k = 0;
							if (0 < cix)
							{
								do
								{
									debugtext = string.Format (" {0}", nsvalstack[k]);
									Put (debugtext);
									k ++;
								} while (k < cix);
							}
							
							PutNL (" >");
							Put("opstack<");
							k = 0;
							if (0 < opstp)
							{
								do
								{
									debugtext = string.Format(" {0}", nsopstack[k]);
									Put (debugtext);
									k ++;
								} while (k < opstp);
							}

							debugtext = string.Format(" >  op<{0}> value<{1}>", rp, result);
							Put (debugtext);
						}
					
						nsvalstack[cixPreviously - 1] = result;
						cix --;
						
						cixPreviously --;
						opstp = top;
						
					} while (opstp > 0);
				}
				
				if (priorcon == 0)
				{
					finished = true;
					break;
				}
				
				if (priorcon != 1)
				{
					nsopstack[opstp] = ch1;
					opstp ++;
					break;
				}
				
				if (rp != 1)
				{
					if (opstp != 0 || cix != 1)
					{
						Msg.ErrMc(131008);
						return (-99999);
					}
					
					Root.nctPos[comVector.parameter[38]] --;
					break;
				}
					
				opstp --;
				
				delim_2 = SkipSpace();
				if (delim_2 == -99999)
				{
					return (-99999) ;
				}

				if (delim_2 != ')' && delim_2 != '*' && delim_2 != '+' && delim_2 != '-' && delim_2 != '/')
				{
					comVector.extractdelimiter = SPACE;
					finished = true;
					break;
				}
				
				delim_2 = TakeChar();
				if (delim_2 == -99999)
				{
					return (-99999) ;
				}
			}
		}

		if (opstp == 0 && cix == 1)
		{
			return (nsvalstack[0]);
		}
		
		debugtext = Msg.MsgString (165001);
		Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
		Msg.ErrComDisp(2);
						
		debugtext = Msg.MsgString(131009);
		Form1.refForm.textBox1.AppendText (debugtext + System.Environment.NewLine) ;
						
		comVector.parameter[3] = 1;
		return (-99999) ;
	}
	
	/// <summary>
	/// Formats the local time as year.month.day hour:minute:second. Month, day, minute and second
	/// are padded to two digits, while year and hour are not.
	/// </summary>
	public static string CurrentTime()
	{
		System.DateTime now = System.DateTime.Now;
		
		object[] localobj = new object[6];
		localobj[0] = now.Year;
		localobj[1] = now.Month;
		localobj[2] = now.Day;
		localobj[3] = now.Hour;
		localobj[4] = now.Minute;
		localobj[5] = now.Second;
		
		return string.Format("{0}.{1:00}.{2:00} {3}:{4:00}:{5:00}", localobj);
	}
	
	//
	// ; まで飛ばす
	//
	public static int SkipCommand()
	{
		// Skips the rest of the current command up to ';'. If the last delimiter is already ';',
		// nothing is read. For other commands, tokens are read with ExtractForce(0) until one
		// leaves ';' as its delimiter. A command whose word is exactly def or ndef is skipped as a
		// definition instead: a symbol through Extract(11) and then, unless that ended the line or
		// hit ';;', a value through Extract(12). Returns 0 or -99999.
		if (comVector.extractdelimiter == ';')
		{
			return (0);
		}
		
		if (comVector.extractstring != "def" && comVector.extractstring != "ndef")
		{
			if (ExtractForce(0) != -99999)
			{
				while (comVector.extractdelimiter != ';')
				{
					if (ExtractForce(0) == -99999)
					{
						return (-99999) ;
					}
				}
	
				return (0);
			}

			return (-99999);
		}
		
		int endcode = Extract(11);
		if (endcode == -99999)
		{
			return (-99999) ;
		}

		if (endcode == 150 || endcode == 136)
		{
			return (0);
		}

		if (Extract(12) != -99999)
		{
			return (0);
		}
		
		return (-99999) ;
	}
	
	//
	// On your display
	//
	
	public static void Put(string line)
	{
		// Appends without a line break, so several Put calls build one line of the text box.
		Form1.refForm.textBox1.AppendText(line);
	}
	
	public static void PutNL(string line)
	{
		Form1.refForm.textBox1.AppendText(line + System.Environment.NewLine);
	}
	
	public static void Clear()
	{
		Form1.refForm.textBox1.Clear();
	}

	/// <summary>
	/// A path no longer than limit as it is; a longer one shortened to limit characters, keeping
	/// its start and its end with "..." between them.
	/// </summary>
	public static string PathCutDown(string path, int limit)
	{
		if (path.Length <= limit)
		{
			return path;
		}
		// head takes half of the characters left after the three dots, and the tail gets the rest.
		// A limit of 70 gives 33 leading and 34 trailing characters, 70 in all.
		int head = (limit - 3) / 2;
		return path.Substring(0, head) + "..." + path.Substring(path.Length - (limit - 3 - head));
	}
}

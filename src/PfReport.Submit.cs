using System;
using System.IO;


public partial class PfReport
{
	/// <summary>
	/// Reads "pfreport file(out.txt), [value op] var[subs] [op value] [w.d];" with the clauses in
	/// either order. Each cell of the variable (a vector or matrix on a sector table) that passes
	/// Condition gets a (key, row, column) record in _temp__0.tmp, keyed by its row code and column
	/// code; Merge sorts them, and the file gets one line per cell in code order: the codes, the
	/// names and the value. Returns 0 or -99999.
	/// </summary>
	public static int ReportSubmit()
	{
		int result;
		int operation;
		int index = 0;
		int row;
		int column;
		int position;
		int count = 0;
		int fileSet = 0;
		int varSet = 0;
		int width = 12;
		int decimals = 2;
		double value;
		string key;
		string line;
		string fileName = null;
		string folder = Tools.comVector.projfolderpath;
		// Code and name vectors of the first and the second subscript; a column vector (305) lies
		// on the column codes.
		string[] names = new string[] { "V:_rc_", "V:_rn_", "V:_cc_", "V:_cn_" };
		int[] namePos = new int[4];
		PfReport.g_restrict = 0;
		Root.cttleftcond[0] = 0;
		Root.cttrightcond[0] = 0;
		Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
		if (Tools.comVector.extractdelimiter != Tools.SPACE)
		{
			Msg.ErrMc(465002);
			return -99999;
		}
		result = Tools.ExtractForce(0);
		if (result == -99999)
		{
			return -99999;
		}
		// Each pass reads one clause and leaves the ',' or ';' after it in extractdelimiter.
		while (true)
		{
			if (result == 2 && Tools.comVector.extractdelimiter == Tools.OP_PAREN && Tools.ConvertChar(Tools.comVector.extractstring) == "file")
			{
				if (fileSet == 1)
				{
					Msg.ErrMc(465003);
					return -99999;
				}
				fileSet = 1;
				if (PfCode1.FileOption(ref fileName, 465004, 465005) == -99999)
				{
					return -99999;
				}
				result = Tools.ExtractForce(0);
			}
			else
			{
				if (varSet == 1)
				{
					Msg.ErrMc(465006);
					return -99999;
				}
				varSet = 1;
				// "value op" before the variable; PfCode2.Operator reads op as Condition tests it.
				result = PfCode2.SignedValue(result);
				if (result == 3 || result == 4)
				{
					Root.cttleftvalue[0] = Tools.comVector.extractdouble;
					operation = PfCode2.Operator();
					if (operation == 0)
					{
						Msg.ErrMc(465007);
						return -99999;
					}
					Root.cttleftcond[0] = operation;
					PfReport.g_restrict = 1;
					result = Tools.ExtractForce(0);
					if (result == -99999)
					{
						return -99999;
					}
				}
				if (result != 2)
				{
					Msg.ErrMc(465008);
					return -99999;
				}
				key = "V:" + Tools.comVector.extractstring;
				index = 0;
				while (index < Tools.comVector.parameter[37] && Root.ndxindexname[index] != key)
				{
					index++;
				}
				if (index >= Tools.comVector.parameter[37])
				{
					Msg.ErrMb(465009);
					return -99999;
				}
				if (Root.ndxmrctype[index] != 303 && Root.ndxmrctype[index] != 305 && Root.ndxmrctype[index] != 313)
				{
					Msg.ErrMb(465010);
					return -99999;
				}
				if (Root.ndxvartype[index] != 3 && Root.ndxvartype[index] != 4)
				{
					Msg.ErrMb(465011);
					return -99999;
				}
				if (Tools.comVector.extractdelimiter != 91)
				{
					Msg.ErrMc(465012);
					return -99999;
				}
				// The variable fills ctt slot 0, which Subscript reads, as CmdDebug.Tsubscript does.
				Root.cttposition = 0;
				Root.cttvartype[0] = Root.ndxvartype[index];
				Root.cttbeginpos[0] = Root.ndxbeginpos[index];
				Root.cttdim[0] = Root.ndxdim[index];
				Root.cttvarndxpos[0] = index;
				Root.cttarraysz[0, 0] = Root.ndxarraysz[index, 0];
				Root.cttarraysz[0, 1] = Root.ndxarraysz[index, 1];
				if (Tools.Subscript() == -99999)
				{
					return -99999;
				}
				if (Root.cttdimcount != Root.cttdim[0])
				{
					Msg.ErrMc(465013);
					return -99999;
				}
				if (Tools.comVector.extractdelimiter != 93)
				{
					Msg.ErrMc(465014);
					return -99999;
				}
				if (Root.ndxmrctype[index] == 305)
				{
					names[0] = "V:_cc_";
					names[1] = "V:_cn_";
				}
				for (int k = 0; k < 4; k++)
				{
					key = names[k] + Root.ndxstring[index];
					position = 0;
					while (position < Tools.comVector.parameter[37] && Root.ndxindexname[position] != key)
					{
						position++;
					}
					if (position >= Tools.comVector.parameter[37])
					{
						Msg.ErrMb(465015);
						return -99999;
					}
					namePos[k] = Root.ndxbeginpos[position];
				}
				result = Tools.ExtractForce(0);
				if (result == -99999)
				{
					return -99999;
				}
				// "op value" after the variable; a format may follow it after a space.
				if (result == 1 && (operation = PfCode2.Operator()) > 0)
				{
					Root.cttrightcond[0] = operation;
					PfReport.g_restrict = 1;
					result = Tools.ExtractForce(3);
					if (result == -99999)
					{
						return -99999;
					}
					if (result != 3 && result != 4)
					{
						Msg.ErrMc(465016);
						return -99999;
					}
					Root.cttrightvalue[0] = Tools.comVector.extractdouble;
					if (Tools.comVector.extractdelimiter == Tools.SPACE)
					{
						result = Tools.ExtractForce(0);
						if (result == -99999)
						{
							return -99999;
						}
						if (result != 3 && result != 4)
						{
							Msg.ErrMc(465017);
							return -99999;
						}
					}
					else
					{
						result = 1;
					}
				}
				// The format w.d: 12.3 gives a width of 12 and 3 decimals.
				if (result == 3 || result == 4)
				{
					width = (int)Tools.comVector.extractdouble;
					decimals = (int)System.Math.Round((Tools.comVector.extractdouble - width) * 10.0);
					if (width < 4 || width > 30 || decimals > width - 3)
					{
						Msg.ErrMc(465018);
						return -99999;
					}
					result = 1;
				}
			}
			if (result == -99999)
			{
				return -99999;
			}
			if (result != 1 || (Tools.comVector.extractdelimiter != Tools.COMMA && Tools.comVector.extractdelimiter != Tools.SEMI_COLON))
			{
				Msg.ErrMc(465019);
				return -99999;
			}
			if (Tools.comVector.extractdelimiter == Tools.SEMI_COLON)
			{
				break;
			}
			result = Tools.ExtractForce(0);
			if (result == -99999)
			{
				return -99999;
			}
		}
		if (fileSet == 0)
		{
			Msg.ErrMsg(465020);
			return -99999;
		}
		if (varSet == 0)
		{
			Msg.ErrMsg(465021);
			return -99999;
		}
		// Cells are visited column by column, as the data lie (cell (row, column) is at column *
		// rows + row); the key "rowcode columncode" then sorts them row by row in code order.
		int rowSize = Root.cttarraysz[0, 0];
		int columns = 1;
		if (Root.cttdim[0] == 2)
		{
			columns = Root.cttsubsto[0, 1] - Root.cttsubsfrom[0, 1];
		}
		PfReport.bW1 = new BinaryWriter(File.Open(folder + "_temp__0.tmp", FileMode.Create));
		for (int c = 0; c < columns; c++)
		{
			column = 0;
			if (Root.cttdim[0] == 2)
			{
				column = Root.subscriptarea[Root.cttsubsfrom[0, 1] + c];
			}
			for (int r = Root.cttsubsfrom[0, 0]; r < Root.cttsubsto[0, 0]; r++)
			{
				row = Root.subscriptarea[r];
				position = Root.cttbeginpos[0] + (column * rowSize) + row;
				value = (Root.cttvartype[0] == 3) ? Root.int64data[position] : Root.doubledata[position];
				if (PfReport.Condition(value) == 1)
				{
					key = Root.stringdata[namePos[0] + row];
					if (Root.cttdim[0] == 2)
					{
						key = key + " " + Root.stringdata[namePos[2] + column];
					}
					PfReport.bW1.Write(key);
					PfReport.bW1.Write(row);
					PfReport.bW1.Write(column);
					count++;
				}
			}
		}
		PfReport.bW1.Close();
		if (count == 0)
		{
			Msg.ErrMsg(465022);
			return -99999;
		}
		if (PfReport.Merge(count) == -99999)
		{
			return -99999;
		}
		AFS afs = new AFS();
		if (afs.OpenWrite(folder + fileName) == -99999)
		{
			return -99999;
		}
		string format = "{0," + width + ":F" + decimals + "}";
		PfReport.bR1 = new BinaryReader(File.Open(folder + "_temp__0.tmp", FileMode.Open));
		for (int i = 0; i < count; i++)
		{
			PfReport.bR1.ReadString();
			row = PfReport.bR1.ReadInt32();
			column = PfReport.bR1.ReadInt32();
			line = string.Format("{0,-10}{1,-20}", Root.stringdata[namePos[0] + row], Root.stringdata[namePos[1] + row]);
			if (Root.cttdim[0] == 2)
			{
				line = line + string.Format("{0,-10}{1,-20}", Root.stringdata[namePos[2] + column], Root.stringdata[namePos[3] + column]);
			}
			position = Root.cttbeginpos[0] + (column * rowSize) + row;
			value = (Root.cttvartype[0] == 3) ? Root.int64data[position] : Root.doubledata[position];
			afs.WriteLine(line + string.Format(format, value));
		}
		PfReport.bR1.Close();
		afs.CloseWrite();
		return 0;
	}
}

using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Text file access for the commands: one file read and one written at a time, by whole lines
/// (ReadLine, Write, WriteLine) or by delimited records (SetForm, then ReadData or WriteData).
/// A record field is given as column*100000000 + type*10000000 + format*10000 + slot, with the
/// type 2 (string), 3 (Int64) or 4 (double); the value goes to or comes from that slot of
/// afsstringdata, afsint64data or afsdoubledata. The format, for writing, is the largest width
/// of a string, the width of an integer and the decimals of a double (0: as many as needed).
/// </summary>
public class AFS
{
	public string[] afsstringdata;
	public long[] afsint64data;
	public double[] afsdoubledata;
	public int afsline;					// lines read so far

	StreamReader reader;
	StreamWriter writer;
	string readpath;
	string writepath;
	string separator;
	int[] fieldcolumn;
	int[] fieldtype;
	int[] fieldformat;
	int[] fieldslot;

	public int OpenRead(string path)
	{
		CloseRead();
		try {
			reader = new StreamReader(path, Encoding.Default, true);
		}
		catch (FileNotFoundException) {
			return -99999;				// the callers look for their files themselves
		}
		catch (DirectoryNotFoundException) {
			return -99999;
		}
		catch (Exception) {
			Msg.ErrMsg1(191001, path);
			return -99999;
		}
		readpath = path;
		afsline = 0;
		return 0;
	}

	public int OpenWrite(string path)
	{
		CloseWrite();
		try {
			writer = new StreamWriter(path, false, (Encoding.Default is UTF8Encoding) ? new UTF8Encoding(false) : Encoding.Default);
		}
		catch (Exception) {
			Msg.ErrMsg1(191001, path);
			return -99999;
		}
		writer.NewLine = "\r\n";
		writepath = path;
		return 0;
	}

	public void CloseRead()
	{
		if (reader != null) {
			reader.Close();
			reader = null;
		}
	}

	public void CloseWrite()
	{
		if (writer != null) {
			writer.Close();
			writer = null;
		}
	}

	/// <summary>
	/// The next line followed by CR LF, the line end the scanner looks for; null at the end.
	/// </summary>
	public string ReadLine()
	{
		string line = ReadRaw();
		return (line == null) ? null : line + "\r\n";
	}

	string ReadRaw()
	{
		if (reader == null) {
			return null;
		}
		string line;
		try {
			line = reader.ReadLine();
		}
		catch (IOException) {
			Msg.ErrMsg1(191002, readpath);
			return null;
		}
		if (line != null) {
			afsline++;
		}
		return line;
	}

	public void Write(string text)
	{
		writer.Write(text);
	}

	public void WriteLine(string text)
	{
		writer.WriteLine(text);
	}

	/// <summary>
	/// Prepares record reading or writing with the separator sep and the fields: the first
	/// nStr+nInt64+nDouble entries of fields count, and entries of 0 are passed over. The data
	/// arrays are sized by the counts, or by the largest slot that a field names.
	/// </summary>
	public int SetForm(int nStr, int nInt64, int nDouble, string sep, long[] fields)
	{
		int n = Math.Min(nStr + nInt64 + nDouble, fields.Length);
		int[] size = new int[5];
		size[2] = nStr;
		size[3] = nInt64;
		size[4] = nDouble;
		int count = 0;
		for (int i = 0; i < n; i++) {
			if (fields[i] != 0) {
				count++;
			}
		}
		fieldcolumn = new int[count];
		fieldtype = new int[count];
		fieldformat = new int[count];
		fieldslot = new int[count];
		count = 0;
		for (int i = 0; i < n; i++) {
			long f = fields[i];
			if (f == 0) {
				continue;
			}
			fieldcolumn[count] = (int)(f / 100000000L);
			fieldtype[count] = (int)(f / 10000000L % 10);
			fieldformat[count] = (int)(f / 10000L % 1000);
			fieldslot[count] = (int)(f % 10000L);
			if (fieldcolumn[count] < 1 || fieldtype[count] < 2 || fieldtype[count] > 4) {
				return -99999;
			}
			size[fieldtype[count]] = Math.Max(size[fieldtype[count]], fieldslot[count] + 1);
			count++;
		}
		afsstringdata = new string[size[2]];
		afsint64data = new long[size[3]];
		afsdoubledata = new double[size[4]];
		separator = string.IsNullOrEmpty(sep) ? "," : sep;
		return 0;
	}

	/// <summary>
	/// Reads the next record into the data arrays, passing over blank lines: 0 read, 1 at the
	/// end of the file, -1 on an error (reported).
	/// </summary>
	public int ReadData()
	{
		string line;
		do {
			line = ReadRaw();
			if (line == null) {
				return 1;
			}
		} while (line.Trim().Length == 0);

		string[] items = SplitFields(line, separator);
		string where = string.Format("{0} ({1})", readpath, afsline);
		for (int i = 0; i < fieldcolumn.Length; i++) {
			if (fieldcolumn[i] > items.Length) {
				Msg.ErrMsg2(191004, where, fieldcolumn[i].ToString());
				return -1;
			}
			string item = items[fieldcolumn[i] - 1].Trim();
			if (item.Length >= 2 && item[0] == '"' && item[item.Length - 1] == '"') {
				item = item.Substring(1, item.Length - 2);
			}
			int slot = fieldslot[i];
			bool ok = true;
			if (fieldtype[i] == 2) {
				afsstringdata[slot] = item;
			}
			else if (fieldtype[i] == 3) {
				ok = item.Length == 0 || long.TryParse(item, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out afsint64data[slot]);
				if (item.Length == 0) {
					afsint64data[slot] = 0;
				}
			}
			else {
				ok = item.Length == 0 || double.TryParse(item, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out afsdoubledata[slot]);
				if (item.Length == 0) {
					afsdoubledata[slot] = 0;
				}
			}
			if (!ok) {
				Msg.ErrMsg2(191005, where, fieldcolumn[i].ToString());
				return -1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Splits a line at the separator; a space separator splits at each run of blanks and tabs.
	/// </summary>
	public static string[] SplitFields(string line, string separator)
	{
		return (separator == " ")
			? line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
			: line.Split(new string[] { separator }, StringSplitOptions.None);
	}

	/// <summary>
	/// Writes one record from the data arrays, each field in its column; 0, or -1 on an error.
	/// With a space separator an empty string is written as "", which ReadData reads back as empty.
	/// </summary>
	public int WriteData()
	{
		int columns = 0;
		for (int i = 0; i < fieldcolumn.Length; i++) {
			columns = Math.Max(columns, fieldcolumn[i]);
		}
		string[] items = new string[columns];
		for (int i = 0; i < columns; i++) {
			items[i] = "";
		}
		for (int i = 0; i < fieldcolumn.Length; i++) {
			int slot = fieldslot[i];
			int format = fieldformat[i];
			string item;
			if (fieldtype[i] == 2) {
				item = afsstringdata[slot] ?? "";
				if (format > 0 && item.Length > format) {
					item = item.Substring(0, format);
				}
				if (item.Length == 0 && separator == " ") {
					item = "\"\"";			// ReadData joins runs of spaces: an empty string keeps its column this way
				}
			}
			else if (fieldtype[i] == 3) {
				item = afsint64data[slot].ToString(CultureInfo.InvariantCulture).PadLeft(format);
			}
			else {
				item = afsdoubledata[slot].ToString((format > 0) ? "F" + format : "R", CultureInfo.InvariantCulture);
			}
			items[fieldcolumn[i] - 1] = item;
		}
		try {
			writer.WriteLine(string.Join(separator, items));
		}
		catch (IOException) {
			Msg.ErrMsg1(191003, writepath);
			return -1;
		}
		return 0;
	}
}

/*
 * Supports a report run that sorts records through six scratch files in the project folder and
 * filters values against bounds. Report creates the scratch files, runs ReportSubmit, and deletes
 * them afterwards. Merge sorts the records by alternating between the first three and last three
 * files. The static readers and writers are shared slots that each method closes before returning.
 */
using System.IO;


public partial class PfReport
{
	/// <summary>
	/// With 0, Condition passes any nonzero value; any other value applies the bounds from Root.
	/// </summary>
	public static int g_restrict;
	/// <summary>
	/// Merge points bR1-bR3 at a pass's inputs and bW1-bW3 at its outputs; Report reuses bW1 to
	/// create the files.
	/// </summary>
	public static BinaryReader bR1;
	public static BinaryReader bR2;
	public static BinaryReader bR3;
	public static BinaryWriter bW1;
	public static BinaryWriter bW2;
	public static BinaryWriter bW3;
	public static int Report()
	{
		Stream stream;
		// FileMode.Create makes or empties each file, so all six names exist before ReportSubmit
		// runs; Merge opens them with FileMode.Open, which needs them to exist.
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__0.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__1.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__2.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__3.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__4.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		stream = File.Open(Tools.comVector.projfolderpath + "_temp__5.tmp", FileMode.Create);
		PfReport.bW1 = new BinaryWriter(stream);
		PfReport.bW1.Close();
		int result = PfReport.ReportSubmit();
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__0.tmp");
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__1.tmp");
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__2.tmp");
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__3.tmp");
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__4.tmp");
		Tools.Delete(Tools.comVector.projfolderpath + "_temp__5.tmp");
		// Any result other than -99999 becomes 0.
		if (result != -99999)
		{
			return 0;
		}
		return -99999;
	}
	/// <summary>
	/// With bounds active, returns left * right, so both sides must pass, and a side whose code is
	/// 0 or less passes. Example: left code 60 with value 10, right code 145 with value 20; dd = 15
	/// gives 10 &lt; 15 and 15 &lt;= 20, so 1, while dd = 25 fails the right side, so 0.
	/// </summary>
	public static int Condition(double dd)
	{
		if (PfReport.g_restrict == 0)
		{
			if (dd != 0.0)
			{
				return 1;
			}
			return 0;
		}
		int left = 1;
		int cond = Root.cttleftcond[0];
		// Only entry [0] is read; the left bound sits before dd in the comparison, the right bound
		// after it.
		if (cond > 0)
		{
			left = 0;
			while (cond > 0)
			{
				double value = Root.cttleftvalue[0];
				bool handled = true;
				switch (cond)
				{
				case 60:
					if (value < dd)
					{
						left = 1;
					}
					break;
				case 61:
					if (value == dd)
					{
						left = 1;
					}
					break;
				case 62:
					if (value > dd)
					{
						left = 1;
					}
					break;
				case 144:
					if (value != dd)
					{
						left = 1;
					}
					break;
				case 145:
					if (value <= dd)
					{
						left = 1;
					}
					break;
				case 146:
					if (value >= dd)
					{
						left = 1;
					}
					break;
				default:
					handled = false;
					break;
				}
				if (handled)
				{
					break;
				}
				cond = Root.cttleftcond[0];
			}
		}
		int right = 1;
		cond = Root.cttrightcond[0];
		if (cond > 0)
		{
			right = 0;
			while (cond > 0)
			{
				double value = Root.cttrightvalue[0];
				bool handled = true;
				switch (cond)
				{
				case 60:
					if (dd < value)
					{
						right = 1;
					}
					break;
				case 61:
					if (dd == value)
					{
						right = 1;
					}
					break;
				case 62:
					if (dd > value)
					{
						right = 1;
					}
					break;
				case 144:
					if (dd != value)
					{
						right = 1;
					}
					break;
				case 145:
					if (dd <= value)
					{
						right = 1;
					}
					break;
				case 146:
					if (dd >= value)
					{
						right = 1;
					}
					break;
				default:
					handled = false;
					break;
				}
				if (handled)
				{
					break;
				}
				cond = Root.cttrightcond[0];
			}
		}
		return right * left;
	}
	/// <summary>
	/// Sorts chcount records in _temp__0.tmp, each a string key and two Int32 values. Returns
	/// -99999 after error 465001 if a pass starts with all inputs empty, as with chcount 0, else 0.
	/// </summary>
	public static int Merge(int chcount)
	{
		string folder = Tools.comVector.projfolderpath;
		string fileA1 = "_temp__0.tmp";
		string fileA2 = "_temp__1.tmp";
		string fileA3 = "_temp__2.tmp";
		string fileB1 = "_temp__3.tmp";
		string fileB2 = "_temp__4.tmp";
		string fileB3 = "_temp__5.tmp";
		// phase flips first, so pass one reads _temp__0..2 and writes _temp__3..5; later passes
		// alternate.
		int phase = 1;
		// Counts written to each output become the next pass's read totals.
		int count1 = chcount;
		int count2 = 0;
		int count3 = 0;
		string key1 = null;
		string key2 = null;
		string key3 = null;
		while (true)
		{
			phase = 1 - phase;
			if (phase == 0)
			{
				PfReport.bR1 = new BinaryReader(File.Open(folder + fileA1, FileMode.Open));
				PfReport.bR2 = new BinaryReader(File.Open(folder + fileA2, FileMode.Open));
				PfReport.bR3 = new BinaryReader(File.Open(folder + fileA3, FileMode.Open));
				PfReport.bW1 = new BinaryWriter(File.Open(folder + fileB1, FileMode.Create));
				PfReport.bW2 = new BinaryWriter(File.Open(folder + fileB2, FileMode.Create));
				PfReport.bW3 = new BinaryWriter(File.Open(folder + fileB3, FileMode.Create));
			}
			else
			{
				PfReport.bR1 = new BinaryReader(File.Open(folder + fileB1, FileMode.Open));
				PfReport.bR2 = new BinaryReader(File.Open(folder + fileB2, FileMode.Open));
				PfReport.bR3 = new BinaryReader(File.Open(folder + fileB3, FileMode.Open));
				PfReport.bW1 = new BinaryWriter(File.Open(folder + fileA1, FileMode.Create));
				PfReport.bW2 = new BinaryWriter(File.Open(folder + fileA2, FileMode.Create));
				PfReport.bW3 = new BinaryWriter(File.Open(folder + fileA3, FileMode.Create));
			}
			int output = 1;
			int segments = 0;
			int total1 = count1;
			int total2 = count2;
			int total3 = count3;
			int read1 = 0;
			int read2 = 0;
			int read3 = 0;
			count1 = 0;
			count2 = 0;
			count3 = 0;
			// State 0: run open with a key waiting; 1: run ended because the next key sorted
			// lower; 2: file exhausted.
			int state1 = 0;
			int state2 = 0;
			int state3 = 0;
			if (total1 == 0)
			{
				state1 = 2;
			}
			if (total2 == 0)
			{
				state2 = 2;
			}
			if (total3 == 0)
			{
				state3 = 2;
			}
			if (state1 == 0)
			{
				key1 = PfReport.bR1.ReadString();
				read1 = 1;
			}
			if (state2 == 0)
			{
				key2 = PfReport.bR2.ReadString();
				read2 = 1;
			}
			if (state3 == 0)
			{
				key3 = PfReport.bR3.ReadString();
				read3 = 1;
			}
			bool failed = false;
			while (true)
			{
				int source = 0;
				string smallest = null;
				if (state1 == 0)
				{
					source = 1;
					smallest = key1;
				}
				// Takes the smallest waiting key; ties go to the lower-numbered input.
				// string.Compare is culture-sensitive, so the order follows the current culture.
				if (state2 == 0 && (source == 0 || string.Compare(smallest, key2) > 0))
				{
					source = 2;
					smallest = key2;
				}
				if (state3 == 0 && (source == 0 || string.Compare(smallest, key3) > 0))
				{
					source = 3;
					smallest = key3;
				}
				if (source == 0)
				{
					failed = true;
					break;
				}
				string key;
				int value1;
				int value2;
				if (source == 1)
				{
					key = key1;
					value1 = PfReport.bR1.ReadInt32();
					value2 = PfReport.bR1.ReadInt32();
					// The next key is read right after the values, so the run boundary is known
					// before the record is written.
					if (read1 < total1)
					{
						read1++;
						key1 = PfReport.bR1.ReadString();
						if (string.Compare(key, key1) > 0)
						{
							state1 = 1;
						}
					}
					else
					{
						state1 = 2;
					}
				}
				else if (source == 2)
				{
					key = key2;
					value1 = PfReport.bR2.ReadInt32();
					value2 = PfReport.bR2.ReadInt32();
					if (read2 < total2)
					{
						read2++;
						key2 = PfReport.bR2.ReadString();
						if (string.Compare(key, key2) > 0)
						{
							state2 = 1;
						}
					}
					else
					{
						state2 = 2;
					}
				}
				else
				{
					key = key3;
					value1 = PfReport.bR3.ReadInt32();
					value2 = PfReport.bR3.ReadInt32();
					if (read3 < total3)
					{
						read3++;
						key3 = PfReport.bR3.ReadString();
						if (string.Compare(key, key3) > 0)
						{
							state3 = 1;
						}
					}
					else
					{
						state3 = 2;
					}
				}
				BinaryWriter writer;
				if (output == 1)
				{
					count1++;
					writer = PfReport.bW1;
				}
				else if (output == 2)
				{
					count2++;
					writer = PfReport.bW2;
				}
				else
				{
					count3++;
					writer = PfReport.bW3;
				}
				writer.Write(key);
				writer.Write(value1);
				writer.Write(value2);
				// Once every input's run has ended, one merged run is complete: count it, stop if
				// all are exhausted, else rotate the output and reopen runs that merely ended.
				if (state1 > 0 && state2 > 0 && state3 > 0)
				{
					segments++;
					if (state1 == 2 && state2 == 2 && state3 == 2)
					{
						break;
					}
					output++;
					if (output > 3)
					{
						output = 1;
					}
					if (state1 == 1)
					{
						state1 = 0;
					}
					if (state2 == 1)
					{
						state2 = 0;
					}
					if (state3 == 1)
					{
						state3 = 0;
					}
				}
			}
			if (failed)
			{
				Msg.ErrMsg(465001);
			}
			if (Tools.comVector.parameter[5] == 465)
			{
				object[] args = new object[] { read1, read2, read3, count1, count2, count3, segments };
				Tools.PutNL(string.Format("bRcount<{0},{1},{2}> bWcount<{3},{4},{5}> segument<{6}>", args));
			}
			PfReport.bR1.Close();
			PfReport.bR2.Close();
			PfReport.bR3.Close();
			PfReport.bW1.Close();
			PfReport.bW2.Close();
			PfReport.bW3.Close();
			if (failed)
			{
				return -99999;
			}
			// Example: keys c, a, b give runs c and a, b (2 segments); the next pass merges them
			// into a, b, c (1 segment) and stops.
			if (segments == 1)
			{
				break;
			}
		}
		// An even pass leaves the result in _temp__3.tmp, so it is copied into _temp__0.tmp.
		if (phase == 0)
		{
			PfReport.bR1 = new BinaryReader(File.Open(folder + fileB1, FileMode.Open));
			PfReport.bW1 = new BinaryWriter(File.Open(folder + fileA1, FileMode.Create));
			for (int i = 0; i < count1; i++)
			{
				string key = PfReport.bR1.ReadString();
				int value1 = PfReport.bR1.ReadInt32();
				int value2 = PfReport.bR1.ReadInt32();
				PfReport.bW1.Write(key);
				PfReport.bW1.Write(value1);
				PfReport.bW1.Write(value2);
			}
			PfReport.bR1.Close();
			PfReport.bW1.Close();
		}
		return 0;
	}
}

/*
 * Checks the skyline chart. With tdmodule 476 set, the run prints trace lines of the chart's
 * settings and bar positions. The chart opens in a SkylineFrame kept in Tools.comVector.skyline,
 * and the next run closes it. An unbalanced row, a colour list of the wrong length or a bad t2
 * matrix must stop the chart with its message and leave parameter 73 at 0.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using ADAM;
using Xunit;

public class SkylineTests
{
	const string Data = "string names[3];\ndouble m[3,5];\nnames[1] = \"Agri\";\nnames[2] = \"Mfg\";\nnames[3] = \"Serv\";\n"
		+ "m[1,1:5] = {60, 50, 20, 10, 5};\nm[2,1:5] = {240, 200, 60, 20, 40};\nm[3,1:5] = {300, 300, 50, 50, 30};\n";

	[Fact]
	public void SkylineOpensItsWindowTracesTheBarsAndTheNextRunClosesIt()
	{
		string output = Runner.Run(Data + "tdmodule 476;\nskyline(title(\"Test chart\"), windowsize(700,300), option(40,270,50,20,650,180,70),\n"
			+ "  model(t1), sectorname(names[1:3]), m[1:3,1:4];\n");
		Assert.Contains("title<Test chart>\nwindowsize<700,300>\n", output);
		// Share rises by each row's first entry: 110, then +240, then +300.
		Assert.Contains("matrix size<3,4>\n"
			+ "Share<110.0 Xm<220.0> Xe<210.0> Xme<210.0>\n"
			+ "Share<350.0 Xm<220.0> Xe<215.0> Xme<215.0>\n"
			+ "Share<650.0 Xm<230.0> Xe<221.7> Xme<221.7>\n", output);
		Assert.Contains("coption[ 9] =  700\ncoption[10] =  300\n", output);
		SkylineFrame frame = Tools.comVector.skyline[0];
		Assert.Equal(1, Tools.comVector.parameter[73]);
		Assert.Contains(frame, Application.OpenForms.Cast<Form>());
		Assert.Equal(new Size(704, 346), frame.Size);

		// A second run disposes the open frame, and parameter 73 stays 1 afterwards.
		Runner.RunAgain("main.adm");
		Assert.True(frame.IsDisposed);
		Assert.Equal(1, Tools.comVector.parameter[73]);
	}

	[Fact]
	public void ModelM1StacksTheFifthColumnOnTop()
	{
		string output = Runner.Run(Data + "tdmodule 476;\nskyline(model(m1), m[1:2,1:5];\n");
		Assert.Contains("Share<182.0 Xm<179.0> Xe<168.0> Xme<162.5>\n", output);
		Assert.Contains(Msg.MsgString(181020), output);
	}

	[Fact]
	public void AnUnbalancedRowOrAWrongColourCountStopsTheChart()
	{
		// Raising m[2,1] from 240 to 241 is what unbalances row 2.
		string output = Runner.Run(Data + "m[2,1] = 241;\nskyline(model(m1), m[1:3,1:5];\n");
		Assert.Contains(Msg.MsgString(476067), output);
		Assert.Equal(0, Tools.comVector.parameter[73]);
		output = Runner.Run(Data + "skyline(color(red, blue), m[1:3,1:4];\n");
		Assert.Contains(Msg.MsgString(476064), output);
		output = Runner.Run("double z[2,4];\nz[1,1:4] = {10, 0, 10, 0};\nz[2,1:4] = {20, 0, 25, 5};\nskyline(model(t2), z[1:2,1:4];\n");
		Assert.Contains(Msg.MsgString(476068), output);
		Assert.Equal(0, Tools.comVector.parameter[73]);
	}
}

/*
 * Checks the start-up path: a script runs and shows its output; a mistake shows the header, the
 * line, a mark and the message; and values saved when the window closes come back at the next
 * start.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void RunButtonRunsTheScriptAndShowsItsOutput()
	{
		string output = Runner.Run("int a;\na = 2 + 3;\nlsv a;\n");
		Assert.Matches(@"------ a :\s+5\n", output);
		Assert.Contains(Msg.MsgString(181020), output);
	}

	[Fact]
	public void AMistakeShowsTheHeaderTheLineAMarkAndTheText()
	{
		string output = Runner.Run("int a;\nint 5;\n");
		Assert.Contains(Msg.MsgString(165001) + "\n  line 2: int 5;\n              ^\n" + Msg.MsgString(213002) + "\n", output);
	}

	[Fact]
	public void SettingsSavedOnCloseAreReadBackAtTheNextStart()
	{
		Runner.Run("msg \"a\";\n");
		// The settings folder is removed afterwards so that later starts do not read it.
		Directory.CreateDirectory("C:/adamconfig");
		try {
			Tools.comVector.parameter[65] = 25;
			Form1.refForm.Close();
			Runner.RunAgain("main.adm");
			Assert.Equal(25, Tools.comVector.parameter[65]);
			Assert.Equal(30, Tools.comVector.parameter[63]);
		}
		finally {
			Directory.Delete("C:/adamconfig", true);
		}
	}
}

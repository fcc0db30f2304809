using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a script from a new project folder the way the main window does: the name in the
/// combo box, then the Run button; returns what the text box shows.
/// </summary>
static class Runner
{
	public static string Folder;

	public static string Run(string script, params string[] files)
	{
		Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(Folder);
		File.WriteAllText(Folder + "main.adm", script);
		for (int i = 0; i + 1 < files.Length; i += 2) {
			File.WriteAllText(Folder + files[i], files[i + 1]);
		}
		return RunAgain("main.adm");
	}

	/// <summary>Runs another file of the same folder in the same window.</summary>
	public static string RunAgain(string name)
	{
		Form1 form = Form1.refForm;
		if (form == null || form.IsDisposed) {
			form = new Form1();
			form.Show();
		}
		Tools.comVector.projfolderpath = Folder;
		form.comboBox1.Text = name;
		form.buttonClear.PerformClick();
		form.buttonRun.PerformClick();
		return form.textBox1.Text.Replace("\r\n", "\n");
	}

	public static string Read(string name)
	{
		return File.ReadAllText(Folder + name).Replace("\r\n", "\n");
	}
}

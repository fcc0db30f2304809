/*
 * Builds the main window and connects its buttons to the interpreter. On load it creates
 * Tools.comVector, reads the configuration and restores the window size and position from
 * parameters 11, 13, 15 and 17; closing writes those four slots back before saving the
 * configuration. Select splits the chosen path into the project folder and a file name, then
 * remembers the name. Run takes the combo box text and calls Root.RootMain, Clear calls
 * Tools.Clear, and User ID shows a dialog whose text goes into the title.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ADAM;

/// <summary>
/// The main window: the project folder (label1), the script's file name and the remembered
/// names (comboBox1), the buttons that pick, run and clear, and the output (textBox1) that
/// Tools.Put and Tools.PutNL write to.
/// </summary>
public class Form1 : Form
{
	/// <summary>
	/// Set in the constructor before the controls are built, so other code can reach the most
	/// recently constructed window.
	/// </summary>
	public static Form1 refForm;

	public TextBox textBox1;
	public Label label1;
	public ComboBox comboBox1;
	public Button buttonSelect;
	public Button buttonRun;
	public Button buttonClear;
	public Button buttonUserID;

	public Form1()
	{
		refForm = this;
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		this.label1 = new Label();
		this.comboBox1 = new ComboBox();
		this.buttonSelect = new Button();
		this.buttonRun = new Button();
		this.buttonClear = new Button();
		this.buttonUserID = new Button();
		this.textBox1 = new TextBox();
		this.SuspendLayout();
		this.label1.Location = new Point(12, 12);
		this.label1.Size = new Size(600, 20);
		this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.comboBox1.Location = new Point(12, 38);
		this.comboBox1.Size = new Size(300, 24);
		this.comboBox1.DropDownStyle = ComboBoxStyle.DropDown;
		this.buttonSelect.Location = new Point(320, 37);
		this.buttonSelect.Size = new Size(80, 26);
		this.buttonSelect.Text = "Select";
		this.buttonSelect.Click += new EventHandler(this.buttonSelect_Click);
		this.buttonRun.Location = new Point(406, 37);
		this.buttonRun.Size = new Size(80, 26);
		this.buttonRun.Text = "Run";
		this.buttonRun.Click += new EventHandler(this.buttonRun_Click);
		this.buttonClear.Location = new Point(492, 37);
		this.buttonClear.Size = new Size(80, 26);
		this.buttonClear.Text = "Clear";
		this.buttonClear.Click += new EventHandler(this.buttonClear_Click);
		this.buttonUserID.Location = new Point(578, 37);
		this.buttonUserID.Size = new Size(80, 26);
		this.buttonUserID.Text = "User ID";
		this.buttonUserID.Click += new EventHandler(this.buttonUserID_Click);
		this.textBox1.Location = new Point(12, 72);
		this.textBox1.Size = new Size(710, 780);
		this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.textBox1.Multiline = true;
		this.textBox1.ReadOnly = true;
		this.textBox1.ScrollBars = ScrollBars.Both;
		this.textBox1.WordWrap = false;
		this.textBox1.Font = new Font(FontFamily.GenericMonospace, 9f);
		this.ClientSize = new Size(734, 864);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.comboBox1);
		this.Controls.Add(this.buttonSelect);
		this.Controls.Add(this.buttonRun);
		this.Controls.Add(this.buttonClear);
		this.Controls.Add(this.buttonUserID);
		this.Controls.Add(this.textBox1);
		this.StartPosition = FormStartPosition.Manual;
		this.Text = "Interpreter";
		this.Load += new EventHandler(this.Form1_Load);
		this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private void Form1_Load(object sender, EventArgs e)
	{
		// comVector has to exist before ConfigGetin fills it, and every button handler reads it,
		// so the handlers depend on Load having run first.
		Tools.comVector = new ComVector();
		Tools.ConfigGetin();
		this.Size = new Size(Tools.comVector.parameter[11], Tools.comVector.parameter[13]);
		this.Location = new Point(Tools.comVector.parameter[15], Tools.comVector.parameter[17]);
	}

	private void Form1_FormClosing(object sender, FormClosingEventArgs e)
	{
		Tools.comVector.parameter[11] = this.Size.Width;
		Tools.comVector.parameter[13] = this.Size.Height;
		Tools.comVector.parameter[15] = this.Location.X;
		Tools.comVector.parameter[17] = this.Location.Y;
		Tools.ConfigPutout();
	}

	private void buttonSelect_Click(object sender, EventArgs e)
	{
		OpenFileDialog dialog = new OpenFileDialog();
		if (Tools.comVector.projfolderpath != "") {
			dialog.InitialDirectory = Tools.comVector.projfolderpath;
		}
		if (dialog.ShowDialog(this) != DialogResult.OK) {
			return;
		}
		// Separators are turned into backslashes before splitting; the folder and name results are
		// taken from tempstring1 and tempstring2 straight after.
		Tools.PathSplit(dialog.FileName.Replace(Path.DirectorySeparatorChar, '\\'));
		Tools.comVector.projfolderpath = Tools.comVector.tempstring1;
		Tools.comVector.execfilename = Tools.comVector.tempstring2;
		label1.Text = Tools.PathCutDown(Tools.comVector.projfolderpath, 70);
		Remember(Tools.comVector.execfilename);
	}

	/// <summary>
	/// Puts the name at the top of the remembered names, at most parameter[18] of them.
	/// </summary>
	private void Remember(string name)
	{
		ComVector cv = Tools.comVector;
		// Only the first parameter[19] names, the count in use, are searched. Example: with
		// parameter[19]=3, parameter[18]=3 and a new name, i becomes min(3,2)=2, the count stays
		// 3, and the loop shifts entries 1 and 0 down, dropping the last. A name already found at
		// index 2 moves to the top in the same way.
		int i = Array.IndexOf(cv.combofilename, name, 0, cv.parameter[19]);
		if (i < 0) {
			i = Math.Min(cv.parameter[19], cv.parameter[18] - 1);
			cv.parameter[19] = i + 1;
		}
		for (; i > 0; i--) {
			cv.combofilename[i] = cv.combofilename[i - 1];
		}
		cv.combofilename[0] = name;
		comboBox1.Items.Clear();
		for (i = 0; i < cv.parameter[19]; i++) {
			comboBox1.Items.Add(cv.combofilename[i]);
		}
		comboBox1.Text = name;
	}

	private void buttonRun_Click(object sender, EventArgs e)
	{
		// Whatever is typed in the combo box runs, even a name that is not in the list, and it is
		// not added to the remembered names.
		Tools.comVector.execfilename = comboBox1.Text;
		Root.RootMain();
	}

	private void buttonClear_Click(object sender, EventArgs e)
	{
		Tools.Clear();
	}

	private void buttonUserID_Click(object sender, EventArgs e)
	{
		UserIDFrame frame = new UserIDFrame();
		frame.ShowDialog(this);
		// The dialog's text box is read after the dialog closes and before Dispose.
		this.Text = Tools.comVector.userid + " " + frame.textBox1.Text + "  " + Tools.comVector.version;
		frame.Dispose();
	}
}

/*
 * Shows a small fixed-size "User ID" dialog, centred on screen, whose OK button only closes it.
 * The text box is public, so code outside the form can read what was typed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ADAM
{
	public class UserIDFrame : Form
	{
		private System.ComponentModel.Container components;
		public TextBox textBox1;
		private Label label1;
		private Button button1;

		/// <summary>
		/// If InitializeComponent throws, the partly built form is disposed before the exception
		/// propagates.
		/// </summary>
		public UserIDFrame()
		{
			bool isFormCtorSuccess = false;
			try 
			{
				InitializeComponent();
				isFormCtorSuccess = true;
			}
			finally 
			{
				if (!isFormCtorSuccess) 
				{
					base.Dispose(true) ;
				}
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserIDFrame));
			this.textBox1 = new TextBox();
			this.label1 = new Label();
			this.button1 = new Button();
			base.SuspendLayout();
			this.textBox1.Font = new Font("ＭＳ ゴシック", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.textBox1.Location = new Point(102, 28);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(71, 22);
			this.textBox1.TabIndex = 0;
			this.label1.AutoSize = true;
			this.label1.Font = new Font("ＭＳ ゴシック", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.label1.Location = new Point(33, 31);
			this.label1.Name = "label1";
			this.label1.Size = new Size(63, 15);
			this.label1.TabIndex = 1;
			this.label1.Text = "User ID";
			this.button1.Font = new Font("ＭＳ ゴシック", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.button1.Location = new Point(191, 28);
			this.button1.Name = "button1";
			this.button1.Size = new Size(46, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(276, 83);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.textBox1);
			base.Font = new Font("ＭＳ ゴシック", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "UserIDFrame";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "User ID";
			base.Load += new EventHandler(this.UserIDFrame_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void UserIDFrame_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Disposes the components container before the base form, even if that throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				try 
				{
					DisposeComponents();
				}
				finally 
				{
					base.Dispose(true) ;
				}
			}
			else 
			{
				base.Dispose(false) ;
			}
		}

		private void DisposeComponents()
		{
			System.ComponentModel.Container container = this.components;
			if (container != null) 
			{
				container.Dispose();
			}
		}
	}
}

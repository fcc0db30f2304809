/*
 * Draws a chart of bars placed edge to edge into an enhanced metafile, shows it in the picture
 * box, and can also place that metafile on the clipboard. Draw takes the layout numbers, five
 * color names, the data table and the section names, copies them into fields, and forces a
 * repaint. The Paint handler then scales the logical layout to the current client size and does
 * all the drawing. A copy is requested by setting docopy to 1 from either menu item or Ctrl+C and
 * repainting. Paint then does the clipboard transfer, tints the picture gray and clears the flag,
 * and a later click or resize repaints without the tint.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;		// The System.Runtime.InteropServices namespace provides methods to handle the Microsoft .NET Framework interoperability (maps to any DLL thru api calls

namespace ADAM
{
	// SkylineFrame Class

	public class SkylineFrame : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set to 1 to make the next Paint copy the chart to the clipboard; Paint after copying,
		/// Draw, a resize and a mouse click each set it back to 0.
		/// </summary>
		protected int docopy;
		protected int controlkey;
		/// <summary>
		/// Number of staggered label rows; Draw fixes it at 5, which is the length it gives step.
		/// </summary>
		protected int mxstep;
		/// <summary>
		/// windowsizeX and windowsizeY are the logical canvas size that every coordinate from Draw
		/// uses; Paint divides the client size by them to get the scale.
		/// </summary>
		protected int windowsizeX;
		protected int windowsizeY;
		protected int colsecsz;
		protected int rowsecsz;
		protected int picrectBase;
		protected int titleposX;
		protected int titleposY;
		protected int picrectBottom;
		protected int picrectLeft;
		protected int picrectRight;
		protected int picrectTop;
		/// <summary>
		/// Smallest value among picrectBottom and every row's column-3 top, in logical units, which
		/// is the highest point on screen; labels are stacked above it.
		/// </summary>
		protected double peak;
		protected string title;
		/// <summary>
		/// For each label row, the x position where the next label may start without overlapping
		/// the one already in that row.
		/// </summary>
		protected float[] step;
		protected string[] secname;
		/// <summary>
		/// Per-section data in logical units: column 0 is the bar's right edge, column 1 the value
		/// line, column 2 the next boundary up and column 3 the bar's top.
		/// </summary>
		protected double[,] dtx;
		protected System.Drawing.Pen pen1;
		protected System.Drawing.Pen pen2;
		protected System.Drawing.Brush brush0;
		protected System.Drawing.Brush brush1;
		protected System.Drawing.Brush brush2;
		protected System.Drawing.Brush brush3;
		protected System.Drawing.Brush brush4;
		protected System.Drawing.Font font;
		protected System.Drawing.Font font2;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem スカイライン図コピーToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem コピーToolStripMenuItem;
		private System.Windows.Forms.PictureBox pictureBox1;

		// Required designer variable
		private System.ComponentModel.IContainer components = null;

		// Win32 API
		[DllImport("gdi32.dll")]
		private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr lpszFile);
		[DllImport("gdi32.dll")]
		private static extern bool DeleteEnhMetaFile(IntPtr hemf);
		/// <summary>
		/// Paint calls these in the order open, empty, set data, close, with the form's handle as
		/// clipboard owner.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool OpenClipboard(IntPtr hWndNewOwner);
		[DllImport("user32.dll")]
		private static extern bool EmptyClipboard();
		[DllImport("user32.dll")]
		private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);
		[DllImport("user32.dll")]
		private static extern bool CloseClipboard();

		public SkylineFrame()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();

		}

		// Dispose Method
		// Clean up any resources being used

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region 詳細Windows Form Designer generated code
		// Required method for Designer support
		// Do not modify the contents of this method with the
		// code editor

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			//添付された System.Resources.ResourceManager をインスタンス作成します。
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SkylineFrame));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.スカイライン図コピーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.コピーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			//アンカーを上下左右に設定します。
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.ContextMenuStrip = this.contextMenuStrip1;
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.pictureBox1.Location = new System.Drawing.Point(0, 24);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(642, 264);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.Resize += new System.EventHandler(this.pictureBox1_Resize);
			this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
			// 
			// contextMenuStrip1
			// 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.スカイライン図コピーToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.ShowImageMargin = false;
			this.contextMenuStrip1.Size = new System.Drawing.Size(138, 26);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// スカイライン図コピーToolStripMenuItem
			// 
			this.スカイライン図コピーToolStripMenuItem.Name = "スカイライン図コピーToolStripMenuItem";
			this.スカイライン図コピーToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
			this.スカイライン図コピーToolStripMenuItem.Text = "スカイライン図コピー";
			this.スカイライン図コピーToolStripMenuItem.Click += new System.EventHandler(this.スカイライン図コピーToolStripMenuItem_Click);
			// 
			// menuStrip1
			// 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.コピーToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Padding = new System.Windows.Forms.Padding(6, 3, 0, 3);
			this.menuStrip1.Size = new System.Drawing.Size(642, 24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";
			this.menuStrip1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.menuStrip1_KeyDown);
			this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
			// 
			// コピーToolStripMenuItem
			// 
			this.コピーToolStripMenuItem.Name = "コピーToolStripMenuItem";
			this.コピーToolStripMenuItem.Size = new System.Drawing.Size(125, 18);
			this.コピーToolStripMenuItem.Text = "スカイライン図コピー(&C)";
			this.コピーToolStripMenuItem.Click += new System.EventHandler(this.コピーToolStripMenuItem_Click);
			// 
			// SkylineFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(642, 283);
			this.ContextMenuStrip = this.contextMenuStrip1;
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.pictureBox1);
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.Name = "SkylineFrame";
			this.Text = "Skyline";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.menuStrip1_KeyDown);
			this.Load += new System.EventHandler(this.SkylineFrame_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// Activate Form Events

		private void SkylineFrame_Load(object sender, System.EventArgs e)
		{
			// Modify Size/Location Here
			Size = new Size(ComBox.windowszwidth + 4, ComBox.windowszheight + 46);
		}

		// PictureBox.Resize Event Handler
		// Events Attach: In Windows Form Designer

		private void pictureBox1_Resize(object sender, System.EventArgs e)
		{
			// A resize clears a pending copy and the gray tint, then repaints at the new scale.
			docopy = 0;
			pictureBox1.Refresh();
		}
		private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e){
		}
		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e){
		}
		private void コピーToolStripMenuItem_Click(object sender, EventArgs e){
			docopy = 1;
			pictureBox1.Refresh();
		}
		private void スカイライン図コピーToolStripMenuItem_Click(object sender, EventArgs e){
			docopy = 1;
			pictureBox1.Refresh();
		}
		private void pictureBox1_MouseClick(object sender, MouseEventArgs e){
			// Repainting with docopy at 0 removes the gray tint left by a finished copy.
			docopy = 0;
			pictureBox1.Refresh();
		}

		/// <summary>
		/// Ctrl+C fires the copy: a C whose KeyDown comes while Ctrl is held.
		/// </summary>
		private void menuStrip1_KeyDown(object sender, KeyEventArgs e){
			// This handler is wired to both the menu strip and the form, and KeyPreview lets the
			// form see keys first; a bare Control press only records controlkey.
			if (e.KeyCode == Keys.ControlKey){
				controlkey = 1;
			} else if (e.Control && e.KeyCode == Keys.C){
				docopy = 1;
				controlkey = 0;
				pictureBox1.Refresh();
			}
		}
		/// <summary>
		/// copt is indexed by Root.CgrafCopt values, cvec needs at least five color names, and sn
		/// needs rowsecsz entries. dx needs rowsecsz rows and colsecsz columns, and at least four
		/// columns when there are rows, because column 3 is read. The values are copied element by
		/// element, and pens, brushes and fonts are created anew on every call.
		/// </summary>
		public void Draw(string tl, int[] copt, string[] cvec, double[,] dx, string[] sn){
			int i, j;
			title = tl;
			titleposX = copt[(int)Root.CgrafCopt.SPTitleposX];
			titleposY = copt[(int)Root.CgrafCopt.SPTitleposY];
			picrectLeft = copt[(int)Root.CgrafCopt.SPRectleft];
			picrectBottom = copt[(int)Root.CgrafCopt.SPRectbottom];
			picrectRight = copt[(int)Root.CgrafCopt.SPRectright];
			picrectTop = copt[(int)Root.CgrafCopt.SPRecttop];
			picrectBase = copt[(int)Root.CgrafCopt.SPRectbase];
			rowsecsz = copt[(int)Root.CgrafCopt.SPRowsecsz];
			colsecsz = copt[(int)Root.CgrafCopt.SPColsecsz];
			windowsizeX = copt[(int)Root.CgrafCopt.SPWindowsizeX];
			windowsizeY = copt[(int)Root.CgrafCopt.SPWindowsizeY];
			// A label that fits in none of these five rows is not drawn.
			mxstep = 5;
			step = new float[5];

			secname = new string[rowsecsz];
			dtx = new double[rowsecsz,colsecsz];

			// コンストラクタの引数は線の太さ
			pen1 = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
			pen2 = new System.Drawing.Pen(System.Drawing.Color.Black, 2f);
			brush0 = new System.Drawing.SolidBrush(System.Drawing.Color.FromName(cvec[0]));
			brush1 = new System.Drawing.SolidBrush(System.Drawing.Color.FromName(cvec[1]));
			brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.FromName(cvec[2]));
			brush3 = new System.Drawing.SolidBrush(System.Drawing.Color.FromName(cvec[3]));
			brush4 = new System.Drawing.SolidBrush(System.Drawing.Color.FromName(cvec[4]));
			font = new System.Drawing.Font("ＭＳ　ゴシック", 10);
			font2 = new System.Drawing.Font("ＭＳ　ゴシック", 12);

			// peak starts at the bottom line, so it ends at the minimum of that line and every
			// top; for example, bottom 240 with tops 180 and 120 gives 120.
			peak =  picrectBottom;
			i = 0;
			if (0 < rowsecsz) {
				do {
					secname [i] = sn[i];
					j = 0;
					if (0 < colsecsz) {
						do {
							dtx [i,j] = dx[i,j];
							j = j+1;
						} while (j < colsecsz);
					}
					if (peak > dtx [i,3]) {peak =  dtx [i,3];}
					i = i+1;
				} while (i < rowsecsz);
			}
			// Any pending copy is cleared, so the new data is first shown without being copied.
			docopy = 0;
			controlkey = 0;
			pictureBox1.Refresh();
		}
		private void pictureBox1_Paint(object sender, PaintEventArgs e){
			int barleft, barwidth, i, row;
			int x1, x2, y1, y2, y3, y4, y5;
			double xw, yw, center;
			int barright, yvalue;
			float x, y, textx, textwidth, ylabel;
			System.Drawing.Graphics skdc;				// Graphics

			Metafile skimf;             // MetaFile型のクラス変数宣言
            IntPtr hemf;                // 変数宣言
            IntPtr hndl;
            Graphics gfx;               // Graphics型のクラス変数宣言

			Rectangle r = pictureBox1.ClientRectangle;
			xw = r.Width;
			yw = r.Height;
			// For example, a client width of 1284 with windowsizeX 642 gives xw 2, so picrectLeft
			// 50 maps to x1 100; adding 0.5 before truncating rounds non-negative values to the
			// nearest pixel.
			xw = xw/windowsizeX;
			yw = yw/windowsizeY;
			x1 = (int)(picrectLeft * xw + 0.5);		// 四捨五入
			x2 = (int)(picrectRight * xw + 0.5);
			y3 = (int)(picrectTop * yw + 0.5);
			y2 = (int)(picrectBase * yw + 0.5);
			y1 = (int)(picrectBottom * yw + 0.5);
			// Label row 0 sits 45 logical units above peak, and each later row is drawn 15 pixels
			// higher.
			ylabel = (float)((peak - 45) * yw);
			x = x1;
			row = 0;
			// Every label row starts free from the left axis.
			if (0 < mxstep) {
				do {
					step [row] = x;
					row = row+1;
				} while (row < mxstep);
			}
			barleft = x1;

      // The metafile is referenced to this form's device context; the handle is needed only while
      // the metafile is created and is released right after.
      gfx = this.CreateGraphics();				    // Graphics オブジェクト生成
		    hndl = gfx.GetHdc();				    // ハンドルを取得する
		    skimf = new Metafile(hndl,EmfType.EmfPlusDual);	// デバイスコンテキストと この Metafileインスタンス を結びつける
		    gfx.ReleaseHdc(hndl);			        // ハンドルの解放
		    skdc = Graphics.FromImage(skimf);			// Metafileインスタンスにする

		    // Both the metafile and the screen are cleared to white.
		    skdc.FillRectangle( System.Drawing.Brushes.White, r); // 画面クリア
			e.Graphics.FillRectangle( System.Drawing.Brushes.White, r); // 画面クリア

			i = 0;
			if (0 < rowsecsz) {
				do {
					// Each bar starts at the previous bar's right edge, and the first starts at
					// x1.
					barright = (int)(dtx [i,0] * xw + 0.5);		// 四捨五入
					yvalue = (int)(dtx [i,1] * yw + 0.5);
					y5 = (int)(dtx [i,2] * yw + 0.5);
					y4 = (int)(dtx [i,3] * yw + 0.5);
					// Screen y grows downward, so yvalue above y2 means the value line lies below
					// the baseline. In that case brush2 fills between the baseline and the value;
					// otherwise brush1 fills between the value and the baseline. brush0 fills down
					// to the bottom line, and brush3 and brush4 stack above.
					if (yvalue > y2) {
						barwidth = barright - barleft;
						skdc.FillRectangle(brush0,barleft, yvalue, barwidth, y1-yvalue);
						skdc.FillRectangle(brush2,barleft, y2, barwidth, yvalue-y2);
						skdc.FillRectangle(brush3,barleft, y5, barwidth, y2-y5);
						skdc.FillRectangle(brush4,barleft, y4, barwidth, y5-y4);
					} else {
						barwidth = barright - barleft;
						skdc.FillRectangle(brush0,barleft, y2, barwidth, y1-y2);
						skdc.FillRectangle(brush1,barleft, yvalue, barwidth, y2-yvalue);
						skdc.FillRectangle(brush3,barleft, y5, barwidth, yvalue-y5);
						skdc.FillRectangle(brush4,barleft, y4, barwidth, y5-y4);
					}
					skdc.DrawLine(pen1, barleft, y1, barleft, y4);
					skdc.DrawLine(pen1, barright, y1, barright, y4);
					skdc.DrawLine(pen1, barleft, yvalue, barright, yvalue);
					skdc.DrawLine(pen1, barleft, y5, barright, y5);
					skdc.DrawLine(pen1, barleft, y4, barright, y4);
					if (secname[i] != "") {
						textwidth = skdc.MeasureString(secname [i],font).Width;
						center = (barright + barleft) * 0.5;	// 中心基準
						textx = (float)(center - textwidth * 0.5);	// センタリング
						// Centered labels that would start left of the axis are moved to it.
						if (textx < x) {textx = x;}		// 超過した場合の対策
						row = 0;
						if (0 < mxstep) {
							do {
								// The first row whose free position lies left of textx takes the
								// label. With every row free at 50, a label at 60 of width 40
								// takes row 0 and moves it to 104; a following label at 90 then
								// goes to row 1, 15 pixels higher.
								if (step [row] < textx) {
									skdc.DrawString(secname [i], font, System.Drawing.Brushes.Black,textx, (float)(ylabel-row*15.0));
									step [row] = textx+textwidth+4;
									break;
								}
								row = row+1;
							} while (row < mxstep);
						}
					}
					barleft = barright;
					i = i+1;
				} while (i < rowsecsz);
			}
			// Thick left and bottom axes, then a thin baseline labeled 100%, right-aligned against
			// the left axis and centered vertically on the line.
			skdc.DrawLine(pen2, x1, y1, x1, y3);
			skdc.DrawLine(pen2, x1, y1, x2+5, y1);
			skdc.DrawLine(pen1, x1, y2, x2+5, y2);
			textwidth = skdc.MeasureString("100%",font).Width;
			y = (float)(y2 - skdc.MeasureString("100%",font).Height * 0.5);
			skdc.DrawString("100%",font, System.Drawing.Brushes.Black, x - textwidth, y);
			// The title goes at the unscaled pixel position taken from copt.
			textx = titleposX;
			y = titleposY;
			skdc.DrawString(title, font2, System.Drawing.Brushes.Black, textx, y);

			// Disposing the recording Graphics completes the metafile before it is drawn or
			// copied.
			skdc.Dispose();

			e.Graphics.DrawImage(skimf, 0, 0);
			if (docopy == 1) {
				// ここからMetafileインスタンスのハンドルを戻す
		        hemf = skimf.GetHenhmetafile();                 // Metafileインスタンスのハンドルを戻す
		        // The clipboard receives a copy of the metafile and owns it once SetClipboardData
		        // has taken it; only a copy it refused is deleted here.
		        IntPtr hemfcopy = CopyEnhMetaFile(hemf, IntPtr.Zero);	// ハンドルをもとにイメージのコピーを作る
				OpenClipboard(this.Handle);
				EmptyClipboard();
				hndl = SetClipboardData(14, hemfcopy);	// [14 : 拡張メタファイル形式を使用します].
				CloseClipboard();
				// The handle taken from the metafile is released whatever the clipboard outcome.
				DeleteEnhMetaFile(hemf);	// ハンドルの解放
				if (hndl == IntPtr.Zero)
					DeleteEnhMetaFile(hemfcopy);	// ハンドルの解放
				docopy = 0;
				// A translucent gray tint inset from the edges marks the copy and stays until the
				// next repaint by click, resize or Draw.
				Rectangle r2 = new Rectangle(r.Left + 2, r.Top + 2, r.Right - 9, r.Bottom - 9);
				System.Drawing.Brush overlay = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.Color.Gray));
				e.Graphics.FillRectangle(overlay, r2);
				overlay.Dispose();
			}
			skimf.Dispose();
			gfx.Dispose();
		}
	}
}

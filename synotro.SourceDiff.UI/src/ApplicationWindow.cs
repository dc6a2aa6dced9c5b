/*
 * Runs the stand-alone comparison window, which gathers two file paths from command-line
 * arguments, drag and drop, a file dialog or a custom window message. The paths are held in a
 * shared UIHelper. Its Form_Load puts them into the text boxes, and its Execute compares the files
 * and writes an HTML report. The OK handler copies the boxes back into the helper before calling
 * Execute, then opens the report.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace synotro.SourceDiff.UI
{ 
	/// <summary>
	///		アプリケーションウィンドウ
	/// </summary>
	public class ApplicationWindow : System.Windows.Forms.Form
	{

		#region Declaration
		/// <summary>
		/// Used to bring the window to the front when a path arrives by window message.
		/// </summary>
		[DllImport("user32")] 
		public static extern int SetForegroundWindow (IntPtr hwnd);

		/// <summary>
		/// Created in the constructor and used by every path property, so it must exist before
		/// File1Path or File2Path is touched.
		/// </summary>
		UIHelper Helper;

		string		_ResultFilePath;
		/// <summary>
		/// 0 until set, so messages numbered 0 are handled by WndProc until then.
		/// </summary>
		int			_MessageID;

		/// <summary> 必要なデザイナ変数です。 </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		internal System.Windows.Forms.TextBox txtFile2;
		private System.Windows.Forms.Button btnFile2;
		internal System.Windows.Forms.TextBox txtFile1;
		private System.Windows.Forms.Button btnFile1;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.Label label1;

		#endregion


		#region Initialize	
		public ApplicationWindow()
		{ 
			InitializeComponent();
			// Must follow InitializeComponent, because UIHelper keeps this form and later reaches
			// its text boxes and help provider.
			Helper = new UIHelper(this);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose (disposing);
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ApplicationWindow));
			this.btnOK = new System.Windows.Forms.Button();
			this.txtFile2 = new System.Windows.Forms.TextBox();
			this.lblFile = new System.Windows.Forms.Label();
			this.btnFile2 = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtFile1 = new System.Windows.Forms.TextBox();
			this.btnFile1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(296, 140);
			this.btnOK.Name = "btnOK";
			this.helpProvider1.SetShowHelp(this.btnOK, false);
			this.btnOK.Size = new System.Drawing.Size(96, 20);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "比較";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtFile2
			// 
			this.txtFile2.AllowDrop = true;
			this.txtFile2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.helpProvider1.SetHelpKeyword(this.txtFile2, "");
			this.helpProvider1.SetHelpNavigator(this.txtFile2, System.Windows.Forms.HelpNavigator.Topic);
			this.txtFile2.Location = new System.Drawing.Point(28, 84);
			this.txtFile2.Name = "txtFile2";
			this.helpProvider1.SetShowHelp(this.txtFile2, true);
			this.txtFile2.Size = new System.Drawing.Size(440, 19);
			this.txtFile2.TabIndex = 4;
			this.txtFile2.Text = "";
			this.txtFile2.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtFile_DragEnter);
			this.txtFile2.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtFile_DragDrop);
			// 
			// lblFile
			// 
			this.helpProvider1.SetHelpNavigator(this.lblFile, System.Windows.Forms.HelpNavigator.Topic);
			this.lblFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblFile.Location = new System.Drawing.Point(16, 68);
			this.lblFile.Name = "lblFile";
			this.helpProvider1.SetShowHelp(this.lblFile, true);
			this.lblFile.Size = new System.Drawing.Size(120, 12);
			this.lblFile.TabIndex = 3;
			this.lblFile.Text = "比較するファイル名:";
			// 
			// btnFile2
			// 
			this.btnFile2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFile2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFile2.Location = new System.Drawing.Point(472, 84);
			this.btnFile2.Name = "btnFile2";
			this.helpProvider1.SetShowHelp(this.btnFile2, false);
			this.btnFile2.Size = new System.Drawing.Size(28, 18);
			this.btnFile2.TabIndex = 5;
			this.btnFile2.Text = "...";
			this.btnFile2.Click += new System.EventHandler(this.btnFile2_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(400, 140);
			this.btnCancel.Name = "btnCancel";
			this.helpProvider1.SetShowHelp(this.btnCancel, false);
			this.btnCancel.Size = new System.Drawing.Size(96, 20);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "閉じる";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtFile1
			// 
			this.txtFile1.AllowDrop = true;
			this.txtFile1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.helpProvider1.SetHelpKeyword(this.txtFile1, "");
			this.helpProvider1.SetHelpNavigator(this.txtFile1, System.Windows.Forms.HelpNavigator.Topic);
			this.txtFile1.Location = new System.Drawing.Point(28, 24);
			this.txtFile1.Name = "txtFile1";
			this.helpProvider1.SetShowHelp(this.txtFile1, true);
			this.txtFile1.Size = new System.Drawing.Size(440, 19);
			this.txtFile1.TabIndex = 1;
			this.txtFile1.Text = "";
			this.txtFile1.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtFile_DragEnter);
			this.txtFile1.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtFile_DragDrop);
			// 
			// btnFile1
			// 
			this.btnFile1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFile1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFile1.Location = new System.Drawing.Point(472, 24);
			this.btnFile1.Name = "btnFile1";
			this.helpProvider1.SetShowHelp(this.btnFile1, false);
			this.btnFile1.Size = new System.Drawing.Size(28, 18);
			this.btnFile1.TabIndex = 2;
			this.btnFile1.Text = "...";
			this.btnFile1.Click += new System.EventHandler(this.btnFile1_Click);
			// 
			// label1
			// 
			this.helpProvider1.SetHelpNavigator(this.label1, System.Windows.Forms.HelpNavigator.Topic);
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.helpProvider1.SetShowHelp(this.label1, true);
			this.label1.Size = new System.Drawing.Size(120, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "基準となるファイル名:";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuHelp,
																						 this.mnuAbout});
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 0;
			this.mnuHelp.Text = "ヘルプ(&H)...";
			this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 1;
			this.mnuAbout.Text = "バージョン情報(&A)...";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// ApplicationWindow
			// 
			this.AcceptButton = this.btnOK;
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(508, 170);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtFile1);
			this.Controls.Add(this.txtFile2);
			this.Controls.Add(this.btnFile1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnFile2);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.btnOK);
			this.HelpButton = true;
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ApplicationWindow";
			this.helpProvider1.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Source Diff";
			this.Load += new System.EventHandler(this.Form_Load);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtFile_DragEnter);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtFile_DragDrop);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion 


		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			ApplicationWindow window = new ApplicationWindow();
			if (args.Length > 0)
			{
				// These values go only to the helper. Form_Load copies them into the text boxes
				// when Run shows the window. Any argument past the second is ignored.
				window.File1Path = args[0];
			}
			if (args.Length > 1)
			{
				window.File2Path = args[1];
			}
			Application.Run(window);
		}

		/// <summary>
		/// WndProc compares each incoming message number with this value, so a caller sets it to
		/// the number other processes will send.
		/// </summary>
		public int MessageID
		{
			get { return _MessageID; }
			set { _MessageID = value; }
		}

		public string File1Path
		{
			// Setting this after the form has loaded changes only the helper, not the visible text
			// box.
			set { Helper.File1Path = value; }
			get { return Helper.File1Path; }
		}

		public string File2Path
		{
			set { Helper.File2Path = value; }
			get { return Helper.File2Path; }
		}

		public string ResultFilePath
		{
			// Stays null until the first successful comparison, and keeps the last good path after
			// a failure.
			get	{ return _ResultFilePath; }
		}



		#region Events
		//フォームロード
		private void Form_Load(object sender, EventArgs e) 
		{
			Helper.Form_Load(sender,e);
		}
		#endregion


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Execute reads File1Path, so it must be copied from the box first.
			Helper.File1Path = this.txtFile1.Text;
			// Execute trims the second box's text but uses File1Path untrimmed, exactly as copied
			// here.
			Helper.File2Path = this.txtFile2.Text;

			// On failure Execute has already shown its own message box, so nothing more is done
			// here.
			if (Helper.Execute()) 
			{
				this._ResultFilePath = Helper.ResultFilePath;
				// Opens the page with the program the shell associates with .html or .htm.
				System.Diagnostics.Process.Start(_ResultFilePath);
			}
		}

		private void txtFile_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// DragEnter accepts only FileDrop data, so this is an array of dropped paths.
			string[] fname = (string[])e.Data.GetData(DataFormats.FileDrop);

			// A drop on the form fills txtFile1 if it is empty, otherwise txtFile2. A drop on a
			// text box fills that box.
			if( fname.Length == 1 ) 
			{
				//ApplicationであるならUIを介し、テキストボックスではそのまま
				if (sender.GetType() == typeof(ApplicationWindow)) 
				{
					if (this.txtFile1.Text == "") 
					{
						this.txtFile1.Text = fname[0];
					}
					else 
					{
						this.txtFile2.Text = fname[0];
					}
				}
				else 
				{
					// Only the two text boxes and the form are wired to this handler, so any
					// sender that is not the form is a text box.
					TextBox tb = (TextBox)sender;
					tb.Text = fname[0];
				}
			}
			// With two or more files, the first two fill both boxes and the rest are ignored.
			if ( fname.Length >= 2 ) 
			{
				this.txtFile1.Text = fname[0];
				this.txtFile2.Text = fname[1];
			}
		}

		private void txtFile_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
			{
				// For data other than files, Effect stays None and the drop is refused.
				e.Effect = DragDropEffects.All;
			}
		}



		private void btnFile1_Click(object sender, System.EventArgs e)
		{
			// GetFileName starts the dialog at File1Path's file name for either button, and
			// returns empty on cancel.
			this.txtFile1.Text = Helper.GetFileName();
		}

		private void btnFile2_Click(object sender, System.EventArgs e)
		{
			this.txtFile2.Text = Helper.GetFileName();
		}

		private void mnuHelp_Click(object sender, System.EventArgs e) 
		{
			// Form_Load sets the namespace to SourceDiff.chm in the assembly's directory.
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Topic);
		}

		private void mnuAbout_Click(object sender, EventArgs e) 
		{
			AboutDlg dlg = new AboutDlg();
			dlg.ShowDialog(this);
			// ShowDialog does not dispose a modal form, so it is released here after it closes.
			dlg.Dispose();
		}

		protected override void WndProc(ref Message m)
		{ 
			if (m.Msg == _MessageID)
			{ 
				if (m.LParam != IntPtr.Zero) 
				{ 
					// LParam must point to a null-terminated ANSI string readable in this process.
					// It fills the first empty box, as a form drop does.
					string fileName = Marshal.PtrToStringAnsi (m.LParam);

					if (this.txtFile1.Text == "") 
					{
						this.txtFile1.Text = fileName;
					}
					else 
					{
						this.txtFile2.Text =fileName;
					}
				} 
				// The window is brought forward even when LParam is zero and no path arrives.
				SetForegroundWindow(this.Handle);
			}

			// Every message, including the handled one, still reaches the base handler.
			base.WndProc (ref m);
		}


	}  
}

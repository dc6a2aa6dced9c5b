using System;
using System.Windows.Forms;

namespace synotro.SourceDiff.UI
{
	/// <summary>
	///		アドインから開く比較ダイアログ
	/// </summary>
	public class AddinDailog : System.Windows.Forms.Form
	{
		#region Declaration
		UIHelper Helper;

		string		_ResultFilePath;

		internal System.Windows.Forms.RadioButton rdoFile1;
		internal System.Windows.Forms.Label lblFile1;
		internal System.Windows.Forms.CheckBox chkWhiteSpace;
		internal System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		#endregion


		#region Initialize
		public AddinDailog()
		{
			InitializeComponent();
			Helper = new UIHelper(this);
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.rdoFile1 = new System.Windows.Forms.RadioButton();
			this.lblFile1 = new System.Windows.Forms.Label();
			this.chkWhiteSpace = new System.Windows.Forms.CheckBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rdoFile1
			// 
			this.rdoFile1.Checked = true;
			this.rdoFile1.Location = new System.Drawing.Point(16, 8);
			this.rdoFile1.Name = "rdoFile1";
			this.helpProvider1.SetShowHelp(this.rdoFile1, true);
			this.rdoFile1.Size = new System.Drawing.Size(480, 20);
			this.rdoFile1.TabIndex = 0;
			this.rdoFile1.TabStop = true;
			this.rdoFile1.Text = "保存されている [%1] と比較する";
			// 
			// lblFile1
			// 
			this.lblFile1.Location = new System.Drawing.Point(32, 32);
			this.lblFile1.Name = "lblFile1";
			this.helpProvider1.SetShowHelp(this.lblFile1, true);
			this.lblFile1.Size = new System.Drawing.Size(464, 12);
			this.lblFile1.TabIndex = 1;
			// 
			// chkWhiteSpace
			// 
			this.chkWhiteSpace.Location = new System.Drawing.Point(16, 56);
			this.chkWhiteSpace.Name = "chkWhiteSpace";
			this.helpProvider1.SetShowHelp(this.chkWhiteSpace, true);
			this.chkWhiteSpace.Size = new System.Drawing.Size(480, 20);
			this.chkWhiteSpace.TabIndex = 2;
			this.chkWhiteSpace.Text = "タブと空白の違いを無視する";
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(296, 92);
			this.btnOK.Name = "btnOK";
			this.helpProvider1.SetShowHelp(this.btnOK, false);
			this.btnOK.Size = new System.Drawing.Size(96, 20);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "比較";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(400, 92);
			this.btnCancel.Name = "btnCancel";
			this.helpProvider1.SetShowHelp(this.btnCancel, false);
			this.btnCancel.Size = new System.Drawing.Size(96, 20);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "閉じる";
			// 
			// AddinDailog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(508, 122);
			this.Controls.Add(this.rdoFile1);
			this.Controls.Add(this.lblFile1);
			this.Controls.Add(this.chkWhiteSpace);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddinDailog";
			this.helpProvider1.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ソースの比較";
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion


		/// <summary>エディタのテキスト (比較の基準)</summary>
		public string File0Path
		{
			set { Helper.File1Path = value; }
			get { return Helper.File1Path; }
		}

		/// <summary>保存されているファイル</summary>
		public string File1Path
		{
			set { Helper.File2Path = value; }
			get { return Helper.File2Path; }
		}

		public int EditTabSize
		{
			set { Helper.EditTabSize = value; }
			get { return Helper.EditTabSize; }
		}

		public string ResultFilePath
		{
			get	{ return _ResultFilePath; }
		}


		#region Events
		//フォームロード
		private void Form_Load(object sender, EventArgs e) 
		{
			Helper.Form_Load(sender,e);
		}
		#endregion


		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (Helper.Execute()) 
			{
				this._ResultFilePath = Helper.ResultFilePath;
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}

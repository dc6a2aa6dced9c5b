/*
 * Runs a source comparison for one of two dialog forms and turns the result into an HTML report.
 * The constructor picks an add-in or stand-alone style from the form's exact runtime type,
 * Form_Load copies the stored paths into that form's controls, and Execute checks the inputs
 * before calling TextDiff. TextDiff loads both files as diff lists and runs the diff engine.
 * Results writes a tagged plain-text report to a temp file, which is read back, colored by a
 * formatter chosen from the file extension, and saved as an HTML page whose path ResultFilePath
 * returns. Set File1Path, File2Path and EditTabSize before Form_Load and Execute, because both
 * read them.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using synotro.Utility.HTMLFormatter;
using synotro.Utility.DiffEngine;
using synotro.Utility.DiffEngine.DiffList;

namespace synotro.SourceDiff.UI
{
	public class UIHelper 
	{
		#region Declaration

		private enum ApplicationStyle
		{
			VSAddin = 0,
			StandAlone = 1,
		}

		/// <summary>
		/// The enum default is VSAddin (0), so the style stays VSAddin unless the constructor
		/// recognises ApplicationWindow.
		/// </summary>
		ApplicationStyle	Style;

		Form		UI;
		AddinDailog		AddinUI;
		ApplicationWindow ApplicationUI;

		string		_File1Path;
		string		_File2Path;
		string		_ResultFilePath;
		/// <summary>
		/// Passed to the diff lists only in add-in style with the whitespace box checked; in every
		/// other case the tab size is 0.
		/// </summary>
		int			_EditTabSize = 0;

		#endregion

		public UIHelper(Form Dialog) 
		{
			// The types are compared exactly, so a subclass of either form matches neither branch,
			// and both typed references stay null.
			if (Dialog.GetType() == typeof(AddinDailog))
			{
				AddinUI  = (AddinDailog)Dialog;
				this.Style = ApplicationStyle.VSAddin;
			}
			if (Dialog.GetType() == typeof(ApplicationWindow))
			{
				ApplicationUI = (ApplicationWindow)Dialog;
				this.Style = ApplicationStyle.StandAlone;
			}

			this.UI = Dialog;
		}

		internal string File1Path
		{
			set { _File1Path = value; }
			get { return _File1Path; }
		}
		internal string File2Path
		{
			set { _File2Path = value; }
			get { return _File2Path; }
		}
		internal string ResultFilePath
		{
			get { return _ResultFilePath; }
		}
		internal int EditTabSize
		{
			set { _EditTabSize = value; }
			get { return _EditTabSize; }
		}

		#region Events

		public void Form_Load(object sender, EventArgs e) 
		{
			if (this.Style == ApplicationStyle.VSAddin) 
			{
				// In add-in style the file being edited is File2Path; its name replaces the [%1]
				// placeholder in the radio button text.
				string fname = Path.GetFileName(this._File2Path);
				AddinUI.rdoFile1.Text	= AddinUI.rdoFile1.Text.Replace("[%1]",fname);
				AddinUI.lblFile1.Text	= this._File2Path;   
				// ヘルプファイルの発見場所
				AddinUI.helpProvider1.HelpNamespace = GetAppPath() + "\\SourceDiff.chm";

				UI.Text = "ソースの比較 - " + fname;
            }
			else 
			{
				ApplicationUI.helpProvider1.HelpNamespace = GetAppPath() + "\\SourceDiff.chm";
				ApplicationUI.txtFile1.Text = this._File1Path;
				ApplicationUI.txtFile2.Text = this._File2Path;
			}
		}
		#endregion



		internal bool Execute() 
		{
			bool isResult = false;

			string		sFile;
			// In both styles the second file of the diff comes from File1Path, not from a text
			// box.
			string		dFile=this._File1Path;
			int			tabSize=0;

			if (this.Style == ApplicationStyle.VSAddin) 
			{
				// This label was filled with File2Path in Form_Load, so Form_Load must run before
				// Execute in add-in style.
				sFile = AddinUI.lblFile1.Text.Trim();
				if (AddinUI.chkWhiteSpace.Checked) 
				{
					tabSize = _EditTabSize;
				}
			}
			else 
			{

				if (!this.ValidFile(dFile))
				{
					MessageBox.Show("Source file name is invalid.", "Invalid File");
					ApplicationUI.txtFile1.Focus();
					return isResult;
				}

				sFile = ApplicationUI.txtFile2.Text.Trim();

				if (!ValidFile(sFile))
				{												 
					MessageBox.Show("Source file name is invalid.", "Invalid File");
					ApplicationUI.txtFile2.Focus();
					return isResult;
				}
			}

			// TextDiff shows its own error messages, so this method only turns its outcome into
			// true or false.
			if (this.TextDiff(sFile, dFile, tabSize))
			{
				isResult = true;
			}

			return isResult;
		}

		#region Private Methods..etc
		//アプリケーションのディレクトリ
		private static string GetAppPath()
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		}

		/// <summary>
		/// Returns string.Empty when the dialog is cancelled, so callers must handle an empty name.
		/// </summary>
		internal string GetFileName()
		{
			string selectFile = string.Empty;

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.FileName = Path.GetFileName(_File1Path);
			ofd.Filter = "All files (*.*)|*.*";
			ofd.FilterIndex = 1;
			ofd.RestoreDirectory = true;

			// ファイルを開いた場合
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				selectFile = ofd.FileName;
			}

			return selectFile;
		}

		//指定されたテキストファイル名が有効かの確認
		private bool ValidFile(string fname) 
		{
			// Gives false for an empty name and for a path that File.Exists rejects, such as a
			// missing file.
			if ( (fname != string.Empty ) && ( File.Exists(fname) ) ) 
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 2ファイルの差分を作成し、指定されたパスと拡張子でレポートファイルを保存します。
		/// </summary>
		private bool TextDiff(string sFile, string dFile, int tabSize)
		{
			bool isResult = false;

			TextFileDiffList stfl = null;
			TextFileDiffList dtfl = null;
			string result = null;

			try 
			{
				// ２つのファイルのデータを作成する
				stfl = new SourceCodeFileDiffList(sFile, tabSize);
				// A failure while loading either file is reported as File Error. No temp file
				// exists yet, so there is nothing to delete.
				dtfl = new SourceCodeFileDiffList(dFile, tabSize);

			} 
			catch (Exception ex) 
			{	
				MessageBox.Show(ex.Message,"File Error");
				return isResult; 
			} 

			try 
			{
				//diff.csにより、差分を探る
				double compareSeconds = 0.0;
				DiffEngine de = new DiffEngine();
				// The returned elapsed time is passed on to Results.
				compareSeconds = de.ProcessDiff(stfl, dtfl, DiffEngineLevel.SpeedOptimal);
				ArrayList	lstReport	= de.DiffReport();
			
				//結果を一旦テンポラリディレクトリに出力する、プロセスの違うappで編集漏れを起こさないため
				FileInfo fileInfo = new FileInfo(sFile);
				// GetTempFileName creates an empty .tmp file, and Results then overwrites it with
				// the report.
				result = Path.GetTempFileName();
				Results(result, stfl, dtfl, lstReport, compareSeconds);


				// diffコンテンツのフォーマット
				string formatContents;
				// The report is read back with the same Encoding.Default that Results used to
				// write it.
				using ( FileStream fs=new FileStream(result, FileMode.Open, FileAccess.Read) ) 
				{
					using(StreamReader sr = new StreamReader(fs, Encoding.Default)) 
					{
						formatContents = sr.ReadToEnd();
						sr.Close();
					}
				}
 
				//拡張子チェック

				string	sourceExt;
				// The extension comes from the file shown as the source: File2Path in add-in style
				// and File1Path in stand-alone style.
				if (this.Style == ApplicationStyle.VSAddin) 
				{
					sourceExt  = Path.GetExtension(this._File2Path);
				}
				else 
				{
					sourceExt  = Path.GetExtension(_File1Path);
				}

				// The extension is lowercased first, so ".FRM" picks the Visual Basic formatter,
				// while any unlisted extension, such as ".cs" or ".txt", falls through to the C#
				// formatter. Each Marking array lists the line prefixes that Results writes.
				switch (sourceExt.ToLower())
				{
					case ".vb" :
					case ".frm":
					case ".bas":
					case ".cls":
					{
						VisualBasicFormat vbFormat = new VisualBasicFormat();
						vbFormat.EmbedStyleSheet = true;
						vbFormat.LineNumbers = false;
						vbFormat.Alternate = true;
						vbFormat.Marking = new string[] { "ADD", "DEL", "UPD" };
						formatContents = vbFormat.FormatCode(formatContents);
						break;
					}
					case ".htm" :
					case ".html":
					{
						HtmlFormat htmlFormat = new HtmlFormat();
						htmlFormat.EmbedStyleSheet = true;
						htmlFormat.LineNumbers = false;
						htmlFormat.Alternate = true;		
						htmlFormat.Marking = new string[] { "ADD", "DEL", "UPD" };
						formatContents = htmlFormat.FormatCode(formatContents);
						break;
					}
					case ".js" :
					{
						JavaScriptFormat	jFormat = new JavaScriptFormat();
						jFormat.EmbedStyleSheet = true;
						jFormat.LineNumbers = false;
						jFormat.Alternate = true;
						jFormat.Marking = new string[] { "ADD", "DEL", "UPD" };
						formatContents = jFormat.FormatCode(formatContents);
						break;
					}
					default:
					{
						CSharpFormat	csFormat = new CSharpFormat();
						csFormat.EmbedStyleSheet = true;
						csFormat.LineNumbers = false;
						csFormat.Alternate = true;
						csFormat.Marking = new string[] { "ADD", "DEL", "UPD" };
						formatContents = csFormat.FormatCode(formatContents);
						break;
					}
				}

				//ファイル変換
				string resultPath;
				// ChangeExtension keeps the directory and base name: for example tmp1A.tmp becomes
				// tmp1A.html, or tmp1A.htm when the source extension is .html.
				if (sourceExt.ToLower() == ".html") 
				{
					resultPath = Path.ChangeExtension(result,".htm");
				}
				else 
				{
					resultPath = Path.ChangeExtension(result,".html");
				}

				//ヘッダ部の追加
				using (StreamWriter sw = new StreamWriter(resultPath, false, Encoding.Default))
				{
					string	fname = Path.GetFileName(sFile);
					string	html = String.Format("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\"><HTML lang=\"ja\"><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\"><title>SourceDiff - {0}</title></head><body>", fname);
					
					sw.WriteLine(html);
					sw.Write(formatContents);
					sw.WriteLine("</body></HTML>");
					sw.Close();
				}

				// Only the intermediate .tmp file is removed here; the HTML file stays on disk for
				// the caller.
				File.Delete(result);

				// Set only on success, so after a failure it still holds the previous report path.
				this._ResultFilePath = resultPath;

				isResult = true;

			} 
			catch (Exception ex) 
			{
				// Errors from diffing, formatting or writing end here: the .tmp file is removed,
				// the error and its stack trace are shown and the method returns false.
				if (result != null)
				{
					File.Delete(result);
				}
				// Produces the message, a blank line, a line reading ***STACK***, and then the
				// stack trace.
				string message = string.Format("{0}{1}{1}***STACK***{1}{2}",ex.Message,Environment.NewLine,ex.StackTrace);
				MessageBox.Show(message,"Error");
				return isResult;
			} 

			return isResult;
		}


		#region Result for file
		/// <summary>
		/// Walks the spans in order and keeps 1-based line counters for the source and the
		/// destination, so each output line shows where it sits in its own file.
		/// </summary>
		private void Results(string resultFile, TextFileDiffList source, TextFileDiffList destination, ArrayList DiffLines, double seconds) 
		{
			string strTemp = "";
			int j, sourceLine = 1, destinationLine = 1;
		
			using (StreamWriter sw = new StreamWriter(resultFile, false, Encoding.Default)) 
			{
				foreach (DiffResultSpan drs in DiffLines) 
				{
					switch (drs.Status) 
					{
						case DiffResultSpanStatus.DeleteSource:
							for (j = 0; j < drs.Length; j++) 
							{
								strTemp = "DEL " + sourceLine.ToString("O 00000") + ":";
								strTemp += ((TextLine)source.GetByIndex(drs.SourceIndex + j)).Line;
								sw.Write(strTemp + sw.NewLine);
								sourceLine++;
							}
							break;
						case DiffResultSpanStatus.NoChange:
							for (j = 0; j < drs.Length; j++) 
							{
								// Unchanged lines have no tag and show the destination text and
								// number, but both counters advance to stay in step.
								strTemp = destinationLine.ToString("N 00000") + ":";
								strTemp += ((TextLine)destination.GetByIndex(drs.DestIndex + j)).Line;
								sw.Write(strTemp + sw.NewLine);
								sourceLine++;
								destinationLine++;
							}
							break;
						case DiffResultSpanStatus.AddDestination:
							for (j = 0; j < drs.Length; j++) 
							{
								strTemp = "ADD " + destinationLine.ToString("N 00000") + ":";
								strTemp += ((TextLine)destination.GetByIndex(drs.DestIndex + j)).Line;
								sw.Write(strTemp + sw.NewLine);
								destinationLine++;
							}
							break;
						case DiffResultSpanStatus.Replace:
							for (j = 0; j < drs.Length; j++) 
							{
								// Each replaced line writes two lines, the old source line and
								// then the new destination line, both tagged UPD. Span statuses
								// not handled in this switch write nothing.
								strTemp = "UPD " + sourceLine.ToString("O 00000") + ":";
								strTemp += ((TextLine)source.GetByIndex(drs.SourceIndex + j)).Line;
								sw.Write(strTemp + sw.NewLine);
								strTemp = "UPD " + destinationLine.ToString("N 00000") + ":";
								strTemp += ((TextLine)destination.GetByIndex(drs.DestIndex + j)).Line;
								sw.Write(strTemp + sw.NewLine);
								sourceLine++;
								destinationLine++;
							}
							break;
					}
				}
				sw.Close();
			}
		}
		#endregion	
		#endregion

	}
}

/*
 * Runs the add-in's Connect class as a host would, connecting it to a fresh _DTE and running or
 * querying its SourceDiff command. Modal dialogs are answered by timers set up before the blocking
 * call. The Exec and Compare helpers pass the active document into the command, fill in the
 * comparison dialog, and read back both the HTML page and any message box text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;
using Xunit;
using synotro.SourceDiff.Addin;
using synotro.SourceDiff.UI;

namespace synotro.SourceDiff.Tests
{
	public class ConnectTests
	{
		/// <summary>
		/// Every test gets a freshly connected instance, with an empty custom array and an AddIn
		/// named SourceDiff.Connect.
		/// </summary>
		static Connect Connected(_DTE dte, ext_ConnectMode mode)
		{
			Connect connect = new Connect();
			Array custom = new object[0];
			connect.OnConnection(dte, mode, new AddIn("SourceDiff.Connect"), ref custom);
			return connect;
		}

		/// <summary>Runs the command on the document; returns the message it showed.</summary>
		static string Exec(Document document, Action<Form> answer)
		{
			_DTE dte = new _DTE();
			dte.ActiveDocument = document;
			Connect connect = Connected(dte, ext_ConnectMode.ext_cm_Startup);
			// The handler has to be registered before the command runs, because Exec blocks inside
			// the modal dialog until the timer acts on it.
			if (answer != null)
			{
				Modal.Answer(f => f is AddinDailog, answer);
			}
			// A reader is kept rather than the text, because the box is only closed during Exec;
			// its text stays null if no box appeared.
			Func<string> message = Modal.Message();
			object varIn = null, varOut = null;
			bool handled = false;
			connect.Exec("SourceDiff.Connect.SourceDiff", vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
			return message();
		}

		static string Compare(Form dialog, bool whiteSpace)
		{
			((CheckBox)dialog.Controls["chkWhiteSpace"]).Checked = whiteSpace;
			Modal.Click(dialog, "btnOK");
			return File.ReadAllText(((AddinDailog)dialog).ResultFilePath);
		}

		[Fact]
		public void UI_setup_puts_the_command_at_the_top_of_Tools_once()
		{
			_DTE dte = new _DTE();
			Connect connect = Connected(dte, ext_ConnectMode.ext_cm_UISetup);
			Array custom = new object[0];
			// Connecting twice in UI setup mode checks that the command appears only once, ahead
			// of the two existing Tools entries.
			connect.OnConnection(dte, ext_ConnectMode.ext_cm_UISetup, new AddIn("SourceDiff.Connect"), ref custom);
			Assert.Equal(new object[] { "SourceDiff", "外部ツール(&E)...", "オプション(&O)..." }, dte.CommandBars["Tools"].Controls.ToArray());
		}

		[Fact]
		public void QueryStatus_reports_the_command_supported_and_enabled()
		{
			Connect connect = Connected(new _DTE(), ext_ConnectMode.ext_cm_Startup);
			vsCommandStatus status = 0, other = 0;
			object text = null;
			connect.QueryStatus("SourceDiff.Connect.SourceDiff", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			connect.QueryStatus("Other.Command", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref other, ref text);
			Assert.Equal(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled, status);
			Assert.Equal((vsCommandStatus)0, other);
		}

		[Fact]
		public void Exec_compares_the_editors_text_with_the_saved_file()
		{
			string saved = Modal.Write("saved.cs", "a", "b", "c");
			string title = null, label = null, page = null, buffer = null;
			string message = Exec(new Document(saved, Modal.Write("edited.cs", "a", "c", "d"), 4), f =>
			{
				buffer = ((AddinDailog)f).File0Path;
				title = f.Text;
				label = f.Controls["lblFile1"].Text;
				page = Compare(f, false);
			});
			Assert.Equal("ソースの比較 - saved.cs", title);
			Assert.Equal(saved, label);
			Assert.Contains("<span class=\"mark1\">DEL O 00002:b</span>", page);
			Assert.Contains("<span class=\"mark0\">ADD N 00003:d</span>", page);
			// Under Mono the shell cannot be asked to open the page, and Exec shows why.
			Assert.NotNull(message);
			// The file the dialog held as File0Path must be gone once Exec returns.
			Assert.False(File.Exists(buffer));
		}

		[Fact]
		public void Exec_with_the_white_space_box_counts_tabs_at_the_editors_width()
		{
			string page = null;
			// At width 3 the leading tab becomes exactly the three spaces of the other file, so
			// the line shows unmarked with an empty class.
			Exec(new Document(Modal.Write("tab.cs", "\tx;"), Modal.Write("spaces.cs", "   x;"), 3), f => page = Compare(f, true));
			Assert.Contains("<span class=\"\">N 00001:   x;</span>", page);
		}

		[Fact]
		public void Exec_without_a_text_document_says_so()
		{
			string binary = Path.Combine(Path.GetTempPath(), "SourceDiffTests", "designer.resources");
			File.WriteAllBytes(binary, new byte[] { 1, 0, 2 });
			// A null document and a file of non-text bytes each give their own message instead of
			// the dialog, so no answer handler is passed.
			Assert.Equal("ファイルが選択されていません", Exec(null, null));
			Assert.Equal("ソースファイルを選択してください", Exec(new Document(binary, binary, 4), null));
		}
	}
}

using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using synotro.SourceDiff.UI;

namespace synotro.SourceDiff.Tests
{
	public class ApplicationWindowTests
	{
		static ApplicationWindow Open(string file1, string file2)
		{
			ApplicationWindow window = new ApplicationWindow();
			window.File1Path = file1;
			window.File2Path = file2;
			window.Show();
			return window;
		}

		static string Compare(ApplicationWindow window)
		{
			// Under Mono the shell cannot be asked to open the page.
			Assert.Throws<Win32Exception>(() => Modal.Click(window, "btnOK"));
			return File.ReadAllText(window.ResultFilePath);
		}

		[Fact]
		public void Start_puts_the_command_line_paths_in_the_boxes()
		{
			string[] boxes = null;
			Modal.Answer(f => f.Controls["txtFile1"].Text == "a.cs", f =>
			{
				boxes = new string[] { f.Controls["txtFile1"].Text, f.Controls["txtFile2"].Text };
				f.Close();
			});
			typeof(ApplicationWindow).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[] { "a.cs", "b.cs" } });
			Assert.Equal(new string[] { "a.cs", "b.cs" }, boxes);
		}

		[Fact]
		public void Compare_marks_added_deleted_and_updated_lines()
		{
			string page = Compare(Open(Modal.Write("base.cs", "a", "first", "old", "c"), Modal.Write("compare.cs", "a", "second", "c", "extra")));
			Assert.Contains("<title>SourceDiff - compare.cs</title>", page);
			Assert.Contains("<span class=\"\">N 00001:a</span>", page);
			Assert.Contains("<span class=\"mark2\">UPD O 00002:second</span>\n<span class=\"mark2\">UPD N 00002:first</span>", page);
			Assert.Contains("<span class=\"mark0\">ADD N 00003:old</span>", page);
			Assert.Contains("<span class=\"mark1\">DEL O 00004:extra</span>", page);
		}

		[Theory]
		[InlineData(".vb", "Dim x ' y", "<span class=\"kwrd\">Dim</span> x <span class=\"rem\">' y</span>", ".html")]
		[InlineData(".html", "<p id=\"x\">", "<span class=\"html\">&lt;p</span> <span class=\"attr\">id</span>=<span class=\"str\">\"x\"</span>", ".htm")]
		[InlineData(".js", "function f() {}", "<span class=\"kwrd\">function</span> f()", ".html")]
		[InlineData(".txt", "class A", "<span class=\"kwrd\">class</span> A", ".html")]
		public void Compare_highlights_by_the_base_files_extension(string extension, string line, string expected, string pageExtension)
		{
			ApplicationWindow window = Open(Modal.Write("syntax" + extension, line), Modal.Write("syntax2" + extension, line));
			Assert.Contains(expected, Compare(window));
			Assert.Equal(pageExtension, Path.GetExtension(window.ResultFilePath));
		}

		[Fact]
		public void A_failed_comparison_is_shown()
		{
			string[] lines1 = new string[200000], lines2 = new string[200000];
			for (int i = 0; i < lines1.Length; i++)
			{
				lines1[i] = "a" + i;
				lines2[i] = "b" + i;
			}
			ApplicationWindow window = Open(Modal.Write("big1.cs", lines1), Modal.Write("big2.cs", lines2));
			Func<string> message = Modal.Message();
			Modal.Click(window, "btnOK");
			Assert.Contains("***STACK***", message());
		}

		[Fact]
		public void An_empty_or_missing_path_is_refused_and_its_box_focused()
		{
			string valid = Modal.Write("valid.cs", "a");
			ApplicationWindow window = Open("", valid);
			Func<string> message = Modal.Message();
			Modal.Click(window, "btnOK");
			Assert.Equal("Source file name is invalid.", message());
			Assert.True(window.Controls["txtFile1"].Focused);

			window.Controls["txtFile1"].Text = valid;
			window.Controls["txtFile2"].Text = valid + ".missing";
			message = Modal.Message();
			Modal.Click(window, "btnOK");
			Assert.Equal("Source file name is invalid.", message());
			Assert.True(window.Controls["txtFile2"].Focused);
		}

		[Fact]
		public void Dropped_files_fill_the_boxes()
		{
			ApplicationWindow window = Open("", "");
			Control txtFile1 = window.Controls["txtFile1"], txtFile2 = window.Controls["txtFile2"];
			Func<string, object, object, DragEventArgs> raise = (handler, sender, data) =>
			{
				DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, data), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
				typeof(ApplicationWindow).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { sender, e });
				return e;
			};
			Assert.Equal(DragDropEffects.All, raise("txtFile_DragEnter", window, new string[] { "x" }).Effect);

			raise("txtFile_DragDrop", window, new string[] { "one" });
			raise("txtFile_DragDrop", window, new string[] { "two" });
			Assert.Equal(new string[] { "one", "two" }, new string[] { txtFile1.Text, txtFile2.Text });
			raise("txtFile_DragDrop", txtFile1, new string[] { "three" });
			Assert.Equal("three", txtFile1.Text);
			raise("txtFile_DragDrop", window, new string[] { "x", "y", "z" });
			Assert.Equal(new string[] { "x", "y" }, new string[] { txtFile1.Text, txtFile2.Text });
		}

		[Fact]
		public void Browse_puts_the_chosen_file_in_its_box_and_cancel_empties_it()
		{
			string chosen = Modal.Write("chosen.cs", "a");
			ApplicationWindow window = Open("", "");
			Modal.Answer(f => f.GetType().Name == "DialogForm", f =>
			{
				foreach (Control c in f.Controls)
				{
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
					{
						c.Text = chosen;
					}
				}
				((Button)f.AcceptButton).PerformClick();
			});
			Modal.Click(window, "btnFile2");
			Assert.Equal(chosen, window.Controls["txtFile2"].Text);

			Modal.Answer(f => f.GetType().Name == "DialogForm", f => f.Close());
			Modal.Click(window, "btnFile2");
			Assert.Equal("", window.Controls["txtFile2"].Text);
		}

		[Fact]
		public void About_opens_the_version_dialog()
		{
			string version = null;
			Form dialog = null;
			Modal.Answer(f => f is AboutDlg, f =>
			{
				dialog = f;
				version = f.Controls["lblVersion"].Text;
				Modal.Click(f, "btnOK");
			});
			Open("", "").ContextMenu.MenuItems[1].PerformClick();
			Assert.Equal("Version " + typeof(AboutDlg).Assembly.GetName().Version, version);
			Assert.True(dialog.IsDisposed);
		}

		[Fact]
		public void Help_points_at_the_help_file_beside_the_assembly()
		{
			ApplicationWindow window = Open("", "");
			HelpProvider help = (HelpProvider)typeof(ApplicationWindow).GetField("helpProvider1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
			string folder = Path.GetDirectoryName(typeof(ApplicationWindow).Assembly.Location);
			Assert.Equal(folder + "\\SourceDiff.chm", help.HelpNamespace);
			Assert.True(File.Exists(Path.Combine(folder, "SourceDiff.chm")));
		}

		[Fact]
		public void Close_closes_the_window()
		{
			ApplicationWindow window = Open("", "");
			Modal.Click(window, "btnCancel");
			Assert.True(window.IsDisposed);
		}
	}
}

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace synotro.SourceDiff.Tests
{
	static class Modal
	{
		/// <summary>Hands the first open form that fits to act, from a timer started before the modal call.</summary>
		public static void Answer(Func<Form, bool> fits, Action<Form> act)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (fits(form))
					{
						timer.Stop();
						act(form);
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>Closes the next message box and keeps its text.</summary>
		public static Func<string> Message()
		{
			string text = null;
			Answer(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
				f.Close();
			});
			return () => text;
		}

		public static string Write(string name, params string[] lines)
		{
			string path = Path.Combine(Path.GetTempPath(), "SourceDiffTests", name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, lines);
			return path;
		}

		public static void Click(Control form, string name)
		{
			((Button)form.Controls[name]).PerformClick();
		}
	}
}

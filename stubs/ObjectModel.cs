// Stand-in for the automation object model of Visual Studio .NET 2003 (Extensibility, EnvDTE and
// Microsoft.Office.Core), which no registry serves: only the types and members that the add-in's
// Connect.cs uses, for the stand-in host in Host.cs. It is not Visual Studio.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Extensibility
{
	public enum ext_ConnectMode
	{
		ext_cm_Startup = 1,
		ext_cm_UISetup = 5,
	}

	public enum ext_DisconnectMode
	{
		ext_dm_HostShutdown = 0,
	}

	public interface IDTExtensibility2
	{
		void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);
		void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom);
		void OnAddInsUpdate(ref Array custom);
		void OnStartupComplete(ref Array custom);
		void OnBeginShutdown(ref Array custom);
	}
}

namespace Microsoft.Office.Core
{
	/// <summary>A menu or tool bar: the captions of its controls, top first.</summary>
	public class CommandBar
	{
		public readonly string Name;
		public readonly ArrayList Controls = new ArrayList();

		public CommandBar(string name, params string[] controls)
		{
			Name = name;
			Controls.AddRange(controls);
		}
	}

	public class _CommandBars
	{
		internal readonly ArrayList Bars = new ArrayList();

		public CommandBar this[object index]
		{
			get
			{
				foreach (CommandBar bar in Bars)
				{
					if (bar.Name == (string)index)
					{
						return bar;
					}
				}
				throw new ArgumentException("No command bar named " + index);
			}
		}
	}
}

namespace EnvDTE
{
	[Flags]
	public enum vsCommandStatus
	{
		vsCommandStatusSupported = 1,
		vsCommandStatusEnabled = 2,
	}

	public enum vsCommandStatusTextWanted
	{
		vsCommandStatusTextWantedNone = 0,
	}

	public enum vsCommandExecOption
	{
		vsCommandExecOptionDoDefault = 0,
	}

	public interface IDTCommandTarget
	{
		void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText);
		void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled);
	}

	public class AddIn
	{
		public readonly string ProgID;

		public AddIn(string progID)
		{
			ProgID = progID;
		}
	}

	public class Command
	{
		public readonly string Name;
		readonly string ButtonText;

		internal Command(string name, string buttonText)
		{
			Name = name;
			ButtonText = buttonText;
		}

		/// <summary>Puts a control for this command at the 1-based position of the bar.</summary>
		public object AddControl(object owner, int position)
		{
			((Microsoft.Office.Core.CommandBar)owner).Controls.Insert(position - 1, ButtonText);
			return ButtonText;
		}
	}

	public class Commands
	{
		readonly Hashtable _Commands = new Hashtable();

		public Command AddNamedCommand(AddIn addInInstance, string name, string buttonText, string tooltip, bool msoButton, int bitmap, ref object[] contextUIGUIDs, int disabledFlags)
		{
			string fullName = addInInstance.ProgID + "." + name;
			if (_Commands.ContainsKey(fullName))
			{
				throw new ArgumentException("The command " + fullName + " already exists.");
			}
			Command command = new Command(fullName, buttonText);
			_Commands[fullName] = command;
			return command;
		}
	}

	public class Document
	{
		public readonly string FullName;
		readonly TextDocument _TextDocument;

		/// <summary>Opens path with the text of bufferPath in its buffer; a file holding a NUL byte is not text.</summary>
		public Document(string path, string bufferPath, int tabSize)
		{
			FullName = Path.GetFullPath(path);
			byte[] bytes = File.ReadAllBytes(bufferPath);
			if (Array.IndexOf(bytes, (byte)0) < 0)
			{
				_TextDocument = new TextDocument(this, Encoding.Default.GetString(bytes), tabSize);
			}
		}

		public object Object(string modelKind)
		{
			return (modelKind == "TextDocument") ? _TextDocument : null;
		}
	}

	public class TextDocument
	{
		public readonly Document Parent;
		public readonly int TabSize;
		internal readonly string Text;

		internal TextDocument(Document parent, string text, int tabSize)
		{
			Parent = parent;
			Text = text;
			TabSize = tabSize;
		}

		public TextPoint StartPoint
		{
			get { return new TextPoint(this, 0); }
		}
		public TextPoint EndPoint
		{
			get { return new TextPoint(this, Text.Length); }
		}
	}

	public class TextPoint
	{
		internal readonly TextDocument Document;
		internal readonly int Offset;

		internal TextPoint(TextDocument document, int offset)
		{
			Document = document;
			Offset = offset;
		}

		public EditPoint CreateEditPoint()
		{
			return new EditPoint(Document, Offset);
		}
	}

	public class EditPoint : TextPoint
	{
		internal EditPoint(TextDocument document, int offset) : base(document, offset)
		{
		}

		/// <summary>The buffer's text between this point and the other.</summary>
		public string GetText(object pointOrCount)
		{
			int other = ((TextPoint)pointOrCount).Offset;
			return Document.Text.Substring(Math.Min(Offset, other), Math.Abs(other - Offset));
		}
	}

	public class _DTE
	{
		public readonly Commands Commands = new Commands();
		public readonly Microsoft.Office.Core._CommandBars CommandBars = new Microsoft.Office.Core._CommandBars();
		public Document ActiveDocument;

		public _DTE()
		{
			CommandBars.Bars.Add(new Microsoft.Office.Core.CommandBar("Tools", "外部ツール(&E)...", "オプション(&O)..."));
		}
	}
}

// Stand-in host: plays the part of Visual Studio .NET 2003 for the add-in, as one short program.
// It loads SourceDiffAddin.dll from its own folder, creates the class whose ProgId is
// "SourceDiff.Connect", sets up its UI, asks for the command's status and runs it on the document
// named on the command line: VSHost.exe [document [file standing for the unsaved buffer]].
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;

namespace EnvDTE
{
	public class Host
	{
		[STAThread]
		static void Main(string[] args)
		{
			Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SourceDiffAddin.dll"));
			object addin = null;
			foreach (Type type in assembly.GetTypes())
			{
				ProgIdAttribute[] ids = (ProgIdAttribute[])type.GetCustomAttributes(typeof(ProgIdAttribute), false);
				if (ids.Length > 0 && ids[0].Value == "SourceDiff.Connect")
				{
					addin = Activator.CreateInstance(type);
				}
			}
			IDTExtensibility2 extensibility = (IDTExtensibility2)addin;
			IDTCommandTarget target = (IDTCommandTarget)addin;
			_DTE dte = new _DTE();
			AddIn addIn = new AddIn("SourceDiff.Connect");
			Array custom = new object[0];

			extensibility.OnConnection(dte, ext_ConnectMode.ext_cm_UISetup, addIn, ref custom);
			Console.WriteLine("Tools: " + string.Join(" | ", (string[])dte.CommandBars["Tools"].Controls.ToArray(typeof(string))));
			extensibility.OnConnection(dte, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);

			vsCommandStatus status = 0;
			object commandText = null;
			target.QueryStatus("SourceDiff.Connect.SourceDiff", vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref commandText);
			Console.WriteLine("QueryStatus: " + status);

			if (args.Length > 0)
			{
				dte.ActiveDocument = new Document(args[0], args[args.Length - 1], 4);
			}
			object varIn = null, varOut = null;
			bool handled = false;
			target.Exec("SourceDiff.Connect.SourceDiff", vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
			Console.WriteLine("Exec handled: " + handled);

			extensibility.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}
	}
}

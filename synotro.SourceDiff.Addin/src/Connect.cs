using System;
using Extensibility;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Diagnostics;

namespace synotro.SourceDiff.Addin
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[Guid("2107FD5F-27A8-426A-A817-DC2B4526580D"), ProgId("SourceDiff.Connect")]
	public class Connect : IDTExtensibility2, IDTCommandTarget
	{
		/// <summary>DTE のインスタンスホルダ</summary>
		public EnvDTE._DTE applicationObject;
		/// <summary>Add-in のインスタンスホルダ</summary>
		private EnvDTE.AddIn addInInstance;

		/// <summary>コンストラクタ</summary>
		public Connect()
		{
		}


		/// <summary>
		/// Implements the OnConnection method of the IDTExtensibility2 interface.
		/// Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param name='application'>
		/// Root object of the host application.
		/// </param>
		/// <param name='connectMode'>
		/// Describes how the Add-in is being loaded.
		/// </param>
		/// <param name='addInInst'>
		/// Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			applicationObject = (EnvDTE._DTE)application;
			addInInstance = (EnvDTE.AddIn)addInInst;
			// Commands and menu entries are created only during UI setup, which the host runs once
			// after installation and not on each load.
			if (connectMode == ext_ConnectMode.ext_cm_UISetup)
			{
				object[] contextGUIDS = new object[] { };
				Commands      commands = applicationObject.Commands;
				_CommandBars  cmdbars  = applicationObject.CommandBars;

				// AddNamedCommand throws if the command already exists, for example when UI setup
				// runs again; the empty catch ignores this so loading continues.
				try
				{
					//Add a command to the Commands collection:
					Command command = commands.AddNamedCommand(addInInstance, "SourceDiff", "SourceDiff", "Executes the command for SourceDiff", false, 1, ref contextGUIDS, (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));

					//Add a control for the command to the tools menu:
					// ツールメニューに追加する場合
					CommandBar commandBar = cmdbars["Tools"];
					// Position 1 puts the control at the top of the Tools menu.
					command.AddControl(commandBar, 1);
				}
				catch(System.Exception)
				{
					// Miss Execute
				}
			}
		}

		/// <summary> 読み込み解除時に呼び出されるメソッド 
		/// Implements the OnDisconnection method of the IDTExtensibility2 interface.
		/// Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param name='disconnectMode'>
		/// Describes how the Add-in is being unloaded.
		/// </param>
		/// <param name='custom'>
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		/// <summary>
		/// Add-in のセットアップが完了したときに呼びだされるメソッド
		/// このメソッドが呼び出される場合は、接続モードで OnConnection() が
		/// ext_cm_AfterStartup に設定されています。
		/// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		/// Receives notification when the collection of Add-ins has changed.
		/// </summary>
		/// <param name='custom'>
		/// Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary> 
		/// ホスト アプリケーションが完全にロードされたときに 
		/// 呼び出されたメソッド 
		/// このメソッドが呼び出される場合は、接続モードで OnConnection() が
		/// ext_cm_AfterStartup に設定されています。 
		/// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		/// Receives notification that the host application has completed loading.
		/// </summary> 
		/// <param name='custom'> 
		/// Array of parameters that are host application specific.
		/// </param> 
		/// <seealso class='IDTExtensibility2' /> 
		public void OnStartupComplete(ref Array custom)
		{
		}

		/// <summary> ホスト アプリケーションが 
		/// ユーザの UI 要素を削除する時に呼び出される 
		/// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		/// Receives notification that the host application is being unloaded.
		/// </summary> 
		/// <param name='custom'> 
		/// Array of parameters that are host application specific.
		/// </param> 
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref Array custom)
		{
		}


		/// <summary>コマンドのステータス変更イベントが発生したときに呼びだされるメソッド</summary>
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			// Status is set only when no text is requested; requests for a name or status text are
			// left unanswered.
			if(neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				// This must agree with the string in Exec and the ProgId; if it differs, the
				// status is never set and the menu item may appear disabled.
				if(commandName == "SourceDiff.Connect.SourceDiff")
				{
					status = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
				}
			}
		}

		/// <summary>
		/// メニューやボタンから呼びだされれたときに呼び出されるメソッド
		/// Implements the Exec method of the IDTCommandTarget interface.
		/// This is called when the command is invoked.
		/// </summary>
		/// <param name='commandName'>
		/// The name of the command to execute.
		/// </param>
		/// <param name='executeOption'>
		/// Describes how the command should be run.
		/// </param>
		/// <param name='varIn'>
		/// Parameters passed from the caller to the command handler.
		/// </param>
		/// <param name='varOut'>
		/// Parameters passed from the command handler to the caller.
		/// </param>
		/// <param name='handled'>
		/// Informs the caller if the command was handled or not.
		/// </param>
		/// <seealso class='Exec' />
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			try
			{
				// handled stays false for other commands or options so the host can route them
				// elsewhere.
				handled = false;
				if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
				{
					// This name must match the one built in OnConnection: the ProgId, then the
					// command name "SourceDiff" registered with AddNamedCommand.
					if(commandName == "SourceDiff.Connect.SourceDiff")
					{
						// ドキュメントの取得
						string file1;
						// Without an open document ActiveDocument is null, and the command reports
						// this instead of throwing.
						if(applicationObject.ActiveDocument == null)
						{
							MessageBox.Show("ファイルが選択されていません", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
							handled = true;
							return;
						}
						// Object("TextDocument") gives null for documents that are not text, such
						// as designers; the else branch reports this case.
						TextDocument textDocument = applicationObject.ActiveDocument.Object("TextDocument") as TextDocument;
						if(textDocument != null)
						{
							// ファイルパスの取得
							file1 = textDocument.Parent.FullName;	// \\ がエスケープ文字列にマッチする模様(ファイルパス上では問題ないみたい)

							// テキストの取得
							TextPoint sttPoint      = textDocument.StartPoint;
							TextPoint endPoint      = textDocument.EndPoint;
							EditPoint sttEditPoint  = sttPoint.CreateEditPoint();
							EditPoint endEditPoint  = endPoint.CreateEditPoint();
							// GetText between the start and end points returns the whole buffer,
							// including edits not yet saved.
							string    inputText     = sttEditPoint.GetText(endEditPoint);

							// 一時ファイルの作成
							string file0 = System.IO.Path.GetTempFileName();
							// The text is written in the system's default ANSI code page rather
							// than the file's own encoding, so characters outside that code page
							// may not survive into file0.
							using(System.IO.StreamWriter writer = new System.IO.StreamWriter(file0, false, System.Text.Encoding.Default))
							{
								writer.Write(inputText);
								writer.Close();
							}

							// タブ幅の取得
							int tabWidth = textDocument.TabSize;

//触らない
							{
								// file0 holds the unsaved editor text and file1 is the file on
								// disk, so the comparison shows unsaved edits against the saved
								// copy.
								synotro.SourceDiff.UI.AddinDailog sd = new synotro.SourceDiff.UI.AddinDailog();
								sd.File0Path = file0;								// 修正前のファイルパス
								sd.File1Path = file1;								// 修正後のファイルパス
								sd.EditTabSize = tabWidth;							// タブ幅
								try
								{
									if(sd.ShowDialog() == DialogResult.OK)
									{
										// Process.Start on a path opens it with the shell's associated
										// program for that file type, so ResultFilePath must be a file
										// the shell can open.
										Process.Start(sd.ResultFilePath);
									}
								}
								finally
								{
									// The temp file is deleted on OK, on Cancel and when the dialog
									// or Process.Start throws.
									System.IO.File.Delete(file0);					// 一時ファイルの削除
								}
								sd.Dispose();
							}
						}
						else
						{
							MessageBox.Show("ソースファイルを選択してください", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}

						handled = true;
						return;
					}
				}
			}
			catch(Exception ex)
			{
				// こっちに帰ってくるのは想定外のエラーのみ
				MessageBox.Show(ex.Message);
			}
		}
	}
}

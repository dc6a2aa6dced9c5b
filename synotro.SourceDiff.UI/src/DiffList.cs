using System;
using System.IO;
using System.Text;
using System.Collections;

namespace synotro.Utility.DiffEngine.DiffList
{
	/// <summary>
	/// テキストファイルの1行
	/// </summary>
	public class TextLine
	{
		string	_Line;

		public TextLine(string line)
		{
			_Line = line;
		}

		public string Line
		{
			get { return _Line; }
		}
	}

	/// <summary>
	/// テキストファイルを行のリストとして読み込みます。
	/// </summary>
	public class TextFileDiffList
	{
		protected ArrayList	_Lines = new ArrayList();

		public TextFileDiffList(string fileName)
		{
			using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
			{
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					_Lines.Add(new TextLine(line));
				}
			}
		}

		public int Count
		{
			get { return _Lines.Count; }
		}

		public object GetByIndex(int index)
		{
			return _Lines[index];
		}
	}

	/// <summary>
	/// ソースコードを読み込みます。タブ幅が 0 より大きければ、タブをその幅の空白に展開します。
	/// </summary>
	public class SourceCodeFileDiffList : TextFileDiffList
	{
		public SourceCodeFileDiffList(string fileName, int tabSize) : base(fileName)
		{
			if (tabSize <= 0)
			{
				return;
			}
			for (int i = 0; i < _Lines.Count; i++)
			{
				StringBuilder sb = new StringBuilder();
				foreach (char c in ((TextLine)_Lines[i]).Line)
				{
					if (c == '\t')
					{
						sb.Append(' ', tabSize - sb.Length % tabSize);
					}
					else
					{
						sb.Append(c);
					}
				}
				_Lines[i] = new TextLine(sb.ToString());
			}
		}
	}
}

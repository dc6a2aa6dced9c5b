using System;
using System.Collections;
using synotro.Utility.DiffEngine.DiffList;

namespace synotro.Utility.DiffEngine
{
	public enum DiffEngineLevel
	{
		SpeedOptimal = 0,
	}

	public enum DiffResultSpanStatus
	{
		NoChange = 0,
		Replace = 1,
		DeleteSource = 2,
		AddDestination = 3,
	}

	/// <summary>
	/// 同じ状態が続く行の範囲
	/// </summary>
	public class DiffResultSpan
	{
		DiffResultSpanStatus	_Status;
		int		_SourceIndex;
		int		_DestIndex;
		int		_Length;

		internal DiffResultSpan(DiffResultSpanStatus status, int sourceIndex, int destIndex, int length)
		{
			_Status = status;
			_SourceIndex = sourceIndex;
			_DestIndex = destIndex;
			_Length = length;
		}

		public DiffResultSpanStatus Status
		{
			get { return _Status; }
		}
		public int SourceIndex
		{
			get { return _SourceIndex; }
		}
		public int DestIndex
		{
			get { return _DestIndex; }
		}
		public int Length
		{
			get { return _Length; }
		}

		internal void AddLength(int length)
		{
			_Length += length;
		}
	}

	/// <summary>
	/// 2つの行リストの差分を、最長共通部分列によって求めます。
	/// </summary>
	public class DiffEngine
	{
		TextFileDiffList	_Source;
		TextFileDiffList	_Dest;
		ArrayList	_Report;

		/// <summary>
		/// 差分を求め、かかった秒数を返します。
		/// </summary>
		public double ProcessDiff(TextFileDiffList source, TextFileDiffList destination, DiffEngineLevel level)
		{
			DateTime start = DateTime.Now;
			_Source = source;
			_Dest = destination;
			_Report = new ArrayList();

			// 先頭と末尾の一致する行は表を作らずに済ませる
			int n = source.Count, m = destination.Count, head = 0, tail = 0;
			while (head < n && head < m && Same(head, head))
			{
				head++;
			}
			while (tail < n - head && tail < m - head && Same(n - 1 - tail, m - 1 - tail))
			{
				tail++;
			}
			int sn = n - head - tail, dn = m - head - tail;

			// lcs[i, j] は i 行目と j 行目から後ろの共通部分列の長さ
			int[,] lcs = new int[sn + 1, dn + 1];
			for (int i = sn - 1; i >= 0; i--)
			{
				for (int j = dn - 1; j >= 0; j--)
				{
					lcs[i, j] = Same(head + i, head + j) ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
				}
			}

			Add(DiffResultSpanStatus.NoChange, 0, 0, head);
			int s = 0, d = 0, changedS = 0, changedD = 0;
			while (s < sn || d < dn)
			{
				if (s < sn && d < dn && Same(head + s, head + d))
				{
					Flush(head + changedS, head + changedD, s - changedS, d - changedD);
					Add(DiffResultSpanStatus.NoChange, head + s, head + d, 1);
					changedS = ++s;
					changedD = ++d;
				}
				else if (d == dn || (s < sn && lcs[s + 1, d] >= lcs[s, d + 1]))
				{
					s++;
				}
				else
				{
					d++;
				}
			}
			Flush(head + changedS, head + changedD, s - changedS, d - changedD);
			Add(DiffResultSpanStatus.NoChange, n - tail, m - tail, tail);

			return (DateTime.Now - start).TotalSeconds;
		}

		public ArrayList DiffReport()
		{
			return _Report;
		}

		private bool Same(int sourceIndex, int destIndex)
		{
			return ((TextLine)_Source.GetByIndex(sourceIndex)).Line == ((TextLine)_Dest.GetByIndex(destIndex)).Line;
		}

		// 削除と追加の並びは、短い方の長さを置換とし、残りを削除か追加とする
		private void Flush(int sourceIndex, int destIndex, int deleted, int added)
		{
			int replaced = Math.Min(deleted, added);
			Add(DiffResultSpanStatus.Replace, sourceIndex, destIndex, replaced);
			Add(DiffResultSpanStatus.DeleteSource, sourceIndex + replaced, destIndex + replaced, deleted - replaced);
			Add(DiffResultSpanStatus.AddDestination, sourceIndex + replaced, destIndex + replaced, added - replaced);
		}

		private void Add(DiffResultSpanStatus status, int sourceIndex, int destIndex, int length)
		{
			if (length <= 0)
			{
				return;
			}
			DiffResultSpan last = (_Report.Count > 0) ? (DiffResultSpan)_Report[_Report.Count - 1] : null;
			if (last != null && last.Status == DiffResultSpanStatus.NoChange && status == DiffResultSpanStatus.NoChange)
			{
				last.AddLength(length);
				return;
			}
			_Report.Add(new DiffResultSpan(status, sourceIndex, destIndex, length));
		}
	}
}

using System;
using System.ComponentModel;

#pragma warning disable 1591

namespace JalvoRia.ExcelCreator.Design
{
	/// <summary>
	/// A cell or range with zero-based indices. ToString gives the A1 form, e.g. start (0,0) to end
	/// (2,1) shows as "A1:B3".
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(CellPositionConverter))]
	public class CellPosition
	{
		private int startRowIndex;
		private int startColumnIndex;
		private int endRowIndex;
		private int endColumnIndex;
		private bool rangeCell;

		[PropertyDisplayName("開始行番号")]
		public int StartRowIndex
		{
			set
			{
				this.startRowIndex = value;
				// Recomputed on every index change so RangeCell follows the last-set pair of start
				// and end values.
				this.rangeCell = this.IsRangeCell;
			}
			get { return this.startRowIndex; }
		}

		[PropertyDisplayName("開始列番号")]
		public int StartColumnIndex
		{
			set
			{
				this.startColumnIndex = value;
				this.rangeCell = this.IsRangeCell;
			}
			get { return this.startColumnIndex; }
		}

		[PropertyDisplayName("終了行番号")]
		public int EndRowIndex
		{
			set
			{
				this.endRowIndex = value;
				this.rangeCell = this.IsRangeCell;
			}
			get { return this.endRowIndex; }
		}

		[PropertyDisplayName("終了列番号")]
		public int EndColumnIndex
		{
			set
			{
				this.endColumnIndex = value;
				this.rangeCell = this.IsRangeCell;
			}
			get { return this.endColumnIndex; }
		}

		/// <summary>
		/// Hidden from the grid. A direct set here is overwritten by the next index change.
		/// </summary>
		[Browsable(false)]
		public bool RangeCell
		{
			set { this.rangeCell = value; }
			get { return this.rangeCell; }
		}

		public override string ToString()
		{
			// Builds up to three letters from the zero-based column. Column 0 gives "A" and column
			// 26 gives "AA".
			int char16873 = 16873 + this.startColumnIndex + 1;
			int a = char16873 % (26 * 26 * 26) / (26 * 26);
			int ab = char16873 % (26 * 26) / 26;
			int b = char16873 % 26;

			string s1 = "";
			// A third letter is added only past 702 columns, and a second letter only past 26.
			if (startColumnIndex + 1 > 702)
			{
				s1 = ((char)(65 + a)).ToString();
			}
			if (startColumnIndex + 1 > 26)
			{
				s1 += ((char)(65 + ab)).ToString();
			}
			s1 += ((char)(65 + b)).ToString();
			s1 += (this.startRowIndex + 1).ToString();

			// A single cell shows as one reference. The ":end" part is added only when start and
			// end differ.
			if (this.startColumnIndex != this.endColumnIndex || startRowIndex != endRowIndex)
			{
				int char16873a = 16873 + this.endColumnIndex + 1;
				int aa = char16873a % (26 * 26 * 26) / (26 * 26);
				int abb = char16873a % (26 * 26) / 26;
				int bb = char16873a % 26;

				string s2 = "";
				if (endColumnIndex + 1 > 702)
				{
					s2 = ((char)(65 + aa)).ToString();
				}
				if (endColumnIndex + 1 > 26)
				{
					s2 += ((char)(65 + abb)).ToString();
				}
				s2 += ((char)(65 + bb)).ToString();
				s2 += (this.endRowIndex + 1).ToString();

				s1 = s1 + ":" + s2;
			}

			return s1;
		}

		private bool IsRangeCell
		{
			get
			{
				if (this.startColumnIndex != this.endColumnIndex)
					return true;
				if (this.startRowIndex != this.endRowIndex)
					return true;
				return false;
			}
		}
	}

	class CellPositionConverter : PropertyDisplayConverter
	{
	}
}
#pragma warning restore 1591

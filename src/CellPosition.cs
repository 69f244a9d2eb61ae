/*
 * Stores a cell or range as zero-based start and end row and column indexes and renders it as a
 * letter-and-number reference such as B3 or A1:C4. Each index setter recomputes the rangeCell flag
 * from all four indexes, so the flag stays in step unless RangeCell is written directly afterward.
 */
using System;
using System.ComponentModel;

#pragma warning disable 1591

namespace JalvoRia.ExcelCreator.Design
{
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
		/// Can be written directly, but the next change to any index overwrites that value. It is
		/// hidden from the property grid.
		/// </summary>
		[Browsable(false)]
		public bool RangeCell
		{
			set { this.rangeCell = value; }
			get { return this.rangeCell; }
		}

		public override string ToString()
		{
			// Column letters come from remainders of this code by powers of 26: index 0 gives A,
			// 25 gives Z and 26 gives AA. A second letter is added above column 26 and a third
			// above column 702.
			int startColumnCode = 16873 + this.startColumnIndex + 1;
			int startFirst = startColumnCode % (26 * 26 * 26) / (26 * 26);
			int startSecond = startColumnCode % (26 * 26) / 26;
			int startLast = startColumnCode % 26;

			string text = "";
			if (startColumnIndex + 1 > 702)
			{
				text = ((char)(65 + startFirst)).ToString();
			}
			if (startColumnIndex + 1 > 26)
			{
				text += ((char)(65 + startSecond)).ToString();
			}
			text += ((char)(65 + startLast)).ToString();
			text += (this.startRowIndex + 1).ToString();

			// Only a true range appends a colon and the end cell, using the same test as
			// IsRangeCell. A single cell at row index 2 and column index 1 returns just B3.
			if (this.startColumnIndex != this.endColumnIndex || startRowIndex != endRowIndex)
			{
				int endColumnCode = 16873 + this.endColumnIndex + 1;
				int endFirst = endColumnCode % (26 * 26 * 26) / (26 * 26);
				int endSecond = endColumnCode % (26 * 26) / 26;
				int endLast = endColumnCode % 26;

				string endText = "";
				if (endColumnIndex + 1 > 702)
				{
					endText = ((char)(65 + endFirst)).ToString();
				}
				if (endColumnIndex + 1 > 26)
				{
					endText += ((char)(65 + endSecond)).ToString();
				}
				endText += ((char)(65 + endLast)).ToString();
				endText += (this.endRowIndex + 1).ToString();

				text = text + ":" + endText;
			}

			return text;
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

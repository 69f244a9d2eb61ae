/*
 * Records how a page or detail block repeats: a direction, a count, a step between repeats, a
 * condition and a comment. Values are stored without checks, so zero or negative counts and steps
 * pass through. The text form only shows whether a direction is set.
 */
using System;
using System.ComponentModel;

#pragma warning disable 1591

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(RepeatInfoConverter))]
	/// <summary>
	/// 繰返し情報のクラスです。
	/// </summary>
	public class RepeatInfo
	{
		private RepeatType repeatType;
		/// <summary>
		/// These initializers must stay equal to the DefaultValue attributes below (1, 1 and an
		/// empty string), because designers compare against DefaultValue to decide whether a value
		/// counts as changed.
		/// </summary>
		private int repeatTimes = 1;				// 繰返し回数
		private int repeatLength = 1;				// 繰返し間隔
		private RepeatCondition repeatCondition;	// 繰返し条件
		private string comment="";

		/// <summary>
		/// ページまたは明細の繰返し方向を取得/設定します。
		/// </summary>
		[DefaultValue(RepeatType.なし)]
		[Description("ページまたは明細の繰返し方向を指定します。")]
		[PropertyDisplayName("繰返し指定")]
		public RepeatType RepeatType
		{
			set{ this.repeatType = value; }
			get{ return this.repeatType; }
		}

		/// <summary>
		/// ページまたは明細の繰返し回数を取得/設定します。
		/// </summary>
		[DefaultValue(1)]
		[PropertyDisplayName("繰返し回数")]
		[Description("ページまたは明細の繰返し回数を指定します。")]
		public int RepeatTimes
		{
			set{ this.repeatTimes = value; }
			get{ return this.repeatTimes; }
		}

		/// <summary>
		/// ページまたは明細の繰返し間隔を取得/設定します。
		/// </summary>
		[DefaultValue(1)]
		[PropertyDisplayName("繰返し間隔")]
		[Description("ページまたは明細の繰返し間隔を指定します。\n1 行間隔なら 1、2 行間隔なら 2 を設定します。")]
		public int RepeatLength
		{
			set{ this.repeatLength = value; }
			get{ return this.repeatLength; }
		}

		/// <summary>
		/// ページまたは明細の繰返し条件を取得/設定します。
		/// </summary>
		[PropertyDisplayName("繰返し条件")]
		[Description("ページまたは明細の繰返し条件を指定します。")]
		[DefaultValue(RepeatCondition.回数指定)]
		public RepeatCondition RepeatCondition
		{
			set{ this.repeatCondition = value; }
			get{ return this.repeatCondition; }
		}

		/// <summary>
		/// コメントを取得/設定します。
		/// </summary>
		[PropertyDisplayName("コメント")]
		[Description("コメントを指定します。")]
		[DefaultValue("")]
		public string Comment
		{
			set{ this.comment = value; }
			get{ return this.comment; }
		}

		/// <summary>
		/// 現在のインスタンスを表す文字列を返します。
		/// </summary>
		/// <returns>現在のインスタンスを表す文字列。</returns>
		public override string ToString()
		{
			// Any direction other than なし gives あり, so a count or step alone never changes this
			// text.
			string s = "あり";
			if(this.repeatType == RepeatType.なし)
				s = "なし";
			return s;
		}
	}

	class RepeatInfoConverter : PropertyDisplayConverter
	{
	}
}

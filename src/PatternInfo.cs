/*
 * Holds a cell fill: a pattern kind, plus fore and back colors given both as free colors and as
 * fixed color constants. The properties only store values, and nothing here chooses between a free
 * color and its constant. The text form shows only the pattern kind.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(PatternInfoConverter))]
	public class PatternInfo
	{
		PatternStyle patternStyle;
		/// <summary>
		/// Both free colors start as the default Color value, Color.Empty, until they are set.
		/// </summary>
		Color foreColor;
		Color backColor;
		xlColor fixedForeColor;
		xlColor fixedBackColor;

		[Description("パターンの種別を設定します。")]
		[PropertyDisplayName("パターンの種別")]
		public PatternStyle PatternStyle
		{
			set{ this.patternStyle = value; }
			get{ return this.patternStyle; }
		}

		[Description("セルの前景色を設定します。\nxls 形式では使用しません。\n「セルの前景色(定数)」の設定値が優先されます。")]
		[PropertyDisplayName("セルの前景色")]
		public Color ForeColor
		{
			set{ this.foreColor = value; }
			get{ return this.foreColor; }
		}

		[PropertyDisplayName("セルの背景色")]
		[Description("セルの背景色を設定します。\nxls 形式では使用しません。\n「セルの背景色(定数)」の設定値が優先されます。")]
		public Color BackColor
		{
			set{ this.backColor = value; }
			get{ return this.backColor; }
		}

		[Description("セルの前景色(定数)を設定します。")]
		[PropertyDisplayName("セルの前景色(定数)")]
		public xlColor FixedForeColor
		{
			set{ this.fixedForeColor = value; }
			get{ return this.fixedForeColor; }
		}

		[Description("セルの背景色(定数)を設定します。")]
		[PropertyDisplayName("セルの背景色(定数)")]
		public xlColor FixedBackColor
		{
			set{ this.fixedBackColor = value; }
			get{ return this.fixedBackColor; }
		}

		public override string ToString()
		{
			return patternStyle.ToString();
		}
	}

	class PatternInfoConverter : PropertyDisplayConverter
	{
	}
}

/*
 * Adds a box-border kind to BorderInfo's inherited style and colors, but the text form still shows
 * only the inherited border style, not the box kind.
 */
using System;
using System.ComponentModel;

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(BoxInfoConverter))]
	public class BoxInfo : BorderInfo
	{
		BoxType boxType;

		[Description("箱型罫線の種別を設定します。")]
		[PropertyDisplayName("箱型罫線の種別")]
		public BoxType BoxType
		{
			set{ this.boxType = value; }
			get{ return this.boxType; }
		}

		public override string ToString()
		{
			return borderStyle.ToString();
		}
	}

	class BoxInfoConverter : PropertyDisplayConverter
	{
	}
}

/*
 * Holds a cell border's style, a free color and a fixed color constant as plain get/set
 * properties. Only the style name appears in its text form, and BoxInfo builds on it.
 */
using System;
using System.ComponentModel;

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(BorderInfoConverter))]
	public class BorderInfo
	{
		/// <summary>
		/// The fields are protected so that BoxInfo can read borderStyle. The style starts as
		/// 設定しない, and both colors start at their types' default values.
		/// </summary>
		protected BorderStyle borderStyle = BorderStyle.設定しない;
		protected System.Drawing.Color borderColor;
		protected xlColor fixedBorderColor;

		[Description("罫線の種別を設定します。")]
		[PropertyDisplayName("罫線の種別")]
		public BorderStyle BorderStyle
		{
			set{ this.borderStyle = value; }
			get{ return this.borderStyle; }
		}

		[Description("罫線の色を設定します。")]
		[PropertyDisplayName("罫線の色")]
		public System.Drawing.Color BorderColor
		{
			set{ this.borderColor = value; }
			get{ return this.borderColor; }
		}

		[PropertyDisplayName("罫線の色(定数)")]
		[Description("罫線の色(定数)を設定します。")]
		public xlColor FixedBorderColor
		{
			set{ this.fixedBorderColor = value; }
			get{ return this.fixedBorderColor; }
		}

		public override string ToString()
		{
			return borderStyle.ToString();
		}

	}

	class BorderInfoConverter : PropertyDisplayConverter
	{
	}
}

/*
 * Collects an optional font override for cells: a font, a style, an underline kind and an Apply
 * switch. Setting any of the first three turns Apply on. Setting Font also derives the style from
 * the font's Bold and Italic flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(FontInfoConverter))]
	public class FontInfo
	{
		Font cellFont;
		FontStyle fontStyle;
		FontULine fontULine;
		bool apply = false;

		[Description("セルのフォントを設定します。\nフォント名とサイズのみが適用されます。")]
		[PropertyDisplayName("セルのフォント")]
		public Font Font
		{
			set{
				this.cellFont = value;
				// Bold and italic together map to BoldItalic, and either one alone maps to Bold or
				// Italic. A font with neither flag leaves fontStyle as it was.
				if(cellFont.Bold && cellFont.Italic)
				{
					fontStyle = FontStyle.BoldItalic;
				}
				else if(cellFont.Bold)
				{
					fontStyle = FontStyle.Bold;
				}
				else if(cellFont.Italic)
				{
					fontStyle = FontStyle.Italic;
				}
				apply = true;
			}
			get{ return this.cellFont; }
		}

		[Description("フォントのスタイルを設定します。")]
		[PropertyDisplayName("フォントのスタイル")]
		public FontStyle FontStyle
		{
			set{
				this.fontStyle = value;
				apply = true;
			}
			get{ return this.fontStyle; }
		}

		[PropertyDisplayName("フォントの下線")]
		[Description("フォントの下線のスタイルを設定します。")]
		public FontULine FontULine
		{
			set
			{
				this.fontULine = value;
				apply = true;
			}
			get{ return this.fontULine; }
		}

		[Description("設定したフォントを適用するかどうかを設定します。")]
		[PropertyDisplayName("フォントの適用")]
		public bool Apply
		{
			// This is the only setter that changes nothing else, so it can switch the override off
			// while keeping the chosen values.
			set{ this.apply = value; }
			get{ return this.apply; }
		}

		public override string ToString()
		{
			// When not applied, or with no font yet, the grid shows "設定しない" instead of a font name.
			if(!apply || cellFont == null)
				return "設定しない";
			return cellFont.Name.ToString();
		}

	}

	class FontInfoConverter : PropertyDisplayConverter
	{
	}
}

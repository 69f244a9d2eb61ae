/*
 * Describes a cell's content as a data type, a table-and-field name picked in the designer, and
 * free comment text. The text form is the field name, so it is an empty string until a field is
 * chosen.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using System.Drawing.Design;
#pragma warning disable 1591

namespace JalvoRia.ExcelCreator.Design
{
	[Serializable()]
	[TypeConverter(typeof(CellValueConverter))]
	public class CellValue
	{
		private DataType dataType;
		private string displayMember = "";
		private string comment = "";

		/// <summary>
		/// This field is left out of binary serialization, so the data set is not stored with the
		/// object.
		/// </summary>
		[NonSerialized()]
		private DataSet dataSet = new DataSet();

		[DefaultValue(DataType.文字列)]
		[Description("セルに設定する値のデータ種別を設定します。")]
		[PropertyDisplayName("データ種別")]
		public DataType DataType
		{
			set { this.dataType = value; }
			get { return this.dataType; }
		}

		[Browsable(false)]
		public DataSet DataSource
		{
			set { this.dataSet = value; }
			get { return this.dataSet; }
		}

		/// <summary>
		/// The editor and converter are named by assembly-qualified strings, so System.Design is
		/// loaded only when a designer asks for them. The empty default matches the field
		/// initializer.
		/// </summary>
		[Description("テーブル名、フィールド名を設定します。")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DefaultValue("")]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[PropertyDisplayName("フィールド名")]
		public string DisplayMember
		{
			set { this.displayMember = value; }
			get { return this.displayMember; }
		}

		[Description("データ種別にコメントを指定した場合のセルに設定する内容を設定します。")]
		[PropertyDisplayName("コメント")]
		[DefaultValue("")]
		public string Comment
		{
			set { this.comment = value; }
			get { return this.comment; }
		}

		public override string ToString()
		{
			return this.DisplayMember;
		}
	}

	class CellValueConverter : PropertyDisplayConverter
	{
	}
}
#pragma warning restore 1591

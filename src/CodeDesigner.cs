/*
 * A component that exposes one Designer's settings as property-grid properties. Most properties
 * forward straight to the shared designer instance, so values set in the grid and values changed
 * through CodeDesignEditor land on the same object. DataSource keeps the assigned DataSet locally
 * and derives the designer's DataSetName from its text form. Dispose releases the container
 * created in InitializeComponent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace JalvoRia.ExcelCreator.Design
{
	/// <summary>
	/// The toolbox icon is the embedded resource "Design.bmp" found beside this type.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(CodeDesigner), "Design.bmp")]
	public class CodeDesigner : System.ComponentModel.Component
	{
		// Designer
		Designer designer = new Designer();
		/// <summary>
		/// Held separately so the DataSource getter returns the object that was assigned.
		/// </summary>
		private System.Data.DataSet dataSet;

		public CodeDesigner()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding itself to the container lets the container dispose this component along with its
		/// others.
		/// </summary>
		public CodeDesigner(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		#region プロパティー

		/// <summary>
		/// The Editor attribute routes the grid's ellipsis button to CodeDesignEditor.
		/// </summary>
		[Category("デザイン")]
		[Browsable(true)]
		[Description("コードデザイナを起動します。")]
		[Editor(typeof(CodeDesignEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Designer Designer
		{
			// Every read resets Modify to false before returning the designer. The flag set after
			// a confirmed edit therefore lasts only until the next read.
			get
			{
				if(designer.Modify)
				{
					designer.Modify = false;
				}

				return designer;
			}
		}


		/// <summary>
		/// DefaultValue attributes only affect how the grid marks, resets and serializes a value;
		/// the real starting values come from Designer.
		/// </summary>
		[Category("デザイン")]
		[Description("コードデザイナファイル名を設定します。")]
		[DefaultValue("")]
		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string CodeDesignerFileName
		{
			// Forwards to designer.FileName, which is separate from OpenFileName behind the
			// FileName property.
			get { return designer.FileName; }
			set { designer.FileName = value; }
		}

		[Category("全般")]
		[DefaultValue(Language.VB)]
		[Browsable(true)]
		[Description("使用する開発言語を設定します。")]
		public Language Language
		{
			get { return designer.Language; }
			set { designer.Language = value; }
		}


		/// <summary>
		/// AttributeProvider with IListSource makes the grid offer list sources as choices for this
		/// object-typed property.
		/// </summary>
		[Category("全般")]
		[AttributeProvider(typeof(IListSource))]
		[Description("データセットを設定、取得します。")]
		[DefaultValue(null)]
		public object DataSource
		{
			get { return this.dataSet; }

			set
			{
				//data source
				this.dataSet = (DataSet)value;
				// Both fields get the same DataSet. Null clears them and leaves DataSetName as it
				// was. A value that is not a DataSet throws on the cast above, before anything is
				// stored.
				designer.DataSource = (DataSet)value;

				if(value != null)
				{
					//set datasetname
					string datasetname = designer.DataSource.ToString();
					
					// Text from the first '[' onward is dropped, then trimmed. For example,
					// "dataSet1 [System.Data.DataSet]" becomes "dataSet1". Text with no '[' is
					// kept whole.
					int pos = datasetname.IndexOf("[");
					if(pos >= 0)
					{
						datasetname = datasetname.Substring(0, pos);
					}

					designer.DataSetName = datasetname.Trim();

				}
			}
		}



		[Category("全般")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("コードデザイナに渡す自身のコンポーネント名を設定します。")]
		public string ComponentName
		{
			get { return designer.ComponentName; }
			set { designer.ComponentName = value; }
		}
		
		[Category("全般")]
		[Browsable(true)]
		[DefaultValue("row")]
		[Description("カウンタの変数名を設定します。")]
		public string CounterName
		{
			get { return designer.CounterName; }
			set { designer.CounterName = value; }
		}


		[Category("全般")]
		[Browsable(true)]
		[DefaultValue("**")]
		[Description("キーワード文字列を設定します。")]
		public string Keyword
		{
			get { return designer.Keyword; }
			set { designer.Keyword = value; }
		}




		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue(OpenType.Overlay)]
		[Description("オープン処理の種類を設定します。")]
		public OpenType OpenType
		{
			get { return designer.OpenType; }
			set { designer.OpenType = value; }
		}

		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue(Version.ver2010)]
		[Description("作成する Excel ファイルのバージョンを設定します。")]
		public Version Version
		{
			get { return designer.Version; }
			set 
			{ 
				designer.Version = value;
			}
		}



		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue(3)]
		[Description("CreateBook 時のシート数を設定します。")]
		public int SheetCount
		{
			get { return designer.SheetCount; }
			set 
			{ 
				// Forwarded without any range check here.
				designer.SheetCount = value;
			}
		}


		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Excel ファイル名を設定します。")]
		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FileName
		{
			// Maps to the designer's OpenFileName, the file the generated code opens.
			get { return designer.OpenFileName; }
			set { designer.OpenFileName = value; }
		}

		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("テンプレートファイル名を設定します。")]
		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string TemplateName
		{
			get { return designer.TemplateName; }
			set { designer.TemplateName = value; }
		}

		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("CloseBook 時の適用フラグを設定します。")]
		public bool CloseBook
		{
			get { return designer.CloseBook; }
			set 
			{ 
				designer.CloseBook = value;
			}
		}

		[Category("ファイル")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Embed 時の引数名を設定します。")]
		public string EmbedInfo
		{
			get 
			{
				// Exposed in the grid as EmbedInfo but stored as the designer's EmbedVariableName.
				return designer.EmbedVariableName;
			}
			set
			{
				designer.EmbedVariableName = value;
			}
		}


	
		#endregion

		/// <summary>
		/// Created in InitializeComponent, which both constructors call.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region OnDispose

		/// <summary> 
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is released only when disposing is true, meaning an explicit Dispose
			// call rather than finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#endregion

		#region InitializeComponent

		/// <summary> 

		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 

		/// コード エディタで変更しないでください。

		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}

}

/*
 * Keeps a tree of CellInfo nodes (a root for the workbook, sheet nodes under it and cell nodes
 * below those) and moves it between an XML designer file and generated Visual Basic .NET or C#
 * source. LoadFile clears the designer and has LoadCellInfo rebuild the tree recursively from
 * element names. SaveFile has SaveCellInfo write the same tree back, nesting each child inside its
 * parent's element. GetCode walks the tree with GenerateCode, turning each cell node's position,
 * bound data field and formatting into statements against a component name, and wrapping the
 * children of repeating cells in counting loops. The designer's DataSet is shared by reference
 * with the root and with each node LoadCellInfo creates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Text;
using System.Collections.Generic;

namespace JalvoRia.ExcelCreator.Design
{
	/// <summary>
	/// デザイナファイル操作クラス
	/// </summary>
	public class Designer
	{
		/// <summary>
		/// Visual Basic .NET と C#の選択肢
		/// </summary>
		Language language;
		/// <summary>
		/// コードから生成したエクセルファイル名
		/// </summary>
		string		excelFileName;
		/// <summary>
		/// ブック情報
		/// </summary>
		CellInfo	bookInfo;
		/// <summary>
		/// Starting point for relative paths in GetCellInfo, with the row and column offsets that
		/// go with it. Clear resets it to the root and both offsets to zero.
		/// </summary>
		CellInfo	currentInfo;
		int			currentRowOffset;
		int			currentColumnOffset;
		/// <summary>
		/// ブックが変更されたかどうかタグ
		/// </summary>
		bool		isModify;
		/// <summary>
		/// 参照するデータソース
		/// </summary>
		DataSet		dataSet;
		/// <summary>
		/// デザイナファイル名
		/// </summary>
		string		designFileName;
		/// <summary>
		/// フォーム部品名
		/// </summary>
		string		componentName;
		/// <summary>
		/// データセット名
		/// </summary>
		string		dataSetName;
		/// <summary>
		/// 繰り返しのカウンタ変数名
		/// </summary>
		string		counterName	= "row";
		/// <summary>
		/// キーワード
		/// </summary>
		string		keyword		= "**";
		/// <summary>
		/// コードから生成したエクセルファイルの種類
		/// </summary>
		FileType	fileType;
		/// <summary>
		/// コードから生成したエクセルファイルの開き方
		/// </summary>
		OpenType	openType	= OpenType.Overlay;
		/// <summary>
		/// コードから生成したエクセルファイルのバージョン
		/// </summary>
		Version		version		= Version.ver2010;
		/// <summary>
		/// コードから生成したエクセルファイルのシート数
		/// </summary>
		int			sheetCount	= 3;
	
		/// <summary>
		/// 出力するファイル名
		/// </summary>
		string		fileName;
		string		templateName;
		/// <summary>
		/// 埋め込み切替変数
		/// </summary>
		string		embedVariable;
		/// <summary>
		/// コードから生成したエクセルファイルを閉じるかどうか
		/// </summary>
		bool		closeBook	= true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public	Designer(
		)
		{
			// Clear runs here so bookInfo exists before any property is used; the DataSource
			// setter dereferences bookInfo.CellValue and would fail on a null root.
			Clear();
		}

		/// <summary>
		/// コードから生成したエクセルファイル名
		/// </summary>
		public string	ExcelFileName {
			get	{	return excelFileName;	}
			set	{	excelFileName = value;	}
		}

		/// <summary>
		/// デザイナファイル名
		/// </summary>
		public string	FileName {
			// Backs onto designFileName, which SaveFile also sets after a successful write; the
			// fileName field belongs to OpenFileName instead.
			get	{	return designFileName;	}
			set	{	designFileName = value;	}
		}

		/// <summary>
		/// キーワード
		/// </summary>
		public string	Keyword {
			get	{	return keyword;			}
			set	{	keyword = value;		}
		}

		/// <summary>
		/// ブック情報
		/// </summary>
		public CellInfo BookInfo {
			get	{	return bookInfo;		}
			set	{	bookInfo = value;		}
		}

		/// <summary>
		/// ブックが変更されたかどうかタグ
		/// </summary>
		public bool Modify {
			get	{	return isModify;						}
			set	{	isModify = value;						}
		}

		/// <summary>
		/// 参照するデータソース
		/// </summary>
		public DataSet DataSource {
			get	{	return dataSet;							}
			set	{
				dataSet = value;
				// Only the root node is updated here. Nodes created later by LoadCellInfo pick up
				// the field themselves, but nodes already in the tree keep whatever data set they
				// had.
				bookInfo.CellValue.DataSource = dataSet;
			}
		}

		/// <summary>
		/// Visual Basic .NET と C#の選択肢
		/// </summary>
		public Language Language {
			get	{	return language;						}
			set	{	language = value;						}
		}

		/// <summary>
		/// データセット名
		/// </summary>
		public string DataSetName {
			get	{	return dataSetName;						}
			set	{	dataSetName = value;					}
		}

		/// <summary>
		/// フォーム部品名
		/// </summary>
		public string ComponentName {
			get	{	return componentName;					}
			set	{	componentName = value;					}
		}

		/// <summary>
		/// コードから生成したエクセルファイルの種類
		/// </summary>
		public FileType FileType {
			get	{	return fileType;						}
			set	{	fileType = value;						}
		}

		/// <summary>
		/// 繰り返しのカウンタ変数名
		/// </summary>
		public string CounterName {
			get	{	return counterName;						}
			set	{	counterName = value;					}
		}

		/// <summary>
		/// コードから生成したエクセルファイルの開き方
		/// </summary>
		public OpenType OpenType {
			get	{	return openType;						}
			set	{	openType = value;						}
		}

		/// <summary>
		/// コードから生成したエクセルファイルのバージョン
		/// </summary>
		public Version Version {
			get	{	return version;							}
			set	{	version = value;						}
		}

		/// <summary>
		/// コードから生成したエクセルファイルのシート数
		/// </summary>
		public int SheetCount {
			get	{	return sheetCount;						}
			set	{	sheetCount = value;						}
		}

		/// <summary>
		/// 出力するファイル名
		/// </summary>
		public string OpenFileName {
			get	{	return fileName;						}
			set	{	fileName = value;						}
		}

		/// <summary>
		/// 探査テンプレート名
		/// </summary>
		public string TemplateName {
			get	{	return templateName;					}
			set	{	templateName = value;					}
		}

		/// <summary>
		/// 埋め込み切替変数
		/// </summary>
		public string EmbedVariableName {
			get	{	return embedVariable;					}
			set	{	embedVariable = value;					}
		}

		/// <summary>
		/// コードから生成したエクセルファイルを閉じるかどうか
		/// </summary>
		public bool CloseBook {
			get	{	return closeBook;						}
			set	{	closeBook = value;						}
		}
		/// <summary>
		/// ライブラリの状態を初期化
		/// </summary>
		public void Clear(
		)
		{
			// The tree and the path-lookup position are rebuilt from scratch, but an existing data
			// set is kept, so a data source assigned before Clear or LoadFile survives them.
			excelFileName	= "";
			bookInfo = new CellInfo();
			currentInfo = bookInfo;
			currentRowOffset = 0;
			currentColumnOffset = 0;
			if(dataSet == null){
				dataSet = new DataSet();
			}
			// The new root shares the data set, as the DataSource setter makes it.
			bookInfo.CellValue.DataSource = dataSet;
		}

		/// <summary>
		/// デザイナファイルの読み込み
		/// </summary>
		public void LoadFile(
			string	fileName
		)
		{
			// The old tree is discarded before reading starts, so a failed read leaves whatever
			// nodes were read before the error rather than the previous design.
			Clear();
			using(XmlTextReader	reader = new XmlTextReader(fileName)){
				// With no resolver the reader does not fetch external resources, such as DTDs,
				// that the file refers to.
				reader.XmlResolver = null;
				try{
					// Skips everything before the first BookInfo element. LoadCellInfo then fills
					// the existing root in place and stops at that element's end tag, so any
					// content after it is never read.
					while(reader.Read()){
						if(reader.NodeType == XmlNodeType.Element && reader.Name == "BookInfo"){
							LoadCellInfo(reader, bookInfo);
							break;
						}
					}
				}catch(Exception e){
					// Any failure inside the loop, including format errors from the int, bool and
					// float parsing in LoadCellInfo, reaches the caller wrapped in this single
					// exception type.
					throw new ApplicationException("コードデザイナファイルの読み込みに失敗しました", e);
				}
			}
		}
		/// <summary>
		/// デザイナファイルの書き込み
		/// </summary>
		public void SaveFile(
			string	saveFileName
		)
		{
			// A UTF8Encoding built with no arguments writes no byte order mark;
			// WriteStartDocument(true) adds standalone="yes" to the declaration.
			using(XmlTextWriter	writer = new XmlTextWriter(saveFileName, new UTF8Encoding())){
				try{
					writer.Formatting = Formatting.Indented;
					writer.Indentation = 4;
					writer.WriteStartDocument(true);
					// The root is forced to BookInfo so SaveCellInfo writes the BookInfo element
					// with the ExcelFile entry and labels the first level of children as sheets.
					bookInfo.InfoKind = InfoKind.BookInfo;
					SaveCellInfo(writer, bookInfo);
				}catch(Exception e){
					throw new ApplicationException("コードデザイナファイルの保存に失敗しました", e);
				}
				// Reached only when the write did not throw, so the stored designer file name
				// never points at a file that failed to save.
				designFileName = saveFileName;
			}
		}
		/// <summary>
		/// コードの取得
		/// </summary>
		public	string	GetCode(
			string	componentName,
			string	dataSetName,
			string	counterName,
			bool	basic
		)
		{
			// The counter declaration is emitted only when a counter name is given. With an empty
			// name nothing is declared, and GenerateCode indexes rows with the name row instead.
			// Example: counterName "idx" in C# gives "int idx = 0;" followed by CRLF.
			string	code = "";
			if(counterName.Length != 0){
				if(basic){
					code	= string.Format("Dim {0} As Integer = 0\r\n", counterName);
				}else{
					code	= string.Format("int {0} = 0;\r\n", counterName);
				}
			}
			// Uses the arguments, not the ComponentName, DataSetName or CounterName properties.
			// Generation starts at the root with no enclosing repeat and indentation level 0.
			code	+= GenerateCode(bookInfo, componentName, dataSetName, counterName, basic, RepeatType.なし, 0);
			return	code;
		}
		//--------------------------------------------------------------
		private void LoadCellInfo(
			XmlTextReader	reader,
			CellInfo		cellInfo
		)
		{
			// Font name is per call, so each node starts from the default name. A FontName element
			// must come before FontSize and FontStyle, because those build the Font from whatever
			// name has been read so far; SaveCellInfo writes them in that order.
			string			fontName = "MS UI Gothic";
			// Remembers the last border container element seen (BoxInfo or one of the six line
			// elements). BorderStyle, BorderColor and FixedBorderColor share names across all of
			// them, so this decides which object a value goes to.
			string			elementName	= "";

			// Each call consumes the reader up to the end tag of the structural element it was
			// called for. Nested BookInfo, SheetInfo or CellInfo elements recurse, so the call
			// stack mirrors the nesting in the file.
			while(reader.Read()){
				switch(reader.NodeType){
				case XmlNodeType.Element:
					switch(reader.Name){
					case "BookInfo":
					case "SheetInfo":
					case "CellInfo":
					{
						CellInfo	childInfo = new CellInfo();
						// A node's kind comes from nesting, not from the file: children of a
						// BookInfo node become sheets and anything deeper becomes a cell. The
						// root's own kind is whatever CellInfo's constructor gives it.
						childInfo.InfoKind = cellInfo.InfoKind == InfoKind.BookInfo ? InfoKind.SheetInfo : InfoKind.CellInfo;
						childInfo.CellValue.DataSource = dataSet;
						LoadCellInfo(reader, childInfo);
						// Added only after its own subtree has been read, so children keep their
						// file order and a child is complete when it joins the list.
						cellInfo.CellInfoes.Add(childInfo);
						break;
					}
					// Stored on the designer whichever node the element appears in; SaveCellInfo
					// writes it only inside the root.
					case "ExcelFile":
						excelFileName = reader.ReadString();
						break;
					case "Id":
						cellInfo.ID = reader.ReadString();
						break;

					case "StartRowIndex":
						// int.Parse throws on empty or non-numeric text, which LoadFile turns into
						// its load-failure exception.
						cellInfo.CellPosition.StartRowIndex = int.Parse(reader.ReadString());
						break;
					case "StartColumnIndex":
						cellInfo.CellPosition.StartColumnIndex = int.Parse(reader.ReadString());
						break;
					case "EndRowIndex":
						cellInfo.CellPosition.EndRowIndex = int.Parse(reader.ReadString());
						break;
					case "EndColumnIndex":
						cellInfo.CellPosition.EndColumnIndex = int.Parse(reader.ReadString());
						break;
					case "RangeCell":
						// bool.Parse accepts the "True"/"False" text that bool.ToString writes in
						// SaveCellInfo, ignoring case.
						cellInfo.CellPosition.RangeCell = bool.Parse(reader.ReadString());
						break;

					case "CellType":
						// Casting an int to an enum does not check the range, so an unknown number
						// is kept as an undefined CellType value.
						cellInfo.CellType = (CellType)int.Parse(reader.ReadString());
						break;

					case "DisplayMember":
						cellInfo.CellValue.DisplayMember = reader.ReadString();
						break;
					case "DataType":
						cellInfo.CellValue.DataType = (DataType)int.Parse(reader.ReadString());
						break;
					case "CellComment":
						cellInfo.CellValue.Comment = reader.ReadString();
						break;

					case "RepeatType":
						cellInfo.RepeatInfo.RepeatType = (RepeatType)int.Parse(reader.ReadString());
						break;
					case "RepeatTimes":
						cellInfo.RepeatInfo.RepeatTimes = int.Parse(reader.ReadString());
						break;
					case "RepeatLength":
						cellInfo.RepeatInfo.RepeatLength = int.Parse(reader.ReadString());
						break;
					case "RepeatCondition":
						cellInfo.RepeatInfo.RepeatCondition = (RepeatCondition)int.Parse(reader.ReadString());
						break;
					case "RepeatComment":
						cellInfo.RepeatInfo.Comment = reader.ReadString();
						break;

					case "Format":
						cellInfo.Format = reader.ReadString();
						break;
					case "FontName":
						fontName = reader.ReadString();
						break;
					case "FontSize":
						// Builds the font with the default style, using the name read so far.
						// Example: FontName "Arial" then FontSize "11" gives an 11-point Arial.
						cellInfo.FontInfo.Font = new Font(fontName, float.Parse(reader.ReadString()));
						break;
					case "FontStyle":
					{
						// The designer's own style value is mapped to System.Drawing flags by
						// exact match; values other than Bold, Italic and BoldItalic leave the
						// style Regular. The size comes from the Font already set, so FontSize
						// must have been read first.
						cellInfo.FontInfo.FontStyle = (FontStyle)int.Parse(reader.ReadString());
						System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
						if(cellInfo.FontInfo.FontStyle == FontStyle.Bold){
							fontStyle |= System.Drawing.FontStyle.Bold;
						}
						if(cellInfo.FontInfo.FontStyle == FontStyle.Italic){
							fontStyle |= System.Drawing.FontStyle.Italic;
						}
						if(cellInfo.FontInfo.FontStyle == FontStyle.BoldItalic){
							fontStyle |= System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
						}
						cellInfo.FontInfo.Font = new Font(fontName, cellInfo.FontInfo.Font.Size, fontStyle);
						break;
					}
					case "FontULine":
						cellInfo.FontInfo.FontULine = (FontULine)int.Parse(reader.ReadString());
						break;
					case "Apply":
						cellInfo.FontInfo.Apply = bool.Parse(reader.ReadString());
						break;

					// The BoxInfo element only sets the border context; its BoxType child is read
					// directly, and its border values are routed through elementName.
					case "BoxInfo":
						elementName = reader.Name;
						break;

					case "BoxType":
						cellInfo.BoxInfo.BoxType = (BoxType)int.Parse(reader.ReadString());
						break;

					// The six line elements likewise only set the context for the border values
					// that follow inside them.
					case "LineLeft":
					case "LineTop":
					case "LineRight":
					case "LineBottom":
					case "LineLeftUp":
					case "LineRightUp":
						elementName = reader.Name;
						break;
					case "BorderStyle":
						// If no container has been seen yet, elementName matches no case and the
						// value's text is left for the outer loop to skip.
						switch(elementName){
						case "BoxInfo":    cellInfo.BoxInfo.BorderStyle    = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineLeft":   cellInfo.LineLeft.BorderStyle   = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineTop":    cellInfo.LineTop.BorderStyle    = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineRight":  cellInfo.LineRight.BorderStyle  = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineBottom": cellInfo.LineBottom.BorderStyle = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineLeftUp": cellInfo.LineLeftUp.BorderStyle = (BorderStyle)int.Parse(reader.ReadString());	break;
						case "LineRightUp":cellInfo.LineRightUp.BorderStyle= (BorderStyle)int.Parse(reader.ReadString());	break;
						}
						break;
					case "BorderColor":
						switch(elementName){
						// Border colours go straight through Color.FromArgb. A value of 0
						// therefore becomes transparent black, not Color.Empty as GetColor would
						// give. Example: "-16777216" gives opaque black.
						case "BoxInfo":		cellInfo.BoxInfo.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineLeft":	cellInfo.LineLeft.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineTop":		cellInfo.LineTop.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineRight":	cellInfo.LineRight.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineBottom":	cellInfo.LineBottom.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineLeftUp":	cellInfo.LineLeftUp.BorderColor	= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						case "LineRightUp":	cellInfo.LineRightUp.BorderColor= Color.FromArgb(int.Parse(reader.ReadString()));	break;
						}
						break;
					case "FixedBorderColor":
						switch(elementName){
						case "BoxInfo":		cellInfo.BoxInfo.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineLeft":	cellInfo.LineLeft.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineTop":		cellInfo.LineTop.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineRight":	cellInfo.LineRight.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineBottom":	cellInfo.LineBottom.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineLeftUp":	cellInfo.LineLeftUp.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());	break;
						case "LineRightUp":	cellInfo.LineRightUp.FixedBorderColor = (xlColor)int.Parse(reader.ReadString());break;
						}
						break;

					case "PatternStyle":
						// Pattern colours go through GetColor, so a stored 0 comes back as an
						// empty colour.
						cellInfo.PatternInfo.PatternStyle	= (PatternStyle)int.Parse(reader.ReadString());	break;
					case "ForeColor":
						cellInfo.PatternInfo.ForeColor = GetColor(reader.ReadString());	break;
					case "BackColor":
						cellInfo.PatternInfo.BackColor = GetColor(reader.ReadString());	break;
					case "FixedForeColor":
						cellInfo.PatternInfo.FixedForeColor	= (xlColor)int.Parse(reader.ReadString());		break;
					case "FixedBackColor":
						cellInfo.PatternInfo.FixedBackColor	= (xlColor)int.Parse(reader.ReadString());		break;

					case "HorizontalAlignment":
						cellInfo.HorizontalAlignment = (HorizontalAlignment)int.Parse(reader.ReadString());	break;
					case "VerticalAlignment":
						cellInfo.VerticalAlignment = (VerticalAlignment)int.Parse(reader.ReadString());		break;
					case "Orientation":
						cellInfo.Orientation = (Orientation)int.Parse(reader.ReadString());					break;
					case "WrapText":
						cellInfo.WrapText = bool.Parse(reader.ReadString());								break;
					case "ShrinkToFit":
						cellInfo.ShrinkToFit = bool.Parse(reader.ReadString());								break;
					case "MergeCells":
						cellInfo.MergeCells = bool.Parse(reader.ReadString());								break;
					}
					break;
				// Only the end of a structural element ends the call. Wrapper elements such as
				// Position, CellValue, Repeat or FontInfo match no case, so their leaf children
				// are read at this node's level.
				case XmlNodeType.EndElement:
					if(reader.Name == "BookInfo" || reader.Name == "SheetInfo" || reader.Name == "CellInfo")
						return;
					break;
				}
			}
		}

		private void SaveCellInfo(
			XmlTextWriter	writer,
			CellInfo		cellInfo
		)
		{
			// Only the root opens its element with a namespace and writes ExcelFile; sheet and
			// cell elements take their name from the node's kind.
			if(cellInfo.InfoKind == InfoKind.BookInfo){
				writer.WriteStartElement("BookInfo", "http://www.vendor.example/excelcreator/codedesigner");
				writer.WriteElementString("ExcelFile", excelFileName);
			}else{
				writer.WriteStartElement(cellInfo.InfoKind == InfoKind.SheetInfo ? "SheetInfo" : "CellInfo");
			}
			// Id and the Position and CellValue groups are written for each node, even when empty.
			// The loader ignores the wrapper names and reads the leaves by name.
			writer.WriteElementString("Id", cellInfo.ID);

			writer.WriteStartElement("Position");
			writer.WriteElementString("StartRowIndex", cellInfo.CellPosition.StartRowIndex.ToString());
			writer.WriteElementString("StartColumnIndex", cellInfo.CellPosition.StartColumnIndex.ToString());
			writer.WriteElementString("EndRowIndex", cellInfo.CellPosition.EndRowIndex.ToString());
			writer.WriteElementString("EndColumnIndex", cellInfo.CellPosition.EndColumnIndex.ToString());
			writer.WriteElementString("RangeCell", cellInfo.CellPosition.RangeCell.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("CellValue");
			writer.WriteElementString("DisplayMember", cellInfo.CellValue.DisplayMember);
			writer.WriteElementString("DataType", ((int)cellInfo.CellValue.DataType).ToString());
			writer.WriteElementString("CellComment", cellInfo.CellValue.Comment);
			writer.WriteEndElement();

			writer.WriteElementString("CellType", ((int)cellInfo.CellType).ToString());

			// The Repeat group is written only for repeating nodes; on load, a missing group
			// leaves the CellInfo defaults in place.
			if(cellInfo.RepeatInfo.RepeatType != RepeatType.なし){
				writer.WriteStartElement("Repeat");
				writer.WriteElementString("RepeatType", ((int)cellInfo.RepeatInfo.RepeatType).ToString());
				writer.WriteElementString("RepeatTimes", cellInfo.RepeatInfo.RepeatTimes.ToString());
				writer.WriteElementString("RepeatLength", cellInfo.RepeatInfo.RepeatLength.ToString());
				writer.WriteElementString("RepeatCondition", ((int)cellInfo.RepeatInfo.RepeatCondition).ToString());
				writer.WriteElementString("RepeatComment", cellInfo.RepeatInfo.Comment);
				writer.WriteEndElement();
			}
			writer.WriteElementString("Format", cellInfo.Format);

			// Font settings are written only when Apply is set, so Apply appears in the file only
			// as True.
			if(cellInfo.FontInfo.Apply){
				writer.WriteStartElement("FontInfo");
				writer.WriteElementString("FontName", cellInfo.FontInfo.Font.Name);
				writer.WriteElementString("FontSize", cellInfo.FontInfo.Font.Size.ToString());
				writer.WriteElementString("FontStyle", ((int)cellInfo.FontInfo.FontStyle).ToString());
				writer.WriteElementString("FontULine", ((int)cellInfo.FontInfo.FontULine).ToString());
				writer.WriteElementString("Apply", cellInfo.FontInfo.Apply.ToString());
				writer.WriteEndElement();
			}

			// Box and line groups are written only when a style is chosen. Each container element
			// is opened before its values so the loader's elementName routes them to the right
			// border.
			if(cellInfo.BoxInfo.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("BoxInfo");
				writer.WriteElementString("BoxType", ((int)cellInfo.BoxInfo.BoxType).ToString());
				writer.WriteElementString("BorderStyle", ((int)cellInfo.BoxInfo.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.BoxInfo.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.BoxInfo.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			if(cellInfo.LineLeft.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineLeft");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineLeft.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineLeft.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineLeft.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			if(cellInfo.LineTop.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineTop");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineTop.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineTop.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineTop.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			if(cellInfo.LineRight.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineRight");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineRight.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineRight.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineRight.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			if(cellInfo.LineBottom.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineBottom");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineBottom.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineBottom.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineBottom.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			if(cellInfo.LineLeftUp.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineLeftUp");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineLeftUp.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineLeftUp.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineLeftUp.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}
			if(cellInfo.LineRightUp.BorderStyle != BorderStyle.設定しない){
				writer.WriteStartElement("LineRightUp");
				writer.WriteElementString("BorderStyle", ((int)cellInfo.LineRightUp.BorderStyle).ToString());
				writer.WriteElementString("BorderColor", cellInfo.LineRightUp.BorderColor.ToArgb().ToString());
				writer.WriteElementString("FixedBorderColor", ((int)cellInfo.LineRightUp.FixedBorderColor).ToString());
				writer.WriteEndElement();
			}

			// Pattern colours are stored as signed ARGB integers. Example: opaque red is written
			// as -65536.
			if(cellInfo.PatternInfo.PatternStyle != PatternStyle.塗りつぶしなし){
				writer.WriteStartElement("PatternInfo");
				writer.WriteElementString("PatternStyle", ((int)cellInfo.PatternInfo.PatternStyle).ToString());
				writer.WriteElementString("ForeColor", cellInfo.PatternInfo.ForeColor.ToArgb().ToString());
				writer.WriteElementString("BackColor", cellInfo.PatternInfo.BackColor.ToArgb().ToString());
				writer.WriteElementString("FixedForeColor", ((int)cellInfo.PatternInfo.FixedForeColor).ToString());
				writer.WriteElementString("FixedBackColor", ((int)cellInfo.PatternInfo.FixedBackColor).ToString());
				writer.WriteEndElement();
			}

			writer.WriteElementString("HorizontalAlignment", ((int)cellInfo.HorizontalAlignment).ToString());
			writer.WriteElementString("VerticalAlignment", ((int)cellInfo.VerticalAlignment).ToString());
			writer.WriteElementString("Orientation", ((int)cellInfo.Orientation).ToString());
			writer.WriteElementString("WrapText", cellInfo.WrapText.ToString());
			writer.WriteElementString("ShrinkToFit", cellInfo.ShrinkToFit.ToString());
			writer.WriteElementString("MergeCells", cellInfo.MergeCells.ToString());
			// Written as the enum name, but LoadCellInfo never reads it; kinds are rebuilt from
			// nesting on load.
			writer.WriteElementString("InfoKind", cellInfo.InfoKind.ToString());

			foreach(CellInfo childInfo in cellInfo.CellInfoes){
				// Saving overwrites the kind of each child in the tree itself: the first level
				// under the root becomes SheetInfo and anything deeper CellInfo.
				childInfo.InfoKind = cellInfo.InfoKind == InfoKind.BookInfo ? InfoKind.SheetInfo : InfoKind.CellInfo;
				SaveCellInfo(writer, childInfo);
			}
			// Closes this node's element only after all children are written, so the XML nesting
			// follows the tree.
			writer.WriteEndElement();
		}

		/// <summary>
		/// SaveCellInfo writes an empty colour as ARGB 0, so 0 reads back as an empty colour.
		/// </summary>
		private Color GetColor(
			string	argb
		)
		{
			// Parses the signed ARGB integer SaveCellInfo wrote. Example: "0" gives Color.Empty
			// and "-65536" gives opaque red. Non-numeric text throws.
			int		value = int.Parse(argb);
			return	value == 0 ? Color.Empty : Color.FromArgb(value);
		}

		private string GetTableName(
			string	displayMember
		)
		{
			// Splits at the first dot. Example: "Orders.Amount" gives "Orders"; a member with no
			// dot gives an empty table name.
			string	tableName = "";
			int		pos = displayMember.IndexOf(".");
			if(pos >= 0){
				tableName = displayMember.Substring(0, pos);
			}
			return	tableName;
		}

		private string GetFieldName(
			string	displayMember
		)
		{
			// Takes everything after the first dot. Example: "a.b.c" gives "b.c"; with no dot the
			// result is empty.
			string	fieldName = "";
			int		pos = displayMember.IndexOf(".");
			if(pos >= 0){
				fieldName = displayMember.Substring(pos + 1, displayMember.Length - pos - 1);
			}
			return	fieldName;
		}

		/// <summary>
		/// 再帰的にコードを生成
		/// </summary>
		private string GenerateCode(
			CellInfo	cellInfo,
			string		componentName,
			string		dataSetName,
			string		counterName,
			bool		basic,
			RepeatType	repeatType,
			int			level
		)
		{
			// Library enum values are written fully qualified with this namespace prefix, and each
			// nesting level indents by four spaces.
			string		code = "";
			string		xlsLib = "JalvoRia.ExcelCreator.";
			string		indent = new string(' ', 4 * level);
			// Only cell nodes emit statements. Book and sheet nodes just pass through to their
			// children at the same level with no repeat offset.
			switch(cellInfo.InfoKind){
			case InfoKind.CellInfo:
			{
				string	cell = "";
				switch(cellInfo.CellType){
				// A loop offset is added only when the parent repeats. The loop variable letter is
				// (char)(0x069 + level - 1): a child at level 1 uses i, at level 2 uses j. A
				// vertical repeat puts it in the second offset slot, as in Cell("B2", 0, i), and a
				// horizontal repeat in the first, as in Cell("B2", i, 0).
				case CellType.A1形式:
					cell = string.Format(".Cell(\"{0}\"", cellInfo.CellPosition.ToString());
					if(repeatType == RepeatType.縦方向){
						cell	+= string.Format(", 0, {0}", (char)(0x069 + level - 1));
					}else if(repeatType == RepeatType.横方向){
						cell	+= string.Format(", {0}, 0", (char)(0x069 + level - 1));
					}
					cell	+= ")";
					break;
				case CellType.座標:
					// Single-cell coordinates take column then row and accept the loop offset. The
					// four-value range form below gets no offset even inside a repeat.
					if(!cellInfo.CellPosition.RangeCell){
						cell	= string.Format(".Pos({0}, {1}",
							cellInfo.CellPosition.StartColumnIndex,
							cellInfo.CellPosition.StartRowIndex
						);
						if(repeatType == RepeatType.縦方向){
							cell	+= string.Format(", 0, {0}", (char)(0x069 + level - 1));
						}else if(repeatType == RepeatType.横方向){
							cell	+= string.Format(", {0}, 0", (char)(0x069 + level - 1));
						}
						cell	+= ")";
					}else{
						cell	= string.Format(".Pos({0}, {1}, {2}, {3})",
							cellInfo.CellPosition.StartColumnIndex,
							cellInfo.CellPosition.StartRowIndex,
							cellInfo.CellPosition.EndColumnIndex,
							cellInfo.CellPosition.EndRowIndex
						);
					}
					break;
				default:
					cell = string.Format(".Cell(\"{0}\"", cellInfo.ID);		// 変数式は、セルの変数名で参照する
					if(repeatType == RepeatType.縦方向){
						cell	+= string.Format(", 0, {0}", (char)(0x069 + level - 1));
					}else if(repeatType == RepeatType.横方向){
						cell	+= string.Format(", {0}, 0", (char)(0x069 + level - 1));
					}
					cell	+= ")";
					break;
				}

				// A value assignment is emitted when a data field is bound or the type is コメント. In
				// the コメント case with no field, the comment text is inserted as the right-hand side
				// exactly as typed.
				if(!string.IsNullOrEmpty(cellInfo.CellValue.DisplayMember) || cellInfo.CellValue.DataType == DataType.コメント){
					if(!string.IsNullOrEmpty(cellInfo.CellValue.DisplayMember)){
						string	target;
						if(basic){
							// VB indexes with parentheses and C# with brackets. Example: data set
							// "ds", member "Orders.Amount", counter "row" in C# gives
							// ds.Tables["Orders"].Rows[row]["Amount"].
							target	= string.Format("{0}.Tables(\"{1}\").Rows({2})(\"{3}\")",
													dataSetName,
													GetTableName(cellInfo.CellValue.DisplayMember),
													counterName.Length != 0 ? counterName : "row",
													GetFieldName(cellInfo.CellValue.DisplayMember)
							);
						}else{
							target	= string.Format("{0}.Tables[\"{1}\"].Rows[{2}][\"{3}\"]",
													dataSetName,
													GetTableName(cellInfo.CellValue.DisplayMember),
													counterName.Length != 0 ? counterName : "row",
													GetFieldName(cellInfo.CellValue.DisplayMember)
							);
						}

						// Text and unset types assign .Str via ToString; integer, real and date
						// types convert explicitly; automatic and comment types assign the raw
						// object.
						switch(cellInfo.CellValue.DataType){
						case DataType.文字列:
						case DataType.未設定:
							code	+= indent + componentName + cell + ".Str = (" + target + ").ToString()";
							break;
						case DataType.整数:
							code	+= indent + componentName + cell + ".Value = System.Convert.ToInt32(" + target + ")";
							break;
						case DataType.実数:
							code	+= indent + componentName + cell + ".Value = System.Convert.ToDouble(" + target + ")";
							break;
						case DataType.日付:
							code	+= indent + componentName + cell + ".Value = System.Convert.ToDateTime(" + target + ")";
							break;
						case DataType.自動:
						case DataType.コメント:
							code	+= indent + componentName + cell + ".Value = " + target;
							break;
						}
						// Statements end with a semicolon only in C#, and each statement ends with
						// CRLF.
						if(!basic){
							code	+= ";";
						}
					}else{
						code	+= indent + componentName + cell + ".Value = " + cellInfo.CellValue.Comment;
						if(!basic){
							code	+= ";";
						}
					}
					code	+= "\r\n";
				}

				// Format is tested with Length, so it must not be null here; a loaded file always
				// supplies a string for it.
				if(cellInfo.Format.Length != 0){
					code	+= indent + componentName + cell + ".Attr.Format = \"" + cellInfo.Format + "\"";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}

				if(cellInfo.FontInfo.Apply){
					code	+= indent + componentName + cell + ".Attr.FontName = \"" + cellInfo.FontInfo.Font.Name + "\"";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";

					code	+= indent + componentName + cell + ".Attr.FontPoint = " + cellInfo.FontInfo.Font.Size;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";

					// The generated member name is the designer enum value's name, so FontStyle
					// and FontULine names must match the library's enum member names.
					string	fontStyle = xlsLib + "FontStyle." + cellInfo.FontInfo.FontStyle.ToString();
					code	+= indent + componentName + cell + ".Attr.FontStyle = " + fontStyle;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";

					string	fontULine = xlsLib + "FontULine." + cellInfo.FontInfo.FontULine.ToString();
					code	+= indent + componentName + cell + ".Attr.FontULine = " + fontULine;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}

				if(cellInfo.BoxInfo.BorderStyle != BorderStyle.設定しない){
					string	boxType = "";
					switch(cellInfo.BoxInfo.BoxType){
					case BoxType.箱型:
						boxType = xlsLib + "BoxType.Box";
						break;
					case BoxType.格子線:
						boxType = xlsLib + "BoxType.Ltc";
						break;
					case BoxType.上横線:
						boxType = xlsLib + "BoxType.Over";
						break;
					case BoxType.下横線:
						boxType = xlsLib + "BoxType.Under";
						break;
					case BoxType.左縦線:
						boxType = xlsLib + "BoxType.Left";
						break;
					case BoxType.右縦線:
						boxType = xlsLib + "BoxType.Right";
						break;
					}
					// GetLineArgument adds the line style and colour arguments after the box type.
					boxType	+= ", " + GetLineArgument(cellInfo.BoxInfo);
					code	+= indent + componentName + cell + ".Attr.Box(" + boxType + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineLeft.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineLeft(" + GetLineArgument(cellInfo.LineLeft) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineTop.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineTop(" + GetLineArgument(cellInfo.LineTop) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineRight.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineRight(" + GetLineArgument(cellInfo.LineRight) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineBottom.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineBottom(" + GetLineArgument(cellInfo.LineBottom) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineLeftUp.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineLeftUp(" + GetLineArgument(cellInfo.LineLeftUp) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.LineRightUp.BorderStyle != BorderStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.LineRightUp(" + GetLineArgument(cellInfo.LineRightUp) + ")";
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}

				// No pattern code is emitted for the no-fill or not-set styles, and the colour
				// lines below depend on the pattern being emitted.
				if(cellInfo.PatternInfo.PatternStyle != PatternStyle.塗りつぶしなし && cellInfo.PatternInfo.PatternStyle != PatternStyle.設定しない){
					code	+= indent + componentName + cell + ".Attr.Pattern = ";
					string	patternStyle = "";
					switch(cellInfo.PatternInfo.PatternStyle){
					case PatternStyle.塗りつぶし:			patternStyle = xlsLib + "Pattern.Solid";			break;
					case PatternStyle.灰色50:				patternStyle = xlsLib + "Pattern.MediumGray";		break;
					case PatternStyle.灰色75:				patternStyle = xlsLib + "Pattern.DarkGray";			break;
					case PatternStyle.灰色25:				patternStyle = xlsLib + "Pattern.LightGray";		break;
					case PatternStyle.横縞:					patternStyle = xlsLib + "Pattern.DarkHorizontal";	break;
					case PatternStyle.縦縞:					patternStyle = xlsLib + "Pattern.DarkVertical";		break;
					case PatternStyle.右下がり斜線縞:		patternStyle = xlsLib + "Pattern.DarkDown";			break;
					case PatternStyle.左下がり斜線縞:		patternStyle = xlsLib + "Pattern.DarkUp";			break;
					case PatternStyle.左下がり斜線格子:		patternStyle = xlsLib + "Pattern.DarkGrid";			break;
					case PatternStyle.極太線左下がり斜線格子:	patternStyle = xlsLib + "Pattern.DarkTrellis";		break;
					case PatternStyle.実線横縞:				patternStyle = xlsLib + "Pattern.LightHorizontal";	break;
					case PatternStyle.実線縦縞:				patternStyle = xlsLib + "Pattern.LightVertical";	break;
					case PatternStyle.実線右下がり斜線縞:		patternStyle = xlsLib + "Pattern.LightDown";		break;
					case PatternStyle.実線左下がり斜線縞:		patternStyle = xlsLib + "Pattern.LightUp";			break;
					case PatternStyle.実線横格子:				patternStyle = xlsLib + "Pattern.LightGrid";		break;
					case PatternStyle.実線左下がり斜線格子:	patternStyle = xlsLib + "Pattern.LightTrellis";		break;
					case PatternStyle.灰色125:				patternStyle = xlsLib + "Pattern.Gray125";			break;
					case PatternStyle.灰色0625:				patternStyle = xlsLib + "Pattern.Gray0625";			break;
					}
					code	+= patternStyle;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";

					// For xls files only palette colours are emitted. For xlsx a palette colour
					// uses BackColor2, otherwise a non-empty custom colour uses BackColor with its
					// red, green and blue; alpha is dropped, and the output names Color
					// unqualified.
					if(fileType == FileType.xls && cellInfo.PatternInfo.FixedBackColor != xlColor.None){
						code	+= indent + componentName + cell + ".Attr.BackColor = ";
						code	+= xlsLib + "xlColor." + cellInfo.PatternInfo.FixedBackColor.ToString();
						if(!basic){
							code	+= ";";
						}
						code	+= "\r\n";
					}else if(fileType == FileType.xlsx){
						if(cellInfo.PatternInfo.FixedBackColor != xlColor.None){
							code	+= indent + componentName + cell + ".Attr.BackColor2 = ";
							code	+= xlsLib + "xlColor." + cellInfo.PatternInfo.FixedBackColor.ToString();
							if(!basic){
								code	+= ";";
							}
							code	+= "\r\n";
						}else if(!cellInfo.PatternInfo.BackColor.IsEmpty){
							code	+= indent + componentName + cell
								+ ".Attr.BackColor = " + string.Format("Color.FromArgb({0}, {1}, {2})",
								cellInfo.PatternInfo.BackColor.R,
								cellInfo.PatternInfo.BackColor.G,
								cellInfo.PatternInfo.BackColor.B
							);
							if(!basic){
								code	+= ";";
							}
							code	+= "\r\n";
						}
					}
					// Foreground colour follows the same xls/xlsx rules as the background above.
					if(fileType == FileType.xls && cellInfo.PatternInfo.FixedForeColor != xlColor.None){
						code	+= indent + componentName + cell + ".Attr.ForeColor = ";
						code	+= xlsLib + "xlColor." + cellInfo.PatternInfo.FixedForeColor.ToString();
						if(!basic){
							code	+= ";";
						}
						code	+= "\r\n";
					}else if(fileType == FileType.xlsx){
						if(cellInfo.PatternInfo.FixedForeColor != xlColor.None){
							code	+= indent + componentName + cell + ".Attr.ForeColor2 = ";
							code	+= xlsLib + "xlColor." + cellInfo.PatternInfo.FixedForeColor.ToString();
							if(!basic){
								code	+= ";";
							}
							code	+= "\r\n";
						}else if(!cellInfo.PatternInfo.ForeColor.IsEmpty){
							code	+= indent + componentName + cell
								+ ".Attr.ForeColor = " + string.Format("Color.FromArgb({0}, {1}, {2})",
								cellInfo.PatternInfo.ForeColor.R,
								cellInfo.PatternInfo.ForeColor.G,
								cellInfo.PatternInfo.ForeColor.B
							);
							if(!basic){
								code	+= ";";
							}
							code	+= "\r\n";
						}
					}
				}
				// Default settings emit nothing: horizontal 標準, vertical 中央揃え, orientation 横書き.
				if(cellInfo.HorizontalAlignment != HorizontalAlignment.標準){
					code	+= indent + componentName + cell + ".Attr.HorizontalAlignment = ";
					string	alignment = "";
					switch(cellInfo.HorizontalAlignment){
					case HorizontalAlignment.左詰め:			alignment = xlsLib + "HorizontalAlignment.Left";			break;
					case HorizontalAlignment.中央揃え:			alignment = xlsLib + "HorizontalAlignment.Center";			break;
					case HorizontalAlignment.右詰め:			alignment = xlsLib + "HorizontalAlignment.Right";			break;
					case HorizontalAlignment.繰り返し:			alignment = xlsLib + "HorizontalAlignment.Fill";			break;
					case HorizontalAlignment.両端揃え:			alignment = xlsLib + "HorizontalAlignment.Justify";			break;
					case HorizontalAlignment.選択範囲内で中央:	alignment = xlsLib + "HorizontalAlignment.CenterContinuous";break;
					case HorizontalAlignment.均等割り付け:		alignment = xlsLib + "HorizontalAlignment.Distributed";		break;
					}
					code	+= alignment;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.VerticalAlignment != VerticalAlignment.中央揃え){
					code	+= indent + componentName + cell + ".Attr.VerticalAlignment = ";
					string	alignment = "";
					switch(cellInfo.VerticalAlignment){
					case VerticalAlignment.上詰め:			alignment = xlsLib + "VerticalAlignment.Top";			break;
					case VerticalAlignment.下詰め:			alignment = xlsLib + "VerticalAlignment.Bottom";		break;
					case VerticalAlignment.両端揃え:		alignment = xlsLib + "VerticalAlignment.Justify";		break;
					case VerticalAlignment.均等割り付け:	alignment = xlsLib + "VerticalAlignment.Distributed";	break;
					}
					code	+= alignment;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.Orientation != Orientation.横書き){
					code	+= indent + componentName + cell + ".Attr.Orientation = ";
					string	alignment = "";
					switch(cellInfo.Orientation){
					case Orientation.縦書き:			alignment = xlsLib + "Orientation.Vert";			break;
					case Orientation.反時計周りに90度回転:alignment = xlsLib + "Orientation.RvTurn90";		break;
					case Orientation.時計周りに90度回転:	alignment = xlsLib + "Orientation.Turn90";			break;
					}
					code	+= alignment;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.WrapText){
					string	trueString = basic ? "True" : "true";
					code	+= indent + componentName + cell + ".Attr.WrapText = " + trueString;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.ShrinkToFit){
					string	trueString = basic ? "True" : "true";
					code	+= indent + componentName + cell + ".Attr.ShrinkToFit = " + trueString;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				// Merging is emitted only for range cells; the flag is ignored on a single cell.
				if(cellInfo.CellPosition.RangeCell && cellInfo.MergeCells){
					string	trueString = basic ? "True" : "true";
					code	+= indent + componentName + cell + ".Attr.MergeCells = " + trueString;
					if(!basic){
						code	+= ";";
					}
					code	+= "\r\n";
				}
				if(cellInfo.RepeatInfo.RepeatType != RepeatType.なし){
					// The loop variable for a repeating node at level L is (char)(0x069 + L), so a
					// level-0 repeat declares i and its children at level 1 refer to i. Example:
					// RepeatTimes 5, RepeatLength 2 in C# gives "for (int i = 0; i < 10; i += 2)",
					// which visits 0, 2, 4, 6 and 8.
					string	variable = ((char)(0x069 + level)).ToString();
					if(!basic){
						string	increment = 
									cellInfo.RepeatInfo.RepeatLength != 1
									? variable + " += " + cellInfo.RepeatInfo.RepeatLength
									: variable + "++";
						code	+= indent + string.Format("for (int {0} = 0; {0} < {1}; {2})\r\n",
												variable,
												cellInfo.RepeatInfo.RepeatTimes * cellInfo.RepeatInfo.RepeatLength,
												increment);
						code	+= indent + "{\r\n";
					}else{
						// VB writes the upper bound inclusively as times*length-1, or 0 when
						// RepeatTimes is 0, and adds Step only when the length is not 1. Example:
						// 5 and 2 give "For i As Integer = 0 To 9 Step 2".
						string	increment = 
									cellInfo.RepeatInfo.RepeatLength != 1
									? " Step " + cellInfo.RepeatInfo.RepeatLength
									: "";
						code	+= indent + string.Format("For {0} As Integer = 0 To {1}{2}\r\n",
												variable,
												cellInfo.RepeatInfo.RepeatTimes == 0
												? 0
												: cellInfo.RepeatInfo.RepeatTimes * cellInfo.RepeatInfo.RepeatLength - 1,
												increment);
					}
					// Children go one level deeper and receive this node's direction, so their
					// cell references carry the loop variable as an offset.
					foreach(CellInfo child in cellInfo.CellInfoes){
						code	+= GenerateCode(child, componentName, dataSetName, counterName, basic, cellInfo.RepeatInfo.RepeatType, level + 1);
					}
					if(!basic){
						code	+= indent + "}\r\n";
					}else{
						code	+= indent + string.Format("Next {0}\r\n", variable);
					}
				}else{
					// Without a repeat, children stay at the same level and get no offset, even
					// when this node is itself inside a loop, so only the direct children of a
					// repeating node are offset.
					foreach(CellInfo child in cellInfo.CellInfoes){
						code	+= GenerateCode(child, componentName, dataSetName, counterName, basic, RepeatType.なし, level);
					}
				}
				break;
			}
			default:
				foreach(CellInfo child in cellInfo.CellInfoes){
					code	+= GenerateCode(child, componentName, dataSetName, counterName, basic, RepeatType.なし, level);
				}
				break;
			}
			return	code;
		}

		/// <summary>
		/// 名前文字列から参照するセル情報と親セル情報との行オフセット、列オフセットを取得
		/// </summary>
		private CellInfo GetCellInfo(
			string	path,
			out int	rowOffset,
			out int	columnOffset
		)
		{
			// Resolves a slash-separated path of cell IDs. A leading slash starts from the root
			// with zero offsets; otherwise the search starts from the current node and its
			// offsets. Example: "/Sheet1/Total" finds the root's child Sheet1, then its child
			// Total.
			List<Variable>	variables = GetVariables(path);
			int				startVariable = 0;
			CellInfo		target = currentInfo;
			int				offsetRow = currentRowOffset;
			int				offsetColumn = currentColumnOffset;
			// String.Split returns at least one element, so the first entry exists; it is empty
			// exactly when the path starts with a slash.
			if(variables[0].ID == ""){
				target			= bookInfo;
				offsetRow		= 0;
				offsetColumn	= 0;
				startVariable++;
			}
			for(int i = startVariable; i < variables.Count; i++){
				Variable	variable	= variables[i];
				// An empty segment after the first, as in "a//b", is reported with its one-based
				// position, here 2.
				if(variable.ID == ""){
					throw new ApplicationException(string.Format("'{0}'の{1}番目の変数名が空です。", path, i + 1));
				}
				CellInfo	child	= null;
				// Only direct children are searched, and the first node with a matching ID wins,
				// so duplicate IDs under one parent resolve to the earliest.
				foreach(CellInfo cellInfo in target.CellInfoes){
					if(cellInfo.ID == variable.ID){
						child = cellInfo;
						break;
					}
				}
				if(child == null){
					throw new ApplicationException(string.Format("'{0}'の変数'{1}'は存在しません", path, variable.ID));
				}
				target		= child;
			}
			// The offsets returned are the ones chosen at the start; walking down the path does
			// not change them.
			rowOffset		= offsetRow;
			columnOffset	= offsetColumn;
			return	target;
		}

		/// <summary>
		/// One path segment: ID is the trimmed name, and Index is the bracketed subscript (1 or
		/// more), or 0 when the segment has none.
		/// </summary>
		private struct Variable
		{
			public string	ID;
			public int		Index;
		}
		private List<Variable> GetVariables(
			string	path
		)
		{
			List<Variable>	variables = new List<Variable>();
			string[]		names = path.Split('/');
			if(names.Length == 0){
				throw new ApplicationException("空の引数です");
			}
			// Example: "Rows[3]" gives ID "Rows" and Index 3. "Rows[0]" or "Rows[x]" throws, and
			// text after the closing bracket is ignored.
			foreach(string name in names){
				Variable	variable = new Variable();
				int			pos = name.IndexOf('[');
				if(pos >= 0){
					variable.ID = name.Substring(0, pos).Trim();
					int posEnd = name.IndexOf(']');
					// IndexOf returns -1 when there is no ']', and a ']' placed before '[' is also
					// smaller than pos, so both cases throw here.
					if(posEnd < pos){
						throw new ApplicationException("'['に対する']'がありません");
					}
					string	number = name.Substring(pos + 1, posEnd - pos - 1);
					if(!int.TryParse(number, out variable.Index) || variable.Index <= 0){
						throw new ApplicationException("配列の添え字に間違いがあります");
					}
				}else{
					variable.ID = name.Trim();
					variable.Index = 0;
				}
				variables.Add(variable);
			}
			return	variables;
		}
		
		/// <summary>
		/// 罫線属性からコード文字列を生成する
		/// </summary>
		private string GetLineArgument(
			BorderInfo	borderInfo
		)
		{
			// Builds "style, colour". A colour given as a palette entry, or any colour in an xls
			// file, becomes an xlColor name, with Auto when no palette entry is set. Otherwise the
			// RGB of BorderColor is used without alpha. Example: an xlsx file with 実線 and a red
			// colour gives "JalvoRia.ExcelCreator.BorderStyle.Thin, Color.FromArgb(255, 0, 0)".
			string		code = "";
			string		xlsLib = "JalvoRia.ExcelCreator.";
			switch(borderInfo.BorderStyle){
			case BorderStyle.実線:    	code = xlsLib + "BorderStyle.Thin";					break;
			case BorderStyle.太線:    	code = xlsLib + "BorderStyle.Medium";				break;
			case BorderStyle.破線:    	code = xlsLib + "BorderStyle.Dashed";				break;
			case BorderStyle.点線:    	code = xlsLib + "BorderStyle.Dotted";				break;
			case BorderStyle.極太線:    code = xlsLib + "BorderStyle.Thick";				break;
			case BorderStyle.二重線:    code = xlsLib + "BorderStyle.Double";				break;
			case BorderStyle.細実線:    code = xlsLib + "BorderStyle.Hair";					break;
			case BorderStyle.中破線:    code = xlsLib + "BorderStyle.MediumDashed";			break;
			case BorderStyle.細一点鎖線: code = xlsLib + "BorderStyle.DashDot";				break;
			case BorderStyle.中一点鎖線: code = xlsLib + "BorderStyle.MediumDashDot";		break;
			case BorderStyle.細二点鎖線: code = xlsLib + "BorderStyle.DashDotDot";			break;
			case BorderStyle.中二点鎖線: code = xlsLib + "BorderStyle.MediumDashDotDot";	break;
			case BorderStyle.中一点斜鎖線:code = xlsLib + "BorderStyle.SlantDashDot";		break;
			}
			code	+= ", ";
			if(fileType == FileType.xls || borderInfo.FixedBorderColor != xlColor.None){
				string	borderColor = borderInfo.FixedBorderColor != xlColor.None
									? borderInfo.FixedBorderColor.ToString() : "Auto";
				code	+= xlsLib + "xlColor." + borderColor;
			}else{
				// An empty BorderColor has zero red, green and blue, so it is emitted as
				// Color.FromArgb(0, 0, 0).
				code	+= string.Format("Color.FromArgb({0}, {1}, {2})",
										borderInfo.BorderColor.R, borderInfo.BorderColor.G, borderInfo.BorderColor.B);
			}
			return	code;
		}
	}
}

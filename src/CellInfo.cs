/*
 * Holds the settings the designer edits for one Excel book, sheet or cell entry: an ID, position,
 * value, repeat rule, number format, alignment, font, borders and fill. Each is exposed as a
 * property with a Japanese category, description and display name for a PropertyGrid. The
 * constructor gives every field a default and creates each sub-object, so the grid and Clone can
 * read and write their members without null checks. Clone builds a fresh instance and copies
 * member values into its sub-objects one by one. CellInfoConverter, attached through the
 * TypeConverter attribute, uses InfoKind to decide which categories the grid shows, and wraps each
 * shown property so its PropertyDisplayName becomes the label.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Design;

namespace JalvoRia.ExcelCreator.Design
{
    [Serializable]
    [DefaultProperty("ID")]
    [TypeConverter(typeof(CellInfoConverter))]
    public class CellInfo : ICloneable
    {
        string id;
        CellPosition cellPosition;
        CellValue cellValue;
        bool rangeCell;
        CellType cellType;
        RepeatInfo repeatInfo;
        string format;

        //配置
        HorizontalAlignment horizontalAlignment;
        VerticalAlignment verticalAlignment;
        Orientation orientation;
        bool wrapText;
        bool shrinkToFit;
        bool mergeCells;

        FontInfo fontInfo;
        BoxInfo boxInfo;
        BorderInfo lineLeft;
        BorderInfo lineTop;
        BorderInfo lineRight;
        BorderInfo lineBottom;
        BorderInfo lineLeftUp;
        BorderInfo lineRightUp;
        PatternInfo patternInfo;

        /// <summary>
        /// Child entries. They are hidden from the grid and not copied by Clone, which leaves the
        /// copy with the empty list its own constructor made.
        /// </summary>
        List<CellInfo> cellInfoes;
        /// <summary>
        /// Chooses which categories CellInfoConverter lets the grid show. It starts at 0 in the
        /// constructor. Any value not matched by a case in the converter leaves every property
        /// visible.
        /// </summary>
        int infoKind;
        string sheetName;

        [Category("名前")]
        [Description("Excel のブック、シート、セルを識別するための ID です。")]
        [PropertyDisplayName("ID")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        [Browsable(false)]
        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }
        [Category("セル")]
        [Description("Excel シート上のセル位置です。")]
        [PropertyDisplayName("セル位置")]
        public CellPosition CellPosition
        {
            get { return cellPosition; }
            set { cellPosition = value; }
        }
        [Category("セル")]
        [Description("セルに設定する値です。")]
        [PropertyDisplayName("セル値")]
        public CellValue CellValue
        {
            get { return cellValue; }
            set { cellValue = value; }
        }
        [Category("セル")]
        [Description("セルの指定方法を設定します。")]
        [PropertyDisplayName("セル指定方法")]
        public CellType CellType
        {
            get { return cellType; }
            set { cellType = value; }
        }
        [Category("セル繰返し")]
        [Description("セルの繰返しを指定します。")]
        [PropertyDisplayName("セル繰返し")]
        public RepeatInfo RepeatInfo
        {
            get { return repeatInfo; }
            set { repeatInfo = value; }
        }
        [Category("表示形式")]
        [Description("セルの表示形式を設定します。")]
        [PropertyDisplayName("表示形式")]
        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        [Category("配置")]
        [Description("横方向の文字の配置を設定します。")]
        [PropertyDisplayName("横位置")]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; }
        }
        [Category("配置")]
        [Description("縦方向の文字の配置を設定します。")]
        [PropertyDisplayName("縦位置")]
        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; }
        }
        [Category("配置")]
        [Description("文字の方向を設定します。")]
        [PropertyDisplayName("方向")]
        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }
        [Category("配置")]
        [Description("折り返して全体を表示を設定します。")]
        [PropertyDisplayName("折り返して全体を表示")]
        public bool WrapText
        {
            get { return wrapText; }
            set { wrapText = value; }
        }
        [Category("配置")]
        [Description("縮小して全体を表示を設定します。")]
        [PropertyDisplayName("縮小して全体を表示")]
        public bool ShrinkToFit
        {
            get { return shrinkToFit; }
            set { shrinkToFit = value; }
        }
        [Category("配置")]
        [Description("セルの結合を設定します。")]
        [PropertyDisplayName("セルの結合")]
        public bool MergeCells
        {
            get { return mergeCells; }
            set { mergeCells = value; }
        }

        [Category("フォント")]
        [Description("セルのフォントを設定します。")]
        [PropertyDisplayName("フォント")]
        public FontInfo FontInfo
        {
            get { return fontInfo; }
            set { fontInfo = value; }
        }
        [Category("罫線")]
        [Description("箱形罫線を設定します。")]
        [PropertyDisplayName("Box 罫線")]
        public BoxInfo BoxInfo
        {
            get { return boxInfo; }
            set { boxInfo = value; }
        }
        [Category("罫線")]
        [Description("左罫線を設定します。")]
        [PropertyDisplayName("左罫線")]
        public BorderInfo LineLeft
        {
            get { return lineLeft; }
            set { lineLeft = value; }
        }
        [Category("罫線")]
        [Description("上罫線を設定します。")]
        [PropertyDisplayName("上罫線")]
        public BorderInfo LineTop
        {
            get { return lineTop; }
            set { lineTop = value; }
        }
        [Category("罫線")]
        [Description("右罫線を設定します。")]
        [PropertyDisplayName("右罫線")]
        public BorderInfo LineRight
        {
            get { return lineRight; }
            set { lineRight = value; }
        }
        [Category("罫線")]
        [Description("下罫線を設定します。")]
        [PropertyDisplayName("下罫線")]
        public BorderInfo LineBottom
        {
            get { return lineBottom; }
            set { lineBottom = value; }
        }
        [Category("罫線")]
        [Description("左上罫線を設定します。")]
        [PropertyDisplayName("左上罫線")]
        public BorderInfo LineLeftUp
        {
            get { return lineLeftUp; }
            set { lineLeftUp = value; }
        }
        [Category("罫線")]
        [Description("右上罫線を設定します。")]
        [PropertyDisplayName("右上罫線")]
        public BorderInfo LineRightUp
        {
            get { return lineRightUp; }
            set { lineRightUp = value; }
        }
        [Category("塗りつぶし")]
        [Description("セルの塗りつぶし、パターンを設定します。")]
        [PropertyDisplayName("塗りつぶし")]
        public PatternInfo PatternInfo
        {
            get { return patternInfo; }
            set { patternInfo = value; }
        }

        /// <summary>
        /// Marked Browsable(false), so the grid itself cannot change the value that decides which
        /// categories the grid shows; only code sets it.
        /// </summary>
        [Browsable(false)]
        public int InfoKind
        {
            get { return infoKind; }
            set { infoKind = value; }
        }
        [Browsable(false)]
        public List<CellInfo> CellInfoes
        {
            get { return cellInfoes; }
            set { cellInfoes = value; }
        }
        /// <summary>
        /// Every reference field gets its own new object here. Clone relies on this, since it
        /// writes straight into the copy's position, value, repeat, font, box, border and fill
        /// objects. The font defaults to MS UI Gothic at 11 with normal style and underline, and
        /// Apply is assigned last so it ends false. The fill defaults to PatternStyle.設定しない and
        /// vertical alignment to 中央揃え.
        /// </summary>
        public CellInfo()
        {
            id = "";
            cellPosition = new CellPosition();
            cellValue = new CellValue();

            cellType = CellType.A1形式;
            repeatInfo = new RepeatInfo();
            format = "";

            fontInfo = new FontInfo();
            fontInfo.Font = new Font("MS UI Gothic", 11);
            fontInfo.FontStyle = FontStyle.Normal;
            fontInfo.FontULine = FontULine.Normal;
            fontInfo.Apply = false;

            boxInfo = new BoxInfo();
            lineLeft = new BorderInfo();
            lineTop = new BorderInfo();
            lineRight = new BorderInfo();
            lineBottom = new BorderInfo();
            lineLeftUp = new BorderInfo();
            lineRightUp = new BorderInfo();

            patternInfo = new PatternInfo();
            patternInfo.PatternStyle = PatternStyle.設定しない;

            // 配置
            horizontalAlignment = HorizontalAlignment.標準;
            verticalAlignment = VerticalAlignment.中央揃え;
            orientation = Orientation.横書き;
            wrapText = false;
            shrinkToFit = false;
            mergeCells = false;

            cellInfoes = new List<CellInfo>();
            infoKind = 0;
            sheetName = "";
        }

        /// <summary>
        /// Returns a new CellInfo whose sub-objects are its own instances, not this one's. Their
        /// members are copied value by value, so replacing the copy's position indices, repeat
        /// settings or border styles later leaves the source unchanged.
        /// </summary>
        public object Clone()
        {
            CellInfo newCellInfo = new CellInfo();
            newCellInfo.id = id;
            // The four indices are copied into the copy's own CellPosition, which the constructor
            // created, rather than by handing over this instance's CellPosition object.
            newCellInfo.CellPosition.StartColumnIndex = this.CellPosition.StartColumnIndex;
            newCellInfo.CellPosition.StartRowIndex = this.CellPosition.StartRowIndex;
            newCellInfo.CellPosition.EndColumnIndex = this.CellPosition.EndColumnIndex;
            newCellInfo.CellPosition.EndRowIndex = this.CellPosition.EndRowIndex;
            newCellInfo.cellValue.DataType = cellValue.DataType;
            newCellInfo.cellValue.DataSource = cellValue.DataSource;
            newCellInfo.cellValue.DisplayMember = cellValue.DisplayMember;
            newCellInfo.cellValue.Comment = cellValue.Comment;
            newCellInfo.rangeCell = rangeCell;
            newCellInfo.cellType = cellType;
            newCellInfo.RepeatInfo.RepeatType = this.RepeatInfo.RepeatType;
            newCellInfo.RepeatInfo.RepeatTimes = this.RepeatInfo.RepeatTimes;
            newCellInfo.RepeatInfo.RepeatLength = this.RepeatInfo.RepeatLength;
            newCellInfo.RepeatInfo.RepeatCondition = this.RepeatInfo.RepeatCondition;
            newCellInfo.RepeatInfo.Comment = this.RepeatInfo.Comment;
            newCellInfo.format = format;
            newCellInfo.fontInfo.Font = fontInfo.Font;
            // FontStyle and FontULine turn Apply on, so Apply is copied after them.
            newCellInfo.fontInfo.FontStyle = fontInfo.FontStyle;
            newCellInfo.fontInfo.FontULine = fontInfo.FontULine;
            newCellInfo.fontInfo.Apply = fontInfo.Apply;
            // BoxInfo also carries BoxType. The six single-side borders below copy only style,
            // color and FixedBorderColor.
            newCellInfo.boxInfo.BoxType = boxInfo.BoxType;
            newCellInfo.boxInfo.BorderStyle = boxInfo.BorderStyle;
            newCellInfo.boxInfo.BorderColor = boxInfo.BorderColor;
            newCellInfo.boxInfo.FixedBorderColor = boxInfo.FixedBorderColor;
            newCellInfo.lineLeft.BorderStyle = lineLeft.BorderStyle;
            newCellInfo.lineLeft.BorderColor = lineLeft.BorderColor;
            newCellInfo.lineLeft.FixedBorderColor = lineLeft.FixedBorderColor;
            newCellInfo.lineTop.BorderStyle = lineTop.BorderStyle;
            newCellInfo.lineTop.BorderColor = lineTop.BorderColor;
            newCellInfo.lineTop.FixedBorderColor = lineTop.FixedBorderColor;
            newCellInfo.lineRight.BorderStyle = lineRight.BorderStyle;
            newCellInfo.lineRight.BorderColor = lineRight.BorderColor;
            newCellInfo.lineRight.FixedBorderColor = lineRight.FixedBorderColor;
            newCellInfo.lineBottom.BorderStyle = lineBottom.BorderStyle;
            newCellInfo.lineBottom.BorderColor = lineBottom.BorderColor;
            newCellInfo.lineBottom.FixedBorderColor = lineBottom.FixedBorderColor;
            newCellInfo.lineLeftUp.BorderStyle = lineLeftUp.BorderStyle;
            newCellInfo.lineLeftUp.BorderColor = lineLeftUp.BorderColor;
            newCellInfo.lineLeftUp.FixedBorderColor = lineLeftUp.FixedBorderColor;
            newCellInfo.lineRightUp.BorderStyle = lineRightUp.BorderStyle;
            newCellInfo.lineRightUp.BorderColor = lineRightUp.BorderColor;
            newCellInfo.lineRightUp.FixedBorderColor = lineRightUp.FixedBorderColor;
            newCellInfo.patternInfo.PatternStyle = patternInfo.PatternStyle;
            newCellInfo.patternInfo.BackColor = patternInfo.BackColor;
            newCellInfo.patternInfo.ForeColor = patternInfo.ForeColor;
            newCellInfo.patternInfo.FixedForeColor = patternInfo.FixedForeColor;
            newCellInfo.patternInfo.FixedBackColor = patternInfo.FixedBackColor;
            newCellInfo.horizontalAlignment = horizontalAlignment;
            newCellInfo.verticalAlignment = verticalAlignment;
            newCellInfo.orientation = orientation;
            newCellInfo.wrapText = wrapText;
            newCellInfo.shrinkToFit = shrinkToFit;
            newCellInfo.mergeCells = mergeCells;
            // Copying InfoKind makes the grid apply the same category filter to the copy as to the
            // original.
            newCellInfo.infoKind = infoKind;
            newCellInfo.sheetName = sheetName;
            return newCellInfo;
        }
    }


    /// <summary>
    /// Filters the grid's view of a CellInfo by its InfoKind. For each property, visible starts
    /// true and only its CategoryAttribute can turn it off. A property with no CategoryAttribute in
    /// its list, or any InfoKind not matched by a case, stays visible. Each kept property is
    /// wrapped in PropertyDisplayPropertyDescriptor so the grid shows its Japanese display name.
    /// </summary>
    class CellInfoConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Passing true reads the reflected properties without custom type descriptors. The
            // attributes argument supplied by the caller still filters which properties come back.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes, true);
            PropertyDescriptorCollection shownProperties = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            foreach (PropertyDescriptor prop in properties)
            {
                bool visible = true;
                switch ((value as CellInfo).InfoKind)
                {
                    // For -1, BookInfo and SheetInfo only the 名前 category stays, plus シート when the
                    // kind is SheetInfo. CellInfo itself declares no シート property, so for a plain
                    // CellInfo this leaves just ID. continue moves on to the next attribute. The
                    // first other category hides the property, and break leaves the attribute
                    // loop.
                    case -1:
                    case InfoKind.BookInfo:
                    case InfoKind.SheetInfo:
                        foreach (Attribute attr in prop.Attributes)
                        {
                            if (attr.GetType() == typeof(CategoryAttribute))
                            {
                                string cat = ((CategoryAttribute)attr).Category;
                                if (cat == "シート" && (value as CellInfo).InfoKind == InfoKind.SheetInfo) continue;
                                if (cat == "名前") continue;
                                visible = false;
                                break;
                            }
                        }
                        break;
                    // Shows everything except シート, and also hides the セル繰返し category unless
                    // CellPosition.RangeCell is true. Example: with RangeCell false, RepeatInfo is
                    // hidden while Format under 表示形式 stays visible.
                    case InfoKind.CellInfo:
                        foreach (Attribute attr in prop.Attributes)
                        {
                            if (attr.GetType() == typeof(CategoryAttribute))
                            {
                                string cat = ((CategoryAttribute)attr).Category;
                                if (cat == "セル繰返し" && !(value as CellInfo).CellPosition.RangeCell)
                                {
                                    visible = false;
                                    break;
                                }
                                else if (cat == "シート")
                                {
                                    visible = false;
                                    break;
                                }
                            }
                        }
                        break;
                    // Kinds 3 and 4 keep only the 名前 and セル categories. For CellInfo that means
                    // ID, CellPosition, CellValue and CellType.
                    case 3:
                    case 4:
                        foreach (Attribute attr in prop.Attributes)
                        {
                            if (attr.GetType() == typeof(CategoryAttribute))
                            {
                                string cat = ((CategoryAttribute)attr).Category;
                                if (cat == "シート")
                                {
                                    visible = false;
                                    break;
                                }
                                else if (cat != "名前" && cat != "セル")
                                {
                                    visible = false;
                                    break;
                                }
                            }
                        }
                        break;
                }
                // Hidden properties are left out of the collection altogether, so the grid has no
                // row for them.
                if (visible)
                {
                    shownProperties.Add(new PropertyDisplayPropertyDescriptor(prop));
                }
            }
            return shownProperties;
        }

        /// <summary>
        /// Returning true tells the grid that GetProperties above supplies sub-properties, which is
        /// what lets a CellInfo expand in the grid.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}

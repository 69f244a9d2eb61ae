/*
 * Checks how the model types behave in a property grid. This covers the A1 text of CellPosition,
 * Clone, and the TypeConverter that decides which properties are browsable and gives their
 * Japanese display names. It also checks that CodeDesigner's properties read and write the
 * Designer it holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class PropertyTests
    {
        [Theory]
        [InlineData(0, 0, 0, 0, "A1")]
        [InlineData(26, 9, 26, 9, "AA10")]
        [InlineData(702, 0, 702, 0, "AAA1")]
        [InlineData(0, 0, 1, 2, "A1:B3")]
        [InlineData(25, 4, 27, 4, "Z5:AB5")]
        public void CellPositionShowsTheA1Reference(int column, int row, int endColumn, int endRow, string expected)
        {
            CellPosition position = new CellPosition();
            position.StartColumnIndex = column;
            position.StartRowIndex = row;
            position.EndColumnIndex = endColumn;
            position.EndRowIndex = endRow;
            Assert.Equal(expected, position.ToString());
            Assert.Equal(expected.Contains(":"), position.RangeCell);
        }

        [Fact]
        public void CloneCarriesFixedColoursAndFontStyles()
        {
            CellInfo cell = new CellInfo();
            cell.BoxInfo.FixedBorderColor = xlColor.Green;
            cell.LineLeft.FixedBorderColor = xlColor.Red;
            cell.LineRightUp.FixedBorderColor = xlColor.Blue;
            cell.PatternInfo.FixedBackColor = xlColor.Yellow;
            cell.PatternInfo.FixedForeColor = xlColor.Pink;
            cell.FontInfo.FontULine = FontULine.Double;
            cell.FontInfo.FontStyle = FontStyle.Strike;
            cell.FontInfo.Apply = false;

            // The clone must keep the fixed colour constants, the underline and strike settings,
            // and Apply false.
            CellInfo clone = (CellInfo)cell.Clone();
            Assert.Equal(
                new object[] { xlColor.Green, xlColor.Red, xlColor.Blue, xlColor.Yellow, xlColor.Pink, FontULine.Double, FontStyle.Strike, false },
                new object[] { clone.BoxInfo.FixedBorderColor, clone.LineLeft.FixedBorderColor, clone.LineRightUp.FixedBorderColor,
                    clone.PatternInfo.FixedBackColor, clone.PatternInfo.FixedForeColor, clone.FontInfo.FontULine, clone.FontInfo.FontStyle, clone.FontInfo.Apply });
        }

        /// <summary>
        /// The converter is asked with the instance itself, so the list can depend on that object's
        /// current state. Display names come back in the converter's order.
        /// </summary>
        static List<string> Labels(object value)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            List<string> labels = new List<string>();
            foreach (PropertyDescriptor prop in converter.GetProperties(null, value, new Attribute[] { BrowsableAttribute.Yes }))
            {
                labels.Add(prop.DisplayName);
            }
            return labels;
        }

        [Fact]
        public void CellInfoConverterShowsTheGroupsOfEachKindUnderJapaneseNames()
        {
            CellInfo cellInfo = new CellInfo();
            cellInfo.InfoKind = InfoKind.BookInfo;
            // A book and a sheet show only their ID.
            Assert.Equal(new[] { "ID" }, Labels(cellInfo));
            cellInfo.InfoKind = InfoKind.SheetInfo;
            Assert.Equal(new[] { "ID" }, Labels(cellInfo));

            cellInfo.InfoKind = InfoKind.CellInfo;
            List<string> item = Labels(cellInfo);
            Assert.Contains("セル位置", item);
            Assert.Contains("表示形式", item);
            Assert.Contains("左上罫線", item);
            Assert.Contains("塗りつぶし", item);
            Assert.DoesNotContain("セル繰返し", item);

            cellInfo.CellPosition.EndRowIndex = 3;
            Assert.Contains("セル繰返し", Labels(cellInfo));

            cellInfo.InfoKind = 3;
            // Kind 3 shows exactly these four entries, in this order.
            Assert.Equal(new[] { "ID", "セル位置", "セル値", "セル指定方法" }, Labels(cellInfo).ToArray());
        }

        [Fact]
        public void EachPartOpensUnderItsJapaneseNames()
        {
            // Rows come before columns.
            Assert.Equal(new[] { "開始行番号", "開始列番号", "終了行番号", "終了列番号" }, Labels(new CellPosition()).ToArray());
            Assert.Equal(new[] { "繰返し指定", "繰返し回数", "繰返し間隔", "繰返し条件", "コメント" }, Labels(new RepeatInfo()).ToArray());
            Assert.Contains("箱型罫線の種別", Labels(new BoxInfo()));
            Assert.Contains("罫線の色(定数)", Labels(new BorderInfo()));
            Assert.Contains("フォントの下線", Labels(new FontInfo()));
            FontInfo noFont = new FontInfo();
            noFont.FontStyle = FontStyle.Bold;
            // A FontInfo with no font set shows "設定しない" even though a style is set.
            Assert.Equal("設定しない", noFont.ToString());
            Assert.Contains("セルの背景色(定数)", Labels(new PatternInfo()));
            Assert.Contains("データ種別", Labels(new CellValue()));
            // Supporting GetProperties lets the grid expand a BoxInfo into its parts.
            Assert.True(TypeDescriptor.GetConverter(new BoxInfo()).GetPropertiesSupported(null));
        }

        [Fact]
        public void DataSourceTakesTheNameOfTheSitedDataSet()
        {
            // The name the DataSet is sited under in the container becomes DataSetName. The
            // DataSource itself reaches both the Designer and the book's CellValue.
            Container container = new Container();
            DataSet dataSet = new DataSet();
            container.Add(dataSet, "dataSet1");
            CodeDesigner codeDesigner = new CodeDesigner(container);
            codeDesigner.DataSource = dataSet;
            Assert.Same(dataSet, codeDesigner.Designer.DataSource);
            Assert.Same(dataSet, codeDesigner.Designer.BookInfo.CellValue.DataSource);
            Assert.Equal("dataSet1", codeDesigner.Designer.DataSetName);

            // Clearing the source keeps the last name.
            codeDesigner.DataSource = null;
            Assert.Equal("dataSet1", codeDesigner.Designer.DataSetName);
        }

        [Fact]
        public void CodeDesignerPropertiesReadAndWriteTheDesigner()
        {
            CodeDesigner codeDesigner = new CodeDesigner();
            Designer designer = codeDesigner.Designer;
            // Most properties keep their names on Designer. FileName maps to OpenFileName,
            // EmbedInfo to EmbedVariableName and CodeDesignerFileName to FileName.
            codeDesigner.Language = Language.CSharp;
            codeDesigner.ComponentName = "xlsx1";
            codeDesigner.CounterName = "n";
            codeDesigner.Keyword = "$";
            codeDesigner.OpenType = OpenType.Read;
            codeDesigner.Version = Version.ver2007;
            codeDesigner.SheetCount = 7;
            codeDesigner.FileName = "out.xlsx";
            codeDesigner.TemplateName = "t.xlsx";
            codeDesigner.CloseBook = false;
            codeDesigner.EmbedInfo = "s";
            codeDesigner.CodeDesignerFileName = "d.xml";
            Assert.Equal(
                new object[] { Language.CSharp, "xlsx1", "n", "$", OpenType.Read, Version.ver2007, 7, "out.xlsx", "t.xlsx", false, "s", "d.xml" },
                new object[] { designer.Language, designer.ComponentName, designer.CounterName, designer.Keyword, designer.OpenType, designer.Version,
                    designer.SheetCount, designer.OpenFileName, designer.TemplateName, designer.CloseBook, designer.EmbedVariableName, designer.FileName });

            // Modify is set on the designer fetched earlier. Reading codeDesigner.Designer again
            // must show Modify as false.
            designer.Modify = true;
            Assert.False(codeDesigner.Designer.Modify);
        }
    }
}

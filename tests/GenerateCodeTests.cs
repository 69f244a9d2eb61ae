/*
 * Checks the code Designer writes from a tree of items, in VB (basic true) and C# (false). It also
 * checks the open and close lines that DesignInfoDialog wraps around that code. The Cell and
 * Design helpers build the items and a designer holding one book with one sheet; other test
 * classes use them as well. Each assertion matches exact text, CRLF line ends included.
 */
using System.Drawing;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class GenerateCodeTests
    {
        /// <summary>
        /// Generated enum values are written with this namespace prefix.
        /// </summary>
        const string Lib = "JalvoRia.ExcelCreator.";

        /// <summary>
        /// Column and row are zero-based, and the ends default to the start, giving a one-cell
        /// item. For example (1,2) is B3 and (3,2) is D3.
        /// </summary>
        internal static CellInfo Cell(string id, int column, int row, int endColumn = -1, int endRow = -1)
        {
            CellInfo cellInfo = new CellInfo();
            cellInfo.ID = id;
            cellInfo.InfoKind = InfoKind.CellInfo;
            cellInfo.CellPosition.StartColumnIndex = column;
            cellInfo.CellPosition.StartRowIndex = row;
            cellInfo.CellPosition.EndColumnIndex = endColumn < 0 ? column : endColumn;
            cellInfo.CellPosition.EndRowIndex = endRow < 0 ? row : endRow;
            return cellInfo;
        }

        /// <summary>A designer holding one book with one sheet that holds the given items.</summary>
        internal static Designer Design(params CellInfo[] items)
        {
            Designer designer = new Designer();
            designer.BookInfo.ID = "Book1";
            CellInfo sheet = new CellInfo();
            sheet.ID = "Sheet1";
            sheet.InfoKind = InfoKind.SheetInfo;
            sheet.CellInfoes.AddRange(items);
            designer.BookInfo.CellInfoes.Add(sheet);
            return designer;
        }

        [Fact]
        public void AddressesCellsByA1CoordinatesAndVariableName()
        {
            // The integer type wraps the value in Convert.ToInt32. "Orders.Amount" is split at the
            // dot into table "Orders" and column "Amount", read from row "row" of dataSet1.
            CellInfo a1 = Cell("合計", 1, 2);
            a1.CellValue.DataType = DataType.整数;
            a1.CellValue.DisplayMember = "Orders.Amount";
            CellInfo pos = Cell("pos", 2, 4);
            // The 座標 type writes Pos with zero-based column and row: Pos(2, 4) for one cell and
            // Pos(0, 0, 2, 1) for a range.
            pos.CellType = CellType.座標;
            pos.CellValue.DataType = DataType.コメント;
            pos.CellValue.Comment = "\"見出し\"";
            CellInfo range = Cell("range", 0, 0, 2, 1);
            range.CellType = CellType.座標;
            range.CellValue.DataType = DataType.コメント;
            range.CellValue.Comment = "1";
            // The 変数名 type writes the ID itself as the cell name, and 文字列 writes .Str with
            // ToString.
            CellInfo variable = Cell("**name", 5, 5);
            variable.CellType = CellType.変数名;
            variable.CellValue.DisplayMember = "Orders.Name";
            variable.CellValue.DataType = DataType.文字列;
            CellInfo date = Cell("日付", 3, 2);
            date.CellValue.DataType = DataType.日付;
            date.CellValue.DisplayMember = "Orders.OrderDate";
            Designer designer = Design(a1, pos, range, variable, date);

            string vb = designer.GetCode("xlsx1", "dataSet1", "row", true);
            Assert.StartsWith("Dim row As Integer = 0\r\n", vb);
            Assert.Contains("xlsx1.Cell(\"B3\").Value = System.Convert.ToInt32(dataSet1.Tables(\"Orders\").Rows(row)(\"Amount\"))\r\n", vb);
            Assert.Contains("xlsx1.Pos(2, 4).Value = \"見出し\"\r\n", vb);
            Assert.Contains("xlsx1.Pos(0, 0, 2, 1).Value = 1\r\n", vb);
            Assert.Contains("xlsx1.Cell(\"**name\").Str = (dataSet1.Tables(\"Orders\").Rows(row)(\"Name\")).ToString()\r\n", vb);
            Assert.Contains("xlsx1.Cell(\"D3\").Value = System.Convert.ToDateTime(dataSet1.Tables(\"Orders\").Rows(row)(\"OrderDate\"))\r\n", vb);

            string cs = designer.GetCode("xlsx1", "dataSet1", "", false);
            Assert.DoesNotContain("int ", cs);
            Assert.Contains("xlsx1.Cell(\"B3\").Value = System.Convert.ToInt32(dataSet1.Tables[\"Orders\"].Rows[row][\"Amount\"]);\r\n", cs);
            Assert.Contains("xlsx1.Pos(2, 4).Value = \"見出し\";\r\n", cs);
        }

        [Fact]
        public void RepeatingRangesOpenLoopsWithTheirLetterBoundsAndStep()
        {
            // This is a horizontal repeat of 3, with no repeat length set.
            CellInfo inner = Cell("inner", 1, 4, 3, 4);
            inner.RepeatInfo.RepeatType = RepeatType.横方向;
            inner.RepeatInfo.RepeatTimes = 3;
            CellInfo innerChild = Cell("c", 1, 4);
            innerChild.CellValue.DataType = DataType.コメント;
            innerChild.CellValue.Comment = "2";
            inner.CellInfoes.Add(innerChild);

            // This is a vertical repeat of 10 with a step of 2, and the horizontal range is nested
            // inside it.
            CellInfo outer = Cell("outer", 0, 4, 3, 4);
            outer.RepeatInfo.RepeatType = RepeatType.縦方向;
            outer.RepeatInfo.RepeatTimes = 10;
            outer.RepeatInfo.RepeatLength = 2;
            CellInfo child = Cell("a", 0, 4);
            child.CellValue.DataType = DataType.コメント;
            child.CellValue.Comment = "1";
            outer.CellInfoes.Add(child);
            outer.CellInfoes.Add(inner);
            Designer designer = Design(outer);

            // Ten repeats of step 2 cover 20 rows, so the loop runs To 19 Step 2 in VB and i < 20
            // in C#. The inner 3 repeats give To 2 and j < 3.
            string vb = designer.GetCode("x", "ds", "row", true);
            Assert.Contains(
                "For i As Integer = 0 To 19 Step 2\r\n" +
                "    x.Cell(\"A5\", 0, i).Value = 1\r\n", vb);
            Assert.Contains(
                "    For j As Integer = 0 To 2\r\n" +
                "        x.Cell(\"B5\", j, 0).Value = 2\r\n" +
                "    Next j\r\n" +
                "Next i\r\n", vb);

            string cs = designer.GetCode("x", "ds", "row", false);
            Assert.Contains(
                "for (int i = 0; i < 20; i += 2)\r\n" +
                "{\r\n" +
                "    x.Cell(\"A5\", 0, i).Value = 1;\r\n", cs);
            Assert.Contains(
                "    for (int j = 0; j < 3; j++)\r\n" +
                "    {\r\n" +
                "        x.Cell(\"B5\", j, 0).Value = 2;\r\n" +
                "    }\r\n" +
                "}\r\n", cs);
        }

        /// <summary>
        /// This sets every attribute on the range A1:B1, so one call shows every attribute line.
        /// </summary>
        static CellInfo Formatted()
        {
            CellInfo cell = Cell("f", 0, 0, 1, 0);
            cell.Format = "#,##0";
            cell.FontInfo.Font = new Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
            cell.FontInfo.FontULine = FontULine.Double;
            cell.BoxInfo.BoxType = BoxType.格子線;
            cell.BoxInfo.BorderStyle = BorderStyle.実線;
            cell.BoxInfo.BorderColor = Color.FromArgb(255, 0, 0);
            cell.LineLeft.BorderStyle = BorderStyle.二重線;
            cell.LineLeft.FixedBorderColor = xlColor.Blue;
            cell.PatternInfo.PatternStyle = PatternStyle.塗りつぶし;
            cell.PatternInfo.FixedBackColor = xlColor.Yellow;
            cell.PatternInfo.ForeColor = Color.FromArgb(1, 2, 3);
            cell.HorizontalAlignment = HorizontalAlignment.中央揃え;
            cell.VerticalAlignment = VerticalAlignment.上詰め;
            cell.Orientation = Orientation.縦書き;
            cell.WrapText = true;
            cell.ShrinkToFit = true;
            cell.MergeCells = true;
            return cell;
        }

        [Fact]
        public void FormatFontLinesFillAndAlignmentFollowTheFileType()
        {
            Designer designer = Design(Formatted());
            designer.FileType = FileType.xlsx;
            // The Japanese enum values map to library names: 格子線 to Ltc, 実線 to Thin, 二重線 to
            // Double, 塗りつぶし to Solid, 中央揃え to Center, 上詰め to Top and 縦書き to Vert. For xlsx an RGB
            // colour is written as Color.FromArgb.
            string xlsx = designer.GetCode("x", "ds", "row", true);
            string c = "x.Cell(\"A1:B1\").Attr.";
            Assert.Contains(c + "Format = \"#,##0\"\r\n", xlsx);
            // Only the start of the font name line is checked, so the result does not depend on
            // which name the system reports for the font.
            Assert.Contains(c + "FontName = \"", xlsx);
            Assert.Contains(c + "FontPoint = 12\r\n", xlsx);
            Assert.Contains(c + "FontStyle = " + Lib + "FontStyle.Bold\r\n", xlsx);
            Assert.Contains(c + "FontULine = " + Lib + "FontULine.Double\r\n", xlsx);
            Assert.Contains(c + "Box(" + Lib + "BoxType.Ltc, " + Lib + "BorderStyle.Thin, Color.FromArgb(255, 0, 0))\r\n", xlsx);
            Assert.Contains(c + "LineLeft(" + Lib + "BorderStyle.Double, " + Lib + "xlColor.Blue)\r\n", xlsx);
            Assert.Contains(c + "Pattern = " + Lib + "Pattern.Solid\r\n", xlsx);
            Assert.Contains(c + "BackColor2 = " + Lib + "xlColor.Yellow\r\n", xlsx);
            Assert.Contains(c + "ForeColor = Color.FromArgb(1, 2, 3)\r\n", xlsx);
            Assert.Contains(c + "HorizontalAlignment = " + Lib + "HorizontalAlignment.Center\r\n", xlsx);
            Assert.Contains(c + "VerticalAlignment = " + Lib + "VerticalAlignment.Top\r\n", xlsx);
            Assert.Contains(c + "Orientation = " + Lib + "Orientation.Vert\r\n", xlsx);
            Assert.Contains(c + "WrapText = True\r\n", xlsx);
            Assert.Contains(c + "ShrinkToFit = True\r\n", xlsx);
            Assert.Contains(c + "MergeCells = True\r\n", xlsx);
            // A line that was never set writes nothing, so LineTop does not appear.
            Assert.DoesNotContain("LineTop", xlsx);

            // For xls the RGB border colour becomes xlColor.Auto, the fixed back colour goes to
            // BackColor instead of BackColor2, and no ForeColor is written. C# booleans are
            // lowercase.
            designer.FileType = FileType.xls;
            string xls = designer.GetCode("x", "ds", "row", false);
            Assert.Contains(c + "Box(" + Lib + "BoxType.Ltc, " + Lib + "BorderStyle.Thin, " + Lib + "xlColor.Auto);\r\n", xls);
            Assert.Contains(c + "BackColor = " + Lib + "xlColor.Yellow;\r\n", xls);
            Assert.DoesNotContain("ForeColor", xls);
            Assert.Contains(c + "WrapText = true;\r\n", xls);
        }

        [Fact]
        public void ACellWithNoFillOfItsOwnEmitsNoFillLines()
        {
            CellInfo cell = Cell("comment", 1, 2);
            cell.CellValue.DataType = DataType.コメント;
            cell.CellValue.Comment = "\"a\"";
            Designer designer = Design(cell);
            // Without any fill settings the item writes just its value line.
            Assert.Equal("xlsx1.Cell(\"B3\").Value = \"a\"\r\n", designer.GetCode("xlsx1", "ds", "", true));

            // 塗りつぶしなし also writes no Pattern line.
            cell.PatternInfo.PatternStyle = PatternStyle.塗りつぶしなし;
            Assert.DoesNotContain("Pattern", designer.GetCode("xlsx1", "ds", "", false));
        }

        [Fact]
        public void MergeIsLeftOutForASingleCell()
        {
            CellInfo cell = Cell("one", 0, 0);
            cell.MergeCells = true;
            // MergeCells is dropped for a one-cell item even when set, because there is nothing to
            // merge.
            Assert.DoesNotContain("MergeCells", Design(cell).GetCode("x", "ds", "row", true));
        }

        /// <summary>
        /// Builds a dialog with shared names. The empty embed variable name is what the expected
        /// Embed code is built from.
        /// </summary>
        static DesignInfoDialog Dialog(OpenType openType, Language language)
        {
            DesignInfoDialog dlg = new DesignInfoDialog();
            dlg.ComponentName = "xlsx1";
            dlg.OpenType = openType;
            dlg.Language = language;
            dlg.FileName = "a.xlsx";
            dlg.TemplateName = "t.xlsx";
            dlg.EmbedVariableName = "";
            return dlg;
        }

        [Theory]
        [InlineData(OpenType.Create, Language.CSharp, "xlsx1.CreateBook(@\"a.xlsx\", 3, JalvoRia.ExcelCreator.xlsxVersion.ver2010);\r\nCODE\r\nxlsx1.CloseBook(true);\r\n")]
        [InlineData(OpenType.Overlay, Language.VB, "xlsx1.OpenBook(\"a.xlsx\", \"t.xlsx\")\r\nCODE\r\nxlsx1.CloseBook(True)\r\n")]
        [InlineData(OpenType.OverWrite, Language.VB, "xlsx1.OpenBook(\"a.xlsx\", \"\")\r\nCODE\r\nxlsx1.CloseBook(True)\r\n")]
        [InlineData(OpenType.Read, Language.CSharp, "xlsx1.ReadBook(@\"a.xlsx\");\r\nCODE\r\nxlsx1.CloseBook(true);\r\n")]
        [InlineData(OpenType.Embed, Language.VB,
            "Dim myAssembly As System.Reflection.Assembly = System.Reflection.Assembly.GetExecutingAssembly()\r\n" +
            "Dim myStream As System.IO.Stream = myAssembly.GetManifestResourceStream(Me.GetType().Namespace & \".\" & \"t.xlsx\")\r\n" +
            "xlsx1.OpenBookEmbed(\"a.xlsx\", myStream)\r\nCODE\r\nxlsx1.CloseBook(True)\r\nmyStream.Close()\r\n")]
        [InlineData(OpenType.Embed, Language.CSharp,
            "System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();\r\n" +
            "System.IO.Stream myStream = myAssembly.GetManifestResourceStream(this.GetType().Namespace + \".\" + @\"t.xlsx\");\r\n" +
            "xlsx1.OpenBookEmbed(@\"a.xlsx\", myStream);\r\nCODE\r\nxlsx1.CloseBook(true);\r\nmyStream.Close();\r\n")]
        public void SetDesignInfoWrapsTheCodeInTheOpenAndCloseCalls(OpenType openType, Language language, string expected)
        {
            // The code passed in appears unchanged between the open and close lines.
            Assert.Equal(expected, Dialog(openType, language).SetDesignInfo("CODE\r\n"));
        }

        [Fact]
        public void EmbedOpensWithTheFileAndTemplateNamesToFillIn()
        {
            DesignInfoDialog dlg = Dialog(OpenType.Embed, Language.VB);
            dlg.TemplateName = "";
            dlg.Show();
            // The states are read before Close. With Embed and an empty template, both text boxes
            // are enabled and the template browse button is not.
            bool[] enabled = {
                DesignEditorTests.Find<System.Windows.Forms.TextBox>(dlg, "textBoxFileName").Enabled,
                DesignEditorTests.Find<System.Windows.Forms.TextBox>(dlg, "textBoxTemplateName").Enabled,
                DesignEditorTests.Find<System.Windows.Forms.Button>(dlg, "buttonRefTemplate").Enabled };
            dlg.Close();
            Assert.Equal(new[] { true, true, false }, enabled);
        }

        [Fact]
        public void CreateNamesTheChosenVersionAndCloseBookFalse()
        {
            DesignInfoDialog dlg = Dialog(OpenType.Create, Language.VB);
            dlg.Version = Version.ver2007;
            dlg.SheetCount = 5;
            dlg.CloseBook = false;
            // Empty code leaves only the open and close lines, and CloseBook false writes
            // CloseBook(False).
            Assert.Equal("xlsx1.CreateBook(\"a.xlsx\", 5, JalvoRia.ExcelCreator.xlsxVersion.ver2007)\r\nxlsx1.CloseBook(False)\r\n", dlg.SetDesignInfo(""));
        }
    }
}

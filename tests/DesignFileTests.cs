/*
 * Saves a designer tree to an XML file and loads it back, then checks that the loaded tree and its
 * generated code match the original. It also checks that loading a file that is not a design file
 * fails. Each test instance gets its own temporary path, and Dispose removes that file afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class DesignFileTests : IDisposable
    {
        /// <summary>
        /// The "N" format writes the Guid as 32 hex digits without hyphens, so each instance xUnit
        /// creates for a test writes to its own file.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so cleanup also works for a
            // test that never wrote the file.
            File.Delete(path);
        }

        [Fact]
        public void SaveThenLoadGivesBackTheTreeAndTheSameCode()
        {
            // The range runs from column 0 to column 2 on row 4. It repeats vertically 5 times
            // with a step of 2 and holds one child at its top-left cell, so the nesting and the
            // repeat settings both have to survive the save.
            CellInfo range = GenerateCodeTests.Cell("明細", 0, 4, 2, 4);
            range.RepeatInfo.RepeatType = RepeatType.縦方向;
            range.RepeatInfo.RepeatTimes = 5;
            range.RepeatInfo.RepeatLength = 2;
            range.RepeatInfo.RepeatCondition = RepeatCondition.レコード;
            CellInfo child = GenerateCodeTests.Cell("name", 0, 4);
            child.CellValue.DisplayMember = "Orders.Name";
            child.CellValue.DataType = DataType.文字列;
            child.Format = "@";
            child.FontInfo.FontStyle = FontStyle.Italic;
            child.LineBottom.BorderStyle = BorderStyle.点線;
            child.LineBottom.FixedBorderColor = xlColor.Red;
            child.PatternInfo.PatternStyle = PatternStyle.灰色25;
            child.PatternInfo.FixedBackColor = xlColor.Gray25;
            child.PatternInfo.FixedForeColor = xlColor.Black;
            child.HorizontalAlignment = HorizontalAlignment.右詰め;
            child.WrapText = true;
            range.CellInfoes.Add(child);
            CellInfo comment = GenerateCodeTests.Cell("title", 1, 0);
            comment.CellType = CellType.座標;
            comment.CellValue.DataType = DataType.コメント;
            // The comment keeps its own quotes because, as the code tests show, a comment value is
            // written into the code as it stands.
            comment.CellValue.Comment = "\"売上\"";
            CellInfo fill = GenerateCodeTests.Cell("fill", 2, 0);
            fill.PatternInfo.PatternStyle = PatternStyle.塗りつぶし;
            // Only the fore colour is set, so the load must keep the back colour empty rather than
            // filling it in.
            fill.PatternInfo.ForeColor = System.Drawing.Color.Red;
            Designer designer = GenerateCodeTests.Design(range, comment, fill);
            designer.ExcelFileName = "Book1.xlsx";

            designer.SaveFile(path);
            Assert.Equal(path, designer.FileName);

            Designer loaded = new Designer();
            loaded.LoadFile(path);
            Assert.Equal("Book1.xlsx", loaded.ExcelFileName);
            Assert.Equal("Book1", loaded.BookInfo.ID);
            CellInfo sheet = Assert.Single(loaded.BookInfo.CellInfoes);
            Assert.Equal(InfoKind.SheetInfo, sheet.InfoKind);
            // The three items must come back in the order they were added.
            Assert.Equal(new[] { "明細", "title", "fill" }, sheet.CellInfoes.ConvertAll(c => c.ID).ToArray());
            Assert.True(sheet.CellInfoes[2].PatternInfo.BackColor.IsEmpty);
            CellInfo loadedChild = Assert.Single(sheet.CellInfoes[0].CellInfoes);
            Assert.Equal(InfoKind.CellInfo, loadedChild.InfoKind);
            Assert.Equal(RepeatCondition.レコード, sheet.CellInfoes[0].RepeatInfo.RepeatCondition);
            Assert.Equal(xlColor.Red, loadedChild.LineBottom.FixedBorderColor);
            Assert.Equal(FontStyle.Italic, loadedChild.FontInfo.FontStyle);
            // Equal code in both VB (true) and C# (false) shows that the load restored every
            // setting the generator reads, not just the ones asserted above.
            foreach (bool basic in new[] { true, false })
            {
                Assert.Equal(designer.GetCode("x", "ds", "row", basic), loaded.GetCode("x", "ds", "row", basic));
            }
        }

        [Fact]
        public void LoadingAFileThatIsNotADesignFileThrowsApplicationException()
        {
            File.WriteAllText(path, "これはデザイナファイルではありません");
            Designer designer = new Designer();
            // Assert.Throws requires exactly this exception type, so a subclass would fail the
            // test.
            ApplicationException e = Assert.Throws<ApplicationException>(() => designer.LoadFile(path));
            Assert.Equal("コードデザイナファイルの読み込みに失敗しました", e.Message);
        }
    }
}

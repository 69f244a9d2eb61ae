/*
 * Builds drag-and-drop payloads shaped like a spreadsheet selection and checks how ExcelDrop reads
 * them. The "Link" stream supplies the book, sheet and R1C1 reference, and "HTML Format" supplies
 * merged cells. "SymbolicLink" (SYLK) text supplies the cells that start with a keyword, and a
 * "Biff12" entry marks the book as xlsx.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class ExcelDropTests
    {
        /// <summary>As from an OLE source, every read of a stream gives a fresh one.</summary>
        class SpreadsheetData : DataObject
        {
            /// <summary>
            /// A stored MemoryStream would otherwise be handed out as the same object on every
            /// read. ToArray copies all its bytes whatever its position, so each read starts a
            /// fresh stream at position 0.
            /// </summary>
            public override object GetData(string format)
            {
                MemoryStream stream = base.GetData(format) as MemoryStream;
                return stream != null ? new MemoryStream(stream.ToArray()) : base.GetData(format);
            }
        }

        /// <summary>The drop data that a spreadsheet gives for a selection.</summary>
        internal static DragEventArgs Drop(string book, string sheet, string reference, string html = null, string sylk = null, bool xlsx = false, int keyState = 0)
        {
            DataObject data = new SpreadsheetData();
            // The link reads "Excel", NUL, "[book]sheet", NUL, the reference, NUL, encoded with
            // Encoding.Default.
            data.SetData("Link", new MemoryStream(Encoding.Default.GetBytes("Excel\0[" + book + "]" + sheet + "\0" + reference + "\0")));
            if (html != null) data.SetData("HTML Format", html);
            if (sylk != null) data.SetData("SymbolicLink", new MemoryStream(Encoding.Default.GetBytes(sylk)));
            // Only the presence of Biff12 matters, so an empty stream is enough to select xlsx.
            if (xlsx) data.SetData("Biff12", new MemoryStream(new byte[0]));
            return new DragEventArgs(data, keyState, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
        }

        [Fact]
        public void ReadsACellWithItsBookAndSheet()
        {
            _DropData d = ExcelDrop.GetDropData(Drop("Book1.xlsx", "Sheet1", "R2C2"));
            Assert.Equal("Book1.xlsx", d.filename);
            Assert.Equal("Book1", d.bookname);
            Assert.Equal("Sheet1", d.sheetname);
            // R2C2 is row 2, column 2, which is B2. The end coordinates are -1 for a single cell.
            Assert.Equal("B2", d.cell);
            Assert.Equal(new[] { 2, 2, -1, -1 }, new[] { d.sx, d.sy, d.ex, d.ey });
        }

        [Fact]
        public void ReadsARangeAndAQuotedSheetName()
        {
            _DropData d = ExcelDrop.GetDropData(Drop("Book1.xls", "'O''Neil'", "R2C2:R5C28"));
            // The outer quotes are removed and the doubled quote becomes one.
            Assert.Equal("O'Neil", d.sheetname);
            // Column 28 is AB: A to Z cover 1 to 26, AA is 27 and AB is 28.
            Assert.Equal("B2:AB5", d.cell);
            Assert.Equal(new[] { 2, 2, 28, 5 }, new[] { d.sx, d.sy, d.ex, d.ey });
        }

        [Fact]
        public void WidensWholeRowsAndColumnsToTheSheetLimits()
        {
            _DropData row = ExcelDrop.GetDropData(Drop("Book1.xls", "Sheet1", "R5"));
            Assert.Equal("5", row.cell);
            // A whole row R5 spans column 0 to the xls column limit.
            Assert.Equal(new[] { 0, 5, ExcelDrop.xls_maxcol, 5 }, new[] { row.sx, row.sy, row.ex, row.ey });

            _DropData columns = ExcelDrop.GetDropData(Drop("Book1.xlsx", "Sheet1", "C3:C5", xlsx: true));
            Assert.Equal(_FileType.xlsx, columns.filetype);
            Assert.Equal("C:E", columns.cell);
            // C3:C5 names columns 3 to 5, so C:E. Because Biff12 is present, the rows run from 0
            // to the xlsx row limit.
            Assert.Equal(new[] { 3, 0, 5, ExcelDrop.xlsx_maxrow }, new[] { columns.sx, columns.sy, columns.ex, columns.ey });
        }

        [Fact]
        public void RecordsMergedCellsFromTheHtmlAtTheDropPosition()
        {
            // The drop starts at column 2, row 3. "a" spans two columns there, giving (2,3) 2x1.
            // On the next row "c" sits at column 2 and "d" at column 3 spans two rows, giving
            // (3,4) 1x2.
            string html = "<table>\r\n<tr>\r\n<td colspan=2>a</td>\r\n<td>b</td>\r\n</tr>\r\n<tr>\r\n<td>c</td>\r\n<td rowspan=2>d</td>\r\n</tr>\r\n</table>\r\n";
            _DropData d = ExcelDrop.GetDropData(Drop("Book1.xls", "Sheet1", "R3C2:R4C4", html));
            Assert.Equal(2, d.mergeCell.Count);
            Assert.Equal(new[] { 2, 3, 2, 1 }, new[] { d.mergeCell[0].posX, d.mergeCell[0].posY, d.mergeCell[0].countX, d.mergeCell[0].countY });
            Assert.Equal(new[] { 3, 4, 1, 2 }, new[] { d.mergeCell[1].posX, d.mergeCell[1].posY, d.mergeCell[1].countX, d.mergeCell[1].countY });

            // Spans of two digits, a quoted span, and a row that leaves out the cell merged down into it.
            html = "<table>\r\n<tr>\r\n<td rowspan=10>a</td>\r\n<td colspan=12>b</td>\r\n</tr>\r\n<tr>\r\n<td colspan=\"10\">c</td>\r\n</tr>\r\n</table>\r\n";
            // "a" covers column 2 for rows 3 to 12, giving (2,3) 1x10, and "b" gives (3,3) 12x1.
            // On row 4, column 2 is already taken, so "c" starts at column 3, giving (3,4) 10x1.
            d = ExcelDrop.GetDropData(Drop("Book1.xlsx", "Sheet1", "R3C2:R12C13", html));
            Assert.Equal(new[] { 2, 3, 1, 10, 3, 3, 12, 1, 3, 4, 10, 1 }, new[] {
                d.mergeCell[0].posX, d.mergeCell[0].posY, d.mergeCell[0].countX, d.mergeCell[0].countY,
                d.mergeCell[1].posX, d.mergeCell[1].posY, d.mergeCell[1].countX, d.mergeCell[1].countY,
                d.mergeCell[2].posX, d.mergeCell[2].posY, d.mergeCell[2].countX, d.mergeCell[2].countY });
        }

        [Fact]
        public void FindsTheCellsThatStartWithTheKeyword()
        {
            // Only text values starting with "**" match. "plain", the number 12 and the empty
            // string do not. The second match takes its row 3 from the F record before it, and its
            // column 2 from X2.
            string sylk = "ID;P\r\nC;Y1;X1;K\"**name\"\r\nC;X2;K\"plain\"\r\nF;Y3;X1\r\nC;X2;K\"**total\";E1\r\nC;Y4;X1;K12\r\nC;Y5;X1;K\"\";ER1C1\r\nE\r\n";
            _VariableData[] found = ExcelDrop.GetVariableData(Drop("Book1.xls", "Sheet1", "R1C1:R4C2", sylk: sylk), "**", false);
            Assert.Equal(2, found.Length);
            Assert.Equal(new object[] { "**name", 1, 1 }, new object[] { found[0].name, found[0].x, found[0].y });
            Assert.Equal(new object[] { "**total", 2, 3 }, new object[] { found[1].name, found[1].x, found[1].y });

            // Passing true strips the keyword from the name. The second match is still found even
            // though the reference is a single cell.
            Assert.Equal("total", ExcelDrop.GetVariableData(Drop("Book1.xls", "Sheet1", "R1C1", sylk: sylk), "**", true)[1].name);
            // No match gives null rather than an empty array.
            Assert.Null(ExcelDrop.GetVariableData(Drop("Book1.xls", "Sheet1", "R1C1", sylk: sylk), "$", false));
        }

        [Fact]
        public void ADropWithoutLinkDataGivesNull()
        {
            DragEventArgs e = new DragEventArgs(new DataObject("Text", "a"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // Data without the "Link" format gives no drop data at all.
            Assert.Null(ExcelDrop.GetDropData(e));
        }
    }
}

/*
 * Reads what an Excel range dragged onto a window carries, taking book, sheet and cell position
 * from clipboard formats in the drag data. GetDropData runs three readers in a fixed order on one
 * _DropData. The Link format gives the file, the sheet and an R1C1 range, which is turned into A1
 * text and numeric bounds. The HTML format then records merged cells relative to that start, and
 * the Hyperlink format last overwrites file and sheet names, falling back to the Link values when
 * it cannot be read. GetVariableData separately scans the SymbolicLink format for string cells
 * that start with a keyword.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Text.RegularExpressions;


namespace JalvoRia.ExcelCreator.Design
{
    class ExcelDrop
    {
        /// <summary>
        /// Row and column counts of the xls and xlsx grids, used as the far end of a whole-row or
        /// whole-column reference.
        /// </summary>
        public static readonly int xls_maxrow = 65536;
        public static readonly int xls_maxcol = 256;

        public static readonly int xlsx_maxrow = 1048576;
        public static readonly int xlsx_maxcol = 16384;
        
        /// <summary>
        /// Returns null when the drag has no Link format, because the later steps rely on the
        /// position and names read there; fields that could not be read stay as empty strings and
        /// -1 bounds.
        /// </summary>
        public static _DropData GetDropData(DragEventArgs e)
        {
            _DropData dropData = new _DropData(_FileType.xls);
            // A drag offering the Biff12 format is taken as xlsx and anything else as xls; this
            // must be set before GetLink, which picks the grid limits from it.
            dropData.filetype = (e.Data.GetDataPresent("Biff12")) ? _FileType.xlsx : _FileType.xls;

            // Link情報を取得
            if ( !GetLink(e, dropData) )
            {
                return null;
            }

            // HTML Format情報を取得
            GetHTMLFormat(e, dropData);

            // Hyperlink情報を取得
            GetHyperlink(e, dropData);

            // シート名の前後にシングルクォーテーションがあれば削除
            dropData.sheetname = dropData.sheetname.TrimStart('\'');
            dropData.sheetname = dropData.sheetname.TrimEnd('\'');
            // Doubled quotes inside the name collapse to one by way of a temporary '?', e.g.
            // 'A''B' becomes A'B.
            dropData.sheetname = dropData.sheetname.Replace("\'\'", "?");
            dropData.sheetname = dropData.sheetname.Replace('?', '\'');

            return dropData;
        }

         // ドロップされたエクセルのセル情報を取得
        private static bool GetLink(DragEventArgs e, _DropData dropData)
        {
            string format = "Link";
            MemoryStream ms = (MemoryStream)(e.Data.GetData(format));

            if (ms == null)
            {
                return false;
            }
            byte[] array = ms.ToArray();
            ms.Close();
            Encoding encoding = Encoding.GetEncoding(0);
            string str = encoding.GetString(array);

            int i = 0;
            string excel = "Excel";
            int pos = 0;

            // The bytes are decoded with the system default code page and split at NUL characters;
            // each piece is dropped if it is the word Excel, read as book and sheet if it holds
            // both brackets, and otherwise tried as an R1C1 reference.
            for (; i < str.Length; i++)
            {
                if (str[i] == 0)
                {
                    //0で切れる文字
                    string item = str.Substring(pos, i - pos);

                    //Excel判定
                    if (item.Length == excel.Length && string.Compare(item, excel, true) == 0)
                    {
                        i++;
                        pos = i;
                        continue;
                    }

                    if ( item.Contains("[") && item.Contains("]") )
                    {
                        // [Sample_R1C1.xls]Sheet1 のような形式の場合、
                        string filename = "";
                        string sheetname = "";
                        // For example [Book1.xls]Sheet1 gives file Book1.xls, book Book1 and sheet
                        // Sheet1; a folder written before the bracket stays in the file name.
                        bool ret = GetBookInfo(item, ref filename, ref sheetname);
                        if (ret)
                        {
                            dropData.filename = filename;
                            dropData.bookname = Path.GetFileNameWithoutExtension(filename);
                            dropData.sheetname = sheetname;
                        }
                    }
                    else
                    {
                        // On a parse failure GetXY resets the pair it was filling to -1 and no
                        // cell text is set.
                        bool ret = GetCellPos(item, ref dropData.sx, ref dropData.sy, ref dropData.ex, ref dropData.ey);
                        if (ret)
                        {
                            dropData.cellr1c1 = item;
                            // R1C1 numbers start at 1 while GetA1String takes zero-based indexes,
                            // hence the minus one; a missing part (-1) becomes -2 and is left out,
                            // so R3 gives 3 and R2C3:R4C5 gives C2:E4.
                            dropData.cell = GetA1String(dropData.sx - 1, dropData.sy - 1);
                            if (dropData.ex != -1 || dropData.ey != -1)
                            {
                                dropData.cell += ":" + GetA1String(dropData.ex - 1, dropData.ey - 1);
                            }

                            // A whole-row reference has no column, so it is widened from column 0
                            // to the grid's column limit, and a single row ends where it starts;
                            // R3 on an xls book gives sx 0, ex 256, sy and ey 3.
                            if (dropData.sx == -1)
                            {
                                dropData.sx = 0;
                                dropData.ex = (dropData.filetype == _FileType.xls) ? xls_maxcol : xlsx_maxcol;
                                if (dropData.ey == -1)
                                {
                                    dropData.ey = dropData.sy;
                                }
                            }
                            // Likewise a whole-column reference spans rows 0 to the row limit; C2
                            // on an xlsx book gives sy 0, ey 1048576, sx and ex 2.
                            if (dropData.sy == -1)
                            {
                                dropData.sy = 0;
                                dropData.ey = (dropData.filetype == _FileType.xls) ? xls_maxrow : xlsx_maxrow;
                                if (dropData.ex == -1)
                                {
                                    dropData.ex = dropData.sx;
                                }
                            }
                        }
                    }

                    pos = ++i;
                }
            }
            return true;
        }

        // ドロップされたエクセルのセル属性を取得
        private static void GetHTMLFormat(DragEventArgs e, _DropData dropData)
        {
            string format = "HTML Format";
            string html = (string)(e.Data.GetData(format));
            if (html == null)
            {
                return;
            }

            // The HTML is read line by line in lowercase, counting at most one cell per line;
            // offsetX and offsetY count cells from sx and sy, so GetLink must have set those
            // first.
            Stream stream = new MemoryStream(Encoding.Default.GetBytes(html));
            StreamReader streamReader = new StreamReader(stream);
            string strLine = "";

            int offsetX = 0;
            int offsetY = 0;

            // The outer loop skips ahead to a line holding <tr, and the inner loop then reads that
            // row's cells up to </tr.
            while ((strLine = streamReader.ReadLine()) != null)
            {
                strLine = strLine.Trim().ToLower();
                if (strLine.IndexOf("<tr") < 0)
                {
                    continue;
                }

                while ((strLine = streamReader.ReadLine()) != null)
                {
                    strLine = strLine.Trim().ToLower();
                    if (strLine.IndexOf("</tr") >= 0)
                    {
                        break;
                    }

                    if (strLine.IndexOf("<td") >= 0)
                    {
                        // A cell merged down from a row above is left out of the rows below, so
                        // the columns it covers are skipped.
                        for (int m = 0; m < dropData.mergeCell.Count; m++)
                        {
                            MergeCell above = dropData.mergeCell[m];
                            // A merge covers this spot when it began on an earlier row, still
                            // spans this row and spans this column; its own row is excluded
                            // because its colspan already advanced offsetX there. offsetX jumps
                            // past its right edge and the scan restarts, since the new spot may
                            // fall inside another merge. E.g. with sx 2, a merge at column 2, row
                            // 5, 3 wide and 2 high, seen from row 6, sets offsetX to 2 + 3 - 2 =
                            // 3.
                            if (above.posY < dropData.sy + offsetY && dropData.sy + offsetY < above.posY + above.countY &&
                                above.posX <= dropData.sx + offsetX && dropData.sx + offsetX < above.posX + above.countX)
                            {
                                offsetX = above.posX + above.countX - dropData.sx;
                                // Set to -1 so that the loop's increment restarts the scan at 0.
                                m = -1;
                            }
                        }
                        int posColSpan = strLine.IndexOf("colspan=");
                        int posRowSpan = strLine.IndexOf("rowspan=");

                        int spanCol = 1;
                        int spanRow = 1;

                        if (posColSpan >= 0 || posRowSpan >= 0)
                        {
                            // 結合セルの場合
                            if (posColSpan >= 0)
                            {
                                // Takes the digits right after colspan=, with or without an
                                // opening quote, e.g. colspan="3" gives 3.
                                string colSpan = Regex.Match(strLine.Substring(posColSpan + 8), "^[\"']?(\\d+)").Groups[1].Value;
                                int.TryParse(colSpan, out spanCol);
                            }
                            if (posRowSpan >= 0)
                            {
                                string rowSpan = Regex.Match(strLine.Substring(posRowSpan + 8), "^[\"']?(\\d+)").Groups[1].Value;
                                int.TryParse(rowSpan, out spanRow);
                            }
                            // The merge is stored at its absolute sheet position so that later
                            // rows can compare their own position against it.
                            dropData.mergeCell.Add(new MergeCell(dropData.sx + offsetX, dropData.sy + offsetY, spanCol, spanRow));
                        }
                        offsetX += spanCol;
                    }
                }
                // Each row, whether or not it held cells, starts again at column 0 one row lower.
                offsetX = 0;
                offsetY++;
            }
        }

        // ドロップされたエクセルの開始位置を取得
        private static Point GetStartOffset(DragEventArgs e, _DropData dropData)
        {
            string format = "SymbolicLink";
            MemoryStream ms = (MemoryStream)(e.Data.GetData(format));
            if (ms == null)
            {
                return new Point(0, 0);
            }

            StreamReader streamReader = new StreamReader(ms, Encoding.Default);

            string strLine = "";
            int x = 0;
            int y = 0;

            // １行ずつ読み込む
            while ((strLine = streamReader.ReadLine()) != null)
            {
                int pos = strLine.IndexOf(';');
                if (pos < 0)
                {
                    continue;
                }

                string head = strLine.Substring(0, pos);
                switch (head)
                {
                    case "B":
                        x = GetX(strLine, x);
                        y = GetY(strLine, y);

                        ms.Close();

                        return new Point(x, y);
                    case "C":
                        x = GetX(strLine, x);
                        y = GetY(strLine, y);

                        ms.Close();

                        return new Point(x, y);
                    case "F":
                        x = GetX(strLine, x);
                        y = GetY(strLine, y);
                        break;
                        
                }
            }
            ms.Close();
            return new Point(x, y);
        }

        // ドロップされたエクセルのファイル名とシート名を取得
        private static void GetHyperlink(DragEventArgs e, _DropData dropData)
        {
            string format = "Hyperlink";
            MemoryStream ms = (MemoryStream)(e.Data.GetData(format));

            if (ms == null)
            {
                return;
            }

            // pos is a byte offset into the buffer: a 32-bit flag read at offset 20 decides which
            // length-prefixed blocks are skipped, and then a file name and a sheet text, both
            // UTF-16, are read.
            Int32 flag = 0;
            Int32 len = 0;
            Int32 pos = 20;
            byte[] array = ms.ToArray();
            ms.Close();

            // The Link values are kept so the catch can put them back.
            string filename = dropData.filename;
            string sheetname = dropData.sheetname;

            try
            {
                flag = BitConverter.ToInt32(array, pos);
                pos += 4;

                // When flag bits 0x04 and 0x10 are both set, a block is skipped: a 4-byte count
                // plus that many two-byte characters.
                if ((flag & 0x0014) == 0x0014)
                {
                    len = BitConverter.ToInt32(array, pos);
                    pos = (len * 2) + 4 + pos;
                }

                // Unless bit 0x100 is set, 18 bytes are passed, then a block whose 4-byte count is
                // in bytes.
                if ((flag & 0x00000100) != 0x00000100)
                {
                    pos += 18;

                    len = BitConverter.ToInt32(array, pos);
                    pos += len + 4;
                }

                pos += 28;

                // This length is a byte count; the name begins 6 bytes after the start of the
                // count.
                len = BitConverter.ToInt32(array, pos);
                pos += 6;
                byte[] filedata = new byte[len];
                Array.Copy(array, pos, filedata, 0, len);
                dropData.filename = Encoding.Unicode.GetString(filedata);
                dropData.bookname = Path.GetFileNameWithoutExtension(dropData.filename);

                pos += len;
                // The sheet length is a character count, doubled to get bytes for UTF-16.
                len = BitConverter.ToInt32(array, pos);
                pos += 4;
                len *= 2;
                byte[] sheetdata = new byte[len];
                Array.Copy(array, pos, sheetdata, 0, len);
                dropData.sheetname = Encoding.Unicode.GetString(sheetdata);
                // Only the text before the first '!' is kept; if there is none, Substring throws
                // and the catch restores the Link values, as it does for any read past the
                // buffer's end.
                dropData.sheetname = dropData.sheetname.Substring(0, dropData.sheetname.IndexOf('!'));
            }
            catch (Exception)
            {
                // 取得できなかった場合はLinkで取得した情報をセット
                dropData.filename = filename;
                dropData.bookname = Path.GetFileNameWithoutExtension(dropData.filename);
                dropData.sheetname = sheetname;
            }
        }

        #region ●SymbolicLink情報から必要情報を抜き出す
        /// <summary>
        /// 変数情報の取得
        /// ・文字列セルから、指定された文字で始まるものをListに突っ込んで返す
        /// </summary>
        public static _VariableData[] GetVariableData(DragEventArgs e, string keyword, bool deleteKeyword)
        {
            string format = "SymbolicLink";
            MemoryStream ms = (MemoryStream)(e.Data.GetData(format));
            if (ms == null)
            {
                return null;
            }

            List<_VariableData> dataList = new List<_VariableData>();

            // Each line is a record whose type comes before the first ';'; C records hold a cell
            // and F records hold formatting. Either may give X and Y, and a record without one
            // keeps the last value, so x and y carry across lines.
            StreamReader streamReader = new StreamReader(ms, Encoding.Default);

            string strLine = "";
            int x = 0;
            int y = 0;

            // １行ずつ読み込む
            while ((strLine = streamReader.ReadLine()) != null)
            {
                int pos = strLine.IndexOf(';');
                if (pos < 0)
                {
                    continue;
                }

                string head = strLine.Substring(0, pos);
                switch (head)
                {
                    case "C":
                        x = GetX(strLine, x);
                        y = GetY(strLine, y);

                        string str = GetData(strLine);
                        if (str == null)
                        {
                            continue;
                        }
                        // Case-sensitive prefix match on the first keyword.Length characters; a
                        // value shorter than the keyword never matches, and an empty keyword
                        // matches every string cell.
                        if (string.Compare(str, 0, keyword, 0, keyword.Length) != 0)
                        {
                            continue;
                        }
                        _VariableData data = new _VariableData();
                        if (deleteKeyword)
                        {
                            // With keyword $ and cell text $Total, the name becomes Total.
                            str = str.Substring(keyword.Length);
                        }
                        data.name = str;
                        data.x = x;
                        data.y = y;
                        dataList.Add(data);
                        break;

                    case "F":
                        x = GetX(strLine, x);
                        y = GetY(strLine, y);
                        break;
                        
                }
            }
            ms.Close();
            // Finding no match gives null, the same as a missing format, and not an empty array.
            if (dataList.Count == 0)
            {
                return null;
            }
            _VariableData[] dataArray = new _VariableData[dataList.Count];
            dataList.CopyTo(dataArray);
            return dataArray;
        }

        // SymbolicLink文字列から先頭のX座標を取得
        private static int GetX(string strLine, int x)
        {
            int id = GetPos(strLine, ";X");
            // A record without this field keeps the coordinate carried in from earlier lines.
            if (id == -1)
            {
                return x;
            }
            else
            {
                return id;
            }
        }

        // SymbolicLink文字列から先頭のY座標を取得
        private static int GetY(string strLine, int y)
        {
            int id = GetPos(strLine, ";Y");
            if (id == -1)
            {
                return y;
            }
            else
            {
                return id;
            }
        }

        // SymbolicLink文字列から指定された座標を取得
        private static int GetPos(string strLine, string strXY)
        {
            int id = strLine.IndexOf(strXY);
            if (id < 0)
            {
                return -1;
            }
            // Keeps the digits directly after the two-character tag, e.g. ;X12;K gives 12.
            string strX = strLine.Substring(id + 2);
            for (int i = 0; i < strX.Length; i++)
            {
                if (strX[i] < '0' || strX[i] > '9')
                {
                    strX = strX.Substring(0, i);
                    break;
                }
            }
            return int.Parse(strX);
        }

        // SymbolicLink文字列からデータ情報を取得
        private static string GetData(string strLine)
        {
            // Only quoted values, which follow ;K", are returned; a record holding a number such
            // as ;K12 gives null.
            int pos = strLine.IndexOf(";K\"");
            if (pos < 0)
            {
                return null;
            }
            string str = strLine.Substring(pos + 3);
            // Each later field cuts the text one character before its ';', which drops the closing
            // quote, e.g. abc";E... gives abc.
            pos = str.IndexOf(";E");
            if (pos >= 0)
            {
                str = str.Substring(0, pos - 1);
            }
            pos = str.IndexOf(";P");
            if (pos >= 0)
            {
                str = str.Substring(0, pos - 1);
            }
            pos = str.IndexOf(";G");
            if (pos >= 0)
            {
                str = str.Substring(0, pos - 1);
            }
            if (str.EndsWith("\""))
            {
                str = str.Substring(0, str.Length - 1);
            }
            pos = str.IndexOf('\x1b');
            if (pos >= 0)
            {
                if (str[pos+1] == ' ')
                {
                    str = str.Substring(0, pos);
                }
            }
            return str;
        }
        #endregion

        #region ●リンクの文字列から情報を取得
        #region ・リンクから、ファイル名とシート名を取得
        /// <summary>
        /// Splits at the first ']': the part before it, with any '[' removed, is the file name and
        /// the rest is the sheet. A link with no ']' makes Substring throw and returns false.
        /// </summary>
        private static bool GetBookInfo(string link, ref string filename, ref string sheetname)
        {
            try
            {
                int id = link.IndexOf(']');
                filename = link.Substring(0, id);
                sheetname = link.Substring(id + 1, link.Length - id - 1);
                filename = filename.Replace("[", "");
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region ・リンクから、セル位置を取得
        /// <summary>
        /// Splits an R1C1 reference at ':' and parses each half with GetXY; with no ':' the end
        /// half is empty, which GetXY accepts without changing ex and ey.
        /// </summary>
        private static bool GetCellPos(string cell, ref int sx, ref int sy, ref int ex, ref int ey)
        {
            string cell1 = cell.Trim();
            string cell2 = "";

            int id = 0;
            if (cell.Contains(":"))
            {
                id = cell.IndexOf(':');
                cell1 = cell.Substring(0, id);
                cell2 = cell.Substring(id + 1, cell.Length - id - 1);
            }

            if (GetXY(cell1, ref sx, ref sy) == false)
            {
                return false;
            }

            if (GetXY(cell2, ref ex, ref ey) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills x with the column and y with the row, using -1 for a missing part: C4 gives x 4
        /// and y -1, R7 gives x -1 and y 7, R99C1 gives y 99 and x 1. Any parse failure sets both
        /// to -1 and returns false.
        /// </summary>
        private static bool GetXY(string cell, ref int x, ref int y)
        {
            if (cell.Length == 0)
            {
                return true;
            }

            string str = "";
            try
            {
                // 'C1' 形式
                int colpos = cell.IndexOf('C');
                if (colpos == 0)
                {
                    str = cell.Substring(colpos + 1, cell.Length - 1);
                    x = int.Parse(str);
                    y = -1;
                }
                else if (colpos < 0)
                {
                    // 'R1' 形式
                    colpos = cell.IndexOf('R');
                    str = cell.Substring(colpos + 1, cell.Length - 1);
                    y = int.Parse(str);
                    x = -1;
                }
                else
                {
                    // 'R99C1' 形式
                    int rowpos = cell.IndexOf('R');
                    str = cell.Substring(rowpos + 1, colpos - 1);
                    string strCol = cell.Substring(colpos + 1, cell.Length - colpos - 1);
                    y = int.Parse(str);
                    x = int.Parse(strCol);
                }
            }
            catch
            {
                x = y = -1;
                return false;
            }
            return true;
        }

        // R1C1でのアドレスをA1へ変換
        private static string GetA1String(int x, int y)
        {
            // Turns zero-based column x and row y into A1 text. Columns from 702 up take three
            // letters, from 26 up two, otherwise one, e.g. x 27, y 4 gives AB5 and x 702 gives
            // AAA. A negative x or y leaves that part out, and x above 16383 gives no letters.
            const int A_CODE = (int)'A';
            int pos = 0;

            char[] column = new char[5];    // 5は念のため

            if (x >= 0 && x <= 16383)
            {
                if (x >= 702)
                {
                    column[pos++] = (char)(A_CODE + ((x - 702) / 676));
                }
                if (x >= 26)
                {
                    column[pos++] = (char)(A_CODE + ((x / 26) - 1) % 26);
                }
                column[pos++] = (char)(A_CODE + x % 26);
            }

            string str = new string(column, 0, pos);
            if (y >= 0)
            {
                str += (y + 1).ToString();
            }
            return str;
        }
        #endregion
        #endregion
   }
}

// Stand-in for Excel as the source of a drag (Excel does not run here). A grid of cells to type
// into and select, the book's file name and the sheet name, and a handle from which the mouse
// drags the selected rectangle with the data formats Excel gives for it: "Link", "HTML Format",
// "SymbolicLink" and, for an .xlsx book, "Biff12".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Example
{
    class ExcelStandIn : Form
    {
        readonly DataGridView grid = new DataGridView();
        readonly TextBox fileNameBox = new TextBox();
        readonly TextBox sheetNameBox = new TextBox();
        readonly Label dragHandle = new Label();

        public ExcelStandIn()
        {
            Text = "Excel (stand-in)";
            ClientSize = new System.Drawing.Size(440, 420);

            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.RowHeadersWidth = 40;
            for (int column = 0; column < 8; column++)
            {
                grid.Columns.Add(((char)('A' + column)).ToString(), ((char)('A' + column)).ToString());
                grid.Columns[column].Width = 48;
                grid.Columns[column].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            grid.RowCount = 15;
            for (int row = 0; row < grid.RowCount; row++)
            {
                grid.Rows[row].HeaderCell.Value = (row + 1).ToString();
            }

            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Top;
            bar.Height = 30;
            fileNameBox.Text = "Book1.xlsx";
            sheetNameBox.Text = "Sheet1";
            dragHandle.Text = "ここからドラッグ";
            dragHandle.AutoSize = true;
            dragHandle.BorderStyle = BorderStyle.FixedSingle;
            dragHandle.MouseDown += delegate { DoDragDrop(GetSelectionData(), DragDropEffects.Copy); };
            bar.Controls.AddRange(new Control[] { fileNameBox, sheetNameBox, dragHandle });

            Controls.Add(grid);
            Controls.Add(bar);
        }

        /// <summary>
        /// The drop data of the selected rectangle. A selection of every row goes as whole
        /// columns, one of every column as whole rows.
        /// </summary>
        DataObject GetSelectionData()
        {
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = -1, c2 = -1;
            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                r1 = Math.Min(r1, cell.RowIndex);
                c1 = Math.Min(c1, cell.ColumnIndex);
                r2 = Math.Max(r2, cell.RowIndex);
                c2 = Math.Max(c2, cell.ColumnIndex);
            }
            if (r2 < 0)
            {
                r1 = r2 = c1 = c2 = 0;
            }

            string reference;
            if (r1 == 0 && r2 == grid.RowCount - 1)
            {
                reference = "C" + (c1 + 1) + (c1 == c2 ? "" : ":C" + (c2 + 1));
            }
            else if (c1 == 0 && c2 == grid.ColumnCount - 1)
            {
                reference = "R" + (r1 + 1) + (r1 == r2 ? "" : ":R" + (r2 + 1));
            }
            else
            {
                reference = "R" + (r1 + 1) + "C" + (c1 + 1);
                if (r1 != r2 || c1 != c2)
                {
                    reference += ":R" + (r2 + 1) + "C" + (c2 + 1);
                }
            }

            StringBuilder html = new StringBuilder("<html>\r\n<body>\r\n<table>\r\n");
            StringBuilder sylk = new StringBuilder("ID;P\r\n");
            for (int row = r1; row <= r2; row++)
            {
                html.Append("<tr>\r\n");
                for (int column = c1; column <= c2; column++)
                {
                    string text = Convert.ToString(grid[column, row].Value);
                    html.Append("<td>").Append(text).Append("</td>\r\n");
                    if (text.Length > 0)
                    {
                        sylk.AppendFormat("C;Y{0};X{1};K\"{2}\"\r\n", row - r1 + 1, column - c1 + 1, text);
                    }
                }
                html.Append("</tr>\r\n");
            }
            html.Append("</table>\r\n</body>\r\n</html>\r\n");
            sylk.Append("E\r\n");

            ExcelData data = new ExcelData();
            data.SetStream("Link", Encoding.Default.GetBytes("Excel\0[" + fileNameBox.Text + "]" + sheetNameBox.Text + "\0" + reference + "\0"));
            data.SetData("HTML Format", html.ToString());
            data.SetStream("SymbolicLink", Encoding.Default.GetBytes(sylk.ToString()));
            if (fileNameBox.Text.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                data.SetStream("Biff12", new byte[0]);
            }
            return data;
        }

        /// <summary>
        /// As from an OLE source, every read of a stream format gives a fresh stream: the reader
        /// closes what it reads, and a drag reads the data several times.
        /// </summary>
        class ExcelData : DataObject
        {
            readonly Dictionary<string, byte[]> streams = new Dictionary<string, byte[]>();

            public void SetStream(string format, byte[] bytes)
            {
                streams[format] = bytes;
                SetData(format, new MemoryStream(bytes));
            }

            public override object GetData(string format)
            {
                byte[] bytes;
                return streams.TryGetValue(format, out bytes) ? new MemoryStream(bytes) : base.GetData(format);
            }
        }
    }
}

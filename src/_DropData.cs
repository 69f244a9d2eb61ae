/*
 * Holds what ExcelDrop reads from one drag: names, the range as A1 and R1C1 text, numeric bounds
 * and merged cells, plus a plain record for each keyword cell. Empty strings and -1 bounds stand
 * for values that were not found.
 */
using System;
using System.Collections.Generic;

namespace JalvoRia.ExcelCreator.Design
{
    internal class _DropData
    {
        public _FileType filetype;
        public string filename = "";
        public string bookname = "";
        public string sheetname = "";
        public string cell = "";
        public string cellr1c1 = "";
        public _DataType datatype = _DataType.Auto;
        /// <summary>
        /// -1 means not given; GetLink may widen these bounds to cover a whole row or column.
        /// </summary>
        public int sx = -1;
        public int sy = -1;
        public int ex = -1;
        public int ey = -1;
        public List<MergeCell> mergeCell = new List<MergeCell>();

        public _DropData(_FileType type)
        {
            filetype = type;
            // Repeats the field defaults, so change both together.
            filename = bookname = sheetname = cell = cellr1c1 = "";
            datatype = _DataType.Auto;
            sx = sy = ex = ey = -1;
        }
    }

    internal class _VariableData
    {
        public string name;
        public int x;
        public int y;
    }

    // ドロップで判定できる型
    internal enum _FileType
    {
        /// <summary>
        /// Order is xls then xlsx, the reverse of the public FileType, so numeric casts between the
        /// two swap them.
        /// </summary>
        xls,
        xlsx,
    }
    internal enum _DataType
    {
        Auto,
        String,
        Integer,
        Double,
        DateTime,
        Date,
        Time,
    }

    internal class MergeCell
    {
        /// <summary>
        /// Position is absolute on the sheet, as GetHTMLFormat records it; the counts are spans in
        /// columns and rows.
        /// </summary>
        public int posX;
        public int posY;
        public int countX;
        public int countY;

        public MergeCell(int px, int py, int cx, int cy)
        {
            posX = px;
            posY = py;
            countX = cx;
            countY = cy;
        }
    
    }
}

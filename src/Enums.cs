/*
 * Defines the public option sets the designer offers for cells, fonts, borders, fills, alignment,
 * repeats and output, plus the integer kinds used for InfoKind. Several sets carry explicit
 * numbers instead of the default 0, 1, 2, so keep those values exactly as written when members are
 * added or reordered.
 */
using System;

namespace JalvoRia.ExcelCreator.Design
{
    public enum CellType
    {
        A1形式,
        座標,
        変数名,
        セル名,
    }
    public enum DataType
    {
        自動,
        文字列,
        整数,
        実数,
        日付,
        コメント,
        未設定,
    }
    public enum BorderStyle
    {
        /// <summary>
        /// 設定しない is int.MaxValue, apart from the other styles, which count up by one in the top
        /// byte starting from 線なし at zero.
        /// </summary>
        設定しない = 0x7fFFffFF,
        線なし = 0x00000000,                //       線なし
        実線 = 0x01000000,
        太線 = 0x02000000,              //       太線
        破線 = 0x03000000,
        点線 = 0x04000000,              //       点線
        極太線 = 0x05000000,            //      極太線
        二重線 = 0x06000000,
        細実線 = 0x07000000,
        中破線 = 0x08000000,              //       中破線
        細一点鎖線 = 0x09000000,          //       細一点鎖線
        中一点鎖線 = 0x0a000000,              //       中一点鎖線
        細二点鎖線 = 0x0b000000,          //       細二点鎖線
        中二点鎖線 = 0x0c000000,          //       中二点鎖線
        中一点斜鎖線 = 0x0d000000,    //   中一点斜鎖線
    }
    public enum FontStyle
    {
        /// <summary>
        /// BoldItalic equals Bold | Italic (1 | 2 = 3), and Strike, Up and Down each take a bit of
        /// their own, so values combine with bitwise or even though the enum carries no Flags
        /// attribute.
        /// </summary>
        Normal = 0x00000000,
        Bold = 0x00000001,
        Italic = 0x00000002,
        BoldItalic = 0x00000003,
        Strike = 0x00000004,
        Up = 0x00000008,
        Down = 0x00000010,
    }
    public enum HorizontalAlignment
    {
        標準 = 20,
        左詰め = 21,
        中央揃え = 22,
        右詰め = 23,
        繰り返し = 24,
        両端揃え = 25,
        選択範囲内で中央 = 26,
        均等割り付け = 27,
    }
    public enum Language
    {
        VB, 
        CSharp,
    }
    public enum OpenType
    {
        Create, 
        Overlay, 
        Embed,
        OverWrite, 
        Read,
    }
    public enum Orientation
    {
        横書き = 100,
        縦書き = 101,
        反時計周りに90度回転 = 102,
        時計周りに90度回転 = 103,
    }
    public enum PatternStyle
    {
        /// <summary>
        /// As in BorderStyle, 設定しない is int.MaxValue and the rest count up in the top byte, here
        /// starting at 0x01.
        /// </summary>
        設定しない = 0x7fFFffFF,
        塗りつぶしなし = 0x01000000,
        塗りつぶし = 0x02000000,
        灰色50 = 0x03000000,
        灰色75 = 0x04000000,
        灰色25 = 0x05000000,
        横縞 = 0x06000000,
        縦縞 = 0x07000000,
        右下がり斜線縞 = 0x08000000,
        左下がり斜線縞 = 0x09000000,
        左下がり斜線格子 = 0x0a000000,
        極太線左下がり斜線格子 = 0x0b000000,
        実線横縞 = 0x0c000000,
        実線縦縞 = 0x0d000000,
        実線右下がり斜線縞 = 0x0e000000,
        実線左下がり斜線縞 = 0x0f000000,
        実線横格子 = 0x10000000,
        実線左下がり斜線格子 = 0x11000000,
        灰色125 = 0x12000000,
        灰色0625 = 0x13000000,
    }
    public enum RepeatCondition
    {
        回数指定 = 0,
        レコード = 1,
    }
    public enum RepeatType
    {
        /// <summary>
        /// These numbers differ from RepeatTypeDialog.RepeatKind, where 0 means vertical.
        /// </summary>
        なし = 0,
        縦方向 = 1,
        横方向 = 2,
    }
    public enum VerticalAlignment
    {
        上詰め = 1,
        中央揃え = 2,
        下詰め = 3,
        両端揃え = 4,
        均等割り付け = 5,
    }
    public enum SetCharValue
    {
        空白で上書, 
        空白は非上書,
        非空白で上書,
        非空白時非上書,
    }
    public enum Version
    {
        ver2007 = 0x0003,
        ver2010 = 0x0004,
    }
    public enum FileType
    {
        /// <summary>
        /// Here xlsx is 0 and xls is 1, the reverse of the internal _FileType, so a numeric cast
        /// between the two swaps them.
        /// </summary>
        xlsx,
        xls,
    }

    public enum FontULine
    {
        None = 0,
        Normal = 1,
        Double = 2,
    }


    /// <summary>
    /// CellInfo.InfoKind の値です。
    /// </summary>
    public static class InfoKind
    {
        public const int BookInfo = 0;
        public const int SheetInfo = 1;
        public const int CellInfo = 2;
    }

    public enum BoxType
    {
        箱型,
        格子線,
        上横線,
        下横線,
        左縦線,
        右縦線,
    }
}

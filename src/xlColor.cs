namespace JalvoRia.ExcelCreator.Design
{
    /// <summary>
    /// Colour codes. None is zero, and Auto is the bare 0x70000000 base. The named colours follow
    /// it one by one from 0x70000008 to 0x7000003F, so the values must not be renumbered. Entries
    /// ending in 2 share a label with an earlier entry but have their own value, so they are not
    /// aliases.
    /// </summary>
    public enum xlColor
    {
        None =             0x00000000,       // 無し
        Auto =             0x70000000,       // 自動
        Black =            0x70000008,       // 黒
        White =            0x70000009,       // 白
        Red =              0x7000000A,       // 赤
        Green =            0x7000000B,       // 緑
        Blue =             0x7000000C,       // 青
        Yellow =           0x7000000D,       // 黄
        Pink =             0x7000000E,       // ピンク
        Cyan =             0x7000000F,       // シアン
        DarkRed =          0x70000010,       // 暗い赤
        DarkGreen =        0x70000011,       // 暗い緑
        DrakBlue =         0x70000012,       // 暗い青
        DrakYellow =       0x70000013,       // 暗い黄色
        Purple =           0x70000014,       // 紫
        BlueGreen =        0x70000015,       // 青緑
        Gray25 =           0x70000016,       // 灰色25％
        Gray50 =           0x70000017,       // 灰色50％
        Gray =             0x70000018,       // 灰色
        Plum =             0x70000019,       // ぼたん色
        Ivory =            0x7000001A,       // 象牙色
        LightBlue =        0x7000001B,       // 薄い青
        DrakPurple =       0x7000001C,       // 暗い紫
        Coral =            0x7000001D,       // 珊瑚
        OceanBlue =        0x7000001E,       // 海の青
        IceBlue =          0x7000001F,       // 氷の青
        DrakBlue2 =        0x70000020,       // 暗い青
        Pink2 =            0x70000021,       // ピンク
        Yellow2 =          0x70000022,       // 黄
        Cyan2 =            0x70000023,       // シアン
        Purple2 =          0x70000024,       // 紫
        DarkRed2 =         0x70000025,       // 暗い赤
        BlueGreen2 =       0x70000026,       // 青緑
        Blue2 =            0x70000027,       // 青
        SkyBlue =          0x70000028,       // 空色
        LightCyan2 =       0x70000029,       // 薄いシアン
        LightGreen =       0x7000002A,       // 薄い緑
        LightYellow =      0x7000002B,       // 薄い黄
        VeilBlue =         0x7000002C,       // 淡青
        Rose =             0x7000002D,       // バラ色
        Lavender =         0x7000002E,       // ラベンダー
        Beige =            0x7000002F,       // ベージュ
        LightBlue2 =       0x70000030,       // 薄い青
        AquaBlue =         0x70000031,       // 水色
        Lime =             0x70000032,       // ライム
        Gold =             0x70000033,       // 金
        LightOrange =      0x70000034,       // 薄いオレンジ
        Orange =           0x70000035,       // オレンジ
        BlueGrey =         0x70000036,       // 青灰
        Gray40 =           0x70000037,       // 灰色40%
        DarkBlueGreen =    0x70000038,       // 暗い青緑
        SeaGreen =         0x70000039,       // 海緑
        DarkGreen2 =       0x7000003A,       // 暗い緑
        Olive =            0x7000003B,       // オリーブ
        Brown =            0x7000003C,       // 茶
        Plum2 =            0x7000003D,       // ぼたん色
        Indigo =           0x7000003E,       // インディゴ
        Gray80 =           0x7000003F,       // 灰色80％
    }
}

using System;
using UnityEngine;

[Serializable]
public partial class ab : MonoBehaviour {
    /// <summary>
    /// Unity creates this component itself, so keep this constructor free of logic.
    /// </summary>
    public ab() {
    }

    /// <summary>
    /// Characters beyond printable ASCII, the Japanese punctuation block, hiragana, katakana and the
    /// full-width forms, which mk adds by range. Append new ones at the end: each one's place on the
    /// font pages follows from its position.
    /// </summary>
    static string more = "￥×÷±°…‥※→←↑↓○●◎△▲▽▼□■◇◆★☆♪“”‘’" +
        "一上下不中主乗了交人今他以仲休使信個倒像光入全公再出分別利削前力功加効動勝北匿去参右合同名向問善回土報場壊変大失始威子字守定実容封左常度式引弱強後必性情意態慣成戦戻所扉手押持挑接控換改敗数敵文方明易時晶更最末果楽構様標水決況法準滅火点物特状用画白的盗目直瞬石碑確示移空立端節約終続緑績耐聞自行表要見観解触設試認語読調赤走起足身送逃通進過選酷量金銀鍵鐘開間闘陣除難青面音風魔鳴黄黒先古宝店町門書装備" +
        "件元典処化取商基増売完復放材消理素記買購超限武器";

    /// <summary>
    /// The glyph table getAb, getStrSize and drawAb read, one entry per character:
    /// {char, font page (f_tex index), 0, 0, width, height, u0, v0, u1, v1}. Widths and heights are
    /// in font pixels at f_sz0 (27.25); each glyph has a 32x32 cell on a 1024x1024 page, 1024 cells
    /// a page, u and v from the page's top left.
    /// </summary>
    public static object[][] cb = mk();

    static object[][] mk() {
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        int[] ranges = { 0x20, 0x7e, 0x3000, 0x301f, 0x3041, 0x3096, 0x309b, 0x309e, 0x30a1, 0x30fe, 0xff01, 0xff5e };
        for (int r = 0; r < ranges.Length; r += 2)
            for (int c = ranges[r]; c <= ranges[r + 1]; c++) s.Append((char)c);
        s.Append(more);
        object[][] t = new object[s.Length][];
        for (int i = 0; i < s.Length; i++) {
            char c = s[i];
            // Latin letters, digits and signs are proportional; the rest are full width.
            float w = c >= 0x80 ? 30.25f : "il.,:;'!|`".IndexOf(c) >= 0 ? 10f : "frtIj()[]{}-/\\\" ".IndexOf(c) >= 0 ? 13f : "MWmw@%".IndexOf(c) >= 0 ? 26f : 18f;
            float u = (i & 31) / 32f, v = ((i >> 5) & 31) / 32f;
            t[i] = new object[] { c.ToString(), i >> 10, 0, 0, w, 27.25f, u, v, u + w / 1024f, v + 27.25f / 1024f };
        }
        return t;
    }
}

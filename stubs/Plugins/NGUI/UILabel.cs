// Stand-in for NGUI's UILabel: keeps its text, font, colours and size; AssumeNaturalSize measures the text roughly.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] int mFontSize = 16;
    [SerializeField] bool mMultiline = true;

    public Color effectColor = Color.black;
    public bool applyGradient = false;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            if (mText != v) { mText = v; MarkAsChanged(); }
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { mTrueTypeFont = value; MarkAsChanged(); }
    }

    public bool multiLine
    {
        get { return mMultiline; }
        set { mMultiline = value; }
    }

    /// <summary>Old name of the label's width.</summary>
    public int lineWidth
    {
        get { return width; }
        set { width = value; }
    }

    /// <summary>Sizes the label to its text: half the font size per character, one font size per line.</summary>
    public void AssumeNaturalSize()
    {
        string[] lines = StripEncoding(mText).Split('\n');
        int longest = 0;
        foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
        if (!mMultiline) lines = new string[] { string.Join(" ", lines) };
        width = Mathf.Max(2, Mathf.CeilToInt(longest * mFontSize * 0.5f));
        height = Mathf.Max(2, lines.Length * mFontSize);
    }

    public override void MakePixelPerfect()
    {
        AssumeNaturalSize();
    }

    /// <summary>Removes NGUI colour/style codes such as [FF0000], [-], [b].</summary>
    static string StripEncoding(string s)
    {
        if (string.IsNullOrEmpty(s)) return "";
        StringBuilder sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
            {
                int end = s.IndexOf(']', i);
                if (end > i && end - i <= 9) { i = end; continue; }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }
}

// Stand-in for the ArabicSupport plug-in (ArabicSupport.ArabicFixer): prepares Arabic text for display; nothing is drawn here, so letters keep their logical order and forms.
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        /// <summary>Drops the vowel marks (tashkeel) unless showTashkeel, and writes digits as Arabic-Indic ones if useHinduNumbers.</summary>
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str)) return str;
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                if (!showTashkeel && c >= '\u064B' && c <= '\u0652') continue;
                if (useHinduNumbers && c >= '0' && c <= '9') sb.Append((char)('\u0660' + (c - '0')));
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}

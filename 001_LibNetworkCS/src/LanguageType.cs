
/// <summary>
/// Client language codes from Korean 0 to Indonesian 13. Max has no explicit value, so it becomes
/// 14, the number of languages, and moves up by one if a language is appended before it.
/// </summary>
public enum LanguageType : byte
{
    Korean               = 0,
    English              = 1,
    Japanese             = 2,
    ChineseSimplified    = 3,
    ChineseTraditional   = 4,
    Arabic               = 5,
    Russian              = 6,
    French               = 7,
    German               = 8,
    Italian              = 9,
    Spanish              = 10,
    Turkish              = 11,
    Portuguese           = 12,
    Indonesian           = 13,

    Max
}

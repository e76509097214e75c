/// <summary>
/// Prefixes a space and wraps text in a "[hex]…[-]" color tag, picking the hex string by indexing
/// the table with the enum value.
/// </summary>
public class ColorTableUI
{
	public enum ColorType
	{
		EfficientNumber,
		InefficientNumber,

		Max,
	}

	public static string[] m_ColorTable =
	{
		"00ff00",
		"ff0000",
	};

	public static string MakeColorString(ColorType eColorType, string text)
	{
		return string.Format(" [{0}]{1}[-]", m_ColorTable[(int)eColorType], text);
	}
}

/// <summary>
/// Text languages; Language maps es to ES, pt to BR, all others to EN.
/// </summary>
public enum LanguageCode
{
	ES, BR, EN
}

/// <summary>
/// Values are 0..N-1 in the order of LoadLanguageScript.configuration, which steps through them by
/// number; the saved language is the int value.
/// </summary>
public enum Languages
{
	EN,
	ZH_CN,
	DE_DE,
	FR,
	PT_BR,
	RU_RU,
	ES_MX
}

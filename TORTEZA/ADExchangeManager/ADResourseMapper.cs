/*
 * Keeps the selected language in one static field shared across the process, read and replaced
 * through SelectedLanguage.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace TORTEZA.ADExchangeManager;

public class ADResourseMapper
{
	public static string str_SelectedLanguage;

	public static string SelectedLanguage
	{
		get
		{
			return str_SelectedLanguage;
		}
		set
		{
			str_SelectedLanguage = value;
		}
	}

	static ADResourseMapper()
	{
		// Runs once, before first use; the value is null if the Language setting is absent.
		str_SelectedLanguage = ConfigurationManager.AppSettings["Language"];
	}
}

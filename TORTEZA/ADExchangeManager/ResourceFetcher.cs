/*
 * Looks up localized strings by name through one shared resource manager, reading the Language app
 * setting on every call rather than ADResourseMapper.SelectedLanguage.
 */
using System.CodeDom.Compiler;
using System.Configuration;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using SYSLocalLibrary;

namespace TORTEZA.ADExchangeManager;

public class ResourceFetcher
{
	public static ClassResourceManager LocalManager;

	static ResourceFetcher()
	{
		LocalManager = new ClassResourceManager("ADExchangeManager.ADExchangeManager", typeof(ResourceFetcher).Assembly);
	}

	public static string GetString(string p_name)
	{
		string @string = LocalManager.GetString(p_name, ConfigurationManager.AppSettings["Language"].ToString());
		// A missing entry falls back to the key, so GetString("Save") returns "Save".
		if (@string == null)
		{
			@string = p_name;
		}
		return @string;
	}
}

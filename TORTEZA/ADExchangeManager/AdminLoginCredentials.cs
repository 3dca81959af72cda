/*
 * Supplies fixed values for Microsoft identity sign-in: the authority base URL, the Graph scope
 * list and a certificate thumbprint, all assigned in the static constructor.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Task=System.Threading.Tasks.Task;

namespace TORTEZA.ADExchangeManager;

public static class AdminLoginCredentials
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string authorityUrl;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string[] scopes;

	/// <summary>
	/// A public writable field, unlike the two read-only values, so callers can replace the
	/// thumbprint at run time.
	/// </summary>
	public static string CertificateThumbprint;

	public static string AuthorityUrl => authorityUrl;

	public static string[] Scopes => scopes;

	static AdminLoginCredentials()
	{
		authorityUrl = "https://login.microsoftonline.com/";
		// The ".default" scope asks for the permissions already granted to the application, not
		// for named ones.
		scopes = new string[1] { "https://graph.microsoft.com/.default" };
		CertificateThumbprint = "YOUR_CERTIFICATE_PUBLIC_KEY";
	}
}

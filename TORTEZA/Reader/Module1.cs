/*
 * Declares two internal static methods with empty bodies, so calling them does nothing.
 */
using System.Windows.Forms;
internal class Module1
{
	internal static void ReservedFirst()
	{
	}

	internal static void ReservedSecond()
	{
	}
}

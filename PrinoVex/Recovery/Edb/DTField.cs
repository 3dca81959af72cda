/*
 * Holds a column's name and type as a pair of strings, both set only through the constructor.
 */
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
	internal class DTField
	{
		internal string ColName;

		internal string ColType;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DTField(string p_ColName, string p_ColType)
		{
			ColName = string.Empty;
			ColType = string.Empty;
			ColName = p_ColName;
			ColType = p_ColType;
		}
	}
}

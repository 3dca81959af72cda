/*
 * Holds one mail message's text parts as public strings; the constructor sets each to empty, so an
 * unassigned field reads as empty, not null.
 */
using System.Runtime.CompilerServices;

namespace MailPreview
{
	internal class MailProperty
	{
		public string StrSubject;

		public string StrTo;

		public string StrCc;

		public string StrFrom;

		public string StrDate;

		public string StrAttachment;

		public string StrBody;

		public string strTag;

		/// <summary>
		/// Stops the JIT from inlining this constructor into its callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MailProperty()
		{
			StrSubject = string.Empty;
			StrTo = string.Empty;
			StrCc = string.Empty;
			StrFrom = string.Empty;
			StrDate = string.Empty;
			StrAttachment = string.Empty;
			StrBody = string.Empty;
			strTag = string.Empty;
		}
	}
}

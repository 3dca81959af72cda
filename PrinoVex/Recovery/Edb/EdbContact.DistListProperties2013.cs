/*
 * Decodes a binary property record of a distribution list in a mailbox and copies the values it
 * recognises onto the contact's m_oDistList. The record header is skipped, then fixed 8-byte
 * entries are read in turn. Each entry's type decides how its value is fetched, and its tag may be
 * remapped through the mailbox's extended-property mapping. The resulting tag then decides which
 * field of the list receives the value. A static constructor creates the shared contact map.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using TORTEZA.DalvoNix;
using log4net;

namespace PrinoVex.Recovery.Edb
{
	public partial class EdbContact
	{
		/// <summary>
		/// The out codepage starts as the list's current codepage, so callers get a value even when
		/// the mailbox id is not found or parsing fails.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool SetProperties_2013_DISTLIST(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
		{
			bool result = false;
			MemoryStream memoryStream = new MemoryStream(p_btData);
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			ushort propertyCount = 0;
			uint valueOffset = 0u;
			ushort propertyTag = 0;
			ushort propertyType = 0;
			uint intValue = 0u;
			ulong value = 0uL;
			ushort savedPosition = 0;
			DateTime dateTime = DateTime.MinValue;
			string text = "";
			ArrayList arrayList = null;
			p_PidTagInternetCodepage = m_oDistList.InternetCodepage;
			try
			{
				EdbMailbox edbMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
				if (edbMailbox != null)
				{
					// Skips a 6-byte header; the next ushort is the entry count.
					memoryStream.Position += 6L;
					propertyCount = binaryReader.ReadUInt16();
					// Each entry is 8 bytes (type, tag, then a 32-bit value or offset); the loop
					// also stops when fewer than 8 bytes remain, so a count larger than the data
					// cannot read past the end.
					for (; propertyCount > 0 && binaryReader.BaseStream.Length - binaryReader.BaseStream.Position >= 8; propertyCount--)
					{
						propertyType = binaryReader.ReadUInt16();
						propertyTag = binaryReader.ReadUInt16();
						valueOffset = binaryReader.ReadUInt32();
						// Kept because the helper readers advance valueOffset by reference; tags
						// 55 and 3613 re-read from this original offset.
						uint entryOffset = valueOffset;
						if (propertyType == 6168 || propertyType == 2056)
						{
							// For these types the 32-bit field holds the value itself rather than
							// an offset.
							intValue = valueOffset;
						}
						else if (propertyType == 14392)
						{
							// The value lies elsewhere in the buffer, so the entry-table position
							// is saved here and restored after the seek.
							savedPosition = (ushort)binaryReader.BaseStream.Position;
							dateTime = DateTime.MinValue;
							// Example: offset 100 reads an 8-byte file time from bytes 101 to 108,
							// but only if at least 8 bytes remain; a value that cannot be
							// converted leaves MinValue.
							binaryReader.BaseStream.Position = valueOffset + 1;
							if (binaryReader.BaseStream.Length - binaryReader.BaseStream.Position >= 8)
							{
								value = binaryReader.ReadUInt64();
								try
								{
									dateTime = DateTime.FromFileTime((long)value);
								}
								catch (Exception)
								{
								}
							}
							binaryReader.BaseStream.Position = savedPosition;
						}
						else if (propertyType == 51400)
						{
							m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref valueOffset, out text);
						}
						else if (propertyType == 18504)
						{
							m_appVariables.m_objHelper.ReadRecord(p_btData, ref valueOffset, m_oDistList.InternetCodepage, out text);
						}
						else if (propertyType == 20560)
						{
							m_appVariables.m_objHelper.ReadRecord(p_btData, ref valueOffset, m_oDistList.InternetCodepage, out text);
						}
						else if (propertyType == 53456)
						{
							m_appVariables.m_objHelper.ReadDistListMembers(p_btData, valueOffset, m_oDistList.InternetCodepage, out arrayList);
						}
						// The numeric tag is looked up as a string in the mailbox mapping; a
						// non-empty mapped string replaces the tag, and one that is not numeric
						// leaves the tag unchanged.
						if (edbMailbox.m_extendedPropertyNameMapping != null)
						{
							string value2 = propertyTag.ToString();
							if (edbMailbox.m_extendedPropertyNameMapping.ContainsKey(value2))
							{
								try
								{
									string text2 = edbMailbox.m_extendedPropertyNameMapping[value2] as string;
									if (!string.IsNullOrEmpty(text2))
									{
										propertyTag = Convert.ToUInt16(text2);
									}
								}
								catch (Exception)
								{
								}
							}
						}
						switch (propertyTag)
						{
						case 16350:
							// Updating the list codepage here changes how ReadRecord decodes
							// strings in later entries, so entry order matters.
							p_PidTagInternetCodepage = (int)intValue;
							m_oDistList.InternetCodepage = p_PidTagInternetCodepage;
							break;
						case 32851:
							m_oDistList.DLName = text;
							break;
						case 32852:
							// Members are stored only when at least one was read.
							if (arrayList != null && arrayList.Count > 0)
							{
								m_oDistList.MemberCount = arrayList.Count;
								m_oDistList.Members = arrayList;
							}
							break;
						case 33150:
							// Tag 33150 fills Companies only when it is empty, while tag 14870
							// always overwrites it.
							if (string.IsNullOrEmpty(m_oDistList.Companies))
							{
								m_oDistList.Companies = text;
							}
							break;
						case 14870:
							m_oDistList.Companies = text;
							break;
						case 33106:
							m_oDistList.BillingInformation = text;
							break;
						case 33149:
							m_oDistList.Mileage = text;
							break;
						case 14872:
							m_oDistList.Department = text;
							break;
						case 14861:
							m_oDistList.Location = text;
							break;
						case 32773:
							m_oDistList.FileAs = text;
							break;
						case 32866:
							m_oDistList.IMAddress = text;
							break;
						case 3098:
							m_oDistList.SenderName = text;
							break;
						case 3103:
							m_oDistList.SenderEmailAddress = text;
							break;
						case 3102:
							m_oDistList.SenderEmailType = text;
							break;
						case 14917:
							m_oDistList.Title = text;
							break;
						case 55:
							// Re-reads the subject from the entry's original offset as UTF-8,
							// ignoring the list codepage.
							valueOffset = entryOffset;
							m_appVariables.m_objHelper.ReadRecord(p_btData, ref valueOffset, Encoding.UTF8.CodePage, out text);
							m_oDistList.Subject = text;
							break;
						case 3613:
							// Tag 3613 supplies a subject only when none was set earlier.
							if (string.IsNullOrEmpty(m_oDistList.Subject))
							{
								valueOffset = entryOffset;
								m_appVariables.m_objHelper.ReadRecord(p_btData, ref valueOffset, Encoding.UTF8.CodePage, out text);
								m_oDistList.Subject = text;
							}
							break;
						case 3590:
							// The first entry that sets each of these times wins, because a later
							// one is ignored once the time is no longer MinValue.
							if (DateTime.MinValue == m_oDistList.ReceivedTime)
							{
								m_oDistList.ReceivedTime = dateTime;
							}
							break;
						case 57:
							if (DateTime.MinValue == m_oDistList.SentOn)
							{
								m_oDistList.SentOn = dateTime;
							}
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure ends parsing; fields already assigned keep their values.
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// Creates the shared contact map once, before the type is first used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static EdbContact()
		{
			m_hshContactMap = new Hashtable();
		}
	}
}

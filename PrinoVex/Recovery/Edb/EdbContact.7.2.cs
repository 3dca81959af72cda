/*
 * Decodes one distribution-list record from a mailbox database into the DistListItem held by an
 * EdbContact, plus a small name/type pair used for DataTable columns. The record is a short
 * header, a count of 8-byte property entries, and data areas that those entries point into by
 * offset. Each entry is first decoded by its type: an inline value, a FILETIME, or a string,
 * multivalue or member list read by the shared helper. Then its ID, after translation through the
 * mailbox's extended-name mapping, selects the DistListItem field that gets the decoded value.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Text;
using TORTEZA.DalvoNix;
using Reader2;

namespace PrinoVex.Recovery.Edb
{
    //DistList
    [Serializable]
    public class EdbContact
    {
        /// <summary>
        /// Supplies the mailbox table keyed by mailbox ID and the helper object that reads strings,
        /// multivalued data and member lists.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// Target of every decoded value; it must be set before parsing, because its code page is
        /// read outside the try block and a null here throws to the caller.
        /// </summary>
        public DistListItem m_oDistList;

        /// <summary>
        /// Static, so a single table is shared by every EdbContact instance.
        /// </summary>
        internal static Hashtable m_hshContactMap = new Hashtable();

        /// <summary>
        /// p_PidTagInternetCodepage starts as the list's current code page and is replaced only
        /// when a code-page property (0x3FDE) is met, so callers always receive a usable value.
        /// </summary>
        internal bool SetProperties_2013_DISTLIST(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool rt_val = false;

            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader br = new BinaryReader(ms);

            ushort iCount = 0;

            ushort PropID = 0;
            ushort PropType = 0;
            uint PropValue = 0;

            uint ClosingTag = 0;

            ulong timestamp;
            ushort iCurrent;
            DateTime dtTime = DateTime.MinValue;
            string ek = "";

            ArrayList oList = null;
            // This runs before the try block, so only exceptions thrown inside the try are logged
            // and swallowed.
            p_PidTagInternetCodepage = m_oDistList.InternetCodepage;
            try
            {
                // If the mailbox ID is unknown, no entries are read and the DistListItem stays
                // unchanged.
                EdbMailbox mailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;

                if (null != mailbox)
                {
                    // The entry count is the ushort at offset 6; entries follow from offset 8, for
                    // example a count of 3 covers offsets 8 to 31.
                    ms.Position += 6;
                    iCount = br.ReadUInt16();

                    // Stops at the declared count or when fewer than 8 bytes remain for a full
                    // type, ID and value entry, whichever comes first.
                    while (iCount > 0 && (br.BaseStream.Length - br.BaseStream.Position) >= 8)//loop through all properties
                    {
                        PropType = br.ReadUInt16();
                        PropID = br.ReadUInt16();

                        PropValue = br.ReadUInt32();

                        // For these types the 32-bit value is the data itself, kept in ClosingTag
                        // for the switch below.
                        if (PropType == 6168 || PropType == 2056)
                        {
                            ClosingTag = PropValue;
                        }
                        else if (PropType == 14392)
                        {
                            // For this type the value is an offset: the reader jumps one byte past
                            // it, reads an 8-byte FILETIME, then returns to the saved position so
                            // the next entry header is read in sequence.
                            iCurrent = (ushort)br.BaseStream.Position;
                            dtTime = DateTime.MinValue;
                            br.BaseStream.Position = PropValue + 1;
                            if ((br.BaseStream.Length - br.BaseStream.Position) >= 8)
                            {
                                timestamp = br.ReadUInt64();
                                try
                                {
                                    // FromFileTime throws for out-of-range values; the catch
                                    // leaves dtTime at MinValue, which the time cases below treat
                                    // as unset.
                                    dtTime = DateTime.FromFileTime((long)timestamp);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            br.BaseStream.Position = iCurrent;

                        }
                        else if (PropType == 51400)
                        {
                            // read multivalued properties here
                            (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadMultivaluedData_2013(p_btData, ref PropValue, out ek);                            
                        }
                        else if (PropType == 18504)
                        {
                            //read strings
                            (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadRecord(p_btData, ref PropValue, m_oDistList.InternetCodepage, out ek);
                        }
                        else if (PropType == 20560)
                        {
                            //read unicode strings
                            (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadRecord(p_btData, ref PropValue, m_oDistList.InternetCodepage, out ek);
                        }
                        else if (PropType == 53456) //pid_lid_distribution_list_members
                        {
                            (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadDistListMembers(p_btData, (uint)PropValue, m_oDistList.InternetCodepage, out oList);
                        }

                        // Named-property IDs are swapped for the ID their mapping stores so the
                        // switch can match them; a mapping that is empty or fails to convert
                        // leaves the original ID.
                        if (null != mailbox.m_extendedPropertyNameMapping && mailbox.m_extendedPropertyNameMapping.ContainsKey(PropID.ToString()))
                        {
                            try
                            {
                                string strRefPropId = mailbox.m_extendedPropertyNameMapping[PropID.ToString()] as string;
                                if (!string.IsNullOrEmpty(strRefPropId))
                                    PropID = Convert.ToUInt16(strRefPropId);
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // Type-based decoding has already run for this entry, so a code page set
                        // here only affects strings read in later entries.
                        switch (PropID)
                        {
                            //CODE PAGE
                            case (ushort)0x3FDE:
                                p_PidTagInternetCodepage = (int)ClosingTag;
                                m_oDistList.InternetCodepage = p_PidTagInternetCodepage;
                                break;

                            case 0x8053:
                                m_oDistList.DLName = ek;

                                break;
                            case 0x8054:
                                // An empty or missing member list leaves any earlier members and
                                // count in place.
                                if (oList != null && oList.Count > 0)
                                {
                                    m_oDistList.MemberCount = oList.Count;
                                    m_oDistList.Members = oList;
                                }
                                break;
                            case 0x817E:
                                // Fills the company only if nothing is set yet, while 0x3A16
                                // always overwrites, so 0x3A16 wins whatever the order of the two.
                                if (string.IsNullOrEmpty(m_oDistList.Companies))
                                    m_oDistList.Companies = ek;
                                break;
                            case 0x3A16:
                                m_oDistList.Companies = ek;
                                break;
                            case 0x8152:
                                //Billing INformation
                                m_oDistList.BillingInformation = ek;
                                break;
                            case 0x817D:
                                m_oDistList.Mileage = ek;
                                break;
                            case 0x3A18:
                                //dept name
                                m_oDistList.Department = ek;
                                break;
                            case 0x3A0D:
                                m_oDistList.Location = ek;
                                break;
                            case 0x8005://pidlid_file_as
                                m_oDistList.FileAs = ek;
                                break;
                            case 0x8062:
                                m_oDistList.IMAddress = ek;
                                break;
                            case 0xC1A:
                                m_oDistList.SenderName = ek;
                                break;
                            case 0xC1F:
                                m_oDistList.SenderEmailAddress = ek;
                                break;
                            case 0xC1E:
                                m_oDistList.SenderEmailType = ek;
                                break;
                            case 0x3A45:
                                m_oDistList.Title = ek;
                                break;

                            // The helper takes PropValue by ref, so the entry's original offset is
                            // read again from the 4 bytes just before the reader; after an entry
                            // read at 8 to 15 the reader is at 16, and 12 is its value field.
                            case 0x37:
                                //PidTagSubject
                                PropValue = BitConverter.ToUInt32(p_btData, (int)br.BaseStream.Position - 4);
                                (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadRecord(p_btData, ref PropValue, System.Text.UTF8Encoding.UTF8.CodePage, out ek);
                                m_oDistList.Subject = ek;
                                break;
                            // Normalized subject is only a fallback; a later PidTagSubject entry
                            // still overwrites it.
                            case 0xE1D:
                                //Normalize Subject
                                if (string.IsNullOrEmpty(m_oDistList.Subject))
                                {
                                    PropValue = BitConverter.ToUInt32(p_btData, (int)br.BaseStream.Position - 4);
                                    (m_appVariables.m_objHelper as EdbEngine.HelperMethods).ReadRecord(p_btData, ref PropValue, System.Text.UTF8Encoding.UTF8.CodePage, out ek);
                                    m_oDistList.Subject = ek;
                                }
                                break;
                            // Only the first timestamp is kept, so a later delivery-time entry
                            // does not replace it.
                            case 0xE06:
                                //PidTagMessageDeliveryTime, Time in UTC when the message was delivered.
                                if (DateTime.MinValue == m_oDistList.ReceivedTime)
                                    m_oDistList.ReceivedTime = dtTime;
                                break;
                            // Same first-value-wins rule as delivery time, applied to SentOn.
                            case 0x39:
                                if (DateTime.MinValue == m_oDistList.SentOn)
                                    m_oDistList.SentOn = dtTime;
                                break;
                        }

                        iCount--;
                    }
                } 
            }
            catch (Exception ex)
            {
                // Parsing ends at the first exception; fields assigned before it remain on the
                // DistListItem.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return rt_val;
        }
    }

    //DataTable Fields
    internal class DTField
    {
        internal string ColName;
        internal string ColType;

        internal DTField(string p_ColName, string p_ColType)
        {
            ColName = string.Empty;
            ColType = string.Empty;

            ColName = p_ColName;
            ColType = p_ColType;
        }
    }
}

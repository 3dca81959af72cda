/*
 * Fills the distribution-list object m_oDistList from one record's column values, which come as a
 * dictionary that maps each column key to an ArrayList whose first element is the value.
 * SetDistListProps walks every key and uses a switch to send each known key to a property setter,
 * a member parser, an attachment loader or a body decoder; unknown keys are ignored. Member data
 * goes through ParseDistListMembers into the shared field m_strDistItems, and only after all keys
 * are handled is that copied to m_oDistList.Members. Some keys write to instance fields such as
 * strOffice, strFolderId or strDate instead of the list object.
 */
#region References
using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.Recovery.Edb;
using TORTEZA.DalvoNix;
using System.Runtime.CompilerServices;
using System.Text;
#endregion

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        #region Functions
        #region SetDistListProps
        /// <summary>
        /// This function sets DL properties
        /// </summary>
        /// <param name="p_dictColVal">Dictionary object containing column name and value</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDistListProps(Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // A null dictionary skips the whole loop, but the Members assignment after it still
            // runs, so an earlier m_strDistItems value can still reach m_oDistList.
            if (p_dictColVal != null)
            {
                // The loop only replaces elements inside each ArrayList and never adds or removes
                // dictionary entries, so enumerating Keys stays valid while values are rewritten.
                foreach (string strKey in p_dictColVal.Keys)
                {
                    ArrayList arrValue = p_dictColVal[strKey];
                    // This try is per key, so a bad value is logged as an error and the loop goes
                    // on to the next column. An empty ArrayList, for example, makes arrValue[0]
                    // throw ArgumentOutOfRangeException, which lands in the catch below.
                    try
                    {
                        if (arrValue != null && arrValue[0] != null)
                        {
                            // Any value that is not a byte array is replaced in place by the
                            // result of Validate on its string form. After this, the
                            // "SYSTEM.BYTE[]" tests further down succeed only for values that were
                            // stored as raw bytes.
                            if (arrValue[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                if (arrValue[0] != null && arrValue[0] != null)
                                {
                                    arrValue[0] = Validate(arrValue[0].ToString());
                                }
                            }

                            string mailMembers;
                            byte[] by;
                            string delMem;
                            byte[] byte2;
                            string strData;
                            byte[] data;
                            ArrayList arrData;

                            // When several keys set the same property, the dictionary's
                            // enumeration order decides which one wins. Enumeration order is not
                            // guaranteed, so code here must not assume a fixed precedence between
                            // keys.
                            switch (strKey)
                            {
                                #region Distribution list Details
                                case "MN81ac":
                                case "MN81a7":
                                    // These member keys hold hex text. It is turned into bytes and
                                    // parsed into m_strDistItems, and each call replaces the
                                    // previous result, so the last member key enumerated
                                    // determines the final Members value.
                                    mailMembers = arrValue[0].ToString();
                                    by = m_appVariables.m_objHelper.HexStringToByteArray(mailMembers);
                                    ParseDistListMembers(ref by, out m_strDistItems);
                                    break;

                                case "MN81cb":
                                    mailMembers = arrValue[0].ToString();
                                    by = m_appVariables.m_objHelper.HexStringToByteArray(mailMembers);
                                    ParseDistListMembers(ref by, out m_strDistItems);
                                    break;

                                case "MN811c":
                                case "MN810a":
                                case "MN810b":
                                    mailMembers = arrValue[0].ToString();
                                    by = m_appVariables.m_objHelper.HexStringToByteArray(mailMembers);
                                    ParseDistListMembers(ref by, out m_strDistItems);
                                    break;


                                case "MN80f4":
                                    // The "MN80f4" value is parsed the same way and also
                                    // overwrites m_strDistItems, so it competes with the other
                                    // member keys rather than adding to them.
                                    delMem = arrValue[0].ToString();
                                    byte2 = m_appVariables.m_objHelper.HexStringToByteArray(delMem);
                                    ParseDistListMembers(ref byte2, out m_strDistItems);
                                    break;

                                case "S3001":
                                    // DLName takes the first non-empty value from "S3001", "S81c5"
                                    // or "S70" in enumeration order, and later ones do not
                                    // overwrite it. "S3001" also always sets Subject.
                                    if (string.IsNullOrEmpty(m_oDistList.DLName))
                                    {
                                        m_oDistList.DLName = arrValue[0].ToString();
                                    }
                                    m_oDistList.Subject = arrValue[0].ToString();
                                    break;

                                case "S81c5":
                                    if (string.IsNullOrEmpty(m_oDistList.DLName))
                                    {
                                        m_oDistList.DLName = arrValue[0].ToString();
                                    }
                                    break;

                                case "S70":
                                    if (string.IsNullOrEmpty(m_oDistList.DLName))
                                    {
                                        m_oDistList.DLName = arrValue[0].ToString();
                                    }
                                    break;

                                case "L26":
                                    try
                                    {
                                        // A parsed value is stored one higher, so a stored 1
                                        // becomes Importance 2. If parsing fails, Importance keeps
                                        // its previous value and the exception is logged at Info
                                        // level only.
                                        m_oDistList.Importance = int.Parse(arrValue[0].ToString());
                                        m_oDistList.Importance++;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "L3fde":
                                    // There is no local try here, so a non-numeric value throws
                                    // into the outer catch and is logged as an error, and
                                    // InternetCodepage stays unchanged.
                                    m_oDistList.InternetCodepage = int.Parse(arrValue[0].ToString());
                                    break;

                                case "S814a":
                                    // Both "S814a" and "S8125" write Mileage, so whichever comes
                                    // later in enumeration wins.
                                    m_oDistList.Mileage = arrValue[0].ToString();
                                    break;

                                case "S3a0d":
                                    m_oDistList.Location = arrValue[0].ToString();
                                    break;

                                case "S8125":
                                    m_oDistList.Mileage = arrValue[0].ToString();
                                    break;

                                case "S808b":
                                    // Both "S808b" and "S800b" write BillingInformation, and the
                                    // later key overwrites the earlier one.
                                    m_oDistList.BillingInformation = arrValue[0].ToString();
                                    break;

                                case "S800b":
                                    m_oDistList.BillingInformation = arrValue[0].ToString();
                                    break;

                                case "S3a45":
                                    m_oDistList.Title = arrValue[0].ToString();
                                    break;

                                case "S3a16":
                                    // The Companies field is used as a temporary: the characters
                                    // "<", ";" and "?" are stripped before storing it, so
                                    // "<Acme;?>" becomes "Acme>". It is then reset to null.
                                    Companies = arrValue[0].ToString();
                                    Companies = Companies.Replace("<", "");
                                    Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", "");

                                    m_oDistList.Companies = Companies;
                                    Companies = null;
                                    break;

                                case "S3a18":
                                    m_oDistList.Department = arrValue[0].ToString();
                                    break;

                                case "S3a19":
                                    // Office, folder id, contact id and message type are kept in
                                    // instance fields rather than on m_oDistList, so they are only
                                    // available through this class.
                                    strOffice = arrValue[0].ToString();
                                    break;

                                case "S8022":
                                    m_oDistList.IMAddress = arrValue[0].ToString();
                                    break;

                                case "Q6748":
                                    strFolderId = arrValue[0].ToString();
                                    break;

                                case "N67b0":
                                    strContactId = arrValue[0].ToString();
                                    break;

                                case "S1a":
                                    strType = arrValue[0].ToString();
                                    m_oDistList.MessageClass = arrValue[0].ToString();
                                    break;

                                case "T39":
                                    try
                                    {
                                        // The value is read as a Windows file time, which counts
                                        // 100-nanosecond ticks since 1601 UTC, and converted to
                                        // local time. strDate holds the current-culture string
                                        // form. A conversion failure is logged and leaves strDate
                                        // unchanged.
                                        DateTime dtRcvdDate = DateTime.FromFileTime(Convert.ToInt64(arrValue[0].ToString()));
                                        strDate = dtRcvdDate.ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "N67b3":
                                    ArrayList arrAlAttachID = null;
                                    string strXmlAttachIds = null;
                                    string[] aattachID = null;
                                    Attachment oAttachment = null;
                                    try
                                    {
                                        // This is the same list as arrValue, since the key being
                                        // handled is "N67b3". A byte array here was never passed
                                        // through Validate.
                                        arrAlAttachID = p_dictColVal["N67b3"];
                                        if (arrAlAttachID[0] != null)
                                        {
                                            if (arrAlAttachID[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                            {
                                                // Raw bytes become a hex string with no separators,
                                                // so {0x0A, 0x1B} becomes "0A-1B" from BitConverter
                                                // and then "0A1B".
                                                strXmlAttachIds = BitConverter.ToString((byte[])arrAlAttachID[0]).Replace("-", "");
                                            }
                                            else
                                            {
                                                strXmlAttachIds = arrAlAttachID[0].ToString();
                                            }
                                            aattachID = null;
                                            // The attachment id list is loaded only when
                                            // GetAttachmentIds reports success and returns a
                                            // non-null array. Otherwise the existing attachment
                                            // lists are left as they were.
                                            if (EdbAttachment.GetAttachmentIds(strXmlAttachIds, out aattachID) && aattachID != null)
                                            {
                                                // Both lists are recreated here, so attachments from
                                                // an earlier pass are discarded. Entries are added
                                                // to both in the same step below, which keeps the
                                                // attachment at index i paired with the offset at
                                                // index i.
                                                m_attachOffsetList = new ArrayList();

                                                ((GenericMessageItem)m_oDistList).Attachments = new ArrayList();
                                                for (int iCount = 0; iCount < aattachID.Length; iCount++)
                                                {
                                                    oAttachment = null;
                                                    // Each attachment is looked up by id in the given
                                                    // table. The false argument and m_appVariables are
                                                    // passed through as shown.
                                                    EdbAttachment.GetAttachment(aattachID[iCount], false, p_strTableName, out oAttachment, m_appVariables);
                                                    if (oAttachment != null)
                                                    {
                                                        bool bIsNullAttch = false;
                                                        // An attachment with no data, no file name, no
                                                        // extension, zero size and no embedded flag counts
                                                        // as empty. It is skipped, so it gets neither an
                                                        // Attachments entry nor an offset record.
                                                        if (oAttachment.AsArray == null && string.IsNullOrEmpty(oAttachment.FileName)
                                                            && string.IsNullOrEmpty(oAttachment.Extension) && oAttachment.FileSize == 0
                                                            && !oAttachment.IsEmbeded)
                                                        {
                                                            bIsNullAttch = true;
                                                        }
                                                        if (!bIsNullAttch)
                                                        {
                                                            // Only the last field of the new AttachmentID is
                                                            // filled, with the attachment id, and the other four
                                                            // are empty strings.
                                                            oAttachment.Attachment_ID = new AttachmentID("", "", "", "", aattachID[iCount]);
                                                            ((GenericMessageItem)m_oDistList).Attachments.Add(oAttachment);
                                                            // The offset record ties the table name, attachment
                                                            // id, current m_messageID and file name together for
                                                            // this attachment.
                                                            EdbEngine.AttachmentOffset objAttchmentOffset = new EdbEngine.AttachmentOffset(p_strTableName, aattachID[iCount], m_messageID, oAttachment.FileName);
                                                            m_attachOffsetList.Add(objAttchmentOffset);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null lookup result is logged at Info level, and
                                                        // the loop continues with the next id.
                                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // Any exception in this case is caught without logging and
                                    // ends attachment handling for this record. Attachments added
                                    // before the failure stay in both lists.
                                    break;

                                case "N1013":
                                    try
                                    {
                                        // strData is assigned but not read in this case.
                                        // strHtmlBody is a field used as a temporary and is
                                        // cleared after HTMLBody is set.
                                        strData = "";
                                        ArrayList arrAl = null;
                                        arrAl = p_dictColVal["N1013"];
                                        if (arrAl[0] != null)
                                        {
                                            // arrValue and arrAl are the same list, since both
                                            // come from the "N1013" entry, so the type test
                                            // applies to the value being decoded. Binary bodies
                                            // are decoded as UTF-8.
                                            if (arrValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                // If the UTF-8 bytes are invalid, the decoder
                                                // substitutes replacement characters instead of
                                                // throwing.
                                                strHtmlBody = new UTF8Encoding().GetString((byte[])arrAl[0]);
                                            }
                                            else
                                            {
                                                strHtmlBody = arrAl[0].ToString();
                                            }
                                            m_oDistList.HTMLBody = strHtmlBody;
                                            strHtmlBody = null;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "S1000":
                                    try
                                    {
                                        arrData = null;
                                        arrData = p_dictColVal["S1000"];
                                        if (arrData[0] != null)
                                        {
                                            if (arrValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                // This uses ASCII, so every byte above 127 decodes
                                                // to "?". "N1013", "S1000" and "N827b" all write
                                                // HTMLBody, and the last one enumerated wins.
                                                m_oDistList.HTMLBody = new ASCIIEncoding().GetString((byte[])arrData[0]);
                                            }
                                            else
                                            {
                                                m_oDistList.HTMLBody = arrData[0].ToString();
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "N827b":
                                    try
                                    {
                                        arrData = null;
                                        arrData = p_dictColVal["N827b"];
                                        if (arrData[0] != null)
                                        {
                                            byte[] message = null;
                                            try
                                            {
                                                if (arrValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // Raw bytes are used as they are. A text value is
                                                    // taken to be hex and converted back to bytes first.
                                                    message = (byte[])arrValue[0];
                                                }
                                                else
                                                {
                                                    message = m_appVariables.m_objHelper.HexStringToByteArray(arrData[0].ToString());
                                                }
                                                if (message != null)
                                                {
                                                    // This is ASCII decoding again, so any non-ASCII
                                                    // byte becomes "?".
                                                    strHtmlBody = new ASCIIEncoding().GetString(message);
                                                }
                                                // HTMLBody gets strHtmlBody even when message is
                                                // null. In that case it carries whatever the field
                                                // last held, which the other body cases leave as
                                                // null.
                                                m_oDistList.HTMLBody = strHtmlBody;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            message = null;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                case "N1009":
                                    try
                                    {
                                        arrData = null;
                                        arrData = p_dictColVal["N1009"];
                                        if (arrData[0] != null)
                                        {
                                            try
                                            {
                                                byte[] message = null;
                                                // Raw bytes are used directly, while any other
                                                // value, by this point a string produced by
                                                // Validate, is read as hex before decoding.
                                                if (arrValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    message = (byte[])arrData[0];
                                                }
                                                else
                                                {
                                                    message = m_appVariables.m_objHelper.HexStringToByteArray(arrData[0].ToString());
                                                }
                                                string uncompData;

                                                // RTFBody is set only when LzfuDecoderVersion2
                                                // returns true. On failure RTFBody keeps its earlier
                                                // value, and exceptions are dropped without logging.
                                                if ((message != null) && m_appVariables.m_objHelper.LzfuDecoderVersion2(message, out uncompData))
                                                {
                                                    m_oDistList.RTFBody = uncompData;
                                                }
                                                uncompData = null;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                #endregion
                                // Keys not listed above are ignored. Their values may still have
                                // been rewritten by Validate.
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                }
            }

            // Members is copied once, after all keys are handled. The check on m_strDistItems
            // leaves Members untouched when no member data was ever parsed into that field.
            if (m_oDistList != null && m_strDistItems != null)
            {
                m_oDistList.Members = m_strDistItems;
            }
        }
        #endregion
        #endregion
    }
}

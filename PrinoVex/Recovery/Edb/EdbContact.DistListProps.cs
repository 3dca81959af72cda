/*
 * Fills a distribution-list object from one table row, given as a dictionary that maps each column
 * name to a value list, and only element zero of each list is read. Values that are not byte
 * arrays are turned into strings and passed through Validate, and the result is written back into
 * the caller's list. A switch on the column name then sends each value to a list property, a class
 * field, the member parser, the attachment loader or a body decoder. Member text parsed during the
 * loop is copied onto the list only after the loop ends.
 */
using System;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using TORTEZA.DalvoNix;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    #region EdbContact
    public partial class EdbContact
    {
        #region SetDistListProps
        /// <summary>
        /// To set all the distribution list properties
        /// </summary>
        /// <param name="p_dictColVal">column names of the table with their values</param>
        /// <param name="p_strTableName"> table name</param> 
        private void SetDistListProps(Dictionary<String, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // A null dictionary skips the loop, but the member assignment after it still runs with
            // whatever m_strDistItems already holds.
            if (p_dictColVal != null)
            {
                // Only the dictionary's keys are enumerated, and only element zero of each list is
                // changed, so the enumeration is not disturbed. Several columns feed the same
                // target, so the column that comes later in enumeration order overwrites the
                // earlier one.
                foreach (string strColName in p_dictColVal.Keys)
                {
                    // Because this is the same ArrayList object the dictionary holds, the
                    // write-back below is visible to the caller.
                    ArrayList objValue = p_dictColVal[strColName];
                    // Each column has its own try block, so a failure in one column is logged and
                    // the loop moves on to the next column.
                    try
                    {
                        // An empty list makes objValue[0] throw ArgumentOutOfRangeException, which
                        // the catch at the end of the loop logs as an error.
                        if (objValue != null && objValue[0] != null)
                        {
                            // The check compares the runtime type name in lower case, so only
                            // byte[] values keep their raw form and every other value reaches the
                            // switch as the string returned by Validate.
                            if (objValue[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                if (objValue[0] != null && objValue[0] != null)
                                    objValue[0] = Validate(objValue[0].ToString());
                            }
                            switch (strColName)
                            {
                                case "S1035": string test = objValue[0].ToString(); break;
                                // The member columns arrive as hex text. Each one is turned into
                                // bytes and parsed into m_strDistItems through an out parameter,
                                // so a later member column replaces the result of an earlier one.
                                case "MN81cb":
                                    string strVal81cb = objValue[0].ToString();
                                    byte[] arrayPT81cb = m_appVariables.m_objHelper.HexStringToByteArray(strVal81cb);
                                    ParseDistListMembers(ref arrayPT81cb, out m_strDistItems);
                                    break;
                                case "MN81ac":
                                case "MN81a7":
                                    string strValue81GALChecksum = objValue[0].ToString();
                                    byte[] arrayPTMN81c7 = m_appVariables.m_objHelper.HexStringToByteArray(strValue81GALChecksum);
                                    ParseDistListMembers(ref arrayPTMN81c7, out m_strDistItems);
                                    break;
                                case "MN811c":
                                case "MN810a":
                                case "MN810b":
                                    string strValMN810 = objValue[0].ToString();
                                    byte[] arMN810 = m_appVariables.m_objHelper.HexStringToByteArray(strValMN810);
                                    ParseDistListMembers(ref arMN810, out m_strDistItems);
                                    break;
                                case "MN80f4":
                                    string strValMN80f4 = objValue[0].ToString();
                                    byte[] arMN80f4 = m_appVariables.m_objHelper.HexStringToByteArray(strValMN80f4);
                                    ParseDistListMembers(ref arMN80f4, out m_strDistItems);
                                    break;
                                // S3001 always sets Subject. Together with S81c5 and S70 it fills
                                // DLName only while DLName is still empty, so the first non-empty
                                // name column met in enumeration order is kept.
                                case "S3001": if (String.IsNullOrEmpty(m_oDistList.DLName))
                                        m_oDistList.DLName = objValue[0].ToString();
                                    m_oDistList.Subject = objValue[0].ToString(); break;
                                case "S81c5": if (String.IsNullOrEmpty(m_oDistList.DLName))
                                        m_oDistList.DLName = objValue[0].ToString(); break;
                                case "S70": if (String.IsNullOrEmpty(m_oDistList.DLName))
                                        m_oDistList.DLName = objValue[0].ToString(); break;
                                // The parsed value is stored plus one, so "0" becomes 1 and "2"
                                // becomes 3. If parsing fails, the error is logged at Info level
                                // and Importance keeps its earlier value.
                                case "L26": try
                                    {
                                        m_oDistList.Importance = int.Parse(objValue[0].ToString());
                                        m_oDistList.Importance = m_oDistList.Importance + 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // Unlike L26, a non-numeric value here is not caught locally. It
                                // falls to the outer catch and is logged as an error.
                                case "L3fde": m_oDistList.InternetCodepage = int.Parse(objValue[0].ToString()); break;
                                case "S814a": m_oDistList.Mileage = objValue[0].ToString(); break;
                                case "S3a0d": m_oDistList.Location = objValue[0].ToString(); break;
                                case "S8125": m_oDistList.Mileage = objValue[0].ToString(); break;
                                case "S808b": m_oDistList.BillingInformation = objValue[0].ToString(); break;
                                case "S800b": m_oDistList.BillingInformation = objValue[0].ToString(); break;
                                case "S3a45": m_oDistList.Title = objValue[0].ToString(); break;
                                // The Companies field is used only as scratch space. The
                                // characters '<', ';' and '?' are removed before the result is
                                // stored, so "<Acme;?>" becomes "Acme>", and the field is cleared
                                // afterwards.
                                case "S3a16": Companies = objValue[0].ToString();
                                    Companies = Companies.Replace("<", ""); Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", ""); m_oDistList.Companies = Companies; Companies = null; break;
                                case "S3a18": m_oDistList.Department = objValue[0].ToString(); break;
                                // These columns go into class fields, not onto the
                                // distribution-list object.
                                case "S3a19": strOffice = objValue[0].ToString(); break;
                                case "S8022": m_oDistList.IMAddress = objValue[0].ToString(); break; //S8022
                                case "Q6748": strFolderId = objValue[0].ToString(); break;
                                case "N67b0": strContactId = objValue[0].ToString(); break;
                                // S1a sets both the type field and the list's MessageClass to the
                                // same text.
                                case "S1a": strType = objValue[0].ToString(); m_oDistList.MessageClass = objValue[0].ToString(); break;
                                // The value is read as a 64-bit Windows file time, a count of
                                // 100-nanosecond intervals. DateTime.FromFileTime converts it to
                                // local time, and strDate takes the culture-dependent text of that
                                // time. A value that does not parse is logged at Info level.
                                case "T39": try
                                    {
                                        Int64 intDate = Convert.ToInt64(objValue[0].ToString());
                                        DateTime d = DateTime.FromFileTime(intDate);
                                        strDate = d.ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "N67b3":
                                    // These locals are declared in the switch section's scope, so
                                    // the N1013, S1000, N827b and N1009 cases below reuse
                                    // arrColVal and strValue.
                                    ArrayList arrColVal = null; string strValue = null; string[] lAttachRowIds = null; Attachment lAttach = null;
                                    try
                                    {
                                        //Get the list of attachments 		
                                        arrColVal = p_dictColVal["N67b3"];
                                        if (arrColVal[0] != null)
                                        {
                                            // A binary value becomes hex text with no dashes, so
                                            // bytes {0x0A, 0xFF} give "0AFF". That text is what
                                            // GetAttachmentIds parses into row ids.
                                            if (arrColVal[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                strValue = BitConverter.ToString((byte[])arrColVal[0]).Replace("-", "");
                                            else
                                                strValue = arrColVal[0].ToString();
                                            lAttachRowIds = null;
                                            if (EdbAttachment.GetAttachmentIds(strValue, out lAttachRowIds))
                                            {
                                                if (lAttachRowIds != null)
                                                {
                                                    // Both lists are replaced each time this column is
                                                    // handled, so attachments from any earlier call are
                                                    // dropped.
                                                    m_attachOffsetList = new ArrayList();
                                                    m_oDistList.Attachments = new ArrayList();
                                                    for (int iIndex = 0; iIndex < lAttachRowIds.Length; iIndex++)
                                                    {
                                                        lAttach = null;
                                                        EdbAttachment.GetAttachment(lAttachRowIds[iIndex], false, p_strTableName, out lAttach, m_appVariables);
                                                        if (lAttach != null)
                                                        {
                                                            // An attachment with no data, no file name, no
                                                            // extension, zero size and no embedded flag is
                                                            // treated as empty and skipped.
                                                            bool isAttachNull = false;
                                                            if (lAttach.AsArray == null && string.IsNullOrEmpty(lAttach.FileName) && string.IsNullOrEmpty(lAttach.Extension)
                                                        && lAttach.FileSize == 0 && !lAttach.IsEmbeded)
                                                                isAttachNull = true;
                                                            if (!isAttachNull)
                                                            {
                                                                // The identifier carries only the row id. Its four
                                                                // other parts are empty strings.
                                                                lAttach.Attachment_ID = new AttachmentID("", "", "", "", lAttachRowIds[iIndex]);
                                                                m_oDistList.Attachments.Add(lAttach);
                                                                // For each attachment that is kept, an offset entry
                                                                // records the table, the row id, the current message
                                                                // id and the file name, so m_attachOffsetList stays
                                                                // index-aligned with Attachments.
                                                                EdbEngine.AttachmentOffset newOffset = new EdbEngine.AttachmentOffset(p_strTableName, lAttachRowIds[iIndex], m_messageID
                                                        , lAttach.FileName);
                                                                m_attachOffsetList.Add(newOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }//end of if ( EdbAttachment.GetAttachmentIds(strValue, out  lAttachRowIds))			
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                    finally { arrColVal = null; strValue = null; lAttachRowIds = null; lAttach = null; }
                                    break;
                                case "N1013":
                                    try
                                    {
                                        strValue = "";
                                        arrColVal = null;
                                        arrColVal = p_dictColVal["N1013"];
                                        if (arrColVal[0] != null)
                                        {
                                            // objValue and arrColVal hold the same list here, so
                                            // the type check and the decode both look at the same
                                            // element.
                                            if (objValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                // The bytes are decoded as UTF-8, so non-ASCII
                                                // text in the body is kept.
                                                strHtmlBody = new UTF8Encoding().GetString((byte[])arrColVal[0]);
                                            }
                                            else
                                                strHtmlBody = arrColVal[0].ToString();
                                            // strHtmlBody is cleared right after use, so the N827b
                                            // case cannot pick up this body by mistake.
                                            m_oDistList.HTMLBody = strHtmlBody;
                                            strHtmlBody = null;
                                        }
                                    }
                                    catch
                                    { }
                                    break;
                                // ASCIIEncoding turns any byte above 127 into '?', so non-ASCII
                                // text in this column is lost. Its result overwrites an HTMLBody
                                // set earlier by N1013 or N827b.
                                case "S1000":
                                    try
                                    {
                                        arrColVal = null;
                                        arrColVal = p_dictColVal["S1000"];
                                        if (arrColVal[0] != null)
                                        {
                                            if (objValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                m_oDistList.HTMLBody = new ASCIIEncoding().GetString((byte[])arrColVal[0]);
                                            }
                                            else
                                                m_oDistList.HTMLBody = arrColVal[0].ToString();
                                        }
                                    }
                                    catch
                                    { }
                                    break;
                                case "N827b":
                                    try
                                    {
                                        arrColVal = null;
                                        arrColVal = p_dictColVal["N827b"];
                                        if (arrColVal[0] != null)
                                        {
                                            // A raw byte array is used as it is. Any other value
                                            // is treated as hex text and converted to bytes.
                                            byte[] bytar = null;
                                            try
                                            {
                                                if (objValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bytar = (byte[])objValue[0];
                                                }
                                                else
                                                    bytar = m_appVariables.m_objHelper.HexStringToByteArray(arrColVal[0].ToString());

                                                if (bytar != null)
                                                    strHtmlBody = new ASCIIEncoding().GetString(bytar);
                                                // HTMLBody is assigned even when bytar is null. In
                                                // that case it receives whatever strHtmlBody
                                                // currently holds, and that field is cleared by the
                                                // N1013 case.
                                                m_oDistList.HTMLBody = strHtmlBody;
                                            }
                                            catch (Exception)
                                            { }
                                            bytar = null;
                                        }
                                    }
                                    catch
                                    { }
                                    break;
                                // The bytes, whether raw or converted from hex, go through
                                // LzfuDecoderVersion2. RTFBody is set only when that call returns
                                // true, and any failure is silently ignored.
                                case "N1009":
                                    try
                                    {
                                        arrColVal = null;
                                        arrColVal = p_dictColVal["N1009"];
                                        if (arrColVal[0] != null)
                                        {
                                            try
                                            {
                                                byte[] bytar = null;
                                                if (objValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bytar = (byte[])arrColVal[0];
                                                }
                                                else
                                                    bytar = m_appVariables.m_objHelper.HexStringToByteArray(arrColVal[0].ToString());
                                                string strData;
                                                if (bytar != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(bytar, out strData))
                                                    m_oDistList.RTFBody = strData;
                                                strData = null;
                                            }
                                            catch (Exception)
                                            { }
                                        }
                                    }
                                    catch
                                    { }
                                    break;
                                default: break;
                            }//end of switch
                        }
                    }//end of try
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }//end of foreach 
            }//end of if (p_dictColVal != null)  
            // Members receives the parsed text from the last member column processed. If no member
            // column parsed to a non-null value, Members is left unchanged.
            if (m_oDistList != null && m_strDistItems != null)
            {
                m_oDistList.Members = m_strDistItems;
            }
        }
        #endregion
    }
    #endregion//EdbContact
}

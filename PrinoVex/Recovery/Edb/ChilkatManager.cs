/*
 * Writes one recovered EdbMessage to an .eml file through Chilkat's Email class. It copies the
 * subject, sent date and a FlagRequest header, derives X-Priority from Importance, picks one body
 * source, adds attachments and To, CC and BCC recipients, sets the sender name, and saves to
 * p_strEmlPath. The result is SaveEml's return value, or false when any step throws; in that case
 * the error is logged at Info level.
 */
using Chilkat;
using System;
using System.Text;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    class ChilkatManager
    {
        internal static bool CreateEml(string p_strEmlPath, EdbMessage p_objMessage)
        {
            bool status = false;
            Email eml = null;
            try
            {
                eml = new Chilkat.Email();
                eml.VerboseLogging = true;
                eml.Subject = p_objMessage.strSubject;


                eml.EmailDate = p_objMessage.SentOn;

                eml.AddHeaderField("FlagRequest", p_objMessage.FlagRequest);
                // Importance 0, 1 and 2 map to X-Priority 5, 3 and 1. Any other value adds no
                // X-Priority header.
                switch (p_objMessage.Importance.ToString())
                {

                    case "0":
                        eml.AddHeaderField("X-Priority", "5");
                        break;
                    case "1":
                        eml.AddHeaderField("X-Priority", "3");
                        break;
                    case "2":
                        eml.AddHeaderField("X-Priority", "1");
                        break;


                }


                // Only the first non-empty body source is used: text in m_strMessageBody, then the
                // raw bytes in m_btMessageBody as HTML, then RTFBody set as the plain body text.
                if (p_objMessage.m_strMessageBody != "" && p_objMessage.m_strMessageBody != null)
                {
                    ObjectHolder.m_objLogFile.Info("Case 1");
                    ObjectHolder.m_objLogFile.Info(p_objMessage.m_strMessageBody);
                    eml.Body = p_objMessage.m_strMessageBody;


                }
                else if (p_objMessage.m_btMessageBody != null)
                {
                    ObjectHolder.m_objLogFile.Info("Case 2");

                    // The bytes are first set as an ASCII-decoded HTML body and read back through
                    // eml.Charset. That body is then cleared, and the original bytes are set again
                    // under the reported charset, or under utf-8 when none is reported.
                    ASCIIEncoding enc = new ASCIIEncoding();
                    eml.SetHtmlBody(enc.GetString(p_objMessage.m_btMessageBody));
                    string charSet = eml.Charset;
                    eml.SetHtmlBody("");
                    if (charSet == "" || charSet == null)
                    {
                        eml.SetMbHtmlBody("utf-8", p_objMessage.m_btMessageBody);
                    }
                    else
                    {
                        eml.SetMbHtmlBody(charSet, p_objMessage.m_btMessageBody);
                    }
                }
                else if (p_objMessage.RTFBody != null && p_objMessage.RTFBody != "")
                {
                    ObjectHolder.m_objLogFile.Info("Case 3");
                    ObjectHolder.m_objLogFile.Info(p_objMessage.RTFBody);
                    eml.Body = p_objMessage.RTFBody;
                }

                if (p_objMessage.objAttachment != null)
                {
                    foreach (object o in p_objMessage.objAttachment)
                    {
                        // The cast throws for an element that is not an EdbAttachment, which
                        // aborts the whole conversion through the catch below and returns false.
                        // Attachments with an empty file name are left out.
                        EdbAttachment objAttachment = (EdbAttachment)o;
                        if (objAttachment != null && objAttachment.m_strAttachmentFileName != "")
                        {
                            eml.AddDataAttachment(objAttachment.m_strAttachmentFileName, objAttachment.m_btAttachmentData);
                        }
                    }
                }



                if (p_objMessage.To != null)
                {
                    for (int i = 0; i < p_objMessage.To.Length; i++)
                    {
                        EdbRecipient rcp = p_objMessage.To[i];
                        // A recipient without an address uses its name in both places, so name
                        // "Sales" with no email becomes AddTo("Sales", "Sales"); CC and BCC below
                        // follow the same rule.
                        if (rcp.strEmail == null || rcp.strEmail == "")
                        {
                            eml.AddTo(rcp.strName, rcp.strName);
                        }
                        else
                        {
                            eml.AddTo(rcp.strName, rcp.strEmail);
                        }
                    }
                }
                if (p_objMessage.CC != null)
                {
                    for (int i = 0; i < p_objMessage.CC.Length; i++)
                    {
                        EdbRecipient rcp = p_objMessage.CC[i];

                        if (rcp.strEmail == null || rcp.strEmail == "")
                        {
                            eml.AddCC(rcp.strName, rcp.strName);
                        }
                        else
                        {
                            eml.AddCC(rcp.strName, rcp.strEmail);
                        }
                    }
                }
                if (p_objMessage.BCC != null)
                {
                    for (int i = 0; i < p_objMessage.BCC.Length; i++)
                    {
                        EdbRecipient rcp = p_objMessage.BCC[i];

                        if (rcp.strEmail == null || rcp.strEmail == "")
                        {
                            eml.AddBcc(rcp.strName, rcp.strName);
                        }
                        else
                        {
                            eml.AddBcc(rcp.strName, rcp.strEmail);
                        }
                    }
                }

                if (p_objMessage.From != null)
                {
                    // Only the sender's display name is assigned to From; no sender address is set
                    // from the message.
                    eml.From = p_objMessage.From.strName;
                }

                status = eml.SaveEml(p_strEmlPath);

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }

            return status;
        }
    }
}

/*
 * Turns recipient data, given as a hex string, into semicolon-separated To, CC and BCC text. Both
 * GetRecepients overloads decode the hex with the shared helper and pass the bytes to N67b4 for
 * parsing. One overload fills a Mail item; the other fills three ref strings and picks a parser
 * from the input's leading characters. Each overload then trims trailing semicolons or, in
 * demo-reader mode, runs the text through AddStringsForDemoReader. Failures are logged to the
 * shared log file and are not rethrown.
 */
using TORTEZA.DalvoNix;
using PrinoVex.Recovery.Edb.ESE;
using System;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    public class EdbRecipient
    {
        string m_strName;
        string m_strEmail;

        public string strName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strName = value;
            }
        }

        public string strEmail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmail;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmail = value;
            }
        }

        /// <summary>
        /// Both fields start as empty strings rather than null, so a fresh instance can be read or
        /// concatenated at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EdbRecipient()
        {
            strName = "";
            strEmail = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetRecepients(string p_strBinData, ref Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bReturn = false;
            try
            {
                // If decoding gives null, the whole block is skipped and p_emailItem is left as it
                // came in.
                byte[] binData = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                if (binData != null)
                {
                    // N67b4 writes the recipients straight into p_emailItem through the ref
                    // parameter; the steps below only reshape what it left there.
                    N67b4.ExtractRecipientsEmailItem(ref binData, ref p_emailItem, p_objAppVar);
                    if (!string.IsNullOrEmpty(p_emailItem.To))
                    {
                        // Here demo mode passes the list to AddStringsForDemoReader without
                        // trimming first, while normal mode only strips trailing semicolons, e.g.
                        // "a@x;b@y;;" becomes "a@x;b@y".
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.To = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.To);
                        }
                        else
                        {
                            p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.CC))
                    {
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.CC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.CC);
                        }
                        else
                        {
                            p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (p_objAppVar.isReaderDemo)
                        {
                            p_emailItem.BCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.BCC);
                        }
                        else
                        {
                            p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged as message and then stack trace; any recipient fields
                // set before the failure keep their values.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }
        

        //adding support of Exchange2013 
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetRecepients(string p_strBinData, ref string p_sTo, ref string p_sCC,ref string p_sBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            // Overload that returns recipients through three ref strings instead of a Mail item;
            // values already in those strings are passed on to the parser.
            bool bReturn = false;
            try
            {
                byte[] binData = null;

                // Input containing "System.Byte" is never decoded, so binData stays null and all
                // three ref strings come back unchanged.
                if (!p_strBinData.Contains("System.Byte"))
                {
                    binData = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                }
                if (binData != null)
                {
                    // Input starting with "d1" in either case goes to ExtractRecepients2013; any
                    // other input goes to ExtractRecipientsObject.
                    if (p_strBinData.StartsWith("d1") || p_strBinData.StartsWith("D1"))
                    {
                        N67b4.ExtractRecepients2013(ref binData, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);
                    }
                    else
                    {
                        N67b4.ExtractRecipientsObject(ref binData, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);
                    }
                    // Unlike the Mail overload, demo mode here trims trailing semicolons before
                    // calling AddStringsForDemoReader, so the helper never sees a trailing
                    // separator.
                    if (p_objAppVar.isReaderDemo)
                    {
                        if (!string.IsNullOrEmpty(p_sTo))
                        {
                            p_sTo = p_sTo.TrimEnd(';');
                            p_sTo = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sTo);
                        }
                        if (!string.IsNullOrEmpty(p_sCC))
                        {
                            p_sCC = p_sCC.TrimEnd(';');
                            p_sCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sCC);
                        }
                        if (!string.IsNullOrEmpty(p_sBCC))
                        {
                            p_sBCC = p_sBCC.TrimEnd(';');
                            p_sBCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_sBCC);
                        }
                    }
                    else
                    {
                        // Empty or null lists are skipped, so a recipient string that came back
                        // null stays null.
                        if (!string.IsNullOrEmpty(p_sTo))
                        {
                            p_sTo = p_sTo.TrimEnd(';');
                        }
                        if (!string.IsNullOrEmpty(p_sCC))
                        {
                            p_sCC = p_sCC.TrimEnd(';');
                        }
                        if (!string.IsNullOrEmpty(p_sBCC))
                        {
                            p_sBCC = p_sBCC.TrimEnd(';');
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged in the same way as in the Mail overload; the ref strings
                // keep whatever the parser had written before the throw.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return bReturn;
        }
    }
}

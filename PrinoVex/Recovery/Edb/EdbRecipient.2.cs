/*
 * Turns hex-encoded recipient data into To, CC and BCC lists. Both GetRecepients overloads convert
 * the hex text to bytes with the shared helper and pass the bytes to N67b4 extraction routines. In
 * reader demo mode each non-empty list then goes through AddStringsForDemoReader, and otherwise
 * its trailing semicolons are stripped. Exceptions are caught and logged as message and stack
 * trace, never rethrown. EdbRecipient itself only holds a name and email, which only code in this
 * assembly can set.
 */
using TORTEZA.DalvoNix;
using System;
using PrinoVex.Recovery.Edb;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    public class EdbRecipient
    {

        #region Public Property

        private string m_strName;
        public string strName
        {
            get { return m_strName; }
            internal set { m_strName = value; }
        }

        private string m_strEmail;
        public string strEmail
        {
            get { return m_strEmail; }
            internal set { m_strEmail = value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Both values start as empty strings rather than null.
        /// </summary>
        internal EdbRecipient()
        {
            strName = "";
            strEmail = "";
        }
        #endregion

        #region Internal Method

        /// <summary>
        /// Writes the results straight into the To, CC and BCC properties of the Mail object passed
        /// by ref.
        /// </summary>
        internal static bool GetRecepients(string p_strBinData, ref Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bReturn = false;
            try
            {
                byte[] objBinData = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                if (objBinData != null)
                {
                    N67b4.ExtractRecipientsEmailItem(ref objBinData, ref p_emailItem, p_objAppVar);
                    if (!string.IsNullOrEmpty(p_emailItem.To))
                    {
                        // In demo mode the list goes to AddStringsForDemoReader untrimmed;
                        // otherwise "a@x;b@y;" becomes "a@x;b@y".
                        if (p_objAppVar.isReaderDemo)
                            p_emailItem.To = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.To);
                        else
                            p_emailItem.To = p_emailItem.To.TrimEnd(';');
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.CC))
                    {
                        if (p_objAppVar.isReaderDemo)
                            p_emailItem.CC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.CC);
                        else
                            p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                    }
                    if (!string.IsNullOrEmpty(p_emailItem.BCC))
                    {
                        if (p_objAppVar.isReaderDemo)
                            p_emailItem.BCC = p_objAppVar.m_objHelper.AddStringsForDemoReader(p_emailItem.BCC);
                        else
                            p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, not rethrown, so the caller carries on with whatever fields
                // were already filled.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }

        /// <summary>
        /// Returns the lists through three ref strings instead of a Mail object.
        /// </summary>
        internal static bool GetRecepients(string p_strBinData, ref string p_sTo, ref string p_sCC, ref string p_sBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool bReturn = false;
            try
            {
                byte[] objBinData = null;
                // If the text contains "System.Byte" it is not converted, objBinData stays null,
                // and the ref strings come back as passed in.
                if (!p_strBinData.Contains("System.Byte"))
                    objBinData = p_objAppVar.m_objHelper.HexStringToByteArray(p_strBinData);
                if (objBinData != null)
                {
                    // A leading "d1" or "D1" selects ExtractRecepients2013, and any other start,
                    // such as "0a", selects ExtractRecipientsObject.
                    if (p_strBinData.StartsWith("d1") || p_strBinData.StartsWith("D1"))
                        N67b4.ExtractRecepients2013(ref objBinData, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);
                    else
                        N67b4.ExtractRecipientsObject(ref objBinData, ref p_sTo, ref p_sCC, ref p_sBCC, p_objAppVar);
                    // Unlike the Mail overload, demo mode here trims trailing semicolons before
                    // adding the demo strings.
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
                        if (!string.IsNullOrEmpty(p_sTo))
                            p_sTo = p_sTo.TrimEnd(';');
                        if (!string.IsNullOrEmpty(p_sCC))
                            p_sCC = p_sCC.TrimEnd(';');
                        if (!string.IsNullOrEmpty(p_sBCC))
                            p_sBCC = p_sBCC.TrimEnd(';');
                    }

                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }
        #endregion

    }

}

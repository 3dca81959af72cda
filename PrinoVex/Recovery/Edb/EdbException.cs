/*
 * Exception type carrying a numeric error code and message; FindRecord and GetLocalPageKey catch
 * it and log the code with the message.
 */
using System;
using PrinoVex.SharedInfra;

namespace PrinoVex.Recovery.Edb
{
    class EdbException : System.Exception
    {
        internal uint m_uintErrorCode;
        internal string m_strErrorMsg;
        public EdbException(uint p_intErrorCode, string p_strErrorMsg) : base(p_strErrorMsg)
        {

            m_uintErrorCode = p_intErrorCode;
            m_strErrorMsg = p_strErrorMsg;
        }
    }
}

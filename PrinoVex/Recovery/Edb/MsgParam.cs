/*
 * Serializable holder for a message's sender and subject text, both starting empty, plus the
 * boolIsPartial flag, which starts false.
 */
using System;

using Microsoft.Win32;
using log4net;
using System.Security.Cryptography;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    class MsgParam
    {
        internal string strFrom;
        internal bool boolIsPartial;
        internal string strSubject;

        internal MsgParam()
        {
            strFrom = "";
            strSubject = "";
            boolIsPartial = false;
        }
    }
}

/*
 * Wraps one DDStreamReader opened on a path at a starting file offset; the parameterless
 * constructor leaves the reader null until assigned.
 */
using System;
using TORTEZA.DDStreamReader;

namespace EdbEngine
{
    [Serializable]
    class ReaderStreamObject
    {
        internal DDStreamReader f_objDDSTream;

        internal ReaderStreamObject()
        {
            f_objDDSTream = null;
        }

        internal ReaderStreamObject(string p_strPath, Int64 p_lngFileStartOffset)
        {
            f_objDDSTream = null;
            f_objDDSTream = new DDStreamReader(p_strPath, p_lngFileStartOffset);
        }
    }
}

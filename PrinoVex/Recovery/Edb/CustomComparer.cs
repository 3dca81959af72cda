/*
 * Orders objects by reading each one's text as a base-16 IntX and comparing those numbers, so "FF"
 * (255) sorts before "100" (256).
 */
using System;
using System.Collections;
using System.Globalization;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    public class CustomComparer : IComparer
    {
        private Comparer _comparer;

        public int Compare(Object x, Object y)
        {
            return _comparer.Compare(IntX.Parse(x.ToString(), 16), IntX.Parse(y.ToString(), 16));
        }

        public CustomComparer()
        {
            _comparer = new Comparer(CultureInfo.CurrentCulture);
        }
    }
}

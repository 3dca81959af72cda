/*
 * Groups a folder with retrieval parameters and a preview flag into one object.
 */
namespace PrinoVex.Recovery.Edb
{
    using System.Runtime.CompilerServices;

    internal class ThreadParams
    {
        internal EdbFolder edbFolder;
        internal TORTEZA.MailExaminerCommon.GetParams objGetParams;
        /// <summary>
        /// Stays false until a caller assigns it, since the constructor sets only edbFolder.
        /// </summary>
        internal bool PreviewAll;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ThreadParams(EdbFolder edbFolder)
        {
            this.edbFolder = edbFolder;
        }
    }
}

/*
 * Groups an EdbFolder with a GetParams object and a PreviewAll flag into one holder object.
 */
using TORTEZA.MailExaminerCommon;
using System;

namespace PrinoVex.Recovery.Edb
{
    class ThreadParams
    {
        internal EdbFolder edbFolder;
        /// <summary>
        /// The constructor leaves this null until a caller assigns it.
        /// </summary>
        internal GetParams objGetParams;
        internal Boolean PreviewAll;

        internal ThreadParams(EdbFolder edbFolder)
        {
            PreviewAll = false;
            this.edbFolder = edbFolder;
        }
    }
}

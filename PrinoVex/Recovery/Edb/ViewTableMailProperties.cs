/*
 * Plain holder for one message's list values: sender, subject, type, date, folder, attachment,
 * read and follow-up flags, importance, sensitivity, message id and size. It has no logic, and its
 * internal fields are set and read only within this assembly.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    internal class ViewTableMailProperties
    {
        internal string Id;
        internal string From;
        internal string Subject;
        internal string Type;
        internal DateTime Date;
        internal string FolderID;
        internal string HasAttachment;
        internal bool Read;
        internal string Importance;
        internal string FollowUp;
        internal string Sensitivity;
        internal string MessageID;
        internal int Size;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewTableMailProperties()
        {
        }
    }
}

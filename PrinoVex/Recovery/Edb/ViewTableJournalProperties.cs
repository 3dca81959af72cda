/*
 * Holds one journal row's fields as plain strings, without parsing or validation; every field
 * starts null until assigned.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    class ViewTableJournalProperties
    {
        internal String Id;
        internal String HasAttachment;
        internal String From;
        internal String Subject;
        internal String Type;
        internal String FolderID;
        internal String Postedon;
        internal String StartTime;
    }
}

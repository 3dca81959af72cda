namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The Branch Page is comprised of a series of nodes 
    /// including a pair of Links, Separator key and a pointer to child page
    /// </summary>
    internal class BranchRecord
    {
        //Common Page Key Size
        internal ushort m_ui16CommonPgKeySize;

        //Local Page key
        internal ushort m_ui16LocalPgKeySz;

        //Page key
        internal string m_strLocalPgKey;

        //child page number
        internal int m_intChildPgNo;


    }
}

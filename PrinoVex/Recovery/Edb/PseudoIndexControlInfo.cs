using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Pseudo index structure.
    /// </summary>
    [Serializable]
    public class PseudoIndexControlInfo
    {
		#region Data Declaration

        /// <summary>
        /// Name of the view table
        /// </summary>
        public string m_viewTableName;
		#endregion

		#region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PseudoIndexControlInfo()
        {
            // Starts as string.Empty, not null. The class is serializable, so field names are part
            // of its stored form.
            this.m_viewTableName = string.Empty;
        }
		#endregion
    }
}

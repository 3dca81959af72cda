/*
 * Declares an internal class with only an empty parameterless constructor and no other members.
 */
namespace PrinoVex.Recovery.Edb
{    
    internal class EdbFileHeader
    {

        public EdbFileHeader()
        {
        }
    }
}

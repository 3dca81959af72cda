/*
 * Declares an empty header class holding no data, with only a parameterless constructor.
 */
namespace PrinoVex.Recovery.Edb
{
    class EdbFileHeader
    {
        public EdbFileHeader()
        {
        }
    }
}

/*
 * Handler signature for IReader2's eventDistListFound, given one distribution list item.
 */
using TORTEZA.DalvoNix;

namespace TORTEZA.Reader.Reader2
{
    public delegate void DistributionListFound(DistListItem p_objDistList);
}

/*
 * Handler signature for OnExportFailure, given the failed item's ItemInfo.
 */
namespace TORTEZA.Writer
{
    public delegate void ExportFailure(ItemInfo p_Info);
}

/*
 * Handler signature for OnExportSuccess, given the written item's ItemInfo.
 */
namespace TORTEZA.Writer
{
    public delegate void ExportSuccess(ItemInfo p_Info);
}

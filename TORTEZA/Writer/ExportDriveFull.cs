/*
 * Handler signature, with no arguments, for the writers' OnExportDriveFull event.
 */
namespace TORTEZA.Writer
{
    public delegate void ExportDriveFull();
}

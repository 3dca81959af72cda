namespace ExportModule
{
    public static partial class Settings
    {
        internal partial class ExportDataHolders
        {
            /// <summary>
            /// Options of an export item or context (ExportItemRecord.ItemOptions,
            /// ExportItemContext.ContextOptions); nothing sets any yet.
            /// </summary>
            internal class ExportItemOptions
            {
            }
        }
    }
}

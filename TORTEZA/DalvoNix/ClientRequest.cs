/*
 * Defines nine string constants, each starting with a colon, in one class with no other members.
 */
namespace TORTEZA.DalvoNix
{
    /// <summary>
    /// Holds only const fields, so their values are compiled into referencing code, and changing
    /// one requires rebuilding those callers.
    /// </summary>
    public class ClientRequest
    {
        public const string INDEX = ":INDEX";
        public const string RESET = ":ResetVariables";
        public const string LOAD_DLL = ":LoadDll";
        public const string SEARCH = ":Search";
        public const string CREATE = ":CreateInstance";
        public const string IS_INSTANTIATED = ":IsSearchObjectInstantiated";
        public const string GETLIST_OF_FIELDS = ":GetListOfFieldsForIndexing";
        public const string GETLIST_FROM_XML = ":GetDllNameAndCategoryFromXmlFile";
        public const string PARAMS = ":PARAMS";
    }
}

/*
 * Shared names for the storage client: header keys read from responses, folder tokens, and the
 * storage base address.
 */
namespace InsightRaaS
{
    class NitrogenConstants
    {
        /// <summary>
        /// Computed once from Config.StorageLocation when the class is first used; every URL built
        /// by GetStoredItemUrl begins with it.
        /// </summary>
        internal static string StorageLocation = Config.StorageLocation + "/storage";

        internal const string ME_USER = "@me";
        internal const string ROOT_FOLDER = "@root";
        internal const string SERVICE = "raas";
        internal const string X_ADS_ID = "x-ads-id";
        internal const string X_ADS_NAME = "x-ads-name";
        internal const string X_ADS_PARENTID = "x-ads-parentid";
        internal const string X_ADS_OWNERID = "x-ads-ownerid";
        internal const string X_ADS_META_PREFIX = "x-ads-meta";
    }
}

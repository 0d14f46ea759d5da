namespace InsightRaaS
{
    /// <summary>
    /// Deployment settings of the storage requests: the storage server's base address and whether
    /// the production keys are used.
    /// </summary>
    internal static class Config
    {
        internal static bool DeployForProduction = false;

        internal static string StorageLocation = "http://localhost";
    }
}

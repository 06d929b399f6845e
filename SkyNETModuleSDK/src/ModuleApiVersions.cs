namespace SkyNET.ModuleSDK;

/// <summary>
/// Root api_version must match manifest api_version.
/// Bump ONLY for breaking changes / new required APIs.
/// </summary>
public static class ModuleApiVersions
{
    /// <summary>
    /// Compared against the manifest api_version; a mismatch means the module targets a different
    /// contract.
    /// </summary>
    public const int Current = 1;
}

namespace SkyNET.ModuleSDK;

public interface ISkyModule
{
    string Id { get; }       // e.g. "panda.tools"
    string Name { get; }     // e.g. "Panda Tools"
    string Version { get; }  // manifest version

    /// <summary>
    /// Called with the host context; registration happens here.
    /// </summary>
    void Load(IModuleContext context);
}

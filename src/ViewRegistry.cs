/// <summary>
/// Interfaces for registering views by name, either as instances or as type and prefab definitions.
/// </summary>
internal interface ViewConfigurer
{
    void AddViewDef(ViewRegistry registry);
}

public interface ViewRegistry
{
    void AddView(object name, object view);
    void AddViewDef(object name, System.Type type, object prefabOrLocation);
}

/// <summary>
/// Command bean that GmManager registers with its shell; holds the injected GameDefManager.
/// </summary>
public class GmMetadataCommands
{
    [Inject] public GameDefManager GameDefManager { get; set; }
}

/*
 * Sets up the debug command shell once injection is done. The player and metadata command objects
 * are added to a method registrar, whose Register is attached to the shell before the shell is
 * initialized.
 */
using Mmo.Shell;

public class GmManager
{
    [Inject] public GmPlayerHandler PlayerGmHandler { get; set; }

    [Inject] public GmMetadataCommands MetadataCommands { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        var shell = new Shell();
        var methodTargetRegistrar = new StandardMethodTargetRegistrar();
        methodTargetRegistrar.AddCommandBean(PlayerGmHandler);
        methodTargetRegistrar.AddCommandBean(MetadataCommands);
        shell.Registrar += methodTargetRegistrar.Register;
        shell.Initialize();
    }
}

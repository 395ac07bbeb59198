// Stand-in for StrangeIoC namespaces that the game imports but uses nothing from.
namespace strange.extensions.implicitBind.api
{
    /// <summary>Placeholder: the game does no implicit binding.</summary>
    public interface IImplicitBinder { }
}

namespace strange.extensions.implicitBind.impl
{
    /// <summary>Placeholder: the game does no implicit binding.</summary>
    public class ImplicitBinder : strange.extensions.implicitBind.api.IImplicitBinder { }
}

namespace strange.extensions.mediation.view
{
    /// <summary>Placeholder for a namespace imported by LevelUpAndAccessGoal.cs.</summary>
    public interface IMediationViewPlaceholder { }
}

namespace StrangeIoC.scripts.strange.extensions.injector.api
{
    /// <summary>Placeholder for a folder-path namespace imported by CellDataHexagonMapManager.cs.</summary>
    public interface IInjectorApiPlaceholder { }
}

// Stand-in for namespaces the game names only in a `using` (TextMeshPro, Master Audio, Unity scene/rendering/test tools):
// one empty type each so the namespace exists.
namespace TMPro { public static class NamespacePlaceholder { } }
namespace DarkTonic.MasterAudio { public static class NamespacePlaceholder { } }
namespace UnityEngine.SceneManagement { public static class NamespacePlaceholder { } }
namespace UnityEngine.Rendering { public static class NamespacePlaceholder { } }
namespace UnityEngine.TestTools { public static class NamespacePlaceholder { } }
// Stand-in for the generated config library (cfg), also named only in a `using`.
namespace cfg { public static class NamespacePlaceholder { } }

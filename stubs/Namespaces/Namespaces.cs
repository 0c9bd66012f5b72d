// Placeholders for outside namespaces the game imports but uses nothing from (DOTween, Spine, PlayMaker,
// SimpleJSON, Prime31 RestKit, Hello, Stores, CCPhysics): a `using` needs its namespace to hold a type, so each holds one
// empty placeholder type.
namespace DG.Tweening { public static class DOTweenNamespacePlaceholder { } }
namespace Spine { public static class SpineNamespacePlaceholder { } }
namespace HutongGames.PlayMaker { public static class PlayMakerNamespacePlaceholder { } }
namespace SimpleJSON { public static class SimpleJSONNamespacePlaceholder { } }
namespace P31RestKit { public static class P31RestKitNamespacePlaceholder { } }
namespace Hello { public static class HelloNamespacePlaceholder { } }
namespace Stores { public static class StoresNamespacePlaceholder { } }
namespace CCPhysics { public static class CCPhysicsNamespacePlaceholder { } }

// Stand-in for UnityEngine.SceneManagement: tos_default.cs names the namespace and uses nothing in it; the
// app's scenes are prefabs opened by its own SceneManager.
namespace UnityEngine.SceneManagement
{
    public struct Scene { }
}

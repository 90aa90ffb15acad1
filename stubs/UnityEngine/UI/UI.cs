// Stand-in for the Unity engine: the UnityEngine.UI namespace, which a script imports and uses nothing from.
namespace UnityEngine.UI { }

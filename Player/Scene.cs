// The game's scene, built in code as Unity's player would load it from the scene file (which is not in this repo).
// Art is a blank placeholder. Parts: SceneWorld.cs (managers, camera, prefabs, data, bases, tank),
// SceneMap.cs (map and skins screens), SceneUI.cs (localization, HUD, menu and the other screens).
// A reference between two parts is set by the part built later; objects are created in the order their Start calls need.
using UnityEngine;

public static partial class Scene
{
    public static void Build()
    {
        BuildLocalization();
        BuildWorld();
        BuildMap();
        BuildUI();
    }

    // A new object under parent at local position pos.
    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    // A new object under parent carrying a component of type T.
    public static T Add<T>(string name, Transform parent = null, Vector3 pos = default) where T : Component
    {
        return Obj(name, parent, pos).AddComponent<T>();
    }
}

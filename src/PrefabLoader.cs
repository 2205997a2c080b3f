/*
 * Instantiates prefabs from Resources under "Prefabs/", named by PrefabID, through a loader
 * created lazily under the game core. The public overloads fill in defaults one step at a time:
 * the parent is the loader itself, the position zero and the scale one. Every overload ends in
 * _Load, which returns the requested component from the clone.
 */
using UnityEngine;

public class PrefabLoader : iMono
{
    private static PrefabLoader __instance;
    private static PrefabLoader _instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = Game.CreateSystemComponent<PrefabLoader>("[PrefabLoader]");
            }
            return __instance;
        }
    }
    public static T Load<T>(PrefabID id) where T : MonoBehaviour
    {
        return Load<T>(id, _instance.transform);
    }
    public static T Load<T>(PrefabID id, Transform parent) where T : MonoBehaviour
    {
        return Load<T>(id, parent, Vector3.zero);
    }
    public static T Load<T>(PrefabID id, Transform parent, Vector3 position) where T : MonoBehaviour
    {
        return Load<T>(id, parent, position, Vector3.one);
    }
    public static T Load<T>(PrefabID id, Transform parent, Vector3 position ,Vector3 scale) where T : MonoBehaviour
    {
        return _instance._Load<T>(id, parent, position, scale);
    } 
    private T _Load<T>(PrefabID id, Transform parent, Vector3 position ,Vector3 scale) where T : MonoBehaviour
    {
        // The path uses the enum member's name, e.g. "Prefabs/Activity_Prefab" for
        // PrefabID.Activity_Prefab.
        GameObject prefabObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/" + id));
        prefabObj.name = "[PL]" + prefabObj.name;
        // Passing false keeps the prefab's local values instead of its world pose; position, scale
        // and rotation are then set explicitly.
        prefabObj.transform.SetParent(parent, false);
        prefabObj.transform.localPosition = position;
        prefabObj.transform.localScale = scale;
        prefabObj.transform.localEulerAngles = Vector3.zero;
        // GetComponent returns null when the clone's root object has no T component.
        return (T)prefabObj.GetComponent<T>();
    }
}

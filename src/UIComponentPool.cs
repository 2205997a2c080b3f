/*
 * Keeps deactivated UI components for reuse, keyed by prefab ID. Unload parks a component under
 * the lazily created pool object, or destroys it if its ID is Null_Prefab. Load takes the first
 * matching parked instance or loads a new one, resets its transform under the new parent and
 * activates it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class UIComponentPool : iMono
{
    /// <summary>
    /// Numbers newly loaded instances in their names; one counter is shared by all prefab IDs.
    /// </summary>
    private static int counter = 0;
    private List<UIComponent> uiComponents = new List<UIComponent>();
    #region - instance -
    private static UIComponentPool _instance = null;
    private static UIComponentPool instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Game.CreateSystemComponent<UIComponentPool>("UIComponentPool");
            }
            return _instance;
        }
    }
    #endregion

    public static void Unload(UIComponent uiComponent)
    {
        if (uiComponent.prefabId != PrefabID.Null_Prefab)
        {
            uiComponent.transform.parent = instance.transform;
            uiComponent.transform.localPosition = Vector3.zero;

            uiComponent.SetActive(false);

            instance.uiComponents.Add(uiComponent);
        }
        else
        {
            Object.DestroyObject(uiComponent.gameObject);
        }
    }

    public static T Load<T>(PrefabID prefabId, Transform parent) where T : UIComponent
    {
        T uiComponent = null;

        bool found = false;
        int poolIndex = 0;

        // Finds the first pooled entry with the requested ID; poolIndex stops growing once found,
        // so it holds that entry's index.
        instance.uiComponents.ForEach(delegate (UIComponent uiComponentInPool)
        {
            if (!found)
            {
                if (uiComponentInPool.prefabId == prefabId)
                {
                    found = true;
                }
                else
                {
                    poolIndex++;
                }
            }
        });

        if (found)
        {
            uiComponent = (T)instance.uiComponents[poolIndex].GetComponent<T>();
            instance.uiComponents.RemoveAt(poolIndex);
        }

        // Loads a new instance when nothing usable came from the pool.
        if (uiComponent == null)
        {
            uiComponent = PrefabLoader.Load<T>(prefabId);

            uiComponent.name += "#" + counter;

            counter++;
        }

        if (uiComponent == null)
        {
            Debug.LogError("Calling Missing Prefab: " + prefabId);
        }

        // Stamping the ID here is what lets a later Unload park the instance instead of destroying
        // it.
        uiComponent.prefabId = prefabId;

        // Parked instances keep stale transform values, so all four are reset relative to the new
        // parent.
        uiComponent.transform.parent = parent;
        uiComponent.transform.localPosition = Vector3.zero;
        uiComponent.transform.localScale = Vector3.one;
        uiComponent.transform.localEulerAngles = Vector3.zero;

        uiComponent.SetActive(true);

        return uiComponent;
    }
}

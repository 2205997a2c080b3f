/*
 * Instantiates model prefabs from Resources under "Models/", either by relative path or by a
 * ModelID looked up in a fixed table. The loader itself is created lazily under the game core.
 * Each clone gets an "[ML]" name prefix and is placed at zero local position and rotation with
 * unit scale under the given parent, or at the scene root when no parent is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelLoader : iMono
{
    private static ModelLoader _instance;
    private static ModelLoader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Game.CreateSystemComponent<ModelLoader>("[ModelLoader]");
            }
            return _instance;
        }
    }
    public static GameObject Load(string modelPath)
    {
        return instance._Load(modelPath, null);
    }
    public static GameObject Load(string modelPath, Transform parent)
    {
        return instance._Load(modelPath, parent);
    }
    /// <summary>
    /// An id missing from modelMap makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    public static GameObject Load(ModelID id)
    {
        return instance._Load(instance.modelMap[id], null);
    }
    public static GameObject Load(ModelID id, Transform parent)
    {
        return instance._Load(instance.modelMap[id], parent);
    }

    private Dictionary<ModelID, string> modelMap = new Dictionary<ModelID, string>() 
    { 
        {ModelID.ITEM_00, "Items/Item00_Model" }, 
        {ModelID.ITEM_01, "Items/Item01_Model" }, 
        {ModelID.ITEM_02, "Items/Item02_Model" }, 
        {ModelID.ITEM_03, "Items/Item03_Model" }, 
        {ModelID.ITEM_04, "Items/Item04_Model" }, 
        {ModelID.ITEM_05, "Items/Item05_Model" }, 
        {ModelID.ITEM_06, "Items/Item06_Model" }, 
        {ModelID.ITEM_07, "Items/Item07_Model" }, 
        {ModelID.ITEM_08, "Items/Item08_Model" }, 
        {ModelID.ITEM_09, "Items/Item09_Model" }, 
        {ModelID.ITEM_10, "Items/Item10_Model" }, 
        {ModelID.ITEM_11, "Items/Item11_Model" }, 
        {ModelID.ITEM_12, "Items/Item12_Model" }, 
        {ModelID.ITEM_DESMOND, "Items/ItemDesmond_Model" }, 
        {ModelID.ITEM_KAPU, "Items/ItemKapu_Model" }, 
        {ModelID.ITEM_LIZ, "Items/ItemLiz_Model" }, 
        {ModelID.ITEM_PAGO, "Items/ItemPago_Model" }, 
    };

    private GameObject _Load(string modelPath, Transform parent)
    {
        GameObject prefabObj = (GameObject)GameObject.Instantiate(Resources.Load("Models/" + modelPath));
        prefabObj.name = "[ML]" + prefabObj.name;
        // Assigning parent directly keeps the world pose, so the lines that follow reset local
        // position, scale and rotation relative to the new parent.
        prefabObj.transform.parent = parent;
        prefabObj.transform.localPosition = Vector3.zero;
        prefabObj.transform.localScale = Vector3.one;
        prefabObj.transform.localEulerAngles = Vector3.zero;
        return prefabObj;
    }
}

/*
 * Plays a skill effect that first shows item 1001's holding model under modelJoint_T. After 1.5
 * seconds it swaps in the given item's model, or, with no item, removes the model and the bolt
 * particles. The effect then destroys itself.
 */
using UnityEngine;

public class Effect_DesmondSkillActive : iMono
{
    public Transform modelJoint_T;
    public ParticleSystem smokePS;
    public ParticleSystem boltPS;

    public void Setup(Data.ItemData itemData)
    {
        smokePS.Emit(10);
        GameObject model = Common.InstantiateAt(new Data.ItemData(1001, 1).holdingItemPrefab, modelJoint_T);

        Common.RunDelayAction(() =>
        {
            // Skips everything if the effect object was destroyed during the delay.
            if (gameObject == null)
                return;

            if (itemData != null)
            {
                DestroyObject(model);
                Common.InstantiateAt(itemData.holdingItemPrefab, modelJoint_T);
                smokePS.Emit(10);
                DestroyObject(gameObject, 1.5f);
            }
            else
            {
                smokePS.Emit(10);
                DestroyObject(model);
                DestroyObject(boltPS.gameObject);
                DestroyObject(gameObject, 0.5f);
            }
        }, 1.5f);
    }
}

/*
 * Shows the given item's holding model under modelJoint_T with a smoke burst. After 1.5 seconds it
 * tweens mainJoint_T upward to 15 times the tween offset over 0.5 seconds, then destroys the
 * effect when the tween completes.
 */
using UnityEngine;

public class Effect_DesmondSkillHit : iMono
{
    public Transform mainJoint_T;
    public Transform modelJoint_T;
    public ParticleSystem smokePS;
    public ParticleSystem boltPS;

    public void Setup(Data.ItemData itemData)
    {
        smokePS.Emit(10);
        GameObject model = Common.InstantiateAt(itemData.holdingItemPrefab, modelJoint_T);

        Common.RunDelayAction(() =>
        {
            // Stops if the effect was destroyed during the delay, so the tween never touches a
            // dead transform.
            if (gameObject == null)
                return;
            Common.iTweenChange(mainJoint_T.gameObject, 0.5f, (offset) =>
            {
                mainJoint_T.localPosition = new Vector3(0, 15 * offset, 0);
            }, () =>
            {
                DestroyObject(gameObject);
            });
        }, 1.5f);
    }
}

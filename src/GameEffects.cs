/*
 * Provides a single lazily created holder of effect prefabs plus helpers that spawn a prefab under
 * a parent. The first read of instance instantiates the "GameEffects" resource and caches its
 * component, and later reads reuse that copy. LoadEffect puts each spawned effect at the parent's
 * origin with unit scale. Its rotation is zeroed in world space or in the parent's space, as
 * requested.
 */
using UnityEngine;

public class GameEffects : MonoBehaviour
{
    /// <summary>
    /// Unity's null check also turns true after the cached object is destroyed, so the next read of
    /// instance creates a fresh copy.
    /// </summary>
    private static GameEffects __instance = null;
    public static GameEffects instance
    {
        get
        {
            if (__instance == null)
            {
                // A missing resource makes Instantiate throw. If the resource lacks the component,
                // null is cached, and every later read tries again.
                __instance = Instantiate(Resources.Load("GameEffects") as GameObject).GetComponent<GameEffects>(); 
            }
            return __instance;
        }
    }


    public GameObject characterTrail;
    public GameObject fairy_BasicTrail;
    public GameObject fairy_ItemGet;
    public GameObject ui_LuckyDraw_EggOpen;
    public GameObject ui_LuckyDraw_FairyOut;
    public GameObject ui_LuckyDraw_OnClick;
    public GameObject ui_LuckyDraw_Shinning;
    public GameObject player_Run;
    public GameObject player_Jump1;
    public GameObject player_Jump2;
	public GameObject player_Landing;
	public GameObject player_Dive;
    public GameObject player_Floating;
    public GameObject player_Respawn;
	public GameObject player_JewelleryGet;
	public GameObject player_ItemGet;
    public GameObject itemBox_Collided;
    public GameObject hit_Physical;
    public GameObject hit_Burn;
	public GameObject goldShield_Active;
	public GameObject shield_Active;
    public GameObject shield_Blocked;
	public GameObject magicArrow_Hit;
	public GameObject axe_Hit;
    public GameObject axe_Ground;
	public GameObject bomb_Active;
	public GameObject bomb_Explosion_Air;
	public GameObject bomb_Explosion_Ground;
    public GameObject bomb_Reforge1_Active;
    public GameObject bomb_Reforge1_Explosion;
	public GameObject fireSpitter_Fire;
    public GameObject fireSpitter_Reforge1_Fire;
	public GameObject speedUpBoots_Fire;
	public GameObject speedUpBoots_Active;
    public GameObject speedUpBoots_Reforge1_Fire;
    public GameObject speedUpBoots_Reforge1_Active;
	public GameObject Lightning_Active;
	public GameObject Lightning_Fire;
	public GameObject Lightning_Hit;
    public GameObject Lightning_Reforge1_Active;
    public GameObject Lightning_Reforge1_Hit;
	public GameObject manEatingFlower_Grounded;
	public GameObject manEatingFlower_StandBy;
	public GameObject manEatingFlower_Growth;
	public GameObject manEatingFlower_Hit;
	public GameObject rocket_Tail;
	public GameObject rocket_Fire;
	public GameObject rocket_Explosion;
    public GameObject rocket_Reforge1_Tail;
    public GameObject rocket_Reforge1_Explosion;
	public GameObject finalMissile_Tail;
	public GameObject finalMissile_Fire;
	public GameObject finalMissile_Explosion;
	public GameObject finalMissile_Hit;
    public GameObject finalMissile_Reforge1_Tail;
    public GameObject finalMissile_Reforge1_Explosion;
	public GameObject octopus_Up;
	public GameObject octopus_Down;
	public GameObject octopus_Hit;
	public GameObject skill_Kapu_Active;
	public GameObject skill_Kapu_Trap;
    public GameObject skill_Liz_Active;
    public GameObject skill_Desmond_Active;
    public GameObject skill_Desmond_Hit;
    public GameObject skill_Pago_Active;
    
    /// <summary>
    /// Reparenting happens before the reset, so position and scale end up relative to the new
    /// parent. With isLocalEulerAngles false, the effect faces world axes whatever the parent's
    /// rotation is. If the prefab root lacks T, the next line throws.
    /// </summary>
    public static T LoadEffect<T>(GameObject prefab, Transform parentContainer, bool isLocalEulerAngles = false) where T : Component
    {
        T effect = (Instantiate(prefab) as GameObject).GetComponent<T>();
        effect.transform.parent = parentContainer;
        effect.transform.localPosition = Vector3.zero;
        if (isLocalEulerAngles)
            effect.transform.localEulerAngles = Vector3.zero;
        else
            effect.transform.eulerAngles = Vector3.zero;
        effect.transform.localScale = Vector3.one;

        return effect;
    }

    /// <summary>
    /// Asks for Transform, which every GameObject has, so the generic call always finds its
    /// component.
    /// </summary>
    public static GameObject LoadEffect(GameObject prefab, Transform parentContainer, bool isLocalEulerAngles = false)
    {
        return LoadEffect<Transform>(prefab, parentContainer, isLocalEulerAngles).gameObject;
    }
}

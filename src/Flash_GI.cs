/*
 * Item whose firing does nothing on its own. _OnFire is empty and the object is not destroyed
 * here.
 */
using UnityEngine;

public class Flash_GI : GameplayItemBase {
	public Flash_GI() {}
	public override void _OnFire () { }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: colours, tweens, delayed actions, prefab instancing, number and name texts, id
/// conversion and request signing.
/// </summary>
public static class Common
{
    /// <summary>
    /// "#rrggbb" or "#rrggbbaa"; alpha is 1 when not given.
    /// </summary>
    public static Color HexToColor(this string hex)
    {
        hex = hex.TrimStart('#');
        Func<int, float> part = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
        return new Color(part(0), part(2), part(4), hex.Length >= 8 ? part(6) : 1f);
    }

    /// <summary>
    /// Runs process with an offset going from 0 to 1 over duration seconds on the given object,
    /// then onComplete. iTween.Stop on the object ends it without completing.
    /// </summary>
    public static void iTweenChange(GameObject go, float duration, Action<float> process, Action onComplete = null)
    {
        iTween.ValueTo(go, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", duration,
            "onupdate", (Action<object>)(value => process(Convert.ToSingle(value))),
            "oncomplete", (Action)(() => {
                process(1f);
                if (onComplete != null) onComplete();
            })));
    }

    /// <summary>
    /// Fades the sprite from its current colour to the given one, ending any fade still running on
    /// it.
    /// </summary>
    public static void SpriteColorChange(tk2dBaseSprite sprite, Color color, float time)
    {
        Color from = sprite.color;
        iTween.Stop(sprite.gameObject);
        iTweenChange(sprite.gameObject, time, offset => sprite.color = Color.Lerp(from, color, offset));
    }

    public static void RunDelayAction(Action action, float delay)
    {
        Game.GetActivity().RunDelayAction(action, delay);
    }

    /// <summary>
    /// Instantiates the prefab under the parent at its origin, with unit scale and no rotation.
    /// </summary>
    public static GameObject InstantiateAt(this GameObject prefab, Transform parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(prefab);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        return go;
    }

    public static T InstantiateAt<T>(this GameObject prefab, Transform parent) where T : Component
    {
        return InstantiateAt(prefab, parent).GetComponent<T>();
    }

    /// <summary>
    /// With isGetInActive, components on inactive children count too. The object's own components
    /// are included.
    /// </summary>
    public static List<T> GetAllChilds<T>(GameObject go, bool isGetInActive) where T : Component
    {
        return go.GetComponentsInChildren<T>(isGetInActive).ToList();
    }

    /// <summary>
    /// The direct children of the object; inactive ones only with isGetInActive.
    /// </summary>
    public static List<Transform> GetAllChilds(GameObject go, bool isGetInActive)
    {
        List<Transform> childs = new List<Transform>();
        foreach (Transform child in go.transform)
        {
            if (isGetInActive || child.gameObject.activeSelf)
            {
                childs.Add(child);
            }
        }
        return childs;
    }

    public static void RemoveAllChilds(Transform parent)
    {
        GetAllChilds(parent.gameObject, true).ForEach(child => GameObject.Destroy(child.gameObject));
    }

    /// <summary>
    /// Thousands separated by commas, up to two decimals: 1234 gives "1,234", 2.5 gives "2.5".
    /// </summary>
    public static string NumberText(double number)
    {
        return number.ToString("#,0.##", CultureInfo.InvariantCulture);
    }

    public static float Round(float value, int digits)
    {
        return (float)Math.Round(value, digits);
    }

    /// <summary>
    /// Seconds since 1970 (UTC) on the local clock.
    /// </summary>
    public static double timestamp { get { return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; } }

    /// <summary>
    /// Wraps the text in a rich-text colour tag, e.g. "#ff2b2b".
    /// </summary>
    public static string AddColorTag(string text, string hexColor)
    {
        return "<color=" + hexColor + ">" + text + "</color>";
    }

    /// <summary>
    /// Puts the centre so the box spans right and down from the object's origin, as the list
    /// items are laid out from their top-left corner.
    /// </summary>
    public static Vector3 GetColliderCenter(BoxCollider boxCollider)
    {
        return new Vector3(boxCollider.size.x / 2f, -boxCollider.size.y / 2f, 0f);
    }

    /// <summary>
    /// The enum values are the server's character ids (1 and up).
    /// </summary>
    public static int CharacterEnum2CharacterId(CharacterId characterId)
    {
        return (int)characterId;
    }

    public static CharacterId CharacterId2CharacterEnum(int characterId)
    {
        return (CharacterId)characterId;
    }

    /// <summary>
    /// Translated name under "keyword.talent." + the lower-case type, e.g. "keyword.talent.sta".
    /// </summary>
    public static string TalentType2Name(Data.Talent.Type type)
    {
        return Translate.T("keyword.talent." + type.ToString().ToLower());
    }

    /// <summary>
    /// Translated name under "keyword.outlook." + the lower-case position, e.g.
    /// "keyword.outlook.upper".
    /// </summary>
    public static string OutlookPosition2Name(OutlookPosition position)
    {
        return Translate.T("keyword.outlook." + position.ToString().ToLower());
    }

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 bytes.
    /// </summary>
    public static string MD5String(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")).ToArray());
        }
    }
}

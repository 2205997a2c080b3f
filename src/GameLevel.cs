using UnityEngine;

/// <summary>
/// Player level from total experience, read from Game.database's table: accumlateExp[n] is the
/// total that ends level n, so level 1 runs from 0 to accumlateExp[1] and exp[n] is level n's
/// span. Past the table's last total the level is one above it with a full bar.
/// </summary>
public class GameLevel
{
    public GameLevel(int totalExp)
    {
        int[] accumlateExp = Game.database.accumlateExp;
        level = 1;
        while (level < accumlateExp.Length && totalExp >= accumlateExp[level])
        {
            level++;
        }
        if (level < accumlateExp.Length)
        {
            int levelStart = level > 1 ? accumlateExp[level - 1] : 0;
            expPrecent = Mathf.Clamp01((float)(totalExp - levelStart) / Game.database.exp[level]);
        }
        else
        {
            expPrecent = accumlateExp.Length > 1 ? 1f : 0f;
        }
    }

    public int level { get; private set; }

    public string levelString { get { return "Lv." + level; } }

    /// <summary>
    /// Share of the current level done, 0 to 1.
    /// </summary>
    public float expPrecent { get; private set; }

    public string expPrecentString { get { return Mathf.FloorToInt(expPrecent * 100f) + "%"; } }
}

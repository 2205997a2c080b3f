/// <summary>
/// Names of the sprites the code asks for by field: R.sprite.NAME.name.
/// </summary>
public static class R
{
    /// <summary>
    /// Wraps one sprite name so each entry is a typed field rather than a bare string; the name is
    /// fixed at construction.
    /// </summary>
    public class Sprite
    {
        public readonly string name;
        public Sprite(string name) { this.name = name; }
    }

    public static class sprite
    {
        /// <summary>
        /// The string, not the field name, is what name returns; every field here spells both the
        /// same.
        /// </summary>
        public static readonly Sprite UI_Setting_MusicOn = new Sprite("UI_Setting_MusicOn");
        public static readonly Sprite UI_Setting_MusicOff = new Sprite("UI_Setting_MusicOff");
        public static readonly Sprite UI_Setting_AudioOn = new Sprite("UI_Setting_AudioOn");
        public static readonly Sprite UI_Setting_AudioOff = new Sprite("UI_Setting_AudioOff");
        public static readonly Sprite GrowButton_Facebook = new Sprite("GrowButton_Facebook");
        public static readonly Sprite GrowButton_FacebookHover = new Sprite("GrowButton_FacebookHover");
    }
}

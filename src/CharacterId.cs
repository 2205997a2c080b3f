/// <summary>
/// The values are the server's character ids; 0 is no character.
/// </summary>
public enum CharacterId
{
    UNDEFINED = -1, NONE = 0, DESMOND = 1, LIZ = 2, KAPU = 3, PAGO = 4
}

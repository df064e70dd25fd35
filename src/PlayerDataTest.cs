/// <summary>
/// Minimal record holding only gold and crystal counts.
/// </summary>
public class PlayerDataTest
{
    public int gold;
    public int crystal;
}

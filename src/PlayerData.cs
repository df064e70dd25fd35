/// <summary>
/// Save record of currencies, upgrade levels and progress; the plane arrays start empty, while
/// levelScore and starLevel each hold 60 zeroed slots.
/// </summary>
public class PlayerData
{
    public int rocket;
    public int shield;
    public int support;
    public int gold;
    public int crystal;
    public int energy;
    public int highScore;
    public int levelCompleted;
    public int levelMissile;
    public int levelSupport;
    public int levelShield;
    public int[] lockPlane = new int[0];
    public int[] levelPlane = new int[0];
    public int[] levelScore = new int[60];
    public int[] starLevel = new int[60];
}

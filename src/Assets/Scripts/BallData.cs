/// <summary>
/// Plain data holder for a ball's name, prefab name, size, power and gem value, set once by the
/// constructor.
/// </summary>
public class BallData
{
    public string name;
    public string prefabName;
    public float size;
    public float power;
    public int gem;
    public bool isActive;
    /// <summary>
    /// Omitting isActive leaves the record inactive, since it defaults to false.
    /// </summary>
    public BallData(string name, string prefabName, float size, float power, int gem, bool isActive = false)
    {
        this.name = name;
        this.prefabName = prefabName;
        this.size = size;
        this.power = power;
        this.gem = gem;
        this.isActive = isActive;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}

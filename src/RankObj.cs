// 排行榜的一条记录
public class RankObj
{
    public string name;
    public int score;

    /// <summary>
    /// LocalDB.Init fills missing saved keys with an empty name and zero.
    /// </summary>
    public RankObj(string name, int score)
    {
        this.name = name;
        this.score = score;
    }
}

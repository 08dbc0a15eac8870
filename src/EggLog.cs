/// <summary>
/// A log record whose constructor reads the same three keys that toJson writes, so an entry stored
/// by AccountLog.addEggLog round-trips; that method fills its id.
/// </summary>
public class EggLog
{
    public string id;
    public int type;                //crystal, energy, gold
    public int eggItemId;

    public EggLog() { }

    public EggLog(JSONObject jo)
    {
        jo.GetField(ref id, "id");
        jo.GetField(ref type, "type");
        jo.GetField(ref eggItemId, "eggItemId");
    }

    public JSONObject toJson()
    {
        JSONObject json = new JSONObject();
        json.AddField("id", id);
        json.AddField("type", type);
        json.AddField("eggItemId", eggItemId);
        return json;
    }

    public override string ToString()
    {
        return toJson().ToString();
    }
}

namespace WaiterApp.Services;

/// <summary>A KOT as the server takes and returns it; also the JSON of a pending KOT.</summary>
public class KotPayload
{
    public int    KotId    { get; set; }
    public string LicNo    { get; set; } = "";
    public int    WaiterId { get; set; }
    public int    TableId  { get; set; }
    public string TableNo  { get; set; } = "";
    public bool   IsRoom   { get; set; }
    public List<KotItem> Items { get; set; } = new();
}

public class KotItem
{
    public int    ItemId       { get; set; }
    public string ItemName     { get; set; } = "";
    public string BatchId      { get; set; } = "";
    public string BatchNo      { get; set; } = "";
    public int    Qty          { get; set; }
    public double Rate         { get; set; }
    public string Instructions { get; set; } = "";
    public string Status       { get; set; } = "";
}

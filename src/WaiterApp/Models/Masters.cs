/*
 * Plain property bags that the JSON master files deserialize into: employees with login
 * credentials, item groups, items, per-item batches with their price columns, tables and rooms.
 * Group, item and batch ids are typed double, while employee, table and room ids are int. A
 * whole-number JSON id fits either type, but a fractional value in an int id fails to deserialize.
 */
namespace WaiterApp.Models;

// Rows of the master files the server serves per licence (employee.json, itemGroup.json,
// items.json, batch.json, tables.json, room.json). Ids arrive as JSON numbers.

public class EmployeeMaster
{
    public int    EmpId    { get; set; }
    public string Name     { get; set; } = "";
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

public class ItemGroupMaster
{
    public double GroupId { get; set; }
    public string Name    { get; set; } = "";
}

public class ItemMaster
{
    public double ItemId    { get; set; }
    public double GroupId   { get; set; }
    public string GroupName { get; set; } = "";
    public string Name      { get; set; } = "";
    public string OT1 { get; set; } = "";
    public string OT2 { get; set; } = "";
    public string OT3 { get; set; } = "";
    public string OT4 { get; set; } = "";
}

public class BatchMaster
{
    public double BatchId       { get; set; }
    /// <summary>
    /// Links a batch to ItemMaster.ItemId, so one item can have several batches, each with its own
    /// set of prices.
    /// </summary>
    public double ItemId        { get; set; }
    public string BatchNo       { get; set; } = "";
    public double SalePrice     { get; set; }
    public double MRP           { get; set; }
    public double PurchasePrice { get; set; }
    public double BasicPrice    { get; set; }
    public double MinimumSale   { get; set; }
    public double SelfVal       { get; set; }
}

public class TableMaster
{
    /// <summary>
    /// No room flag is kept here: rooms come as separate RoomMaster rows with their own id range.
    /// </summary>
    public int    TableId { get; set; }
    public string TableNo { get; set; } = "";
    public string Floor   { get; set; } = "";
}

public class RoomMaster
{
    public int    RoomId { get; set; }
    public string RoomNo { get; set; } = "";
}

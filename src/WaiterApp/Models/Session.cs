/*
 * Holds the signed-in waiter's licence, ids, name and bearer token. RateMode defaults to
 * SalePrice, the same fallback ItemsPage uses when no session loads.
 */
namespace WaiterApp.Models;

/// <summary>The signed-in waiter, kept in Preferences by LoginPage.</summary>
public class Session
{
    public string LicNo        { get; set; } = "";
    public int    WaiterId     { get; set; }
    public string EmployeeId   { get; set; } = "";
    public string EmployeeName { get; set; } = "";
    public string Username     { get; set; } = "";
    public string RateMode     { get; set; } = "SalePrice";
    public string Jwt          { get; set; } = "";
}

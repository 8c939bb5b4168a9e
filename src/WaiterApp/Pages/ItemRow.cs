/*
 * Holds one orderable item's display and entry state for a bound list row, raising PropertyChanged
 * so the view refreshes. Setting quantity or batch rate also refreshes the derived amount text,
 * which is priced from the selected batch rate or, failing that, the base price.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WaiterApp.Pages;

public class ItemRow : INotifyPropertyChanged
{
    public string ItemId { get; set; } = "";
    public string ItemName { get; set; } = "";
    public double BasePrice { get; set; }
    public List<WaiterApp.Models.BatchOption> Batches { get; set; } = new();
    public bool HasBatches => Batches.Count > 0;
    public bool NoBatches => Batches.Count == 0;

    public string PriceChipLabel
    {
        get
        {
            // A zero or negative price gives an empty label, and N0 rounds away decimals, so 149.5
            // shows as ₹150.
            return BasePrice > 0 ? $"₹{BasePrice:N0}" : "";
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Notify([CallerMemberName] string? n = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));

    private bool _isExpanded;
    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            _isExpanded = value;
            Notify();
            // IsCollapsed reads the same field, so its binding must be told too.
            Notify(nameof(IsCollapsed));
        }
    }

    public bool IsCollapsed => !_isExpanded;

    private int _qty;
    public int Qty
    {
        get => _qty;
        set
        {
            // Negative input is clamped, so -3 is stored as 0 and AmountText becomes empty.
            _qty = value < 0 ? 0 : value;
            Notify();
            Notify(nameof(QtyText));
            Notify(nameof(AmountText));
        }
    }

    public string QtyText => _qty.ToString();

    /// <summary>
    /// With Qty 3, SelectedRate 0 and BasePrice 120, Rate is 120 and this shows ₹360.
    /// </summary>
    public string AmountText => _qty <= 0 ? "" : $"₹{(_qty * Rate):N0}";

    private string _selectedBatchId = "";
    public string SelectedBatchId
    {
        get => _selectedBatchId;
        set { _selectedBatchId = value; Notify(); }
    }

    private string _selectedBatchNo = "";
    public string SelectedBatchNo
    {
        get => _selectedBatchNo;
        set { _selectedBatchNo = value; Notify(); }
    }

    private double _selectedRate;
    public double SelectedRate
    {
        get => _selectedRate;
        set { _selectedRate = value; Notify(); Notify(nameof(AmountText)); }
    }

    /// <summary>
    /// Any positive batch rate overrides BasePrice.
    /// </summary>
    public double Rate => SelectedRate > 0 ? SelectedRate : BasePrice;

    private string _instructions = "";
    public string Instructions
    {
        get => _instructions;
        set { _instructions = value; Notify(); }
    }
}

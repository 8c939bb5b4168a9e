using System.Runtime.CompilerServices;

namespace WaiterApp.Models;

/// <summary>A selectable stock batch with its prices per rate mode.</summary>
public class BatchOption : System.ComponentModel.INotifyPropertyChanged
{
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public string BatchId   { get; set; } = "";
    public string BatchNo   { get; set; } = "";
    public double SalePrice    { get; set; }
    public double MRP          { get; set; }
    public double PurchasePrice{ get; set; }
    public double BasicPrice   { get; set; }
    public double MinimumSale  { get; set; }
    public double SelfVal      { get; set; }
    public double Price        { get; set; }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // Skipping unchanged values keeps PropertyChanged quiet. IsSelected is the only
            // property that notifies, so ChipLabel does not refresh by itself when prices change.
            if (_isSelected == value) return;
            _isSelected = value;
            Notify();
        }
    }

    private void Notify([CallerMemberName] string n = null)
        => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(n));

    /// <summary>Batch number with its price, when one is set.</summary>
    public string ChipLabel
    {
        get
        {
            // Price wins when positive, else SalePrice; with neither positive the label is the
            // batch number alone. Example: Price 0, SalePrice 250 gives "A1  ₹250".
            var p = Price > 0 ? Price : SalePrice;
            return p > 0 ? $"{BatchNo}  ₹{p:N0}" : BatchNo;
        }
    }

    /// <summary>
    /// Returns the price for the given rate mode, falling back to SalePrice when the
    /// batch field is 0.
    /// </summary>
    public double GetPrice(string rateMode) => rateMode switch
    {
        "MRP"           => MRP       > 0 ? MRP       : SalePrice,
        "BasicPrice"    => BasicPrice > 0 ? BasicPrice : SalePrice,
        "PurchasePrice" => PurchasePrice > 0 ? PurchasePrice : SalePrice,
        "MinimumSale"   => MinimumSale > 0 ? MinimumSale : SalePrice,
        "SelfVal"       => SelfVal    > 0 ? SelfVal    : SalePrice,
        _               => SalePrice
    };
}

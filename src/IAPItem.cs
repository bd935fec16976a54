/// <summary>
/// A shop product: the store's id, the price shown and the coins it gives. Item 0 removes ads.
/// </summary>
[System.Serializable]
public class IAPItem
{
    public string productID;
    public string price;
    public int value;
}

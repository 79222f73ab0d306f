namespace Slots.Billing
{
    /// <summary>
    /// A product the store offers, with its price as the cashbox shows it.
    /// </summary>
    public class IAPProduct
    {
        public string productId { get; set; }

        public string formattedPrice { get; set; }
    }
}

namespace ToolRegister.Model
{
    /// <summary>
    /// The package the user has after a payment.
    /// </summary>
    public class PostPaymentDetailModel
    {
        public string PackageName { get; set; }
        public string PaidAmount { get; set; }
        public string strSubscriptionUpto { get; set; }
        public int ToolCanBeAdded { get; set; }
    }
}

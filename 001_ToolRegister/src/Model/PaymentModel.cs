namespace ToolRegister.Model
{
    /// <summary>
    /// A package payment sent before and after the store purchase; also the user's bought
    /// package as the server returns it.
    /// </summary>
    public class PaymentModel
    {
        public string PaymentMethod { get; set; }
        public string Currency { get; set; }
        public string UserName { get; set; }
        public int? PackageID { get; set; }
        public string Amount { get; set; }
        public string State { get; set; }
        public string CreateTime { get; set; }
        public string Id { get; set; }
        public string Intent { get; set; }
        public string PaymentForPackage { get; set; }
        public string PackageDisplayName { get; set; }
        public string strSubscriptionStart { get; set; }
        public string strSubscriptionUpto { get; set; }
        public int? ToolCanBeAdded { get; set; }
        public bool? Is3MonthCompleted { get; set; }
        public string str3MonthCompletedDate { get; set; }
    }
}

/*
 * Holds a tool as plain auto-properties, and only IsCheckBox raises PropertyChanged, only when its
 * value really changes. A bound check box therefore gets one event per real change, while other
 * fields changed later go unseen by the view.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ToolRegister.Model
{
    /// <summary>
    /// One tool of the user: its details, pictures and report state. IsCheckBox is changed while
    /// the tool is on screen, so it tells the list.
    /// </summary>
    public class ToolsModel : INotifyPropertyChanged
    {
        public int Deviceasset_idx { get; set; }
        public int OwnerUserID { get; set; }
        public string TypeName { get; set; }
        public int CreatedBy { get; set; }
        public string Keyword { get; set; }
        public string Maker { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
        public string description { get; set; }
        public string UniqueIdentification { get; set; }
        /// <summary>
        /// Pictures can be carried three ways side by side: as bytes (Deviceimage, Receiptimage),
        /// as strings (ImageString, RecieptImageString) or as addresses (the ImageUrl fields).
        /// </summary>
        public byte[] Deviceimage { get; set; }
        public byte[] Receiptimage { get; set; }
        public string ImageString { get; set; }
        public string RecieptImageString { get; set; }
        public byte? ReceiptImageType { get; set; }
        public string ImageUrl { get; set; }
        public string ImageUrl1 { get; set; }
        public string ReceiptImageUrl { get; set; }
        public string ReceiptImageUrl1 { get; set; }
        public bool IsReceiptAvailable { get; set; }
        public string ReportType { get; set; }
        public int? ToolUserReportTypeID { get; set; }
        /// <summary>
        /// Nullable byte, like LostStolenItemModel.LostOrStolen.
        /// </summary>
        public byte? LostOrStolen { get; set; }
        public bool IsEnable { get; set; }
        public bool Tapped { get; set; }

        private bool isCheckBox;
        public bool IsCheckBox
        {
            get { return isCheckBox; }
            set
            {
                // An unchanged value returns before the event; for example, setting true on an
                // already checked tool raises nothing.
                if (isCheckBox == value)
                    return;
                isCheckBox = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers omit the name, so CallerMemberName supplies "IsCheckBox".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

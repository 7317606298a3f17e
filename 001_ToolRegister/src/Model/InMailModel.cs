/*
 * Holds a message's fields as plain auto-properties, and only FrameColor raises PropertyChanged. A
 * bound list therefore sees later changes to the frame colour but not to any other field, IsRead
 * included.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace ToolRegister.Model
{
    /// <summary>
    /// One inbox or sent message. FrameColor changes when a shown message is read, so it tells
    /// the list.
    /// </summary>
    public class InMailModel : INotifyPropertyChanged
    {
        public int MailID { get; set; }
        public int TypeID { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string From { get; set; }
        public string FullName { get; set; }
        public string strSendDate { get; set; }
        public bool IsRead { get; set; }
        /// <summary>
        /// Latitude and Longitude are nullable, so a message may carry no position.
        /// </summary>
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string ImageLostUrl { get; set; }
        public int? ToolFoundID { get; set; }
        public int? PrimaryID { get; set; }
        public int? DeviceAssetsId { get; set; }

        private Color frameColor;
        public Color FrameColor
        {
            get { return frameColor; }
            // The event is raised on every set, even when the colour is unchanged;
            // ToolsModel.IsCheckBox skips equal values instead.
            set
            {
                frameColor = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers omit the name, so CallerMemberName supplies "FrameColor".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

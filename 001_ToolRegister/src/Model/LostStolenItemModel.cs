/*
 * One type serves both as a listed tool and as a search request with paging values. Each use fills
 * only some fields and leaves the rest at their defaults.
 */
using System;
using Xamarin.Forms;

namespace ToolRegister.Model
{
    /// <summary>
    /// A lost or stolen tool in the Dodgy Gear list; also the list's search request.
    /// </summary>
    public class LostStolenItemModel : ILostStolenItemModel
    {
        public int? AgentId { get; set; }
        public string AgentName { get; set; }
        public int LostId { get; set; }
        public string description { get; set; }
        /// <summary>
        /// A picture can travel in three forms: ItemImage as text, ImageThumbnail as raw bytes and
        /// ImageUrl as an image source.
        /// </summary>
        public string ItemImage { get; set; }
        public byte[] ImageThumbnail { get; set; }
        public int ItemUserID { get; set; }
        /// <summary>
        /// LostDate and CreatedDate are nullable, and strLostDate and strLostTime are kept as text
        /// beside them.
        /// </summary>
        public DateTime? LostDate { get; set; }
        public string strLostDate { get; set; }
        public string LostTime { get; set; }
        public string strLostTime { get; set; }
        public string Keyword { get; set; }
        public string UploadedFilePath { get; set; }
        public int RotationAngle { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string PostCode { get; set; }
        public int Device_AssetsId { get; set; }
        public byte? LostOrStolen { get; set; }
        public bool IsSameUser { get; set; }
        public DateTime? CreatedDate { get; set; }

        public string Maker { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public string ReportType { get; set; }
        public string ImageUniqueID { get; set; }
        /// <summary>
        /// A Xamarin.Forms UriImageSource, so it can be bound directly to an Image's Source.
        /// </summary>
        public UriImageSource ImageUrl { get; set; }
        /// <summary>
        /// PageIndex and RecordPerPage belong to the search-request use of this class.
        /// </summary>
        public int PageIndex { get; set; }
        public int RecordPerPage { get; set; }
    }
}

using System;

namespace ToolRegister.Model
{
    /// <summary>
    /// Shared shape for lost and stolen items; LostOrStolen is nullable, so it may be unset.
    /// </summary>
    public interface ILostStolenItemModel
    {
        //
        // Summary:
        //     int? (Nullable Type)
        int? AgentId { get; set; }
        //
        // Summary:
        //     string
        string AgentName { get; set; }

        //
        // Summary:
        //     int
        int LostId { get; set; }
        //
        // Summary:
        //     string
        string description { get; set; }
        //
        // Summary:
        //     string
        string ItemImage { get; set; }

        /// <summary>
        /// Raw image bytes, held apart from the ItemImage string; each can be set independently.
        /// </summary>
        byte[] ImageThumbnail { get; set; }

        //
        // Summary:
        //     int
        int ItemUserID { get; set; }
        //
        // Summary:
        //     DateTime? (Nullable Type)
        DateTime? LostDate { get; set; }

        /// <summary>
        /// Text form of LostDate, with no link between them here; set both when either changes.
        /// </summary>
        string strLostDate { get; set; }

        //
        // Summary:
        //     string
        string LostTime { get; set; }
        //
        // Summary:
        //     string
        string strLostTime { get; set; }


        //
        // Summary:
        //     string
        string Keyword { get; set; }
        //
        // Summary:
        //     string
        string UploadedFilePath { get; set; }
        //
        // Summary:
        //     int
        int RotationAngle { get; set; }
        //
        // Summary:
        //     string
        string Mobile1 { get; set; }
        //
        // Summary:
        //     string
        string Mobile2 { get; set; }
        // <summary>
        // string
        string PostCode { get; set; }

        //
        // Summary:
        //     int
        int Device_AssetsId { get; set; }
        //
        // Summary:
        //     byte? (Nullable Type)
        byte? LostOrStolen { get; set; }
        //
        // Summary:
        //     Boolean
        bool IsSameUser { get; set; }


        /// <summary>
        /// Nullable, so a record may have no creation date yet.
        /// </summary>
        DateTime? CreatedDate { get; set; }

    }
}

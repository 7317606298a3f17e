/*
 * Plain data holder; Subject is a single byte, so its values run from 0 to 255.
 */
using System;
using ToolRegister.Helpers;

namespace ToolRegister.Model
{
    /// <summary>
    /// A message to support, with an optional picture.
    /// </summary>
    public class SupportMessageModel
    {
        public string DeviceType { get; set; }
        public byte Subject { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Can be null, since the picture is optional.
        /// </summary>
        public byte[] BugPicture { get; set; }
        public int CreatedBy { get; set; }
        public DateTime SendDate { get; set; }
        public int CubeOrTagID { get; set; }
        public Common.AppNames AppID { get; set; }
    }
}

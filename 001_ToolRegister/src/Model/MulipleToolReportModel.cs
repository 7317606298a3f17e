using System.Collections.Generic;

namespace ToolRegister.Model
{
    /// <summary>
    /// Reports or deletes several tools at once.
    /// </summary>
    public class MulipleToolReportModel
    {
        public List<int> DeviceAssetsIDs { get; set; }
        public BullentinIdentifier ReportType { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int CreatedBy { get; set; }
    }
}

/*
 * Holds a report's values only: plate, notes, picture bytes, position and two yes/no vehicle
 * flags.
 */
namespace ToolRegister.Model
{
    /// <summary>
    /// A suspicious vehicle report.
    /// </summary>
    public class DodgyVehicleModel
    {
        public bool IsManualIdentify { get; set; }
        public string RegistrationNumber { get; set; }
        public int CreatedBy { get; set; }
        public int UserID { get; set; }
        public string Notes { get; set; }
        public byte[] Vehicleimage { get; set; }
        /// <summary>
        /// Latitude and Longitude are not nullable, so an unset position reads as 0 rather than
        /// absent.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public bool Stolen { get; set; }
        public bool TaxExpired { get; set; }
    }
}

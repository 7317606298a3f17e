/*
 * The answer nests Response, then DataItems, then VehicleStatus, MotVed and VedExpiryDate. Any
 * level is a reference that stays null when not set, so a reader checks each level in turn.
 */
namespace ToolRegister.Model
{
    /// <summary>
    /// The vehicle-data service's answer, only the parts the app reads.
    /// </summary>
    public class VehicleDataV2
    {
        public VehicleDataResponse Response { get; set; }
    }

    public class VehicleDataResponse
    {
        public string StatusCode { get; set; }
        public VehicleDataItems DataItems { get; set; }
    }

    public class VehicleDataItems
    {
        public VehicleStatus VehicleStatus { get; set; }
        public bool? Stolen { get; set; }
    }

    public class VehicleStatus
    {
        public MotVed MotVed { get; set; }
    }

    public class MotVed
    {
        public string VedExpiryDate { get; set; }
    }
}

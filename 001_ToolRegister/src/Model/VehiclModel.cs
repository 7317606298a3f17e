using System.Collections.Generic;

namespace ToolRegister.Model
{
    /// <summary>
    /// A number plate picture to be read: the picture as base64 and the regions to look in.
    /// </summary>
    public class VehiclModel
    {
        public string upload { get; set; }
        public List<string> regions { get; set; }
    }
}

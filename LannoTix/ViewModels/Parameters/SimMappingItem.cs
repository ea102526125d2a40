using Newtonsoft.Json;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// One office physician's row of the SIM table. Only the id and the ticks are stored; the name
    /// and the SIM count come from the current settings and device.
    /// </summary>
    public class SimMappingItem {
        public string PhysicianId { get; set; }

        [JsonIgnore]
        public string FullName { get; set; }

        public bool Sim1 { get; set; } = true;

        public bool Sim2 { get; set; }

        [JsonIgnore]
        public bool HasManySim { get; set; }
    }
}

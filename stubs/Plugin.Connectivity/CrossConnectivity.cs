// Stands in for Plugin.Connectivity's CrossConnectivity: connected unless MELBEVEX_OFFLINE=1 or a test sets it offline.
using System;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        /// <summary>Starts from MELBEVEX_OFFLINE ("1" means offline); a test may set it.</summary>
        public bool IsConnected { get; set; } = Environment.GetEnvironmentVariable("MELBEVEX_OFFLINE") != "1";
    }
}

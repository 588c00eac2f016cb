
namespace ScanningFramework {
    /// <summary>
    /// Main Web service interface 
    /// </summary>
    public interface IScanService {
        /// <summary>
        /// sets the ScanSchedule the agent should follow
        /// </summary>
        /// <param name="schedule">the Schedule in byte form</param>
        /// <returns>success / failure</returns>
        bool setScanSchedule(byte[] schedule);

        /// <summary>
        /// services call'b to set the client configuration
        /// </summary>
        /// <param name="config">the configuration</param>
        /// <returns>sucess/ failure</returns>
        bool setClientConfigFile(byte[] config);
    }
}

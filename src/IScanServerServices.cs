namespace ScanningFramework {
    /// <summary>
    /// callback from the server dll to get the next scan schedule, also the configuration for the 
    /// specific user group policy
    /// </summary>
    public interface IScanServerServices {
        /// <summary>
        /// get scanning schedule from the server.
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="agentID">the agentID</param>
        /// <param name="companyName">company name</param>
        /// <param name="departmentName">department name</param>
        /// <returns>schedule in byte form</returns>
        byte[] getScanSchedule(string clientID, string agentID, string companyName, string departmentName);

        /// <summary>
        /// gets the current scanning schedule from the server
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="agentID">the agentID</param>
        /// <param name="companyName">company name</param>
        /// <param name="departmentName">department name</param>
        /// <returns>the current scan schedule</returns>
        byte[] getScanSchedule(string clientID, string agentID, string companyName, string departmentName, bool isUnconditionalDownload);

        /// <summary>
        /// gets the current scanning schedule from the server
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="agentID">the agentID</param>
        /// <param name="companyName">company name</param>
        /// <param name="departmentName">department name</param>
        /// <returns>the current scan schedule</returns>
        byte[] getScanSchedule(string clientID, string agentID, string companyName, string departmentName, bool isUnconditionalDownload, bool isScanInProgress);
        

        /// <summary>
        /// gets configuration file from the server
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="groupPolicy">the group policy we want the config for</param>
        /// <returns>the configuration buffer</returns>
        byte[] getConfigFor(string clientID, string groupPolicy);

        /// <summary>
        /// gets configuration file from the server
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="agentID">agentID</param>
        /// <param name="groupPolicy">the group policy we want the config for</param>
        /// <returns>the configuration buffer</returns>
        byte[] getConfigFor(string clientID, string agentID, string groupPolicy);

        /// <summary>
        /// gets the scanning module from the server
        /// </summary>
        /// <param name="clientID">the clientID</param>
        /// <param name="requestedModule">the requested module</param>
        /// <returns>the module buffer</returns>
        byte[] getModuleFor(string clientID, string requestedModule);

        /// <summary>
        /// gets the scanning module from the server if not the same
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="requestedModule">the requested module</param>
        /// <param name="md5">the md5 file </param>
        /// <returns>the module buffer</returns>
        byte[] getModuleFor(string clientID, string requestedModule, string md5);

        /// <summary>
        /// gets the scanning module from the server if not the same
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="requestedModule">the requested module</param>
        /// <param name="md5">the md5 file </param>
        /// <param name="agentID">the agentID</param>
        /// <returns>the module buffer</returns>
        byte[] getModuleFor(string clientID, string requestedModule, string md5, string agentID);

        /// <summary>
        /// gets a configuration by file name from the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="fileName">the config file name</param>
        /// <returns>returns a byte buffer of the file content</returns>
        byte[] getExternalConfigFor(string clientID, string fileName);

        /// <summary>
        /// gets a configuration by file name from the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="fileName">the config file name</param>
        /// <param name="md5">the md5 string</param>
        /// <returns>returns a byte buffer of the file content</returns>
        byte[] getExternalConfigFor(string clientID, string fileName, string md5);

        /// <summary>
        /// gets a external DLL from the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="fileName">the dll name</param>
        /// <returns>returns a byte buffer of the file content</returns>
        byte[] getExternalDLLFor(string clientID, string fileName);

        /// <summary>
        /// gets a external DLL from the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="fileName">the dll name</param>
        /// <param name="md5">the md5 of the DLL</param>
        /// <returns>returns a byte buffer of the file content</returns>
        byte[] getExternalDLLFor(string clientID, string fileName, string md5);

        /// <summary>
        /// gets a external folder file from the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="fileName">the full file name in unix format</param>
        /// <returns>returns a byte buffer of the file content</returns>
        byte[] getExternalFolderFor(string clientID, string fileName);

        /// <summary>
        /// sends a log file to the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="inBinFile">file content in buffer form</param>
        /// <param name="currentClientDir">the client's directory</param>
        /// <returns></returns>
        int sendLogFile(string clientID, byte[] inBinFile, string currentClientDir);

        /// <summary>
        /// sends an upload file to the server
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="inBinFile">file content in buffer form</param>
        /// <param name="currentClientDir">the client's directory</param>
        /// <returns></returns>
        bool sendUploadFile(string clientID, byte[] inBinFile, string currentClientDir);

        /// <summary>
        /// receives a zipped XML file with results of a scan
        /// </summary>
        /// <param name="clientID">the client id</param>
        /// <param name="inBinFile">the report in buffer format</param>
        /// <param name="currentClientDir">the client's directory</param>
        /// <returns></returns>
        int receiveClientReport(string clientID, byte[] inBinFile, string currentClientDir);

        /// <summary>
        /// logs a message to the database's lastupdate field
        /// </summary>
        /// <param name="clientID">clientID to update</param>
        /// <param name="agentID">agentID to update</param>
        /// <param name="statusMessage">status block</param>
        void setScanStatusMessage(string clientID, string agentID, string statusMessage);

        /// <summary>
        /// assigns the agent's id and stores it in the DB
        /// </summary>
        /// <param name="clientID">the client's ID</param>
        /// <returns>the new agentID (0 if failed)</returns>
        uint assignAgentID(string clientID);
    }
}

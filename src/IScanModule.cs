using System;
using System.Collections;
using System.Collections.Generic;


namespace ScanningFramework {
    /// <summary>
    /// Delegate to override logMessage calls to use the ScanModuleHost's logger one instead of the 
    /// scan module's default one
    /// </summary>
    /// <param name="moduleName">name of the module</param>
    /// <param name="value">message</param>
    /// <param name="messageType">message type</param>
    public delegate void logMessageDelagate(string moduleName, string value, Logger.MessageType messageType);


    /// <summary>
    /// scan interface for scan modules.  Scan modules perform the scan in run() and return their
    /// results to the host.  The host will then call terminate() so that the
    /// module can do its shutdown.
    /// </summary>
    public interface IScanModule {
        /// <summary>
        /// initialize initializes the scan module
        /// </summary>
        /// <param name="htConfig">tag, value pair </param>
        /// <param name="pfnLogDelagate">pointer to the function that logs message bytes passed in</param>
        /// <returns>true if succeeed</returns>
        bool initialize(Hashtable htConfig, logMessageDelagate pfnLogDelagate);

        /// <summary>
        /// runs the scan module run
        /// </summary>
        /// <returns>the string results</returns>
        List<string> run();

        /// <summary>
        /// terminates the module
        /// </summary>
        List<String> terminate();
    }


    /// <summary>
    /// delegate to be fired when trying to upload a file by a native plug-in
    /// </summary>
    /// <param name="moduleName">name of the module</param>
    /// <param name="fileName">fullpath of the file</param>
    /// <returns>true if the file upload was successfull</returns>
    public delegate bool uploadFileDelagate(string moduleName, string fileName);

    /// <summary>
    /// extension to the IScanModule scanning interface to support server side actions as well 
    /// </summary>
    public interface IScanModuleEx : IScanModule {
        /// <summary>
        /// server side initialization
        /// </summary>
        /// <param name="agentID">the current agentID</param>
        /// <returns>success / failure</returns>
        bool serverSideInitialize(int agentID);

        /// <summary>
        /// intialize a module
        /// </summary>
        /// <param name="htConfig">configuration name value pairs</param>
        /// <param name="pfnUploadDelegate">pointer to the call back function</param>
        /// <param name="pfnLogDelagate">logging delegate</param>
        /// <returns>returns true for success</returns>
        bool initialize(Hashtable htConfig, uploadFileDelagate pfnUploadDelegate, logMessageDelagate pfnLogDelagate);
    }

    /// <summary>
    /// interface for a scan module that gets a callback after the results file is written.  This is useful to send results to a 
    /// database or do it before the file is zipped and uploaded
    /// 
    /// 
    /// </summary>
    public interface IScanModuleReportUpdate {
        /// <summary>
        /// initialize for alerting the module of the report generation
        /// </summary>
        /// <param name="pfnLogDelagate">delegate for logging</param>
        /// <returns>success / failure</returns>
        bool initialize(logMessageDelagate pfnLogDelagate);


        /// <summary>
        /// updates the report
        /// </summary>
        /// <param name="currentClientID">current client id</param>
        /// <param name="results">results list</param>
        /// <returns>success / failure</returns>
        bool updateReport(string currentClientID, List<string> results);
    }
}

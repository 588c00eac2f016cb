/*
 * Reads and writes SQL Server tables for three families of event data (CD_, CA_ and SC_ tables),
 * plus agent host names, resource type numbers, per-agent scan status and IP-to-location ranges.
 * Each method builds its own SqlConnection from the shared connectionString, runs one or two
 * commands and closes it, so no connection or transaction is kept between calls. Each
 * set...EventTypeNumber method calls the matching get...EventTypeNumber first and inserts a new
 * custom type number only when that lookup gives an empty string. The expire methods flag event
 * rows as expired rather than removing them, and the CD methods also replace a per-agent hit-count
 * row.
 */
using System;
using System.Text;

using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography.X509Certificates;
namespace ScanningFramework
{
   public class SQlFunctions
   {
      /// <summary>
      /// Default used when the constructor finds no override file. Every method reads this field
      /// when it opens its connection, so setting ConnectionString changes only the calls made
      /// after it.
      /// </summary>
      private string connectionString = "Data Source=localhost\\SQLEXPRESS;database=Telvefen;Integrated Security=SSPI";

      /// <summary>
      /// Placed before a statement, this text begins a transaction and opens the named symmetric
      /// key by certificate. cmdEnd closes the key and commits, so the two are used as a pair
      /// around the statement.
      /// </summary>
      private string cmdStart = "BEGIN TRANSACTION; OPEN SYMMETRIC KEY TelvefenSymKey010 DECRYPTION BY CERTIFICATE TelvefenCert010; ";
      private string cmdEnd = " CLOSE SYMMETRIC KEY TelvefenSymKey010; COMMIT;";

      public SQlFunctions()
      {
         try
         {
            // The path is relative to the process's current working directory, one level up, not
            // to the assembly's folder. The file text is used as it stands, with no trimming, and
            // any read error is swallowed so the default stays.
            if (File.Exists(Path.Combine("..", "connection-string.txt")))
            {
               connectionString = File.ReadAllText(Path.Combine("..", "connection-string.txt"));
            }

         }
         catch
         {
         }
      }

      public string CmdStart
      {
         get { return cmdStart; }
         set { cmdStart = value; }
      }

      public string CmdEnd
      {
         get { return cmdEnd; }
         set { cmdEnd = value; }
      }

      public string ConnectionString
      {
         get { return connectionString; }
         set { connectionString = value; }
      }

      /// <summary>
      /// Runs two statements on one command. It first deletes the agent's hit-count row for the
      /// event type, then flags the matching CD_Events rows as expired. A null argument is sent as
      /// an empty string, and exceptions from Open or ExecuteNonQuery are not caught here, so they
      /// reach the caller.
      /// </summary>
      public int expireCDevents(string currentClientID, string eventTypeNumber, string resourceTypeNumber)
      {
         int numAffected = 0;
         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "DELETE FROM CD_EventNumHits "
                         + " WHERE CD_EventNumHits.AgentID = @agentID"
                         + "   AND CD_EventNumHits.EventTypeNumber = @eventTypeNumber;";
         cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
         cmd.Parameters.AddWithValue("@eventTypeNumber", eventTypeNumber ?? "");
         // 1800 seconds, or 30 minutes, for each statement run on this command.
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();

         cmd.CommandText = "UPDATE CD_Events "
                         + "   SET CD_Events.EventExpired = 'Y'"
                         + " WHERE CD_Events.AgentID = @agentID"
                         + "   AND CD_Events.EventTypeNumber = @eventTypeNumber"
                         + "    AND CD_Events.ResourceTypeNumber = @resourceTypeNumber;";
         // @agentID and @eventTypeNumber are still on the command from the DELETE and are reused
         // here, so only the new parameter is added. The value returned is the UPDATE count only;
         // the DELETE count is overwritten.
         cmd.Parameters.AddWithValue("@resourceTypeNumber", resourceTypeNumber ?? "");
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();
         cmd.Dispose();
         conn.Close();
         return numAffected;
      }

      /// <summary>
      /// Expires every CD_Events row for the agent that has this resource hash, whatever its event
      /// or resource type. Unlike the three-argument overload, it leaves CD_EventNumHits untouched.
      /// </summary>
      public int expireCDevents(string currentClientID, string resourceHash)
      {
         int numAffected = 0;
         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();


         cmd.CommandText = "UPDATE CD_Events "
                         + "   SET CD_Events.EventExpired = 'Y'"
                         + " WHERE CD_Events.AgentID = @agentID"
                         + "   AND CD_Events.ResourceHash = @resourceHash;";
         cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
         cmd.Parameters.AddWithValue("@resourceHash", resourceHash ?? "");
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();
         cmd.Dispose();
         conn.Close();
         return numAffected;
      }

      /// <summary>
      /// Returns the number from the first row whose TypeDescription matches. When no row matches,
      /// Read returns false and the indexer throws, so the caller gets an exception rather than "".
      /// A NULL column value becomes "" through ToString.
      /// </summary>
      public string getCDeventTypeNumber(string eventType)
      {

         string eventTypeNumber = "";

         using SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "SELECT [EventTypeNumber]   "
                           + "FROM [Telvefen].[dbo].[CD_EventTypes] "
                           + " WHERE TypeDescription = @eventType;";
         cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
         using SqlDataReader myReader = cmd.ExecuteReader();
         myReader.Read();
         eventTypeNumber = myReader["EventTypeNumber"].ToString();
         myReader.Close();
         cmd.Dispose();
         conn.Close();
         return eventTypeNumber;
      }


      /// <summary>
      /// Replaces the stored hit count by deleting the agent's row for the event type and inserting
      /// a fresh one. The two statements run separately, without a transaction, so a failing INSERT
      /// leaves the row deleted.
      /// </summary>
      public int updateCDNumHits(string currentClientID, string eventTypeNumber, int numHits)
      {
         int numAffected = 0;
         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "DELETE FROM CD_EventNumHits "
                         + " WHERE CD_EventNumHits.AgentID = @agentID"
                         + "   AND CD_EventNumHits.EventTypeNumber = @eventTypeNumber;";
         cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
         cmd.Parameters.AddWithValue("@eventTypeNumber", eventTypeNumber ?? "");
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();

         cmd.CommandText = "INSERT INTO CD_EventNumHits (AgentID, EventTypeNumber, numHits) "
                         + "   VALUES(@agentID, @eventTypeNumber, " + numHits.ToString() + ");";
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();
         cmd.Dispose();
         conn.Close();
         return numAffected;
      }

      /// <summary>
      /// The argument is matched against the EventTypenumber column, so it takes a type number, not
      /// a description. Only the first matching row is read, and any exception, including the one
      /// thrown when no row matches, makes the method return null instead of an array. Callers
      /// therefore need a null check before indexing.
      /// </summary>
      public string[] getCDEventLabels(string eventType)
      {
         string[] eventLabels = new string[6];
         try
         {
            using SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();
            conn.Open();
            cmd.CommandText = "SELECT Optional01Label, Optional02Label, Optional03Label, Optional04Label, Optional05Label, Optional06Label  "
                              + "FROM CD_StandardEventLabel "
                              + " WHERE EventTypenumber = @eventType;";
            cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
            using SqlDataReader myReader = cmd.ExecuteReader();
            myReader.Read();
            eventLabels[0] = myReader["Optional01Label"].ToString();
            eventLabels[1] = myReader["Optional02Label"].ToString();
            eventLabels[2] = myReader["Optional03Label"].ToString();
            eventLabels[3] = myReader["Optional04Label"].ToString();
            eventLabels[4] = myReader["Optional05Label"].ToString();
            eventLabels[5] = myReader["Optional06Label"].ToString();
            myReader.Close();
            cmd.Dispose();
            conn.Close();
         }
         catch
         {
            eventLabels = null;
         }
         return eventLabels;

      }

      /// <summary>
      /// Looks the type up first and only inserts when the lookup yields nothing. Custom numbers
      /// start above 32767: with no custom rows MAX returns NULL, Convert throws, and the first
      /// new number is 32768.
      /// </summary>
      public string setCDEventTypeNumber(string eventType, string priority)
      {

         string eventTypeNumber = "";

         try
         {
            // When the type is unknown, getCDeventTypeNumber throws. The empty catch keeps
            // eventTypeNumber at "" so control falls into the insert branch below.
            eventTypeNumber = getCDeventTypeNumber(eventType);
         }
         catch
         {
         }
         if (eventTypeNumber == "")
         {
            // The priority text is compared case-insensitively. Anything other than low, medium or
            // high keeps level 1. A null priority throws NullReferenceException here, outside any
            // try block, and the exception reaches the caller.
            int priorityInt = 1;
            if (priority.ToLower().Equals("low"))
               priorityInt = 1;
            else if (priority.ToLower().Equals("medium"))
               priorityInt = 2;
            else if (priority.ToLower().Equals("high"))
               priorityInt = 3;

            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            int maxEventTypeNumber = 32767;
            try
            {
               // Fetch the current Max Number to see what the top of the
               // custom event type list is
               string SQLCount = "SELECT MAX(EventTypeNumber) FROM CD_EventTypes WHERE EventTypeNumber > 32767";
               SqlCommand CountCMD = new SqlCommand(SQLCount, conn);
               maxEventTypeNumber = System.Convert.ToInt32(CountCMD.ExecuteScalar());
               CountCMD.Dispose();
            }
            catch
            {
            }
            try
            {
               // Example: if the highest custom number is 32770, the new row gets 32771. If the
               // INSERT fails for any reason, the catch leaves eventTypeNumber as "", so an empty
               // result means no type was found or created.
               maxEventTypeNumber++;
               String Insertsql = "INSERT INTO CD_EventTypes (EventTypeNumber, TypeDescription, LevelNumber) "
                                + " VALUES (" + maxEventTypeNumber + ", @eventType, " + priorityInt + ")";
               SqlCommand InsertCMD = new SqlCommand(Insertsql, conn);
               InsertCMD.Parameters.AddWithValue("@eventType", eventType ?? "");
               InsertCMD.CommandTimeout = 1800;
               InsertCMD.ExecuteNonQuery();
               InsertCMD.Dispose();
               eventTypeNumber = maxEventTypeNumber.ToString();
            }
            catch
            {
            }
            conn.Close();
            conn.Dispose();
         }
         return eventTypeNumber;
      }


      /// <summary>
      /// Returns the TypeNumber of the first ResourceTypes row whose TypeDescription matches. As
      /// with the event type lookups, no match makes the indexer throw; the using declarations
      /// dispose the reader and connection when the method exits.
      /// </summary>
      public string getResourceTypeNumber(string resourceType)
      {
         string resourceTypeNumber = "";

         using SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "SELECT [TypeNumber]   "
                           + "FROM [Telvefen].[dbo].[ResourceTypes] "
                           + " WHERE TypeDescription = @resourceType;";
         cmd.Parameters.AddWithValue("@resourceType", resourceType ?? "");
         using SqlDataReader myReader = cmd.ExecuteReader();
         myReader.Read();
         resourceTypeNumber = myReader["TypeNumber"].ToString();
         myReader.Close();
         conn.Close();
         return resourceTypeNumber;
      }

      /// <summary>
      /// Returns "" when no agent has this ID. agentID is an int, so only its digits go into the
      /// SQL text. GetString throws if the stored Hostname is NULL.
      /// </summary>
      public string getAgentName(int agentID)
      {
         string agentName = "";

         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "SELECT Hostname   "
                           + "FROM Agents"
                           + " WHERE AgentID = " + agentID.ToString() + ";";
         SqlDataReader myReader = cmd.ExecuteReader();
         if (myReader.HasRows)
         {
            myReader.Read();
            agentName = myReader.GetString(0);
         }
         myReader.Close();
         conn.Close();
         return agentName;
      }

      /// <summary>
      /// Updates the agent's status row and inserts one when the update count is not 1. Single
      /// quotes in the message are replaced with spaces before it is stored. Any failure, including
      /// a null message, is swallowed, and the count reached so far is returned: 0 if the update
      /// never ran.
      /// </summary>
      public int setScanStatus(string currentClientID, bool isSuccess, string message)
      {
         int numAffected = 0;
         string strSuccess = "Y";

         try
         {
            SqlConnection conn = new SqlConnection(connectionString);
            if (!isSuccess)
               strSuccess = "N";
            message = message.Replace("'", " ");
            SqlCommand cmd = conn.CreateCommand();
            conn.Open();
            cmd.CommandText = "UPDATE AgentScanStatus "
                            + "   SET AgentScanStatus.SuccessRun = @successRun,"
                            + "       AgentScanStatus.Reason = @reason "
                            + " WHERE AgentScanStatus.AgentID = @agentID";
            cmd.Parameters.AddWithValue("@successRun", strSuccess);
            cmd.Parameters.AddWithValue("@reason", message);
            cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
            cmd.CommandTimeout = 1800;
            numAffected = cmd.ExecuteNonQuery();

            // If this is first run Insert
            if (numAffected != 1)
            {
               // The three parameters added for the UPDATE are still on the command and fill this
               // INSERT. The condition is also true when the UPDATE touched several rows; in that
               // case one more row is inserted.
               cmd.CommandText = "INSERT INTO AgentScanStatus (AgentID, SuccessRun, Reason) "
                               + "   VALUES (@agentID, @successRun, @reason)";
               cmd.CommandTimeout = 1800;
               numAffected = cmd.ExecuteNonQuery();
            }
            conn.Close();
         }
         catch
         {
         }
         return numAffected;
      }

      /// <summary>
      /// Returns true only when a stored SuccessRun starts with "Y"; a missing row, "N" or any
      /// error gives false.
      /// </summary>
      public bool getScanStatus(string currentClientID)
      {
         bool wasSuccess = false;
         string cmdString = "SELECT SuccessRun   "
                        + "FROM AgentScanStatus"
                        + " WHERE AgentScanStatus.AgentID = @agentID";
         try
         {
            SqlConnection sqlConn = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(cmdString, sqlConn);
            command.Parameters.AddWithValue("@agentID", currentClientID ?? "");
            sqlConn.Open();
            SqlDataReader sqlReader = command.ExecuteReader();
            if (sqlReader.HasRows)
            {
               sqlReader.Read();
               // Only the first matching row is read. A NULL SuccessRun makes GetString throw, and
               // the catch below turns that into false.
               if (sqlReader.GetString(0).ToUpper().StartsWith("Y"))
                  wasSuccess = true;
            }
            sqlReader.Close();
            sqlReader.Dispose();
            command.Dispose();
            sqlConn.Dispose();
            sqlConn.Close();
         }
         catch
         {
         }
         return wasSuccess;
      }

      /// <summary>
      /// Flags the agent's CA_Events rows for this event type and resource type as expired and
      /// returns how many rows changed. Null arguments become empty strings, and database errors
      /// reach the caller.
      /// </summary>
      public int expireCAevents(string currentClientID, string eventTypeNumber, string resourceTypeNumber)
      {
         int numAffected = 0;
         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();


         cmd.CommandText = "UPDATE CA_Events "
                         + "   SET CA_Events.EventExpired = 'Y'"
                         + " WHERE CA_Events.AgentID = @agentID"
                         + "   AND CA_Events.EventTypeNumber = @eventTypeNumber"
                         + "   AND CA_Events.ResourceTypeNumber = @resourceTypeNumber;";
         cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
         cmd.Parameters.AddWithValue("@eventTypeNumber", eventTypeNumber ?? "");
         cmd.Parameters.AddWithValue("@resourceTypeNumber", resourceTypeNumber ?? "");
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();
         conn.Close();
         return numAffected;
      }

      /// <summary>
      /// Works like getCDEventLabels but reads CA_StandardEventLabel. No matching row or any error
      /// gives null instead of the six-element array.
      /// </summary>
      public string[] getCAEventLabels(string eventType)
      {
         string[] eventLabels = new string[6];
         try
         {
            using SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();
            conn.Open();
            cmd.CommandText = "SELECT Optional01Label, Optional02Label, Optional03Label, Optional04Label, Optional05Label, Optional06Label  "
                              + "FROM CA_StandardEventLabel "
                              + " WHERE EventTypenumber = @eventType;";
            cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
            using SqlDataReader myReader = cmd.ExecuteReader();
            myReader.Read();
            eventLabels[0] = myReader["Optional01Label"].ToString();
            eventLabels[1] = myReader["Optional02Label"].ToString();
            eventLabels[2] = myReader["Optional03Label"].ToString();
            eventLabels[3] = myReader["Optional04Label"].ToString();
            eventLabels[4] = myReader["Optional05Label"].ToString();
            eventLabels[5] = myReader["Optional06Label"].ToString();
            myReader.Close();
            conn.Close();
         }
         catch
         {
            eventLabels = null;
         }
         return eventLabels;

      }

      /// <summary>
      /// Matches TypeDescription in CA_EventTypes and returns the first row's number. No match
      /// makes the indexer throw; setCAEventTypeNumber relies on catching that.
      /// </summary>
      public string getCAeventTypeNumber(string eventType)
      {

         string eventTypeNumber = "";

         using SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "SELECT [EventTypeNumber]   "
                           + "FROM [Telvefen].[dbo].[CA_EventTypes] "
                           + " WHERE TypeDescription = @eventType";
         cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
         using SqlDataReader myReader = cmd.ExecuteReader();
         myReader.Read();
         eventTypeNumber = myReader["EventTypeNumber"].ToString();
         myReader.Close();
         conn.Close();
         return eventTypeNumber;
      }

      /// <summary>
      /// Same lookup-then-insert flow as setCDEventTypeNumber. It takes no priority and writes no
      /// level column. New numbers continue above 32767, starting at 32768 when no custom row
      /// exists yet.
      /// </summary>
      public string setCAEventTypeNumber(string eventType)
      {

         string eventTypeNumber = "";

         try
         {
            eventTypeNumber = getCAeventTypeNumber(eventType);
         }
         catch
         {
         }
         if (eventTypeNumber == "")
         {
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            int maxEventTypeNumber = 32767;
            try
            {
               // Fetch the current Max Number to see what the top of the
               // custom event type list is
               string SQLCount = "SELECT MAX(EventTypeNumber) FROM CA_EventTypes WHERE EventTypeNumber > 32767";
               SqlCommand CountCMD = new SqlCommand(SQLCount, conn);
               maxEventTypeNumber = System.Convert.ToInt32(CountCMD.ExecuteScalar());
               CountCMD.Dispose();
            }
            catch
            {
            }
            try
            {
               maxEventTypeNumber++;
               // ExecuteNonQuery returns the number of rows affected, so the result of the
               // trailing SELECT @@IDENTITY is discarded. The number returned to the caller is the
               // one computed here.
               String Insertsql = "INSERT INTO CA_EventTypes (EventTypeNumber, TypeDescription) "
                                + " VALUES (" + maxEventTypeNumber + ", @eventType); SELECT @@IDENTITY";

               SqlCommand InsertCMD = new SqlCommand(Insertsql, conn);
               InsertCMD.Parameters.AddWithValue("@eventType", eventType ?? "");
               InsertCMD.CommandTimeout = 1800;
               InsertCMD.ExecuteNonQuery();
               InsertCMD.Dispose();
               eventTypeNumber = maxEventTypeNumber.ToString();
            }
            catch
            {
            }
            conn.Close();
            conn.Dispose();
         }
         return eventTypeNumber;
      }

      /// <summary>
      /// Flags the agent's SC_Events rows for this event type and resource type as expired and
      /// returns how many rows changed. Null arguments become empty strings, and database errors
      /// reach the caller.
      /// </summary>
      public int expireSCevents(string currentClientID, string eventTypeNumber, string resourceTypeNumber)
      {
         int numAffected = 0;
         SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();


         cmd.CommandText = "UPDATE SC_Events "
                         + "   SET SC_Events.EventExpired = 'Y'"
                         + " WHERE SC_Events.AgentID = @agentID"
                         + "   AND SC_Events.EventTypeNumber = @eventTypeNumber"
                         + "   AND SC_Events.ResourceTypeNumber = @resourceTypeNumber;";
         cmd.Parameters.AddWithValue("@agentID", currentClientID ?? "");
         cmd.Parameters.AddWithValue("@eventTypeNumber", eventTypeNumber ?? "");
         cmd.Parameters.AddWithValue("@resourceTypeNumber", resourceTypeNumber ?? "");
         cmd.CommandTimeout = 1800;
         numAffected = cmd.ExecuteNonQuery();
         conn.Close();
         return numAffected;
      }

      /// <summary>
      /// Works like getCDEventLabels but reads SC_StandardEventLabel. No matching row or any error
      /// gives null.
      /// </summary>
      public string[] getSCEventLabels(string eventType)
      {
         string[] eventLabels = new string[6];
         try
         {
            using SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();
            conn.Open();
            cmd.CommandText = "SELECT Optional01Label, Optional02Label, Optional03Label, Optional04Label, Optional05Label, Optional06Label  "
                              + "FROM SC_StandardEventLabel "
                              + " WHERE EventTypenumber = @eventType;";
            cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
            using SqlDataReader myReader = cmd.ExecuteReader();
            myReader.Read();
            eventLabels[0] = myReader["Optional01Label"].ToString();
            eventLabels[1] = myReader["Optional02Label"].ToString();
            eventLabels[2] = myReader["Optional03Label"].ToString();
            eventLabels[3] = myReader["Optional04Label"].ToString();
            eventLabels[4] = myReader["Optional05Label"].ToString();
            eventLabels[5] = myReader["Optional06Label"].ToString();
            myReader.Close();
            conn.Close();
         }
         catch
         {
            eventLabels = null;
         }
         return eventLabels;

      }

      /// <summary>
      /// Unlike the CD and CA lookups, this one matches the TypeName column. No match makes the
      /// indexer throw.
      /// </summary>
      public string getSCEventTypeNumber(string eventType)
      {

         string eventTypeNumber = "";

         using SqlConnection conn = new SqlConnection(connectionString);
         SqlCommand cmd = conn.CreateCommand();
         conn.Open();
         cmd.CommandText = "SELECT [EventTypeNumber]   "
                           + "FROM [Telvefen].[dbo].[SC_EventTypes] "
                           + " WHERE TypeName = @eventType";
         cmd.Parameters.AddWithValue("@eventType", eventType ?? "");
         using SqlDataReader myReader = cmd.ExecuteReader();
         myReader.Read();
         eventTypeNumber = myReader["EventTypeNumber"].ToString();
         myReader.Close();
         conn.Close();
         return eventTypeNumber;
      }

      /// <summary>
      /// The double is written into the SQL as text and tested against each StartNum..EndNum range.
      /// The LocationIdNum of the first matching row is returned. No match, a NULL column or any
      /// other error gives "0".
      /// </summary>
      public string getLocationIDNumber(double ip)
      {
         string locationIDNumber = "0";
         try
         {
            using SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = conn.CreateCommand();
            conn.Open();
            cmd.CommandText = "SELECT LocationIdNum   "
                              + "FROM IpToLocation "
                              + " WHERE " + ip.ToString() + " BETWEEN StartNum AND EndNum";
            using SqlDataReader myReader = cmd.ExecuteReader();
            myReader.Read();
            locationIDNumber = myReader["LocationIdNum"].ToString();
            myReader.Close();
            conn.Close();
         }
         catch
         {
            locationIDNumber = "0";
         }
         return locationIDNumber;
      }

      /// <summary>
      /// Same lookup-then-insert flow as setCDEventTypeNumber, but with five levels. Priority text
      /// is compared case-insensitively, anything unrecognised keeps level 1, and a null priority
      /// throws before any database work. The level goes into TypeLevelNumber and the name into
      /// TypeName.
      /// </summary>
      public string setSCEventTypeNumber(string eventType, string priority)
      {

         string eventTypeNumber = "";

         try
         {
            eventTypeNumber = getSCEventTypeNumber(eventType);
         }
         catch
         {
         }
         if (eventTypeNumber == "")
         {
            int priorityInt = 1;
            if (priority.ToLower().Equals("low"))
               priorityInt = 1;
            else if (priority.ToLower().Equals("medium"))
               priorityInt = 2;
            else if (priority.ToLower().Equals("high"))
               priorityInt = 3;
            else if (priority.ToLower().Equals("info"))
               priorityInt = 4;
            else if (priority.ToLower().Equals("compromise"))
               priorityInt = 5;

            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            int maxEventTypeNumber = 32767;
            try
            {
               // Fetch the current Max Number to see what the top of the
               // custom event type list is
               string SQLCount = "SELECT MAX(EventTypeNumber) FROM SC_EventTypes WHERE EventTypeNumber > 32767";
               SqlCommand CountCMD = new SqlCommand(SQLCount, conn);
               maxEventTypeNumber = System.Convert.ToInt32(CountCMD.ExecuteScalar());
               CountCMD.Dispose();
            }
            catch
            {
            }
            try
            {
               maxEventTypeNumber++;
               String Insertsql = "INSERT INTO SC_EventTypes (EventTypeNumber, TypeName, TypeLevelNumber) "
                                + " VALUES (" + maxEventTypeNumber + ", @eventType, " + priorityInt + ");";
               SqlCommand InsertCMD = new SqlCommand(Insertsql, conn);
               InsertCMD.Parameters.AddWithValue("@eventType", eventType ?? "");
               InsertCMD.CommandTimeout = 1800;
               InsertCMD.ExecuteNonQuery();
               InsertCMD.Dispose();
               eventTypeNumber = maxEventTypeNumber.ToString();
            }
            catch
            {
            }
            conn.Close();
            conn.Dispose();
         }
         return eventTypeNumber;
      }
   }
}

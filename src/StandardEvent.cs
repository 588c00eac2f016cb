using System;
using System.Diagnostics;

namespace ScanningFramework
{
    /// <summary>
    /// One scanning finding, serialized by getRecord into a single pipe-delimited line.
    /// </summary>
    public class StandardEvent
    {
        private ResourceType resourceType;
        private String resourceName;
        private String value;
        private DateTime createTime;
        private DateTime modifyTime;
        private DateTime accessTime;

        // 6 optional fields //
        private String[] optField;
        public const int NUM_OPTIONAL_FIELDS = 6;

        public enum ResourceType : int {
            File, Email, EmailAttachment, NetworkPort, Networkinterface,
            NetworkAddress, Command, User, Service, AuditRegistryEntry, AuditHotfix,
            Database, EventLog, Kernel, Other
        };

        // Encode byte array into string
        public static string hexEncode(byte[] origValue)
        {
            // Each byte becomes two lowercase hex digits after the prefix. Example: {0x0A, 0xFF}
            // gives "[[HEX-ENCODE]]: 0aff". The chunking below flushes tmp into rval every 501
            // bytes, which does not change the output.
            string rval = "[[HEX-ENCODE]]: ";
            String tmp = "";
            int stringLen = 500;
            int curCount = 0;
            foreach (byte b in origValue)
            {
                tmp += String.Format("{0:x2}", b);
                if ((++curCount) > stringLen)
                {
                    // append hex string to list that we are building up //
                    rval += tmp;
                    tmp = "";
                    curCount = 0;
                }
            }

            rval += tmp;

            return rval;
        }


        public StandardEvent(ResourceType resourceType, String resourceName, String value)
        {
            // initialize optFields //
            this.optField = new String[NUM_OPTIONAL_FIELDS];
            for (int i = 0; i < NUM_OPTIONAL_FIELDS; i++)
                this.optField[i] = "";

            this.resourceType = resourceType;
            this.resourceName = resourceName;
            this.value = value;

            this.createTime = DateTime.Now;
            this.modifyTime = DateTime.Now;
            this.accessTime = DateTime.Now;
        }

        public StandardEvent(ResourceType resourceType, String resourceName, String value,
            DateTime createTime, DateTime modifyTime, DateTime accessTime)
        {
            // initialize optFields //
            this.optField = new String[NUM_OPTIONAL_FIELDS];
            for (int i = 0; i < NUM_OPTIONAL_FIELDS; i++)
                this.optField[i] = "";

            this.resourceType = resourceType;
            this.resourceName = resourceName;
            this.value = value;

            this.createTime = createTime;
            this.modifyTime = modifyTime;
            this.accessTime = accessTime;


        }

        public StandardEvent(ResourceType resourceType, String resourceName, String value, 
			String[] optFieldValue)
        {
            // initialize optFields //
            this.optField = new String[NUM_OPTIONAL_FIELDS];
            for (int i = 0; i < NUM_OPTIONAL_FIELDS; i++)
                this.optField[i] = "";

            this.resourceType = resourceType;
            this.resourceName = resourceName;
            this.value = value;

            this.createTime = DateTime.Now;
            this.modifyTime = DateTime.Now;
            this.accessTime = DateTime.Now;

            if (optFieldValue != null)
            {
                int i = 0;

                // do not allow (1) pipes (|) characters nor (2) new lines within event data
                // as this will get written to a simple FS based data store //
                foreach (String tmpVal in optFieldValue)
                {
                    // Values beyond NUM_OPTIONAL_FIELDS are ignored. A null element throws on
                    // Replace.
                    if (i < NUM_OPTIONAL_FIELDS)
                    {
                        // CR, LF and tab become spaces so that one event stays on one line. Pipes
                        // are replaced later, in getRecord.
                        String opt = tmpVal.Replace('\r', ' ');
                        opt = opt.Replace('\n', ' ');
                        opt = opt.Replace('\t', ' ');
                        this.optField[i++] = opt;
                    }
                }           // end foreach()

            }

        }   // end constructor

        public StandardEvent(ResourceType resourceType, String resourceName, String value,
			DateTime createTime, DateTime modifyTime, DateTime accessTime, 
			String[] optFieldValue)
        {
            // initialize optFields //
            this.optField = new String[NUM_OPTIONAL_FIELDS];
            for (int i = 0; i < NUM_OPTIONAL_FIELDS; i++)
                this.optField[i] = "";

            this.resourceType = resourceType;
            this.resourceName = resourceName;
            this.value = value;

            this.createTime = createTime;
            this.modifyTime = modifyTime;
            this.accessTime = accessTime;

            if (optFieldValue != null)
            {
                int i = 0;

                // do not allow (1) pipes (|) characters nor (2) new lines within event data
                // as this will get written to a simple FS based data store //
                foreach (String tmpVal in optFieldValue)
                {
                    if (i < NUM_OPTIONAL_FIELDS)
                    {
                        String opt = tmpVal.Replace('\r', ' ');
                        opt = opt.Replace('\n', ' ');
                        opt = opt.Replace('\t', ' ');
                        this.optField[i++] = opt;
                    }
                }           // end foreach()

            }

        }   // end constructor

        // set the value of an optional field //
        public bool setOptFieldValue(int fieldNum, String value)
        {
            bool rval = false;

            // do not allow pipes (|) or new lines within event data
            // as this will get written to a simple FS based data store //
            if ((value != null) && (fieldNum > 0) && (fieldNum <= NUM_OPTIONAL_FIELDS))
            {
                String opt = value.Replace('\r', ' ');
                opt = opt.Replace('\n', ' ');
                opt = opt.Replace('\t', ' ');
                this.optField[fieldNum - 1] = opt;
                rval = true;
            }
            return rval;
        }

        // this method is used to fetch the current object as a string that is
        // captures the current object state in a delimited format (using | as the delimiter) //
        public String getRecord()
        {
            // The layout is [EVENT]|type|name|value|create|modify|access| followed by six optional
            // fields, each ending in '|'. Dates use the current culture's ToString format.
            String rval = "[EVENT]|";

            rval += this.resourceType.ToString() + "|";
            // the name and value are cleaned as the optional fields are, to keep one line and its columns
            rval += (this.resourceName ?? "").Replace("|", ":").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ') + "|";
            rval += (this.value ?? "").Replace("|", ":").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ') + "|";
            rval += this.createTime.ToString() + "|";
            rval += this.modifyTime.ToString() + "|";
            rval += this.accessTime.ToString() + "|";

            for (int i = 0; i < NUM_OPTIONAL_FIELDS; i++)
            {
                if (this.optField[i] == null)
                    rval += "|";
                else
                    rval += this.optField[i].Replace("|", ":") + "|";
            }   // end for

            return rval;

        }   // end getRecord()


    }	// end StandardEvent class
}

/*
 * Keeps a table of scan schedule items keyed by name, checks items as they are added, and works
 * out which item is due next and how many seconds remain until it is due. getEarliestSchedule
 * walks the table through getNumSecsTillSchedule, which uses getNextSchedTime, which checks the
 * item's day flags with isDayValid. The table is saved with BinaryFormatter as an ArrayList of
 * items, either to a file or to a byte array. Loading rebuilds the table by name, and
 * ScheduleBinder limits which types may be read back. htSchedules is the live state, and
 * alSchedules is only a staging list for saving and loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ScanningFramework {

    public class ScanSchedule {
        /// <summary>
        /// Rebuilt on every save and load, so it does not track later edits to htSchedules.
        /// </summary>
        private ArrayList alSchedules;
        private Hashtable htSchedules = new Hashtable();
        /// <summary>
        /// The setter swaps in a new table without running any of addSchedule's checks.
        /// </summary>
        public Hashtable HtSchedules {
            get {
                return htSchedules;
            }
            set {
                htSchedules = value;
            }
        }

        #region constructors

        public ScanSchedule() { }

        #endregion

        #region publicInterface

        public Hashtable getSchedules() {
            return htSchedules;
        }
        /// <summary>
        /// True only when exactly one schedule exists and its run value equals RunImmediately
        /// exactly, so a combination such as RunImmediately plus RunRecurring (value 6) does not
        /// count.
        /// </summary>
        public bool isTransientSchedule() {
            bool retval = false;

            if(htSchedules.Count == 1) {
                if(getEarliestSchedule().run == ScanScheduleItem.ScanScheduleRunModifier.RunImmediately) {
                    retval = true;
                }
            }
            return retval;
        }
        public int getNumSchedules() {
            return htSchedules.Count;
        }
        /// <summary>
        /// Swaps in a new table, so a table reference taken earlier from getSchedules keeps the old
        /// entries.
        /// </summary>
        public void purgeAllSchedules() {
            htSchedules = new Hashtable();
        }
        /// <summary>
        /// Throws when days has no bit within AllDays (for example 128 &amp; 127 = 0), when run has
        /// no bit within AllModifiers, or when name or policyName is null or empty. An item with an
        /// existing name replaces the stored one. When it returns, the result is true.
        /// </summary>
        public bool addSchedule(ScanScheduleItem item) {
            bool retval = true;

            if((item.days & ScanScheduleItem.ScanScheduleDayModifier.AllDays) == ScanScheduleItem.ScanScheduleDayModifier.Invalid) {
                throw new Exception("Invalid Day Modifier Set in Schedule");
            }

            if((item.run & ScanScheduleItem.ScanScheduleRunModifier.AllModifiers) == ScanScheduleItem.ScanScheduleRunModifier.Invalid) {
                throw new Exception("Invalid Run Modifier Set in Schedule");
            }

            if(item.name == null || item.name.Length == 0) {
                throw new Exception("Invalid name set in Sechdule");
            }

            if(item.policyName == null || item.policyName.Length == 0) {
                throw new Exception("Invalid policyName set in Sechdule");
            }
            // remove any clash that may be presnt
            if(htSchedules.ContainsKey(item.name)) {
                htSchedules.Remove(item.name);
            }

            htSchedules.Add(item.name, item);

            return retval;
        }
        /// <summary>
        /// Matches by name only, so every other field of the item is ignored, and the result is
        /// true whether or not the name was found.
        /// </summary>
        public bool deleteSchedule(ScanScheduleItem item) {
            bool retval = true;

            if(htSchedules.ContainsKey(item.name)) {
                htSchedules.Remove(item.name);
            }

            return retval;
        }
        /// <summary>
        /// Keeps any item with the RunRecurring bit, such as RunOnce plus RunRecurring (value 5),
        /// and deletes every other item.
        /// </summary>
        public bool markScheduleCompleted(ScanScheduleItem item) {
            bool retval = true;

            if((item.run & ScanScheduleItem.ScanScheduleRunModifier.RunRecurring) != ScanScheduleItem.ScanScheduleRunModifier.RunRecurring) {
                deleteSchedule(item);
            }

            return retval;
        }

        /// <summary>
        /// Throws on an empty table. On a tie it keeps the first item met, in Hashtable order
        /// rather than insertion order.
        /// </summary>
        public ScanScheduleItem getEarliestSchedule() {
            // This placeholder is only returned if no item scores below Int32.MaxValue, and the
            // farthest time getNextSchedTime produces, ten years, is about 315,360,000 seconds.
            ScanScheduleItem earliestSched = new ScanScheduleItem();
            int earliestSeconds = Int32.MaxValue;

            if(htSchedules.Count == 0) {
                throw new Exception("No Schedules Exist");
            }

            foreach(DictionaryEntry de in htSchedules) {
                ScanScheduleItem item = (ScanScheduleItem)de.Value;
                int secs = getNumSecsTillSchedule(item);

                if(secs < earliestSeconds) {
                    earliestSeconds = secs;
                    earliestSched = item;
                }

                // can't get any lower than 0, so end it right here.
                if(secs == 0) {
                    break;
                }
            }

            return earliestSched;
        }

        /// <summary>
        /// Passes isSystemStart as false, so a RunStartup item always counts as ten years away
        /// here. Convert.ToInt32 rounds to the nearest second (90.6 becomes 91), and past times are
        /// clamped to 0.
        /// </summary>
        public int getNumSecsTillSchedule(ScanScheduleItem item) {
            int retval = Int32.MaxValue;

            DateTime nextSchedTime = getNextSchedTime(item, false);
            DateTime currentTime = DateTime.Now;
            TimeSpan ts = nextSchedTime.Subtract(currentTime);

            retval = Convert.ToInt32(ts.TotalSeconds) > 0 ? Convert.ToInt32(ts.TotalSeconds) : 0;

            return retval;
        }

        /// <summary>
        /// Checks the run flags in a fixed order: the RunImmediately bit wins, then RunStartup,
        /// then RunOnce, then the daily start time. Only the time-of-day parts of scanStartTime are
        /// used, and its date is ignored.
        /// </summary>
        public DateTime getNextSchedTime(ScanScheduleItem item, bool isSystemStart) {
            DateTime retval;
            DateTime currentTime = DateTime.Now;

            if((item.run & ScanScheduleItem.ScanScheduleRunModifier.RunImmediately) == ScanScheduleItem.ScanScheduleRunModifier.RunImmediately) {
                retval = DateTime.Now;
            } else if((item.run & ScanScheduleItem.ScanScheduleRunModifier.RunStartup) == ScanScheduleItem.ScanScheduleRunModifier.RunStartup) {
                // A startup item fires 15 minutes after a system start on a valid day; otherwise
                // it is pushed ten years ahead so that it never becomes earliest.
                if(isSystemStart && isDayValid(item, currentTime.DayOfWeek)) {
                    retval = DateTime.Now.AddMinutes(15.0);
                } else {
                    retval = DateTime.Now.AddYears(10);
                }
            } else {
                // A RunOnce item on a valid day whose start hour and minute have already passed
                // runs now. Seconds are not compared, so a start time within the current minute
                // falls through to the else branch.
                if((((item.run & ScanScheduleItem.ScanScheduleRunModifier.RunOnce) == ScanScheduleItem.ScanScheduleRunModifier.RunOnce) && isDayValid(item, currentTime.DayOfWeek)) && (((item.scanStartTime.Hour < currentTime.Hour) || ((item.scanStartTime.Hour == currentTime.Hour) && (item.scanStartTime.Minute < currentTime.Minute))))) {
                    retval = DateTime.Now;
                } else {
                    // get currentday
                    if((item.scanStartTime.Hour < currentTime.Hour) || ((item.scanStartTime.Hour == currentTime.Hour) && ((item.scanStartTime.Minute < currentTime.Minute) || ((item.scanStartTime.Minute == currentTime.Minute) && (item.scanStartTime.Second < currentTime.Second))))) {
                        // Example: it is Tuesday 14:30:00 and the start is 09:00 with days set to
                        // Monday. 09:00 is before 14:30, so the search starts on Wednesday and the
                        // loop then advances to Monday at 09:00.
                        currentTime = currentTime.AddDays(1.0);
                    }

                    int h = item.scanStartTime.Hour;
                    int m = item.scanStartTime.Minute;
                    int s = item.scanStartTime.Second;

                    // now go in a loop till a valid day is found
                    while(!isDayValid(item, currentTime.DayOfWeek)) {
                        currentTime = currentTime.AddDays(1.0);
                    }

                    retval = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, h, m, s);
                }
            }

            return retval;
        }
        /// <summary>
        /// Maps each DayOfWeek to its flag bit. Any other value returns false.
        /// </summary>
        public bool isDayValid(ScanScheduleItem item, DayOfWeek dow) {
            bool retval = false;

            switch(dow) {
                case DayOfWeek.Sunday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Sunday) == ScanScheduleItem.ScanScheduleDayModifier.Sunday) {
                        retval = true;
                    }

                    break;
                case DayOfWeek.Monday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Monday) == ScanScheduleItem.ScanScheduleDayModifier.Monday) {
                        retval = true;
                    }

                    break;
                case DayOfWeek.Tuesday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Tuesday) == ScanScheduleItem.ScanScheduleDayModifier.Tuesday) {
                        retval = true;
                    }

                    break;
                case DayOfWeek.Wednesday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Wednesday) == ScanScheduleItem.ScanScheduleDayModifier.Wednesday) {
                        retval = true;
                    }


                    break;
                case DayOfWeek.Thursday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Thursday) == ScanScheduleItem.ScanScheduleDayModifier.Thursday) {
                        retval = true;
                    }


                    break;
                case DayOfWeek.Friday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Friday) == ScanScheduleItem.ScanScheduleDayModifier.Friday) {
                        retval = true;
                    }


                    break;
                case DayOfWeek.Saturday:
                    if((item.days & ScanScheduleItem.ScanScheduleDayModifier.Saturday) == ScanScheduleItem.ScanScheduleDayModifier.Saturday) {
                        retval = true;
                    }


                    break;
                default:
                    break;
            }

            return retval;
        }
        /// <summary>
        /// loads the schedule associated with a particular agent id
        /// </summary>
        /// <param name="directoryName">the directory where thee schedule lives</param>
        /// <param name="cachefile">the file where thee schedule lives</param>
        public void deserialize(string directoryName, string cachefile) {
            // The path is built by plain concatenation, so directoryName must already end with a
            // separator.
            Stream s = null;
            string fileName = directoryName + cachefile;
            try {
                IFormatter formatter = new BinaryFormatter();
                // Every type in the stream goes through ScheduleBinder, so anything other than an
                // item list fails to load.
                formatter.Binder = new ScheduleBinder();
                try {
                    // Failures here are ignored. The open below still throws if the file is
                    // missing.
                    Directory.CreateDirectory(directoryName);
                } catch { };

                s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                alSchedules = (ArrayList)formatter.Deserialize(s);

                // A repeated name in the stored list makes Add throw, and the catch then leaves an
                // empty table.
                htSchedules = new Hashtable();
                foreach(ScanScheduleItem item in alSchedules) {
                    htSchedules.Add(item.name, item);
                }

            } catch {
                htSchedules = new Hashtable();
                throw;
            } finally {
                if(s != null) {
                    s.Close();
                }
            }
        }
        /// <summary>
        /// Tries to Deserialize the schedule
        /// </summary>
        /// <param name="serialized">the serialized schdule in byte form.</param>
        public void deserialize(byte[] serialized) {

            // Has the same rules as the file overload: on a null or bad buffer the table is
            // emptied and the exception is rethrown.
            try {
                MemoryStream m = new MemoryStream(serialized);
                BinaryFormatter b = new BinaryFormatter();
                b.Binder = new ScheduleBinder();
                alSchedules = (ArrayList)b.Deserialize(m);

                htSchedules = new Hashtable();
                foreach(ScanScheduleItem item in alSchedules) {
                    htSchedules.Add(item.name, item);
                }
            } catch {
                htSchedules = new Hashtable();
                throw;
            }

        }

        /// <summary>
        /// saves the schedule associated with a particular agent id
        /// </summary>
        /// <param name="directoryName">the directory to save the schedule in</param>
        /// <param name="cachefile">the file to save the schedule in </param>
        public void serialize(string directoryName, string cachefile) {
            string fileName = directoryName + cachefile;
            Stream s = null;
            try {
                IFormatter formatter = new BinaryFormatter();
                try {
                    Directory.CreateDirectory(directoryName);
                } catch { };

                alSchedules = new ArrayList();
                foreach(DictionaryEntry de in htSchedules) {
                    alSchedules.Add(de.Value);
                }

                // FileMode.Create overwrites any existing file.
                s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                formatter.Serialize(s, alSchedules);
            } catch {
            } finally {
                if(s != null) {
                    s.Close();
                }
            }
        }
        /// <summary>
        /// Returns an empty array on failure. GetBuffer hands back the stream's whole internal
        /// buffer, which can be longer than the serialized data.
        /// </summary>
        public byte[] serialize() {
            byte[] retBuf = new byte[0];
            try {
                alSchedules = new ArrayList();
                foreach(DictionaryEntry de in htSchedules) {
                    alSchedules.Add(de.Value);
                }

                using(MemoryStream serializedStream = new MemoryStream()) {
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(serializedStream, alSchedules);

                    retBuf = serializedStream.GetBuffer();
                }
            } catch {

            }

            return retBuf;
        }

        #endregion

        /// <summary>
        /// restricts deserialization to the types a schedule consists of
        /// </summary>
        private sealed class ScheduleBinder : SerializationBinder {
            /// <summary>
            /// The four framework types must match by exact name. For item types, a name starting
            /// with ScanScheduleItem's full name also admits its nested enums, and the type is
            /// resolved from the item's own assembly whatever assemblyName says. Any other type
            /// throws SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) {
                if(typeName == "System.Collections.ArrayList" || typeName == "System.Object[]" || typeName == "System.DateTime" || typeName == "System.String") {
                    return Type.GetType(typeName);
                }

                if(typeName != null && typeName.StartsWith(typeof(ScanScheduleItem).FullName, StringComparison.Ordinal)) {
                    Type t = typeof(ScanScheduleItem).Assembly.GetType(typeName);
                    if(t != null) {
                        return t;
                    }
                }

                throw new SerializationException("Unexpected type in schedule: " + typeName);
            }
        }
    }
}

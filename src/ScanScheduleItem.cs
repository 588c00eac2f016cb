using System;

namespace ScanningFramework {
    /*
     * a schedule item.
     * 
     * name - the name of the schedule
     * scanStartTime - the time that the scan shout start
     * days - the days that the scans should run
     * run - the scan modifier operation - run now, run once at start time,
     * run recurring, run at startup
     * policyName - the policy to use
     */
    /// <summary>
    /// ScanScheduleItem
    /// </summary>
    [Serializable()]
    public struct ScanScheduleItem {
        /// <summary>
        /// days to enforece
        /// </summary>
        public enum ScanScheduleDayModifier {
            /// <summary>
            /// Bit flags: each day is one bit, so days combine with OR. AllDays is all seven bits,
            /// WeekDays is Monday to Friday (1+2+4+8+16=31), and WeekEnds is Saturday plus Sunday
            /// (32+64=96).
            /// </summary>
            Invalid=0,      // default var initializer
            Monday=1,
            Tuesday=2,
            Wednesday=4,
            Thursday=8,
            Friday=16,
            Saturday=32,
            Sunday=64,
            AllDays =127,
            WeekDays=31,
            WeekEnds=96
    }

        /// <summary>
        /// run mode to enforece the schedule
        /// </summary>
            public enum ScanScheduleRunModifier {
            /// <summary>
            /// Flags combined in one mask. getNextSchedTime checks RunImmediately first, then
            /// RunStartup, then RunOnce. RunRecurring alone decides whether markScheduleCompleted
            /// keeps the item. AllModifiers covers the four bits.
            /// </summary>
            Invalid = 0,            //  default var initializer
            RunOnce = 1,           // starts at the start time
            RunImmediately = 2,    // runs right away
            RunRecurring = 4,      // runs recurringing at the start time
            RunStartup = 8,        // schedule only executed at startup
            AllModifiers = 15
        }

        /// <summary>
        /// name of the schedule
        /// </summary>
        public string name;
        /// <summary>
        /// time of day the scan should start
        /// </summary>
        public DateTime scanStartTime;
        /// <summary>
        /// Days when the schedule is enforeced
        /// </summary>
        public ScanScheduleDayModifier days;
        /// <summary>
        /// run modifier to use when deciding which schedule to use
        /// </summary>
        public ScanScheduleRunModifier run;
        /// <summary>
        /// name of the policy to use when a particular schedule is run
        /// </summary>
        public string policyName;
    };
}

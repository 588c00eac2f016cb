/*
 * Exercises ScanSchedule, which holds ScanScheduleItems keyed by name. The tests cover which items
 * addSchedule refuses or replaces, which item counts as earliest and when a schedule is transient.
 * They also cover which items survive markScheduleCompleted, when a recurring item next runs, and
 * that byte and file serialization both round-trip. Day and Run alias the nested enums.
 */
using System;
using System.IO;
using ScanningFramework;
using Xunit;
using Day = ScanningFramework.ScanScheduleItem.ScanScheduleDayModifier;
using Run = ScanningFramework.ScanScheduleItem.ScanScheduleRunModifier;

public class ScanScheduleTests
{
    /// <summary>
    /// Fills every field that addSchedule checks. The start date 2000-01-01 is in the past, and
    /// only its time of day, 10:30:15, shows up in recurring results.
    /// </summary>
    private static ScanScheduleItem Item(string name, Run run, Day days = Day.AllDays, string policy = "default")
    {
        ScanScheduleItem item = new ScanScheduleItem();
        item.name = name;
        item.run = run;
        item.days = days;
        item.policyName = policy;
        item.scanStartTime = new DateTime(2000, 1, 1, 10, 30, 15);
        return item;
    }

    [Fact]
    public void AddScheduleRejectsIncompleteItemsAndReplacesByName()
    {
        ScanSchedule schedule = new ScanSchedule();

        // Each incomplete item throws exactly Exception, not a subclass, because Assert.Throws
        // demands the exact type. None of them is stored.
        Assert.Throws<Exception>(() => schedule.addSchedule(Item("a", Run.RunOnce, Day.Invalid)));
        Assert.Throws<Exception>(() => schedule.addSchedule(Item("a", Run.Invalid)));
        Assert.Throws<Exception>(() => schedule.addSchedule(Item("", Run.RunOnce)));
        Assert.Throws<Exception>(() => schedule.addSchedule(Item("a", Run.RunOnce, Day.AllDays, null)));
        Assert.Equal(0, schedule.getNumSchedules());

        schedule.addSchedule(Item("a", Run.RunOnce));
        // The same name replaces the earlier item, so the count stays 1 and the days become
        // WeekEnds.
        schedule.addSchedule(Item("a", Run.RunRecurring, Day.WeekEnds));

        Assert.Equal(1, schedule.getNumSchedules());
        Assert.Equal(Day.WeekEnds, ((ScanScheduleItem)schedule.getSchedules()["a"]).days);
    }

    [Fact]
    public void RunImmediatelyIsEarliestAndAloneIsTransient()
    {
        ScanSchedule schedule = new ScanSchedule();
        schedule.addSchedule(Item("now", Run.RunImmediately));
        // A schedule holding only a RunImmediately item is transient; adding a startup item ends
        // that.
        Assert.True(schedule.isTransientSchedule());

        schedule.addSchedule(Item("startup", Run.RunStartup));
        Assert.Equal("now", schedule.getEarliestSchedule().name);
        Assert.False(schedule.isTransientSchedule());
    }

    [Fact]
    public void MarkScheduleCompletedKeepsOnlyRecurringItems()
    {
        ScanSchedule schedule = new ScanSchedule();
        schedule.addSchedule(Item("once", Run.RunOnce));
        schedule.addSchedule(Item("daily", Run.RunRecurring));

        // Completion matches by name: these are fresh items, not the stored ones. RunOnce is
        // removed and RunRecurring kept.
        schedule.markScheduleCompleted(Item("once", Run.RunOnce));
        schedule.markScheduleCompleted(Item("daily", Run.RunRecurring));

        Assert.False(schedule.getSchedules().ContainsKey("once"));
        Assert.True(schedule.getSchedules().ContainsKey("daily"));
    }

    [Fact]
    public void RecurringItemFallsOnItsNextValidDayAtItsTime()
    {
        DateTime target = DateTime.Now.AddDays(2);
        // The test assumes Day flags start with Monday at bit 0. (DayOfWeek + 6) % 7 maps Monday
        // (1) to 0 and Sunday (0) to 6. A Wednesday target gives (3 + 6) % 7 = 2, so the flag is 1
        // << 2 = 4.
        Day day = (Day)(1 << (((int)target.DayOfWeek + 6) % 7));

        DateTime next = new ScanSchedule().getNextSchedTime(Item("r", Run.RunRecurring, day), false);

        // Only the target's weekday is allowed, so the next run is that date at the item's time of
        // day.
        Assert.Equal(new DateTime(target.Year, target.Month, target.Day, 10, 30, 15), next);
    }

    [Fact]
    public void RecurringItemThatRanThisMinuteWaitsForTomorrow()
    {
        // At second zero, a start time of this minute's second zero would equal now. Waiting one
        // second keeps it strictly in the past.
        if (DateTime.Now.Second == 0)
            System.Threading.Thread.Sleep(1000);
        DateTime now = DateTime.Now;
        ScanScheduleItem item = Item("r", Run.RunRecurring);
        item.scanStartTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);

        // A time that has already passed today moves to the same time tomorrow.
        Assert.Equal(item.scanStartTime.AddDays(1), new ScanSchedule().getNextSchedTime(item, false));
    }

    [Fact]
    public void SerializedSchedulesComeBack()
    {
        ScanSchedule schedule = new ScanSchedule();
        schedule.addSchedule(Item("once", Run.RunOnce));
        schedule.addSchedule(Item("daily", Run.RunRecurring, Day.WeekDays, "strict"));

        ScanSchedule fromBytes = new ScanSchedule();
        fromBytes.deserialize(schedule.serialize());

        // The folder is not created here; the round trip relies on serialize writing into it
        // anyway.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
        schedule.serialize(dir, "schedule.bin");
        ScanSchedule fromFile = new ScanSchedule();
        fromFile.deserialize(dir, "schedule.bin");

        foreach (ScanSchedule copy in new[] { fromBytes, fromFile })
        {
            Assert.Equal(2, copy.getNumSchedules());
            // The copies are distinct objects, so this passes only if ScanScheduleItem compares
            // equal by value.
            Assert.Equal(schedule.getSchedules()["once"], copy.getSchedules()["once"]);
            Assert.Equal(schedule.getSchedules()["daily"], copy.getSchedules()["daily"]);
        }
    }
}

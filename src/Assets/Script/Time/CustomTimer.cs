using System;

//A span of time kept in the save file: start and end as plain UTC date fields.
public class CustomTimer
{
    [Serializable]
    public struct CustomTimeStruct
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
        public int second;

        public CustomTimeStruct(DateTime time)
        {
            year = time.Year;
            month = time.Month;
            day = time.Day;
            hour = time.Hour;
            minute = time.Minute;
            second = time.Second;
        }
    }

    public CustomTimeStruct TimeStart;
    public CustomTimeStruct TimeEnd;

    public CustomTimer(CustomTimeStruct start, CustomTimeStruct end)
    {
        TimeStart = start;
        TimeEnd = end;
    }

    public CustomTimer(DateTime start, DateTime end) : this(convert_to_my_structure(start), convert_to_my_structure(end))
    {
    }

    public DateTime SystemTimeStart { get { return convert_to_system_struct(TimeStart); } }
    public DateTime SystemTimeEnd { get { return convert_to_system_struct(TimeEnd); } }

    public bool check_time_ended()
    {
        return DateTime.UtcNow >= SystemTimeEnd;
    }

    public static CustomTimeStruct convert_to_my_structure(DateTime time)
    {
        return new CustomTimeStruct(time);
    }

    public static DateTime convert_to_system_struct(CustomTimeStruct time)
    {
        //A time never set (all zero, e.g. a tank added without a repair time) is long past
        if (time.year < 1)
        {
            return DateTime.MinValue;
        }
        return new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second, DateTimeKind.Utc);
    }

    //Time passed since the given time
    public static TimeSpan get_time_counter(CustomTimeStruct time)
    {
        return DateTime.UtcNow - convert_to_system_struct(time);
    }
}

/*
 * Pairs a DayTimes value with a one-hour label built from its integer value; a value of 9 gives
 * "09:00-10:00".
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class DayTime
    {
        public DayTimes Time { get; set; }
        public string Name { get; set; }

        public DayTime(DayTimes time)
        {
            Time = time;
            Name = $"{(int)Time:00}:00-{(int)Time + 1:00}:00";
        }
    }
}

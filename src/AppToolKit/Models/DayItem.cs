/*
 * Holds a date and a flag; Day is read from Date each time, so it follows any change to Date.
 */
using System;

namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class DayItem
    {
        public DateTime Date { get; set; }
        public int Day => Date.Day;
        public bool IsSelectedMonth { get; set; }
    }
}

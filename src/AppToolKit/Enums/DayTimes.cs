namespace Bridario.MobileApp.Client.AppToolKit.Enums
{
    /// <summary>
    /// A one-hour slot of the day; the numeric value is the starting hour. No member is named by the code.
    /// </summary>
    public enum DayTimes
    {
    }
}

namespace Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels
{
    /// <summary>
    /// Kind of an activity; no member is named by the client, the value travels as a number.
    /// </summary>
    public enum ActivityType
    {
    }
}

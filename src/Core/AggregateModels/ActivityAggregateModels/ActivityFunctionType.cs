namespace Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels
{
    /// <summary>
    /// What tapping an activity (notification) does.
    /// </summary>
    public enum ActivityFunctionType
    {
        Call,
        NewClientDemand,
        ShowRate
    }
}

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// State of the profile confirmation.
    /// </summary>
    public enum ProfileConfStatus
    {
        None,
        NotConfirmed,
        InProcess,
        Confirmed
    }
}

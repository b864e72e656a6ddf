namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// State of the account; Deactivated is sent to the server by name.
    /// </summary>
    public enum AccountStatus
    {
        Deactivated
    }
}

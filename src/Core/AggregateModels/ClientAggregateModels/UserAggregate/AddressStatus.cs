namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Whether an address is the user's current one.
    /// </summary>
    public enum AddressStatus
    {
        Current,
        NotCurrent
    }
}

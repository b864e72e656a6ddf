namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Kind of a saved address.
    /// </summary>
    public enum AddressType
    {
        None,
        Home,
        Work,
        Other
    }
}

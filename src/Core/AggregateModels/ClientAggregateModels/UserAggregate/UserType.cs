namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Kind of account. None is the reset value; any value but User counts as a provider.
    /// </summary>
    public enum UserType
    {
        None,
        User,
        Provider,
        Company
    }
}

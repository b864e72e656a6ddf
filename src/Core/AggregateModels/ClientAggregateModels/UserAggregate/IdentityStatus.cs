namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// State of the user's identity verification.
    /// </summary>
    public enum IdentityStatus
    {
        NotConfirmed,
        InProcess,
        Confirmed
    }
}

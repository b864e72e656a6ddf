namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Years of experience a provider declares.
    /// </summary>
    public enum UserYearExperience
    {
        Unknown,
        OneToThreeYear,
        ThreeToFiveYear,
        PlusFiveYear,
        PlustTenYear
    }
}

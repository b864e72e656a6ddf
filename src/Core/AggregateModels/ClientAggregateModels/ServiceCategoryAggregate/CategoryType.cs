namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate
{
    /// <summary>
    /// Level of a service category.
    /// </summary>
    public enum CategoryType
    {
        Father,
        Children
    }
}

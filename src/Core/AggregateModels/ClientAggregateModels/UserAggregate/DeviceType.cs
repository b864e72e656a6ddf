namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Kind of device. Filled with Enum.Parse from Xamarin.Essentials DeviceIdiom, so the names must equal the idiom names.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch
    }
}

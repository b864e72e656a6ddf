namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    /// <summary>
    /// Role of a user picture.
    /// </summary>
    public enum PictureType
    {
        ProfilePicture,
        Gallery
    }
}

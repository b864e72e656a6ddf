namespace Bridario.MobileApp.Client.Shared.Entities
{
    /// <summary>
    /// Profile of a user of the previous app version, read from the cache (userProfile) to sign in again.
    /// </summary>
    public class PreviousUserEntity
    {
        public string PhoneNumber { get; set; }
    }
}

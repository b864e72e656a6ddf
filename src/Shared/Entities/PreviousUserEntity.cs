namespace Bridario.MobileApp.Client.Shared.Entities
{
    /// <summary>
    /// Profile of a user of the previous app version, read from the cache (userProfile) to sign in again.
    /// </summary>
    public class PreviousUserEntity
    {
        /// <summary>
        /// An int, as SignInByPreviousUserModelRequest takes it.
        /// </summary>
        public int PhoneNumber { get; set; }
    }
}

using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Shared.Configs
{
    public static class Constants
    {
        /// <summary>
        /// URIs of the default profile pictures, which do not count as the user's own picture.
        /// The checkout names none, so the list is empty and every picture counts as the user's own.
        /// </summary>
        public static IEnumerable<string> ProfilePictures { get; } = new List<string>();
    }
}

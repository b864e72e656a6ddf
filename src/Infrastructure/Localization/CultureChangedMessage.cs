namespace Bridario.MobileApp.Client.Infrastructure.Localization
{
    /// <summary>
    /// Sent through MessagingCenter (message name string.Empty) when the user picks another
    /// language; LangName is a culture name such as "EN", "FR" or "TN".
    /// </summary>
    public class CultureChangedMessage
    {
        public CultureChangedMessage(string langName)
        {
            LangName = langName;
        }

        public string LangName { get; }
    }
}

using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.Infrastructure.Localization
{
    /// <summary>
    /// The texts of a resource type (Lang) in one culture, read by key; XAML binds
    /// Resources[key]. When the language changes (CultureChangedMessage), the culture follows and
    /// the bindings are told to read again.
    /// </summary>
    public class LocalizedResources : INotifyPropertyChanged
    {
        static readonly ConcurrentDictionary<Type, ResourceManager> managers = new ConcurrentDictionary<Type, ResourceManager>();

        readonly ResourceManager resourceManager;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// culture may be null (nothing cached yet); the phone's language is taken then.
        /// </summary>
        public LocalizedResources(Type resourceType, CultureInfo culture)
        {
            resourceManager = managers.GetOrAdd(resourceType, t => new ResourceManager(t));
            CurrentCultureInfo = culture ?? CultureInfo.InstalledUICulture;

            MessagingCenter.Subscribe<object, CultureChangedMessage>(this, string.Empty, (sender, message) =>
            {
                CurrentCultureInfo = CultureInfo.GetCultureInfo(message.LangName);
                // null: every binding on this object, the indexer included, reads again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            });
        }

        public CultureInfo CurrentCultureInfo { get; private set; }

        /// <summary>
        /// The text of key in the current culture; the key itself when no text exists, so callers
        /// always get a string.
        /// </summary>
        public string this[string key] => resourceManager.GetString(key, CurrentCultureInfo) ?? key;
    }
}

/*
 * Lets the user pick an address, and returns it to the caller. On most devices it shows a map and
 * reverse-geocodes three inputs: the device location, a tapped point and typed search text. The
 * first resulting placemark becomes an Address, shown as a single pin. When the manufacturer is
 * exactly "HUAWEI", the map is hidden and the user picks a governorate and then a municipality
 * from the governorate service list. Both paths write SelectedAddress, which the submit button
 * hands to the constructor's saveAddress callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Map = Xamarin.Forms.Maps.Map;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentView
    {
        /// <summary>
        /// Cancelled and replaced each time a new search starts.
        /// </summary>
        CancellationTokenSource _tokenSource;
        /// <summary>
        /// Text of the last search that started; a TextChanged with the same text is ignored.
        /// </summary>
        string LastWord;
        /// <summary>
        /// True while a search is waiting or geocoding, so keystrokes in that time start no second
        /// search.
        /// </summary>
        bool IsRunning = false;
        /// <summary>
        /// Called on submit with SelectedAddress, which can be null if nothing has been chosen yet.
        /// </summary>
        Action<Address> SaveAddress { get; set; }
        Address SelectedAddress { get; set; }
        MapViewType MapViewType { get; set; }
        /// <summary>
        /// Holds governorates and municipalities together; a municipality's GovernorateId points at
        /// its governorate's Id.
        /// </summary>
        List<GetGovernoratesResponse> GovAllList { get; set; }
        GetGovernoratesResponse SelectedGov { get; set; }
        /// <summary>
        /// Forwarded to ToAddress when a placemark is converted.
        /// </summary>
        bool IncludeCountry { get; set; }

        public MapView(MapViewType mapViewType, Action<Address> saveAddress, bool includeCountry = true)
        {
            InitializeComponent();
            InitMap();

            MapViewType = mapViewType;
            SaveAddress = saveAddress;
            IncludeCountry = includeCountry;
            BindingContext = new MapViewModel();
            SizeChanged += MapView_SizeChanged;
        }

        /// <summary>
        /// Runs as async void from the constructor, so callers never see its exceptions; it logs
        /// them and shows an error toast instead.
        /// </summary>
        async void InitMap()
        {
            try
            {
                // Ordinal comparison, so only the exact upper-case manufacturer string switches to
                // the picker layout.
                if (!DeviceInfo.Manufacturer.Equals("HUAWEI", StringComparison.Ordinal))
                {
                    // Shows a fixed 15 km region first, so the map has a view before the device
                    // location arrives.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(36.806176, 10.179826), Distance.FromMeters(15000)));
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // The permission request is made on Android only, and it comes before the
                        // geolocation lookup.
                        DependencyService.Get<IDeviceSettingManager>().RequestLocationPermission();
                    }
                    InitUserLocation();
                }
                else
                {
                    mapContainer.IsVisible = false;
                    huaweiMapContainer.IsVisible = true;
                    GovAllList = await GovernorateServices.GetGovernoratesAsync(false);
                    // The first picker lists only Governorate-type entries; municipalities are
                    // filtered in later by the selected governorate.
                    govPicker.ItemsSource = GovAllList.Where(g => g.Type == GovernorateType.Governorate).ToList();
                    // A language name containing "tn" selects the "_AR" property suffix, and one
                    // containing "fr" selects "_FR". Any other language uses the plain Name.
                    if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("tn"))
                        InitPickerBinding("_AR");
                    else if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("fr"))
                        InitPickerBinding("_FR");
                    else InitPickerBinding("");
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(InitMap));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// Both pickers show the same property, for example lang "_FR" gives the binding path
        /// "Name_FR".
        /// </summary>
        void InitPickerBinding(string lang)
        {
            govPicker.ItemDisplayBinding = new Binding($"Name{lang}");
            munPicker.ItemDisplayBinding = new Binding($"Name{lang}");
        }

        async void InitUserLocation()
        {
            try
            {
                // A null result leaves the map on the default region with no pin.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                if (location != null)
                {
                    InitPlacesMarks(location.Latitude, location.Longitude);
                    // Zooms to 1.5 km around the user, while the reverse geocoding queued above
                    // fills the pin and label.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromMeters(1500)));
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(InitUserLocation));
            }
        }

        /// <summary>
        /// A tap selects the tapped point but leaves the visible region where it is.
        /// </summary>
        async void map_MapClicked(object sender, Xamarin.Forms.Maps.MapClickedEventArgs e)
        {
            try
            {
                InitPlacesMarks(e.Position.Latitude, e.Position.Longitude);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(map_MapClicked));
            }
        }

        async void SearchBarEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Suppose "ab" starts a search and "abc" is typed during the delay. That keystroke
                // is skipped, but the query below reads the entry text after the delay, so it
                // searches "abc".
                if (!IsRunning && searchBarEntry.Text != LastWord)
                {
                    IsRunning = true;
                    LastWord = searchBarEntry.Text;
                    if (_tokenSource != null)
                        _tokenSource.Cancel();
                    _tokenSource = new CancellationTokenSource();

                    // 1.5 s debounce before geocoding.
                    await Task.Delay(1500);
                    // Adds a country prefix to the typed text and keeps only the first
                    // forward-geocoding hit.
                    var location = (await Geocoding.GetLocationsAsync("Tunisia, " + searchBarEntry.Text)).FirstOrDefault();
                    if (location != null)
                    {
                        // Reverse-geocodes the hit to get a Placemark with address fields. A null
                        // placemark ends in InitSelectedLocalization's error path.
                        InitSelectedLocalization((await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude)).FirstOrDefault());
                        map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromMeters(1000)));
                    }
                    // Reset only on success; the catch below resets it too, so an error does not
                    // block later searches.
                    IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                IsRunning = false;
                // Recording the current text means the same failing text is not retried until it
                // changes.
                LastWord = searchBarEntry.Text;
                TrackServices.TrackException(ex, nameof(MapView), "searchBarEntry_TextChanged");
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        async void InitSelectedLocalization(Placemark placemark)
        {
            try
            {
                // The placemark's location then overwrites the coordinates, so the pin and saved
                // address use the geocoded point.
                var address = placemark.ToAddress(AddressStatus.Current, AddressType.Home, IncludeCountry);
                address.Latitude = placemark.Location.Latitude;
                address.Longitude = placemark.Location.Longitude;
                SelectedAddress = address;
                displaedAddLabel.Text = address.FullAddress;
                // Cleared first so only one pin, the current selection, is ever shown.
                map.Pins.Clear();
                map.Pins.Add(new Pin
                {
                    Position = new Position(address.Latitude, address.Longitude),
                    Type = PinType.SavedPin,
                    Label = address.FullAddress
                });
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(InitSelectedLocalization));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        async void govPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A new governorate drops any previous choice, so submitting before a municipality
                // is picked passes null.
                SelectedAddress = null;
                var picker = (Picker)sender;
                SelectedGov = (GetGovernoratesResponse)picker.ItemsSource[picker.SelectedIndex];
                // Empties the old list instance before the filtered list replaces it.
                munPicker.ItemsSource?.Clear();
                munPicker.ItemsSource = GovAllList.Where(g => g.GovernorateId == SelectedGov.Id).ToList();
                displaedAddLabel.Text = SelectedGov.Name_FR;
                munPickerButton.IsVisible = true;
                // The municipality button is made visible and then faded in over 100 ms.
                await munPickerButton.FadeTo(1, 100);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(govPicker_SelectedIndexChanged));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        async void munPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = (Picker)sender;
                // Index is -1 when the items source is replaced, and nothing is selected then.
                if (picker.SelectedIndex < 0)
                    return;
                var mun = (GetGovernoratesResponse)picker.ItemsSource[picker.SelectedIndex];
                // Built from the municipality's own coordinates with a fixed country; governorate
                // "A" and municipality "B" give FullAddress "A, B".
                SelectedAddress = new Address
                {
                    Latitude = mun.Latidude,
                    Longitude = mun.Longtidude,
                    Country = "Tunisia",
                    State = SelectedGov.Name,
                    City = mun.Name,
                    Status = AddressStatus.Current,
                    Type = AddressType.Home,
                    FullAddress = SelectedGov.Name + ", " + mun.Name
                };
                displaedAddLabel.Text = SelectedAddress.FullAddress;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MapView), nameof(munPicker_SelectedIndexChanged));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }

        /// <summary>
        /// Passes SelectedAddress even when it is null.
        /// </summary>
        void SubmitButton_Clicked(object sender, EventArgs e)
        {
            SaveAddress(SelectedAddress);
        }

        /// <summary>
        /// Queues the geocoding on the main thread, because it ends by changing pins and the label;
        /// the method returns before the lookup runs.
        /// </summary>
        async void InitPlacesMarks(double latitude, double longitude)
        {
            Device.BeginInvokeOnMainThread(async () => {
                try
                {
                    var placemarks = await Geocoding.GetPlacemarksAsync(latitude, longitude);
                    // An empty or null result keeps the previous selection and pin.
                    if (placemarks != null && placemarks.Count() > 0)
                    {
                        InitSelectedLocalization(placemarks?.FirstOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(MapView), nameof(InitPlacesMarks));
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                }
            });
        }

        void MapView_SizeChanged(object sender, EventArgs e)
        {
            // Taller than wide stacks vertically; a square or wider view stacks horizontally.
            if (Height > Width)
                container.Orientation = StackOrientation.Vertical;
            else container.Orientation = StackOrientation.Horizontal;
        }
    }
}

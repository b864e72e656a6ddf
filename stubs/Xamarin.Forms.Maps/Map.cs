// Stand-in for the Xamarin.Forms.Maps package (not served here): the map view. The drawing of the
// map is the platform's; here the view keeps its settings, its pins and the region it was moved to,
// and raises MapClicked when the platform reports a tap (SendMapClicked).
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street
    }

    public enum PinType
    {
        Generic,
        SavedPin
    }

    public class Map : View
    {
        public MapType MapType { get; set; }

        public bool IsShowingUser { get; set; }

        public bool MoveToLastRegionOnLayoutChange { get; set; } = true;

        public bool TrafficEnabled { get; set; }

        public bool HasZoomEnabled { get; set; } = true;

        public bool HasScrollEnabled { get; set; } = true;

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region shown, as last moved to; null until the first move.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }

        public void SendMapClicked(Position position) => MapClicked?.Invoke(this, new MapClickedEventArgs(position));
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class Pin : Element
    {
        public Position Position { get; set; }

        public PinType Type { get; set; }

        public string Label { get; set; }
    }
}

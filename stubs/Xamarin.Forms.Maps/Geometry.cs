// Stand-in for the Xamarin.Forms.Maps package (not served here): positions, distances and map
// spans, with the spherical-earth geometry a map region needs.
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public struct Distance
    {
        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public sealed class MapSpan
    {
        // Mean radius of the earth; one degree of latitude is about 111.2 km on it.
        private const double EarthRadiusMeters = 6371000.0;
        private const double MetersPerDegree = EarthRadiusMeters * Math.PI / 180.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0.0), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0.0), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>Half the smaller side of the span.</summary>
        public Distance Radius
        {
            get
            {
                var latMeters = LatitudeDegrees * MetersPerDegree;
                var lonMeters = LongitudeDegrees * MetersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180.0);
                return Distance.FromMeters(Math.Min(latMeters, lonMeters) / 2);
            }
        }

        /// <summary>The span centred on center that reaches radius from it both north-south and east-west.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            var cos = Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = cos > 1e-9 ? latitudeDegrees / cos : 180.0;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }
}

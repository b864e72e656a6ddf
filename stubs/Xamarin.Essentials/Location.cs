// Stand-in for Xamarin.Essentials Location: a point on the earth; the distance between two points
// is the great-circle (haversine) distance.
using System;

namespace Xamarin.Essentials
{
    public class Location
    {
        const double earthRadiusKilometers = 6371.0;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180.0;

            var dLat = Radians(locationEnd.Latitude - locationStart.Latitude);
            var dLon = Radians(locationEnd.Longitude - locationStart.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(locationStart.Latitude)) * Math.Cos(Radians(locationEnd.Latitude)) *
                    Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var kilometers = earthRadiusKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / 1.609344 : kilometers;
        }

        /// <summary>
        /// Gives latitude and longitude only; the Xamarin.Essentials Location also lists altitude,
        /// accuracy, speed, course and timestamp here.
        /// </summary>
        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }
}

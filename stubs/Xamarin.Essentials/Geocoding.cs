// Stand-in for Xamarin.Essentials Geocoding (the package's netstandard build throws here, and the
// real one asks an online service): a small gazetteer of Tunisia's governorates and their chief
// towns. A position resolves to the nearest chief town (great-circle distance); a name resolves to
// the places whose town or governorate it names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Geocoding
    {
        const string country = "Tunisia";

        // Governorate, chief town, latitude, longitude.
        static readonly (string Governorate, string Town, double Latitude, double Longitude)[] places =
        {
            ("Tunis", "Tunis", 36.8065, 10.1815),
            ("Ariana", "Ariana", 36.8625, 10.1956),
            ("Ben Arous", "Ben Arous", 36.7531, 10.2189),
            ("Manouba", "Manouba", 36.8081, 10.0972),
            ("Nabeul", "Nabeul", 36.4561, 10.7376),
            ("Zaghouan", "Zaghouan", 36.4029, 10.1429),
            ("Bizerte", "Bizerte", 37.2744, 9.8739),
            ("Beja", "Beja", 36.7256, 9.1817),
            ("Jendouba", "Jendouba", 36.5011, 8.7802),
            ("Kef", "El Kef", 36.1742, 8.7049),
            ("Siliana", "Siliana", 36.0849, 9.3708),
            ("Sousse", "Sousse", 35.8256, 10.6360),
            ("Monastir", "Monastir", 35.7643, 10.8113),
            ("Mahdia", "Mahdia", 35.5047, 11.0622),
            ("Sfax", "Sfax", 34.7406, 10.7603),
            ("Kairouan", "Kairouan", 35.6781, 10.0963),
            ("Kasserine", "Kasserine", 35.1676, 8.8365),
            ("Sidi Bouzid", "Sidi Bouzid", 35.0382, 9.4849),
            ("Gabes", "Gabes", 33.8815, 10.0982),
            ("Medenine", "Medenine", 33.3549, 10.5055),
            ("Tataouine", "Tataouine", 32.9297, 10.4518),
            ("Gafsa", "Gafsa", 34.4250, 8.7842),
            ("Tozeur", "Tozeur", 33.9197, 8.1335),
            ("Kebili", "Kebili", 33.7044, 8.9690),
        };

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var location = new Location(latitude, longitude);
            var nearest = places
                .OrderBy(p => Location.CalculateDistance(location, new Location(p.Latitude, p.Longitude), DistanceUnits.Kilometers))
                .First();

            IEnumerable<Placemark> result = new[]
            {
                new Placemark
                {
                    Location = location,
                    CountryName = country,
                    AdminArea = nearest.Governorate,
                    SubAdminArea = nearest.Town
                }
            };
            return Task.FromResult(result);
        }

        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            // The address is a comma separated list of parts, e.g. "Tunisia, Sfax"; the country
            // part names no place.
            var parts = (address ?? string.Empty)
                .Split(',')
                .Select(p => p.Trim())
                .Where(p => p.Length > 0 && !p.Equals(country, StringComparison.OrdinalIgnoreCase))
                .ToList();

            IEnumerable<Location> result = parts.Count == 0
                ? Enumerable.Empty<Location>()
                : places
                    .Where(p => parts.Any(part =>
                        p.Town.StartsWith(part, StringComparison.OrdinalIgnoreCase) ||
                        p.Governorate.StartsWith(part, StringComparison.OrdinalIgnoreCase)))
                    .Select(p => new Location(p.Latitude, p.Longitude))
                    .ToList();
            return Task.FromResult(result);
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }

        public string CountryName { get; set; }

        public string AdminArea { get; set; }

        public string SubAdminArea { get; set; }
    }
}

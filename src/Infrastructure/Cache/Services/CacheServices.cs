using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Bridario.MobileApp.Client.Infrastructure.Cache.Services
{
    /// <summary>
    /// The local cache: one entry per DataTableName, kept across launches as a JSON file under
    /// the app's data directory. An entry may be written under one T and read under another
    /// (e.g. written as object, read as User), so the stored form does not depend on T; the
    /// stored value's own type is kept too, so that reading as object gives back what was stored
    /// (a DateTime stays a DateTime). A missing entry reads as default(T); posting null clears it.
    /// </summary>
    public static class CacheServices<T>
    {
        public static async Task<T> GetDataAsync(DataTableName table)
        {
            var entry = await CacheStore.ReadAsync(table).ConfigureAwait(false);
            if (entry == null)
                return default;

            try
            {
                // The stored type is used when T can hold it (T is object, an interface, a base).
                var storedType = entry.Type == null ? null : Type.GetType(entry.Type);
                var readType = storedType != null && typeof(T).IsAssignableFrom(storedType) ? storedType : typeof(T);

                var value = entry.Value == null || entry.Value.Type == JTokenType.Null
                    ? null
                    : entry.Value.ToObject(readType, CacheStore.Serializer);
                return value == null ? default : (T)value;
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidCastException || ex is ArgumentException)
            {
                // An entry that no longer fits the type asked for counts as missing.
                return default;
            }
        }

        public static Task PostDataAsync(T data, DataTableName table)
        {
            object value = data;
            if (value == null)
                return CacheStore.DeleteAsync(table);

            var entry = new CacheEntry
            {
                Type = value.GetType().AssemblyQualifiedName,
                Value = JToken.FromObject(value, CacheStore.Serializer)
            };
            return CacheStore.WriteAsync(table, entry);
        }

        public static Task RemoveDataAsync(DataTableName table) => CacheStore.DeleteAsync(table);
    }

    /// <summary>
    /// What one cache file holds: the stored value's type and the value.
    /// </summary>
    class CacheEntry
    {
        public string Type { get; set; }
        public JToken Value { get; set; }
    }

    /// <summary>
    /// The files behind CacheServices, one per table, written one at a time.
    /// </summary>
    static class CacheStore
    {
        static readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            Converters = { new CultureInfoConverter() }
        });

        static string PathOf(DataTableName table)
        {
            var directory = Path.Combine(FileSystem.AppDataDirectory, "Cache");
            Directory.CreateDirectory(directory);
            return Path.Combine(directory, table + ".json");
        }

        internal static async Task<CacheEntry> ReadAsync(DataTableName table)
        {
            await gate.WaitAsync().ConfigureAwait(false);
            try
            {
                var path = PathOf(table);
                if (!File.Exists(path))
                    return null;

                string json;
                using (var reader = new StreamReader(path))
                    json = await reader.ReadToEndAsync().ConfigureAwait(false);

                try
                {
                    return JsonConvert.DeserializeObject<CacheEntry>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                }
                catch (JsonException)
                {
                    // A damaged file counts as missing.
                    return null;
                }
            }
            finally
            {
                gate.Release();
            }
        }

        internal static async Task WriteAsync(DataTableName table, CacheEntry entry)
        {
            var json = JsonConvert.SerializeObject(entry);
            await gate.WaitAsync().ConfigureAwait(false);
            try
            {
                var path = PathOf(table);
                var temp = path + ".tmp";
                using (var writer = new StreamWriter(temp, false))
                    await writer.WriteAsync(json).ConfigureAwait(false);
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(temp, path);
            }
            finally
            {
                gate.Release();
            }
        }

        internal static async Task DeleteAsync(DataTableName table)
        {
            await gate.WaitAsync().ConfigureAwait(false);
            try
            {
                var path = PathOf(table);
                if (File.Exists(path))
                    File.Delete(path);
            }
            finally
            {
                gate.Release();
            }
        }
    }

    /// <summary>
    /// A CultureInfo is stored as its name.
    /// </summary>
    class CultureInfoConverter : JsonConverter<CultureInfo>
    {
        public override void WriteJson(JsonWriter writer, CultureInfo value, JsonSerializer serializer)
            => writer.WriteValue(value.Name);

        public override CultureInfo ReadJson(JsonReader reader, Type objectType, CultureInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
            => reader.Value == null ? null : CultureInfo.GetCultureInfo((string)reader.Value);
    }
}

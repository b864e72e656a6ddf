/*
 * Checks that the app's cache writes each value to a JSON file under the app data folder and can
 * read it back. The constructor saves the bytes of every table file the tests touch, or notes that
 * the file was absent, and Dispose puts each one back, so the shared folder ends up as it was
 * found. One test writes through the current statics. It then loads a second copy of the app
 * assembly with statics of its own and reads through that copy by reflection, so the values can
 * only come from disk. The other test writes a value as object, reads it back as other types, and
 * checks that null and removal clear a table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Loader;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Xamarin.Essentials;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// DisableParallelization stops this collection from running alongside any other collection,
    /// which keeps other tests out of the cache folder while these tests change it and put it back.
    /// </summary>
    [CollectionDefinition("cache", DisableParallelization = true)]
    public class CacheCollection { }

    // The cache writes under FileSystem.AppDataDirectory, one folder for the whole run that the
    // app's own tests use too: these tests run alone and put back the entries they touch.
    [Collection("cache")]
    public class CacheServicesTests : IDisposable
    {
        /// <summary>
        /// These names must match the tables the tests write; a table written but not listed here
        /// would stay changed after the test.
        /// </summary>
        static readonly string[] tables = { "AppLaunches", "CurrentThreadLanguage", "LastAppReviewPrompt", "FavouriteProviders", "PromoTrend" };
        /// <summary>
        /// A null value records that the file did not exist, so Dispose deletes the file instead of
        /// rewriting it.
        /// </summary>
        readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();

        /// <summary>
        /// The file for a table is Cache/&lt;table&gt;.json under the app data directory; the
        /// File.Exists check in the first test relies on this layout.
        /// </summary>
        static string PathOf(string table) => Path.Combine(FileSystem.AppDataDirectory, "Cache", table + ".json");

        public CacheServicesTests()
        {
            // xUnit creates a new class instance for each test, so the snapshot is taken again
            // before every test.
            foreach (var table in tables)
                saved[table] = File.Exists(PathOf(table)) ? File.ReadAllBytes(PathOf(table)) : null;
        }

        public void Dispose()
        {
            foreach (var entry in saved)
            {
                // Restore the saved bytes where a file existed; otherwise remove any file the test
                // created.
                if (entry.Value != null)
                    File.WriteAllBytes(PathOf(entry.Key), entry.Value);
                else if (File.Exists(PathOf(entry.Key)))
                    File.Delete(PathOf(entry.Key));
            }
        }

        [Fact]
        public async Task A_value_posted_is_read_back_by_a_cache_loaded_anew()
        {
            await CacheServices<int>.PostDataAsync(7, DataTableName.AppLaunches);
            await CacheServices<CultureInfo>.PostDataAsync(CultureInfo.GetCultureInfo("fr"), DataTableName.CurrentThreadLanguage);
            var prompt = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);
            await CacheServices<DateTime>.PostDataAsync(prompt, DataTableName.LastAppReviewPrompt);

            // Confirms that the write reached disk before the second copy of the assembly tries to
            // read it.
            Assert.True(File.Exists(PathOf("AppLaunches")));

            // A second copy of the app's assembly, with statics of its own, as on the next launch.
            var context = new AssemblyLoadContext("next-launch", isCollectible: true);
            try
            {
                // LoadFromAssemblyPath in a separate context gives a distinct Assembly, so
                // CacheServices starts with empty statics; the NotSame assert proves the copy is
                // not the one already loaded.
                var app = context.LoadFromAssemblyPath(typeof(DataTableName).Assembly.Location);
                Assert.NotSame(typeof(DataTableName).Assembly, app);
                // The types must come from the loaded copy, because the enum and the generic type
                // of this context are not the same types as those in the other context.
                var table = app.GetType(typeof(DataTableName).FullName);
                var cache = app.GetType("Bridario.MobileApp.Client.Infrastructure.Cache.Services.CacheServices`1");

                async Task<object> Read<T>(string name)
                {
                    // The table value is parsed against the other copy's enum. The result is
                    // awaited as a plain Task and its Result property is read by reflection,
                    // because the closed Task type is only known at run time.
                    var task = (Task)cache.MakeGenericType(typeof(T)).GetMethod("GetDataAsync").Invoke(null, new[] { Enum.Parse(table, name) });
                    await task;
                    return task.GetType().GetProperty("Result").GetValue(task);
                }

                Assert.Equal(7, await Read<int?>("AppLaunches"));
                Assert.Equal("fr", ((CultureInfo)await Read<CultureInfo>("CurrentThreadLanguage")).Name);
                // Read as object, the app casts it to DateTime.
                var read = await Read<object>("LastAppReviewPrompt");
                // A value read as object must come back as a real DateTime, with the same value
                // and its Local kind kept.
                Assert.IsType<DateTime>(read);
                Assert.Equal(prompt, (DateTime)read);
                Assert.Equal(DateTimeKind.Local, ((DateTime)read).Kind);
            }
            finally
            {
                // Unload lets the collectible context be freed; it runs in finally so that a
                // failed assert still releases the context.
                context.Unload();
            }
        }

        /// <summary>
        /// A Guid, a string and a nullable DateTime give the round-trip through JSON more than
        /// plain numbers to handle.
        /// </summary>
        public class Item
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public DateTime? When { get; set; }
        }

        [Fact]
        public async Task Written_as_object_read_as_the_type_and_null_clears()
        {
            var id = Guid.NewGuid();
            // The list is typed as object so that it is written through CacheServices<object>,
            // while the reads below use the concrete types.
            object list = new List<Item> { new Item { Id = id, Name = "a", When = new DateTime(2023, 1, 2, 3, 4, 5, DateTimeKind.Utc) } };
            await CacheServices<object>.PostDataAsync(list, DataTableName.FavouriteProviders);

            // The same stored entry is read as List<Item> and then as IEnumerable<Item>, so the
            // stored form must not depend on the type used to write it.
            var asList = await CacheServices<List<Item>>.GetDataAsync(DataTableName.FavouriteProviders);
            Assert.Equal(id, asList[0].Id);
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 5, DateTimeKind.Utc), asList[0].When);
            var asEnumerable = await CacheServices<IEnumerable<Item>>.GetDataAsync(DataTableName.FavouriteProviders);
            Assert.Single(asEnumerable);

            // Posting null through the same table is expected to clear it, so a later read gives
            // null.
            await CacheServices<object>.PostDataAsync(null, DataTableName.FavouriteProviders);
            Assert.Null(await CacheServices<List<Item>>.GetDataAsync(DataTableName.FavouriteProviders));

            await CacheServices<object>.PostDataAsync(list, DataTableName.FavouriteProviders);
            // The entry is written again first, so that the null read below shows RemoveDataAsync
            // cleared it.
            await CacheServices<object>.RemoveDataAsync(DataTableName.FavouriteProviders);
            Assert.Null(await CacheServices<List<Item>>.GetDataAsync(DataTableName.FavouriteProviders));
            // PromoTrend is never written here; read as int?, it must give null and not 0.
            Assert.Null(await CacheServices<int?>.GetDataAsync(DataTableName.PromoTrend));
        }
    }
}

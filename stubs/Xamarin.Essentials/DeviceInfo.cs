// Stand-in for Xamarin.Essentials DeviceInfo (the package's netstandard build throws or answers
// Unknown here): platform and idiom are those the host gave Xamarin.Forms; the device's maker,
// model and name are the entry (host) assembly and this machine.
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        static Assembly EntryAssembly => Assembly.GetEntryAssembly() ?? typeof(DeviceInfo).Assembly;

        public static string Manufacturer =>
            EntryAssembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company is string company && company.Length > 0
                ? company
                : EntryAssembly.GetName().Name;

        public static string Model => EntryAssembly.GetName().Name;

        public static string Name => Environment.MachineName;

        /// <summary>
        /// The operating system version of the machine running the host, not of a phone as in
        /// Xamarin.Essentials.
        /// </summary>
        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static DevicePlatform Platform => new DevicePlatform(Device.RuntimePlatform);

        public static DeviceIdiom Idiom => new DeviceIdiom(Device.Idiom.ToString());
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        public DevicePlatform(string devicePlatform) => name = string.IsNullOrEmpty(devicePlatform) ? "Unknown" : devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform(Device.Android);

        public bool Equals(DevicePlatform other) => string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => name ?? "Unknown";

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;

        public DeviceIdiom(string deviceIdiom) => name = string.IsNullOrEmpty(deviceIdiom) ? "Unknown" : deviceIdiom;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom(nameof(TargetIdiom.Phone));

        public bool Equals(DeviceIdiom other) => string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => name ?? "Unknown";

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }
}

// Stand-in for the Windows Runtime's system services: Launcher prints the URI it would open,
// cryptography goes through System.Security.Cryptography, device and user information comes from
// this machine. Only what this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>
        /// Always reports true, although nothing is launched; the platform's result says whether an
        /// app was actually started for the URI.
        /// </summary>
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            Console.WriteLine("Launcher: " + uri.OriginalString);
            return AsyncOperation<bool>.From(true);
        }
    }
}

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        public static IReadOnlyList<string> Languages
        {
            get
            {
                // Gives a single tag, the current UI culture, or en-US when that culture has an
                // empty name, as the invariant culture does; the platform lists every language the
                // user has chosen, in order.
                string name = CultureInfo.CurrentUICulture.Name;
                return new[] { string.IsNullOrEmpty(name) ? "en-US" : name };
            }
        }
    }

    public static class AdvertisingManager
    {
        /// <summary>Empty: the user has not allowed an advertising id.</summary>
        public static string AdvertisingId { get { return ""; } }
    }
}

namespace Windows.Globalization
{
    public sealed class Language
    {
        public Language(string languageTag) { LanguageTag = languageTag; }
        public string LanguageTag { get; private set; }
    }
}

namespace Windows.Networking.Connectivity
{
    public sealed class NetworkAdapter
    {
        public uint IanaInterfaceType { get; internal set; }
    }

    public sealed class ConnectionProfile
    {
        public NetworkAdapter NetworkAdapter { get; internal set; }
    }

    public static class NetworkInformation
    {
        /// <summary>No profile: the stand-in knows nothing of the connection.</summary>
        public static ConnectionProfile GetInternetConnectionProfile() { return null; }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        /// <summary>
        /// The manufacturer is always empty here, unlike the platform, which reports the device
        /// maker.
        /// </summary>
        public string SystemManufacturer { get { return ""; } }
        public string SystemProductName { get { return Environment.MachineName; } }
        public string OperatingSystem { get { return RuntimeInformation.OSDescription; } }
        /// <summary>
        /// The id is an MD5 of the UTF-8 machine name, so it stays the same while the machine name
        /// does and changes if the machine is renamed, unlike the platform's fixed per-device id.
        /// </summary>
        public Guid Id { get { return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))); } }
    }
}

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8, Utf16LE, Utf16BE }

    public static class CryptographicBuffer
    {
        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            Encoding enc = encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8 : encoding == BinaryStringEncoding.Utf16LE ? Encoding.Unicode : Encoding.BigEndianUnicode;
            return new Windows.Storage.Streams.Buffer(enc.GetBytes(value));
        }

        public static IBuffer CreateFromByteArray(byte[] value) { return new Windows.Storage.Streams.Buffer((byte[])value.Clone()); }
        public static string EncodeToHexString(IBuffer buffer) { return Convert.ToHexString(buffer.ToArray()).ToLowerInvariant(); }
        public static string EncodeToBase64String(IBuffer buffer) { return Convert.ToBase64String(buffer.ToArray()); }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Sha1 { get { return "SHA1"; } }
    }

    public sealed class HashAlgorithmProvider
    {
        private readonly HashAlgorithmName name;
        private HashAlgorithmProvider(string algorithm) { name = new HashAlgorithmName(algorithm.ToUpperInvariant()); }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm) { return new HashAlgorithmProvider(algorithm); }

        public IBuffer HashData(IBuffer data)
        {
            using (var hash = IncrementalHash.CreateHash(name))
            {
                hash.AppendData(data.ToArray());
                return new Windows.Storage.Streams.Buffer(hash.GetHashAndReset());
            }
        }
    }
}

namespace Windows.ApplicationModel.Store
{
    /// <summary>The store as seen by an app nobody has paid for: no licences, every purchase
    /// NotPurchased, a listing of the app's catalogue. Only a test's own call may add a licence.</summary>
    public static class CurrentApp
    {
        private static readonly LicenseInformation license = new LicenseInformation();

        /// <summary>The app's products in the store: Remove Ads and the diamond packs.</summary>
        private static readonly Dictionary<string, ProductListing> catalogue = new[]
        {
            new ProductListing { ProductId = "removeAds", Name = "Remove Ads", FormattedPrice = "$1.99" },
            new ProductListing { ProductId = "dia500.0", Name = "500 Diamonds", FormattedPrice = "$0.99" },
            new ProductListing { ProductId = "dia1000.0", Name = "1000 Diamonds", FormattedPrice = "$1.49" },
            new ProductListing { ProductId = "dia2500.0", Name = "2500 Diamonds", FormattedPrice = "$2.99" },
            new ProductListing { ProductId = "dia5000.0", Name = "5000 Diamonds", FormattedPrice = "$4.99" },
            new ProductListing { ProductId = "dia10000.0", Name = "10000 Diamonds", FormattedPrice = "$7.99" },
        }.ToDictionary(p => p.ProductId);

        /// <summary>A side-loaded app has no store id.</summary>
        public static Guid AppId { get { return Guid.Empty; } }
        public static LicenseInformation LicenseInformation { get { return license; } }

        public static IAsyncOperation<PurchaseResults> RequestProductPurchaseAsync(string productId)
        {
            Console.WriteLine("Store: purchase of " + productId + " not completed");
            return AsyncOperation<PurchaseResults>.From(new PurchaseResults { Status = ProductPurchaseStatus.NotPurchased });
        }

        public static IAsyncOperation<ListingInformation> LoadListingInformationAsync()
        {
            return AsyncOperation<ListingInformation>.From(new ListingInformation { ProductListings = catalogue });
        }

        internal static void AddLicenseForTest(string productId)
        {
            license.licenses[productId] = new ProductLicense { ProductId = productId };
            license.RaiseLicenseChanged();
        }
    }

    public delegate void LicenseChangedEventHandler();

    public sealed class LicenseInformation
    {
        internal readonly Dictionary<string, ProductLicense> licenses = new Dictionary<string, ProductLicense>();
        public IReadOnlyDictionary<string, ProductLicense> ProductLicenses { get { return licenses; } }
        public event LicenseChangedEventHandler LicenseChanged;
        internal void RaiseLicenseChanged() { if (LicenseChanged != null) LicenseChanged(); }
    }

    public sealed class ProductLicense
    {
        public string ProductId { get; internal set; }
    }

    public enum ProductPurchaseStatus { Succeeded, AlreadyPurchased, NotFulfilled, NotPurchased }

    public sealed class PurchaseResults
    {
        public ProductPurchaseStatus Status { get; internal set; }
    }

    public sealed class ListingInformation
    {
        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; internal set; }
    }

    public sealed class ProductListing
    {
        public string FormattedPrice { get; internal set; }
        public string Name { get; internal set; }
        public string ProductId { get; internal set; }
    }
}

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewOrientation { Landscape, Portrait }

    public sealed class ApplicationView
    {
        public static ApplicationView GetForCurrentView() { return new ApplicationView(); }

        public ApplicationViewOrientation Orientation
        {
            get
            {
                var b = Windows.UI.Xaml.Window.Current.Bounds;
                return b.Width >= b.Height ? ApplicationViewOrientation.Landscape : ApplicationViewOrientation.Portrait;
            }
        }
    }
}

namespace Windows.Graphics.Display
{
    public sealed class DisplayInformation
    {
        public static DisplayInformation GetForCurrentView() { return new DisplayInformation(); }
        /// <summary>
        /// Always 96, whatever the screen; the platform reports the monitor's measured horizontal
        /// DPI.
        /// </summary>
        public float RawDpiX { get { return 96f; } }
    }
}

// Namespaces the project names in its using lines and takes nothing from.
namespace Windows.Graphics { internal static class Namespace { } }
namespace Windows.Data.Json { internal static class Namespace { } }
namespace Windows.Storage.Compression { internal static class Namespace { } }

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        public IBuffer Id { get; internal set; }
    }

    public static class HardwareIdentification
    {
        /// <summary>A token that identifies this machine.</summary>
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce)
        {
            // The nonce is ignored and Id holds only the UTF-8 bytes of the machine name, unlike
            // the platform's token, whose Id is built from the hardware's components and which
            // also carries a signature.
            return new HardwareToken { Id = new Windows.Storage.Streams.Buffer(Encoding.UTF8.GetBytes(Environment.MachineName)) };
        }
    }
}

namespace Windows.ApplicationModel
{
    public sealed class PackageVersion
    {
        public ushort Major { get; internal set; }
        public ushort Minor { get; internal set; }
        public ushort Build { get; internal set; }
        public ushort Revision { get; internal set; }
    }

    public sealed class PackageId
    {
        public string FamilyName { get; internal set; }
        public PackageVersion Version { get; internal set; }
    }

    /// <summary>The program as an installed package: its name, its version, its base directory.</summary>
    public sealed class Package
    {
        private static Package current;

        public static Package Current
        {
            get
            {
                if (current == null)
                {
                    var name = global::System.Reflection.Assembly.GetEntryAssembly()?.GetName();
                    var v = name?.Version ?? new Version(1, 0, 0, 0);
                    current = new Package
                    {
                        Id = new PackageId { FamilyName = name?.Name ?? "app", Version = new PackageVersion { Major = (ushort)v.Major, Minor = (ushort)v.Minor, Build = (ushort)v.Build, Revision = (ushort)v.Revision } },
                        InstalledLocation = new Windows.Storage.StorageFolder(AppContext.BaseDirectory)
                    };
                }
                return current;
            }
        }

        public PackageId Id { get; private set; }
        public Windows.Storage.StorageFolder InstalledLocation { get; private set; }
    }
}

namespace Windows.UI.StartScreen { internal static class Namespace { } }

// Stand-in for Windows.Storage: the app's local and roaming folders are directories and LocalSettings
// is a JSON file, all under one root folder (WINRT_APPDATA, else the user's local application data).
// StorageFolder takes '\' as a separator as WinRT does. Only what this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.Storage;
using Windows.Foundation.Collections;

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition { Always, Existing }
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }
    public enum StorageDeleteOption { Default, PermanentDelete }

    public sealed class ApplicationData
    {
        private static ApplicationData current;

        public static ApplicationData Current
        {
            get { return current ?? (current = new ApplicationData()); }
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("WINRT_APPDATA");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WinRT", AppDomain.CurrentDomain.FriendlyName);
                return root;
            }
        }

        public StorageFolder LocalFolder { get { return new StorageFolder(Path.Combine(Root, "LocalState")); } }
        public StorageFolder RoamingFolder { get { return new StorageFolder(Path.Combine(Root, "RoamingState")); } }

        /// <summary>Read from the settings file at each call, so that it is what was last saved.</summary>
        public ApplicationDataContainer LocalSettings
        {
            // A fresh container is loaded at each call, so two reads give separate objects and a
            // value set through one is not seen by the other, unlike WinRT, where LocalSettings is
            // one shared container.
            get { return ApplicationDataContainer.Load(global::System.IO.Path.Combine(Root, "settings.json")); }
        }
    }

    /// <summary>A settings container; every change of a value is written to the settings file at once.</summary>
    public sealed class ApplicationDataContainer
    {
        internal string file;
        private readonly ApplicationDataContainer root;
        private readonly Dictionary<string, ApplicationDataContainer> containers = new Dictionary<string, ApplicationDataContainer>();

        private ApplicationDataContainer(ApplicationDataContainer root)
        {
            this.root = root ?? this;
            Values = new PropertySet(this.root);
        }

        public PropertySet Values { get; private set; }
        public IReadOnlyDictionary<string, ApplicationDataContainer> Containers { get { return containers; } }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            ApplicationDataContainer container;
            if (!containers.TryGetValue(name, out container))
            {
                if (disposition == ApplicationDataCreateDisposition.Existing)
                    throw new KeyNotFoundException(name);
                container = new ApplicationDataContainer(root);
                containers[name] = container;
                root.Save();
            }
            return container;
        }

        private static readonly object fileLock = new object();

        internal static ApplicationDataContainer Load(string file)
        {
            var settings = new ApplicationDataContainer(null) { file = file };
            lock (fileLock)
            if (File.Exists(file))
            {
                var json = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                settings.Values.Fill(json["values"].AsObject());
                foreach (var c in json["containers"].AsObject())
                {
                    var container = new ApplicationDataContainer(settings);
                    container.Values.Fill(c.Value.AsObject());
                    settings.containers[c.Key] = container;
                }
            }
            return settings;
        }

        internal void Save()
        {
            var containersJson = new JsonObject();
            foreach (var c in containers)
                containersJson[c.Key] = PropertySet.Encode(c.Value.Values);
            var json = new JsonObject { ["values"] = PropertySet.Encode(Values), ["containers"] = containersJson };
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            lock (fileLock)
            {
                File.WriteAllText(file + ".tmp", json.ToJsonString());
                File.Move(file + ".tmp", file, true);
            }
        }
    }

    /// <summary>A dictionary whose indexer gives null for a missing key.</summary>
    public class ApplicationDataCompositeValue : Dictionary<string, object>
    {
        public new virtual object this[string key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Windows.Foundation.Collections
{
    public sealed class PropertySet : ApplicationDataCompositeValue
    {
        private readonly ApplicationDataContainer owner;
        internal PropertySet(ApplicationDataContainer owner) { this.owner = owner; }

        public override object this[string key]
        {
            get { return base[key]; }
            set { base[key] = value; owner.Save(); }
        }

        internal void Fill(JsonObject json)
        {
            foreach (var kv in json)
                base[kv.Key] = Decode(kv.Value);
        }

        internal static JsonObject Encode(IDictionary<string, object> values)
        {
            var json = new JsonObject();
            foreach (var kv in values)
            {
                if (kv.Value == null)
                    json[kv.Key] = null;
                else if (kv.Value is ApplicationDataCompositeValue composite)
                    json[kv.Key] = new JsonObject { ["composite"] = Encode(composite) };
                else
                    json[kv.Key] = new JsonObject { ["type"] = kv.Value.GetType().FullName, ["value"] = Convert.ToString(kv.Value, CultureInfo.InvariantCulture) };
            }
            return json;
        }

        private static object Decode(JsonNode node)
        {
            if (node == null)
                return null;
            if (node["composite"] != null)
            {
                var composite = new ApplicationDataCompositeValue();
                foreach (var kv in node["composite"].AsObject())
                    composite[kv.Key] = Decode(kv.Value);
                return composite;
            }
            Type type = Type.GetType((string)node["type"]);
            string value = (string)node["value"];
            if (type == typeof(Guid))
                return Guid.Parse(value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace Windows.Storage
{
    public sealed class StorageFolder
    {
        public StorageFolder(string path) { Path = path; }
        public string Path { get; private set; }

        private string full(string name) { return global::System.IO.Path.Combine(Path, name.Replace('\\', global::System.IO.Path.DirectorySeparatorChar)); }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            string file = full(name);
            if (!File.Exists(file))
                return new AsyncOperation<StorageFile>(Task.FromException<StorageFile>(new FileNotFoundException(file)));
            return AsyncOperation<StorageFile>.From(new StorageFile(file));
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string name, CreationCollisionOption option)
        {
            string file = full(name);
            Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(file));
            // Only ReplaceExisting empties an existing file; GenerateUniqueName and FailIfExists
            // behave as OpenIfExists here, whereas WinRT picks a new name or fails when the file
            // already exists.
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(file))
                File.WriteAllBytes(file, new byte[0]);
            return AsyncOperation<StorageFile>.From(new StorageFile(file));
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }
        public string Path { get; private set; }

        public IAsyncOperation<IRandomAccessStream> OpenReadAsync()
        {
            // The file is opened before this returns, so an error such as a missing file is thrown
            // here rather than through the returned operation, as WinRT reports it.
            return AsyncOperation<IRandomAccessStream>.From(new RandomAccessStream(File.OpenRead(Path)));
        }

        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            // The option is not consulted, and File.Delete raises no error when the file is
            // already gone, whereas WinRT's DeleteAsync fails when the file does not exist.
            File.Delete(Path);
            return AsyncOperation<bool>.From(true);
        }
    }
}

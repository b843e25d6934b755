// Replacement for Realm .NET (Realms, not served for net10.0): objects kept in memory per type and per file path (all
// instances on one path share the same live objects), persisted on each committed write transaction as JSON encrypted
// with the configured 64-byte key (AES-256-CBC with its first half, HMAC-SHA256 with its second half).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Exceptions;

namespace Realms
{
    /// <summary>
    /// Properties of these objects are plain properties here, so setting one outside a write
    /// transaction does not throw, unlike Realm.
    /// </summary>
    public class RealmObject { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IndexedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }

    public class RealmConfiguration
    {
        // Folder that relative database paths are placed in; the device host sets it.
        public static string DefaultDirectory { get; set; } = Environment.CurrentDirectory;

        private readonly string _path;

        public RealmConfiguration(string optionalPath = null) => _path = optionalPath ?? "default.realm";

        public string DatabasePath => Path.GetFullPath(Path.Combine(DefaultDirectory, _path));

        /// <summary>
        /// Any key length is accepted here, unlike Realm, which requires a 64-byte key; Encrypt and
        /// Decrypt use the first 32 bytes as the AES key and the rest as the HMAC key.
        /// </summary>
        public byte[] EncryptionKey { get; set; }
    }

    public sealed class Transaction : IDisposable
    {
        private Realm _realm;

        internal Transaction(Realm realm) => _realm = realm;

        public void Commit() => End(true);

        // Not committed: every change made since BeginWrite is undone.
        public void Dispose() => End(false);

        private void End(bool commit)
        {
            var realm = _realm;
            _realm = null;
            realm?.EndWrite(commit);
        }
    }

    public sealed class Realm : IDisposable
    {
        private static readonly Dictionary<string, RealmStore> Stores = new Dictionary<string, RealmStore>();
        private readonly RealmStore _store;
        private Transaction _transaction;

        private Realm(RealmStore store) => _store = store;

        /// <summary>
        /// An instance may be used from any thread here, unlike Realm, which confines an instance
        /// to the thread that opened it.
        /// </summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            var path = config.DatabasePath;
            lock (Stores)
            {
                if (!Stores.TryGetValue(path, out var store))
                {
                    store = RealmStore.Open(path, config.EncryptionKey);
                    Stores[path] = store;
                }
                else if (!store.HasKey(config.EncryptionKey))
                {
                    throw new RealmFileAccessErrorException($"Unable to open a realm at path '{path}': the encryption key does not match.");
                }

                return new Realm(store);
            }
        }

        public static void DeleteRealm(RealmConfiguration config)
        {
            var path = config.DatabasePath;
            lock (Stores)
            {
                Stores.Remove(path);
                if (File.Exists(path))
                    File.Delete(path);
            }
        }

        /// <summary>
        /// The result is a copy of the table taken at the call, unlike Realm, whose query results
        /// are live and show later writes.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_store.Sync)
            {
                return _store.Table(typeof(T)).Cast<T>().ToList().AsQueryable();
            }
        }

        public T Find<T>(long? primaryKey) where T : RealmObject => FindByKey<T>(primaryKey);

        public T Find<T>(string primaryKey) where T : RealmObject => FindByKey<T>(primaryKey);

        private T FindByKey<T>(object key) where T : RealmObject
        {
            var pk = RealmStore.PrimaryKey(typeof(T)) ?? throw new InvalidOperationException($"{typeof(T).Name} has no primary key.");
            lock (_store.Sync)
            {
                return (T)_store.Table(typeof(T)).FirstOrDefault(o => RealmStore.SameKey(pk.GetValue(o), key));
            }
        }

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        public Transaction BeginWrite()
        {
            if (_transaction != null || Monitor.IsEntered(_store.WriteSync))
                throw new RealmInvalidTransactionException("The Realm is already in a write transaction.");
            Monitor.Enter(_store.WriteSync);
            _store.TakeSnapshot();
            return _transaction = new Transaction(this);
        }

        internal void EndWrite(bool commit)
        {
            try
            {
                if (commit)
                    _store.Save();
                else
                    _store.RestoreSnapshot();
            }
            catch
            {
                _store.RestoreSnapshot();
                throw;
            }
            finally
            {
                _transaction = null;
                Monitor.Exit(_store.WriteSync);
            }
        }

        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            CheckInTransaction();
            var type = obj.GetType();
            var pk = RealmStore.PrimaryKey(type);
            lock (_store.Sync)
            {
                var table = _store.Table(type);
                if (table.Contains(obj))
                    return obj;
                if (pk != null)
                {
                    var key = pk.GetValue(obj);
                    var existing = table.FirstOrDefault(o => RealmStore.SameKey(pk.GetValue(o), key));
                    if (existing != null)
                    {
                        if (!update)
                            throw new RealmDuplicatePrimaryKeyValueException($"{type.Name}: an object with primary key '{key}' already exists.");
                        // The stored (live) object takes the new values.
                        foreach (var p in RealmStore.Properties(type))
                            p.SetValue(existing, p.GetValue(obj));
                        return (T)existing;
                    }
                }

                table.Add(obj);
                return obj;
            }
        }

        /// <summary>
        /// An object not in its table is silently ignored here, unlike Realm, which throws when
        /// asked to remove an unmanaged object.
        /// </summary>
        public void Remove(RealmObject obj)
        {
            CheckInTransaction();
            lock (_store.Sync)
            {
                _store.Table(obj.GetType()).Remove(obj);
            }
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            CheckInTransaction();
            lock (_store.Sync)
            {
                _store.Table(typeof(T)).Clear();
            }
        }

        private void CheckInTransaction()
        {
            if (_transaction == null)
                throw new RealmInvalidTransactionException("Cannot modify managed objects outside a write transaction.");
        }

        /// <summary>
        /// Only a pending transaction is rolled back; the instance stays usable afterwards, unlike
        /// Realm, where using a disposed instance throws.
        /// </summary>
        public void Dispose()
        {
            _transaction?.Dispose();
        }
    }

    internal sealed class RealmStore
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        private static readonly Dictionary<Type, PropertyInfo[]> PropertyCache = new Dictionary<Type, PropertyInfo[]>();

        internal readonly object Sync = new object();
        internal readonly object WriteSync = new object();
        private readonly string _path;
        private readonly byte[] _key;
        private Dictionary<Type, List<RealmObject>> _tables = new Dictionary<Type, List<RealmObject>>();
        private readonly Dictionary<string, JToken> _unknownTables = new Dictionary<string, JToken>();
        private Dictionary<Type, List<RealmObject>> _snapshotTables;
        private List<(RealmObject Obj, object[] Values)> _snapshotValues;

        private RealmStore(string path, byte[] key)
        {
            _path = path;
            _key = key?.ToArray();
        }

        internal bool HasKey(byte[] key) => key == null ? _key == null : _key != null && key.SequenceEqual(_key);

        internal List<RealmObject> Table(Type type)
        {
            if (!_tables.TryGetValue(type, out var table))
                _tables[type] = table = new List<RealmObject>();
            return table;
        }

        internal static PropertyInfo[] Properties(Type type)
        {
            lock (PropertyCache)
            {
                if (!PropertyCache.TryGetValue(type, out var props))
                    PropertyCache[type] = props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToArray();
                return props;
            }
        }

        internal static PropertyInfo PrimaryKey(Type type) => Properties(type).FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));

        internal static bool SameKey(object stored, object key)
        {
            if (stored == null || key == null)
                return stored == null && key == null;
            if (stored is string s)
                return key is string k && s == k;
            return !(key is string) && Convert.ToInt64(stored) == Convert.ToInt64(key);
        }

        internal static RealmStore Open(string path, byte[] key)
        {
            var store = new RealmStore(path, key);
            if (!File.Exists(path))
                return store;

            JObject root;
            try
            {
                root = JObject.Parse(Decrypt(File.ReadAllBytes(path), key));
            }
            catch (Exception ex) when (!(ex is RealmFileAccessErrorException))
            {
                throw new RealmFileAccessErrorException($"Unable to open a realm at path '{path}': {ex.Message}");
            }

            foreach (var table in root.Properties())
            {
                var type = FindType(table.Name);
                if (type == null)
                {
                    store._unknownTables[table.Name] = table.Value;
                    continue;
                }

                store._tables[type] = table.Value.Select(o => (RealmObject)o.ToObject(type, Serializer)).ToList();
            }

            return store;
        }

        private static Type FindType(string name)
        {
            var type = Type.GetType(name, false);
            if (type != null)
                return type;
            var fullName = name.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        }

        internal void TakeSnapshot()
        {
            lock (Sync)
            {
                _snapshotTables = _tables.ToDictionary(t => t.Key, t => t.Value.ToList());
                _snapshotValues = _tables.SelectMany(t => t.Value)
                    .Select(o => (o, Properties(o.GetType()).Select(p => p.GetValue(o)).ToArray())).ToList();
            }
        }

        internal void RestoreSnapshot()
        {
            lock (Sync)
            {
                _tables = _snapshotTables;
                foreach (var (obj, values) in _snapshotValues)
                {
                    var props = Properties(obj.GetType());
                    for (var i = 0; i < props.Length; i++)
                        props[i].SetValue(obj, values[i]);
                }
            }
        }

        internal void Save()
        {
            var root = new JObject();
            lock (Sync)
            {
                foreach (var table in _unknownTables)
                    root[table.Key] = table.Value;
                foreach (var table in _tables)
                    root[$"{table.Key.FullName}, {table.Key.Assembly.GetName().Name}"] = JArray.FromObject(table.Value, Serializer);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var temp = _path + ".tmp";
            File.WriteAllBytes(temp, Encrypt(root.ToString(Formatting.None), _key));
            File.Move(temp, _path, true);
        }

        private static byte[] Encrypt(string json, byte[] key)
        {
            var plain = Encoding.UTF8.GetBytes(json);
            if (key == null)
                return plain;
            using (var aes = Aes.Create())
            {
                aes.Key = key.Take(32).ToArray();
                aes.GenerateIV();
                var data = aes.IV.Concat(aes.EncryptCbc(plain, aes.IV)).ToArray();
                return data.Concat(HMACSHA256.HashData(key.Skip(32).ToArray(), data)).ToArray();
            }
        }

        private static string Decrypt(byte[] file, byte[] key)
        {
            if (key == null)
                return Encoding.UTF8.GetString(file);
            const int ivLength = 16, macLength = 32;
            if (file.Length < ivLength + macLength)
                throw new RealmFileAccessErrorException("Realm file is not encrypted with this key.");
            var data = file.Take(file.Length - macLength).ToArray();
            var mac = HMACSHA256.HashData(key.Skip(32).ToArray(), data);
            if (!CryptographicOperations.FixedTimeEquals(mac, file.Skip(data.Length).ToArray()))
                throw new RealmFileAccessErrorException("Realm file decryption failed: wrong encryption key or corrupt file.");
            using (var aes = Aes.Create())
            {
                aes.Key = key.Take(32).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(ivLength).ToArray(), data.Take(ivLength).ToArray()));
            }
        }
    }
}

namespace Realms.Exceptions
{
    public class RealmException : Exception
    {
        public RealmException(string message) : base(message) { }
    }

    public class RealmFileAccessErrorException : RealmException
    {
        public RealmFileAccessErrorException(string message) : base(message) { }
    }

    public class RealmDuplicatePrimaryKeyValueException : RealmException
    {
        public RealmDuplicatePrimaryKeyValueException(string message) : base(message) { }
    }

    public class RealmInvalidTransactionException : RealmException
    {
        public RealmInvalidTransactionException(string message) : base(message) { }
    }
}

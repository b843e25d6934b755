/*
 * Keeps one encrypted local Realm database file behind a singleton that is created on first use.
 * The constructor builds the encryption key, then opens and closes the file once to check that it
 * can be read. If that fails with a file-access error, the file is deleted and the check runs one
 * more time. Every public operation opens its own Realm instance from the shared configuration,
 * does its work (writes inside one transaction) and disposes the instance in finally. Exceptions
 * are swallowed and become a neutral result: 0, false, default(T) or nothing.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Realms;
using System.Linq;
using System.Linq.Expressions;
using MvvmCross;
using MvvmCross.Logging;
using Realms.Exceptions;
using ZentaTo.Customer.Core.Business;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Database;

namespace ZentaTo.Customer.Core.Services.Database
{
    public class RealmDatabaseServices
    {
        private IMvxLog _logger;
        private static RealmDatabaseServices _instance;

        private string _errorText = "Local database {0} exception";

        /// <summary>
        /// Shared by every call. The constructor sets its EncryptionKey before any other method can
        /// open it, so every later GetInstance uses the same key.
        /// </summary>
        private RealmConfiguration _config = new RealmConfiguration("zentato.realm");

        private RealmDatabaseServices()
        {
            _logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<RealmDatabaseServices>();
            // A false result means the open failed. If the cause was a file-access error, the file
            // has already been deleted, so the second call creates a fresh file with the same key.
            // The second result is not checked.
            if (!ConstructLocalDatabase())
                ConstructLocalDatabase();
        }

        public static RealmDatabaseServices Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RealmDatabaseServices();
                }

                return _instance;
            }
        }

        public Realm GetRealm()
        {
            return Realm.GetInstance(_config);
        }

        /// <summary>
        /// Returns true when an instance opens with the current key. That instance is disposed at
        /// once, because it only proves that the file can be opened.
        /// </summary>
        private bool ConstructLocalDatabase()
        {
            try
            {
                _config.EncryptionKey = GetKey();
                var config = Realm.GetInstance(_config);
                config.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                // Only a file-access error deletes the file, and all stored rows go with it. Any
                // other exception leaves the file in place.
                if (ex is RealmFileAccessErrorException)
                    Realm.DeleteRealm(_config);
                return false;
            }
        }

        /// <summary>
        /// Returns the stored key, or makes a new random one on first run; Realm encryption needs a
        /// 64-byte key. For example, 64 bytes encode to an 88-character Base64 string, and
        /// FromBase64String turns that string back into the same 64 bytes on later launches.
        /// </summary>
        private byte[] GetKey()
        {
            if (string.IsNullOrEmpty(Settings.DatabaseEncryptionKey))
            {
                var provider = new RNGCryptoServiceProvider();
                var key = new byte[64];
                provider.GetBytes(key);
                // The key is saved before it is returned, because the file can only be reopened
                // with the key it was written with.
                Settings.DatabaseEncryptionKey = Convert.ToBase64String(key);
                return key;
            }

            return Convert.FromBase64String(Settings.DatabaseEncryptionKey);
        }

        /// <summary>
        /// Counts every row of T when where is null, otherwise only the matching rows. Any
        /// exception yields 0, so a result of 0 can mean an empty table or a failed read.
        /// </summary>
        public int Count<T>(Expression<Func<T, bool>> where = null) where T : RealmObject, new()
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                return where == null ? realm.All<T>().Count() : realm.All<T>().Where(where).Count();
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// Writes the list in one transaction; with delete (the default) it replaces the stored
        /// rows of T.
        /// </summary>
        public void Add<T>(List<T> ins, bool delete = true) where T : RealmObject, new() => AddObject<T>(ins, delete);

        /// <summary>
        /// Adds one object and keeps the other rows of T.
        /// </summary>
        public void Add<T>(T ins) where T : RealmObject, new() => AddObject<T>(ins, false);

        /// <summary>
        /// Shared body of both Add overloads; ins is either a List&lt;T&gt; or a single T. A list
        /// is written in one transaction, so the optional RemoveAll and every item are committed
        /// together or not at all. An empty list returns before the transaction, so delete=true
        /// keeps the stored rows instead of clearing them. Exceptions, including a failed cast of
        /// ins, are swallowed, and a transaction disposed without Commit writes nothing.
        /// </summary>
        private void AddObject<T>(object ins, bool delete) where T : RealmObject, new()
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);

                if (ins is List<T> inss)
                {
                    if (!inss.Any())
                        return;

                    using (var transaction = realm.BeginWrite())
                    {
                        if (delete)
                            realm.RemoveAll<T>();

                        foreach (var t in inss)
                        {
                            // With update false, adding an object whose primary key already exists
                            // throws, which abandons the whole list. After RemoveAll, such a clash
                            // can only come from two items inside the list itself.
                            realm.Add(t, false);
                        }

                        transaction.Commit();
                    }
                }
                else
                {
                    var t = (T)ins;
                    using (var transaction = realm.BeginWrite())
                    {
                        if (delete)
                            realm.RemoveAll<T>();

                        realm.Add(t, false);
                        transaction.Commit();
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// Removes every row of T in one transaction. Any failure is ignored.
        /// </summary>
        public void Delete<T>() where T : RealmObject, new()
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                using (var transaction = realm.BeginWrite())
                {
                    realm.RemoveAll<T>();
                    transaction.Commit();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// Looks the row up by its integer primary key. Returns true both when the row was removed
        /// and when no row had that id; returns false only on an exception.
        /// </summary>
        public bool Delete<T>(int id) where T : RealmObject, new()
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                var obj = realm.Find<T>((long?)id);

                if (obj != null)
                {
                    using (var transaction = realm.BeginWrite())
                    {
                        realm.Remove(obj);
                        transaction.Commit();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// All removals share one transaction. Ids with no matching row are skipped. An exception
        /// on any id also undoes the removals already made for earlier ids, and the method returns
        /// false. An empty array commits an empty transaction and returns true.
        /// </summary>
        public bool Delete<T>(int[] ids) where T : RealmObject, new()
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                using (var transaction = realm.BeginWrite())
                {
                    foreach (var i in ids)
                    {
                        var obj = realm.Find<T>((long?)i);

                        if (obj != null)
                        {
                            realm.Remove(obj);
                        }
                    }

                    transaction.Commit();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// Runs caller code against a fresh instance that is disposed right after the call. Realm
        /// objects read inside onAction belong to that closed instance, so they can't be used once
        /// the call returns.
        /// </summary>
        public void Execute(Action<Realm> onAction)
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                onAction(realm);
            }
            catch (Exception)
            {
            }
            finally
            {
                realm?.Dispose();
            }
        }

        /// <summary>
        /// Returns the callback's result, or default(T) if opening the instance or the callback
        /// throws. Returned Realm objects are tied to the disposed instance.
        /// </summary>
        public T Execute<T>(Func<Realm, T> onAction)
        {
            Realm realm = null;

            try
            {
                realm = Realm.GetInstance(_config);
                return onAction(realm);
            }
            catch (Exception)
            {
                return default(T);
            }
            finally
            {
                realm?.Dispose();
            }
        }
    }
}

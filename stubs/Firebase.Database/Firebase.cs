// Replacement for FirebaseDatabase.net (Firebase.Database, not served for net10.0): a Realtime Database client over its
// REST protocol. Reads are GET {url}{path}.json?auth=..&orderBy=..&equalTo=..&limitToFirst/limitToLast=..; AsObservable streams
// the same URL with Accept: text/event-stream, applies put/patch events to a local copy of the tree and emits one
// event per changed child, reconnecting after a dropped connection until the subscription is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Database.Query;
using Firebase.Database.Streaming;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseOptions
    {
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }
        public TimeSpan ReconnectDelay { get; set; } = TimeSpan.FromSeconds(2);
    }

    public class FirebaseClient
    {
        public FirebaseClient(string baseUrl, FirebaseOptions options = null)
        {
            BaseUrl = baseUrl.TrimEnd('/') + "/";
            Options = options ?? new FirebaseOptions();
        }

        public string BaseUrl { get; }
        public FirebaseOptions Options { get; }

        public ChildQuery Child(string resourceName) => new ChildQuery(this, resourceName, new KeyValuePair<string, string>[0]);
    }

    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }
        public T Object { get; }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(string requestUrl, string responseData, int statusCode)
            : base($"Firebase request to {requestUrl} failed ({statusCode}): {responseData}") => StatusCode = statusCode;

        public int StatusCode { get; }
    }
}

namespace Firebase.Database.Streaming
{
    public enum FirebaseEventType
    {
        InsertOrUpdate, Delete
    }

    public class FirebaseEvent<T> : FirebaseObject<T>
    {
        public FirebaseEvent(string key, T obj, FirebaseEventType eventType) : base(key, obj)
        {
            EventType = eventType;
        }

        public FirebaseEventType EventType { get; }
    }

    internal sealed class FirebaseSubscription<T> : IObservable<FirebaseEvent<T>>
    {
        private static readonly HttpClient StreamClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly FirebaseQuery _query;

        public FirebaseSubscription(FirebaseQuery query) => _query = query;

        public IDisposable Subscribe(IObserver<FirebaseEvent<T>> observer)
        {
            var cts = new CancellationTokenSource();
            Task.Run(() => RunAsync(observer, cts.Token));
            return new Subscription(cts);
        }

        private async Task RunAsync(IObserver<FirebaseEvent<T>> observer, CancellationToken ct)
        {
            JToken tree = null;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var url = await _query.BuildUrlAsync().ConfigureAwait(false);
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
                        using (var response = await StreamClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
                        {
                            var status = (int)response.StatusCode;
                            if (status >= 400 && status < 500)
                            {
                                // Denied or bad request: retrying will not help.
                                observer.OnError(new FirebaseException(url, await response.Content.ReadAsStringAsync().ConfigureAwait(false), status));
                                return;
                            }

                            response.EnsureSuccessStatusCode();
                            using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync(ct).ConfigureAwait(false)))
                            {
                                string eventName = null;
                                var data = new StringBuilder();
                                string line;
                                while ((line = await reader.ReadLineAsync(ct).ConfigureAwait(false)) != null)
                                {
                                    if (line.StartsWith("event:"))
                                    {
                                        eventName = line.Substring(6).Trim();
                                    }
                                    else if (line.StartsWith("data:"))
                                    {
                                        data.Append(data.Length > 0 ? "\n" : "").Append(line.Substring(5).TrimStart());
                                    }
                                    else if (line.Length == 0 && eventName != null)
                                    {
                                        if (eventName == "cancel")
                                        {
                                            // The REST stream's cancel event carries no HTTP
                                            // status, so every cancel is reported here with the
                                            // fixed code 401, whatever the server's reason.
                                            observer.OnError(new FirebaseException(url, data.ToString(), 401));
                                            return;
                                        }

                                        if (eventName == "auth_revoked")
                                            break;
                                        if (eventName == "put" || eventName == "patch")
                                            tree = Apply(tree, eventName == "patch", JObject.Parse(data.ToString()), observer);
                                        eventName = null;
                                        data.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception)
                {
                    // Connection failed or dropped: reconnect below.
                }

                try
                {
                    await Task.Delay(_query.Client.Options.ReconnectDelay, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        private JToken Apply(JToken tree, bool patch, JObject message, IObserver<FirebaseEvent<T>> observer)
        {
            var segments = ((string)message["path"] ?? "/").Split('/', StringSplitOptions.RemoveEmptyEntries);
            var data = message["data"];
            var changed = new HashSet<string>();
            if (segments.Length > 0)
                changed.Add(segments[0]);
            else if (patch)
                changed.UnionWith(((data as JObject)?.Properties() ?? Enumerable.Empty<JProperty>()).Select(p => p.Name));
            else
                changed.UnionWith(Children(tree).Concat(Children(AsObject(data))).Select(p => p.Name));

            if (patch && data is JObject values)
            {
                foreach (var p in values.Properties().ToList())
                    tree = SetAt(tree, segments.Append(p.Name).ToArray(), p.Value);
            }
            else
            {
                tree = SetAt(tree, segments, data);
            }

            if (tree != null && !(tree is JObject) && segments.Length == 0)
            {
                // The query points at a single value rather than at a node with children.
                Emit(observer, _query.Key, tree);
                return tree;
            }

            foreach (var key in changed)
                Emit(observer, key, (tree as JObject)?[key]);
            return tree;
        }

        private static IEnumerable<JProperty> Children(JToken tree) => (tree as JObject)?.Properties() ?? Enumerable.Empty<JProperty>();

        // Firebase sends nodes with integer keys as arrays; they are kept as objects keyed by index.
        private static JToken AsObject(JToken token)
        {
            if (!(token is JArray array))
                return token;
            var obj = new JObject();
            for (var i = 0; i < array.Count; i++)
                if (array[i].Type != JTokenType.Null)
                    obj[i.ToString()] = array[i];
            return obj;
        }

        private static JToken SetAt(JToken tree, string[] segments, JToken value)
        {
            if (segments.Length == 0)
                return value == null || value.Type == JTokenType.Null ? null : AsObject(value.DeepClone());
            var node = AsObject(tree) as JObject ?? new JObject();
            var child = SetAt(node[segments[0]], segments.Skip(1).ToArray(), value);
            if (child == null)
                node.Remove(segments[0]);
            else
                node[segments[0]] = child;
            return node.HasValues ? node : null;
        }

        private static void Emit(IObserver<FirebaseEvent<T>> observer, string key, JToken value)
        {
            try
            {
                observer.OnNext(value == null
                    ? new FirebaseEvent<T>(key, default, FirebaseEventType.Delete)
                    : new FirebaseEvent<T>(key, FirebaseQuery.Convert<T>(value), FirebaseEventType.InsertOrUpdate));
            }
            catch (Exception)
            {
                // A failing observer does not stop the stream.
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly CancellationTokenSource _cts;

            public Subscription(CancellationTokenSource cts) => _cts = cts;

            public void Dispose() => _cts.Cancel();
        }
    }
}

namespace Firebase.Database.Query
{
    public class FirebaseQuery
    {
        private static readonly HttpClient Http = new HttpClient();
        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        private readonly KeyValuePair<string, string>[] _parameters;

        internal FirebaseQuery(FirebaseClient client, string path, KeyValuePair<string, string>[] parameters)
        {
            Client = client;
            Path = path.Trim('/');
            _parameters = parameters;
        }

        public FirebaseClient Client { get; }
        internal string Path { get; }
        internal string Key => Path.Split('/').Last();

        public FirebaseQuery OrderByKey() => With("orderBy", "\"$key\"");
        public FirebaseQuery OrderBy(string propertyName) => With("orderBy", JsonConvert.ToString(propertyName));
        public FirebaseQuery LimitToFirst(int count) => With("limitToFirst", count.ToString());
        public FirebaseQuery LimitToLast(int count) => With("limitToLast", count.ToString());
        public FirebaseQuery EqualTo(string value) => With("equalTo", JsonConvert.ToString(value));

        private FirebaseQuery With(string name, string value) =>
            new FirebaseQuery(Client, Path, _parameters.Append(new KeyValuePair<string, string>(name, value)).ToArray());

        public async Task<string> BuildUrlAsync()
        {
            var parameters = _parameters.AsEnumerable();
            var factory = Client.Options.AuthTokenAsyncFactory;
            if (factory != null)
                parameters = parameters.Prepend(new KeyValuePair<string, string>("auth", await factory().ConfigureAwait(false)));
            var query = string.Join("&", parameters.Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value)}"));
            return $"{Client.BaseUrl}{Path}.json" + (query.Length > 0 ? "?" + query : "");
        }

        internal static T Convert<T>(JToken token) => JsonConvert.DeserializeObject<T>(token.ToString(Formatting.None), JsonSettings);

        private async Task<JToken> GetAsync()
        {
            var url = await BuildUrlAsync().ConfigureAwait(false);
            using (var response = await Http.GetAsync(url).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new FirebaseException(url, body, (int)response.StatusCode);
                using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
                    return JToken.ReadFrom(reader);
            }
        }

        public async Task<T> OnceSingleAsync<T>()
        {
            var token = await GetAsync().ConfigureAwait(false);
            return token.Type == JTokenType.Null ? default : Convert<T>(token);
        }

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            var token = await GetAsync().ConfigureAwait(false);
            IEnumerable<KeyValuePair<string, JToken>> children = token is JObject obj
                ? obj.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value))
                : token is JArray array
                    ? array.Select((v, i) => new KeyValuePair<string, JToken>(i.ToString(), v))
                    : Enumerable.Empty<KeyValuePair<string, JToken>>();
            return children.Where(c => c.Value.Type != JTokenType.Null)
                .Select(c => new FirebaseObject<T>(c.Key, Convert<T>(c.Value))).ToList();
        }

        public IObservable<FirebaseEvent<T>> AsObservable<T>() => new FirebaseSubscription<T>(this);
    }

    public class ChildQuery : FirebaseQuery
    {
        internal ChildQuery(FirebaseClient client, string path, KeyValuePair<string, string>[] parameters) : base(client, path, parameters)
        {
        }

        public ChildQuery Child(string path) => new ChildQuery(Client, Path + "/" + path.Trim('/'), new KeyValuePair<string, string>[0]);
    }
}

// Stand-in for the Firebase Realtime Database REST protocol (not available here): GET {path}.json with orderBy /
// equalTo (on keys) / limitToFirst / limitToLast, PUT / PATCH / POST / DELETE writes, and Accept: text/event-stream
// streams that send "put" / "patch" events (data {"path", "data"}) and keep-alive events, as the app's database client
// expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZentaTo.Backend
{
    public static class Rtdb
    {
        private static readonly object Sync = new object();
        private static readonly List<(string[] Path, Channel<string> Events)> Streams = new List<(string[], Channel<string>)>();
        private static JObject _root = new JObject();

        public static void Load(JObject tree)
        {
            lock (Sync)
                _root = tree ?? new JObject();
        }

        public static async Task Handle(HttpContext ctx, State s)
        {
            if (s == null)
            {
                ctx.Response.StatusCode = 503;
                return;
            }
            var raw = Uri.UnescapeDataString(ctx.Request.Path.Value);
            var path = raw.Substring(0, raw.Length - ".json".Length).Split('/', StringSplitOptions.RemoveEmptyEntries);
            var method = ctx.Request.Method;

            if (method == "GET" && ctx.Request.Headers["Accept"].ToString().Contains("text/event-stream"))
            {
                await Stream(ctx, path);
                return;
            }

            string body = null;
            if (method != "GET" && method != "DELETE")
            {
                using (var reader = new StreamReader(ctx.Request.Body))
                    body = await reader.ReadToEndAsync();
            }

            JToken result;
            try
            {
                result = method switch
                {
                    "GET" => Query(Get(path), ctx.Request.Query),
                    "PUT" => Write(path, JToken.Parse(body), false),
                    "PATCH" => Write(path, JToken.Parse(body), true),
                    "POST" => Push(path, JToken.Parse(body)),
                    "DELETE" => Write(path, JValue.CreateNull(), false),
                    _ => throw new InvalidOperationException("Method not allowed")
                };
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.WriteAsync(new JObject { ["error"] = e.Message }.ToString(Formatting.None));
                return;
            }

            Program.Print($"[rtdb] {method} /{string.Join("/", path)}{ctx.Request.QueryString}");
            if (ctx.Request.Query["print"] == "silent")
            {
                ctx.Response.StatusCode = 204;
                return;
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync((result ?? JValue.CreateNull()).ToString(Formatting.None));
        }

        private static JToken Get(string[] path)
        {
            lock (Sync)
            {
                JToken node = _root;
                foreach (var key in path)
                    node = (node as JObject)?[key];
                return node?.DeepClone();
            }
        }

        /// <summary>orderBy ("$key", "$value" or a child name, JSON-quoted) with equalTo (on keys) and limitToFirst / limitToLast.</summary>
        private static JToken Query(JToken value, IQueryCollection query)
        {
            if (!(value is JObject obj) || (!query.ContainsKey("orderBy") && !query.ContainsKey("limitToFirst") && !query.ContainsKey("limitToLast")))
                return value;
            var orderBy = query.ContainsKey("orderBy") ? JToken.Parse(query["orderBy"].ToString()).ToString() : "$key";
            IEnumerable<JProperty> children = orderBy == "$key"
                ? obj.Properties().OrderBy(p => p.Name, KeyComparer.Instance)
                : obj.Properties().OrderBy(p => orderBy == "$value" ? p.Value : (p.Value as JObject)?.SelectToken(orderBy.Replace('/', '.')), ValueComparer.Instance).ThenBy(p => p.Name, KeyComparer.Instance);
            var list = children.ToList();
            if (orderBy == "$key" && query.ContainsKey("equalTo"))
            {
                var key = JToken.Parse(query["equalTo"].ToString()).ToString();
                list = list.Where(p => p.Name == key).ToList();
            }
            if (int.TryParse(query["limitToFirst"], out var first))
                list = list.Take(first).ToList();
            if (int.TryParse(query["limitToLast"], out var last))
                list = list.Skip(Math.Max(0, list.Count - last)).ToList();
            return new JObject(list.Select(p => new JProperty(p.Name, p.Value)));
        }

        private static JToken Push(string[] path, JToken value)
        {
            var key = "-" + DateTime.UtcNow.Ticks.ToString("x") + Guid.NewGuid().ToString("N").Substring(0, 6);
            Write(path.Concat(new[] { key }).ToArray(), value, false);
            return new JObject { ["name"] = key };
        }

        /// <summary>Sets (or, with merge, patches) the value at path, then tells every stream that sees the change.</summary>
        public static JToken Write(string[] path, JToken value, bool merge)
        {
            lock (Sync)
            {
                if (merge)
                {
                    foreach (var child in ((JObject)value).Properties())
                        Set(path.Concat(child.Name.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray(), child.Value);
                }
                else
                {
                    Set(path, value);
                }
                foreach (var stream in Streams)
                {
                    if (stream.Path.Length <= path.Length && stream.Path.SequenceEqual(path.Take(stream.Path.Length)))
                    {
                        var relative = "/" + string.Join("/", path.Skip(stream.Path.Length));
                        stream.Events.Writer.TryWrite(Event(merge ? "patch" : "put", relative, value));
                    }
                    else if (path.Length < stream.Path.Length && path.SequenceEqual(stream.Path.Take(path.Length)))
                    {
                        stream.Events.Writer.TryWrite(Event("put", "/", At(stream.Path)));
                    }
                }
            }
            return value;
        }

        private static void Set(string[] path, JToken value)
        {
            if (path.Length == 0)
            {
                _root = value as JObject ?? new JObject();
                return;
            }
            var node = _root;
            foreach (var key in path.Take(path.Length - 1))
            {
                if (!(node[key] is JObject next))
                {
                    next = new JObject();
                    node[key] = next;
                }
                node = next;
            }
            if (value == null || value.Type == JTokenType.Null || (value is JObject o && !o.HasValues))
                node.Remove(path[path.Length - 1]);
            else
                node[path[path.Length - 1]] = value.DeepClone();
        }

        private static JToken At(string[] path)
        {
            JToken node = _root;
            foreach (var key in path)
                node = (node as JObject)?[key];
            return node?.DeepClone() ?? JValue.CreateNull();
        }

        private static string Event(string name, string path, JToken data) =>
            $"event: {name}\ndata: {new JObject { ["path"] = path, ["data"] = data ?? JValue.CreateNull() }.ToString(Formatting.None)}\n\n";

        private static async Task Stream(HttpContext ctx, string[] path)
        {
            var channel = Channel.CreateUnbounded<string>();
            lock (Sync)
            {
                channel.Writer.TryWrite(Event("put", "/", At(path)));
                Streams.Add((path, channel));
            }
            Program.Print($"[rtdb] stream opened /{string.Join("/", path)}");
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "text/event-stream";
            ctx.Response.Headers["Cache-Control"] = "no-cache";
            var aborted = ctx.RequestAborted;
            try
            {
                while (!aborted.IsCancellationRequested)
                {
                    string message;
                    using (var wait = CancellationTokenSource.CreateLinkedTokenSource(aborted))
                    {
                        wait.CancelAfter(TimeSpan.FromSeconds(30));
                        try
                        {
                            message = await channel.Reader.ReadAsync(wait.Token);
                        }
                        catch (OperationCanceledException) when (!aborted.IsCancellationRequested)
                        {
                            message = "event: keep-alive\ndata: null\n\n";
                        }
                    }
                    await ctx.Response.WriteAsync(message, aborted);
                    await ctx.Response.Body.FlushAsync(aborted);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (IOException)
            {
            }
            finally
            {
                lock (Sync)
                    Streams.RemoveAll(x => x.Events == channel);
            }
        }

        /// <summary>Database key order: keys that are 32-bit integers first (numerically), then the others as strings.</summary>
        private class KeyComparer : IComparer<string>
        {
            public static readonly KeyComparer Instance = new KeyComparer();

            public int Compare(string a, string b)
            {
                var ai = int.TryParse(a, out var x);
                var bi = int.TryParse(b, out var y);
                if (ai && bi)
                    return x.CompareTo(y);
                if (ai != bi)
                    return ai ? -1 : 1;
                return string.CompareOrdinal(a, b);
            }
        }

        /// <summary>Value order: null, false, true, numbers, strings, objects.</summary>
        private class ValueComparer : IComparer<JToken>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            private static int Rank(JToken t) => t == null || t.Type == JTokenType.Null ? 0
                : t.Type == JTokenType.Boolean ? ((bool)t ? 2 : 1)
                : t.Type == JTokenType.Integer || t.Type == JTokenType.Float ? 3
                : t.Type == JTokenType.String ? 4 : 5;

            public int Compare(JToken a, JToken b)
            {
                var ra = Rank(a);
                var rb = Rank(b);
                if (ra != rb)
                    return ra.CompareTo(rb);
                return ra == 3 ? ((double)a).CompareTo((double)b) : ra == 4 ? string.CompareOrdinal((string)a, (string)b) : 0;
            }
        }
    }
}

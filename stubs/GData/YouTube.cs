// Stands in for Google's GData client library, its YouTube part (namespaces Google.GData.YouTube and
// Google.YouTube): only the types and members that SolvaRex's TubeMgr.cs uses. YouTubeService does the
// real work over HTTPS against the stand-in server (stubs/server): ClientLogin sign-in at
// www.google.com, then Atom entries and feeds at the URLs the caller gives or at an entry's own links,
// signed with "Authorization: GoogleLogin auth=<token>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Extensions.MediaRss;
using Google.GData.YouTube;

namespace Google.GData.YouTube
{
    public class YouTubeService
    {
        readonly string app, devKey;
        string user, password, token;
        readonly HashSet<object> cancelled = new HashSet<object>();

        public GDataRequestFactory RequestFactory = new GDataRequestFactory();
        public event AsyncOperationCompletedEventHandler AsyncOperationCompleted;
        public event AsyncOperationProgressEventHandler AsyncOperationProgress;

        public YouTubeService(string applicationName, string clientId, string developerKey)
        {
            app = applicationName;
            devKey = developerKey;
        }

        public void setUserCredentials(string username, string password)
        {
            user = username;
            this.password = password;
            token = null;
        }

        public void SetAuthenticationToken(string token) => this.token = token;

        /// <summary>Posts the credentials to the sign-in service and keeps the token it answers;
        /// null, and no request, when no credentials are set (empty ones are asked like any others).</summary>
        public string QueryAuthenticationToken()
        {
            if (user == null) return null;
            HttpWebRequest r = Open("POST", "https://www.google.com/accounts/ClientLogin", false);
            r.ContentType = "application/x-www-form-urlencoded";
            Write(r, Encoding.UTF8.GetBytes("accountType=HOSTED_OR_GOOGLE&service=youtube&source=" + Uri.EscapeDataString(app ?? "") +
                "&Email=" + Uri.EscapeDataString(user) + "&Passwd=" + Uri.EscapeDataString(password ?? "")));
            try
            {
                return token = Regex.Match(Read(r), @"Auth=(\S+)").Groups[1].Value;
            }
            catch (GDataRequestException e) when (e.Code == 403)
            {
                throw new InvalidCredentialsException(e.Message);
            }
        }

        HttpWebRequest Open(string method, string uri, bool signIn = true)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.Create(uri);
            r.Method = method;
            r.Timeout = RequestFactory.Timeout;
            r.KeepAlive = RequestFactory.KeepAlive;
            r.Headers["GData-Version"] = "2";
            r.Headers["X-GData-Key"] = "key=" + devKey;
            string t = signIn ? token ?? QueryAuthenticationToken() : null;
            if (t != null) r.Headers["Authorization"] = "GoogleLogin auth=" + t;
            return r;
        }

        static void Write(HttpWebRequest r, byte[] body)
        {
            r.ContentLength = body.Length;
            using (Stream s = r.GetRequestStream()) s.Write(body, 0, body.Length);
        }

        static string Read(HttpWebRequest r)
        {
            try
            {
                using (WebResponse response = r.GetResponse())
                using (StreamReader s = new StreamReader(response.GetResponseStream())) return s.ReadToEnd();
            }
            catch (WebException e) when (e.Response is HttpWebResponse h)
            {
                using (h)
                using (StreamReader s = new StreamReader(h.GetResponseStream()))
                    throw new GDataRequestException((int)h.StatusCode, s.ReadToEnd(), e);
            }
        }

        /// <summary>One request, with an Atom entry or feed as body or none; answers the XML the server sent, or null.</summary>
        internal XElement Send(string method, string uri, XElement body)
        {
            HttpWebRequest r = Open(method, uri);
            if (body != null)
            {
                r.ContentType = "application/atom+xml; charset=UTF-8";
                Write(r, Encoding.UTF8.GetBytes(body.ToString(SaveOptions.DisableFormatting)));
            }
            string text = Read(r);
            return text.Length == 0 ? null : XElement.Parse(text);
        }

        /// <summary>Posts an entry; one with a MediaSource goes as multipart/related (the entry, then the
        /// file), reporting progress and stopping when its userData is cancelled.</summary>
        XElement Post(Uri uri, AtomEntry entry, object userData)
        {
            MediaFileSource media = (entry as YouTubeEntry)?.MediaSource;
            if (media == null) return Send("POST", uri.AbsoluteUri, entry.X);
            string boundary = Guid.NewGuid().ToString("N");
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Type: application/atom+xml; charset=UTF-8\r\n\r\n" +
                entry.X.ToString(SaveOptions.DisableFormatting) + "\r\n--" + boundary + "\r\nContent-Type: " + media.ContentType +
                "\r\nContent-Transfer-Encoding: binary\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            HttpWebRequest r = Open("POST", uri.AbsoluteUri);
            r.ContentType = "multipart/related; boundary=\"" + boundary + "\"";
            r.Headers["Slug"] = Path.GetFileName(media.Path);
            r.AllowWriteStreamBuffering = false;
            using (FileStream file = File.OpenRead(media.Path))
            {
                r.ContentLength = head.Length + file.Length + tail.Length;
                using (Stream s = r.GetRequestStream())
                {
                    s.Write(head, 0, head.Length);
                    byte[] buffer = new byte[65536];
                    int n, last = -1;
                    long sent = 0;
                    while ((n = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (cancelled)
                            if (cancelled.Contains(userData))
                            {
                                r.Abort();
                                throw new OperationCanceledException();
                            }
                        s.Write(buffer, 0, n);
                        int percent = (int)((sent += n) * 100 / file.Length);
                        if (percent != last) AsyncOperationProgress?.Invoke(this, new AsyncOperationProgressEventArgs(last = percent, userData));
                    }
                    s.Write(tail, 0, tail.Length);
                }
            }
            return XElement.Parse(Read(r));
        }

        internal T Wrap<T>(XElement x) where T : AtomEntry, new() => new T { X = x, Service = this };

        internal F Load<F, T>(string uri) where F : AtomFeed, new() where T : AtomEntry, new()
        {
            F feed = new F { X = Send("GET", uri, null) };
            feed.Entries.AddRange(feed.X.Elements(Ns.A + "entry").Select(Wrap<T>));
            return feed;
        }

        public YouTubeFeed Query(YouTubeQuery query) => Load<YouTubeFeed, YouTubeEntry>(query.Uri);
        public FriendsFeed GetFriends(YouTubeQuery query) => Load<FriendsFeed, FriendsEntry>(query.Uri);
        public MessageFeed GetMessages(YouTubeQuery query) => Load<MessageFeed, MessageEntry>(query.Uri);
        public AtomEntry Get(string uri) => Wrap<YouTubeEntry>(Send("GET", uri, null));
        public T Insert<T>(Uri uri, T entry) where T : AtomEntry, new() => Wrap<T>(Post(uri, entry, null));

        /// <summary>Inserts on a worker thread; AsyncOperationProgress reports an upload's percentage,
        /// AsyncOperationCompleted the new entry, the error, or the cancellation.</summary>
        public void InsertAsync(Uri uri, AtomEntry entry, object userData)
        {
            new Thread(() =>
            {
                AtomEntry result = null;
                Exception error = null;
                try
                {
                    XElement x = Post(uri, entry, userData);
                    result = (AtomEntry)Activator.CreateInstance(entry.GetType());
                    result.X = x;
                    result.Service = this;
                }
                catch (Exception e)
                {
                    error = e;
                }
                bool stopped;
                lock (cancelled) stopped = cancelled.Remove(userData);
                AsyncOperationCompleted?.Invoke(this, new AsyncOperationCompletedEventArgs(stopped ? null : result, stopped ? null : error, stopped, userData));
            }) { IsBackground = true }.Start();
        }

        public void CancelAsync(object userData)
        {
            lock (cancelled) cancelled.Add(userData);
        }
    }

    public class YouTubeQuery
    {
        internal readonly string Uri;
        public YouTubeQuery(string queryUri) { Uri = queryUri; }

        /// <summary>The subscriptions feed of a user, of the signed-in one for null.</summary>
        public static string CreateSubscriptionUri(string userName) =>
            "https://gdata.youtube.com/feeds/api/users/" + (userName ?? "default") + "/subscriptions";
    }

    public class YouTubeFeed : AtomFeed
    {
        /// <summary>Where new videos are posted; only the feed's owner gets it.</summary>
        public string Post => Ns.Link(X, "http://schemas.google.com/g/2005#post");
    }

    public class YouTubeEntry : AtomEntry
    {
        public MediaFileSource MediaSource;

        public MediaGroup Media
        {
            get => ExtensionElement.Wrap<MediaGroup>(X.Element(Ns.M + "group"));
            set
            {
                X.Elements(Ns.M + "group").Remove();
                X.Add(value.X);
            }
        }

        public bool Private
        {
            get => X.Element(Ns.M + "group")?.Element(Ns.Y + "private") != null;
            set
            {
                XElement group = Child(Ns.M + "group");
                group.Elements(Ns.Y + "private").Remove();
                if (value) group.Add(new XElement(Ns.Y + "private"));
            }
        }

        public string VideoId => (string)X.Descendants(Ns.Y + "videoid").FirstOrDefault();
        /// <summary>True while the video is not published; State then says why (name "processing",
        /// "failed" or "rejected", the text a reason).</summary>
        public bool IsDraft => (string)X.Element(Ns.App + "control")?.Element(Ns.App + "draft") == "yes";
        public ExtensionElement State => ExtensionElement.Wrap<ExtensionElement>(X.Element(Ns.App + "control")?.Element(Ns.Y + "state"));
    }

    public class MediaGroup : ExtensionElement
    {
        public MediaGroup() : base(Ns.M + "group") { }

        T Get<T>(string name) where T : ExtensionElement => Wrap<T>(X.Element(Ns.M + name));

        void Set(ExtensionElement value)
        {
            X.Elements(value.X.Name).Remove();
            X.Add(value.X);
        }

        public MediaTitle Title { get => Get<MediaTitle>("title"); set => Set(value); }
        public MediaDescription Description { get => Get<MediaDescription>("description"); set => Set(value); }
        public MediaKeywords Keywords { get => Get<MediaKeywords>("keywords"); set => Set(value); }
        public ExtList<MediaCategory> Categories => new ExtList<MediaCategory>(X, Ns.M + "category");
    }

    public class FriendsEntry : AtomEntry
    {
        public string UserName { get => (string)X.Element(Ns.Y + "username"); set => Child(Ns.Y + "username").Value = value; }
    }

    public class FriendsFeed : AtomFeed { }

    public class MessageEntry : AtomEntry { }

    public class MessageFeed : AtomFeed { }

    public class SubscriptionEntry : AtomEntry
    {
        public enum SubscriptionType { channel }
    }
}

namespace Google.YouTube
{
    public class YouTubeRequestSettings
    {
        internal readonly string App, Client, Key, User, Password;

        /// <summary>Settings for requests without sign-in.</summary>
        public YouTubeRequestSettings(string applicationName, string client, string developerKey)
        {
            App = applicationName;
            Client = client;
            Key = developerKey;
        }

        /// <summary>Settings for requests that sign in with these credentials.</summary>
        public YouTubeRequestSettings(string applicationName, string client, string developerKey, string userName, string passWord)
            : this(applicationName, client, developerKey)
        {
            User = userName;
            Password = passWord;
        }
    }

    public class YouTubeRequest
    {
        public YouTubeService Service { get; }

        public YouTubeRequest(YouTubeRequestSettings settings)
        {
            Service = new YouTubeService(settings.App, settings.Client, settings.Key);
            Service.setUserCredentials(settings.User, settings.Password);
        }

        public T Insert<T>(Uri uri, T entry) where T : AtomEntry, new() => Service.Insert(uri, entry);
        public T Retrieve<T>(Uri uri) where T : AtomEntry, new() => Service.Wrap<T>(Service.Send("GET", uri.AbsoluteUri, null));
        public T Update<T>(T entry) where T : AtomEntry, new() => Service.Wrap<T>(Service.Send("PUT", entry.EditUri.Content, entry.X));
        public void Delete<T>(T entry) where T : AtomEntry => entry.Delete();

        public Feed<Playlist> GetPlaylistsFeed(string user) =>
            Service.Load<Feed<Playlist>, Playlist>("https://gdata.youtube.com/feeds/api/users/" + user + "/playlists");

        public Feed<PlayListMember> GetPlaylist(Playlist playlist) => Service.Load<Feed<PlayListMember>, PlayListMember>(playlist.Content);
        public PlayListMember AddToPlaylist(Playlist playlist, PlayListMember member) => Service.Insert(new Uri(playlist.Content), member);

        /// <summary>Posts the entries, each with its BatchData, to the feed's batch link; every answered
        /// entry carries its own status.</summary>
        public Feed<T> Batch<T>(List<T> entries, Feed<T> feed) where T : AtomEntry, new()
        {
            XElement body = new XElement(Ns.A + "feed", entries.Select(e =>
            {
                XElement x = new XElement(e.X);
                x.Elements().Where(c => c.Name.Namespace == Ns.B).Remove();
                x.Add(new XElement(Ns.B + "id", e.BatchData.Id), new XElement(Ns.B + "operation", new XAttribute("type", e.BatchData.Type)));
                return x;
            }));
            Feed<T> result = new Feed<T> { X = Service.Send("POST", Ns.Link(feed.X, "http://schemas.google.com/g/2005#batch"), body) };
            foreach (XElement x in result.X.Elements(Ns.A + "entry"))
            {
                T entry = Service.Wrap<T>(x);
                XElement status = x.Element(Ns.B + "status");
                entry.BatchData = new GDataBatchEntryData
                {
                    Id = (string)x.Element(Ns.B + "id"),
                    Status = new GDataBatchStatus
                    {
                        Code = (int)status.Attribute("code"),
                        Reason = (string)status.Attribute("reason"),
                        Errors = status.Elements().Select(c => c.Value).ToList()
                    }
                };
                ((AtomFeed)result).Entries.Add(entry);
            }
            return result;
        }
    }

    public class Video : YouTubeEntry
    {
        public new string Title { get => Media.Title?.Value; set => Media.Title = new MediaTitle(value); }
        public string Description { get => Media.Description?.Value; set => Media.Description = new MediaDescription(value); }
        public string Keywords { get => Media.Keywords?.Value; set => Media.Keywords = new MediaKeywords(value); }
        public YouTubeEntry YouTubeEntry => this;
        public bool ReadOnly => EditUri == null;
    }

    public class Playlist : AtomEntry
    {
        public new string Title { get => base.Title.Text; set => base.Title.Text = value; }
        public new string Summary { get => base.Summary.Text; set => base.Summary.Text = value; }
        public int CountHint => (int?)X.Element(Ns.Y + "countHint") ?? 0;
        /// <summary>The playlist's member feed.</summary>
        internal string Content => (string)X.Element(Ns.A + "content")?.Attribute("src");
    }

    public class PlayListMember : YouTubeEntry { }

    public class Subscription : SubscriptionEntry
    {
        const string Scheme = "http://gdata.youtube.com/schemas/2007/subscriptiontypes.cat";

        IEnumerable<XElement> Kind() => X.Elements(Ns.A + "category").Where(c => (string)c.Attribute("scheme") == Scheme);

        public SubscriptionType Type
        {
            get => (SubscriptionType)Enum.Parse(typeof(SubscriptionType), (string)Kind().Single().Attribute("term"));
            set
            {
                Kind().Remove();
                Categories.Add(new AtomCategory(value.ToString(), Scheme));
            }
        }

        public string UserName { get => (string)X.Element(Ns.Y + "username"); set => Child(Ns.Y + "username").Value = value; }
    }
}

// Stands in for Google's GData client library (namespaces Google.GData.Client, Google.GData.Extensions
// and Google.GData.Extensions.MediaRss): only the types and members that SolvaRex's TubeMgr.cs uses.
// An entry or feed is kept as its Atom XML, as the stand-in server (stubs/server) sent it or as the
// caller built it, and is sent back as such; YouTube.cs holds the service that does the requests.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Google.GData.Extensions;
using Google.GData.YouTube;

namespace Google.GData.Client
{
    static class Ns
    {
        internal static readonly XNamespace A = "http://www.w3.org/2005/Atom", M = "http://search.yahoo.com/mrss/",
            Y = "http://gdata.youtube.com/schemas/2007", App = "http://www.w3.org/2007/app",
            Os = "http://a9.com/-/spec/opensearch/1.1/", B = "http://schemas.google.com/gdata/batch";

        internal static string Link(XElement x, string rel) =>
            x.Elements(A + "link").FirstOrDefault(l => (string)l.Attribute("rel") == rel)?.Attribute("href")?.Value;
    }

    /// <summary>The server answered with an error; the message is its status code and text.</summary>
    public class GDataRequestException : Exception
    {
        internal readonly int Code;
        internal GDataRequestException(int code, string text, Exception inner) : base(code + " " + text, inner) { Code = code; }
    }

    public class AuthenticationException : Exception
    {
        internal AuthenticationException(string message) : base(message) { }
    }

    /// <summary>The sign-in service refused the user name or password.</summary>
    public class InvalidCredentialsException : AuthenticationException
    {
        internal InvalidCredentialsException(string message) : base(message) { }
    }

    /// <summary>A token naming one asynchronous operation, for CancelAsync.</summary>
    public class UserState { }

    public class GDataRequestFactory
    {
        public int Timeout = 100000;
        public bool KeepAlive = true;
    }

    public class MediaFileSource
    {
        internal readonly string Path, ContentType;
        public MediaFileSource(string fileName, string contentType) { Path = fileName; ContentType = contentType; }
    }

    public delegate void AsyncOperationCompletedEventHandler(object sender, AsyncOperationCompletedEventArgs e);
    public delegate void AsyncOperationProgressEventHandler(object sender, AsyncOperationProgressEventArgs e);

    public class AsyncOperationCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal AsyncOperationCompletedEventArgs(AtomEntry entry, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) { Entry = entry; }
        public AtomEntry Entry { get; }
        /// <summary>Always null: the only asynchronous operation, an insert, answers an entry.</summary>
        public AtomFeed Feed => null;
    }

    public class AsyncOperationProgressEventArgs : ProgressChangedEventArgs
    {
        internal AsyncOperationProgressEventArgs(int percentage, object userState) : base(percentage, userState) { }
    }

    public class AtomUri
    {
        public readonly string Content;
        internal AtomUri(string content) { Content = content; }
    }

    public class AtomPerson
    {
        public string Name;
    }

    public class AtomTextConstruct : ExtensionElement
    {
        public string Text { get => Value; set => Value = value; }
    }

    public class AtomCategory : ExtensionElement
    {
        public AtomCategory(string term, string scheme) : base(Ns.A + "category", new XAttribute("term", term), new XAttribute("scheme", scheme)) { }
    }

    public class AtomEntry
    {
        internal XElement X = new XElement(Ns.A + "entry");
        internal YouTubeService Service;

        internal XElement Child(XName name)
        {
            XElement c = X.Element(name);
            if (c == null) X.Add(c = new XElement(name));
            return c;
        }

        AtomUri Uri(string rel) => Ns.Link(X, rel) is string href ? new AtomUri(href) : null;

        public AtomTextConstruct Title => ExtensionElement.Wrap<AtomTextConstruct>(Child(Ns.A + "title"));
        public AtomTextConstruct Summary => ExtensionElement.Wrap<AtomTextConstruct>(Child(Ns.A + "summary"));
        public string Id { get => (string)X.Element(Ns.A + "id"); set => Child(Ns.A + "id").Value = value; }
        public List<AtomPerson> Authors =>
            X.Elements(Ns.A + "author").Select(a => new AtomPerson { Name = (string)a.Element(Ns.A + "name") }).ToList();
        public AtomUri AlternateUri => Uri("alternate");
        /// <summary>Null when the signed-in user may not change the entry.</summary>
        public AtomUri EditUri => Uri("edit");
        public ExtList<AtomCategory> Categories => new ExtList<AtomCategory>(X, Ns.A + "category");
        /// <summary>Set on the entries of a batch answer, and read from those sent in a batch.</summary>
        public GDataBatchEntryData BatchData;

        public void Delete() => Service.Send("DELETE", EditUri.Content, null);
    }

    public class AtomFeed
    {
        internal XElement X;
        public List<AtomEntry> Entries = new List<AtomEntry>();
    }

    /// <summary>A feed of one kind of entry. The server sends a feed whole, so AutoPaging changes nothing.</summary>
    public class Feed<T> : AtomFeed where T : AtomEntry
    {
        public new IEnumerable<T> Entries => base.Entries.Cast<T>();
        public int TotalResults => (int?)X.Element(Ns.Os + "totalResults") ?? base.Entries.Count;
        public bool AutoPaging;
    }

    public enum GDataBatchOperationType { insert }

    public class GDataBatchEntryData
    {
        public string Id;
        public GDataBatchOperationType Type;
        public GDataBatchStatus Status;
    }

    public class GDataBatchStatus
    {
        public int Code;
        public string Reason;
        public List<string> Errors = new List<string>();
    }
}

namespace Google.GData.Extensions
{
    using Google.GData.Client;

    /// <summary>An XML element of an entry: its text and attributes.</summary>
    public class ExtensionElement
    {
        internal XElement X;

        internal ExtensionElement() { }
        internal ExtensionElement(XName name, params object[] content) { X = new XElement(name, content); }

        /// <summary>Wraps an element the entry already holds, without a constructor that makes a new one.</summary>
        internal static T Wrap<T>(XElement x) where T : ExtensionElement
        {
            if (x == null) return null;
            T t = (T)FormatterServices.GetUninitializedObject(typeof(T));
            t.X = x;
            return t;
        }

        public string Value { get => X.Value; set => X.Value = value ?? ""; }
        public Dictionary<string, string> Attributes => X.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
    }

    /// <summary>The elements of one name in a parent element; adding and removing change the parent.</summary>
    public class ExtList<T> : Collection<T> where T : ExtensionElement
    {
        readonly XElement parent;

        internal ExtList(XElement parent, XName name) : base(parent.Elements(name).Select(ExtensionElement.Wrap<T>).ToList())
        {
            this.parent = parent;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            parent.Add(item.X);
        }

        protected override void RemoveItem(int index)
        {
            this[index].X.Remove();
            base.RemoveItem(index);
        }
    }
}

namespace Google.GData.Extensions.MediaRss
{
    using Google.GData.Client;

    public class MediaTitle : ExtensionElement
    {
        public MediaTitle(string title) : base(Ns.M + "title", new XAttribute("type", "plain"), title) { }
    }

    public class MediaDescription : ExtensionElement
    {
        public MediaDescription(string description) : base(Ns.M + "description", new XAttribute("type", "plain"), description) { }
    }

    public class MediaKeywords : ExtensionElement
    {
        public MediaKeywords(string keywords) : base(Ns.M + "keywords", keywords) { }
    }

    public class MediaCategory : ExtensionElement
    {
        public MediaCategory(string category, string scheme) : base(Ns.M + "category", new XAttribute("scheme", scheme), category) { }
    }
}

#!/usr/bin/env python3
"""Stand-in for the network services the product talks to (see README, "Stand-ins").

One small server on Python's standard library. It listens on 127.0.0.1, port 80 and 443 (TLS, with
the certificate that stubs/start-standins.sh makes), and answers by the request's Host header, so
the programs keep their real URLs once that script has pointed these host names at this machine:

  www.updates.example        the product's update server: /update/<name> is served from stubs/updates/
  www.google.com             Google's sign-in: POST /accounts/ClientLogin (Email, Passwd) gives Auth=<token>
  gdata.youtube.com,         the YouTube GData API (Atom XML, "Authorization: GoogleLogin auth=<token>"):
  uploads.gdata.youtube.com    /feeds/api/users/<user>/uploads[/<id>], .../contacts[/<name>], .../inbox,
                               .../playlists, .../subscriptions, /feeds/api/playlists/<id>[/batch]
  i.ytimg.com                YouTube's thumbnails: /vi/<id>/{1,2,3,default}.jpg, cut from the upload by ffmpeg
  api.twitter.com            Twitter's POST /1/statuses/update.json (OAuth 1.0 PLAINTEXT signature)

Accounts come from accounts.txt beside this file. What the services keep (sign-in tokens, videos
and their files and thumbnails, contacts, inbox messages, playlists, subscriptions, tweets) lives
in the data folder (--data, default stubs/server/data): state.json, videos/, thumbs/.
"""
import argparse
import html
import json
import mmap
import os
import re
import secrets
import ssl
import subprocess
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
UPDATES = os.path.join(os.path.dirname(HERE), "updates")
API = "https://gdata.youtube.com/feeds/api/"
A, M, Y = "{http://www.w3.org/2005/Atom}", "{http://search.yahoo.com/mrss/}", "{http://gdata.youtube.com/schemas/2007}"
B = "{http://schemas.google.com/gdata/batch}"
NS = ('xmlns="http://www.w3.org/2005/Atom" xmlns:media="http://search.yahoo.com/mrss/" '
      'xmlns:yt="http://gdata.youtube.com/schemas/2007" xmlns:app="http://www.w3.org/2007/app" '
      'xmlns:openSearch="http://a9.com/-/spec/opensearch/1.1/" xmlns:batch="http://schemas.google.com/gdata/batch"')
ATOM = "application/atom+xml; charset=UTF-8"
DATA = None
YOUTUBE, TWITTER = {}, {}  # user -> password; (token, secret) -> name
STATE = {}
LOCK = threading.RLock()
e = html.escape


class Reply(Exception):
    """Raised to answer at once with a status and a text."""
    def __init__(self, code, text):
        super().__init__(text)
        self.code, self.text = code, text


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def host(self):
        return (self.headers.get("Host") or "").split(":")[0].lower()

    def reply(self, code, body=b"", ctype="text/plain; charset=utf-8", headers=None):
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def body(self, out=None):
        """Reads what is left of the request body, into out (a file) or returned."""
        parts = []
        while self.left > 0:
            chunk = self.rfile.read(min(self.left, 1 << 20))
            if not chunk:
                break
            self.left -= len(chunk)
            out.write(chunk) if out else parts.append(chunk)
        return b"".join(parts)

    def route(self):
        self.left = int(self.headers.get("Content-Length") or 0)
        site = SITES.get(self.host())
        try:
            try:
                if site is None:
                    raise Reply(404, "unknown host " + self.host())
                site(self)
            except Reply as r:
                self.body()
                self.reply(r.code, r.text)
        except (ConnectionError, ssl.SSLError):  # the client left, as a stopped upload does
            self.close_connection = True

    do_GET = do_POST = do_PUT = do_DELETE = do_HEAD = route


class TLSServer(ThreadingHTTPServer):
    context = None

    def finish_request(self, sock, addr):  # the handshake runs on the request's own thread
        try:
            tls = self.context.wrap_socket(sock, server_side=True)
        except OSError:  # a client that left during the handshake (the start script's port probe)
            return
        with tls:
            super().finish_request(tls, addr)


def save():
    with LOCK:
        with open(os.path.join(DATA, "state.json.tmp"), "w") as f:
            json.dump(STATE, f, indent=1)
        os.replace(os.path.join(DATA, "state.json.tmp"), os.path.join(DATA, "state.json"))


def updates_site(h):
    """www.updates.example: GET /update/<file> from stubs/updates/."""
    name = h.path.split("?")[0]
    if not name.startswith("/update/") or "/" in name[len("/update/"):]:
        return h.reply(404, "not found")
    path = os.path.join(UPDATES, name[len("/update/"):])
    if not os.path.isfile(path):
        return h.reply(404, "not found")
    with open(path, "rb") as f:
        h.reply(200, f.read(), "application/octet-stream")


def google_site(h):
    """www.google.com: ClientLogin; a known user and password get a token, others Error=BadAuthentication."""
    if h.command != "POST" or urlsplit(h.path).path != "/accounts/ClientLogin":
        raise Reply(404, "not found")
    form = parse_qs(h.body().decode("utf-8"))
    user = form.get("Email", [""])[0].split("@")[0].lower()
    if user not in YOUTUBE or YOUTUBE[user] != form.get("Passwd", [""])[0]:
        raise Reply(403, "Error=BadAuthentication\n")
    with LOCK:  # one token a user, kept across restarts
        token = next((t for t, u in STATE["tokens"].items() if u == user), None)
        if token is None:
            token = secrets.token_hex(16)
            STATE["tokens"][token] = user
            save()
    h.reply(200, "SID=%s\nLSID=%s\nAuth=%s\n" % (token, token, token))


def twitter_site(h):
    """api.twitter.com: POST /1/statuses/update.json signed with a known token and its secret."""
    if h.command != "POST" or urlsplit(h.path).path != "/1/statuses/update.json":
        raise Reply(404, "Sorry, that page does not exist")
    oauth = {k: unquote(v) for k, v in re.findall(r'(\w+)="([^"]*)"', h.headers.get("Authorization", ""))}
    secret = unquote(oauth.get("oauth_signature", "").partition("&")[2])
    name = TWITTER.get((oauth.get("oauth_token"), secret))
    status = parse_qs(h.body().decode("utf-8")).get("status", [""])[0]
    if name is None:
        raise Reply(401, "Could not authenticate you.")
    with LOCK:
        tweets = STATE["tweets"].setdefault(name, [])
        if status in tweets:
            raise Reply(403, "Status is a duplicate.")
        tweets.append(status)
        save()
    h.reply(200, json.dumps({"id": len(tweets), "text": status, "user": {"screen_name": name}}), "application/json")


def thumbs_site(h):
    """i.ytimg.com: /vi/<id>/<name>.jpg once processing has cut it."""
    m = re.fullmatch(r"/vi/([\w-]+)/(1|2|3|default)\.jpg", urlsplit(h.path).path)
    path = m and os.path.join(DATA, "thumbs", m.group(1), m.group(2) + ".jpg")
    if not path or not os.path.isfile(path):
        raise Reply(404, "not found")
    with open(path, "rb") as f:
        h.reply(200, f.read(), "image/jpeg")


# ---- YouTube: Atom rendering ----

def doc(x):
    """An entry or feed as a document, the namespaces declared on its root."""
    return '<?xml version="1.0" encoding="UTF-8"?>' + re.sub(r"^<(\w+)", r"<\1 " + NS, x, count=1)


def link(rel, href):
    return '<link rel="%s" href="%s"/>' % (rel, e(href))


def feed(h, entries, post=None, batch=None):
    links = (post and link("http://schemas.google.com/g/2005#post", post) or "") + \
            (batch and link("http://schemas.google.com/g/2005#batch", batch) or "")
    h.reply(200, doc("<feed><id>%s</id><openSearch:totalResults>%d</openSearch:totalResults>%s%s</feed>"
                     % (e(API + h.path[11:]), len(entries), links, "".join(entries))), ATOM)


def created(h, location, entry):
    h.reply(201, doc(entry), ATOM, {"Location": location})


def video_xml(vid, me):
    v = STATE["videos"][vid]
    edit = link("edit", API + "users/%s/uploads/%s" % (v["owner"], vid)) if me == v["owner"] else ""
    control = "" if v["state"] == "published" else \
        '<app:control><app:draft>yes</app:draft><yt:state name="%s">%s</yt:state></app:control>' % (v["state"], e(v["reason"]))
    return ('<entry><id>tag:youtube.com,2008:video:%s</id><title>%s</title><author><name>%s</name></author>%s%s%s'
            '<media:group><media:title type="plain">%s</media:title><media:description type="plain">%s</media:description>'
            '<media:keywords>%s</media:keywords><media:category scheme="http://gdata.youtube.com/schemas/2007/categories.cat">'
            '%s</media:category>%s<yt:videoid>%s</yt:videoid></media:group>%s</entry>') % (
        vid, e(v["title"]), v["owner"], link("alternate", "http://www.youtube.com/watch?v=" + vid), edit, control,
        e(v["title"]), e(v["description"]), e(v["keywords"]), e(v["category"]), "<yt:private/>" if v["private"] else "",
        vid, '<yt:accessControl action="list" permission="denied"/>' if v["unlisted"] else "")


def contact_xml(user, name):
    return ('<entry><id>%scontact:%s</id><title>%s</title><category scheme="http://gdata.youtube.com/schemas/2007/contact.cat" '
            'term="Friends"/><yt:username>%s</yt:username>%s</entry>') % (
        API, name, name, name, link("edit", API + "users/%s/contacts/%s" % (user, name)))


def message_xml(user, m):
    return '<entry><id>%smessage:%d</id><title>%s</title><summary>%s</summary><author><name>%s</name></author>%s</entry>' % (
        API, m["id"], e(m["title"]), e(m["summary"]), m["from"], link("alternate", "http://www.youtube.com/watch?v=" + m["video"]))


def playlist_xml(plid):
    p = STATE["playlists"][plid]
    return ('<entry><id>tag:youtube.com,2008:user:%s:playlist:%s</id><title>%s</title><summary>%s</summary>'
            '<author><name>%s</name></author><content type="application/atom+xml;type=feed" src="%splaylists/%s"/>%s'
            '<yt:countHint>%d</yt:countHint><yt:playlistId>%s</yt:playlistId></entry>') % (
        p["owner"], plid, e(p["title"]), e(p["summary"]), p["owner"], API, plid,
        link("edit", API + "users/%s/playlists/%s" % (p["owner"], plid)), len(p["videos"]), plid)


# ---- YouTube: requests ----

def parse(data):
    try:
        return ET.fromstring(data)
    except ET.ParseError as ex:
        raise Reply(400, "Invalid request body: %s" % ex)


def text(x, path):
    el = x.find(path)
    return (el.text or "") if el is not None else ""


def tail_id(s):  # "tag:youtube.com,2008:video:ID" or "ID" -> "ID"
    return (s or "").strip().rsplit(":", 1)[-1]


def video_meta(x):
    """Title, description, keywords, category and access from a video's Atom entry."""
    g = x.find(M + "group")
    g = g if g is not None else ET.Element("group")
    cats = [c.text or "" for c in g.findall(M + "category") if (c.get("scheme") or "").endswith("/categories.cat")]
    return {"title": text(g, M + "title"), "description": text(g, M + "description"), "keywords": text(g, M + "keywords"),
            "category": cats[0] if cats else "", "private": g.find(Y + "private") is not None,
            "unlisted": any(a.get("action") == "list" and a.get("permission") == "denied" for a in x.findall(Y + "accessControl"))}


def upload(h, user):
    """HttpUpload's multipart/related POST: the Atom entry, then the file. Parts may end lines with \\n or \\r\\n."""
    m = re.search(r'boundary="?([^";]+)', h.headers.get("Content-Type", ""))
    if not m:
        raise Reply(400, "Expected a multipart/related body")
    vid = secrets.token_urlsafe(8)
    os.makedirs(os.path.join(DATA, "videos"), exist_ok=True)
    raw, path = os.path.join(DATA, "videos", vid + ".upload"), os.path.join(DATA, "videos", vid)
    with open(raw, "wb") as f:
        h.body(f)
    done = False
    try:
        with open(raw, "rb") as f, mmap.mmap(f.fileno(), 0, access=mmap.ACCESS_READ) as mm, open(path, "wb") as out:
            sep, blank = b"--" + m.group(1).encode(), re.compile(rb"\r?\n\r?\n")
            first = mm.find(sep)
            second = mm.find(sep, first + len(sep))
            start, end = blank.search(mm, second).end(), mm.rfind(sep + b"--")
            if min(first, second, end) < 0:
                raise ValueError
            entry = parse(blank.split(mm[first + len(sep):second], 1)[1].strip())
            end -= 2 if mm[end - 2:end] == b"\r\n" else 1 if mm[end - 1:end] == b"\n" else 0
            for at in range(start, end, 1 << 20):
                out.write(mm[at:min(at + (1 << 20), end)])
        done = True
    except (ValueError, AttributeError, IndexError):
        raise Reply(400, "Malformed multipart body")
    finally:
        os.remove(raw)
        if not done and os.path.exists(path):
            os.remove(path)
    with LOCK:
        STATE["videos"][vid] = dict(video_meta(entry), owner=user, state="processing", reason="")
        save()
    threading.Thread(target=process, args=(vid,), daemon=True).start()
    created(h, API + "users/%s/uploads/%s" % (user, vid), video_xml(vid, user))


def process(vid):
    """Cuts the thumbnails with ffmpeg; the video is then published, or failed when ffmpeg can't read it."""
    src, out = os.path.join(DATA, "videos", vid), os.path.join(DATA, "thumbs", vid)
    try:
        run = lambda *a: subprocess.run(a, capture_output=True, text=True, check=True).stdout
        length = float(run("ffprobe", "-v", "error", "-show_entries", "format=duration", "-of", "csv=p=0", src))
        os.makedirs(out, exist_ok=True)
        for name, at in (("1", .25), ("2", .5), ("3", .75), ("default", .5)):
            jpg = os.path.join(out, name + ".jpg")
            run("ffmpeg", "-v", "error", "-y", "-ss", "%.3f" % (length * at), "-i", src, "-frames:v", "1", "-vf", "scale=120:90", jpg)
            if not os.path.isfile(jpg):
                raise ValueError("no picture in the video")
        state, reason = "published", ""
    except (subprocess.CalledProcessError, ValueError) as ex:
        detail = (getattr(ex, "stderr", None) or str(ex)).replace(src + ": ", "").strip().splitlines()
        state, reason = "failed", "The video could not be processed: " + (detail[-1] if detail else "not a video")
    with LOCK:
        if vid in STATE["videos"]:
            STATE["videos"][vid].update(state=state, reason=reason)
            save()


def visible(vid, me):
    v = STATE["videos"][vid]
    return me == v["owner"] or (v["state"] == "published" and not v["private"])


def youtube_site(h):
    """gdata.youtube.com and uploads.gdata.youtube.com."""
    me = None
    auth = h.headers.get("Authorization")
    if auth:
        m = re.fullmatch(r"GoogleLogin auth=(\S+)", auth.strip())
        me = m and STATE["tokens"].get(m.group(1))
        if not me:
            raise Reply(401, "Token invalid")
    path = urlsplit(h.path).path
    parts = path[len("/feeds/api/"):].split("/") if path.startswith("/feeds/api/") else []
    if len(parts) >= 3 and parts[0] == "users":
        user = me if parts[1] == "default" else parts[1].lower()
        if user is None:
            raise Reply(401, "User authentication required.")
        if user not in YOUTUBE:
            raise Reply(404, "User not found")
        if h.command == "POST" and parts[2:] == ["uploads"]:  # streams the file, so outside the lock
            owner(me, user)
            return upload(h, user)
        with LOCK:
            return user_feeds(h, me, user, parts[2], "/".join(parts[3:]))
    with LOCK:
        if len(parts) in (2, 3) and parts[0] == "playlists" and parts[1] in STATE["playlists"]:
            return playlist_members(h, me, parts[1], parts[2:])
    raise Reply(404, "not found")


def owner(me, user):
    if me != user:
        raise Reply(401 if me is None else 403, "User authentication required." if me is None else "Not the owner")


def add_known_user(h, names, what):
    """Adds the known user that the posted entry names to the list (contacts, subscriptions)."""
    name = text(parse(h.body()), Y + "username").lower()
    if name not in YOUTUBE:
        raise Reply(404, "User not found")
    if name in names:
        raise Reply(400, what + " already exists")
    names.append(name)
    save()
    return name


def user_feeds(h, me, user, kind, item):
    do = (h.command, kind, bool(item))
    if do == ("GET", "uploads", False):
        feed(h, [video_xml(v, me) for v in STATE["videos"] if STATE["videos"][v]["owner"] == user and
                 visible(v, me) and (me == user or not STATE["videos"][v]["unlisted"])],
             post=me == user and "https://uploads.gdata.youtube.com/feeds/api/users/%s/uploads" % user)
    elif kind == "uploads" and item:
        v = STATE["videos"].get(item)
        if not v or v["owner"] != user or not visible(item, me):
            raise Reply(404, "Video not found")
        if h.command == "GET":
            return h.reply(200, doc(video_xml(item, me)), ATOM)
        owner(me, user)
        if h.command == "PUT":
            v.update(video_meta(parse(h.body())))
            save()
            h.reply(200, doc(video_xml(item, me)), ATOM)
        elif h.command == "DELETE":
            del STATE["videos"][item]
            for p in STATE["playlists"].values():
                p["videos"] = [v for v in p["videos"] if v != item]
            save()
            for f in [os.path.join(DATA, "videos", item)] + [os.path.join(DATA, "thumbs", item, n + ".jpg") for n in ("1", "2", "3", "default")]:
                if os.path.exists(f):
                    os.remove(f)
            h.reply(200)
        else:
            raise Reply(405, "Method not allowed")
    elif kind == "contacts":
        owner(me, user)
        contacts = STATE["contacts"].setdefault(user, [])
        if do == ("GET", "contacts", False):
            feed(h, [contact_xml(user, c) for c in contacts], post=API + "users/%s/contacts" % user)
        elif do == ("POST", "contacts", False):
            name = add_known_user(h, contacts, "Contact")
            created(h, API + "users/%s/contacts/%s" % (user, name), contact_xml(user, name))
        elif h.command == "DELETE" and item in contacts:
            contacts.remove(item)
            save()
            h.reply(200)
        else:
            raise Reply(404, "Contact not found")
    elif do == ("GET", "inbox", False):
        owner(me, user)
        feed(h, [message_xml(user, m) for m in STATE["inbox"].get(user, [])])
    elif do == ("POST", "inbox", False):
        if me is None:
            raise Reply(401, "User authentication required.")
        x = parse(h.body())
        inbox = STATE["inbox"].setdefault(user, [])
        inbox.append({"id": len(inbox) + 1, "from": me, "title": text(x, A + "title"),
                      "summary": text(x, A + "summary"), "video": tail_id(text(x, A + "id"))})
        save()
        created(h, API + "users/%s/inbox/%d" % (user, len(inbox)), message_xml(user, inbox[-1]))
    elif do == ("GET", "playlists", False):
        feed(h, [playlist_xml(p) for p in STATE["playlists"] if STATE["playlists"][p]["owner"] == user],
             post=me == user and API + "users/%s/playlists" % user)
    elif do == ("POST", "playlists", False):
        owner(me, user)
        x = parse(h.body())
        plid = "PL" + secrets.token_hex(8).upper()
        STATE["playlists"][plid] = {"owner": user, "title": text(x, A + "title"), "summary": text(x, A + "summary"), "videos": []}
        save()
        created(h, API + "users/%s/playlists/%s" % (user, plid), playlist_xml(plid))
    elif kind == "subscriptions" and not item and h.command in ("GET", "POST"):
        owner(me, user)
        subs = STATE["subscriptions"].setdefault(user, [])
        entry = lambda c: ('<entry><id>%ssubscription:%s</id><category scheme="http://gdata.youtube.com/schemas/2007/'
                           'subscriptiontypes.cat" term="channel"/><yt:username>%s</yt:username></entry>') % (API, c, c)
        if h.command == "GET":
            return feed(h, [entry(c) for c in subs], post=API + "users/%s/subscriptions" % user)
        channel = add_known_user(h, subs, "Subscription")
        created(h, API + "users/%s/subscriptions/%s" % (user, channel), entry(channel))
    else:
        raise Reply(404, "not found")


def playlist_members(h, me, plid, rest):
    """/feeds/api/playlists/<id>: the members (public), POST a member, POST .../batch (the owner)."""
    p = STATE["playlists"][plid]
    url = API + "playlists/" + plid
    if h.command == "GET" and not rest:
        return feed(h, [video_xml(v, me) for v in p["videos"] if v in STATE["videos"] and visible(v, me)], post=url, batch=url + "/batch")
    if h.command != "POST" or rest not in ([], ["batch"]):
        raise Reply(404, "not found")
    owner(me, p["owner"])
    x = parse(h.body())

    def add(vid):
        if vid not in STATE["videos"]:
            return 400, "Invalid video id"
        p["videos"].append(vid)
        return 201, "Created"
    if not rest:
        code, reason = add(tail_id(text(x, A + "id")))
        if code != 201:
            raise Reply(code, reason)
        save()
        return created(h, "%s/%s" % (url, p["videos"][-1]), video_xml(p["videos"][-1], me))
    out = []
    for entry in x.findall(A + "entry"):
        vid, op = tail_id(text(entry, A + "id")), entry.find(B + "operation")
        code, reason = add(vid) if op is not None and op.get("type") == "insert" else (400, "Unsupported batch operation")
        out.append('<entry><id>%s</id><batch:id>%s</batch:id><batch:operation type="insert"/><batch:status code="%d" reason="%s"/></entry>'
                   % (e(vid), e(text(entry, B + "id")), code, reason))
    save()
    feed(h, out)


SITES = {
    "www.updates.example": updates_site,
    "www.google.com": google_site,
    "gdata.youtube.com": youtube_site,
    "uploads.gdata.youtube.com": youtube_site,
    "i.ytimg.com": thumbs_site,
    "api.twitter.com": twitter_site,
}


def main():
    global DATA
    ap = argparse.ArgumentParser()
    ap.add_argument("--data", default=os.path.join(HERE, "data"))
    ap.add_argument("--http-port", type=int, default=80)
    ap.add_argument("--https-port", type=int, default=443)
    args = ap.parse_args()
    DATA = args.data
    os.makedirs(DATA, exist_ok=True)
    with open(os.path.join(HERE, "accounts.txt")) as f:
        for line in f:
            w = line.split()
            if w[:1] == ["youtube"]:
                YOUTUBE[w[1].lower()] = w[2]
            elif w[:1] == ["twitter"]:
                TWITTER[(w[2], w[3])] = w[1]
    if os.path.exists(os.path.join(DATA, "state.json")):
        with open(os.path.join(DATA, "state.json")) as f:
            STATE.update(json.load(f))
    for k in ("tokens", "videos", "contacts", "inbox", "playlists", "subscriptions", "tweets"):
        STATE.setdefault(k, {})
    TLSServer.context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    TLSServer.context.load_cert_chain(os.path.join(DATA, "server.crt"), os.path.join(DATA, "server.key"))
    servers = [ThreadingHTTPServer(("127.0.0.1", args.http_port), Handler),
               TLSServer(("127.0.0.1", args.https_port), Handler)]
    for vid, v in STATE["videos"].items():  # processing cut short by a restart
        if v["state"] == "processing":
            threading.Thread(target=process, args=(vid,), daemon=True).start()
    threading.Thread(target=servers[1].serve_forever, daemon=True).start()
    servers[0].serve_forever()


if __name__ == "__main__":
    main()

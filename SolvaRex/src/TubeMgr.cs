/*
 * Wraps the YouTube GData client for one signed-in user: sign-in, video upload, status checks,
 * edits, deletion, contacts, inbox messages and playlists. The constructor builds the shared
 * service, hooks OnDone and OnProgress to it and starts the message thread; login then stores the
 * credentials and the token _tok that later calls rely on. Videos go up by one of two paths.
 * HttpUpload builds a multipart body and hands an UploadContext to Thread_HttpUpload, which
 * streams it and reads the answer in GetUploadResponse. upload(YouTubeEntry) calls InsertAsync and
 * gets its results through the OnProgress and OnDone events. Both paths report to notifyCallback
 * as TubeMsg values, while the playlist methods run on their own threads and report through static
 * delegates.
 */
using System.Collections;
using Google.GData.Client;
using Google.GData.YouTube;
using Google.GData.Extensions.MediaRss;
using Google.GData.Extensions;
using System.Web;
using Google.YouTube;
using System.ComponentModel;
using SolvaRex.Properties;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Text;
using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;

namespace SolvaRex
{
    /// <summary>
    /// Static state (credentials, service, token, playlist parameters) is shared by every instance,
    /// so a second TubeMgr rebinds the service; the one message thread serves them all.
    /// </summary>
    public class TubeMgr
    {
        /// <summary>
        /// Feed delivered to OnDone by a completed asynchronous operation that carried one.
        /// </summary>
        private YouTubeFeed _feed;
        /// <summary>
        /// Stored by login and used to build the upload, contacts and inbox URIs; when it holds an
        /// e-mail form, those methods keep only the part before '@'.
        /// </summary>
        private static string _username;
        private static string _password;
        /// <summary>
        /// The application name, client id and developer key are set by every constructor call and
        /// passed to every YouTubeRequestSettings built here.
        /// </summary>
        private static string _clientId;
        private static string _devKey;
        private static string _appName;
        /// <summary>
        /// Shared by all instances; replaced by each constructor call and by the recovery branch of
        /// upload, and given the user's credentials by login.
        /// </summary>
        private static YouTubeService _service;
        /// <summary>
        /// Built without user credentials; its service gets the same completion and progress
        /// handlers as _service.
        /// </summary>
        private static YouTubeRequest _request;
        /// <summary>
        /// Set by login and cleared by logout; read through Logged.
        /// </summary>
        private static bool _loggedIn;
        private static object _serviceLock = new object();
        /// <summary>
        /// Tag of the InsertAsync upload in flight; KillUpload cancels with it, and OnDone clears
        /// it when the tagged operation finishes.
        /// </summary>
        private UserState ut;
        /// <summary>
        /// Worker of the current HTTP upload, or null when none runs; HttpUpload waits for null
        /// before starting another, and Thread_HttpUpload resets it in its finally block.
        /// </summary>
        private Thread HttpThread = null;

        /// <summary>
        /// Reflects the result of the last login or logout, not a live check of the token.
        /// </summary>
        public static bool Logged { get { return _loggedIn; } }

        public static string Username { get { return _username; } }

        public static string Password { get { return _password; } }

        /// <summary>
        /// notifyCallback receives every TubeMsg of both upload paths and is invoked without a null
        /// check, so it must be set before any upload starts; it is called from worker threads and
        /// from the service's event handlers as well as from the caller's thread.
        /// </summary>
        public delegate void NotifyUploadMgrDelegate(TubeMsg msg);
        public NotifyUploadMgrDelegate notifyCallback;

        /// <summary>
        /// Static, so a kill by any instance silences the next OnDone of every instance; OnDone
        /// resets it.
        /// </summary>
        private static bool wasKilled = false;

        //Constructor
        public TubeMgr()
        {
            // These assignments overwrite the static values for every instance.
            _appName = "tube uploader";
            _clientId = "YOUR_CLIENT_ID";
            _devKey = "YOUR_DEVELOPER_KEY";
            _loggedIn = false;

            // create service for all upload type
            _service = new YouTubeService(_appName, _clientId, _devKey);
            // Handlers of this instance are bound to the new service; an older instance's handlers
            // stay on the service it created.
            _service.AsyncOperationCompleted += new AsyncOperationCompletedEventHandler(OnDone);
            _service.AsyncOperationProgress += new AsyncOperationProgressEventHandler(OnProgress);

            //create a token for DWR upload
            _tok = _service.QueryAuthenticationToken();

            // create request for user activity
            YouTubeRequestSettings settings =
                new YouTubeRequestSettings(_appName, _clientId, _devKey);
            // Request settings carry no credentials here; signed-in calls elsewhere build their
            // own requests.
            _request = new YouTubeRequest(settings);
            _request.Service.AsyncOperationCompleted +=
                new AsyncOperationCompletedEventHandler(OnDone);
            _request.Service.AsyncOperationProgress +=
                new AsyncOperationProgressEventHandler(OnProgress);

            //create a thread to send messages
            if (SendingMessageThread == null)
            {
                SendingMessageThread = new Thread(new ThreadStart(thread_SendMessages));
                // Started by the first instance only; it loops forever, draining the static
                // message queue, and as a background thread it does not keep the process alive.
                SendingMessageThread.IsBackground = true;
                SendingMessageThread.Start();
            }
        }

        /// <summary>
        /// Reachability check for the upload host: opening the request stream within a 3-second
        /// timeout means true; any exception, including a timeout, means false.
        /// </summary>
        public static bool ProxyIsAlive()
        {
            try
            {
                string serverUri = "http://uploads.gdata.youtube.com/feeds/api/users/uploaderdemo/uploads";
                UploadContext cookie = new UploadContext(serverUri);
                cookie.request.Timeout = 3000;
                // Obtaining the request stream opens the connection, which is where an unreachable
                // host or proxy throws.
                cookie.Request.GetRequestStream();
                // Nothing is sent; aborting frees the connection for the next check.
                cookie.Request.Abort();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // upload a video through HTTP
        public void HttpUpload(string FileName, string title, string description,
            string category, string tags, bool share, bool unlisted)
        {
            // Declared outside the try so the catch block can close the file if a later step
            // fails.
            FileStream fileStream = null;

            //The username may be in the form of a name, and it may be in the form of
            //an e-mail address. We want to keep just the name
            String username = _username;
            // For example, "abc@def" becomes "abc"; a name with no '@' is used as it is.
            if (_username.Contains("@"))
                username = _username.Substring(0, _username.IndexOf('@'));

            string serverUri = "https://uploads.gdata.youtube.com/feeds/api/users/" + username + "/uploads";
            // The context carries the request and the three body parts (header, file, footer)
            // through to the worker thread.
            UploadContext cookie = new UploadContext(serverUri);

            try
            {
                // Opening fails when another program holds the file, which leads to the catch
                // block and its fixed message about a movie player.
                fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

                // A fresh GUID serves as the multipart boundary, so it is not expected to occur
                // inside the file or the metadata.
                string boundary = Guid.NewGuid().ToString();

                //add video title into tags (user prefernece)
                if (tags.Length == 0 && ConfigManager.TitleToTags)
                {
                    // Only runs when the caller gave no tags. For example, "my-holiday_video 2"
                    // splits into "my", "holiday", "video" and "2"; only words of 3 to 30
                    // characters are kept, so tags becomes "holiday,video,".
                    string[] titleWords = Regex.Split(title, "[-_ +=]");
                    foreach (string s in titleWords)
                    {
                        if (s.Length > 2 && s.Length < 31)
                        {
                            tags = tags + s + ",";
                        }
                    }
                }

                // Quotes are stripped and a fixed keyword suffix is appended directly, so caller
                // tags without a trailing comma have their last tag joined to the first fixed
                // keyword.
                string TagsAndKeywords = tags.Replace("\"", "") + "solvarex, free youtube uploader";

                //add title to description (user preference)
                if (ConfigManager.TitleToDescription)
                {
                    // The title is appended after a newline, before the description is encoded.
                    description = description + "\n" + title;
                }

                //ensure that the title is not longer than 100 chars
                if (title.Length > 100)
                {
                    // The 100-character cut happens after the title was used for tags and
                    // description, so those keep the full text.
                    title = title.Substring(0, 100);
                }

                // create the headers for the multi-part request
                StringBuilder header = new StringBuilder();
                // First part: the Atom entry describing the video.
                header.AppendFormat("--{0}", boundary).AppendLine();
                header.AppendLine("Content-Type: application/atom+xml; charset=UTF-8").AppendLine();
                header.AppendLine("<?xml version=\"1.0\"?>");
                header.Append("<entry xmlns=\"http://www.w3.org/2005/Atom\"");
                header.Append(" xmlns:media=\"http://search.yahoo.com/mrss/\"");
                header.AppendLine(" xmlns:yt=\"http://gdata.youtube.com/schemas/2007\">");
                header.AppendLine("<media:group>");
                header.Append("<media:title type=\"plain\">");
                // HtmlEncode escapes characters such as '<' and '&' so user text cannot break the
                // XML.
                header.Append(HttpUtility.HtmlEncode(title));
                header.AppendLine("</media:title>");
                header.Append("<media:description type=\"plain\">");
                header.Append(HttpUtility.HtmlEncode(description + "\n |Uploaded with SolvaRex http://www.videouploader.example"));
                header.AppendLine("</media:description>");
                header.Append("<media:category");
                header.Append(" scheme=\"http://gdata.youtube.com/schemas/2007/categories.cat\">");
                header.Append(HttpUtility.HtmlEncode(category));
                header.AppendLine("</media:category>");
                header.Append("<media:category");
                header.Append(" scheme=\"http://gdata.youtube.com/schemas/2007/developertags.cat\">");
                header.Append(HttpUtility.HtmlEncode("SolvaRexTag"));
                header.AppendLine("</media:category>");
                header.Append("<media:keywords>");
                header.Append(HttpUtility.HtmlEncode(TagsAndKeywords));
                header.AppendLine("</media:keywords>");

                // A video not shared is marked private inside media:group.
                if (!share)
                {
                    header.AppendLine("<yt:private/>");
                }
                header.AppendLine("</media:group>");

                // Unlisted is expressed as an access-control element outside media:group, denying
                // the list action.
                if (unlisted)
                {
                    header.AppendLine("<yt:accessControl action=\"list\" permission=\"denied\"/>");
                }
                header.AppendLine("</entry>");

                // Second part header; the raw file bytes follow it directly and the footer closes
                // the body.
                header.AppendFormat("--{0}", boundary).AppendLine();
                header.AppendLine("Content-Type: application/octet-stream");
                header.AppendLine("Content-Transfer-Encoding: binary").AppendLine();

                cookie.Header = Encoding.UTF8.GetBytes(header.ToString());
                cookie.DataStream = fileStream;
                // The closing delimiter is the boundary with two trailing dashes, preceded by a
                // line break that ends the file data.
                cookie.Footer = Encoding.UTF8.GetBytes(String.Format("\r\n--{0}--\r\n", boundary));

                // _tok comes from the constructor or the last successful login; if a login failed
                // it is null and the header carries an empty token.
                cookie.Request.Headers.Add("Authorization", String.Format("GoogleLogin auth={0}", _tok));
                cookie.Request.Headers.Add("X-GData-Client", _clientId);
                cookie.Request.Headers.Add("X-GData-Key", String.Format("key={0}", _devKey));
                cookie.Request.Headers.Add("Slug", Path.GetFileName(FileName));
                cookie.Request.Headers.Add("Accept-Language", Resources.CategoryLocalizationParameter);
                cookie.Request.ContentType = String.Format("multipart/related; boundary=\"{0}\"", boundary);
                // With write buffering off, this length must match the bytes written exactly. For
                // example, a 1,000-byte header, a 10,000,000-byte file and a 40-byte footer give
                // 10,001,040.
                cookie.Request.ContentLength = cookie.Header.LongLength + cookie.DataStream.Length + cookie.Footer.LongLength;
                cookie.Request.KeepAlive = false;
                // Bytes go straight to the network instead of being held in memory, which is why
                // ContentLength is set beforehand.
                cookie.Request.AllowWriteStreamBuffering = false;

                // The connection opens here, on the caller's thread, so connection errors reach
                // the catch block below and not the worker.
                cookie.RequestStream = cookie.Request.GetRequestStream();
                // One percent of the file per chunk, but at least 64 KiB. For example, 10,000,000
                // bytes give 100,000-byte chunks, while 1,000,000 bytes give 65,536; files under
                // 6,553,600 bytes therefore report progress in fewer than about 100 steps.
                cookie.ChunkSize = Math.Max((int)(cookie.DataStream.Length / 100), 65536);
				
				// Polls every 100 ms, with no limit, until the previous upload's worker clears
				// HttpThread.
				while(HttpThread != null)
				{
					Thread.Sleep(100);
				}
                //start upload
               HttpThread = new Thread(Thread_HttpUpload);
				// The context travels as the thread's start parameter; from here the worker owns
				// the file stream and the request.
				HttpThread.Start(cookie);
            }
            catch (Exception ex)
            {
                // Any failure before the worker starts lands here, including file access, header
                // and connection errors.
                DebugPrinter.write("==================================================");
                DebugPrinter.write("TubeMgr.HttpUpload: " + ex.Message);
                DebugPrinter.write("TubeMgr.HttpUpload: StackTrace" + ex.StackTrace);
                DebugPrinter.write("==================================================");

                if (fileStream != null)
                    fileStream.Close();

                TubeMsg retMsg = new TubeMsg();
                retMsg.Type = TubeMsg.MsgType.Error;
                // The same text is sent whatever the cause of the exception.
                retMsg.Text = "The video is opened in your movie player. Close it and try again";
                notifyCallback(retMsg);

            }
        }

        //update user's video details
        public static bool HttpUpdateVideo(string vidId, string title, string description,
            string category, string tags, bool share, bool unlisted,
            string username, string password)
        {

            // These settings carry the given account, while the PUT below authenticates with the
            // shared _tok.
            YouTubeRequestSettings settings = new YouTubeRequestSettings(
                _appName,
                _clientId,
                _devKey,
                username,
                password);
            YouTubeRequest request = new YouTubeRequest(settings);

            String Username = username;
            if (username.Contains("@"))
                Username = username.Substring(0, username.IndexOf('@'));

            string serverUri = "https://gdata.youtube.com/feeds/api/users/" +Username +"/uploads/" + vidId;
            UploadContext cookie = new UploadContext(serverUri);

            // PUT replaces the entry's metadata; no video data is sent, and the call waits up to
            // 120 seconds.
            cookie.request.Method = "PUT";
            cookie.request.Timeout = 120 * 1000;
            try
            {
                string boundary = Guid.NewGuid().ToString();

                // Same quote stripping and keyword suffix as HttpUpload, but the title is not
                // copied into tags or description here.
                string TagsAndKeywords = tags.Replace("\"", "") + "solvarex, free youtube uploader";
                //ensure that the title is not longer than 100 chars
                if (title.Length > 100)
                {
                    title = title.Substring(0, 100);
                }

                // create the headers for the multi-part request
                StringBuilder header = new StringBuilder();
                // The body is the bare Atom entry, with no multipart boundaries.
                header.AppendLine("<?xml version=\"1.0\"?>");
                header.Append("<entry xmlns=\"http://www.w3.org/2005/Atom\"");
                header.Append(" xmlns:media=\"http://search.yahoo.com/mrss/\"");
                header.AppendLine(" xmlns:yt=\"http://gdata.youtube.com/schemas/2007\">");
                header.AppendLine("<media:group>");
                header.Append("<media:title type=\"plain\">");
                header.Append(HttpUtility.HtmlEncode(title));
                header.AppendLine("</media:title>");
                header.Append("<media:description type=\"plain\">");
                header.Append(HttpUtility.HtmlEncode(description + "\n |Uploaded with SolvaRex http://www.videouploader.example"));
                header.AppendLine("</media:description>");
                header.Append("<media:category");
                header.Append(" scheme=\"http://gdata.youtube.com/schemas/2007/categories.cat\">");
                header.Append(HttpUtility.HtmlEncode(category));
                header.AppendLine("</media:category>");
                header.Append("<media:category");
                header.Append(" scheme=\"http://gdata.youtube.com/schemas/2007/developertags.cat\">");
                header.Append(HttpUtility.HtmlEncode("SolvaRexTag"));
                header.AppendLine("</media:category>");
                header.Append("<media:keywords>");
                header.Append(HttpUtility.HtmlEncode(TagsAndKeywords));
                header.AppendLine("</media:keywords>");

                if (!share)
                {
                    header.AppendLine("<yt:private/>");
                }
                header.AppendLine("</media:group>");

                if (unlisted)
                {
                    header.AppendLine("<yt:accessControl action=\"list\" permission=\"denied\"/>");
                }
                header.AppendLine("</entry>");

                cookie.Header = Encoding.UTF8.GetBytes(header.ToString());

                cookie.Request.Headers.Add("Authorization", String.Format("GoogleLogin auth={0}", _tok));
                cookie.Request.Headers.Add("X-GData-Client", _clientId);
                cookie.Request.Headers.Add("X-GData-Key", String.Format("key={0}", _devKey));
                cookie.Request.ContentType = String.Format("application/atom+xml", boundary);
                // The length equals the encoded entry exactly, as buffering is off.
                cookie.Request.ContentLength = cookie.Header.LongLength;
                cookie.Request.AllowWriteStreamBuffering = false;

                cookie.RequestStream = cookie.Request.GetRequestStream();
                // Fixed 64 KiB chunks, since the body is only metadata.
                cookie.ChunkSize = 64 * 1024;

                // Writes the body chunk by chunk until UpdateChunk returns false, all on the
                // caller's thread.
                while (cookie.UpdateChunk())
                {
                    string status = cookie.PercentComplete.ToString();
                }

                // Closing the stream ends the body; a refused update throws in GetResponse.
                cookie.RequestStream.Close();
                cookie.Request.GetResponse().Close();
                // True only once the server's response was received without an exception.
                return true;
            }
            catch (Exception ex)
            {
                DebugPrinter.write("==================================================");
                DebugPrinter.write("TubeMgr.HttpUpdate: " + ex.Message);
                DebugPrinter.write("TubeMgr.HttpUpdate: StackTrace" + ex.StackTrace);
                DebugPrinter.write("==================================================");
                // Any failure, including a refused update, yields false after the error is logged.
                return false;
            }
        }

        /// <summary>
        /// Runs on HttpThread: streams the body, sends an Uploading message with the percentage
        /// after each chunk, then reads the server's answer.
        /// </summary>
        private void Thread_HttpUpload(object o)
        {
            UploadContext cookie = o as UploadContext;

            try
            {
                try
                {
                    while (cookie.UploadChunk())
                    {
                        TubeMsg msg = new TubeMsg();
                        msg.Type = TubeMsg.MsgType.Uploading;
                        msg.Text = cookie.PercentComplete.ToString();
                        notifyCallback(msg);
                    }

                    GetUploadResponse(cookie);
                }
                catch (Exception ex)
                {
                    TubeMsg retMsg = new TubeMsg();
                    retMsg.Type = TubeMsg.MsgType.Error;
                    retMsg.Text = ex.Message;
                    // A message containing "Captcha" becomes a Retry, sent only after this thread
                    // sleeps for one minute.
                    if (ex.Message.Contains("Captcha"))
                    {
                        retMsg.Type = TubeMsg.MsgType.Retry;
                        Thread.Sleep(1000 * 60);
                    }
                    // KillHttpUpload aborts this thread, and the resulting exception's message
                    // contains this text, so a deliberate kill reports no error.
                    if(!retMsg.Text.Contains("Thread was being aborted"))
                        notifyCallback(retMsg);
                
                }
            }
            finally
            {
                // The finally block runs on success, failure and abort alike, so the file is
                // always closed and HttpThread is cleared for a waiting HttpUpload.
                if (cookie.DataStream != null)
                {
                    cookie.DataStream.Close();
                }

                // In case of error, close the connection.
                cookie.Request.Abort();
                HttpThread = null;
            }
        }

        private object KillHttpUploadLocker = new object();
        /// <summary>
        /// Aborts the HTTP upload worker; the worker's own finally block then closes the file,
        /// aborts the request and clears HttpThread.
        /// </summary>
        public void KillHttpUpload()
        {
			// Waits up to a second for an upload thread to exist; with none, there is nothing to
			// stop.
			for (int i = 0; HttpThread == null && i < 10; i++)
			{
					Thread.Sleep(100);
			}

            if (HttpThread  != null)
            {
                    // Abort only signals the thread and does not wait for it to end.
                    HttpThread.Abort();
            }
        }

		/// <summary>
		/// Ends the request body, reads the answer and turns it into one TubeMsg; it returns the
		/// response text only for 201 Created and null otherwise.
		/// </summary>
		private string GetUploadResponse(UploadContext cookie)
        {
            if (cookie == null)
            {
                throw new ArgumentNullException("cookie");
            }

            HttpWebResponse response = null;

            try
            {
                // Closing the request stream completes the body, so it must come after the last
                // chunk has been written.
                cookie.RequestStream.Close();
                // A WebException here becomes an Error message, and the method then returns null
                // with no response.
                response = cookie.Request.GetResponse() as HttpWebResponse;
            }
            catch (WebException e)
            {
               TubeMsg retMsg = new TubeMsg();
                retMsg.Type = TubeMsg.MsgType.Error;
                retMsg.Text = e.Message;
                notifyCallback(retMsg);
            }

            if (response != null)
            {
                // The body is read in full before the status is checked, so the Bad Request branch
                // can pass it on for parsing.
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string responseText = reader.ReadToEnd();
                reader.Close();

                response.Close();

                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    TubeMsg retMsg = new TubeMsg();
                    retMsg.Type = TubeMsg.MsgType.Error;
                    retMsg.Text = "Bad Request";
                    notifyCallback(retMsg);
                    GetUploadResponseError(responseText);
                }
                else if (response.StatusCode == HttpStatusCode.Created)
                {
                    TubeMsg retMsg = new TubeMsg();
                    retMsg.Type = TubeMsg.MsgType.Finished;
                    // The new video id is the last segment of the new entry's URL, which the
                    // answer's Location header names.
                    string location = response.Headers["Location"];
                    // For example, a Location ending in "/uploads/abc123" gives "abc123", which is
                    // sent as the Finished text.
                    int slashIndex = location.LastIndexOf('/');
                    retMsg.Text = location.Substring(slashIndex + 1);
                    notifyCallback(retMsg);

                    return responseText;
                }
            }

            return null;
        }

        /// <summary>
        /// Throws on null text; LoadXml throws if the text is not XML.
        /// </summary>
        private string GetUploadResponseError(string responseText)
        {
            if (responseText == null)
            {
                throw new ArgumentNullException("result");
            }

            string ret = String.Empty;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(responseText);

            // Selects the root's direct children named "error" with no namespace.
            XmlNodeList errors = doc.DocumentElement.SelectNodes("error");

            foreach (XmlElement error in errors)
            {
                XmlElement code = error.SelectSingleNode("code") as XmlElement;
            }

            if (ret == String.Empty)
            {
                return "error";
            }

            return ret.Trim();
        }

      

        // upload a video to user
        // Call this one for a video file upload
        public void upload(String FileName, String title, String description,
            String category, String tags, bool share)
        {
            // Builds the entry from plain fields and hands it to the overload below, so both entry
            // points share its sign-in recovery and error handling.
            YouTubeEntry newEntry = new YouTubeEntry();
            newEntry.Media = new Google.GData.YouTube.MediaGroup();
            // Tags are joined directly to the fixed keyword, so the caller supplies any separator.
            newEntry.Media.Keywords = new MediaKeywords(tags + "SolvaRex");
            newEntry.Media.Description = new MediaDescription(description + "\nUploaded with SolvaRex http://www.videouploader.example");
            newEntry.Media.Title = new MediaTitle(title);
            newEntry.Media.Categories.Add(new MediaCategory(category,
                "http://gdata.youtube.com/schemas/2007/categories.cat"));

            newEntry.Media.Categories.Add(new MediaCategory("www.developer.example",
                "http://gdata.youtube.com/schemas/2007/developertags.cat"));
            // The content type is fixed, whatever the file's actual format.
            newEntry.MediaSource = new MediaFileSource(FileName, "video/x-flv");
            // Private is the inverse of share, as in HttpUpload.
            newEntry.Private = !share;

            upload(newEntry);
        }

        // Use this function if you wish to pass a custom youtube entry. This function
        // can be used by other applications to upload files only without relaying on
        // Media Panel (i.e. UploadSelectionForm)
        public void upload(YouTubeEntry newEntry)
        {
            try
            {
                // Applies to every request made through the shared service: 12 hours is 43,200,000
                // ms, and connections are kept alive for long uploads.
                GDataRequestFactory factory = _service.RequestFactory as GDataRequestFactory;
                factory.Timeout = (int)TimeSpan.FromHours(12).TotalMilliseconds;
                factory.KeepAlive = true;

                // The token is refreshed before each upload using the credentials on the service.
                _tok = _service.QueryAuthenticationToken();

                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
                String username = _username;
                if (_username.Contains("@"))
                    username = _username.Substring(0, _username.IndexOf('@'));

                string uploadUri = "https://gdata.youtube.com/feeds/api/users/" + username + "/uploads";
                YouTubeQuery query = new YouTubeQuery(uploadUri);
                // The user's uploads feed is read only to learn its Post URI, the address for
                // inserting a new entry.
                YouTubeFeed videoFeed = _service.Query(query);

                // Assigned before InsertAsync, so a KillUpload polling for it finds it as soon as
                // the upload begins.
                ut = new UserState();

                // A feed without a Post URI leads to one rebuild and sign-in attempt, after which
                // the query is repeated once.
                if (videoFeed.Post == null)
                {
                    //something is wrong, try to login again and reinitialize service
                    _service = new YouTubeService(_appName, _clientId, _devKey);
                    _service.AsyncOperationCompleted += new AsyncOperationCompletedEventHandler(OnDone);
                    _service.AsyncOperationProgress += new AsyncOperationProgressEventHandler(OnProgress);

                    // Without a token login signs in again, giving the new service the credentials.
                    _tok = null;
                    login(_username, _password);

                    videoFeed = _service.Query(query);
                }

                // Returns at once; progress and the result arrive later through OnProgress and
                // OnDone, tagged with ut.
                _service.InsertAsync(new Uri(videoFeed.Post), newEntry, ut);
            }

            catch (IOException e)
            {
                DebugPrinter.write("TubeMgr.upload IOException:");
                DebugPrinter.write(e.Message);
                // Error messages from this method carry no Text; each catch only differs in what
                // it logs.
                TubeMsg msg = new TubeMsg();
                msg.Type = TubeMsg.MsgType.Error;
                notifyCallback(msg);
            }
            catch (WebException e)
            {
                DebugPrinter.write("TubeMgr.upload WebException:");
                DebugPrinter.write(e.Message);
                TubeMsg msg = new TubeMsg();
                msg.Type = TubeMsg.MsgType.Error;
                notifyCallback(msg);

            }
            catch (ArgumentNullException e)
            {
                DebugPrinter.write("TubeMgr.upload ArgumentNullException:");
                DebugPrinter.write(e.Message);
                TubeMsg msg = new TubeMsg();
                msg.Type = TubeMsg.MsgType.Error;
                notifyCallback(msg);
            }
            catch (GDataRequestException e)
            {
                DebugPrinter.write("TubeMgr.upload GDataRequestException:");
                DebugPrinter.write(e.Message);
                TubeMsg msg = new TubeMsg();
                msg.Type = TubeMsg.MsgType.Error;
                notifyCallback(msg);
            }

            catch (Exception e)
            {
                DebugPrinter.write("TubeMgr.upload Exception:");
                DebugPrinter.write(e.Message);
                TubeMsg msg = new TubeMsg();
                msg.Type = TubeMsg.MsgType.Error;
                notifyCallback(msg);
            }
        }

        // kill the current uploading process.
        public void KillUpload()
        {
            try
            {
                //UserState is in the process of upload; with none begun within 5 seconds (or
                //the last one done) there is nothing to cancel
                for (int i = 0; ut == null && i < 100; i++)
                {
                    Thread.Sleep(50);
                }
                if (ut == null)
                    return;

                // Sets wasKilled so the OnDone caused by this cancel sends nothing to
                // notifyCallback.
                _service.CancelAsync(ut);
                // Clearing the tag keeps a second kill from cancelling an operation that no longer
                // runs.
                ut = null;
                wasKilled = true;
            }
            catch (IOException)
            {
            }
            catch (WebException)
            {
            }
            catch (ArgumentNullException)
            {
            }

        }

        // login to youtube account
        public static bool login(String username, String password)
        {
            // Same credentials and a token already held succeed without any network call.
            if (_password == password && _username == username && _tok != null)
            {
                _loggedIn = true;
                return true;
            }

            _password = password;
            _username = username;
            // The old token belongs to the old credentials; a failed sign-in must not keep it.
            _tok = null;

            // Credentials go onto the shared service before the token query, which authenticates
            // with them.
            _service.setUserCredentials(_username, _password);
            try
            {
                // The token query is the network sign-in; a failure leaves _tok null while the new
                // credentials stay stored.
                _tok = _service.QueryAuthenticationToken();
                // Later requests through _service use this token, and the HTTP methods send the
                // same value in their header.
                _service.SetAuthenticationToken(_tok);
            }
            catch (InvalidCredentialsException e)
            {
                DebugPrinter.write("TubeMgr.login: Google.GData.Client.InvalidCredentialsException");
                DebugPrinter.write("TubeMgr.login: username: " + username);
                DebugPrinter.write("TubeMgr.login: " + e.Message);
                DebugPrinter.write("TubeMgr.login: " + e.StackTrace);
                _loggedIn = false;
                return false;
            }
            catch (AuthenticationException e)
            {
                DebugPrinter.write("TubeMgr.login: Google.GData.Client.AuthenticationException");
                DebugPrinter.write("TubeMgr.login: username: " + username);
                DebugPrinter.write("TubeMgr.login: " + e.Message);
                DebugPrinter.write("TubeMgr.login: " + e.StackTrace);
                _loggedIn = false;
                return false;
            }
            catch (Exception e)
            {
                DebugPrinter.write("TubeMgr.login: General Exception");
                DebugPrinter.write("TubeMgr.login: username: " + username);
                DebugPrinter.write("TubeMgr.login: " + e.Message);
                DebugPrinter.write("TubeMgr.login: " + e.StackTrace);
                _loggedIn = false;
                return false;
            }

            // Reached only after both the token query and SetAuthenticationToken succeed.
            _loggedIn = true;
            return true;
        }

        public static void logout()
        {
            // Logging in with empty credentials replaces the stored ones and drops the token; the
            // flag is then forced false whatever login returned.
            login("", "");
            _loggedIn = false;
        }

        // subscribe to the uploader's channel
        public static bool SubscribeToSolvaRex(String username, String password)
        {
            // Subscribes the given account to a fixed channel using its own request; any exception
            // returns false.
            try
            {
                YouTubeRequestSettings settings = new YouTubeRequestSettings(_appName,
                    _clientId, _devKey, username, password);
                YouTubeRequest request = new YouTubeRequest(settings);
                Subscription s = new Subscription();
                s.Type = SubscriptionEntry.SubscriptionType.channel;
                s.UserName = "uploaderdemo";
                request.Insert<Subscription>(new Uri(YouTubeQuery.CreateSubscriptionUri(null)), s);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Name cache filled by retrieveContacts and rebuilt by RemoveContact; null until one of
        /// them runs, and GetContacts returns it as it stands.
        /// </summary>
        private static string[] contacts;

        // get the username's subscribers
        public static string[] getContacts()
        {

        // Uses the main account from ConfigManager, not the credentials stored by login.
        String Username = ConfigManager.MainUsername;
        if (ConfigManager.MainUsername.Contains("@"))
            Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

            string uri =
                "https://gdata.youtube.com/feeds/api/users/" +Username +"/contacts";
            string[] friends;
            try
            {
                YouTubeQuery query = new YouTubeQuery(uri);

                YouTubeRequestSettings settings = new YouTubeRequestSettings(
                    _appName, _clientId,
                    _devKey,
                    ConfigManager.MainUsername,
                    ConfigManager.MainPassword);
                YouTubeRequest request = new YouTubeRequest(settings);

                FriendsFeed feed = request.Service.GetFriends(query);

                // The array has exactly as many slots as entries in the feed returned.
                friends = new string[feed.Entries.Count];
                int counter = 0;
                foreach (FriendsEntry entry in feed.Entries)
                {
                    friends[counter++] = entry.UserName;
                }
            }
            catch (Exception)
            {
                // Any failure returns an empty array, never null.
                friends = new string[0];
            }
            return friends;
        }

        // called when an asynchronous operation is done
        private void OnDone(object sender, AsyncOperationCompletedEventArgs e)
        {
            // A finished upload can no longer be killed.
            if (e.UserState == ut)
                ut = null;
            // The early return happens before any message is built, so a cancelled upload produces
            // no notification.
            if (wasKilled == true)
            {
                //In case it was a quick form upload. We don't notify them about killing the upload process
                wasKilled = false;
                return;
            }

            TubeMsg retMsg = new TubeMsg();

            if (e.Error != null)
            {
                retMsg.Type = TubeMsg.MsgType.Error;
                retMsg.Text = e.Error.Message;

                // A message containing "503" becomes a Retry, while other errors stay Error.
                if (retMsg.Text.Contains("503"))
                    retMsg.Type = TubeMsg.MsgType.Retry;
            }
            else
            {
                if (e.Feed != null)
                    _feed = e.Feed as YouTubeFeed;

                YouTubeEntry entry = e.Entry as YouTubeEntry;

                // A completion without a video entry sends nothing.
                if (entry == null) return;

                // An entry with an edit URI counts as created and reports its video id; without
                // one it is an Error with empty text.
                if (entry.EditUri != null)
                {
                    retMsg.Type = TubeMsg.MsgType.Finished;
                    retMsg.Text = entry.VideoId;
                }
                else
                {
                    retMsg.Type = TubeMsg.MsgType.Error;
                    retMsg.Text = "";
                }
            }
            notifyCallback(retMsg);
        }

        // back thread that is called while in the middle of the uploading progress
        private void OnProgress(object sender,
            Google.GData.Client.AsyncOperationProgressEventArgs e)
        {
            // Progress messages from either service carry the percentage as text.
            TubeMsg retMsg = new TubeMsg();
            retMsg.Type = TubeMsg.MsgType.Uploading;
            retMsg.Text = e.ProgressPercentage.ToString();
            notifyCallback(retMsg);
        }


        // Check the video status (on server). The function returns values of MoviePanel.Status
        public MoviePanel.Status CheckStatus(string Username, string Password, ref string vidID)
        {
            // Maps the server's state of one upload to MoviePanel.Status; vidID is both input and
            // output, replaced by the video id on success, by the state value on rejection or
            // failure, and by the exception message on other errors.
            try
            {
                // A null id makes the Length read throw, which the catch turns into Failed with
                // the message in vidID; an empty id passes and goes on to the request.
                if (vidID == null || vidID.Length == 0) {
                    int i = vidID.Length;
                }

                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
                String username = Username;
                if (Username.Contains("@"))
                    username = Username.Substring(0, Username.IndexOf('@'));

                String entryID = "https://gdata.youtube.com/feeds/api/users/" + username + "/uploads/" + vidID;
                YouTubeRequestSettings settings = new YouTubeRequestSettings(
                    _appName, _clientId, _devKey, Username, Password);
                YouTubeRequest request = new YouTubeRequest(settings);
                // The entry is read with the given account's own settings, not the shared service.
                YouTubeEntry entry = (YouTubeEntry)request.Service.Get(entryID);

                // Processing is the default, so a draft whose state name is none of the three
                // below stays Processing.
                MoviePanel.Status status = MoviePanel.Status.Processing;

                if (entry.IsDraft)
                {
                    string status_str = entry.State.Attributes["name"].ToString();
                    if (status_str == "processing")
                    {
                        status = MoviePanel.Status.Processing;
                    }
                    else if (status_str == "rejected")
                    {
                        // For rejected and failed drafts the state's value, not a video id, goes
                        // back through vidID.
                        vidID = entry.State.Value;
                        status = MoviePanel.Status.Failed;
                    }
                    else if (status_str == "failed")
                    {
                        vidID = entry.State.Value;
                        status = MoviePanel.Status.Failed;
                    }
                }
                else
                {
                    vidID = entry.VideoId;
                    status = MoviePanel.Status.Success;
                }
                return status;
            }
            catch (Exception e)
            {

                DebugPrinter.write("TubeMgr: " + e.ToString());
                DebugPrinter.write("TubeMgr: CheckStatus" + e.Message);

                // A captcha reply counts as still processing and leaves vidID unchanged.
                if (e.Message.Contains("Captcha"))
                {
                    return MoviePanel.Status.Processing;
                }
                vidID = e.Message;
                return MoviePanel.Status.Failed;
            }
        }

        /// <summary>
        /// Fills the contacts cache from the signed-in user's contacts through the shared service.
        /// </summary>
        private static void retrieveContacts()
        {
            //The username may be in the form of a name, and it may be in the form of
            //an e-mail address. We want to keep just the name
            String username = _username;
            if (_username.Contains("@"))
                username = _username.Substring(0, _username.IndexOf('@'));

            String uri =
               "https://gdata.youtube.com/feeds/api/users/" + username + "/contacts";
            YouTubeQuery query = new YouTubeQuery(uri);

            FriendsFeed feed = _service.GetFriends(query);

            contacts = new string[feed.Entries.Count];
            int counter = 0;
            foreach (FriendsEntry entry in feed.Entries)
            {
                contacts[counter++] = entry.UserName;
            }
        }

        /// <summary>
        /// Returns the cache as last filled, which may be null.
        /// </summary>
        public static string[] GetContacts()
        {
            return contacts;
        }

        /// <summary>
        /// Prints each inbox message's sender, subject, summary and attached video to the console.
        /// </summary>
        public static void retrieveMessages()
        {
            //The username may be in the form of a name, and it may be in the form of
            //an e-mail address. We want to keep just the name
            String username = _username;
            if (_username.Contains("@"))
                username = _username.Substring(0, _username.IndexOf('@'));

            String uri =
                "https://gdata.youtube.com/feeds/api/users/" + username + "/inbox";
            YouTubeQuery query = new YouTubeQuery(uri);

            MessageFeed feed = _service.GetMessages(query);

            foreach (MessageEntry entry in feed.Entries)
            {
                Console.WriteLine("Message from: " + entry.Authors[0].Name);
                Console.WriteLine("Subject: " + ((AtomEntry)entry).Title.Text);
                Console.WriteLine(entry.Summary.Text);
                Console.WriteLine("Attached video: " + entry.AlternateUri.Content);
            }
        }

        /// <summary>
        /// Guards MessagesQueue and Timeout, and is the monitor the message thread waits on.
        /// </summary>
        private static readonly object SendingMessageLocker = new object();
        /// <summary>
        /// Holds MessageParams items; a failed send puts its item back at the end.
        /// </summary>
        private static ArrayList MessagesQueue = new ArrayList();
        private static Thread SendingMessageThread;
        /// <summary>
        /// Wait time of the message thread in ms: -1 waits until pulsed, a successful send sets 1
        /// (raised to 2000 by the loop), and a failed send sets 15000.
        /// </summary>
        private static int Timeout = -1;

        class MessageParams
        {
            public string SendTo;
            public string VidID;
            public string Message;

            public MessageParams(string SendTo, string VidID, string Message)
            {
                this.SendTo = SendTo;
                this.VidID = VidID;
                this.Message = Message;

            }
        }
        /// <summary>
        /// Each wake sends at most the first queued item. The next wait is then at least 2000 ms,
        /// keeping the longer wait that sendMessages sets after a failure.
        /// </summary>
        private void thread_SendMessages()
        {
            while(true)
            {
                // The whole wait-and-send cycle holds the lock, which Monitor.Wait releases while
                // waiting.
                lock (SendingMessageLocker)
                {
                    try
                    {
                        // A message queued while this thread was outside the lock was pulsed to no
                        // one, so the endless wait is skipped while the queue holds one.
                        if (Timeout != -1 || MessagesQueue.Count == 0)
                            Monitor.Wait(SendingMessageLocker, Timeout);
                        // After a timed wait the queue may be empty, in which case Timeout returns
                        // to -1 and the thread waits for the next enqueue.
                        if (MessagesQueue.Count > 0)
                        {
                            // The first queued item is taken; sendMessages removes it before
                            // sending.
                            IEnumerator ie = MessagesQueue.GetEnumerator();
                            ie.MoveNext();
                            MessageParams msgPrm = ie.Current as MessageParams;
                            sendMessages(msgPrm);
                            // For example, after a success Timeout is 1 and becomes 2000; after a
                            // failure it is 15000 and stays 15000.
                            Timeout = Math.Max(Timeout, 2000);
                        }
                        else
                            Timeout = -1;
                        Monitor.PulseAll(SendingMessageLocker);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Only queues the message and wakes the sending thread, so it returns before anything is
        /// sent.
        /// </summary>
        public static void sendMessages(string sendTo, string vidID, string personalMessage)
        {
            MessageParams msgPrm = new MessageParams(sendTo, vidID, personalMessage);
            lock (SendingMessageLocker)
            {
                MessagesQueue.Add(msgPrm);
                Monitor.PulseAll(SendingMessageLocker);
            }
        }

        /// <summary>
        /// Called from the message thread while it already holds SendingMessageLocker; the nested
        /// lock below re-enters the same monitor.
        /// </summary>
        private static void sendMessages(MessageParams msgPrm)
        {
            string sendTo = msgPrm.SendTo;
            string vidID = msgPrm.VidID;
            string personalMessage = msgPrm.Message;

            // Removes the item before sending, so a failure re-adds it at the end of the queue,
            // behind newer messages.
            MessagesQueue.Remove(msgPrm);

            lock (SendingMessageLocker)
            {
                try
                {
                    string uri =
                    "https://gdata.youtube.com/feeds/api/users/" + sendTo + "/inbox";
                    string vidUri =
                    "https://gdata.youtube.com/feeds/api/users/default/uploads/" + vidID;


                    // The sender's settings come from the credentials stored by login.
                    YouTubeRequestSettings settings = new YouTubeRequestSettings(
                        _appName, _clientId, _devKey, _username, _password);
                    YouTubeRequest request = new YouTubeRequest(settings);

                    YouTubeEntry videoEntry =
                        (YouTubeEntry)_service.Get(vidUri);

                    MessageEntry entry = new MessageEntry();
                    ((AtomEntry)entry).Title.Text = _username + " sent you a new video!";

                    entry.Summary.Text = personalMessage + "\nSent to you by SolvaRex";
                    // The message's id is the video entry's id, which links the video to the
                    // message.
                    entry.Id = ((AtomEntry)videoEntry).Id;

                    // InsertAsync returns before delivery, and this request's service has no
                    // completion handler, so a delivery failure after this point is not retried.
                    request.Service.InsertAsync(
                        new Uri(uri),
                        entry,
                          new UserState());
                    // Success sets the shortest wait; the loop raises it to 2000 ms before the
                    // next item.
                    Timeout = 1;
                }
                catch (Exception)
                {
                    //Something went wrong, we'll try later
                    MessagesQueue.Add(msgPrm);
                    Monitor.PulseAll(SendingMessageLocker);
                    // Retries after 15 seconds.
                    Timeout = 1000 * 15;
                }
            }

        }


        // Update video data (title, description, category, tags)
        public static bool UpdateVideo(string vidId, string title, string description,
            string category, string tags, bool share,
            string username, string password)
        {
            // Retrieves the video with the given account, rewrites its fields and saves it; any
            // exception returns false.
            try
            {
                YouTubeRequestSettings settings = new YouTubeRequestSettings(
                    _appName,
                    _clientId,
                    _devKey,
                    username,
                    password);
                YouTubeRequest request = new YouTubeRequest(settings);

                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
                String Username = username;
                if (username.Contains("@"))
                    Username = username.Substring(0, username.IndexOf('@'));

                Uri videoEntryUrl = new Uri
                    ("https://gdata.youtube.com/feeds/api/users/" +Username +"/uploads/" + vidId);
                Video video = request.Retrieve<Video>(videoEntryUrl);
                video.Title = title;
                video.Description = description + "\nUploaded with SolvaRex http://www.videouploader.example";
                // The fixed keyword suffix here differs from the one used by the upload paths.
                video.Keywords = tags.Replace("\"", "") + "SolvaRexFree YouTube Uploader";
                video.YouTubeEntry.Private = !share;

                // Assumes the first category is the one to replace; with no categories RemoveAt
                // throws and the method returns false.
                video.Media.Categories.RemoveAt(0);
                video.Media.Categories.Add(new MediaCategory(category, "http://gdata.youtube.com/schemas/2007/categories.cat"));

                // A read-only entry is left unchanged and reported as false.
                if (!video.ReadOnly)
                {
                    request.Update<Video>(video);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        // delete a video with a given id from user account
        public static bool DeleteVideo(string vidId,
            string username, string password)
        {
            try
            {
                YouTubeRequestSettings settings = new YouTubeRequestSettings(
                    _appName,
                    _clientId,
                    _devKey,
                    username,
                    password);
                YouTubeRequest request = new YouTubeRequest(settings);

                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
                String Username = username;
                if (username.Contains("@"))
                    Username = username.Substring(0, username.IndexOf('@'));

                Uri videoEntryUrl = new Uri
                    ("https://gdata.youtube.com/feeds/api/users/" +Username +"/uploads/" + vidId);
                Video video = request.Retrieve<Video>(videoEntryUrl);

                // A read-only entry is not deleted and the method returns false.
                if (!video.ReadOnly)
                {
                    request.Delete<Video>(video);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public delegate void notifyPlaylistDone(string PlaylistTitle,
            string PlaylistId, string FirstVid, bool status);
        /// <summary>
        /// The arguments reach the worker thread through these statics, so a second call before the
        /// worker has finished replaces them for both runs.
        /// </summary>
        private static string PlaylistTitle;
        private static string PlaylistDescription;
        private static string[] videosForPlaylist;
        public static notifyPlaylistDone notifyQuickFormPlaylistDone;

        /// <summary>
        /// Stores the arguments and returns at once; the result comes back through callback on the
        /// worker thread.
        /// </summary>
        public static void CreatePlaylist(string Title, string Description, string[] videos,
            notifyPlaylistDone callback)
        {
            notifyQuickFormPlaylistDone = callback;
            PlaylistTitle = Title;
            PlaylistDescription = Description;
            videosForPlaylist = videos;

            Thread createPlaylistThread = new Thread(CreatePlaylist);
            createPlaylistThread.Start();
        }

        /// <summary>
        /// Uses the main account from ConfigManager.
        /// </summary>
        private static void CreatePlaylist()
        {
            try
            {
                YouTubeRequestSettings settings =
                    new YouTubeRequestSettings(_appName, _clientId,
                        _devKey, ConfigManager.MainUsername, ConfigManager.MainPassword);
                YouTubeRequest request = new YouTubeRequest(settings);
                Playlist newPlaylist = new Playlist();
                // The stored title is replaced by a free name, and that name is what the callback
                // reports.
                PlaylistTitle = ReturnPlaylistName(PlaylistTitle);
                newPlaylist.Title = PlaylistTitle;
                newPlaylist.Summary = PlaylistDescription + "\nCreated with SolvaRex http://www.videouploader.example";


                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
                String Username = ConfigManager.MainUsername;
                if (ConfigManager.MainUsername.Contains("@"))
                    Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

                string playlistsPostUri = "https://gdata.youtube.com/feeds/api/users/" + Username + "/playlists";

                Playlist playlist = request.Insert<Playlist>(
                    new Uri(playlistsPostUri),
                    newPlaylist);

                List<PlayListMember> pml = new List<PlayListMember>();

                // The new playlist's member feed is the target of every batch below.
                Feed<PlayListMember> oldMembers = request.GetPlaylist(playlist);
                bool error = false;
                int i = 0;
                int retries = 0;
                // Sends batches of 50. Entries whose status is not 201 are re-queued and sent
                // with the next batch; once all videos are sent, they get one more batch of their
                // own. Each batch is followed by a 60-second pause.
                while (i < videosForPlaylist.Length || (error && retries++ < 1))
                {
                    if (i < videosForPlaylist.Length)
                    {
                        string newVidUri = videosForPlaylist[i];
                        i++;
                        PlayListMember plm = new PlayListMember();
                        plm.Id = newVidUri;

                        plm.BatchData = new GDataBatchEntryData();
                        plm.BatchData.Id = newVidUri;
                        plm.BatchData.Type = GDataBatchOperationType.insert;
                        pml.Add(plm);
                    }

                    // For example, 120 videos are sent as batches of 50, 50 and 20; if any entry
                    // is refused, one more pass sends the refused entries on their own.
                    if (pml.Count == 50 || i == videosForPlaylist.Length)
                    {
                        //Add the videos to the playlist
                        error = false;
                        Feed<PlayListMember> resultMembers =
                            request.Batch<PlayListMember>(pml, oldMembers);
                        pml = new List<PlayListMember>();
                        foreach (PlayListMember plmResult in resultMembers.Entries)
                        {
                            // A status of 201 means the member was created; every other status
                            // puts the entry into the next batch.
                            if (plmResult.BatchData.Status.Code != 201)
                            {
                                plmResult.BatchData.Type = GDataBatchOperationType.insert;
                                pml.Add(plmResult);
                                error = true;
                            }
                        }
                        // Each batch, including the last, is followed by a one-minute pause before
                        // the loop continues or the callback runs.
                        Thread.Sleep(1000 * 60);
                    }
                }
                // Entries refused again end in the failure callback.
                if (error)
                    throw new Exception(pml.Count + " videos could not be added to the playlist");

                // For example, an id ending in ":XYZ" gives "XYZ", the text after the last colon.
                string newPlaylistID = playlist.Id;
                int iDOffset = newPlaylistID.LastIndexOf(':');
                newPlaylistID = newPlaylistID.Substring(iDOffset + 1);
                string PlaylistUrl = "http://www.youtube.com/view_play_list?p=" + newPlaylistID;

                // The playlist URL goes in the id parameter. With an empty video list, reading
                // videosForPlaylist[0] throws, so the callback reports failure instead.
                notifyQuickFormPlaylistDone(PlaylistTitle, PlaylistUrl, videosForPlaylist[0], true);
            }
            catch(Exception ex)
            {
                DebugPrinter.write("TubeMgr.CreatePlaylist: " + ex.Message + "\n");
                DebugPrinter.write("TubeMgr.CreatePlaylist: " + ex.InnerException + "\n");
                DebugPrinter.write("TubeMgr.CreatePlaylist: " + ex.Data + "\n");
                DebugPrinter.write("TubeMgr.CreatePlaylist: " + ex.StackTrace + "\n");
                DebugPrinter.write("==================================================================");

                // Failure passes empty strings and false.
                notifyQuickFormPlaylistDone("", "", "", false);
            }
        }


        public delegate void notifySuccessOrFailure (bool status, string msg);
        private static string[] PlaylistTitles;
        private static notifySuccessOrFailure notifyQuickFormAddToPlaylist;
        /// <summary>
        /// Shares videosForPlaylist with CreatePlaylist, so the two must not run at the same time.
        /// </summary>
        public static void addToPlayList(string[] PlaylistTitles, string[] videos,
            notifySuccessOrFailure callback)
        {
            notifyQuickFormAddToPlaylist = callback;
            TubeMgr.PlaylistTitles = PlaylistTitles;
            videosForPlaylist = videos;
            Thread addToPlaylistThread = new Thread(Thread_addToPlayList);
            addToPlaylistThread.Start();
        }


        private static void Thread_addToPlayList()
        {
           try
            {
                //The username may be in the form of a name, and it may be in the form of
                //an e-mail address. We want to keep just the name
               String Username = ConfigManager.MainUsername;
               if (ConfigManager.MainUsername.Contains("@"))
                   Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

               YouTubeRequestSettings settings = new YouTubeRequestSettings(
                   _appName, _clientId,
                   _devKey,
                   ConfigManager.MainUsername,
                   ConfigManager.MainPassword);
               YouTubeRequest request = new YouTubeRequest(settings);

               Feed<Playlist> playlists = request.GetPlaylistsFeed(Username);

               // Auto paging lets the loops below see every playlist, not just the first page.
               playlists.AutoPaging = true;
               // With no playlists the callback reports the failure.
               if (playlists.TotalResults == 0)
               {
                   notifyQuickFormAddToPlaylist(false, "Can't add to playlist: you have no playlists");
                   return;
               }

               foreach (Playlist p in playlists.Entries)
               {
                   foreach (string playlist in PlaylistTitles)
                   {
                       // Titles are compared exactly, and every playlist with a matching title
                       // receives the videos.
                       if (p.Title == playlist)
                       {
                           // CountHint is the playlist's current size; for example, 190 members
                           // plus 15 new videos exceed 200, and the method stops, while playlists
                           // processed earlier keep what was already added.
                           if (p.CountHint + videosForPlaylist.Length > 200)
                           {
                               notifyQuickFormAddToPlaylist(false, "Can't add videos to " + p.Title + ". A playlist can't hold more than 200 videos");
                               return;
                           }

                           foreach (string str_vid in videosForPlaylist)
                           {
                               PlayListMember plm = new PlayListMember();
                               plm.Id = str_vid;
                               // One request per video, with no retry on failure.
                               request.AddToPlaylist(p, plm);

                           }
                       }
                   }
               }
               // Success is reported even when no title matched.
               notifyQuickFormAddToPlaylist(true, "");
           }
           catch(Exception e)
           {
               notifyQuickFormAddToPlaylist(false, "Can't add to playlist: " + e.Message);
           }
        }

        public delegate void notifyUserPlaylists (string[] playlists);
        public static notifyUserPlaylists notifyUserPlaylistsToQuickForm;
        /// <summary>
        /// Returns at once; the titles come back through callback on a worker thread, as null when
        /// there are none or on error.
        /// </summary>
        public static void getPlaylists(notifyUserPlaylists callback)
        {
            notifyUserPlaylistsToQuickForm = callback;
            Thread getPlaylistThread = new Thread(Thread_getPlaylists);
            getPlaylistThread.Start();
        }
        private static void Thread_getPlaylists()
        {
            try
            {

        String Username = ConfigManager.MainUsername;
        if (ConfigManager.MainUsername.Contains("@"))
            Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

        YouTubeRequestSettings settings = new YouTubeRequestSettings(
                    _appName, _clientId,
                        _devKey,
                        ConfigManager.MainUsername,
                        ConfigManager.MainPassword);
                YouTubeRequest request = new YouTubeRequest(settings);
                
                Feed<Playlist> playlists = request.GetPlaylistsFeed(Username);
                
               playlists.AutoPaging = true;
               if (playlists.TotalResults == 0)
               {
                   notifyUserPlaylistsToQuickForm(null);
                   return;
               }
                
                // Sized by the feed's total count; the loop fills one slot per playlist.
                string[] p = new string[playlists.TotalResults];
                int i = 0;
                
                foreach (Playlist playlist in playlists.Entries)
                {
                   p[i++] = playlist.Title;
                }//foreach

                notifyUserPlaylistsToQuickForm(p);
               }//try
            catch(Exception e)
            {
                DebugPrinter.write("Thread_getPlaylists: " + e.StackTrace);
                notifyUserPlaylistsToQuickForm(null);
            }
        }

        /// <summary>
        /// Returns title unchanged if no playlist of the main account has it, else title with "_1",
        /// "_2" and so on, the first suffix not in use.
        /// </summary>
        private static string ReturnPlaylistName(string title)
        {
            //The username may be in the form of a name, and it may be in the form of
            //an e-mail address. We want to keep just the name
            String Username = ConfigManager.MainUsername;
            if (ConfigManager.MainUsername.Contains("@"))
                Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

            // These settings carry no user credentials; only the playlist titles are read.
            YouTubeRequestSettings settings = new YouTubeRequestSettings(_appName, _clientId,
                        _devKey);
            YouTubeRequest request = new YouTubeRequest(settings);

            Feed<Playlist> playlists = request.GetPlaylistsFeed(Username);

            playlists.AutoPaging = true;
            string[] p;
            if (playlists.TotalResults == 0)
               p = null;
            else
            {
                p = new string[playlists.TotalResults];
                int i = 0;

                foreach (Playlist playlist in playlists.Entries)
                {
                    p[i++] = playlist.Title;
                }
            }
            string currtitle = title;
            int j = 0;
            int counter = 1;           
            // For example, with playlists "Trip" and "Trip_1", "Trip" becomes "Trip_1", then
            // "Trip_2", which matches nothing. The scan restarts at 0 after each rename because a
            // new name may match an earlier entry.
            while (p != null && j < p.Length)
            {
                if (p[j] == currtitle)
                {
                    
                    currtitle = title + "_" + System.Convert.ToString(counter);
                    counter++;
                    j = 0;
                }
                else
                {
                    j += 1;
                }
            }
            return currtitle;
        }


        /// <summary>
        /// Adds the named user as a contact of the main account in the "Friends" category; only the
        /// insert's exceptions are caught and turned into false.
        /// </summary>
        public static bool AddNewContact(string name)
        {
            YouTubeRequestSettings settings = new YouTubeRequestSettings(
                   _appName, _clientId,
                   _devKey,
                   ConfigManager.MainUsername,
                   ConfigManager.MainPassword);
            YouTubeRequest request = new YouTubeRequest(settings);

            String Username = ConfigManager.MainUsername;
            if (ConfigManager.MainUsername.Contains("@"))
                Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

            String uri = "https://gdata.youtube.com/feeds/api/users/" + Username + "/contacts";
            FriendsEntry entry = new FriendsEntry();

            string category = "Friends";
            entry.UserName = name;
            entry.Categories.Add(new AtomCategory(category, "http://gdata.youtube.com/schemas/2007/contact.cat"));

            try
            {
                request.Service.Insert<FriendsEntry>(new Uri(uri), entry);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the main account's contacts, deletes the matching ones and rebuilds the contacts
        /// cache from the rest; errors while listing are not caught.
        /// </summary>
        public static bool RemoveContact(string name)
        {
            YouTubeRequestSettings settings = new YouTubeRequestSettings(
                   _appName, _clientId,
                   _devKey,
                   ConfigManager.MainUsername,
                   ConfigManager.MainPassword);
            YouTubeRequest request = new YouTubeRequest(settings);

            String Username = ConfigManager.MainUsername;
            if (ConfigManager.MainUsername.Contains("@"))
                Username = ConfigManager.MainUsername.Substring(0, ConfigManager.MainUsername.IndexOf('@'));

            String uri = "https://gdata.youtube.com/feeds/api/users/" + Username + "/contacts";

            YouTubeQuery query = new YouTubeQuery(uri);
            FriendsFeed feed = request.Service.GetFriends(query);
            // The cache starts at full size, then shrinks to the kept names below.
            contacts = new string[feed.Entries.Count];
            int counter = 0;
            foreach (FriendsEntry entry in feed.Entries)
            {
                // Names are compared lowercased, so the case of either does not matter. The
                // method returns true whether or not anything was deleted; the cache keeps the
                // other names.
                if (name.ToLower() == entry.UserName.ToLower())
                    entry.Delete();
                else
                    contacts[counter++] = entry.UserName;
            }
            Array.Resize(ref contacts, counter);
            return true;
        }


        /// <summary>
        /// Sign-in token set by the constructor, login and upload; null after a failed login, and
        /// sent as the Authorization value by the HTTP methods.
        /// </summary>
        public static string _tok = null;

    }


}

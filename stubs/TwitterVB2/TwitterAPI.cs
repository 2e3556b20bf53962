// Stands in for the TwitterVB2 library: only TwitterAPI.AuthenticateWith and Update, as SolvaRex's
// Contact.cs and YouTubeMoviePanel.cs call them. Update posts the status to api.twitter.com (the stand-in
// server, stubs/server) signed with OAuth 1.0's PLAINTEXT method; a refusal throws with the server's text.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TwitterVB2
{
    public class TwitterAPI
    {
        string consumerKey, consumerSecret, token, tokenSecret;

        public void AuthenticateWith(string consumerKey, string consumerSecret, string token, string tokenSecret)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
            this.token = token;
            this.tokenSecret = tokenSecret;
        }

        /// <summary>Posts a status; answers the server's JSON for the new status.</summary>
        public string Update(string status)
        {
            Func<string, string> enc = s => Uri.EscapeDataString(s ?? "");
            HttpWebRequest r = (HttpWebRequest)WebRequest.Create("https://api.twitter.com/1/statuses/update.json");
            r.Method = "POST";
            r.ContentType = "application/x-www-form-urlencoded";
            r.Headers["Authorization"] = string.Format(
                "OAuth oauth_consumer_key=\"{0}\", oauth_token=\"{1}\", oauth_signature_method=\"PLAINTEXT\", oauth_signature=\"{2}\", oauth_version=\"1.0\"",
                enc(consumerKey), enc(token), enc(enc(consumerSecret) + "&" + enc(tokenSecret)));
            byte[] body = Encoding.UTF8.GetBytes("status=" + enc(status));
            r.ContentLength = body.Length;
            using (Stream s = r.GetRequestStream()) s.Write(body, 0, body.Length);
            try
            {
                using (WebResponse response = r.GetResponse())
                using (StreamReader s = new StreamReader(response.GetResponseStream())) return s.ReadToEnd();
            }
            catch (WebException e) when (e.Response != null)
            {
                using (StreamReader s = new StreamReader(e.Response.GetResponseStream())) throw new Exception(s.ReadToEnd(), e);
            }
        }
    }
}

/*
 * Writes a small HTML page of share buttons for a video link into the html\temp folder under the
 * roaming AppData SolvaRex folder. It also keeps a static table from each link to the file name it
 * was given. Create builds that page, and GetHtml later returns the recorded name for a link.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;

namespace SolvaRex
{
    /// <summary>
    /// Writes one sharing page per video link under the roaming AppData SolvaRex folder and
    /// remembers which file name belongs to each link.
    /// </summary>
    class ShareHtml
    {
        private static Hashtable LinkToHtml = new Hashtable();

        public static bool Create(string name, string link, string ColorInHex)
        {
            if (!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\html\\temp"))
            {
                Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\html\\temp");
            }
            // The link is removed and added again, so creating a page a second time for the same
            // link records only the newest name.
            if (LinkToHtml.Contains(link))
            {
                LinkToHtml.Remove(link);
            }
            // Each character that Windows forbids in file names becomes an underscore, so "a:b" is
            // saved as a_b.html.
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            
            foreach (char c in invalid)
            {
                name = name.Replace(c, '_');
            }
            // The link's name is recorded before the file is written, so it stays recorded even
            // when writing fails and false is returned.
            LinkToHtml.Add(link,name);

            try
            {
                // FileMode.Create truncates any existing file, so two links whose cleaned names
                // match end up sharing one page.
                FileStream fs = File.Open(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\SolvaRex\\html\\temp\\" + name + ".html", FileMode.Create);
                StreamWriter s = new StreamWriter(fs);
                s.WriteLine("<HTML>");
                s.WriteLine("<body bgcolor=\"" + ColorInHex + "\">");
                // The relative paths assume the page sits in html\temp, so the style sheet
                // resolves to the html folder and the images to the SolvaRex folder.
                s.WriteLine("<link href=\"../style_temp.css\" rel=\"stylesheet\" type=\"text/css\" />");
                s.WriteLine("<!-- AddThis Button BEGIN -->");
                s.WriteLine("<div align=right class=\"addthis_toolbox addthis addthis_default_style\">");
                s.WriteLine("<a class=\"addthis_button_facebook\" style=\"float:none;\" addthis:url=\"" + link + "\">");
                s.WriteLine("<img class=\"nav-facebook\" src=\"../../images/facebook.png\" title=\"Share on Facebook\"/></a>");
                s.WriteLine("<a class=\"addthis_button_myspace\" style=\"float:none;\" addthis:url=\"" + link + "\">");
                s.WriteLine("<img class=\"nav-myspace\" src=\"../../images/myspace.png\" title=\"Share on MySpace\"/></a>");
                s.WriteLine("</div>");
                s.WriteLine("<script type=\"text/javascript\">var addthis_config = {\"data_track_clickback\":true};</script>");
                s.WriteLine("<script type=\"text/javascript\" src=\"http://s7.addthis.com/js/250/addthis_widget.js#username=sampleuser\"></script>");
                s.WriteLine("</script>");
                s.WriteLine("<!-- AddThis Button END -->");
                s.WriteLine("</body>");
                s.WriteLine("</HTML>");
                s.Close();
                fs.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetHtml(string link)
        {
            // Returns the bare name, without folder or .html, or null for a link that has never
            // been created.
            return LinkToHtml[link] as string;
        }

    }
}

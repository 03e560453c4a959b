/*
 * Reads a log, collects each distinct image path matching /norvodor/<name>.jpg, sorts them by file
 * name and prefixes HOST_URL to build download URLs. Main passes that list to
 * downloadAndWriteToHtml, which saves each image into the current directory, reports failed
 * downloads and continues. It then writes an HTML page with one img tag per .jpg in that
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace TheSuspect
{
    class Program
    {
        private static string HOST_URL = Environment.GetEnvironmentVariable("HOST_URL") ?? "https://suspect-images.example";

        static void Main(string[] args)
        {
            List<string> res = ExtractSortedUrls("log_suspect1.norvodor.log");

            downloadAndWriteToHtml("HTMLPage1.html", res);

            Console.WriteLine();
        }
        public static List<string> ExtractSortedUrls(string logfile)
        {
            List<string> ans = new List<string>();
            // Repeated matches across lines collapse here, so each image is downloaded once.
            HashSet<string> hashTable = new HashSet<string>();
            string[] lines = File.ReadAllLines(logfile);
            List<string> colOfImages;

            foreach (string line in lines)
            {
                // Only the first match on each line is kept; names may hold letters, digits,
                // underscores and hyphens.
                Match match = Regex.Match(line, @"/norvodor/[\w-]+\.jpg");
                if (match.Success)
                    hashTable.Add(match.Value);
            }

            // Every path looks like "/norvodor/x.jpg", so Split('/') gives ["", "norvodor",
            // "x.jpg"] and index 2 is the file name.
            colOfImages = hashTable.OrderBy(url => url.Split('/')[2]).ToList();
            foreach (string l in colOfImages)
            {
                ans.Add(string.Format("{0}{1}",HOST_URL,l));
            }
            return ans;
        }
        public static void downloadAndWriteToHtml(string htmlFile,List<string> res)
        {
            using WebClient myWebClient = new WebClient();
            foreach (string imgUrl in res)
            {
                try
                {
                    // The local name is the text after the last slash, so a file of that name in
                    // the current directory is replaced.
                    myWebClient.DownloadFile(imgUrl,imgUrl.Substring(imgUrl.LastIndexOf('/') + 1));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(string.Format("{0} --> {1} is not in server", ex.Message, imgUrl));
                    continue;
                }
            }

            String path = Directory.GetCurrentDirectory();
            // The page lists every .jpg in the working directory, including ones from earlier
            // runs, in the order GetFiles returns rather than the sorted order.
            string[] files = Directory.GetFiles(path, "*.jpg");
            string htmlPage = "<html><body>";

            foreach (string file in files)
            {
                string f = Path.GetFileName(file);
                htmlPage += string.Format("<img src='{0}'>", f);
                
            }
            htmlPage += "</body></html>";
            System.IO.StreamWriter  HtmlFile= System.IO.File.CreateText(htmlFile);
            HtmlFile.WriteLine(htmlPage);
            HtmlFile.Close();

        }
    }
}

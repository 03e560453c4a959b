/*
 * Unit tests for Program that point HOST_URL at a scratch folder acting as an image server,
 * addressed through its file URI. The first test checks which logged image paths ExtractSortedUrls
 * returns and in what order. The second runs the whole program inside a fresh working folder, with
 * stdout captured, and checks the downloaded files, the report of a missing image and the
 * generated HTML page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TheSuspect
{
    public class ProgramTests
    {
        // Program reads HOST_URL once, so every test sets the same scratch server before touching it.
        private static readonly string Server = Directory.CreateTempSubdirectory().FullName;
        private static readonly string Host = new Uri(Server).AbsoluteUri;

        public ProgramTests()
        {
            // xUnit builds a new instance per test, so this runs before every test.
            Environment.SetEnvironmentVariable("HOST_URL", Host);
        }

        [Fact]
        public void ExtractSortedUrlsKeepsFirstDistinctPathPerLineSortedByName()
        {
            string log = Path.GetTempFileName();
            File.WriteAllLines(log, new[]
            {
                "GET /norvodor/b.jpg then /norvodor/z.jpg",
                "GET /norvodor/a-1.jpg",
                "GET /norvodor/b.jpg",
                "a line with no image",
                "GET /other/c.jpg"
            });

            List<string> urls = Program.ExtractSortedUrls(log);
            File.Delete(log);

            // The first line yields only b.jpg, the third line repeats b.jpg and is dropped, and
            // /other/ is excluded, so sorting leaves a-1 before b.
            Assert.Equal(new[] { Host + "/norvodor/a-1.jpg", Host + "/norvodor/b.jpg" }, urls);
        }

        [Fact]
        public void MainDownloadsLoggedImagesReportsMissingOneAndWritesPage()
        {
            Directory.CreateDirectory(Path.Combine(Server, "norvodor"));
            File.WriteAllText(Path.Combine(Server, "norvodor", "a.jpg"), "image a");
            File.WriteAllText(Path.Combine(Server, "norvodor", "z.jpg"), "image z");
            string run = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(run, "old.jpg"), "older image");
            // lost.jpg is logged but never created on the server.
            File.WriteAllLines(Path.Combine(run, "log_suspect1.norvodor.log"), new[] { "/norvodor/z.jpg", "/norvodor/lost.jpg", "/norvodor/a.jpg" });
            string cwd = Directory.GetCurrentDirectory();
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Directory.SetCurrentDirectory(run);
                Console.SetOut(output);
                // Main sees no arguments, so it works from the working folder set above.
                typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // Restoring in finally keeps a throwing Main from leaving other tests with the
                // wrong console or folder.
                Console.SetOut(stdout);
                Directory.SetCurrentDirectory(cwd);
            }

            Assert.Equal("image a", File.ReadAllText(Path.Combine(run, "a.jpg")));
            Assert.Equal("image z", File.ReadAllText(Path.Combine(run, "z.jpg")));
            Assert.Contains(Host + "/norvodor/lost.jpg is not in server", output.ToString());
            string page = File.ReadAllText(Path.Combine(run, "HTMLPage1.html"));
            // old.jpg was never logged, yet it must appear on the page alongside the downloaded
            // images.
            foreach (string name in new[] { "a.jpg", "z.jpg", "old.jpg" })
            {
                Assert.Contains(string.Format("<img src='{0}'>", name), page);
            }
        }
    }
}

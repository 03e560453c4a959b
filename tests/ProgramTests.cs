using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TheSuspect
{
    public class ProgramTests
    {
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

            Assert.Equal(new[] { "https://suspect-images.example/norvodor/a-1.jpg", "https://suspect-images.example/norvodor/b.jpg" }, urls);
        }
    }
}

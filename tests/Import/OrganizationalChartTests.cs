/*
 * Drives the example import page over HTTP. The class fixture ExamplePage starts lighttpd once for
 * all tests in the class, waits until the page answers, and stops the server when the class is
 * done. Post acts like a browser postback: it fetches the page, copies its hidden inputs, attaches
 * the file and the button field, then scrapes the table cells and the Message span from the reply.
 * The tests upload CSV text and a hand-built .xlsx, and compare both the rows shown and the
 * message text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests.Import
{
    // The example page (example/Import.aspx) under Mono's ASP.NET host, started once for the class as the README says.
    public sealed class ExamplePage : IDisposable
    {
        public const string Url = "http://127.0.0.1:8110/Import.aspx";
        private readonly Process _server;
        /// <summary>
        /// Two minutes per request, so that an upload being imported is not cut off.
        /// </summary>
        public readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };

        public ExamplePage()
        {
            // Four directories up from the test output folder; lighttpd runs from there, so
            // "example/lighttpd.conf" resolves relative to it.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            // -D keeps lighttpd in the foreground, so _server is the running server itself and its
            // id can be signalled in Dispose.
            _server = Process.Start(new ProcessStartInfo("/usr/sbin/lighttpd", "-D -f example/lighttpd.conf")
                { WorkingDirectory = root, UseShellExecute = false });
            // Up to 60 failed attempts are caught, each followed by a one-second sleep. When the
            // attempt with i = 60 fails, the filter no longer matches and the exception fails the
            // fixture.
            for (int i = 0; ; i++)
                try { Http.GetStringAsync(Url).Wait(); return; }
                catch (Exception) when (i < 60) { Thread.Sleep(1000); }
        }

        // Posts the file through the page's file input and button; returns the rows shown and the message.
        public Tuple<string[][], string> Post(string fileName, byte[] content)
        {
            // The page is fetched fresh for every post, so the hidden fields, ASP.NET's view state
            // among them, match the page being posted back.
            string page = Http.GetStringAsync(Url).Result;
            var form = new MultipartFormDataContent();
            // Only hidden inputs written with their attributes in exactly this order are copied.
            foreach (Match hidden in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
                form.Add(new StringContent(hidden.Groups[2].Value), hidden.Groups[1].Value);
            // The file goes under the field name "Upload"; the next line adds the "Import"
            // button's name, which tells ASP.NET which button was pressed.
            form.Add(new ByteArrayContent(content), "Upload", fileName);
            form.Add(new StringContent("Import"), "Import");
            string answer = Http.PostAsync(Url, form).Result.Content.ReadAsStringAsync().Result;
            string[][] rows = Regex.Matches(answer, @"<tr>\s*((?:<td>.*?</td>)+)\s*</tr>").Cast<Match>()
                .Select(r => Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>()
                    .Select(c => WebUtility.HtmlDecode(c.Groups[1].Value)).ToArray()).ToArray();
            // Singleline lets the message span several lines. If there is no such span, the failed
            // match yields "".
            return Tuple.Create(rows, Regex.Match(answer, "<span id=\"Message\">(.*?)</span>", RegexOptions.Singleline).Groups[1].Value);
        }

        public void Dispose()
        {
            Process.Start("kill", _server.Id.ToString()).WaitForExit(); // TERM: lighttpd stops the host it started
            // Waits up to 10 seconds for the server process to end after the TERM signal.
            _server.WaitForExit(10000);
        }
    }

    public class OrganizationalChartTests : IClassFixture<ExamplePage>
    {
        /// <summary>
        /// The header row names the eight columns, and every line ends in CRLF.
        /// </summary>
        private const string Header = "First Name,Last Name,Full Name,User Name,Manager,Position,Group,Email\r\n";
        private readonly ExamplePage _page;
        public OrganizationalChartTests(ExamplePage page) { _page = page; }

        [Fact]
        public void CsvUploadOfTwoEmployeesComesBackAsTwoRows()
        {
            byte[] csv = Encoding.ASCII.GetBytes(Header +
                "Ali,Omar,Ali Omar,aomar,Huda Saleh,Clerk,Archive,ali.omar@example.com\r\n" +
                "Sara,Noor,\"Noor, Sara\",snoor,Huda Saleh,Head,Archive,sara@example.com\r\n");
            var result = _page.Post("employees.csv", csv);

            Assert.Equal(new[] { "Ali", "Omar", "Ali Omar", "aomar", "Huda Saleh", "Clerk", "Archive", "ali.omar@example.com" }, result.Item1[0]);
            Assert.Equal(new[] { "Sara", "Noor", "Noor Sara", "snoor", "Huda Saleh", "Head", "Archive", "sara@example.com" }, result.Item1[1]);
            Assert.Equal(2, result.Item1.Length);
            Assert.Equal("", result.Item2);
            // The extension is read whatever its case.
            Assert.Equal(result.Item1, _page.Post("EMPLOYEES.CSV", csv).Item1);
        }

        [Fact]
        public void XlsxUploadComesBackThroughTheExcelStandIn()
        {
            // The sheet is the header row followed by four employees. The second employee (i = 2)
            // has an empty manager.
            string[][] sheet = new[] { Header.TrimEnd().Split(',') }.Concat(Enumerable.Range(1, 4).Select(i =>
                new[] { "First" + i, "Last", "Full " + i, "user" + i, i == 2 ? "" : "Boss", "Clerk", "Archive", "e" + i + "@example.com" })).ToArray();

            var result = _page.Post("employees.xlsx", Xlsx(sheet));

            // Every employee row is read, and the empty manager is not taken from the row before (the page shows &nbsp;).
            Assert.Equal(Enumerable.Range(1, 4).Select(i => "user" + i), result.Item1.Select(r => r[3]));
            // Columns 0, 4 and 7 of the second employee's row: the empty manager shows as a
            // non-breaking space.
            Assert.Equal(new[] { "First2", "\u00a0", "e2@example.com" }, result.Item1[1].Where((v, i) => i == 0 || i == 4 || i == 7));
            // The header is sheet row 1, so the second employee is row 3 in the message.
            Assert.Equal("Manager in  Row No  (3) Cannot be Empty.  <br/>", result.Item2);
        }

        [Fact]
        public void CsvErrorMessageNamesAnEmptyFieldAndABadEmailByRow()
        {
            var result = _page.Post("employees.csv", Encoding.ASCII.GetBytes(Header +
                "Ali,Omar,Ali Omar,aomar,Huda Saleh,,Archive,ali.omar@example.com\r\n" +
                "Sara,Noor,Sara Noor,snoor,Huda Saleh,Head,Archive,sara.example.com\r\n"));

            // Counting the header as row 1, the missing position is in row 2 and the bad email in
            // row 3.
            Assert.Equal("The Following Field(s) cannot be empty :  Postion in  Row No  (2). Email in  Row No  (3) is not valid email.", result.Item2);
            // The rejected email is shown as a non-breaking space, while the valid one is shown as
            // given.
            Assert.Equal(new[] { "ali.omar@example.com", "\u00a0" }, result.Item1.Select(r => r[7]));
        }

        // A minimal .xlsx: workbook, its relation to the one sheet, and the sheet with inline strings.
        private static byte[] Xlsx(string[][] rows)
        {
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // Rows and cell references are 1-based, and the column letter is 'A' plus the index,
            // which covers the eight columns used here. An empty value writes no cell at all, so
            // the sheet has a gap where the manager is missing.
            string data = string.Concat(rows.Select((row, r) => "<row r=\"" + (r + 1) + "\">" + string.Concat(row.Select((v, c) => v == "" ? "" :
                "<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + v + "</t></is></c>")) + "</row>"));
            var stream = new MemoryStream();
            // The archive has to be disposed before ToArray, because disposing writes the zip's
            // central directory into the stream.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                foreach (var part in new[] {
                    Tuple.Create("xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Employees\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
                    Tuple.Create("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>"),
                    Tuple.Create("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + main + "\"><sheetData>" + data + "</sheetData></worksheet>") })
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Item1).Open())) writer.Write(part.Item2);
            return stream.ToArray();
        }
    }
}

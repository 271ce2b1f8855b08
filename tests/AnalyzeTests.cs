/*
 * Tests run the application's analysis against a local HTTP server that serves a fixed site
 * document, then read back the files written. Analyze reaches MainWindow's private static methods
 * by reflection, after init and before save and close. Each test writes into its own new temp
 * folder. The CSV test checks exact rows, the Excel test runs twice into one folder and checks the
 * resulting sheets, and the sign-in test checks that the cookie from SignIn is what lets a query
 * through.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Text;
using ClosedXML.Excel;
using Microsoft.SharePoint.Client;
using SPTool.CAuth;
using Xunit;

namespace GetSPInfo.Tests
{
    public class AnalyzeTests
    {
        /// <summary>
        /// Ids of the root web and the sales subweb; they reappear as the ParentID of their child
        /// webs and as the last column of list and content type rows.
        /// </summary>
        const string RootWeb = "5a3e6f41-2b9c-4d1e-8f70-1c2d3e4f5a60";
        const string SalesWeb = "c7d8e9f0-1a2b-4c3d-9e4f-5a6b7c8d9e0f";

        /// <summary>Runs what MainWindow.Analyze runs for a signed-in context, in its order.</summary>
        static void Analyze(ClientContext ctx, SaveFileBase saveFile, string folder)
        {
            saveFile.init(folder);
            Call("getSiteRoles", ctx, ctx.Web, saveFile);
            Call("getSiteInfo", ctx, saveFile);
            // 1 is the depth given to the root web and "root" its ParentID, as the first data row
            // of the Sites CSV shows.
            Call("getSiteLists", ctx, ctx.Web, 1, "root", saveFile);
            saveFile.save();
            saveFile.close();
        }

        static void Call(string name, params object[] args)
        {
            // The methods are private and static, so only NonPublic | Static finds them; a renamed
            // method leaves GetMethod null and Invoke throws NullReferenceException, and args must
            // match the parameters in count and type.
            typeof(MainWindow).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        static string NewFolder()
        {
            // A folder named by a new Guid keeps runs apart, so the Excel test sees only the
            // workbook its own two runs wrote.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        static string[] Csv(string folder, string name)
        {
            return File.ReadAllLines(Path.Combine(folder, "AnalyzeSharePoint_" + name + ".csv"), Encoding.GetEncoding("Shift_JIS"));
        }

        [Fact]
        public void CsvHoldsTheWholeSite()
        {
            string folder = NewFolder();
            using (SiteServer server = new SiteServer())
            using (ClientContext ctx = new ClientContext(server.Url))
            {
                Analyze(ctx, new SaveFileCSV(), folder);

                // The data row holds 26214400 bytes (25 × 1024 × 1024) and a usage ratio of 0.25.
                Assert.Equal(new[] { "\"URL\",\"ディスクサイズ(byte)\",\"ディスク使用率\"", "\"" + server.Url + "\",\"26214400\",\"0.25\"" },
                    Csv(folder, "SiteCollection"));
            }

            // Rows come depth-first: the level 3 web under the sales web comes before its level 2
            // sibling, and each ParentID is the Id of the row above it in the tree.
            Assert.Equal(new[] {
                "\"階層\",\"タイトル\",\"権限継承\",\"ID\",\"ParentID\"",
                "\"1\",\"ポータル\",\"False\",\"" + RootWeb + "\",\"root\"",
                "\"2\",\"営業部\",\"True\",\"" + SalesWeb + "\",\"" + RootWeb + "\"",
                "\"3\",\"営業一課\",\"False\",\"1f2e3d4c-5b6a-4978-8695-a4b3c2d1e0f9\",\"" + SalesWeb + "\"",
                "\"2\",\"総務部\",\"True\",\"8a9b0c1d-2e3f-4405-9617-28394a5b6c7d\",\"" + RootWeb + "\"",
            }, Csv(folder, "Sites"));

            string[] lists = Csv(folder, "Lists");
            Assert.Equal(4, lists.Length);
            // A quote inside a value is doubled in the CSV, so the title お知らせ "社内" is written as
            // "お知らせ ""社内""", and content types are joined as name{id}.
            Assert.Equal("\"お知らせ \"\"社内\"\"\",\"True\",\"3\",\"1\",\"104\",\"9b1c7d2e-3f40-4a5b-8c6d-7e8f9a0b1c2d\",\"お知らせ{0x0104}フォルダー{0x0120}\",\"" + RootWeb + "\"", lists[1]);
            Assert.StartsWith("\"共有ドキュメント\",\"False\",\"2\",\"2\",\"101\",", lists[2]);
            Assert.EndsWith(",\"アイテム{0x01}\",\"" + SalesWeb + "\"", lists[3]);

            string[] types = Csv(folder, "ContentsTypes");
            Assert.Equal(4, types.Length);
            Assert.Equal("\"ドキュメント\",\"3\",\"0x0101\",\"" + RootWeb + "\"", types[2]);

            string[] roles = Csv(folder, "Roles");
            Assert.Equal(4, roles.Length);
            // 35 columns: the role name at 0, the 33 permission columns at 1 to 33 and the ID at
            // 34.
            Assert.Equal(35, roles[0].Split(',').Length);
            string[] reader = roles[2].Split(',');
            Assert.Equal("\"閲覧\"", reader[0]);
            Assert.Equal("\"\"", reader[1]);   // リストの管理
            Assert.Equal("\"X\"", reader[6]);  // アイテムの表示
            Assert.Equal("\"X\"", reader[29]); // 開く権限
            Assert.Equal("\"\"", reader[33]);  // 個人用 Web パーツの更新
            // Splitting on commas works here only because no cell of these rows contains one.
            Assert.Equal("\"1073741826\"", reader[34]);
            // The first role row has all 33 permission columns marked.
            Assert.Equal(33, roles[1].Split(',').Count(value => value == "\"X\""));
        }

        [Fact]
        public void ExcelRunReplacesTheSheetsOfTheLastOne()
        {
            string folder = NewFolder();
            using (SiteServer server = new SiteServer())
            {
                // The second run finds the workbook the first one saved, and exactly five distinct
                // sheet names afterwards show that its sheets were replaced, not added again.
                for (int run = 0; run < 2; run++)
                    using (ClientContext ctx = new ClientContext(server.Url))
                        Analyze(ctx, new SaveFileExcel(), folder);
            }

            using (XLWorkbook book = new XLWorkbook(Path.Combine(folder, "AnalyzeSharePointSite.xlsx")))
            {
                // Sorted, because sheet order is not part of the check.
                Assert.Equal(new[] { "ContentsTypes", "Lists", "Roles", "Site", "SiteCollection" },
                    book.Worksheets.Select(sheet => sheet.Name).OrderBy(name => name));

                IXLWorksheet sites = book.Worksheet("Site");
                // A header row plus the four webs, as in the Sites CSV.
                Assert.Equal(5, sites.LastRowUsed().RowNumber());
                Assert.Equal(new[] { "3", "営業一課", "False", "1f2e3d4c-5b6a-4978-8695-a4b3c2d1e0f9", SalesWeb },
                    Enumerable.Range(1, 5).Select(column => sites.Cell(4, column).GetString()));

                IXLWorksheet lists = book.Worksheet("Lists");
                // In the workbook the quotes are stored as they are, without CSV doubling.
                Assert.Equal("お知らせ \"社内\"", lists.Cell(2, 1).GetString());
                Assert.Equal("1", lists.Cell(2, 4).GetString());
                Assert.Equal("お知らせ{0x0104}フォルダー{0x0120}", lists.Cell(2, 7).GetString());

                IXLWorksheet roles = book.Worksheet("Roles");
                Assert.Equal("閲覧", roles.Cell(3, 1).GetString());
                Assert.Equal("X", roles.Cell(3, 7).GetString());
                Assert.Equal("", roles.Cell(3, 2).GetString());
                // Column 35 here is column 34 of the CSV, since cells count from 1.
                Assert.Equal("1073741826", roles.Cell(3, 35).GetString());
                Assert.Equal("ID", roles.Cell(1, 35).GetString());
            }
        }

        [Fact]
        public void SignInGivesAContextCarryingIt()
        {
            using (SiteServer server = new SiteServer("--user taro:himitsu"))
            {
                // A wrong password gives false rather than an exception, because the server
                // answers and SignIn catches the error response.
                Assert.False(ClaimClientContext.SignIn(server.Url, "taro", "wrong", new CookieContainer()));
                // No server at all is an error, not a refused sign-in.
                Assert.Throws<WebException>(() => ClaimClientContext.SignIn("http://127.0.0.1:1/sites/portal", "taro", "himitsu", new CookieContainer()));

                CookieContainer cookies = new CookieContainer();
                Assert.True(ClaimClientContext.SignIn(server.Url, "taro", "himitsu", cookies));
                using (ClientContext ctx = ClaimClientContext.CreateContext(server.Url, cookies))
                {
                    // A retrieval of a plain property only marks the Web itself; Title can be read
                    // once ExecuteQuery has filled it.
                    ctx.Load(ctx.Web, web => web.Title);
                    ctx.ExecuteQuery();
                    Assert.Equal("ポータル", ctx.Web.Title);
                }

                using (ClientContext ctx = new ClientContext(server.Url))
                {
                    ctx.Load(ctx.Web, web => web.Title);
                    // The same query without the sign-in cookie is refused with 403, so the cookie
                    // is what the earlier query depended on.
                    WebException refused = Assert.Throws<WebException>(() => ctx.ExecuteQuery());
                    Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)refused.Response).StatusCode);
                }
            }
        }

        [Fact]
        public void CertificateWithoutPolicyErrorsIsAcceptedWithoutAsking()
        {
            // Only the case of no policy errors is checked; the null sender, certificate and chain
            // do not stop it from returning true.
            Assert.True(MainWindow.OnRemoteCertificateValidationCallback(null, null, null, SslPolicyErrors.None));
        }
    }
}

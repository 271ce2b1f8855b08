/*
 * Writes SharePoint analysis results into five Shift_JIS CSV files in one folder. init builds the
 * five paths and calls initCSV, which recreates each file holding only its header row. Each write
 * method then opens one file in append mode, adds one row and closes it again, so init must run
 * before any write, and calling it again discards earlier rows. Every field passes through
 * escapeValue, and each method writes its fields in its header's column order, which often differs
 * from its parameter order. save and close have nothing to do because no file stays open between
 * calls.
 */
using System;
using System.IO;
using System.Text;

namespace GetSPInfo
{
    /// <summary>
    /// Overrides every SaveFileBase member, so a caller can use this class through the base type.
    /// </summary>
    public class SaveFileCSV : SaveFileBase
    {
        /// <summary>
        /// Full paths set by init; they stay null until init runs, and StreamWriter rejects a null
        /// path, so a write call before init throws.
        /// </summary>
        string saveFilePathLists;
        string saveFilePathContentsTypes;
        string saveFilePathSites;
        string saveFilePathSiteCollection;
        string saveFilePathRoles;

        /// <summary>
        /// エンコード用
        /// </summary>
        private Encoding enc;

        /// <summary>
        /// データ書込前の初期化処理
        /// </summary>
        /// <param name="strFilePath"></param>
        public override void init(string strFilePath)
        {
            // Shared by the header writes and every appended row, so all five files, including
            // their Japanese headers, use the same code page.
            enc = Encoding.GetEncoding("Shift_JIS");

            // Paths are joined with a literal backslash, so the folder is expected without a
            // trailing separator: C:\out gives C:\out\AnalyzeSharePoint_Lists.csv.
            saveFilePathLists = strFilePath + @"\AnalyzeSharePoint_Lists.csv";
            saveFilePathContentsTypes = strFilePath + @"\AnalyzeSharePoint_ContentsTypes.csv";
            saveFilePathSites = strFilePath + @"\AnalyzeSharePoint_Sites.csv";
            saveFilePathSiteCollection = strFilePath + @"\AnalyzeSharePoint_SiteCollection.csv";
            saveFilePathRoles = strFilePath + @"\AnalyzeSharePoint_Roles.csv";

            // Runs after all paths and the encoding are set, and it overwrites any existing files
            // of these names in the folder.
            initCSV();
        }

        /// <summary>
        /// Opens each file with append set to false, which creates or truncates it, then writes the
        /// header row. The four short headers are literal quoted strings; the Roles header is
        /// assembled through escapeValue.
        /// </summary>
        private void initCSV()
        {
            //ヘッダー部分の作成
            using (StreamWriter sw = new StreamWriter(saveFilePathLists, false, enc))
            {
                // Eight columns, filled by writeLists in this order: title, the
                // HasUniqueRoleAssignments value, item count, unique-role item count,
                // BaseTemplate, ID, content types, site ID.
                sw.WriteLine("\"タイトル\",\"権限継承\",\"アイテム（ALL）\",\"アイテム（権限継承削除）\",\"BaseTemplate\",\"ID\",\"コンテンツタイプ\",\"サイトID\"");
            }

            //CSVファイルの初期化
            using (StreamWriter sw = new StreamWriter(saveFilePathContentsTypes, false, enc))
            {
                // writeContentsTypes puts its fields argument second, under the field-count
                // column, and Id third.
                sw.WriteLine("\"名前\",\"フィールド数\",\"ID\",\"サイトID\"");
            }

            //CSVファイルの初期化
            using (StreamWriter sw = new StreamWriter(saveFilePathSites, false, enc))
            {
                // Matched by writeSites, which writes HasUniqueRoleAssignments third although it
                // is its last parameter.
                sw.WriteLine("\"階層\",\"タイトル\",\"権限継承\",\"ID\",\"ParentID\"");
            }

            //CSVファイルの初期化
            using (StreamWriter sw = new StreamWriter(saveFilePathSiteCollection, false, enc))
            {
                // Matched by writeSiteCollection: Url, then Storage under the byte-size column,
                // then the percentage used.
                sw.WriteLine("\"URL\",\"ディスクサイズ(byte)\",\"ディスク使用率\"");
            }

            // Roles header has 35 columns: the name, the 33 permission columns in the same order
            // as the writeRoles parameters, then ID last, although Id is the second parameter of
            // writeRoles.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue("名前")).Append(",");
            sb.Append(escapeValue("リストの管理")).Append(",");
            sb.Append(escapeValue("リストの動作を無視")).Append(",");
            sb.Append(escapeValue("アイテムの追加")).Append(",");
            sb.Append(escapeValue("アイテムの編集")).Append(",");
            sb.Append(escapeValue("アイテムの削除")).Append(",");
            sb.Append(escapeValue("アイテムの表示")).Append(",");
            sb.Append(escapeValue("アイテムの承認")).Append(",");
            sb.Append(escapeValue("アイテムを開く")).Append(",");
            sb.Append(escapeValue("バージョンの表示")).Append(",");
            sb.Append(escapeValue("バージョンの削除")).Append(",");
            sb.Append(escapeValue("通知の作成")).Append(",");
            sb.Append(escapeValue("アプリケーション ページの表示")).Append(",");
            sb.Append(escapeValue("権限の管理")).Append(",");
            sb.Append(escapeValue("Web Analytics データの表示")).Append(",");
            sb.Append(escapeValue("サブサイトの作成")).Append(",");
            sb.Append(escapeValue("Web サイトの管理")).Append(",");
            sb.Append(escapeValue("ページの追加とカスタマイズ")).Append(",");
            sb.Append(escapeValue("テーマと枠線の適用")).Append(",");
            sb.Append(escapeValue("スタイル シートの適用")).Append(",");
            sb.Append(escapeValue("グループの作成")).Append(",");
            sb.Append(escapeValue("ディレクトリの参照")).Append(",");
            sb.Append(escapeValue("セルフサービス サイト作成の使用")).Append(",");
            sb.Append(escapeValue("ページの表示")).Append(",");
            sb.Append(escapeValue("権限の一覧")).Append(",");
            sb.Append(escapeValue("ユーザー情報の閲覧")).Append(",");
            sb.Append(escapeValue("通知の管理")).Append(",");
            sb.Append(escapeValue("リモート インターフェイスの使用")).Append(",");
            sb.Append(escapeValue("クライアント統合機能の使用")).Append(",");
            sb.Append(escapeValue("開く権限")).Append(",");
            sb.Append(escapeValue("個人のユーザー情報の編集")).Append(",");
            sb.Append(escapeValue("個人用ビューの管理")).Append(",");
            sb.Append(escapeValue("個人用 Web パーツの追加/削除")).Append(",");
            sb.Append(escapeValue("個人用 Web パーツの更新")).Append(",");
            // No comma after the final column, as with the final value in every row method.
            sb.Append(escapeValue("ID"));

            using (StreamWriter sw = new StreamWriter(saveFilePathRoles, false, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Quotes one CSV field: wraps it in double quotes and doubles any quote inside, so commas,
        /// quotes and line breaks in the value stay inside one field. For example He said "hi"
        /// becomes "He said ""hi""". Replace is called on the value, so a null argument throws
        /// NullReferenceException; callers pass an empty string for a missing value.
        /// </summary>
        private String escapeValue(String value)
        {
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="Title"></param>
        /// <param name="Id"></param>
        /// <param name="HasUniqueRoleAssignments"></param>
        /// <param name="BaseTemplate"></param>
        /// <param name="ContentTypes"></param>
        /// <param name="itemCount"></param>
        /// <param name="UniqueRoleItemCount"></param>
        public override void writeLists(String siteId, string Title, string Id, string HasUniqueRoleAssignments, string BaseTemplate, string ContentTypes, string itemCount, string UniqueRoleItemCount)
        {
            // Builds one row in the Lists header order: Title first, siteId last. Values arrive as
            // strings, so counts and flags are written as whatever text the caller formatted.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue(Title)).Append(",");
            sb.Append(escapeValue(HasUniqueRoleAssignments)).Append(",");
            sb.Append(escapeValue(itemCount)).Append(",");
            sb.Append(escapeValue(UniqueRoleItemCount)).Append(",");
            sb.Append(escapeValue(BaseTemplate)).Append(",");
            sb.Append(escapeValue(Id)).Append(",");
            sb.Append(escapeValue(ContentTypes)).Append(",");
            sb.Append(escapeValue(siteId));

            // Append mode (true) adds after the header and earlier rows. The writer is opened and
            // disposed for each row, so the row is flushed when the using block ends, and save and
            // close have no open stream to deal with.
            using (StreamWriter sw = new StreamWriter(saveFilePathLists, true, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }
        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="name"></param>
        /// <param name="Id"></param>
        /// <param name="fields"></param>
        public override void writeContentsTypes(String siteId, string name, string Id, string fields)
        {
            // Order name, fields, Id, siteId matches the ContentTypes header written by initCSV,
            // not the parameter order.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue(name)).Append(",");
            sb.Append(escapeValue(fields)).Append(",");
            sb.Append(escapeValue(Id)).Append(",");
            sb.Append(escapeValue(siteId));

            using (StreamWriter sw = new StreamWriter(saveFilePathContentsTypes, true, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }
        /// <summary>
        /// ファイルへの書込
        /// </summary>
        /// <param name="hierarchy"></param>
        /// <param name="Title"></param>
        /// <param name="Id"></param>
        /// <param name="parentWebId"></param>
        /// <param name="HasUniqueRoleAssignments"></param>
        public override void writeSites(String hierarchy, string Title, string Id, string parentWebId, string HasUniqueRoleAssignments)
        {
            // Order hierarchy, Title, HasUniqueRoleAssignments, Id, parentWebId matches the Sites
            // header; hierarchy is written as given by the caller.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue(hierarchy)).Append(",");
            sb.Append(escapeValue(Title)).Append(",");
            sb.Append(escapeValue(HasUniqueRoleAssignments)).Append(",");
            sb.Append(escapeValue(Id)).Append(",");
            sb.Append(escapeValue(parentWebId));

            using (StreamWriter sw = new StreamWriter(saveFilePathSites, true, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }
        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="Storage"></param>
        /// <param name="StoragePercentageUsed"></param>
        public override void writeSiteCollection(String Url, string Storage, string StoragePercentageUsed)
        {
            // Three columns; Storage and StoragePercentageUsed are written as passed, so the
            // caller decides their number format.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue(Url)).Append(",");
            sb.Append(escapeValue(Storage)).Append(",");
            sb.Append(escapeValue(StoragePercentageUsed));

            using (StreamWriter sw = new StreamWriter(saveFilePathSiteCollection, true, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Id"></param>
        /// <param name="ManageLists"></param>
        /// <param name="CancelCheckout"></param>
        /// <param name="AddListItems"></param>
        /// <param name="EditListItems"></param>
        /// <param name="DeleteListItems"></param>
        /// <param name="ViewListItems"></param>
        /// <param name="ApproveItems"></param>
        /// <param name="OpenItems"></param>
        /// <param name="ViewVersions"></param>
        /// <param name="DeleteVersions"></param>
        /// <param name="CreateAlerts"></param>
        /// <param name="ViewFormPages"></param>
        /// <param name="ManagePermissions"></param>
        /// <param name="ViewUsageData"></param>
        /// <param name="ManageSubwebs"></param>
        /// <param name="ManageWeb"></param>
        /// <param name="AddAndCustomizePages"></param>
        /// <param name="ApplyThemeAndBorder"></param>
        /// <param name="ApplyStyleSheets"></param>
        /// <param name="CreateGroups"></param>
        /// <param name="BrowseDirectories"></param>
        /// <param name="CreateSSCSite"></param>
        /// <param name="ViewPages"></param>
        /// <param name="EnumeratePermissions"></param>
        /// <param name="BrowseUserInfo"></param>
        /// <param name="ManageAlerts"></param>
        /// <param name="UseRemoteAPIs"></param>
        /// <param name="UseClientIntegration"></param>
        /// <param name="Open"></param>
        /// <param name="EditMyUserInfo"></param>
        /// <param name="ManagePersonalViews"></param>
        /// <param name="AddDelPrivateWebParts"></param>
        /// <param name="UpdatePersonalWebParts"></param>
        public override void writeRoles(String Name, string Id
            , string ManageLists
            , string CancelCheckout
            , string AddListItems
            , string EditListItems
            , string DeleteListItems
            , string ViewListItems
            , string ApproveItems
            , string OpenItems
            , string ViewVersions
            , string DeleteVersions
            , string CreateAlerts
            , string ViewFormPages
            , string ManagePermissions
            , string ViewUsageData
            , string ManageSubwebs
            , string ManageWeb
            , string AddAndCustomizePages
            , string ApplyThemeAndBorder
            , string ApplyStyleSheets
            , string CreateGroups
            , string BrowseDirectories
            , string CreateSSCSite
            , string ViewPages
            , string EnumeratePermissions
            , string BrowseUserInfo
            , string ManageAlerts
            , string UseRemoteAPIs
            , string UseClientIntegration
            , string Open
            , string EditMyUserInfo
            , string ManagePersonalViews
            , string AddDelPrivateWebParts
            , string UpdatePersonalWebParts
            )
        {
            // Writes Name, then the 33 permission values in header order, then Id last, 35 fields
            // in all. Adding a permission means adding it to the signature in both SaveFileBase
            // and here, to the header in initCSV and to this list, all at the same position;
            // otherwise values shift under the wrong columns.
            StringBuilder sb = new StringBuilder();
            sb.Append(escapeValue(Name)).Append(",");
            sb.Append(escapeValue(ManageLists)).Append(",");
            sb.Append(escapeValue(CancelCheckout)).Append(",");
            sb.Append(escapeValue(AddListItems)).Append(",");
            sb.Append(escapeValue(EditListItems)).Append(",");
            sb.Append(escapeValue(DeleteListItems)).Append(",");
            sb.Append(escapeValue(ViewListItems)).Append(",");
            sb.Append(escapeValue(ApproveItems)).Append(",");
            sb.Append(escapeValue(OpenItems)).Append(",");
            sb.Append(escapeValue(ViewVersions)).Append(",");
            sb.Append(escapeValue(DeleteVersions)).Append(",");
            sb.Append(escapeValue(CreateAlerts)).Append(",");
            sb.Append(escapeValue(ViewFormPages)).Append(",");
            sb.Append(escapeValue(ManagePermissions)).Append(",");
            sb.Append(escapeValue(ViewUsageData)).Append(",");
            sb.Append(escapeValue(ManageSubwebs)).Append(",");
            sb.Append(escapeValue(ManageWeb)).Append(",");
            sb.Append(escapeValue(AddAndCustomizePages)).Append(",");
            sb.Append(escapeValue(ApplyThemeAndBorder)).Append(",");
            sb.Append(escapeValue(ApplyStyleSheets)).Append(",");
            sb.Append(escapeValue(CreateGroups)).Append(",");
            sb.Append(escapeValue(BrowseDirectories)).Append(",");
            sb.Append(escapeValue(CreateSSCSite)).Append(",");
            sb.Append(escapeValue(ViewPages)).Append(",");
            sb.Append(escapeValue(EnumeratePermissions)).Append(",");
            sb.Append(escapeValue(BrowseUserInfo)).Append(",");
            sb.Append(escapeValue(ManageAlerts)).Append(",");
            sb.Append(escapeValue(UseRemoteAPIs)).Append(",");
            sb.Append(escapeValue(UseClientIntegration)).Append(",");
            sb.Append(escapeValue(Open)).Append(",");
            sb.Append(escapeValue(EditMyUserInfo)).Append(",");
            sb.Append(escapeValue(ManagePersonalViews)).Append(",");
            sb.Append(escapeValue(AddDelPrivateWebParts)).Append(",");
            sb.Append(escapeValue(UpdatePersonalWebParts)).Append(",");
            sb.Append(escapeValue(Id));

            // Each role row reopens and closes the Roles file, in the same way as the other write
            // methods.
            using (StreamWriter sw = new StreamWriter(saveFilePathRoles, true, enc))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// 最終処理
        /// </summary>
        public override void save()
        {
        }

        /// <summary>
        /// 最終処理
        /// </summary>
        public override void close()
        {
        }
    }
}

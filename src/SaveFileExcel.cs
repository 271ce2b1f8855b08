/*
 * Writes SharePoint site data into an Excel workbook through Excel interop. init opens or creates
 * the workbook file in the given folder, then initWB swaps every existing sheet for five fresh
 * sheets that hold only header rows, so each run starts with empty tables. Each write method
 * appends one row to its sheet, using that sheet's own row counter. save stores the workbook at
 * the path chosen in init, and close shuts the workbook and quits Excel. init must run before any
 * write, save or close.
 */
using System;
using System.Windows.Forms;
using System.Security;
using Microsoft.SharePoint.Client;
using Microsoft.Office.Interop.Excel;
using System.Reflection;

using System.IO;

namespace GetSPInfo
{
    public class SaveFileExcel : SaveFileBase
    {
        /// <summary>
        /// Each counter is the next free row on its sheet: it starts at 2 because initWB puts the
        /// headers in row 1, and it goes up by one after every write. init does not reset these
        /// counters.
        /// </summary>
        private int rowLists         =2 ;
        private int rowContentsTypes =2 ;
        private int rowSites         =2 ;
        private int rowSiteCollection=2 ;
        private int rowRoles         =2 ;

        /// <summary>
        /// Hidden Excel instance, created in init and shut down in close.
        /// </summary>
        Microsoft.Office.Interop.Excel.Application excelApp;
        Workbook excelWorkbook;
        String saveFilePath;

        public override void init(String strFilePath){

            // The fixed file name is joined with a backslash, so "C:\out" gives
            // "C:\out\AnalyzeSharePointSite.xlsx".
            saveFilePath = strFilePath + "\\AnalyzeSharePointSite.xlsx";

            excelApp = new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;

            // An existing file is reopened so it can be reused. A new workbook is saved to the
            // path at once, so a later Save writes to that same file.
            if (System.IO.File.Exists(saveFilePath)) {
                excelWorkbook = excelApp.Workbooks.Open(saveFilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            } else {
                excelWorkbook = excelApp.Workbooks.Add(Type.Missing);
                excelWorkbook.SaveAs(saveFilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            System.Console.WriteLine("Excelワークブック作成完了");

            // initWB needs the workbook that was just opened or created, so it has to run last in
            // init.
            initWB(excelWorkbook);
            System.Console.WriteLine("Excelワークブック初期化完了");
        }

        /// <summary>
        /// Renames the old sheets, adds the five report sheets with their headers, and then deletes
        /// the renamed sheets. Sheet names must be unique, so the old sheets are renamed before new
        /// sheets reuse names like "Lists". A workbook cannot have zero sheets, so the old ones are
        /// removed only after the new ones exist.
        /// </summary>
        private void initWB(Workbook wb) {
            //全てのシートの後ろに、"--delete--"を付ける
            foreach (Worksheet w in wb.Sheets) {
                // The suffix marks the sheet for the delete loop at the end of initWB.
                w.Name = w.Name + "--delete--";
            }

            //Lists
            {
                // With no Before or After argument, Sheets.Add puts the new sheet before the
                // active sheet and makes it active. As a result, the later sheets end up further
                // left in the tab order.
                Worksheet sheet = (Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                sheet.Name = "Lists";

                // The post-increment fills columns 1 to 8 in order. writeLists must write its
                // values in this same column order.
                int columnCount = 1;
                sheet.Cells[1, columnCount++] = "タイトル";
                sheet.Cells[1, columnCount++] = "権限継承";
                sheet.Cells[1, columnCount++] = "アイテム（ALL）";
                sheet.Cells[1, columnCount++] = "アイテム（権限継承削除）";
                sheet.Cells[1, columnCount++] = "BaseTemplate";
                sheet.Cells[1, columnCount++] = "ID";
                sheet.Cells[1, columnCount++] = "コンテンツタイプ";
                sheet.Cells[1, columnCount++] = "サイトID";
            }

            //ContentsTypes
            {
                // Headers are name, field count, ID and site ID, in columns 1 to 4, matching
                // writeContentsTypes.
                Worksheet sheet = (Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                sheet.Name = "ContentsTypes";

                int columnCount = 1;
                sheet.Cells[1, columnCount++] = "名前";
                sheet.Cells[1, columnCount++] = "フィールド数";
                sheet.Cells[1, columnCount++] = "ID";
                sheet.Cells[1, columnCount++] = "サイトID";
            }

            //Sites
            {
                Worksheet sheet = (Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // This sheet is named "Site", and writeSites looks it up by exactly that name.
                sheet.Name = "Site";

                int columnCount = 1;
                sheet.Cells[1, columnCount++] = "階層";
                sheet.Cells[1, columnCount++] = "タイトル";
                sheet.Cells[1, columnCount++] = "権限継承";
                sheet.Cells[1, columnCount++] = "ID";
                sheet.Cells[1, columnCount++] = "ParentID";
            } 

            //SiteCollection
            {
                // Headers are URL, disk size in bytes and disk usage rate, matching
                // writeSiteCollection.
                Worksheet sheet = (Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                sheet.Name = "SiteCollection";

                int columnCount = 1;
                sheet.Cells[1, columnCount++] = "URL";
                sheet.Cells[1, columnCount++] = "ディスクサイズ(byte)";
                sheet.Cells[1, columnCount++] = "ディスク使用率";
            } 

            //Roles
            {
                Worksheet sheet = (Worksheet)wb.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                sheet.Name = "Roles";
                
                int columnCount = 1;
                Range r;

                // Column 1 holds the role name, the 33 permission headers fill columns 2 to 34,
                // and ID ends up in column 35.
                sheet.Cells[1, columnCount++] = "名前";

                sheet.Cells[1, columnCount++] = "リストの管理";
                sheet.Cells[1, columnCount++] = "リストの動作を無視";
                sheet.Cells[1, columnCount++] = "アイテムの追加";
                sheet.Cells[1, columnCount++] = "アイテムの編集";
                sheet.Cells[1, columnCount++] = "アイテムの削除";
                sheet.Cells[1, columnCount++] = "アイテムの表示";
                sheet.Cells[1, columnCount++] = "アイテムの承認";
                sheet.Cells[1, columnCount++] = "アイテムを開く";
                sheet.Cells[1, columnCount++] = "バージョンの表示";
                sheet.Cells[1, columnCount++] = "バージョンの削除";
                sheet.Cells[1, columnCount++] = "通知の作成";
                sheet.Cells[1, columnCount++] = "アプリケーション ページの表示";
                sheet.Cells[1, columnCount++] = "権限の管理";
                sheet.Cells[1, columnCount++] = "Web Analytics データの表示";
                sheet.Cells[1, columnCount++] = "サブサイトの作成";

                sheet.Cells[1, columnCount++] = "Web サイトの管理";
                sheet.Cells[1, columnCount++] = "ページの追加とカスタマイズ";
                sheet.Cells[1, columnCount++] = "テーマと枠線の適用";
                sheet.Cells[1, columnCount++] = "スタイル シートの適用";
                sheet.Cells[1, columnCount++] = "グループの作成";
                sheet.Cells[1, columnCount++] = "ディレクトリの参照";
                sheet.Cells[1, columnCount++] = "セルフサービス サイト作成の使用";
                sheet.Cells[1, columnCount++] = "ページの表示";
                sheet.Cells[1, columnCount++] = "権限の一覧";
                sheet.Cells[1, columnCount++] = "ユーザー情報の閲覧";
                sheet.Cells[1, columnCount++] = "通知の管理";
                sheet.Cells[1, columnCount++] = "リモート インターフェイスの使用";
                sheet.Cells[1, columnCount++] = "クライアント統合機能の使用";
                sheet.Cells[1, columnCount++] = "開く権限";
                sheet.Cells[1, columnCount++] = "個人のユーザー情報の編集";
                sheet.Cells[1, columnCount++] = "個人用ビューの管理";
                sheet.Cells[1, columnCount++] = "個人用 Web パーツの追加/削除";
                sheet.Cells[1, columnCount++] = "個人用 Web パーツの更新";

                sheet.Cells[1, columnCount++] = "ID";

                r = (Range)sheet.Columns[1, Type.Missing];
                r.ColumnWidth = 17;
                // Column 35 is the ID column, given a wider fixed width than the permission
                // columns.
                r = (Range)sheet.Columns[35, Type.Missing];
                r.ColumnWidth = 12;

                // After the ID header, columnCount is 36, so k runs from 2 to 34. That narrows and
                // rotates exactly the 33 permission columns and leaves the name and ID columns
                // alone.
                for (int k = 2; k < columnCount - 1; k++) {
                    r = (Range)sheet.Columns[k, Type.Missing];
                    r.ColumnWidth = 2.75;

                    r = (Range)sheet.Cells[1, k];
                    // An orientation of 90 turns the header text vertical, so long permission
                    // names fit above the narrow 2.75-wide columns.
                    r.Orientation = 90;
                }
            }

            // Alerts are switched off so that Delete does not pop up a confirmation dialog in the
            // hidden instance. They are switched back on after the loop.
            excelApp.DisplayAlerts = false;
            foreach (Worksheet w in wb.Worksheets) {
                // The marker is found anywhere in the name, so only the sheets renamed at the
                // start of initWB match. The new report sheets never contain it.
                if (w.Name.IndexOf("--delete--") >= 0) {
                    w.Delete();
                }
            }
            excelApp.DisplayAlerts = true;
        }

        /// <summary>
        /// The parameter order differs from the column order. The values are placed to match the
        /// header order set in initWB: Title, inheritance, item count, unique-permission item
        /// count, BaseTemplate, Id, content types, siteId. The sheet is looked up by name on every
        /// call.
        /// </summary>
        public override void writeLists(String siteId, String Title, String Id, String HasUniqueRoleAssignments, String BaseTemplate, String ContentTypes, String itemCount, String UniqueRoleItemCount)
        {
            int columnCount = 1;
            Worksheet sheet = (Worksheet)excelWorkbook.Sheets["Lists"];

            sheet.Cells[rowLists, columnCount++] = Title;
            sheet.Cells[rowLists, columnCount++] = HasUniqueRoleAssignments;
            sheet.Cells[rowLists, columnCount++] = itemCount;
            sheet.Cells[rowLists, columnCount++] = UniqueRoleItemCount;
            sheet.Cells[rowLists, columnCount++] = BaseTemplate;
            sheet.Cells[rowLists, columnCount++] = Id;
            sheet.Cells[rowLists, columnCount++] = ContentTypes;
            sheet.Cells[rowLists, columnCount++] = siteId;
            // Moving to the next row keeps the next list from overwriting this one.
            rowLists++;
        }

        /// <summary>
        /// The field count goes into column 2, before Id, to match the ContentsTypes headers.
        /// </summary>
        public override void writeContentsTypes(String siteId, String name, String Id, String fields)
        {
            int columnCount = 1;
            Worksheet sheet = (Worksheet)excelWorkbook.Sheets["ContentsTypes"];

            sheet.Cells[rowContentsTypes, columnCount++] = name;
            sheet.Cells[rowContentsTypes, columnCount++] = fields;
            sheet.Cells[rowContentsTypes, columnCount++] = Id;
            sheet.Cells[rowContentsTypes, columnCount++] = siteId;
            rowContentsTypes++;
        }
        /// <summary>
        /// Writes hierarchy, Title, inheritance flag, Id and parent ID into columns 1 to 5 of the
        /// sheet named "Site".
        /// </summary>
        public override void writeSites(String hierarchy, String Title, String Id, String parentWebId, String HasUniqueRoleAssignments)
        {
            int columnCount = 1;
            Worksheet sheet = (Worksheet)excelWorkbook.Sheets["Site"];

            sheet.Cells[rowSites, columnCount++] = hierarchy;
            sheet.Cells[rowSites, columnCount++] = Title;
            sheet.Cells[rowSites, columnCount++] = HasUniqueRoleAssignments;
            sheet.Cells[rowSites, columnCount++] = Id;
            sheet.Cells[rowSites, columnCount++] = parentWebId;
            rowSites++;
        }
        /// <summary>
        /// Writes one row per call. Storage and usage are stored as the strings the caller passes
        /// in.
        /// </summary>
        public override void writeSiteCollection(String Url, String Storage, String StoragePercentageUsed)
        {
            int columnCount = 1;
            Worksheet sheet = (Worksheet)excelWorkbook.Sheets["SiteCollection"];

            sheet.Cells[rowSiteCollection, columnCount++] = Url;
            sheet.Cells[rowSiteCollection, columnCount++] = Storage;
            sheet.Cells[rowSiteCollection, columnCount++] = StoragePercentageUsed;
            rowSiteCollection++;
        }
        /// <summary>
        /// Id is the second parameter but is written last, into column 35. The 33 permission values
        /// that follow Id are written in parameter order into columns 2 to 34, so this order must
        /// stay in line with the header list in initWB.
        /// </summary>
        public override void writeRoles(String Name, String Id, String ManageLists, String CancelCheckout, String AddListItems, String EditListItems, String DeleteListItems, String ViewListItems, String ApproveItems, String OpenItems, String ViewVersions, String DeleteVersions, String CreateAlerts, String ViewFormPages, String ManagePermissions, String ViewUsageData, String ManageSubwebs, String ManageWeb, String AddAndCustomizePages, String ApplyThemeAndBorder, String ApplyStyleSheets, String CreateGroups, String BrowseDirectories, String CreateSSCSite, String ViewPages, String EnumeratePermissions, String BrowseUserInfo, String ManageAlerts, String UseRemoteAPIs, String UseClientIntegration, String Open, String EditMyUserInfo, String ManagePersonalViews, String AddDelPrivateWebParts, String UpdatePersonalWebParts)
        {
            int columnCount = 1;
            Worksheet sheet = (Worksheet)excelWorkbook.Sheets["Roles"];

            // The cells are filled left to right, so columnCount reaches 36 after Id, the same as
            // in the header setup.
            sheet.Cells[rowRoles, columnCount++] = Name;
            sheet.Cells[rowRoles, columnCount++] = ManageLists;
            sheet.Cells[rowRoles, columnCount++] = CancelCheckout;
            sheet.Cells[rowRoles, columnCount++] = AddListItems;
            sheet.Cells[rowRoles, columnCount++] = EditListItems;
            sheet.Cells[rowRoles, columnCount++] = DeleteListItems;
            sheet.Cells[rowRoles, columnCount++] = ViewListItems;
            sheet.Cells[rowRoles, columnCount++] = ApproveItems;
            sheet.Cells[rowRoles, columnCount++] = OpenItems;
            sheet.Cells[rowRoles, columnCount++] = ViewVersions;
            sheet.Cells[rowRoles, columnCount++] = DeleteVersions;
            sheet.Cells[rowRoles, columnCount++] = CreateAlerts;
            sheet.Cells[rowRoles, columnCount++] = ViewFormPages;
            sheet.Cells[rowRoles, columnCount++] = ManagePermissions;
            sheet.Cells[rowRoles, columnCount++] = ViewUsageData;
            sheet.Cells[rowRoles, columnCount++] = ManageSubwebs;

            sheet.Cells[rowRoles, columnCount++] = ManageWeb;
            sheet.Cells[rowRoles, columnCount++] = AddAndCustomizePages;
            sheet.Cells[rowRoles, columnCount++] = ApplyThemeAndBorder;
            sheet.Cells[rowRoles, columnCount++] = ApplyStyleSheets;
            sheet.Cells[rowRoles, columnCount++] = CreateGroups;
            sheet.Cells[rowRoles, columnCount++] = BrowseDirectories;
            sheet.Cells[rowRoles, columnCount++] = CreateSSCSite;
            sheet.Cells[rowRoles, columnCount++] = ViewPages;
            sheet.Cells[rowRoles, columnCount++] = EnumeratePermissions;
            sheet.Cells[rowRoles, columnCount++] = BrowseUserInfo;
            sheet.Cells[rowRoles, columnCount++] = ManageAlerts;
            sheet.Cells[rowRoles, columnCount++] = UseRemoteAPIs;
            sheet.Cells[rowRoles, columnCount++] = UseClientIntegration;
            sheet.Cells[rowRoles, columnCount++] = Open;
            sheet.Cells[rowRoles, columnCount++] = EditMyUserInfo;
            sheet.Cells[rowRoles, columnCount++] = ManagePersonalViews;
            sheet.Cells[rowRoles, columnCount++] = AddDelPrivateWebParts;
            sheet.Cells[rowRoles, columnCount++] = UpdatePersonalWebParts;

            // The ID value goes into column 35, which initWB set to width 12.
            sheet.Cells[rowRoles, columnCount++] = Id;
            rowRoles++;
        }

        /// <summary>
        /// Save writes to the file the workbook was opened from or saved as in init. The rows are
        /// kept only if this runs before close.
        /// </summary>
        public override void save() {
            excelWorkbook.Save();
        }

        public override void close() {
            // The workbook must be closed before Quit, which then ends the hidden Excel instance.
            excelWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
            excelApp.Quit();

            // Setting the field to null and forcing a garbage collection lets the interop wrappers
            // that still point at the Excel COM objects be released, so the Excel process can
            // exit.
            excelApp = null;

            System.GC.Collect();
        }

    }
}

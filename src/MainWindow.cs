/*
 * Reads a SharePoint site's permission levels, its site collection's storage usage and a tree of
 * webs with their content types and lists, and writes them through a CSV or Excel writer derived
 * from SaveFileBase. Clicking start runs Analyze, which checks the two text boxes, asks for
 * confirmation, opens the writer, obtains a ClientContext by Windows or sign-in-form
 * authentication, then calls getSiteRoles, getSiteInfo and getSiteLists in that order before
 * saving. Each read pairs ClientContext.Load with ExecuteQuery, so every loaded object costs one
 * server round trip. The static readers share nothing but the context and writer passed in;
 * getSiteLists recurses into subsites and calls getUniqueRoleItemNum once per list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Diagnostics;
using Microsoft.SharePoint.Client;
using SPTool.CAuth;
using System.Security.Cryptography.X509Certificates;

namespace GetSPInfo
{
    public partial class MainWindow : System.Windows.Forms.Form
	{

        public MainWindow()
		{
			InitializeComponent();
		}


        /// <summary>
        /// Has the shape of a RemoteCertificateValidationCallback: a certificate with no policy
        /// errors is accepted silently, and any error asks the user, so OK accepts the certificate
        /// and Cancel rejects it.
        /// </summary>
        static public bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            if (MessageBox.Show("信用されないSSL証明書が使用されています。続行しますか？", "確認", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                return true;

            return false;
        }

        /// <summary>
        /// アクセス許可レベルの情報を取得
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="spWeb"></param>
        /// <param name="saveFile"></param>
        static private void getSiteRoles(ClientContext ctx, Web spWeb, SaveFileBase saveFile)
        {
            //権限データの取得
            ctx.Load(spWeb,
                website => website.RoleDefinitions
                );
            // One round trip fetches the role definition collection; each definition's name, id
            // and permissions are then loaded separately inside the loop.
            ctx.ExecuteQuery();

            foreach (RoleDefinition roleDef in spWeb.RoleDefinitions)
            {
                ctx.Load(roleDef,
                    roledef => roledef.Name,
                    roledef => roledef.Id,
                    roledef => roledef.BasePermissions
                    );
                ctx.ExecuteQuery();

                // Each permission becomes "X" when the role's BasePermissions has that flag and an
                // empty string otherwise. The argument order fixes the column order writeRoles
                // receives, so adding or moving a flag means changing that signature as well.
                saveFile.writeRoles(
                    roleDef.Name
                    , roleDef.Id.ToString()
                    , roleDef.BasePermissions.Has(PermissionKind.ManageLists) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.CancelCheckout) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.AddListItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.EditListItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.DeleteListItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ViewListItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ApproveItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.OpenItems) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ViewVersions) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.DeleteVersions) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.CreateAlerts) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ViewFormPages) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ManagePermissions) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ViewUsageData) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ManageSubwebs) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ManageWeb) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.AddAndCustomizePages) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ApplyThemeAndBorder) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ApplyStyleSheets) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.CreateGroups) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.BrowseDirectories) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.CreateSSCSite) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ViewPages) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.EnumeratePermissions) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.BrowseUserInfo) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ManageAlerts) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.UseRemoteAPIs) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.UseClientIntegration) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.Open) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.EditMyUserInfo) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.ManagePersonalViews) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.AddDelPrivateWebParts) ? "X" : ""
                    , roleDef.BasePermissions.Has(PermissionKind.UpdatePersonalWebParts) ? "X" : ""
                    );
            }
        }

        /// <summary>
        /// サイトコレクション情報を取得
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="saveFile"></param>
        static private void getSiteInfo(ClientContext ctx, SaveFileBase saveFile)
        {
            //サイト情報
            ctx.Load(ctx.Site,
                siteinfo => siteinfo.Url
                , siteinfo => siteinfo.Usage
                , siteinfo => siteinfo.Features
                );
            // Usage must be loaded before it is read, or Storage and StoragePercentageUsed throw.
            ctx.ExecuteQuery();

            // Storage and StoragePercentageUsed are written with their default ToString
            // formatting; Features is loaded in the same query but is not written here.
            saveFile.writeSiteCollection(ctx.Site.Url, ctx.Site.Usage.Storage.ToString(), ctx.Site.Usage.StoragePercentageUsed.ToString());
        }

        /// <summary>
        /// Writes one web and everything under it depth-first: the web's own row, then its content
        /// types, then its lists, then each subsite through a recursive call. hierarchy is the
        /// nesting level starting at 1, and parentWebId is the parent web's Id, or "root" at the
        /// top.
        /// </summary>
        static private void getSiteLists(ClientContext ctx, Web spWeb, int hierarchy, String parentWebId, SaveFileBase saveFile)
        {
            //サイト情報
            ctx.Load(spWeb,
                website => website.Title,
                website => website.Id,
                website => website.HasUniqueRoleAssignments
                );
            ctx.ExecuteQuery();

            // The last column is the negation of HasUniqueRoleAssignments, so it reads "True" when
            // the web inherits permissions from its parent and "False" when it has its own.
            saveFile.writeSites(hierarchy.ToString(), spWeb.Title, spWeb.Id.ToString(), parentWebId, (!spWeb.HasUniqueRoleAssignments).ToString());

            //コンテンツ型情報
            ctx.Load(spWeb.ContentTypes);
            ctx.ExecuteQuery();

            foreach (ContentType ctype in spWeb.ContentTypes)
            {
                ctx.Load(ctype,
                    ctypedata => ctypedata.Name,
                    ctypedata => ctypedata.Id,
                    ctypedata => ctypedata.Fields
                    );
                ctx.ExecuteQuery();

                // The field count comes from the Fields collection loaded with each content type,
                // so each type costs one extra query.
                saveFile.writeContentsTypes(spWeb.Id.ToString(), ctype.Name, ctype.Id.ToString(), ctype.Fields.Count.ToString());
            }

            //ライブラリ、リスト情報
            ctx.Load(spWeb.Lists);
            ctx.ExecuteQuery();

            foreach (List lst in spWeb.Lists)
            {
                ctx.Load(lst,
                    list => list.Title,
                    list => list.Id,
                    list => list.ItemCount,
                    list => list.HasUniqueRoleAssignments,
                    list => list.BaseTemplate,
                    list => list.ContentTypes,
                    list => list.RoleAssignments    //SP管理グループの判別用
                    );
                // RoleAssignments is loaded along with the other properties but is not read in
                // this method.
                ctx.ExecuteQuery();

                StringBuilder ctypesString = new StringBuilder();

                //リストに紐付けられているコンテンツ型を取得
                foreach (ContentType listCtype in lst.ContentTypes)
                {
                    ctx.Load(listCtype
                        , tmpctype => tmpctype.Name
                        , tmpctype => tmpctype.Id
                        );
                    ctx.ExecuteQuery();

                    // Entries are joined with no separator: a list with content types A and B
                    // gives "A{idA}B{idB}", and a list with none gives an empty string.
                    ctypesString.Append(listCtype.Name);
                    ctypesString.Append("{");
                    ctypesString.Append(listCtype.Id);
                    ctypesString.Append("}");
                }

                // The inheritance column is negated as it is for webs, and the final column needs
                // a query per item of the list, so this call dominates run time on large lists.
                saveFile.writeLists(
                    spWeb.Id.ToString()
                    , lst.Title
                    , lst.Id.ToString()
                    , (!lst.HasUniqueRoleAssignments).ToString()
                    , lst.BaseTemplate.ToString()
                    , ctypesString.ToString()
                    , lst.ItemCount.ToString()
                    , getUniqueRoleItemNum(ctx, lst).ToString()
                    );
            }

            //サブサイト情報
            ctx.Load(spWeb.Webs);
            ctx.ExecuteQuery();

            foreach (Web tmpWeb in spWeb.Webs)
            {
                // The child gets hierarchy + 1 and this web's Id as its parent, so a subsite of
                // the root is written with level "2" and the root's Id.
                getSiteLists(ctx, tmpWeb, hierarchy + 1, spWeb.Id.ToString(), saveFile);
            }
        }


        /// <summary>
        /// Counts the items of a list that have their own permissions rather than inheriting them;
        /// an empty list returns 0.
        /// </summary>
        static private int getUniqueRoleItemNum(ClientContext ctx, List lst)
        {
            int cnt = 0;
            CamlQuery q = new CamlQuery();
            // An empty View element sets no filter or row limit, so the query asks for the list's
            // items in one request.
            q.ViewXml = "<View></View>";

            ListItemCollection lstitems = lst.GetItems(q);
            ctx.Load(lstitems);
            ctx.ExecuteQuery();

            foreach (ListItem item in lstitems)
            {
                ctx.Load(item
                    , lstitem => lstitem.HasUniqueRoleAssignments
                    );
                // HasUniqueRoleAssignments is loaded one item at a time, so a list of 1,000 items
                // costs 1,001 round trips in total.
                ctx.ExecuteQuery();

                if (item.HasUniqueRoleAssignments)
                {
                    cnt++;
                }
            }

            return cnt;
        }

        private void Analyze()
		{
            //必須チェック
            if (String.IsNullOrEmpty(targetSite.Text) || String.IsNullOrEmpty(saveFilePath.Text))
            {
                // Either box being empty stops here before any writer is created or any connection
                // is made.
                MessageBox.Show("解析対象サイトおよび解析結果ファイルを指定してください。", "エラー");
                return;
            }

            //確認
            if (MessageBox.Show("解析を開始しますか？巨大なサイトの場合長時間を要します。", "確認", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                return;

            // Output is set up before authentication, so a failed sign-in still leaves the file
            // initialized; the finally block closes it.
            SaveFileBase openedFile = null;
            try
            {
                //SaveFile 初期化
                SaveFileBase saveFile;

                // The two format buttons share one group box, so Excel is used whenever CSV is not
                // the checked one.
                if (rbOutputFormatCSV.Checked)
                    saveFile = new SaveFileCSV();
                else
                    saveFile = new SaveFileExcel();

                saveFile.init(saveFilePath.Text);
                // openedFile is set only after init returns, so the finally block never closes a
                // writer whose init threw.
                openedFile = saveFile;

                //認証
                Console.WriteLine("SharePointへ接続開始");
                // A using statement on a null context is allowed and disposes nothing. When the
                // context is null no data is read, yet the file is still saved and completion is
                // still reported.
                using (ClientContext ctx = getAuthenticatedContext(targetSite.Text, rbUseWindowsAuth.Checked))
                {
                    //認証完了
                    if (ctx != null)
                    {
                        Console.WriteLine("SharePoint認証完了");
                        Console.WriteLine("SharePointサイト情報取得開始");

                        // Roles, site collection info and webs are written in this order, each to
                        // its own file or sheet.
                        getSiteRoles(ctx, ctx.Web, saveFile);

                        getSiteInfo(ctx, saveFile);

                        getSiteLists(ctx, ctx.Web, 1, "root", saveFile);
                    }
                }

                Console.WriteLine("SharePointサイト情報取得完了");

                saveFile.save();
                Console.WriteLine("保存完了");
            }
            finally
            {
                // An initialized file is closed even when a read or the save throws; the
                // exception then skips the completion message and escapes to the click handler.
                if (openedFile != null)
                    openedFile.close();

                //ガベージコレクションを起動して、参照できないオブジェクトを破棄してメモリを開放する
                System.GC.Collect();
            }

            MessageBox.Show("解析完了");
		}


        /// <summary>
        /// 認証を実施し、認証済みコンテキストを返却する
        /// </summary>
        /// <param name="siteURL"></param>
        /// <param name="flgWindowsAuth"></param>
        /// <returns></returns>
        private ClientContext getAuthenticatedContext(string siteURL, bool flgWindowsAuth)
        {
            // Windows authentication builds a plain ClientContext with no credentials set here;
            // otherwise the context comes from ClaimClientContext, which drives the sign-in form.
            if (flgWindowsAuth)
                return new ClientContext(siteURL);
            else
                return ClaimClientContext.GetAuthenticatedContext(siteURL);
        }


		void selectSaveFilePath_Click(object sender, EventArgs e)
		{
            // The user picks a folder, not a file, so saveFilePath holds a directory that is
            // passed to the writer's init. Cancelling the dialog leaves the previous text
            // unchanged.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "解析結果ファイルの出力先を選択してください";
            fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                saveFilePath.Text = fbd.SelectedPath;
		}

        void startAnalyze_Click(object sender, EventArgs e)
        {
            // Analyze runs on the UI thread, so the window stops responding until the analysis
            // finishes or throws.
            Analyze();
        }

        void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://dev.example");
        }

        
    }
}

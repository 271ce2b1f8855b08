using System;

namespace GetSPInfo
{
    /// <summary>
    /// Base writer whose members all do nothing, so a subclass overrides only the outputs it
    /// produces. The caller is expected to call init first, then any write method, then save and
    /// close.
    /// </summary>
    public class SaveFileBase
    {
        /// <summary>
        /// データ書込前の初期化処理
        /// </summary>
        public virtual void init(string strFilePath)
        {
        }

        /// <summary>
        /// Takes one string per permission flag after the role name and ID. A subclass writing
        /// columns must keep its header order in step with the order it writes these values in,
        /// or values land under the wrong column.
        /// </summary>
        public virtual void writeRoles(String Name, string Id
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
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="Storage"></param>
        /// <param name="StoragePercentageUsed"></param>
        public virtual void writeSiteCollection(String Url, string Storage, string StoragePercentageUsed)
        {
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="Id"></param>
        public virtual void writeSites(String hierarchy, string Title, string Id, string parentWebId, string HasUniqueRoleAssignments)
        {
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        public virtual void writeContentsTypes(String siteId, string name, string Id, string fields)
        {
        }

        /// <summary>
        /// ファイルへ書込
        /// </summary>
        public virtual void writeLists(String siteId, string Title, string Id, string HasUniqueRoleAssignments, string BaseTemplate, string ContentTypes, string itemCount, string UniqueRoleItemCount)
        {
        }

        /// <summary>
        /// 最終処理（ファイル保存やファイルへのリソース解放など）
        /// </summary>
        public virtual void save()
        {
        }

        /// <summary>
        /// 最終処理（Excel使用後のプロセス殺しなど）
        /// </summary>
        public virtual void close()
        {
        }
    }
}

// Stand-in for the SharePoint client library (Microsoft.SharePoint.Client): only the types and
// members that GetSPInfo calls. ExecuteQuery asks the site over HTTP (the SharePoint server
// stand-in, stubs/sharepoint_server.py) for the site's data and fills every object loaded since the
// last query from the answer. An object's values can be read only once it has been loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public class ClientContext : IDisposable
    {
        readonly string url;
        readonly List<ClientObject> pending = new List<ClientObject>();
        Web web;
        Site site;

        public ClientContext(string webFullUrl)
        {
            url = webFullUrl.TrimEnd('/');
        }

        /// <summary>Raised before each request is sent, so the caller can add to it (cookies, headers).</summary>
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        public Web Web => web ?? (web = new Web { Locate = root => root.Element("Web") });

        public Site Site => site ?? (site = new Site { Locate = root => root });

        /// <summary>
        /// Marks the object for the next ExecuteQuery, with every client object (collection) that a
        /// retrieval names, as list => list.ContentTypes does.
        /// </summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            pending.Add(clientObject);
            foreach (Expression<Func<T, object>> retrieval in retrievals)
            {
                Expression body = retrieval.Body is UnaryExpression convert ? convert.Operand : retrieval.Body;
                if (body is MemberExpression member && member.Member is PropertyInfo property
                    && typeof(ClientObject).IsAssignableFrom(property.PropertyType))
                    pending.Add((ClientObject)property.GetValue(clientObject));
            }
        }

        /// <summary>
        /// One round trip: sends the process's default credentials, throws WebException when the
        /// server refuses or cannot be reached.
        /// </summary>
        public void ExecuteQuery()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + "/_vti_bin/site.xml");
            request.UseDefaultCredentials = true;
            ExecutingWebRequest?.Invoke(this, new WebRequestEventArgs(new WebRequestExecutor(request)));

            XElement root;
            using (WebResponse response = request.GetResponse())
                root = XDocument.Load(response.GetResponseStream()).Root;

            foreach (ClientObject clientObject in pending)
                clientObject.Data = clientObject.Locate(root);
            pending.Clear();
        }

        public void Dispose()
        {
            pending.Clear();
        }
    }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor)
        {
            WebRequestExecutor = executor;
        }

        public WebRequestExecutor WebRequestExecutor { get; }
    }

    public class WebRequestExecutor
    {
        public WebRequestExecutor(HttpWebRequest request)
        {
            WebRequest = request;
        }

        public HttpWebRequest WebRequest { get; }
    }

    /// <summary>An object of the site, found in each answer by Locate.</summary>
    public class ClientObject
    {
        internal Func<XElement, XElement> Locate;
        readonly Dictionary<string, ClientObject> children = new Dictionary<string, ClientObject>();
        XElement data;

        internal XElement Data
        {
            get
            {
                if (data == null)
                    throw new InvalidOperationException(GetType().Name + " has not been loaded: call Load and ExecuteQuery first.");
                return data;
            }
            set { data = value; }
        }

        internal string Attribute(string name) => (string)Data.Attribute(name);

        internal bool HasUniqueRoles => (bool?)Data.Attribute("HasUniqueRoleAssignments") ?? false;

        /// <summary>The collection of the child elements named tag, the same object on every call.</summary>
        internal ClientObjectCollection<T> Children<T>(string tag) where T : ClientObject, new()
        {
            ClientObject collection;
            if (!children.TryGetValue(tag, out collection))
                children[tag] = collection = new ClientObjectCollection<T>(this, tag);
            return (ClientObjectCollection<T>)collection;
        }
    }

    public class ClientObjectCollection<T> : ClientObject, IEnumerable<T> where T : ClientObject, new()
    {
        readonly string tag;

        internal ClientObjectCollection(ClientObject parent, string tag)
        {
            this.tag = tag;
            Locate = root => parent.Locate(root);
        }

        public int Count => Data.Elements(tag).Count();

        /// <summary>Each item must be loaded itself before its values are read.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                int index = i;
                yield return new T { Locate = root => Locate(root).Elements(tag).ElementAt(index) };
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Web : ClientObject
    {
        public string Title => Attribute("Title");
        public Guid Id => new Guid(Attribute("Id"));
        public bool HasUniqueRoleAssignments => HasUniqueRoles;
        public ClientObjectCollection<RoleDefinition> RoleDefinitions => Children<RoleDefinition>("RoleDefinition");
        public ClientObjectCollection<ContentType> ContentTypes => Children<ContentType>("ContentType");
        public ClientObjectCollection<List> Lists => Children<List>("List");
        public ClientObjectCollection<Web> Webs => Children<Web>("Web");
    }

    public class Site : ClientObject
    {
        public string Url => Attribute("Url");
        public UsageInfo Usage => new UsageInfo((long)Data.Attribute("Storage"), (double)Data.Attribute("StoragePercentageUsed"));
        public ClientObjectCollection<Feature> Features => Children<Feature>("Feature");
    }

    public class UsageInfo
    {
        internal UsageInfo(long storage, double storagePercentageUsed)
        {
            Storage = storage;
            StoragePercentageUsed = storagePercentageUsed;
        }

        public long Storage { get; }
        public double StoragePercentageUsed { get; }
    }

    public class Feature : ClientObject { }

    public class RoleDefinition : ClientObject
    {
        public string Name => Attribute("Name");
        public int Id => (int)Data.Attribute("Id");
        public BasePermissions BasePermissions => new BasePermissions(Attribute("BasePermissions"));
    }

    /// <summary>The permissions of a role, named by PermissionKind and separated by spaces in the answer.</summary>
    public class BasePermissions
    {
        readonly HashSet<string> kinds;

        internal BasePermissions(string kinds)
        {
            this.kinds = new HashSet<string>((kinds ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public bool Has(PermissionKind perm) => kinds.Contains(perm.ToString());
    }

    public enum PermissionKind
    {
        ManageLists, CancelCheckout, AddListItems, EditListItems, DeleteListItems, ViewListItems,
        ApproveItems, OpenItems, ViewVersions, DeleteVersions, CreateAlerts, ViewFormPages,
        ManagePermissions, ViewUsageData, ManageSubwebs, ManageWeb, AddAndCustomizePages,
        ApplyThemeAndBorder, ApplyStyleSheets, CreateGroups, BrowseDirectories, CreateSSCSite,
        ViewPages, EnumeratePermissions, BrowseUserInfo, ManageAlerts, UseRemoteAPIs,
        UseClientIntegration, Open, EditMyUserInfo, ManagePersonalViews, AddDelPrivateWebParts,
        UpdatePersonalWebParts
    }

    public class ContentType : ClientObject
    {
        public string Name => Attribute("Name");
        public string Id => Attribute("Id");
        public ClientObjectCollection<Field> Fields => Children<Field>("Field");
    }

    public class Field : ClientObject { }

    public class List : ClientObject
    {
        public string Title => Attribute("Title");
        public Guid Id => new Guid(Attribute("Id"));
        public int ItemCount => Data.Elements("Item").Count();
        public bool HasUniqueRoleAssignments => HasUniqueRoles;
        public int BaseTemplate => (int)Data.Attribute("BaseTemplate");
        public ClientObjectCollection<ContentType> ContentTypes => Children<ContentType>("ContentType");
        public ClientObjectCollection<RoleAssignment> RoleAssignments => Children<RoleAssignment>("RoleAssignment");

        /// <summary>A new collection of the list's items on every call; the query's view is not applied.</summary>
        public ListItemCollection GetItems(CamlQuery query) => new ListItemCollection(this);
    }

    public class RoleAssignment : ClientObject { }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        internal ListItemCollection(List list) : base(list, "Item") { }
    }

    public class ListItem : ClientObject
    {
        public bool HasUniqueRoleAssignments => HasUniqueRoles;
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
    }
}

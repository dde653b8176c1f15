// Stand-in for Android (Mono.Android): not the real Mono.Android. What the phone's own apps answer for the
// program: the browser on Google's sign-in page, the system pickers that an implicit intent started for a result reaches (answered as the user would,
// as the settings say), the dialer (ACTION_DIAL), the contacts provider (the phone's contacts, kept in contacts.tsv in the data folder),
// the media store (files saved to the shared Download folder) and the documents of the removable volume; the phone's own screens
// (settings, dialer, browser, the contacts app's editor and contact view) in front of the program until the user backs out.
// Settings: DRARINIX_PICK_FILE (the file the user picks, a path), DRARINIX_PICK_CONTACT (the contact the user
// picks: "Name <address>" or an address of one of the phone's contacts), DRARINIX_PICK_DOCUMENT (the document the
// user picks or the folder where the user creates one, a path on the removable volume); each unset: the user
// backs out (Canceled). DRARINIX_GOOGLE_ACCOUNT: the Google account the user signs in with on Google's sign-in page in the
// browser (default none: the user backs out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>The system's screens that answer an implicit intent no component of the program takes.</summary>
    internal static class SystemScreens
    {
        private static string Setting(string name) => System.Environment.GetEnvironmentVariable(name) is string v && v.Trim() != "" ? v.Trim() : null;

        /// <summary>True when a system screen takes the intent; its answer in result and data.</summary>
        internal static bool Answer(Intent intent, out Result result, out Intent data)
        {
            result = Result.Canceled;
            data = null;
            switch (intent.Action)
            {
                case Intent.ActionGetContent:
                    // The chooser (the documents app): the file the user picks, as a document with its type.
                    var file = Setting("DRARINIX_PICK_FILE");
                    if (file != null && System.IO.File.Exists(file))
                        data = new Intent().SetData(DocumentsProvider.UriOf(System.IO.Path.GetFullPath(file)));
                    break;
                case Intent.ActionPick:
                    // The contacts app: the mail address of the contact the user picks.
                    var contact = Setting("DRARINIX_PICK_CONTACT");
                    var row = contact == null ? null : ContactsProvider.EmailRowOf(contact);
                    if (row != null)
                        data = new Intent().SetData(Android.Net.Uri.Parse("content://" + ContactsProvider.Authority + "/data/" + row));
                    break;
                case Intent.ActionOpenDocument:
                case Intent.ActionCreateDocument:
                    // The documents app: the document the user picks, or a new document made in the folder the user picks.
                    var picked = Setting("DRARINIX_PICK_DOCUMENT");
                    if (picked == null)
                        break;
                    var path = DocumentsProvider.PathOf(picked);
                    if (intent.Action == Intent.ActionCreateDocument)
                    {
                        if (!Directory.Exists(path))
                            break;
                        path = System.IO.Path.Combine(path, intent.GetStringExtra(Intent.ExtraTitle) ?? "untitled");
                        System.IO.File.WriteAllBytes(path, new byte[0]);
                    }
                    else if (!System.IO.File.Exists(path))
                        break;
                    data = new Intent().SetData(DocumentsProvider.UriOf(path));
                    data.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                    break;
                default:
                    return false;
            }
            if (data != null)
                result = Result.Ok;
            return true;
        }

        /// <summary>The browser, when the intent opens Google's sign-in page (accounts.google.com): the user signs in with the phone's
        /// Google account ($DRARINIX_GOOGLE_ACCOUNT) and Google sends the browser on to the page's redirect URI with a code and the
        /// request's state; unset, the user backs out of the browser. Other pages: false.</summary>
        internal static bool Browse(Intent intent)
        {
            if (intent.Action != Intent.ActionView || !System.Uri.TryCreate(intent.DataString, UriKind.Absolute, out var page) || page.Host != "accounts.google.com" || !page.AbsolutePath.StartsWith("/o/oauth2/"))
                return false;
            var app = AndroidHost.Top;
            app?.Stop();
            var query = page.Query.TrimStart('?').Split('&').Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
                .ToDictionary(p => System.Uri.UnescapeDataString(p[0]), p => System.Uri.UnescapeDataString(p[1]));
            if (Setting("DRARINIX_GOOGLE_ACCOUNT") == null || !query.TryGetValue("redirect_uri", out var redirect))
            {
                AndroidHost.Post(() => app?.Show());
                return true;
            }
            var answer = redirect + "?code=" + Guid.NewGuid().ToString("N") + (query.TryGetValue("state", out var state) ? "&state=" + System.Uri.EscapeDataString(state) : "");
            AndroidHost.Post(() => Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(answer)).AddFlags(ActivityFlags.NewTask)));
            return true;
        }

        /// <summary>True when one of the phone's own apps shows the intent (see <see cref="ShownBy"/>).</summary>
        internal static bool Shows(Intent intent) => ShownBy(intent) != null;

        /// <summary>The package of the phone's own app that shows the intent, else null: the settings app's screens (android.settings.*,
        /// the app's details screen among them), the dialer with the number of its tel: data filled in (the user places the call there),
        /// the browser on a web page, the contacts app's editor of a contact (ACTION_INSERT_OR_EDIT of a contact item, ACTION_INSERT
        /// into the contacts) filled in from the intent's extras, and its view of a contact (ACTION_VIEW of content://com.android.contacts/contacts/&lt;id&gt;).</summary>
        internal static string ShownBy(Intent intent) =>
            intent.Action?.StartsWith("android.settings.") == true ? "com.android.settings"
            : intent.Action == Intent.ActionDial && (intent.Data == null || intent.Data.Scheme == "tel") ? "com.android.dialer"
            : intent.Action == Intent.ActionView && (intent.Data?.Scheme == "http" || intent.Data?.Scheme == "https") ? "com.android.browser"
            : intent.Action == Intent.ActionInsertOrEdit && intent.Type == Android.Provider.ContactsContract.Contacts.ContentItemType
                || intent.Action == "android.intent.action.INSERT" && intent.Type == "vnd.android.cursor.dir/contact"
                || intent.Action == Intent.ActionView && intent.DataString?.StartsWith(Android.Provider.ContactsContract.Contacts.ContentUri + "/") == true ? "com.android.contacts"
            : null;

        /// <summary>The phone's own providers, by authority.</summary>
        internal static ContentProvider Provider(string authority) => authority switch
        {
            ContactsProvider.Authority => new ContactsProvider(),
            MediaProvider.Authority => new MediaProvider(),
            DocumentsProvider.Authority => new DocumentsProvider(),
            Com.Sonymobile.Home.Resourceprovider.BadgeProvider.Authority => new Com.Sonymobile.Home.Resourceprovider.BadgeProvider(),
            _ => null,
        };

        /// <summary>Rows for a query: the columns asked (all when none), the rows that match "column = ?" selections, sorted.</summary>
        internal static Android.Database.ICursor Cursor(string[] columns, IEnumerable<Dictionary<string, object>> rows, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var asked = projection ?? columns;
            foreach (var c in asked)
                if (!columns.Contains(c))
                    throw new Java.Lang.IllegalArgumentException("Invalid column " + c);
            var list = rows.ToList();
            if (!string.IsNullOrWhiteSpace(selection))
            {
                var args = new Queue<string>(selectionArgs ?? new string[0]);
                foreach (var term in selection.Split(new[] { " AND ", " and " }, StringSplitOptions.None))
                {
                    var parts = term.Split('=');
                    var column = parts[0].Trim();
                    var value = parts[1].Trim() == "?" ? args.Dequeue() : parts[1].Trim().Trim('\'');
                    list = list.Where(r => r.TryGetValue(column, out var v) && v?.ToString() == value).ToList();
                }
            }
            if (!string.IsNullOrWhiteSpace(sortOrder))
            {
                var by = sortOrder.Trim().Split(' ');
                list = by.Length > 1 && by[1].ToUpperInvariant() == "DESC"
                    ? list.OrderByDescending(r => r.TryGetValue(by[0], out var v) ? v : null).ToList()
                    : list.OrderBy(r => r.TryGetValue(by[0], out var v) ? v : null).ToList();
            }
            var cursor = new Android.Database.MatrixCursor(asked);
            foreach (var r in list)
                cursor.AddRow(asked.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray());
            return cursor;
        }
    }

    /// <summary>The contacts provider (com.android.contacts) over the phone's contacts: contacts.tsv in the data folder,
    /// one contact a line: display name, mail addresses (comma-separated), phone numbers (comma-separated), by tabs.</summary>
    internal sealed class ContactsProvider : ContentProvider
    {
        internal const string Authority = "com.android.contacts";
        private const string NameType = "vnd.android.cursor.item/name", EmailType = "vnd.android.cursor.item/email_v2", PhoneType = "vnd.android.cursor.item/phone_v2";
        private static readonly string[] DataColumns = { "_id", "contact_id", "lookup", "mimetype", "display_name", "photo_id", "photo_uri", "data1", "data2", "data3", "data5", "data7", "data8", "data9" };
        private static readonly string[] ContactColumns = { "_id", "lookup", "display_name", "photo_id", "photo_uri", "has_phone_number" };

        internal static string FilePath => System.IO.Path.Combine(Context.DataRoot, "contacts.tsv");

        /// <summary>The contacts of the file: id (its line among the contacts, from 1), name, addresses, numbers.</summary>
        private static List<(int id, string name, string[] mails, string[] phones)> Contacts()
        {
            var list = new List<(int, string, string[], string[])>();
            if (!System.IO.File.Exists(FilePath))
                return list;
            foreach (var line in System.IO.File.ReadAllLines(FilePath).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                var f = line.Split('\t');
                string[] Items(int i) => f.Length > i ? f[i].Split(',').Select(x => x.Trim()).Where(x => x != "").ToArray() : new string[0];
                list.Add((list.Count + 1, f[0].Trim(), Items(1), Items(2)));
            }
            return list;
        }

        /// <summary>The Data table: per contact its name row, then a row per address and per number (row id: contact id * 1000 + its place).</summary>
        private static IEnumerable<Dictionary<string, object>> DataRows()
        {
            foreach (var (id, name, mails, phones) in Contacts())
            {
                Dictionary<string, object> Row(int n, string type, string data1) => new Dictionary<string, object>
                {
                    ["_id"] = id * 1000 + n, ["contact_id"] = id, ["lookup"] = id.ToString(), ["mimetype"] = type, ["display_name"] = name, ["photo_id"] = 0, ["data1"] = data1,
                };
                yield return Row(0, NameType, name);
                for (var i = 0; i < mails.Length; i++)
                    yield return Row(1 + i, EmailType, mails[i]);
                for (var i = 0; i < phones.Length; i++)
                    yield return Row(1 + mails.Length + i, PhoneType, phones[i]);
            }
        }

        /// <summary>The id of the address row of the contact given as "Name &lt;address&gt;" or an address.</summary>
        internal static int? EmailRowOf(string contact)
        {
            var open = contact.LastIndexOf('<');
            var address = (open >= 0 ? contact.Substring(open + 1).TrimEnd('>') : contact).Trim();
            var name = open > 0 ? contact.Substring(0, open).Trim().Trim('"') : null;
            return DataRows().Where(r => (string)r["mimetype"] == EmailType && string.Equals((string)r["data1"], address, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(name) || (string)r["display_name"] == name)).Select(r => (int?)r["_id"]).FirstOrDefault();
        }

        public override bool OnCreate() => true;

        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var segments = uri.PathSegments;
            if (segments.FirstOrDefault() == "contacts")
                return SystemScreens.Cursor(ContactColumns, Contacts().Where(c => segments.Count < 2 || segments[1] == c.id.ToString()).Select(c => new Dictionary<string, object>
                {
                    ["_id"] = c.id, ["lookup"] = c.id.ToString(), ["display_name"] = c.name, ["photo_id"] = 0, ["has_phone_number"] = c.phones.Length > 0 ? 1 : 0,
                }), projection, selection, selectionArgs, sortOrder);
            if (segments.FirstOrDefault() != "data")
                return null;
            var rows = DataRows();
            if (segments.Count > 1)
                rows = segments[1] switch
                {
                    "emails" => rows.Where(r => (string)r["mimetype"] == EmailType),
                    "phones" => rows.Where(r => (string)r["mimetype"] == PhoneType),
                    _ => rows.Where(r => r["_id"].ToString() == segments[1]),
                };
            return SystemScreens.Cursor(DataColumns, rows, projection, selection, selectionArgs, sortOrder);
        }

        public override string GetType(Android.Net.Uri uri) => null;
        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) => throw new Java.Lang.UnsupportedOperationException("Contacts are edited in the contacts app");
        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => throw new Java.Lang.UnsupportedOperationException("Contacts are edited in the contacts app");
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => throw new Java.Lang.UnsupportedOperationException("Contacts are edited in the contacts app");
    }

    /// <summary>The media store (media): a file inserted goes into the shared Download folder; its rows (id and path) are kept in media.tsv.</summary>
    internal sealed class MediaProvider : ContentProvider
    {
        internal const string Authority = "media";
        private static readonly object gate = new object();
        private static string IndexPath => System.IO.Path.Combine(Context.DataRoot, "media.tsv");

        private static Dictionary<long, string> Rows()
        {
            var rows = new Dictionary<long, string>();
            if (System.IO.File.Exists(IndexPath))
                foreach (var f in System.IO.File.ReadAllLines(IndexPath).Select(l => l.Split('\t')).Where(f => f.Length == 2))
                    rows[long.Parse(f[0])] = f[1];
            return rows;
        }

        private static void Save(Dictionary<long, string> rows) => System.IO.File.WriteAllLines(IndexPath, rows.Select(r => r.Key + "\t" + r.Value));

        private static string PathOf(Android.Net.Uri uri)
        {
            lock (gate)
                return long.TryParse(uri.LastPathSegment, out var id) && Rows().TryGetValue(id, out var path) ? path : null;
        }

        public override bool OnCreate() => true;

        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var folder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;
            var name = System.IO.Path.GetFileName(values?.GetAsString(Android.Provider.MediaStore.IMediaColumns.DisplayName) ?? "") is string n && n != "" ? n : "download";
            lock (gate)
            {
                // A name taken already gets a number, as the media store does.
                var path = System.IO.Path.Combine(folder, name);
                for (var i = 1; System.IO.File.Exists(path); i++)
                    path = System.IO.Path.Combine(folder, System.IO.Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + System.IO.Path.GetExtension(name));
                System.IO.File.WriteAllBytes(path, new byte[0]);
                var rows = Rows();
                var id = rows.Count == 0 ? 1 : rows.Keys.Max() + 1;
                rows[id] = path;
                Save(rows);
                return Android.Net.Uri.Parse(uri.ToString().TrimEnd('/') + "/" + id);
            }
        }

        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            lock (gate)
            {
                var rows = Rows();
                if (!long.TryParse(uri.LastPathSegment, out var id) || !rows.TryGetValue(id, out var path))
                    return 0;
                System.IO.File.Delete(path);
                rows.Remove(id);
                Save(rows);
                return 1;
            }
        }

        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = PathOf(uri);
            var rows = path == null ? new Dictionary<string, object>[0] : new[] { new Dictionary<string, object>
            {
                ["_id"] = long.Parse(uri.LastPathSegment), ["_display_name"] = System.IO.Path.GetFileName(path), ["_size"] = new FileInfo(path).Length, ["_data"] = path, ["mime_type"] = GetType(uri),
            } };
            return SystemScreens.Cursor(new[] { "_id", "_display_name", "_size", "_data", "mime_type" }, rows, projection, selection, selectionArgs, sortOrder);
        }

        public override string GetType(Android.Net.Uri uri) => PathOf(uri) is string path
            ? Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(path)) : null;
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => 0;
        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) =>
            ParcelFileDescriptor.Open(new Java.IO.File(PathOf(uri) ?? throw new Java.IO.FileNotFoundException(uri.ToString())), ParcelFileDescriptor.ParseMode(mode));
    }

    /// <summary>The documents of the phone's storage (com.android.externalstorage.documents): document ids "UUID:path" on the
    /// removable volume, "primary:path" on the shared storage.</summary>
    internal sealed class DocumentsProvider : ContentProvider
    {
        internal const string Authority = "com.android.externalstorage.documents";

        private static string Removable => Android.OS.Storage.StorageManager.Removable.Directory.Path;
        private static string Primary => Android.OS.Environment.ExternalStorageDirectory.Path;

        /// <summary>A path the user picks: relative to the removable volume, or a full path.</summary>
        internal static string PathOf(string picked) => System.IO.Path.GetFullPath(System.IO.Path.IsPathRooted(picked) ? picked : System.IO.Path.Combine(Removable, picked));

        internal static Android.Net.Uri UriOf(string path)
        {
            string Within(string root) => System.IO.Path.GetRelativePath(System.IO.Path.GetFullPath(root), path) is string r && !r.StartsWith("..") ? (r == "." ? "" : r) : null;
            var id = Within(Removable) is string onCard ? Android.OS.Storage.StorageManager.Removable.Uuid + ":" + onCard : "primary:" + (Within(Primary) ?? path);
            return Android.Net.Uri.Parse("content://" + Authority + "/document/" + System.Uri.EscapeDataString(id));
        }

        private static string FileOf(Android.Net.Uri uri)
        {
            var segments = uri.PathSegments;
            var id = segments.Count >= 2 ? segments[segments.Count - 1] : throw new Java.IO.FileNotFoundException(uri.ToString());
            var colon = id.IndexOf(':');
            var volume = id.Substring(0, Math.Max(0, colon));
            var root = volume == "primary" ? Primary : volume == Android.OS.Storage.StorageManager.Removable.Uuid ? Removable : throw new Java.IO.FileNotFoundException(uri.ToString());
            return System.IO.Path.Combine(root, id.Substring(colon + 1));
        }

        public override bool OnCreate() => true;

        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = FileOf(uri);
            var rows = System.IO.File.Exists(path) ? new[] { new Dictionary<string, object> { ["_display_name"] = System.IO.Path.GetFileName(path), ["_size"] = new FileInfo(path).Length } } : new Dictionary<string, object>[0];
            return SystemScreens.Cursor(new[] { "_display_name", "_size" }, rows, projection, selection, selectionArgs, sortOrder);
        }

        public override string GetType(Android.Net.Uri uri) =>
            Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(FileOf(uri))) ?? "application/octet-stream";
        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) => throw new Java.Lang.UnsupportedOperationException("Documents are made through the documents app");
        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => new Java.IO.File(FileOf(uri)).Delete() ? 1 : 0;
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => 0;
        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) => ParcelFileDescriptor.Open(new Java.IO.File(FileOf(uri)), ParcelFileDescriptor.ParseMode(mode));
    }
}

/*
 * A content provider whose delete, insert, update, type and query operations all return 0 or null,
 * and whose OnCreate only reports success. GetDefaultRendererClassName creates a Xamarin.Forms
 * renderer for a bare View with the provider's context. It returns the renderer's Java canonical
 * class name, or null when the renderer is not a Java object.
 */
using Android.Content;
using Android.Database;
using Android.Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DRARINIX.Common.Droid.TestUtilities
{
    public class ApplicationInformationProvider : ContentProvider
    {
        // 標準デフォルトレンダラクラス名。標準アプリ情報取得用コンテントプロバイダー定義でも使用するため、そちらと合わせること
        private const string ColumnNameDefaultRendererClassName = "default_renderer_class_name";

        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            // 使用しない。実装しない
            return 0;
        }

        public override string GetType(Uri uri)
        {
            // 使用しない。実装しない
            return null;
        }

        public override Uri Insert(Uri uri, ContentValues values)
        {
            // 使用しない。実装しない
            return null;
        }

        public override bool OnCreate()
        {
            // 常に生成されるための処理。生成時に呼ばれるため、初期化は行わない
            return true;
        }

        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            // 使用しない。実装しない
            return 0;
        }

        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return null;
        }

        private string GetDefaultRendererClassName()
        {
            IVisualElementRenderer renderer = Platform.CreateRendererWithContext(new DummyView(), Context);
            if (renderer is Java.Lang.Object obj)
            {
                return obj.Class.CanonicalName;
            }
            return null;
        }

        /// <summary>
        /// An empty View subclass, used only as the element passed to the renderer lookup.
        /// </summary>
        private class DummyView : View
        {
        }
    }
}

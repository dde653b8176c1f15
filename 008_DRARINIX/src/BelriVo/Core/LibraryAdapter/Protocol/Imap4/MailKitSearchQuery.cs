/*
 * Wraps a MailKit SearchQuery so search conditions can travel through IBelriVoSearchQuery. The
 * query is fixed at construction and handed back as an object, so consumers cast it back.
 */
using BelriVo.Core.Protocol;
using MailKit.Search;
using MimeKit;
using System.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitを使用した検索クエリ.
    /// </summary>
    [SecuritySafeCritical]
    public class MailKitSearchQuery : IBelriVoSearchQuery
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="searchQuery">検索クエリ.</param>
        public MailKitSearchQuery(SearchQuery searchQuery)
        {
            SearchQuery = searchQuery;
        }

        /// <summary>
        /// MailKitのMailKit.Search.SearchQueryオブジェクト.
        /// </summary>
        SearchQuery SearchQuery { get; }

        /// <summary>
        /// MailKitのMailKit.Search.SearchQueryオブジェクトを取得する.
        /// </summary>
        /// <returns>MailKitのMailKit.Search.SearchQueryオブジェクト.</returns>
        [SecurityCritical]
        public object GetSearchQuery()
        {
            // Returns the stored query unchanged; MailKitMailFolder.Search checks its type before
            // casting.
            return SearchQuery;
        }
    }
}

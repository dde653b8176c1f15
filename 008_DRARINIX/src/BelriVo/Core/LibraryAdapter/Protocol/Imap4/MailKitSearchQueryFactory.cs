/*
 * Builds search conditions for MailKitMailFolder.Search by calling MailKit's SearchQuery factory
 * methods and wrapping each result in a MailKitSearchQuery. Not, And and Or unwrap their arguments
 * with GetSearchQuery and a direct cast. They therefore compose only wrappers whose object is a
 * MailKit SearchQuery. Nesting them builds one MailKit query tree that is sent to the server in a
 * single search.
 */
using BelriVo.Core.Protocol;
using MailKit.Search;
using System;
using System.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitを使用した検索クエリを生成するファクトリ.
    /// </summary>
    [SecuritySafeCritical]
    public class MailKitSearchQueryFactory : IBelriVoSearchQueryFactory
    {
        /// <summary>
        /// 指定された日付より前の日付に配信された全てのメッセージにマッチする検索クエリを生成する.
        /// </summary>
        /// <param name="date">検索対象とする日付.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery DeliveredBefore(DateTime date)
        {
            // IMAP compares the internal delivery date by its date part only, ignoring time of day
            // and time zone.
            return new MailKitSearchQuery(SearchQuery.DeliveredBefore(date));
        }

        /// <summary>
        /// 指定された日付より後の日付に配信された全てのメッセージにマッチする検索クエリを生成する.
        /// </summary>
        /// <param name="date">検索対象とする日付.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery DeliveredAfter(DateTime date)
        {
            return new MailKitSearchQuery(SearchQuery.DeliveredAfter(date));
        }

        /// <summary>
        /// 指定された検索条件を否定した検索クエリを生成する.
        /// </summary>
        /// <param name="query">検索対象とする検索クエリ.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery Not(IBelriVoSearchQuery query)
        {
            // A wrapped object that is not a SearchQuery makes this cast throw
            // InvalidCastException when the query is built, not when it is searched.
            return new MailKitSearchQuery(SearchQuery.Not((SearchQuery)query.GetSearchQuery()));
        }

        /// <summary>
        /// 指定された左辺と右辺の検索クエリの論理積を取る検索クエリを生成する.
        /// </summary>
        /// <param name="left">左辺.</param>
        /// <param name="right">右辺.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery And(IBelriVoSearchQuery left, IBelriVoSearchQuery right)
        {
            // Example: And(DeliveredAfter(d), Not(MessageId(x))) yields one query matching
            // messages delivered after d whose Message-ID header does not contain x.
            return new MailKitSearchQuery(SearchQuery.And((SearchQuery)left.GetSearchQuery(), (SearchQuery)right.GetSearchQuery()));
        }

        /// <summary>
        /// 指定された左辺と右辺の検索クエリの論理和を取る検索クエリを生成する.
        /// </summary>
        /// <param name="left">左辺.</param>
        /// <param name="right">右辺.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery Or(IBelriVoSearchQuery left, IBelriVoSearchQuery right)
        {
            return new MailKitSearchQuery(SearchQuery.Or((SearchQuery)left.GetSearchQuery(), (SearchQuery)right.GetSearchQuery()));
        }

        /// <summary>
        /// 全てのメッセージにマッチする検索クエリを生成する.
        /// </summary>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery All()
        {
            // SearchQuery.All is a shared static MailKit instance, so every wrapper returned here
            // holds the same object.
            return new MailKitSearchQuery(SearchQuery.All);
        }

        /// <summary>
        /// 指定されたメッセージIDにマッチする検索クエリを生成する.
        /// </summary>
        /// <param name="value">メッセージID.</param>
        /// <returns>生成した検索クエリ.</returns>
        [SecurityCritical]
        public IBelriVoSearchQuery MessageId(string value)
        {
            // HeaderContains matches a substring of the Message-ID header. A short value can
            // therefore also match other messages whose ID contains it.
            return new MailKitSearchQuery(SearchQuery.HeaderContains("Message-ID", value));
        }
    }
}

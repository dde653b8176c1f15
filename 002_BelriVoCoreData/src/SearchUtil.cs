/*
 * Builds LINQ predicate expressions for message search and supplies the collections they run
 * against. The Search and Match helpers return expression trees over MessageObject, AddressObject,
 * AttachmentObject or SearchTextObject that callers combine with Or. The Get queryable helpers
 * return either a whole live Realm table when no ids are given, or an in-memory list gathered from
 * the given message ids, where predicates then run as LINQ to Objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Realms;

namespace BelriVo.Core.Data
{
    public class SearchUtil
    {
        internal static Expression<Func<T, bool>> Or<T>(
            Expression<Func<T, bool>> expr1,
            Expression<Func<T, bool>> expr2)
        {
            // Invoking expr2 with expr1's parameters binds both bodies to one shared parameter, so
            // the result is a single-argument lambda; OrElse skips expr2 whenever expr1 is true.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(
                Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }


        internal static Expression<Func<MessageObject, bool>> SearchUnread()
        {
            return p => p.Read == false;
        }

        internal static Expression<Func<MessageObject, bool>> SearchFlag()
        {
            return p => p.Flag == true;
        }

        internal static Expression<Func<AttachmentObject, bool>> SearchHasAttachment()
        {
            // Matches attachments whose Type is 0, the same test SearchAttachment applies before
            // checking the file name.
            return p => p.Type == 0;
        }

        internal static Expression<Func<MessageObject, bool>> SearchSubject(string keyword)
        {
            // The null check comes first so rows without a subject are skipped instead of failing;
            // matching is an ordinal, case-insensitive substring test.
            return p => p.Subject != null && p.Subject.Contains(keyword, StringComparison.OrdinalIgnoreCase);
        }

        internal static Expression<Func<AddressObject, bool>> SearchAddressAndDisplayname(string keyword)
        {
            // A row matches if either the formatted address or the display name contains the
            // keyword; a null in one field still lets the other match.
            return p => (p.FormattedAddress != null && p.FormattedAddress.Contains(keyword, StringComparison.OrdinalIgnoreCase))
            || (p.DisplayName != null && p.DisplayName.Contains(keyword, StringComparison.OrdinalIgnoreCase));
        }

        internal static Expression<Func<AddressObject, bool>> MatchAddress(string keyword, int type)
        {
            // Requires the whole address to equal the keyword ignoring case, unlike
            // ContainsAddress, and both require the exact AddressType.
            return p => p.FormattedAddress != null && p.FormattedAddress.Equals(keyword, StringComparison.OrdinalIgnoreCase) && p.AddressType == type;
        }

        internal static Expression<Func<AddressObject, bool>> ContainsAddress(string keyword, int type)
        {
            return p => p.FormattedAddress != null && p.FormattedAddress.Contains(keyword, StringComparison.OrdinalIgnoreCase) && p.AddressType == type;
        }

        internal static Expression<Func<AttachmentObject, bool>> SearchAttachment(string keyword)
        {
            return p => p.Type == 0 && p.FileName != null && p.FileName.Contains(keyword, StringComparison.OrdinalIgnoreCase);
        }

        internal static Expression<Func<MessageObject, bool>> SearchBodyInDefaultDB(string keyword, string keywordEncode)
        {
            // EncodeHTMLで&#195;&#164;をEscapeするので&#195を含む数値参照を検索候補に入れる
            return p => (p.ContentType != (int)MessageData.ContentTypes.Html
                && p.BodyData != null && p.BodyData.Contains(keyword, StringComparison.OrdinalIgnoreCase))
                || (p.ContentType == (int)MessageData.ContentTypes.Html && p.HtmlInnerText != null
                       && (p.HtmlInnerText.Contains(keyword, StringComparison.OrdinalIgnoreCase)
                           || p.HtmlInnerText.Contains(keywordEncode, StringComparison.OrdinalIgnoreCase)));
        }

        internal static Expression<Func<SearchTextObject, bool>> SearchBody(string keyword, string keywordEncode)
        {
            // EncodeHTMLで&#195;&#164;をEscapeするので&#195を含む数値参照を検索候補に入れる
            return p => (p.ContentType != (int)MessageData.ContentTypes.Html
                && p.SearchText != null && p.SearchText.Contains(keyword, StringComparison.OrdinalIgnoreCase))
                || (p.ContentType == (int)MessageData.ContentTypes.Html && p.SearchText != null
                       && (p.SearchText.Contains(keyword, StringComparison.OrdinalIgnoreCase)
                           || p.SearchText.Contains(keywordEncode, StringComparison.OrdinalIgnoreCase)));
        }

        internal static Expression<Func<MessageObject, bool>> SearchMessageKind(int? messageKind)
        {
            // Lifted nullable equality means a null argument matches only messages whose
            // MessageKind is null.
            return p => p.MessageKind == messageKind;
        }

        internal static Expression<Func<MessageObject, bool>> SearchLikelyToBeRead(int? likelyToBeRead)
        {
            return p => p.LikelyToBeRead == likelyToBeRead;
        }

        // メッセージオブジェクトのリストを取得する
        internal static IQueryable<MessageObject> GetMessageQueryable(
            Models.RealmWrapper realm,
            IEnumerable<long> messageIds)
        {
            // A null id list means no restriction and returns the live Realm table; an empty list
            // returns an empty result.
            if (messageIds == null)
            {
                return realm.All<MessageObject>();
            }

            var result = new List<MessageObject>();
            foreach (var messageId in messageIds)
            {
                // Each id is looked up by primary key; missing ids are skipped, while input order
                // and duplicates are kept.
                var message = realm.Find<MessageObject>(messageId);
                if (message != null)
                {
                    result.Add(message);
                }
            }

            return result.AsQueryable();
        }

        // MessageId指定で、メッセージオブジェクトのリストからmessageに紐づいたSearchTextObjectのリストを取得する
        internal static IQueryable<SearchTextObject> GetSearchTextQueryable(
            Models.RealmWrapper realm,
            IEnumerable<long> messageIds)
        {
            if (messageIds == null)
            {
                return realm.All<SearchTextObject>();
            }

            var result = new List<SearchTextObject>();
            foreach (var messageId in messageIds)
            {
                // SearchTextObject rows are looked up with each message id as their key, so only
                // search texts keyed by those ids are returned.
                var message = realm.Find<SearchTextObject>(messageId);
                if (message != null)
                {
                    result.Add(message);
                }
            }

            return result.AsQueryable();
        }

        internal static IQueryable<AttachmentObject> GetAttachmentQueryable(
            Models.RealmWrapper realm,
            IEnumerable<long> messageIds)
        {
            if (messageIds == null)
            {
                // Without ids this returns every AttachmentObject in the database; with ids it
                // collects the attachments of each found message.
                return realm.All<AttachmentObject>();
            }

            var result = new List<AttachmentObject>();
            foreach (var messageId in messageIds)
            {
                var message = realm.Find<MessageObject>(messageId);
                if (message != null)
                {
                    result.AddRange(message.Attachment);
                }
            }

            return result.AsQueryable();
        }

        internal static IQueryable<AddressObject> GetAddressQueryable(
            Models.RealmWrapper realm,
            IEnumerable<long> messageIds)
        {
            if (messageIds == null)
            {
                return realm.All<AddressObject>();
            }

            var result = new List<AddressObject>();
            foreach (var messageId in messageIds)
            {
                var message = realm.Find<MessageObject>(messageId);
                if (message == null)
                {
                    continue;
                }
                if (message.From != null)
                {
                    result.Add(message.From);
                }
                // To, Cc and Bcc are added unconditionally, while From is added only when set; an
                // address that appears in several lists is added once for each list.
                result.AddRange(message.To);
                result.AddRange(message.Cc);
                result.AddRange(message.Bcc);
            }

            return result.AsQueryable();
        }

        internal static IQueryable<AddressObject> GetFromAddressQueryable(
            Models.RealmWrapper realm,
            IEnumerable<long> messageIds)
        {
            if (messageIds == null)
            {
                // A null id list returns every AddressObject, not only sender addresses; with ids
                // only each message's From address is collected.
                return realm.All<AddressObject>();
            }

            var result = new List<AddressObject>();
            foreach (var messageId in messageIds)
            {
                var message = realm.Find<MessageObject>(messageId);
                if (message?.From != null)
                {
                    result.Add(message.From);
                }
            }

            return result.AsQueryable();
        }
    }
}

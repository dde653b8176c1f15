/*
 * Chooses the action for a URI by its scheme: null gives an invalid-address action, "tel" a phone
 * action, "mailto" a mail action, and any other scheme a web action. The account argument is not
 * read here.
 */
using System;

namespace BelriVo.Core.UI.Utility
{
    public class CoreUriActionFactory : IUriActionFactory
    {
        /// <summary>
        /// URIとUriActionを関連付けます
        /// </summary>
        /// <returns>UriActionのインスタンス</returns>
        /// <param name="account">対象のアカウント</param>
        /// <param name="uri">URL</param>
        public virtual IUriAction NewInstance(IAccount account, Uri uri)
        {
            if (uri == null)
                return new InvalidUriAction();

            // Uri.Scheme is lower-case, so "TEL:" also matches; a scheme such as "ftp" falls to
            // the default web action.
            switch (uri.Scheme)
            {
                case "tel":
                    return new TelUriAction(uri);
                case "mailto":
                    return new MailToUriAction(uri);
                default:
                    return new WebUriAction(uri);
            }
        }
    }
}

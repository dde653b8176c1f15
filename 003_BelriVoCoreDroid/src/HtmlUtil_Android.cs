/*
 * Converts between HTML and plain text with Android's Html class, using the API 24+ flags where
 * available. HTML-to-text conversion drops the placeholder characters that images leave behind.
 * Text-to-HTML conversion can first run Linkify to turn URLs, emails and phone numbers into link
 * spans, and it stretches a link over a trailing slash. Very long input is split so that only its
 * head is linkified.
 */
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Text.Util;
using Java.Lang;

namespace BelriVo.Core.Droid
	{
    public class HtmlUtil_Android : IHtmlUtil
        {
		#region IHtmlUtil

		public string ConvertHtmlToPlainText(string html)
			{
			// Null and empty input both give an empty string.
			if (string.IsNullOrEmpty(html))
				{
				return "";
				}

			ISpanned spanned;
			if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
				{
				// On API 24+, compact mode separates block elements with single line breaks; older
				// versions use the deprecated one-argument overload.
				spanned = Html.FromHtml(html, FromHtmlOptions.ModeCompact);
				}
			else
				{
#pragma warning disable CS0618
				spanned = Html.FromHtml(html);
#pragma warning restore CS0618
				}

			return removeImageSpanText(spanned);
			}

		private string removeImageSpanText(ISpanned spanned)
			{
			// Spans are found on the original text, and the builder copy carries the same span
			// objects. Their positions are read from sb inside the loop, so each deletion shifts
			// the next span's start and end correctly.
			var spans = spanned.GetSpans(0, spanned.Length(), Class.FromType(typeof(ImageSpan)));

			SpannableStringBuilder sb = new SpannableStringBuilder(spanned);

			foreach (var span in spans)
				{
				var start = sb.GetSpanStart(span);
				var end = sb.GetSpanEnd(span);
				// Deletes the character each ImageSpan covers, which is the placeholder FromHtml
				// inserts for an image.
				sb.Replace(start, end, "");
				}

			return sb.ToString();
			}

		public string ConvertPlainTextToHtml(string text)
			{
			return ConvertPlainTextToHtmlInternal(new SpannableString(text));
			}

		public string ConvertPlainTextToHtmlWithLinkify(string text)
			{
			var LEN_LIMIT = 65536;

			// URLが長すぎる場合は、Linkifyが正常に動作しない（無限ループ）ため、分割する
			if (text.Length > LEN_LIMIT)
				{
				// Looks for the first line break at or after position 65536. For a 70000-character
				// text with '\n' at 66000, characters 0 to 66000 are linkified and the remaining
				// 3999 are appended as plain text.
				var index = text.IndexOf('\n', LEN_LIMIT);
				// The assignment inside the condition runs only when no '\n' was found. If neither
				// break exists, the whole text is linkified below despite its length.
				if ((index != -1) || (index = text.IndexOf('\r', LEN_LIMIT)) != -1)
					{
					var spannableBuilder0 = new SpannableStringBuilder(text, 0, index + 1);
					Linkify.AddLinks(spannableBuilder0, MatchOptions.All);
					AdjustUrlSpans(spannableBuilder0);
					spannableBuilder0.Append(text, index + 1, text.Length);
					return ConvertPlainTextToHtmlInternal(spannableBuilder0);
					}
				}

			var spannableBuilder = new SpannableStringBuilder(text);
			Linkify.AddLinks(spannableBuilder, MatchOptions.All);
			AdjustUrlSpans(spannableBuilder);
			return ConvertPlainTextToHtmlInternal(spannableBuilder);
			}

		/// <summary>
		/// テキストをStringからSpannableStringBuilderに移し替えてLinkifyをかけると
		/// SpannableStringBuilderは末尾に/が1文字に余計に入ったリンクが取り入れる。
		/// 末尾に/が余計に入ったリンクだとブラウザが開かないため、
		/// 末尾に/が余計に入ったリンクを、しっかりブラウザで開けるように切り替える。
		/// また、appleに余計に付く/をアプリ側で解決できないので、認証に失敗する。
		/// →Linkifyでリンクを作成後最後に付く/をなくしてURLSpanを作成しなおす。
		/// </summary>
		/// <param name="spannableBuilder"></param>
		internal void AdjustUrlSpans(SpannableStringBuilder spannableBuilder)
			{
			// For each link whose next character is '/', the span is removed and a new one is set
			// from the span start through that slash. The new URL is the covered text, slash
			// included.
			var spans = spannableBuilder.GetSpans(0, spannableBuilder.Length(), Class.FromType(typeof(URLSpan)));
			foreach (var span in spans)
				{
				var end = spannableBuilder.GetSpanEnd(span);
				// A link that ends at the last character has nothing after it and is left as it
				// is.
				if (end < spannableBuilder.Length())
					{
					var next = spannableBuilder.SubSequence(end, end + 1);
					if ("/".Equals(next)) //スパンの終わりが/なら
						{
						//例:URLが/付きでリンクになり、
						//選択できてしまうため、/付きリンクを作り直して差し替え                        
						var start = spannableBuilder.GetSpanStart(span);
						var length = (end - start) + 1;
						var url = spannableBuilder.SubSequence(start, start + length);
						var newSpan = new URLSpan(url);
						spannableBuilder.RemoveSpan(span);
						// ExclusiveExclusive keeps text inserted at either edge out of the link.
						spannableBuilder.SetSpan(newSpan, start, start + length, SpanTypes.ExclusiveExclusive);
						}
					}
				}
			}

		private string ConvertPlainTextToHtmlInternal(ISpanned spanned)
			{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
				{
				// On API 24+, ParagraphLinesConsecutive makes each line its own paragraph; older
				// versions use the one-argument overload.
				return Html.ToHtml(spanned, ToHtmlOptions.ParagraphLinesConsecutive);
				}
			else
				{
				return Html.ToHtml(spanned);
				}
			}
#endregion
		}
	}

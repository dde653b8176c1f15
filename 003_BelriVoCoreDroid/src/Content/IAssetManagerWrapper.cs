using System.IO;

namespace BelriVo.Core.Droid.Content
{
	/// <summary>
	/// Android.Content.Res.AssetManager を抽象化するためのインターフェイスです。
	/// </summary>
	public interface IAssetManagerWrapper
	{
		/// <summary>
		/// Android.Content.Res.AssetManager.Open のラッパーメソッドです。
		/// ストリームの Dispose は呼び出し元がハンドルする必要があります。
		/// </summary>
		Stream Open(string fileName);
	}
}

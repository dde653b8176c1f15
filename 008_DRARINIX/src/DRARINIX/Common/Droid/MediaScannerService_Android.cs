/*
 * Asks the Android media scanner to scan one file. A callback then receives the path and whether
 * the scanner returned a content URI.
 */
using Android.App;
using Android.Media;
using Android.Net;
using System;

namespace DRARINIX.Common.Droid
{
	public class MediaScannerService_Android : Java.Lang.Object, IMediaScannerService
	{
		/// <summary>
		/// ファイルのスキャンを実行する
		/// </summary>
		public void ScanFile(string pathFilename, string mimeType, Action<string, bool> onCompletedCallback)
		{ 
			OnScanCompleteListener listener = new OnScanCompleteListener(onCompletedCallback);
			string[] path = new string[] { pathFilename };
			// A blank MIME type is passed as null, which leaves the scanner to work out the type
			// from the file.
			string[] mime = string.IsNullOrWhiteSpace(mimeType)
				? null
				: new string[] { mimeType };
			MediaScannerConnection.ScanFile(Application.Context, path, mime, listener);
		}
	}

	public class OnScanCompleteListener : Java.Lang.Object, MediaScannerConnection.IOnScanCompletedListener
	{
		public event Action<string, bool> _scanCompleted;

		public OnScanCompleteListener(Action<string, bool> scanCompleted)
		{ 
			_scanCompleted = scanCompleted;
		}

		public void OnScanCompleted(string path, Android.Net.Uri uri)
		{ 
			if (null != _scanCompleted)
			{ 
				// Success is judged only by whether the scanner returned a non-null URI.
				_scanCompleted(path, uri != null);
			}
		}
	}
}

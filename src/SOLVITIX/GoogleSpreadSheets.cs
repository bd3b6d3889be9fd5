/*
 * Fetches one sheet of a Google Sheets document, chosen by document key and sheet gid, as CSV text
 * inside a coroutine. The text goes either to a callback or, through DownloadFile, into a file
 * under persistentDataPath.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace SOLVITIX
{
	[ExecuteInEditMode]
	public class GoogleSpreadSheets : Singleton<GoogleSpreadSheets>
	{
		public void DownloadFile(string _key, string _gid, string _filename, Action _onResult, Action<string> _onError)
		{
			Download(_key, _gid, delegate (string _text)
			{
				// The file is written as UTF-8 only after a successful download; on an error,
				// _onError is called and the file is left untouched.
				File.WriteAllText(Application.persistentDataPath + "/" + _filename, _text, Encoding.UTF8);
				if (_onResult != null) _onResult();
			}
			, _onError);
		}
		public void Download(string _key, string _gid, Action<string> _onResult, Action<string> _onError)
		{
			StartCoroutine(StartDownload(_key, _gid, _onResult, _onError));
		}
		private IEnumerator StartDownload(string _key, string _gid, Action<string> _onResult, Action<string> _onError)
		{
			using (UnityWebRequest www = UnityWebRequest.Get(string.Format("https://docs.google.com/spreadsheets/d/{0}/export?format=csv&id={1}&gid={2}", _key, _key, _gid)))
			{
				yield return www.Send();

				if (www != null)
				{
					// On an error _onResult is skipped, and if no _onError was given, the failure
					// goes unreported.
					if (string.IsNullOrEmpty(www.error))
					{
						if (_onResult != null) _onResult(www.downloadHandler.text);
					}
					else if (_onError != null)
					{
						_onError(www.error);
					}
				}
			}
		}
	}
}

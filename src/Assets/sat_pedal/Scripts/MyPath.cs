/*
 * Path helpers: the app's persistent data folder, and the file name at the end of a path.
 */
using UnityEngine;

/// <summary>
/// パス関連のユーティリティ
/// </summary>
public class MyPath
{
	// 端末ローカルの保存先 (バックアップ対象外のデータを置く場所)
	public static string getLowPath
	{
		get { return Application.persistentDataPath; }
	}

	// パスからディレクトリ部分を除いたファイル名を返す
	public static string baseName(string path)
	{
		if (string.IsNullOrEmpty(path)) {
			return string.Empty;
		}
		// Either slash counts as a separator; e.g. "a/b\\c.png" gives "c.png", and a trailing
		// separator gives "".
		int idx = path.LastIndexOfAny(new char[] { '/', '\\' });
		return (idx < 0) ? path : path.Substring(idx + 1);
	}
}

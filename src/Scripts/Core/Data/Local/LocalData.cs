/*
 * Keeps client settings in a string-keyed dictionary: device id, master data hash, asset version,
 * and sound flags and volumes. It saves them to and loads them from a single file under
 * Config.downloadPath/mst, as MsgPack bytes passed through DataSecurity's 3DES routines. init must
 * run first, because it creates the packer and fills the dictionary with defaults. load then
 * overlays whatever keys the file holds, and the typed properties and getData read by key and
 * unbox the stored value.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using MsgPack;

public class LocalData
{
	#region クラス定数
	private const string FILE_NAME = "a53af9dae307d714362321cf5d55d89c";
	private const int SAVE_VERSION = 13121201;
	#endregion

	#region クラス変数
	// Data
	private const string DEVICE_ID_KEY				= "device_id";
	private const string MASTER_DATA_MANAGE_HASH_KEY	= "master_data_manage_hash";
	private const string ASSET_VER_KEY				= "asset_version";

	private const string VOICE_FLAG_KEY				= "voice_flag";
	private const string VOICE_VOLUME_KEY			= "voice_volume";
	private const string SE_FLAG_KEY				= "se_flag";
	private const string SE_VOLUME_KEY				= "se_volume";
	private const string BGM_FLAG_KEY				= "bgm_flag";
	private const string BGM_VOLUME_KEY				= "bgm_volume";

	/// <summary>
	/// Static, so it is shared by all instances and replaced on every init call.
	/// </summary>
	private static MsgPack.BoxingPacker mMsgPacker;
	private Dictionary<string, object> mData;
	#endregion

	public LocalData()
	{
	}

	public string deviceId
	{
		get
		{
			// Throws if init has not run, because mData is then null.
			return ( mData[DEVICE_ID_KEY].ToString() );
		}
		set
		{
			mData[DEVICE_ID_KEY] = value;
		}
	}
	public string masterDataManageHash
	{
		get
		{
			return ( mData[MASTER_DATA_MANAGE_HASH_KEY].ToString() );
		}
		set
		{
			mData[MASTER_DATA_MANAGE_HASH_KEY] = value;
		}
	}
	public int assetVersion
	{
		get
		{
			// An unboxing cast: the stored object must be exactly an int, or InvalidCastException
			// is thrown.
			return ( (int)mData[ASSET_VER_KEY] );
		}
		set
		{
			mData[ASSET_VER_KEY] = value;
		}
	}

	public bool isPlayVoice
	{
		get
		{
			return (bool)mData[VOICE_FLAG_KEY];
		}
		set
		{
			mData[VOICE_FLAG_KEY] = value;
		}
	}
	public int voiceVolume
	{
		get
		{
			return ( (int)mData[VOICE_VOLUME_KEY] );
		}
		set
		{
			mData[VOICE_VOLUME_KEY] = value;
		}
	}
	public bool isPlaySe
	{
		get
		{
			return (bool)mData[SE_FLAG_KEY];
		}
		set
		{
			mData[SE_FLAG_KEY] = value;
		}
	}
	public int seVolume
	{
		get
		{
			return ( (int)mData[SE_VOLUME_KEY] );
		}
		set
		{
			mData[SE_VOLUME_KEY] = value;
		}
	}
	public bool isPlayBgm
	{
		get
		{
			return (bool)mData[BGM_FLAG_KEY];
		}
		set
		{
			mData[BGM_FLAG_KEY] = value;
		}
	}
	public int bgmVolume
	{
		get
		{
			return ( (int)mData[BGM_VOLUME_KEY] );
		}
		set
		{
			mData[BGM_VOLUME_KEY] = value;
		}
	}

	public void init()
	{
		mMsgPacker = new MsgPack.BoxingPacker();
		// Defaults: empty strings, asset version 0, all three sound flags on and each volume at
		// 80.
		mData = new Dictionary<string, object>
		{
			{DEVICE_ID_KEY, string.Empty},
			{MASTER_DATA_MANAGE_HASH_KEY, string.Empty},
			{ASSET_VER_KEY, 0},
			{VOICE_FLAG_KEY, true},
			{VOICE_VOLUME_KEY, 80},
			{SE_FLAG_KEY, true},
			{SE_VOLUME_KEY, 80},
			{BGM_FLAG_KEY, true},
			{BGM_VOLUME_KEY, 80}
		};
	}

	/// <summary>
	/// ローカルファイル読み込み
	/// </summary>
	public bool load()
	{
		try
		{
			FileInfo fi = new FileInfo(getFilePath());
			// A missing file is not an error: the defaults stay and true is returned.
			if (fi.Exists)
			{
				using (FileStream wfs = new FileStream(getFilePath(), FileMode.Open, FileAccess.Read))
				{
					byte[] buffer = new byte[wfs.Length];
					wfs.Read(buffer, 0, buffer.Length );
					byte[] dec_buf = DataSecurity.Decryption3DES(buffer);

					Dictionary<string, object> readData = mMsgPacker.Unpack (dec_buf) as Dictionary<string, object>;
					foreach (string mKey in readData.Keys)
					{
						// Merges rather than replaces: keys missing from the file keep their
						// defaults, and extra keys in the file are added.
						mData[mKey] = readData[mKey];
					}
				}
			}
		}
		catch
		{
			// Any failure returns false, possibly after some keys have already been copied in.
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// ローカルファイルセーブ
	/// </summary>
	public bool save()
	{
		try
		{
			DirectoryInfo di = new DirectoryInfo(getDirPath());
			if ( !di.Exists )
			{
				di.Create();
			}

			// FileMode.Create truncates an existing file, so each save rewrites the whole file.
			using (FileStream wfs = new FileStream(getFilePath(), FileMode.Create, FileAccess.Write))
			{
				byte[] buffer = mMsgPacker.Pack(mData);

				byte[] enc_buf = DataSecurity.Encryption3DES(buffer);
				wfs.Write(enc_buf, 0, enc_buf.Length);
				wfs.Close();
			}
		}
		catch
		{
			return false;
		}

		return true;
	}

	private string getDirPath()
	{
		return string.Format("{0}/{1}", Config.downloadPath, "mst");
	}

	private string getFilePath()
	{
		return string.Format("{0}/{1}", getDirPath(), FILE_NAME);
	}


	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="set_val">登録値</param>
	public void setData<T>(string key, T set_val) where T : struct
	{
		// Ignored until init has created the dictionary.
		if (mData == null) return;

		// データセット
		mData[key] = set_val;
	}

	/// <summary>
	/// データ取得
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="def_val">デフォルト値</param>
	public T getData<T>(string key, T def_val) where T : struct
	{
		T ret_val = default(T);

		// Before init this returns default(T), not def_val.
		if (mData == null) return ret_val;

		// データがなかった場合は初期値セット
		if (!mData.ContainsKey(key))
		{
			// A missing key stores def_val, so later reads and the next save include it.
			mData[key] = def_val;
		}

		// Unboxing needs the stored type to match T exactly; for example, an int read as long
		// throws InvalidCastException.
		ret_val = (T)mData[key];

		return ret_val;
	}
}

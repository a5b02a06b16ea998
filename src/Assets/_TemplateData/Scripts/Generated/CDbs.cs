/*
 * Reads the same binary table layout as CDb but keeps the numeric and string areas as one raw byte
 * array, decoding a cell on each lookup. load builds per-column offsets and a table of string
 * positions, and getInt and getStr use these to locate a cell. The search, count and binary-search
 * methods are all built on those two getters. read is a coroutine that fetches a file with WWW,
 * loads it and records its path for the path-based properties.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/** DBデータファイル読み込み(バイナリ版) */
public class CDbs 
{
	/** 整数型を推奨タイプ */
	public const int CDB_FIELD_SHORT  = 0;
	/** 使用を非推奨 */
	public const int CDB_FIELD_BYTE   = 1;
	/** 文字列タイプ */
	public const int CDB_FIELD_STRING = 2;
	/** 整数型のローカルタイプ */
	public const int CDB_FIELD_INT    = 3;
	
	#region Public_Variables

	/// <summary>
	/// Row count, column count and total number of string cells, all set by load.
	/// </summary>
	public int count;
	public int length;
	public int str_count;
	
	#endregion Public_Variables	
	
	#region Private_Variables
	
	private int[]  mField;
	/// <summary>
	/// Per column: the byte offset inside a row's numeric record for numeric types, or the slot
	/// number inside the row's string record for string columns.
	/// </summary>
	private int[]  mFieldPt;
	
	private byte[] mData;
	/// <summary>
	/// Pairs of start offset into mData and byte length for every string cell, in row-major order.
	/// </summary>
	private int[]  mString;
	
	private int mIntRecSize;
	private int mStrRecSize;
	
	private string mPath;

	#endregion Private_Variables	
	
	#region Construct/Destruct
	
	public CDbs() {
		mPath = string.Empty;
	}
	
	/** Validのnewを行います */
	public CDbs(byte[] data, int offset)
	{
		// mPath is not set here, so it stays null and fileName and the other name properties
		// throw.
		if (data != null) {
			load(data, offset);
		}
	}
	
	/** 有効なバイナリ形式データを読み込む */
	public IEnumerator read(string path)
	{
		// Must be driven as a coroutine; mPath changes only when load succeeds. The URL prefix
		// differs between the editor and other platforms.
		WWW www = null;
		if (!Application.isEditor) {
			www = new WWW("jar:file://" + path);
		} else {
			www = new WWW("file://" + path);
		}
		yield return www;
		
		if (www.isDone && www.error == null) {
			if (load(www.bytes,0)) {
				mPath = path;
				Debug.Log("CDbs sucsess:"+path);
			} else {
				Debug.LogError("CDbs load failed:"+path);
			}
		} else {
			Debug.LogError("CDbs read failed:"+path);
		}
		www.Dispose();
		www = null;
	}
	
	public void release()
	{
		mField = null;
		mFieldPt = null;
		mData = null;
		mString = null;
	}

	private bool load(byte[] data, int offset)
	{
		bool ret = true;
		
		// Any exception while decoding, such as reading past the end of a short blob, is logged
		// and turns into a false result.
		try {
			if (data != null) {
				int idx = offset;
				int clm = byteToShort(data,idx);
				length = clm;
				idx += 2;
				int rows = byteToShort(data,idx);
				count = rows;
				idx += 2;

				mIntRecSize = 0;
				mStrRecSize = 0;
				mField    = new int[clm]; 
				mFieldPt   = new int[clm];
				// E.g. columns short, string, int, string give mFieldPt 0, 0, 2, 1, mIntRecSize 6
				// and mStrRecSize 2.
				for (int i=0;i<clm;i++) {
					mField[i] = data[idx]&0xff;
					switch(mField[i]) {
					case CDB_FIELD_SHORT:
						mFieldPt[i] = mIntRecSize;
						mIntRecSize += 2;
						break;
					case CDB_FIELD_BYTE:
						mFieldPt[i] = mIntRecSize;
						mIntRecSize++;
						break;
					case CDB_FIELD_STRING:
						mFieldPt[i] = mStrRecSize;
						mStrRecSize++;
						break;
					case CDB_FIELD_INT:
						mFieldPt[i] = mIntRecSize;
						mIntRecSize += 4;
						break;
					}
					idx++;
				}
				int sIdx = idx;
				idx += rows*mIntRecSize;

				// String解析データ
				str_count = rows*mStrRecSize;
				if (str_count > 0) {
					mString = new int[str_count*2];
					int start;
					for (int i=0;i<str_count;i++) {
						start = idx;
						// Each string ends at a 0 byte, and an empty one is only that byte,
						// recorded with length 0. Offsets are stored relative to sIdx so they
						// index into mData.
						if (data[idx] != 0x00) {
							do {
								++idx;
							} while(data[idx] != 0);
						}
						mString[i*2+0] = start-sIdx;
						mString[i*2+1] = idx-start;
						
						idx++;
					}
				} else {
					mString = null;
				}
				

		
				// mData keeps only the bytes from the numeric area through the last string
				// terminator.
				mData = new byte[idx-sIdx];
				System.Array.Copy(data,sIdx,mData,0,idx-sIdx);

			} else {
				ret = false;
			}
		} catch (Exception e) {
			Debug.LogError("CDbs load:"+e.ToString());
			ret = false;
		} finally {
			data = null;
		}
		
		return ret;
	}
	
	#endregion Construct/Destruct
	
	#region public method
	
	/** 取得 */
	public string getStr(int r, int c)
	{
		string str = null;
		if (mField[c] == CDB_FIELD_STRING) {
			// The row wraps modulo count, and each string cell has two entries in mString, hence
			// the *2; e.g. row 1, mStrRecSize 2 and slot 1 give pair index 6.
			int sidx = ((r%count*mStrRecSize)+mFieldPt[c])*2;
			// Empty strings and non-string columns return null, so the string searches below skip
			// such cells.
			if (mString[sidx+1] > 0 && mData.Length > 0) {
				char[] tmp = new char[mData.Length];
				mData.CopyTo(tmp, 0);
				str = new string(tmp, mString[sidx+0], mString[sidx+1]);
				tmp = null;
			}
		}

		return str;
	}
	
	/** 取得 */
	public int getInt(int r, int c)
	{
		int ret = 0;
		// Byte offset of the cell, e.g. row 3, mIntRecSize 6 and field offset 2 give 20; string
		// columns match no case and return 0.
		int idx = (r%count*mIntRecSize)+mFieldPt[c];
		switch(mField[c]) {
		case CDB_FIELD_SHORT:
			ret = byteToShort(mData, idx);
			break;
		case CDB_FIELD_BYTE:
			ret = (mData[idx]&0xff);
			break;
		case CDB_FIELD_INT:
			ret = byteToInt(mData, idx);
			break;
		}
		return ret;
	}
	
	public static int byteToShort(byte[] data, int idx)
	{
		int ret = (data[idx++]&0xff)<<16;
		ret |= (data[idx++]&0xff)<<24;
		return ret>>16;
	}

	public static int shortToByte(ref byte[] data, int idx, short value)
	{
		data[idx++] = (byte)((value)&0xff);
		data[idx++] = (byte)((value>>8)&0xff);
		return idx;
	}
	public static int intToByte(ref byte[] data, int idx, int value)
	{
		data[idx++] = (byte)((value)&0xff);
		data[idx++] = (byte)((value>>8)&0xff);
		data[idx++] = (byte)((value>>16)&0xff);
		data[idx++] = (byte)((value>>24)&0xff);
		return idx;
	}

	/** 指定したストリングと同じ値をもつ最初の行を検索 */
	public int strStr(int start_r, int c, string str)
	{
		for (int i = start_r;i < count; ++i) {
			string val = getStr(i,c);
			// str must be non-null once a non-empty cell is reached, since Equals is called on it;
			// the comparison is ordinal.
			if (val != null && str.Equals(val)) {
				return i;
			}
		}
		return -1;
	}

	/** 指定したint値を持つ最初の行を検索 */
	public int strInt(int start_r, int c, int val)
	{
		for (int i = start_r;i < count; ++i) {
			if (getInt(i,c) == val) {
				return i;
			}
		}
		return -1;
	}

	/** 指定したストリングと同じ値を持つ個数をカウント */
	public int countStr(int start_r, int c, string str)
	{
		int ret = 0;
		for (int i = start_r;i < count; ++i) {
			string val = getStr(i,c);
			if (val != null && str.Equals(val)) {
				ret++;
			}
		}
		return ret;
	}

	/** 指定したint値を持つ個数をカウント */
	public int countInt(int start_r, int c, int val)
	{
		int ret = 0;
		for (int i = start_r;i < count; ++i) {
			if (getInt(i,c) == val) {
				ret++;
			}
		}
		return ret;
	}

	/** 指定したストリングと違う値をもつ最初の行を検索 */
	public int strNotStr(int start_r, int c, string str)
	{
		for (int i = start_r;i < count; ++i) {
			string val = getStr(i,c);
			if (val != null && !str.Equals(val)) {
				return i;
			}
		}
		return -1;
	}
	
	/** 指定したint値と違う最初の行を検索 */
	public int strNotInt(int start_r, int c, int val)
	{
		for (int i = start_r;i < count; ++i) {
			if (getInt(i,c) != val) {
				return i;
			}
		}
		return -1;
	}
	
	/** 指定列(target_c)の値が指定値(target_data)であるレコードを2分探索で取得する */
	public int binarySeach(int target_data, int target_c)
	{
		// Rows must be sorted ascending on target_c; the method returns the index of some matching
		// row, or -1.
		int start_idx = 0;			// 探索を開始する要素番号
		int end_idx = count-1;		// 探索を終了する要素番号
		int mid_idx;				// 中央の要素番号
		int mid_data;				// 中央のデータ
		
		while (start_idx <= end_idx) {
			mid_idx = (start_idx + end_idx)/2;
			mid_data = getInt(mid_idx,target_c);

			if (target_data == mid_data) {
				return mid_idx;
			}
			
			// A cell of -1 that is not the target is compared as 0xffffff, so it counts as larger
			// than any target below that value.
			if (mid_data == -1) {
				mid_data = 0xffffff;
			}
			if (mid_data > target_data) {
				end_idx = mid_idx-1;
			} else {
				start_idx = mid_idx+1;
			}
		}
		
		return -1;
	}

	public static int byteToInt(byte[] data, int idx)
	{
		int value = (data[idx++]&0xff);
		value |= (data[idx++]&0xff)<<8;
		value |= (data[idx++]&0xff)<<16;
		value |= (data[idx++]&0xff)<<24;
		return value;
	}
	#endregion public method

	#region Properties

	/** ファイルへのパスを返す */
	public string path
	{ get { return mPath; } }

	/** 対象のファイル名 */
	public string fileName
	{ get { return mPath.Substring(mPath.LastIndexOf('/') + 1); } }

	/** 拡張子を除いたファイル名 */
	public string baseName
	{
		// Takes the text after the last '/' (the whole path if there is none), then the part
		// before the last '.', e.g. data/item.bytes gives item; a name with no '.' makes Substring
		// throw.
		get {
			string fn = fileName;
			return fn.Substring(0, fn.LastIndexOf('.'));
		}
	}

	/** ファイルの拡張子 */
	public string fileExtension
	{
		// The result includes the dot, e.g. .bytes, and like baseName it needs a '.' in the name.
		get {
			string fn = fileName;
			return fn.Substring(fn.LastIndexOf('.'));
		}
	}
	
	#endregion Properties
} // public class

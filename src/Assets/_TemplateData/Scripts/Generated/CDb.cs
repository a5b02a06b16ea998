/*
 * Holds a table decoded from a binary blob as rows of cells, where each cell has an int slot and a
 * string slot, and can encode the table back into the same layout. The blob comes either from a
 * Unity TextAsset resource through init or from a byte array. load decodes it into mField and
 * mData, and the lookups, searches, edits, sort and deletes then work on those arrays. getData
 * re-encodes the table and save writes the result to a file. The nested DataConv reads and writes
 * little-endian integers, and ByteArrayOutputStream collects the output bytes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class CDb
{
	public int count { get { return mCount; } }
	
	private int mCount;
	/// <summary>
	/// Index of the extra trailing column that load appends after the file's columns; it equals the
	/// file's column count and stores each row's load order.
	/// </summary>
	private int mOidClm;
    /// <summary>
    /// Next id stamped into that column; each load resets it to 0, so ids run from 0 to rows-1.
    /// </summary>
    private int mOID;
	
	/// <summary>
	/// Type code for each column, one entry longer than the file's column count because the last
	/// entry describes the id column.
	/// </summary>
	private int[]	mField;
	private const int DB_FIELD_SHORT  = 0;
	private const int DB_FIELD_BYTE   = 1;
	private const int DB_FIELD_STRING = 2;
	private const int DB_FIELD_INT    = 3;
	private struct DbVal
	{
		public int mInt;
		public string mStr;
	};
	/// <summary>
	/// Rows of cells indexed [row][column]; null after release, deleteAll or a load with zero rows.
	/// </summary>
	private DbVal[][] mData;

	#region Construct/Destruct
	public CDb(string name)
	{
		mCount = 0;
		mOidClm = 0;
        mOID = 0;
		
		init(name);
	}

	public enum CryptKind { None }

	/// <summary>
	/// The crypt argument is not read; this only decodes data from offset 0.
	/// </summary>
	public CDb(byte[] data, CryptKind crypt) : this(data, 0) {}

	public CDb(byte[] data, int offset)
	{
		mCount = 0;
		mOidClm = 0;
        mOID = 0;
		
		// With null data nothing is decoded and mField stays null, so members that read mField
		// throw until load is called.
		if (data != null) {
			load(data, offset);
		}
	}
	
	public bool init(string name)
	{
		if (string.IsNullOrEmpty(name))
			return false;
		
		// The as-cast turns a missing resource or one that is not a TextAsset into null, so both
		// cases end in return false.
		TextAsset asset = Resources.Load(name) as TextAsset;;
		if (asset != null && asset.bytes != null) {
			load(asset.bytes, 0);
			asset = null;
			return true;
		}
		
		return false;
	}

	public void release()
	{
		mField = null;
		mData = null;
	}
	#endregion Construct/Destruct

	#region Interface
	/** 取得 */
	public int getInt(int r, int c)
	{
		// The row index wraps modulo count, e.g. count 5 and r 7 read row 2; with count 0 the
		// modulo throws DivideByZeroException.
		return mData[r%mCount][c].mInt;
	}
	
	/** 取得 */
	public string getStr(int r, int c)
	{
		return mData[r%mCount][c].mStr;
	}
	
	/** 指定したint値を持つ最初の行を検索 */
	public int strInt(int rStart, int c, int val)
	{
		// Compares the int slot of any column type; string cells hold 0 there, so searching a
		// string column for 0 matches its first row at or after rStart.
		for (int i = rStart; i < mCount; i++) {
			if (mData[i][c].mInt == val) {
				return i;
			}
		}
		return -1;
	}

	/** 指定したストリングと同じ値をもつ最初の行を検索 */
	public int strStr(int rStart, int c, string str)
	{
		// Non-string columns return -1 at once, and null or empty cells never match, so a search
		// for an empty string finds nothing; CompareTo is culture-sensitive.
		if (mField[c] == DB_FIELD_STRING) {
			for (int i = rStart; i < mCount; i++) {
				if (!string.IsNullOrEmpty(mData[i][c].mStr) && mData[i][c].mStr.CompareTo(str) == 0) {
					return i;
				}
			}
		}
		return -1;
	}

	/** 指定したint値を持つ個数をカウント */
	public int countInt(int rStart, int c, int val)
	{
		int ret = 0;
		for (int i = rStart; i < mCount; i++) {
			if (mData[i][c].mInt == val) {
				ret++;
			}
		}
		return ret;
	}

	/** 指定したストリングと同じ値を持つ個数をカウント */
	public int countStr(int rStart, int c, string str)
	{
		int ret = 0;
		if (mField[c] == DB_FIELD_STRING) {
			for (int i = rStart; i < mCount; i++) {
				if (!string.IsNullOrEmpty(mData[i][c].mStr) && mData[i][c].mStr.CompareTo(str) == 0) {
					ret++;
				}
			}
		}
		return ret;
	}

	/** 指定したint値と違う最初の行を検索 */
	public int strNotInt(int rStart, int c, int val)
	{
		for (int i = rStart; i < mCount; i++) {
			if (mData[i][c].mInt != val) {
				return i;
			}
		}
		return -1;
	}

	/** 指定したストリングと違う値をもつ最初の行を検索 */
	public int strNotStr(int rStart, int c, string str)
	{
		if (mField[c] == DB_FIELD_STRING) {
			for (int i = rStart; i < mCount; i++) {
				// Empty cells are skipped here too, so a row counts as different only when it
				// holds a non-empty string that compares unequal.
				if (!string.IsNullOrEmpty(mData[i][c].mStr) && mData[i][c].mStr.CompareTo(str) != 0) {
					return i;
				}
			}
		}
		return -1;
	}
	public bool setInt(int r, int c, int val)
	{
		if (0 <= r && r < mCount && 0 <= c && c <= mField.Length) {
			mData[r][c].mInt = val;
			return true;
		}
		return false;
	}
	public bool setStr(int r, int c, string str)
	{
		if (0 <= r && r < mCount && 0 <= c && c <= mField.Length && mField[c] == DB_FIELD_STRING) {
			mData[r][c].mStr = str;
			return true;
		}
		return false;
	}

	public void sort(int c, int rVal)
	{
	}
	/// <summary>
	/// In-place quicksort of rows fIdx up to but not including lIdx, keyed on the int slot of
	/// column sCol; rVal 1 sorts ascending and -1 descending by flipping the sign of each
	/// difference. Whole row arrays are swapped, so the id column still records each row's load
	/// position.
	/// </summary>
	public void sortSub(int fIdx, int lIdx, int sCol, int rVal)
	{
		lIdx--;		// 引数で使用していた値が含まれていないデータを参照する対策
		if (fIdx != lIdx) {
			DbVal[] pivot = mData[(fIdx+lIdx)/2];
			DbVal[] temp;
			int top = fIdx;
			int last = lIdx;
			while (true) {
				while (((mData[top][sCol].mInt-pivot[sCol].mInt)*rVal) < 0) {
					top++;
				}
				while (((mData[last][sCol].mInt-pivot[sCol].mInt)*rVal) > 0) {
					last--;
				}
				if (top >= last) {
					break;
				}
				temp = mData[top];
				mData[top] = mData[last];
				mData[last] = temp;
				
				top++;
				last--;
			}
			// After the scans cross, top-1 closes the left part and last+1 opens the right part;
			// each recursive call adds 1 back because the callee decrements its exclusive bound on
			// entry.
			top--;
			last++;
			
			if (fIdx < top) {
				sortSub(fIdx, top+1, sCol, rVal);
			}
			if (last < lIdx) {
				sortSub(last, lIdx+1, sCol, rVal);
			}
		}
	}

	/** データを全消去する */
	public void deleteAll()
	{
		mData = null;
		mCount = 0;
	}
	/** rStart以降のnum個のデータを消去する */
	public void deleteRecord(int rStart, int num)
	{
		// Shifts later rows down by num. For example, with count 5, rStart 1 and num 2, rows 3 and
		// 4 move to slots 1 and 2 and the old rows 1 and 2 are dropped. The array keeps its length
		// and the vacated slots are set to null.
		for (int i = rStart; i < mCount-num; i++) {
			mData[i] = mData[i+num];
			mData[i+num] = null;
		}
		mCount -= num;
	}
	#endregion Interface
	
	#region file io
	/** バイナリファイルを読み込む */
	public bool load(byte[] data, int offset)
	{
		// Counters are reset and release drops the old arrays before decoding, so a reload never
		// mixes with earlier rows.
		mCount = 0;
		mOidClm = 0;
        mOID = 0;
		bool ret = true;
		
		release();
		
		if (data != null) {
			int idx = offset;
			// Header: signed little-endian 16-bit column count, then the row count, then one type
			// byte per column.
			int clm = DataConv.byteToShort(data, idx);
			idx += 2;
			int rows = DataConv.byteToShort(data, idx);
			mCount = rows;
			idx += 2;
			mField = new int[clm+1];
			for (int i = 0; i < clm;i++) {
				mField[i] = data[idx] & 0xff;
				idx++;
			}
			mOidClm = clm;
			mField[mOidClm] = DB_FIELD_INT;
			
			if (rows > 0) {
				int p;
				// size first adds up one row's numeric bytes (strings take none), then times rows
				// plus idx gives the start of the string area. E.g. short, string and int columns
				// with 2 rows: header 7 bytes, 6*2+7 = 19 bytes past offset.
				int size = 0;
				for (int i = 0; i < clm; ++i) {
					switch(mField[i]) {
					case DB_FIELD_SHORT:
						size += (int)sizeof(Int16);
						break;
					case DB_FIELD_BYTE:
						++size;
						break;
					case DB_FIELD_STRING:
						break;
					case DB_FIELD_INT:
						size += (int)sizeof(Int32);
						break;
					}
				}
				size *= rows;
				size += idx;
		
				// フィールドの値DBを格納する領域を確保する
				mData = new DbVal[rows][];
				for (int r = 0; r < rows; r++) {
					mData[r] = new DbVal[clm+1];
				}
		
				// 各行について、フィールド値を格納する
				for (int r = 0; r < rows; r++) {
					mData[r][mOidClm].mInt = mOID;
                    mOID++;
					// Numeric cells are read at idx and strings at size, so each row's numbers are
					// contiguous and strings come from the separate area in the same row-major
					// order.
					for (int l = 0; l < clm; l++) {
						switch (mField[l]) {
						case DB_FIELD_SHORT:
							mData[r][l].mInt = DataConv.byteToShort(data, idx);
							idx += (int)sizeof(Int16);
							break;
						case DB_FIELD_BYTE:
							mData[r][l].mInt = data[idx]&0xff;
							idx += (int)sizeof(byte);
							break;
						case DB_FIELD_STRING:
							p = size;

							// Strings are NUL-terminated UTF-8: a lone 0 gives an empty string,
							// and otherwise p walks to the terminator and the bytes before it are
							// decoded. size = p+1 then skips the terminator in both cases.
							if (data[size] == 0x00) {
								// 空文字
								mData[r][l].mStr = string.Empty;
							} else {
								do {
									p++;
								} while (data[p] != 0);
				                mData[r][l].mStr = System.Text.Encoding.UTF8.GetString(data, size, p - size);
							}
							size = p + 1;
							break;
						case DB_FIELD_INT:
							mData[r][l].mInt = DataConv.byteToInt(data, idx);
							idx += (int)sizeof(Int32);
							break;
						}
					}
				}
			} else {
				// With zero rows mField still lists the columns, so getData can still write an
				// empty table.
				mData = null;
				mCount = 0;
			}
		} else {
			ret = false;
		}
		
		return ret;
	}
	
	public byte[] getData()
	{
		byte[] ret = null;
		ByteArrayOutputStream converter = null;
		byte[] tempEN = null;
		
		try {
			converter = new ByteArrayOutputStream();
			tempEN = new byte[4];
			// The column count written leaves out the id column, and that column's values are
			// never written, so reloading renumbers ids from 0 in the current row order.
			DataConv.shortToByte(ref tempEN, 0, (short)(mField.Length-1));
			converter.write(tempEN, 0, (int)sizeof(Int16));
			
			DataConv.shortToByte(ref tempEN, 0, (short)(count));
			converter.write(tempEN, 0, (int)sizeof(Int16));
			
			for (int i = 0; i < mField.Length-1; i++) {
				converter.write((byte)(mField[i]&0xff));
			}
			// First pass writes every numeric cell in row-major order; the second pass writes
			// every string cell, which matches the layout load reads.
			for (int r = 0; r < count; r++) {
				for (int c = 0; c < mField.Length-1; c++) {
					switch(mField[c]) {
					case DB_FIELD_SHORT:
						DataConv.shortToByte(ref tempEN, 0, (short)(mData[r][c].mInt));
						converter.write(tempEN, 0, (int)sizeof(Int16));
						break;
					case DB_FIELD_BYTE:
						converter.write((byte)(mData[r][c].mInt&0xff));
						break;
					case DB_FIELD_INT:
						DataConv.intToByte(ref tempEN, 0, (int)(mData[r][c].mInt));
						converter.write(tempEN, 0, (int)sizeof(Int32));
						break;
					default:
						break;
					}
				}
			}
			for (int r = 0; r < count; r++) {
				for (int c = 0; c < mField.Length-1; c++) {
					if (mField[c] == DB_FIELD_STRING) {
						// A null string is written as just the terminator, so it reloads as an
						// empty string.
						if (mData[r][c].mStr != null) {
							byte[] bytes = System.Text.Encoding.UTF8.GetBytes(mData[r][c].mStr);
							converter.write(bytes,0,bytes.Length);
						}
						converter.write((byte)0);
					}
				}
			}

			ret = converter.toByteArray();
		} catch (Exception e) {
			Debug.LogError(e.ToString());
			ret = null;
		} finally {
			if (converter != null) {
				try {
					converter.close();
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
			tempEN = null;
		}
		
		return ret;
	}
	
	public bool save(string name)
	{
		byte[] data = getData();
		bool ret = (data != null);
		if (ret) {
			FileStream dos = null;
			try {
				// FileMode.Create replaces an existing file; any write failure is logged and
				// reported as false.
				dos = new FileStream(name, FileMode.Create, FileAccess.Write);
				dos.Write(data, 0, data.Length);
				ret = true;
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				ret = false;
			} finally {
				if (dos != null) {
					dos.Close();
				}
				dos = null;
			}
		}
		
		return ret;
	}
	#endregion file io

	#region DataConv
	private class DataConv
	{
		public DataConv()
		{
		}

		static public int stringToInt(string s)
		{
			try {
				return int.Parse(s);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				return 0;
			}
		}

		static public long stringToLong(string s)
		{
			try {
				return long.Parse(s);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				return 0;
			}
		}

		public static int byteToShort(byte[] data, int idx)
		{
			// Signed little-endian 16-bit read. The two bytes go into the top half and an
			// arithmetic shift brings them back with sign extension, e.g. FF FF gives -1 and 34 12
			// gives 4660.
			int ret = (data[idx++]&0xff)<<16;
			ret |= (data[idx++]&0xff)<<24;
			return ret>>16;
		}
		/// <summary>
		/// Same byte order without sign extension, so results range from 0 to 65535.
		/// </summary>
		public static int byteToUShort(byte[] data, int idx)
		{
			int ret = data[idx++]&0xff;
			ret |= (data[idx++]&0xff)<<8;
			return ret;
		}
		/// <summary>
		/// Writes the low 16 bits little-endian and returns the index just after them.
		/// </summary>
		public static int shortToByte(ref byte[] data, int idx, int value)
		{
			data[idx++] = (byte)((value)&0xff);
			data[idx++] = (byte)((value>>8)&0xff);
			return idx;
		}
		public static byte[] shortToByte(int value)
		{
			byte[] data = new byte[(int)sizeof(Int16)];
			int idx = 0;
			data[idx++] = (byte)((value)&0xff);
			data[idx++] = (byte)((value>>8)&0xff);
			return data;
		}
		/// <summary>
		/// Little-endian 32-bit read; the fourth byte supplies the sign bit.
		/// </summary>
		public static int byteToInt(byte[] data, int idx)
		{
			int value = (data[idx++]&0xff);
			value |= (data[idx++]&0xff)<<8;
			value |= (data[idx++]&0xff)<<16;
			value |= (data[idx++]&0xff)<<24;
			return value;
		}
		public static int intToByte(ref byte[] data, int idx, int value)
		{
			data[idx++] = (byte)((value)&0xff);
			data[idx++] = (byte)((value>>8)&0xff);
			data[idx++] = (byte)((value>>16)&0xff);
			data[idx++] = (byte)((value>>24)&0xff);
			return idx;
		}
		public static byte[] intToByte(int value)
		{
			byte[] data = new byte[(int)sizeof(Int32)];
			int idx = 0;
			data[idx++] = (byte)((value)&0xff);
			data[idx++] = (byte)((value>>8)&0xff);
			data[idx++] = (byte)((value>>16)&0xff);
			data[idx++] = (byte)((value>>24)&0xff);
			return data;
		}
	};
	#endregion DataConv

	#region ByteArrayOutputStream
	private class ByteArrayOutputStream
	{
		public ByteArrayOutputStream()
		{
			m_buff = null;
		}
		public void close()
		{
			if (m_buff != null) {
				m_buff.Clear();
			}
			m_buff = null;
		}
		public void write(byte b)
		{
			if (m_buff == null) {
				m_buff = new List<byte>();
			}
			m_buff.Add(b);
		}
		/// <summary>
		/// e is an exclusive end index, not a count, e.g. write(bs, 0, 2) adds bs[0] and bs[1].
		/// </summary>
		public void write(byte[] bs, int s, int e)
		{
			if (m_buff == null) {
				m_buff = new List<byte>();
			}
			for (int i = s; i < e; ++i) {
				m_buff.Add(bs[i]);
			}
		}
		/// <summary>
		/// m_buff is created by the first write, so calling this or Count before any write throws
		/// NullReferenceException.
		/// </summary>
		public byte[] toByteArray()
		{
			return m_buff.ToArray();
		}
		public int Count
		{
			get
			{
				return m_buff.Count;
			}
		}
		List<byte> m_buff;
	};
	#endregion ByteArrayOutputStream
} // public class

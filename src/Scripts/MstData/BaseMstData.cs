/*
 * Abstract master-table holder: a subclass's createDataList fills mDataList and calls setHash, and
 * isValidData then checks a caller's hash against that recorded hash.
 */
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// マスタデータ[抽象クラス]
/// </summary>
public abstract class BaseMstData<T>
{
	public abstract void createDataList(string hash, IList json_list);

	private string			mHash;
	protected List<T>		mDataList;

	public BaseMstData(){
		mHash		= string.Empty;
		mDataList	= new List<T>();
	}

	protected void setHash(string hash){
		mHash = hash;
	}

	public bool isValidData(string hash){
		return mHash.CompareTo(hash)==0;
	}
}

 
//リザルトの情報更新処理で使用する情報を格納
public class RaceResultData
{	
    //バトルボーナスポイント
    public int[,] g_GetBattleBonusPoint;
    //各レースの順位
    public int[,] g_ResultRanking;
    //バトル中にノックダウンしたボスのid
    public int[] g_KnockDownBossId;
	//獲得金額
	public int[] g_GetMoney;
	//獲得経験値
	public int[] g_GetExp;
	
	/// <summary>
	/// Every array has length 5 in each dimension (5x5 for bonus points and rankings), so indices
	/// must stay within 0 to 4 or an IndexOutOfRangeException is thrown.
	/// </summary>
	public RaceResultData()
	{
		//バトルボーナスポイント
		g_GetBattleBonusPoint = new int[5, 5]; 
		for(int i = 0; i < 5; i++)
		{
	        for(int j = 0; j < 5; j++)
		    {
		        g_GetBattleBonusPoint[i,j] = 0;
		    }
		}
		
		//各レースの順位
		g_ResultRanking = new int[5, 5]; 
		for(int i = 0; i < 5; i++)
		{
	        for(int j = 0; j < 5; j++)
		    {
		        g_ResultRanking[i,j] = 0;
		    }
		}


		//バトル中にノックダウンしたボスのid
		g_KnockDownBossId = new int[5];
		// All five boss ids, money amounts and experience amounts start at 0, as do every bonus
		// point and ranking entry.
		for(int i = 0; i < 5; i++)
		{
		        g_KnockDownBossId[i] = 0;
		}
        
		//獲得金額
		g_GetMoney = new int[5];
		for(int i = 0; i < 5; i++)
		{
		        g_GetMoney[i] = 0;
		}

		//獲得経験値
		g_GetExp = new int[5];
		for(int i = 0; i < 5; i++)
		{
		        g_GetExp[i] = 0;
		}
	}
}

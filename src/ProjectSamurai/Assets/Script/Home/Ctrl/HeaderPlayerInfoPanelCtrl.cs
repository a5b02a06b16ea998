/*
 * Drives the header's level gauge and stamina (race point) display. init fills the experience
 * slider and labels from the player, or from tutorial values, then lets Update add frame time to
 * mReduceTime and hand whole seconds to player.recoveryRacePoint. Pause and focus changes stop
 * that accumulation and, on return, add the wall-clock time spent away.
 */
using UnityEngine;
using Cymemex.Server.Response;

public class HeaderPlayerInfoPanelCtrl : WidgetCollectionCtrl
{
	private bool isInit;

	private System.DateTime mRecoveryTime;

	/// <summary>
	/// Seconds that have elapsed but have not yet been applied to recovery; only the fraction is
	/// kept after each update.
	/// </summary>
	private float mReduceTime;

	private System.DateTime mPauseStartTime;

	private bool mIsPause;

	protected override void Awake()
	{
		base.Awake();

		mReduceTime = 0f;

		mPauseStartTime = System.DateTime.Now;

		isInit = false;

		mIsPause = false;
	}
	
	private void Update()
	{
		if ( isInit && !mIsPause )
		{
			mReduceTime += Time.deltaTime;
			
			updateRacePointTime(false);
		}
	}

	public void init()
	{
		Player player = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player;
		// Without a player, isInit stays false and Update never runs the countdown.
		if ( player == null )
		{
			return;
		}

		int maxLevel = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getMaxLevel();
		int playerNextLevelExp = 0;
		int playerLevel = player.level;
		int playerNowExp = player.exp;

		if ( SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial )
		{
			playerLevel = SingletonMonoBehaviour<TutorialCtrl>.Instance.userLevel;
			playerNowExp = SingletonMonoBehaviour<TutorialCtrl>.Instance.userExp;
		}

		// レベルのゲージ設定
		if ( playerLevel < maxLevel )
		{
			// Example: if level L needs 100 exp and L+1 needs 300, and the player has 150, then
			// maxExp is 200 and 150 remain, so the gauge is (200-150)/200 = 0.25.
			int maxExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(playerLevel + 1) - SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(playerLevel);

			playerNextLevelExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(playerLevel + 1) - playerNowExp;

			setSlider("slider_exp", Mathf.Clamp01((float)(maxExp - playerNextLevelExp) / (float)maxExp));
		}
		else
		{
			setSlider("slider_exp", 1f);
		}

		string nextLevelExpStr = string.Format("あと{0}Exp", playerNextLevelExp);		

		setLabel("label_player_level", playerLevel);
		setLabel("label_player_next_level_exp", nextLevelExpStr);

		// スタミナ
		setLabel("label_race_point_now", player.race_point);
		setLabel("label_race_point_recovery_count", player.charge_race_point);
		setSlider("slider_stamina", Mathf.Clamp01((float)player.race_point / (float)player.race_point_max));

		updateRacePointTime(true);

		isInit = true;
	}

	private void updateRacePointTime(bool is_init)
	{
		Player player = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player;
		if ( player )
		{
			// 条件量経過したら自然回復量をスタミナに反映させて、経過時間を止める
			if ( (mReduceTime >= 1.0f && player.race_point_recovery_time > 0) || is_init )
			{
				// Only whole seconds are applied: with mReduceTime at 1.35, one second goes to
				// recoveryRacePoint and 0.35 carries over. A forced call applies whatever whole
				// seconds there are, even zero.
				int reduceTimeInt = Mathf.FloorToInt(mReduceTime);

				// 経過時間から自然回復量を計算してスタミナ反映
				player.recoveryRacePoint(reduceTimeInt);

				int nowRacePoint = player.race_point;
				int nowRacePointRecoveryTime = player.race_point_recovery_time;

				NGUITools.SetActive(Util.findChildRecursion(transform, "label_race_point_recovery_time"), nowRacePointRecoveryTime > 0);

				// The countdown shows the time until the next single point. With 250 seconds left
				// and 180 per point, 70 shows as 01:10; an exact multiple such as 360 shows a full
				// 03:00.
				nowRacePointRecoveryTime = (nowRacePointRecoveryTime % player.race_point_recovery_def);

				if ( nowRacePointRecoveryTime == 0 )
				{
					nowRacePointRecoveryTime = player.race_point_recovery_def;
				}

				mRecoveryTime = new System.DateTime().Add(System.TimeSpan.FromSeconds(nowRacePointRecoveryTime));

				setLabel("label_race_point_now", nowRacePoint);
				setLabel("label_race_point_recovery_time", mRecoveryTime.ToString("mm:ss") + "で1Pt回復");
				setSlider("slider_stamina", Mathf.Clamp01((float)nowRacePoint / (float)player.race_point_max));

				mReduceTime -= reduceTimeInt;
			}
		}
	}

	private void setPauseRacePointTime(bool is_pause)
	{
		if ( is_pause )
		{
			mIsPause = true;

			mPauseStartTime = System.DateTime.Now;
		}
		else if ( mIsPause )
		{
			// Real time spent paused is added to mReduceTime, and a forced update applies it at
			// once; resuming without a prior pause does nothing.
			mReduceTime += (float)(System.DateTime.Now - mPauseStartTime).TotalSeconds;

			updateRacePointTime(true);

			mIsPause = false;
		}
	}

    void OnApplicationPause(bool is_pause)
    {
		setPauseRacePointTime(is_pause);
    }

	void OnApplicationFocus(bool is_resume)
	{
		setPauseRacePointTime(!is_resume);
	}
}

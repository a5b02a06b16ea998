/*
 * Creates, positions and tracks the GameObjects of a battle race: the player's six-racer team,
 * enemies that overtake or are passed by the player, wanderers, and a boss cloned from a preloaded
 * template. Racers live in m_RacerList, group objects in m_RacerGroupList, and wanderers in their
 * own list. Each Update* method is polled repeatedly and returns true when its step is complete.
 * UpdateInterchangePlayer, UpdateLinePlayer and UpdateResetSelectIdlePlayer are step machines that
 * share m_InterchangeState and reset it to 0 on completion, so only one of them may run at a time.
 * The On* methods take a group or racer object and forward to the race phase or set flags.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルレース用レーサー管理クラス
/// </summary>
public class BattleRacerCtrl : MonoBehaviour {
	// スペース距離
	public const float RACER_SPACE = 125.0f;

	private const int ENEMY_TYPE_NUM = 5;

	/// <summary>
	/// Upper bound on wanderers spawned per call, however many ranking slots remain.
	/// </summary>
	private const int ENEMY_WONDERER_NUM_MAX = 2;

	// レーサー管理
	private List<GameObject> m_RacerList = null;
	// レーサーグループ管理
	private List<GameObject> m_RacerGroupList = null;
	// ワンダラー管理
	private List<GameObject> m_EnemyWondererRacerList = null;

	// 直線抜き決闘終了
	private	bool m_IsEndOvertakeBattle = false;

	// プレイヤーレーサーリーダー
	private GameObject m_PlayerRacerLeader = null;

	// ボス出現グループオブジェクト
	private GameObject m_EnterBossGroupObj = null;

	// プレイヤー選択グループ
	private GameObject m_PlayerSelectIdleGroupObj = null;

	// スタミナゲージオプジェクト
	private GameObject m_BossStaminaGuage = null;
	/// <summary>
	/// Step index shared by the interchange, line-change and reset step machines; each of them
	/// returns it to 0 when it finishes.
	/// </summary>
	private int m_InterchangeState;

	// チュートリアルステート
	private bool m_IsPlayTutorial = false;

	// 敵に使われているボス画像のオリジナル
	private GameObject m_BossOriginalObj = null;

	/// <summary>
	/// プレイヤーリーダーレーサー
	/// </summary>
	public GameObject PlayerRacerLeader {
		get { return m_PlayerRacerLeader; }
	}


	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start() {
		// The lists are created here rather than at declaration, so calling Add or Clear before
		// Start would hit a null list.
		m_RacerList = new List<GameObject>();
		m_RacerGroupList = new List<GameObject>();
		m_EnemyWondererRacerList = new List<GameObject>();
	}

	/// <summary>
	/// 全て削除
	/// </summary>
	public void AllClear() {
		// Destroys every tracked racer and group, then empties both lists. Wanderer objects are
		// not touched here.
		foreach(GameObject obj in m_RacerList) {
			Object.Destroy(obj);
		}
		foreach(GameObject obj in m_RacerGroupList) {
			Object.Destroy(obj);
		}
		m_RacerList.Clear();
		m_RacerGroupList.Clear();
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void Clear(GameObject racerObj) {
		m_RacerList.Remove(racerObj);
		Object.Destroy(racerObj);
	}

	/// <summary>
	/// 敵削除
	/// </summary>
	public void ClearEnemy() {
		for(int i = 0; i < m_RacerList.Count; ++i) {
			// Decrementing i after removal makes the loop re-check the element that shifted into
			// the freed slot, so adjacent enemies are all removed.
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				Clear(m_RacerList[i]);
				--i;
			}
		}
	}

	/// <summary>
	/// 管理オブジェクトの追加
	/// </summary>
	public void Add(GameObject racerObj) {
		m_RacerList.Add(racerObj);
	}

	/// <summary>
	/// ボスレーサーロード
	/// </summary>
	public void LoadBossRacer(MstItemCard.TEAM_TYPE teamType) {
		// The previous template is destroyed first, so each load replaces the earlier boss rather
		// than leaking it.
		if(m_BossOriginalObj != null) {
			Destroy(m_BossOriginalObj);
		}
		switch(teamType) {
		// With team type NONE nothing is loaded, and CreateBossRacer falls back to an ordinary
		// enemy for that type.
		case MstItemCard.TEAM_TYPE.NONE:
			break;
		default:
			// The prefab path comes from the enum's integer value. The clone stays inactive and
			// serves only as a template.
			m_BossOriginalObj = Instantiate (Resources.Load ("Prefabs/Race/Racer/BossRacer_"+(int)(teamType))) as GameObject;
			m_BossOriginalObj.SetActive (false);
			break;
		}
	}

	/// <summary>
	/// ボスの出現背景
	/// </summary>
	public void CreateEnterBoss() {
		// The background group is placed at the boss's y with z = -50 and recorded so
		// ExitEnterBossGroup can animate it out.
		GameObject enterObj = GetRacePhase().CreateRacer("EnterBossGroup");
		RacerGroup enterGroup = enterObj.GetComponent<RacerGroup>();
		Vector3 setPos = enterObj.transform.localPosition;
		setPos.y = GetRaceStage().BossSetPos.y;
		setPos.z = -50;
		enterObj.transform.localPosition = setPos;

		m_RacerGroupList.Add(enterObj);
		m_EnterBossGroupObj = enterObj;

		// The boss goes into slot 0 of the background group instead of m_RacerList, so enemy scans
		// do not count it.
		GameObject enemyObj = CreateBossRacer(GetRaceManager().BossData.g_TeamType);
		enemyObj.GetComponent<EnemyRacer>().Init();
		enterGroup.AddRacer(0, enemyObj);
	}

	/// <summary>
	/// 背景の退場
	/// </summary>
	public void ExitEnterBossGroup() {
		m_EnterBossGroupObj.animation.Stop();
		// Stopping the animation first makes the queued exit clip start immediately instead of
		// waiting for the current clip to end.
		m_EnterBossGroupObj.animation.PlayQueued("enter_boss_out");
		GetRacePhase().BattleEffectManager.EnableDashLoopEffect(true);
	}

	/// <summary>
	/// ワンダラーの閉め
	/// </summary>
	public void ExitEnemyWonderer() {
		for(int i=0; i<m_EnemyWondererRacerList.Count; ++i) {
			// Only switches state. The racers stay in the list until ClearEnemyWonderer removes
			// and destroys them.
			m_EnemyWondererRacerList[i].GetComponent<EnemyRacer>().SetState(RacerBase.STATE.WONDERER_SPEED_DOWN);
		}
	}
	
	/// <summary>
	/// ワンダラーの削除
	/// </summary>
	public void ClearEnemyWonderer(GameObject enemyObj) {
		m_EnemyWondererRacerList.Remove(enemyObj);
		Object.Destroy(enemyObj);
	}

	/// <summary>
	/// プレイヤー選択グループ作成
	/// </summary>
	public void CreateRacerSelectIdleGroup() {
		//作成
		m_PlayerSelectIdleGroupObj = GetRacePhase().CreateRacer("SelectIdlePlayerGroup");
		RacerGroup group = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>();
		Vector3 setPos = m_PlayerSelectIdleGroupObj.transform.localPosition;
		setPos.y = GetRaceStage().PlayerSetPos.y;
		group.transform.localPosition = setPos;

		// プレイヤーのデータ
		for(int i = 0; i < 6; ++i) {
			GameObject character = CreatePlayerRacer(GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AlignmentSeq[i]].g_TeamType);
			character.GetComponent<PlayerRacer>().Init();
			character.GetComponent<PlayerRacer>().SetState(RacerBase.STATE.AUTO);

			// キャラでのIDを保持しておく.
			character.GetComponent<PlayerRacer>().CharaId = GetRaceManager().PlayerData.g_AlignmentSeq[i];
			character.GetComponent<PlayerRacer>().LineId = i;

			// Characters that start with no stamina (zero or less) show the sweat effect from the
			// beginning.
			if(GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AlignmentSeq[i]].g_Stamina <= 0) {
				character.GetComponent<PlayerRacer>().SetSweatEffect(true);
			}

			if(i == 0) {
				m_PlayerRacerLeader = character;
			}

			group.AddRacer(i, character);
		}
		group.animation.Play("playerracer_select_idle");
	}

	/// <summary>
	/// レーサー生成
	/// </summary>
	public void CreateOvertakeEnemy(int num, bool isUseSkill, bool isEnterBoss) {
		// Enemies spawn behind the player at negative x and then overtake. Each one is 25–62.5
		// further back than the last, so three enemies end between -735 and -847.5.
		float distance = -660.0f;
		for(int i = 0; i < num; ++i) {
			GameObject enemyObj = CreateEnemyRacer();
			float setY = 0.0f;

			// 位置調整
			if(i%2 == 0) {
				setY = Random.Range(GetRaceStage().m_UpperDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_UpperUpEnemySetPos.transform.localPosition.y);
			}
			else {
				setY = Random.Range(GetRaceStage().m_LowerDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_LowerUpEnemySetPos.transform.localPosition.y);
			}
			distance -= Random.Range(25.0f, 62.5f);

			enemyObj.GetComponent<EnemyRacer>().Init();
			enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(distance, setY, 0.0f));
			enemyObj.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.OVERTAKE);
			enemyObj.GetComponent<EnemyRacer>().SetSkillEffect(isUseSkill);			

			Add (enemyObj);
		}

		// Wanderers fill the ranks left below the overtaking enemies and the boss, clamped to 2.
		// For example, a maximum of 30, ranking 25, num 3 and a boss give 30 - 29 = 1. Zero or a
		// negative value spawns none.
		int enemyRank = GetRaceManager().PlayerRanking + num;
		if(isEnterBoss) {
			enemyRank += 1;
		}
		int wondererNum = (GetRaceManager().RankingNumMax - enemyRank);
		if(wondererNum > ENEMY_WONDERER_NUM_MAX){
			wondererNum = ENEMY_WONDERER_NUM_MAX;
		}
		for(int i = 0; i < wondererNum; ++i) {
			GameObject enemyObj = CreateEnemyRacer();
			float setY = 0.0f;
			float setX = 0.0f;
			// 位置調整
			if((i+1)%2 == 0) {
				setY = Random.Range(GetRaceStage().m_UpperDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_UpperUpEnemySetPos.transform.localPosition.y);
				setX = -150.0f;
			}
			else {
				setY = Random.Range(GetRaceStage().m_LowerDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_LowerUpEnemySetPos.transform.localPosition.y);
				setX = -70.0f;
			}
			// distance continues from where the overtaking loop left it, so wanderers spawn
			// further behind those enemies.
			distance -= Random.Range(150.0f, 62.5f);

			enemyObj.GetComponent<EnemyRacer>().Init();
			enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(distance, setY, 0.0f));
			enemyObj.GetComponent<EnemyRacer>().SetWondererState(setX);

			m_EnemyWondererRacerList.Add(enemyObj);
		}
	}

	/// <summary>
	/// ワンダラー再出現
	/// </summary>
	public void CreateContinueEnemyWonderer() {
		// Same rank-based count as in CreateOvertakeEnemy, without subtracting enemies or the
		// boss. The wanderers spawn directly at their lane offset and wait.
		int wondererNum = (GetRaceManager().RankingNumMax - GetRaceManager().PlayerRanking);
		if(wondererNum > ENEMY_WONDERER_NUM_MAX){
			wondererNum = ENEMY_WONDERER_NUM_MAX;
		}
		for(int i = 0; i < wondererNum; ++i) {
			GameObject enemyObj = CreateEnemyRacer();
			float setY = 0.0f;
			float setX = 0.0f;
			// 位置調整
			if((i+1)%2 == 0) {
				setY = Random.Range(GetRaceStage().m_UpperDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_UpperUpEnemySetPos.transform.localPosition.y);
				setX = -150.0f;
			}
			else {
				setY = Random.Range(GetRaceStage().m_LowerDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_LowerUpEnemySetPos.transform.localPosition.y);
				setX = -70.0f;
			}

			enemyObj.GetComponent<EnemyRacer>().Init();
			enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(setX, setY, 0.0f));
			enemyObj.GetComponent<EnemyRacer>().SetWondererWaitState();
			
			m_EnemyWondererRacerList.Add(enemyObj);
		}
	}

	/// <summary>
	/// プレイヤーが抜かす敵作成
	/// </summary>
	public void CreatePassEnemy(int num) {
		// Enemies are laid out ahead of the player starting past x = 660, each 125–150 further on.
		// Their speed is the run speed minus 900–1000, so they fall back past the player.
		float distance = 660.0f;
		for(int i = 0; i < num; ++i) {
			GameObject enemyObj = CreateEnemyRacer();
			float setY = 0.0f;

			// 位置調整
			if(i%2 == 0) {
				setY = Random.Range(GetRaceStage().m_UpperDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_UpperUpEnemySetPos.transform.localPosition.y);
			}
			else {
				setY = Random.Range(GetRaceStage().m_LowerDownEnemySetPos.transform.localPosition.y, GetRaceStage().m_LowerUpEnemySetPos.transform.localPosition.y);
			}
			distance += Random.Range(RACER_SPACE, 150.0f);

			enemyObj.GetComponent<EnemyRacer>().Init();
			enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(distance, setY, 0.0f));
			enemyObj.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.NORMAL);
			enemyObj.GetComponent<EnemyRacer>().Speed = GetRacePhase().GetRunSpeed() - Random.Range(900.0f, 1000.0f);

			Add (enemyObj);
		}
	}

	/// <summary>
	/// 上限関係ないザコ生成
	/// </summary>
	public void CreateOvertakeBattleEnemy() {
		float distance = 660.0f;
		// A single enemy placed ahead at 660, 75 below the leader's lane. It runs 500 slower than
		// the run speed, so the leader closes on it for the duel.
		float setY = m_PlayerRacerLeader.transform.localPosition.y - 75.0f;

		GameObject enemyObj = CreateEnemyRacer();
		enemyObj.GetComponent<EnemyRacer>().Init();
		enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(distance, setY, 0.0f));
		enemyObj.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.NORMAL);
		enemyObj.GetComponent<EnemyRacer>().Speed = GetRacePhase().GetRunSpeed() - 500.0f;
		enemyObj.GetComponent<EnemyRacer>().PlaySprintRunAnime();

		Add (enemyObj);
	}

	/// <summary>
	/// ボス用上限関係ないザコ生成
	/// </summary>
	public void CreateOvertakeBossBattleEnemy() {
		float distance = 660.0f;
		float setY = m_PlayerRacerLeader.transform.localPosition.y - 75.0f;

		// Boss version of the duel target. It takes the boss prefab and creates a new stamina
		// gauge through CreateBossRacer, and it always uses its skill.
		GameObject enemyObj = CreateBossRacer(GetRaceManager().BossData.g_TeamType);
		enemyObj.GetComponent<EnemyRacer>().Init();
		enemyObj.GetComponent<EnemyRacer>().SetPos(new Vector3(distance, setY, 0.0f));
		enemyObj.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.NORMAL);
		enemyObj.GetComponent<EnemyRacer>().Speed = GetRacePhase().GetRunSpeed() - 500.0f;
		enemyObj.GetComponent<EnemyRacer>().IsUseSkill = true;
		enemyObj.GetComponent<EnemyRacer>().PlaySprintRunAnime();

		Add (enemyObj);
	}

	/// <summary>
	/// 敵が抜かす
	/// </summary>
	public bool UpdateOvertakeEnemy() {
		// The IsOvertake flag ensures each enemy lowers the player's ranking only once, on its
		// first frame at x > 0.
		for(int i = 0; i < m_RacerList.Count; ++i) {
			RacerBase racer = m_RacerList[i].GetComponent<RacerBase>();
			if(racer.GetRacerType() == RacerBase.TYPE.ENEMY && !racer.IsOvertake) {
				if(0.0f < m_RacerList[i].transform.localPosition.x) {
					GetRacePhase().PlayerRankingDown();
					racer.IsOvertake = true;
				}
			}
		}

		// Reports completion only when every enemy has reached x = 660 or beyond. With no enemies
		// in the list it returns true at once.
		for(int  i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				if(m_RacerList[i].transform.localPosition.x < 660.0f) {
					return false;
				}
			}
		}

		//全部抜かしたらステート変更
		return true;
	}

	/// <summary>
	/// チュートリアルバトル用ザコが抜かす
	/// </summary>
	public bool UpdateTutorialOvertakeEnemy() {
		for(int i = 0; i < m_RacerList.Count; ++i) {
			RacerBase racer = m_RacerList[i].GetComponent<RacerBase>();
			if(racer.GetRacerType() == RacerBase.TYPE.ENEMY && !racer.IsOvertake) {
				if(0.0f < m_RacerList[i].transform.localPosition.x) {
					// Same counting as UpdateOvertakeEnemy, but through the PlayerRankingDown
					// overload that takes an argument of 1.
					GetRacePhase().PlayerRankingDown(1);
					racer.IsOvertake = true;
				}
			}
		}

		// チュートリアルバトル準備
		if(!m_IsPlayTutorial && GetRaceManager().PlayerRanking >= 20) {
			for(int i = 0; i < m_RacerList.Count; ++i) {
				RacerBase racer = m_RacerList[i].GetComponent<RacerBase>();
				if(racer.GetRacerType() == RacerBase.TYPE.ENEMY) {
					racer.GetComponent<EnemyRacer>().SetTutoialState();
				}
			}
			foreach(GameObject obj in m_EnemyWondererRacerList) {
				obj.GetComponent<EnemyRacer>().SetTutoialState();
			}
			m_IsPlayTutorial = true;

			GetRacePhase().ChangeState(RacePhase.STATE.TUTORIAL_INIT);
		}

		//全部抜かしても終わらない
		return false;
	}

	/// <summary>
	/// チュートリアルバトル用ザコが再抜かし
	/// </summary>
	public void RestartTutorialOvertakeEnemy() {
		// Resumes from the tutorial freeze by putting enemies back into overtaking and wanderers
		// back into their enter state.
		for(int i = 0; i < m_RacerList.Count; ++i) {
			RacerBase racer = m_RacerList[i].GetComponent<RacerBase>();
			if(racer.GetRacerType() == RacerBase.TYPE.ENEMY) {
				racer.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.OVERTAKE);
			}
		}
		foreach(GameObject obj in m_EnemyWondererRacerList) {
			obj.GetComponent<EnemyRacer>().SetState(RacerBase.STATE.WONDERER_ENTER);
		}
	}


	/// <summary>
	/// プレイヤーが入場
	/// </summary>
	public bool UpdateEnterPlayer() {
		// Once the leader passes x = 60 it is switched to KEEP and the entry is reported done.
		if(m_PlayerRacerLeader.transform.localPosition.x > 60.0f) {
			m_PlayerRacerLeader.GetComponent<RacerBase>().SetState(RacerBase.STATE.KEEP);
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイヤーが抜かす
	/// </summary>
	public bool UpdateOvertakePlayer() {
		for(int i = 0; i < m_RacerList.Count; ++i) {
			RacerBase racer = m_RacerList[i].GetComponent<RacerBase>();
			// An enemy counts as passed once the leader's x exceeds its x. The early return stops
			// the scan at the first unpassed enemy still right of -660, so enemies later in the
			// list are checked on later calls.
			if(racer.GetRacerType() == RacerBase.TYPE.ENEMY && !racer.IsOvertake) {
				if(m_PlayerRacerLeader.transform.localPosition.x > m_RacerList[i].transform.localPosition.x) {
					GetRacePhase().PlayerRankingUp();
					racer.IsOvertake = true;
				}
				if(m_RacerList[i].transform.localPosition.x > -660.0f) {
					return false;
				}
			}
		}

		// Completion needs every enemy at x = -660 or less, the mirror of the 660 exit line in
		// UpdateOvertakeEnemy.
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				if(m_RacerList[i].transform.localPosition.x > -660.0f) {
					return false;
				}
			}
		}

		//全部抜かしたらステート変更
		return true;
	}

	/// <summary>
	/// プレイヤーが退場
	/// </summary>
	public bool UpdatePlayerExit() {
		if(m_PlayerRacerLeader.transform.localPosition.x > 600.0f) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// 直線抜き准備
	/// </summary>
	public bool UpdateOvertakeBattlePrepare(bool isBoss) {
		// The first enemy that has fallen behind the leader is snapped to the leader's x and z
		// while keeping its own y, so the duel animation starts level. Only one enemy is handled
		// per call.
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				if(m_PlayerRacerLeader.transform.localPosition.x > m_RacerList[i].transform.localPosition.x) {
					Vector3 pos = m_PlayerRacerLeader.transform.localPosition;
					pos.y = m_RacerList[i].transform.localPosition.y;
					m_RacerList[i].transform.localPosition = pos;
					m_RacerList[i].GetComponent<EnemyRacer>().SetState(RacerBase.STATE.AUTO);
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// 直線抜き終了
	/// </summary>
	public bool UpdateOvertakeBattle() {
		return m_IsEndOvertakeBattle;
	}

	/// <summary>
	/// プレイヤーが抜かす
	/// </summary>
	public bool UpdateOvertakeGoalPlayer() {
		// True once the leader's x passes the stage goal position.
		if(m_PlayerRacerLeader.transform.localPosition.x > GetRaceStage().GetGoalPos()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイヤーチェンジ
	/// </summary>
	public bool UpdateInterchangePlayer(int moveRacerIdx) {
		// Four-step swap of one racer into its new slot. The caller must already have updated
		// g_AlignmentSeq to the new order, because target slots are read from it.
		switch(m_InterchangeState) {
		case 0:
		{
			// idleアニメにより場所がずれることがあるのでずらしておく.
			m_PlayerSelectIdleGroupObj.animation["playerracer_select_idle"].speed = 0;

			// 選ばれたレーサーの番号を探す.
			int moveRacerNo = 0;
			for( int i = 0; i < 6; ++i ) {
				if( moveRacerIdx == m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup> ().m_RacerList[i].GetComponent<PlayerRacer>().CharaId  ) {
					moveRacerNo = i;
					break;
				}
			}

			// グループの子オブジェクトの親を変更．
			for(int i = 0; i < 6; ++i) {
				PlayerRacer racer = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i].GetComponent<PlayerRacer>();
				if( racer.CharaId != moveRacerIdx  ) {
					if( racer.GetComponent<PlayerRacer>().CharaId != GetRaceManager().PlayerData.g_AlignmentSeq[i] ) {

						// 入れ替えるやつより前に居るのか、それより後ろに居るのか.
						if( moveRacerNo < i ) {
							racer.gameObject.transform.parent = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_Racer [i - 1].transform;
							racer.FrontMove();
						} else {
							racer.gameObject.transform.parent = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_Racer [i + 1].transform;
							racer.BackMove();
						}
					}
				} else {
					// The chosen racer's new slot is where its CharaId now appears in the
					// alignment sequence.
					int newIdx = 0;
					for( int k = 0; k < 6; ++k ) {
						if( moveRacerIdx == GetRaceManager().PlayerData.g_AlignmentSeq[k] ) {
							newIdx = k;
							break;
						}
					}					
					racer.gameObject.transform.parent = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_Racer [newIdx].transform;
					racer.Interchange(newIdx);
				}
			}
			
			++m_InterchangeState;
			break;
		}
		case 1:
		{
			bool isEnd = true;
			for(int i = 0; i < 6; ++i) {
				PlayerRacer racer = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i].GetComponent<PlayerRacer>();

				//全部抜かしたらステート変更
				if(racer.gameObject.activeSelf && racer.State != RacerBase.STATE.AUTO) {
					isEnd = false;
				}
			}
			if(isEnd) {
				++m_InterchangeState;
			}
			break;
		}
		case 2: {
			// ここで正しい順番に戻す
			for( int i = 0; i < 6; ++i ) {
				if( m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i].GetComponent<PlayerRacer>().CharaId != GetRaceManager().PlayerData.g_AlignmentSeq[i] ) {
					// iにあるやつを代えるやつを探す.
					for( int k = i; k < 6; ++k ) {
						if( m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k].GetComponent<PlayerRacer>().CharaId == GetRaceManager().PlayerData.g_AlignmentSeq[i] ) {
							GameObject changeObj = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k];
							m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k] = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i];
							m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i] = changeObj;
							break;
						}
					}
				}
			}

			// LineIDを変更.
			for( int i = 0; i < 6; ++i ) {
				m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i].GetComponent<PlayerRacer>().LineId = i;
			}
			

			// アニメを再開.
			m_PlayerSelectIdleGroupObj.animation["playerracer_select_idle"].speed = 1;
			++m_InterchangeState;
			break;
		}
		case 3:
			// The extra step lets the caller get a final frame before true is returned, and it
			// resets the shared step index.
			m_InterchangeState = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイヤーライン変更
	/// </summary>
	public bool UpdateLinePlayer() {
		RacerGroup group = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>();
		switch(m_InterchangeState) {
		case 0:
			m_PlayerSelectIdleGroupObj.animation.Stop();
			// Picks a direction so the racer parent slides toward x = 100.
			if(group.m_RacerParent.transform.localPosition.x < 100.0f) {
				m_InterchangeState = 1;
			}
			else {
				m_InterchangeState = 2;
			}
			break;
		case 1:
		{
			// The parent moves 5 per call and is clamped at 100, so a start at 90 arrives in two
			// calls (95, then 100).
			group.Speed = 5.0f;
			Vector3 parentPos = group.m_RacerParent.transform.localPosition;
			parentPos.x += group.Speed;
			if(parentPos.x >= 100.0f) {
				parentPos.x = 100.0f;
				m_InterchangeState = 3;
			}
			group.m_RacerParent.transform.localPosition = parentPos;
			break;
		}
		case 2:
		{
			group.Speed = -5.0f;
			Vector3 parentPos = group.m_RacerParent.transform.localPosition;
			parentPos.x += group.Speed;
			if(parentPos.x <= 100.0f) {
				parentPos.x = 100.0f;
				// Incrementing from 2 reaches step 3, the same target as the forward branch.
				m_InterchangeState++;
			}
			group.m_RacerParent.transform.localPosition = parentPos;
			break;
		}
		case 3:
			m_PlayerRacerLeader = group.m_RacerList[0];
			for(int i=0; i<group.m_RacerList.Count; ++i) {
				PlayerRacer racer = group.m_RacerList[i].GetComponent<PlayerRacer>();
				if(i > 0) {
					racer.FollowTarget = group.m_RacerList[i-1];
					racer.Speed = GetRacePhase().GetRunSpeed();
					racer.SetState(RacerBase.STATE.FOLLOW);
				}
				else {
					racer.Speed = GetRacePhase().GetRunSpeed();
					racer.SetState(RacerBase.STATE.KEEP);
				}
				group.m_RacerList[i].gameObject.transform.parent = GetRacePhase().m_RacingPanel.transform;
				Add(group.m_RacerList[i]);
			}
			Object.Destroy(m_PlayerSelectIdleGroupObj);
			m_PlayerSelectIdleGroupObj = null;
			m_InterchangeState = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイヤーリセット
	/// </summary>
	public bool UpdateResetSelectIdlePlayer() {
		switch(m_InterchangeState) {
		case 0:
			// Each non-away player moves back to its line position LineId * -125, for example
			// LineId 2 goes to -250.
			foreach(GameObject obj in m_RacerList) {
				if(obj.GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
				   && obj.GetComponent<RacerBase>().State != RacerBase.STATE.AWAY)
				{
					obj.GetComponent<PlayerRacer>().Interchange(obj.GetComponent<PlayerRacer>().LineId * -RACER_SPACE);
				}
			}
			++m_InterchangeState;
			break;
		case 1: {
			bool isEnd = true;
			foreach(GameObject obj in m_RacerList) {
				// The step waits until every active, non-away player has returned to AUTO after
				// its move.
				if(obj.GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
				   && obj.activeSelf
				   && obj.GetComponent<RacerBase>().State != RacerBase.STATE.AWAY
				   && obj.GetComponent<RacerBase>().State != RacerBase.STATE.AUTO)
				{
					isEnd = false;
					break;
				}
			}
			if(isEnd) {
				++m_InterchangeState;
			}
		break;
		}
		case 2:
			foreach(GameObject obj in m_RacerList) {
				if(obj.GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
				   && obj.GetComponent<RacerBase>().State == RacerBase.STATE.AWAY)
				{
					obj.GetComponent<PlayerRacer>().LineId = 5;
					Vector3 setPos = m_PlayerRacerLeader.transform.localPosition;
					setPos.x = RACER_SPACE * -obj.GetComponent<PlayerRacer>().LineId;
					obj.GetComponent<PlayerRacer>().SetPos(setPos);
					obj.GetComponent<PlayerRacer>().SetState(RacerBase.STATE.NONE);
					obj.SetActive(false);
				}
			}
			++m_InterchangeState;
			break;
		case 3:
		{
			// A new idle group is created at the player y, as in CreateRacerSelectIdleGroup.
			m_PlayerSelectIdleGroupObj = GetRacePhase().CreateRacer("SelectIdlePlayerGroup");
			RacerGroup newTeamCharaGroup = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>();
			Vector3 setPos = m_PlayerSelectIdleGroupObj.transform.localPosition;
			setPos.y = GetRaceStage().PlayerSetPos.y;
			newTeamCharaGroup.transform.localPosition = setPos;
			++m_InterchangeState;
			break;
		}
		case 4:
		{
			RacerGroup group = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>();
			// プレイヤーレーサーを移す
			for(int i = 0; i < m_RacerList.Count; ++i) {
				if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER) {
					PlayerRacer racer = m_RacerList[i].GetComponent<PlayerRacer>();
					group.AddRacer(racer.LineId, m_RacerList[i]);
					m_RacerList.RemoveAt(i);
					--i;
				}
			}

			// プレイヤーの順番を正しくしておく.
			for( int i = 0; i < 6; ++i ) {
				if( m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i].GetComponent<PlayerRacer>().CharaId != GetRaceManager().PlayerData.g_AlignmentSeq[i] ) {
					// iにあるやつを代えるやつを探す.
					for( int k = i; k < 6; ++k ) {
						if( m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k].GetComponent<PlayerRacer>().CharaId == GetRaceManager().PlayerData.g_AlignmentSeq[i] ) {
							GameObject changeObj = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k];
							m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[k] = m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i];
							m_PlayerSelectIdleGroupObj.GetComponent<RacerGroup>().m_RacerList[i] = changeObj;
							break;
						}
					}
				}
			}
			
			++m_InterchangeState;
			break;
		}
		case 5:
			m_PlayerSelectIdleGroupObj.animation.Play("playerracer_select_idle");
			++m_InterchangeState;
			break;
		case 6:
			m_InterchangeState = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// プレイヤーリーダー離脱
	/// </summary>
	public void AwayPlayerLeader() {
		m_PlayerRacerLeader.GetComponent<PlayerRacer>().Away(m_PlayerRacerLeader.transform.localPosition.y - 64);
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER) {
				--m_RacerList[i].GetComponent<PlayerRacer>().LineId;
				if(m_RacerList[i].GetComponent<PlayerRacer>().LineId == 0) {
					m_RacerList[i].GetComponent<PlayerRacer>().Change();
					m_PlayerRacerLeader = m_RacerList[i];
				}
			}
		}
	}

	/// <summary>
	/// プレイヤー取得
	/// </summary>
	public GameObject GetPlayerObj(int idx) {
		// Returns the first player whose LineId equals idx, or null if there is none.
		foreach(GameObject obj in m_RacerList) {
			if(obj.GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
			   && obj.GetComponent<PlayerRacer>().LineId == idx)
			{
				return obj;
			}
		}
		return null;
	}

	/// <summary>
	/// CharaIdからターゲットのプレイヤーを取得
	/// LineIDからではない.
	/// </summary>
	public GameObject GetPlayerObjFromCharaId(int idx) {
		// Returns the first player whose CharaId equals idx, or null if there is none.
		foreach(GameObject obj in m_RacerList) {
			if(obj.GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
			   && obj.GetComponent<PlayerRacer>().CharaId == idx)
			{
				return obj;
			}
		}
		return null;
	}

	/// <summary>
	/// プレイヤーステート設定
	/// </summary>
	public void SetPlayerState(RacerBase.STATE state) {
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER) {
				m_RacerList[i].GetComponent<RacerBase>().SetState(state);
			}
		}
	}

	/// <summary>
	/// 全員にステート設定
	/// </summary>
	public void SetAllRacerState(RacerBase.STATE state) {
		foreach(GameObject obj in m_RacerList) {
			obj.GetComponent<RacerBase>().SetState(state);
		}
	}

	/// <summary>
	/// 直線抜き決闘アニメ
	/// 基本、isWinPlayerは常にtrueで渡します.
	/// okVSyokの場合ただしいフラグが得られないので混乱しますが
	/// 勝敗で取るよりは明確かと思ってこうしました.
	/// </summary>
	public void PlayOvertakeBattleAnime(bool isWinPlayer, bool isLast) {
		// Cleared here so UpdateOvertakeBattle reports false until OnEndOvertakeBattle fires for
		// this duel.
		m_IsEndOvertakeBattle = false;

		string playerAnim = string.Empty;
		string enemyAnim = string.Empty;
		//プレイヤー左レーンに避ける
		for(int i = 0; i < m_RacerList.Count; ++i) {
			// The line-1 racer steers aside so the leader has a clear lane to sprint into the
			// duel.
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
			   && m_RacerList[i].GetComponent<PlayerRacer>().LineId == 1)
			{
				m_RacerList[i].GetComponent<RacerBase>().SetState(RacerBase.STATE.TURN_OUT);
			}
		}
		//プレイヤー加速
		m_PlayerRacerLeader.GetComponent<RacerBase>().PlaySprintRunAnime();
		m_PlayerRacerLeader.GetComponent<RacerBase>().SetState(RacerBase.STATE.AUTO);

		if(isWinPlayer) {
			playerAnim = "playerracer_overtake_battle_win";
			enemyAnim = "enemyracer_overtake_battle_lose";
		}
		else {
			playerAnim = "playerracer_overtake_battle_lose";
			// isLast only changes the enemy's winning clip; a player win always uses the same lose
			// clip.
			enemyAnim = isLast ? "enemyracer_overtake_battle_win_last" : "enemyracer_overtake_battle_win";
		}
		m_PlayerRacerLeader.animation.PlayQueued(playerAnim);
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_48);
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				//アニメ合わせるため速度あわせとく
				m_RacerList[i].GetComponent<RacerBase>().Speed = m_PlayerRacerLeader.GetComponent<RacerBase>().Speed;
				m_RacerList[i].animation.PlayQueued(enemyAnim);
			}
		}
	}

	/// <summary>
	/// ボスの直線抜き決闘アニメ
	/// </summary>
	public void PlayOvertakeBossBattleAnime(bool isWinPlayer, bool isLast) {
		m_IsEndOvertakeBattle = false;
		
		string playerAnim = string.Empty;
		string enemyAnim = string.Empty;
		//プレイヤー左レーンに避ける
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER
			   && m_RacerList[i].GetComponent<PlayerRacer>().LineId == 1)
			{
				m_RacerList[i].GetComponent<RacerBase>().SetState(RacerBase.STATE.TURN_OUT);
			}
		}
		//プレイヤー加速
		m_PlayerRacerLeader.GetComponent<RacerBase>().PlaySprintRunAnime();
		m_PlayerRacerLeader.GetComponent<RacerBase>().SetState(RacerBase.STATE.AUTO);
		
		if(isWinPlayer) {
			playerAnim = "playerracer_overtake_boss_battle_win";
			enemyAnim = "enemyracer_overtake_battle_lose";
		}
		else {
			playerAnim = "playerracer_overtake_boss_battle_lose";
			enemyAnim = isLast ? "enemyracer_overtake_battle_win_last" : "enemyracer_overtake_battle_win";
		}
		m_PlayerRacerLeader.animation.PlayQueued(playerAnim);

		// スタミナ減少
		m_BossStaminaGuage.GetComponent<StaminaGuage>().PlayDecreaseAnime(GetRaceManager().BossData.g_Stamina);
		GetRaceManager().BossData.Damage(1);
		if(GetRaceManager().BossData.g_IsUseSkill)
		{
			m_BossStaminaGuage.GetComponent<StaminaGuage>().PlayDecreaseAnime(GetRaceManager().BossData.g_Stamina);
			GetRaceManager().BossData.Damage(1);
		}

        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_48);
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.ENEMY) {
				//アニメ合わせるため速度あわせとく
				m_RacerList[i].GetComponent<RacerBase>().Speed = m_PlayerRacerLeader.GetComponent<RacerBase>().Speed;
				m_RacerList[i].animation.PlayQueued(enemyAnim);
			}
		}
	}

	/// <summary>
	/// プレイヤー全員に汗
	/// </summary>
	public void SetSweatAllPlayer() {
		for(int i = 0; i < m_RacerList.Count; ++i) {
			if(m_RacerList[i].GetComponent<RacerBase>().GetRacerType() == RacerBase.TYPE.PLAYER) {
				m_RacerList[i].GetComponent<RacerBase>().SetSweatEffect(true);
			}
		}
	}

	/// <summary>
	/// RaceManager取得
	/// </summary>
	RaceManager GetRaceManager() {
		// The race manager is whichever manager the game singleton currently holds, cast with as.
		// GetRacePhase and GetRaceStage are built on it and look it up on every call.
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}
	/// <summary>
	/// RacePhase取得
	/// </summary>
	RacePhase GetRacePhase() {
		return GetRaceManager().getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}
	/// <summary>
	/// RaceStage取得
	/// </summary>
	RaceStage GetRaceStage() {
		return GetRacePhase().StageObj.GetComponent<RaceStage>();
	}

	/// <summary>
	/// プレイヤーレーサー生成
	/// </summary>
	GameObject CreatePlayerRacer(MstItemCard.TEAM_TYPE teamType) {
		// The player prefab name ends in the team type's integer value.
		return GetRacePhase().CreateRacer("PlayerRacer_"+(int)teamType);
	}
	/// <summary>
	/// 敵レーサー生成
	/// </summary>
	GameObject CreateEnemyRacer() {
		// Unity's integer Random.Range excludes the maximum, so this picks EnemyRacer_1 through
		// EnemyRacer_5.
		return GetRacePhase().CreateRacer("EnemyRacer_"+Random.Range(1, 6));
	}

	/// <summary>
	/// ボスレーサー生成
	/// </summary>
	GameObject CreateBossRacer(MstItemCard.TEAM_TYPE teamType) {
		GameObject obj = null;

		switch(teamType) {
		case MstItemCard.TEAM_TYPE.NONE:
			obj = CreateEnemyRacer();
			break;
		case MstItemCard.TEAM_TYPE.SOUHOKU:
		default:
			// Clones the inactive template from LoadBossRacer and activates the copy, so
			// LoadBossRacer must have run for this team type.
			obj = GetRacePhase().CreateRacer (m_BossOriginalObj);
			obj.SetActive(true);
			break;
		}

		// Each call creates a new gauge and overwrites m_BossStaminaGuage, so the boss duel
		// animation acts on the gauge of the most recently created boss.
		m_BossStaminaGuage = GetRacePhase().CreateBackEffect("StaminaGuage");
		m_BossStaminaGuage.GetComponent<StaminaGuage>().SetTarget(obj.GetComponent<EnemyRacer>().m_StaminaGuageSetPos);
		m_BossStaminaGuage.GetComponent<StaminaGuage>().SetStamina(GetRaceManager().BossData.g_Stamina);
		return obj;
	}


	/// <summary>
	/// ボス出現
	/// </summary>
	void OnEnterBoss(GameObject groupObj) {
		// Uses the tutorial version of the boss-entrance effect when the tutorial controller is
		// explaining the boss entrance.
		if(!GetRacePhase().RaceTutorialCtrl.IsExplainEnterBoss()) {
			GetRacePhase().BattleUIEffect.CreateEnterBossEffect();
		}
		else {
			GetRacePhase().BattleUIEffect.CreateTutorialEnterBossEffect();
		}
	}
	/// <summary>
	/// プレイヤー順位が下がる
	/// </summary>
	void OnPlayerRankingDown(GameObject groupObj) {
		GetRacePhase().PlayerRankingDown();
	}
	/// <summary>
	/// ボス出現背景終了
	/// </summary>
	void OnEndExitAnimeEnterBossGroup(GameObject groupObj) {
		GetRacePhase().ChangeState(RacePhase.STATE.BOSS_ENTER_END);
	}
	/// <summary>
	/// 直線抜き決闘終了（演出できれたときに呼ばれる）
	/// </summary>
	void OnEndOvertakeBattle(GameObject racerObj) {
		// This flag is what UpdateOvertakeBattle returns; this is the only place it becomes true.
		m_IsEndOvertakeBattle = true;
	}
	/// <summary>
	/// 直線抜き決闘演出作成イベントコール
	/// </summary>
	void OnCreateOvertakeBattleCutEffect(GameObject racerObj) {
		GetRacePhase().BattleUIEffect.CreateOvertakeBattleMessageWindow();
	}
	/// <summary>
	/// 直線抜き決闘（ボス）演出作成イベントコール
	/// </summary>
	void OnCreateOvertakeBossBattleCutEffect(GameObject racerObj) {
		GetRacePhase().BattleUIEffect.CreateBossBattleMessageWindow();
	}
	/// <summary>
	/// 直線抜き決闘演出勝利イベントコール
	/// </summary>
	void OnWinOvertakeBattle(GameObject racerObj) {
		//実際に演出と合わせるために、ここで順位あげる
		GetRacePhase().PlayerRankingUp();
	}
	/// <summary>
	/// 直線抜き決闘（ボス）演出勝利イベントコール
	/// </summary>
	void OnWinOvertakeBossBattle(GameObject racerObj) {
		//実際に演出と合わせるために、ここで順位あげる
		GetRacePhase().PlayerRankingUp();
	}
	/// <summary>
	/// 直線抜き決闘演出退場イベントコール
	/// </summary>
	void OnExitMesssageWindow(GameObject racerObj) {
		GetRacePhase().BattleUIEffect.ExitOvertakeBattleMessageWindow();
	}
	/// <summary>
	/// 直線抜き決闘（ボス）演出退場イベントコール
	/// </summary>
	void OnExitBossMessageWindow(GameObject racerObj) {
		GetRacePhase().BattleUIEffect.ExitBossBattleMessageWindow();
	}
	/// <summary>
	/// 減速エフェクト
	/// </summary>
	void OnSetSlowRoad(GameObject racerObj) {
	}
	/// <summary>
	/// 減速エフェクトを元に戻す
	/// </summary>
	void OnResetSpeedRoad(GameObject racerObj) {
	}
	/// <summary>
	/// BattleRaceResult演出終了
	/// </summary>
	void OnEndBattleResult(GameObject groupObj) {
		GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_RESULT_END);
	}
	/// <summary>
	/// レーサーに汗追加
	/// </summary>
	void OnSetSweatRacer(GameObject racerObj) {
		racerObj.GetComponent<RacerBase>().SetSweatEffect(true);
	}
	/// <summary>
	/// レーサーグループに汗追加
	/// </summary>
	void OnSetSweatGroup(GameObject groupObj) {
		RacerGroup group = groupObj.GetComponent<RacerGroup>();
		// Loops over the length of the group's m_Racer array while reading entries from
		// m_RacerList.
		for(int i=0; i<group.m_Racer.Length; ++i) {
			group.m_RacerList[i].GetComponent<RacerBase>().SetSweatEffect(true);
		}
	}
	/// <summary>
	/// 疾走アニメ再生
	/// </summary>
	void OnSetSprintGroup(GameObject groupObj) {
		RacerGroup group = groupObj.GetComponent<RacerGroup>();
		for(int i=0; i<group.m_Racer.Length; ++i) {
			group.m_RacerList[i].GetComponent<RacerBase>().PlaySprintRunAnime();
		}
	}
	/// <summary>
	/// ボス登場背景のダッシュ音
	/// </summary>
	void OnPlayBossDashSe(GameObject groupObj) {
		SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_19);
	}
}

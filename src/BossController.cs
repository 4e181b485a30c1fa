/*
 * Drives a boss enemy through entry, dialogue, combat and defeat, reporting each stage to other
 * systems through EventManager events. WakeUp announces ENTER_BOSS with HP data and reparents the
 * boss. One frame later it starts either the AI controller's WakeUp action or the entry follow
 * path. When that path ends, OnFinishEnterFollowPath asks for the boss dialogue once and otherwise
 * resumes play. The PLAY_BOSS event, listened to only while enabled, marks the dialogue as done,
 * lets the boss act and starts its attack through an AI action or the attack path. Hits are
 * ignored before that; afterwards OnAttacked reports HP, ratio and damage stage, while Die,
 * DoActionExplotion and DoActionEnding play the defeat effects.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;

using CommonFramework;

/// <summary>
///	『ボス』を制御するクラス
/// </summary>
public class BossController : IEnemyController {
	/// <summary>
	/// HP減少 → アニメーション終了後の間隔
	/// </summary>
	[SerializeField]
	protected float m_duration;

	/// <summary>
	/// 敵の攻撃パス
	/// </summary>
	[SerializeField]
	private FollowPath			m_followPath			= null;

	/// <summary>
	/// 敵の攻撃パス定義データ
	/// </summary>
	[SerializeField]
	private PathDefinition		m_attackPathDefinition	= null;

	/// <summary>
	/// 敵の攻撃パス描画用ポイントリスト
	/// </summary>
	private List<Vector3>	m_attackPathPointList	= null;

	/// <summary>
	///	いまどのUI変更状態になっているか
	/// </summary>
	private int	m_bossProgress;

	/// <summary>
	/// ボスの進行が始まったかどうか
	/// </summary>
	private bool m_hasBossPlayStarted;

	/// <summary>
	/// ボスの会話が終了したかどうか
	/// </summary>
	private bool m_hasDoneBossDialogue;

	/// <summary>
	/// When present, the boss's entry, attack and death go through named DoActionStart calls on
	/// this controller; otherwise the follow path drives entry and attack.
	/// </summary>
	public EnemyAIController aiCtr;

	//---------------------------------------------------------------------
	// Property.
	//---------------------------------------------------------------------

	public override bool EnableAttacked {
		// The boss can be hit only after PLAY_BOSS has ended the dialogue and while its object is
		// active in the hierarchy.
		get { return m_hasDoneBossDialogue && gameObject.activeInHierarchy; }
	}

	//---------------------------------------------------------------------
	// MonoBehaviour method.
	//---------------------------------------------------------------------
	private void Awake()
	{
		// Falls back to an EnemyAIController on the same object when none is assigned; without one
		// the field stays null and the follow-path branches are used.
		if (aiCtr == null)
		{
			aiCtr = (gameObject.GetComponent<EnemyAIController>());
		}
	}

	//---------------------------------------------------------------------
	// MonoBehaviour method.
	//---------------------------------------------------------------------
	private void Start() {
		Init();

		m_hasBossPlayStarted	= false;
		m_hasDoneBossDialogue	= false;

		// 移動経路の設定
		m_followPath = GetComponent<FollowPath>();
		// Path completion is routed to OnFinishEnterFollowPath, and the path stays disabled until
		// WakeUp enables it.
		m_followPath.FinishFollowPathEvents	= OnFinishEnterFollowPath;
		m_followPath.enabled = false;
		m_followPath.Init();

		if (aiCtr != null)
		{
			aiCtr.SetTargetCtr(this);
		}
	}

	/// <summary>
	/// この機能を有効にすると呼ばれる
	/// </summary>
	protected override void OnEnable() {
		// The PLAY_BOSS listener exists only while enabled; OnDisable removes the same handler, so
		// a disabled boss does not start its attack.
		base.OnEnable();

		// ボス戦開始の登録
		ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.PLAY_BOSS, OnEventPlayBoss);
	}

	/// <summary>
	/// この機能が無効になるか非アクティブになると呼ばれる
	/// </summary>
	protected override void OnDisable() {
		base.OnDisable();

		// ボス戦開始の登録解除
		ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.PLAY_BOSS, OnEventPlayBoss);
	}

	/// <summary>
	/// 攻撃可能かを指定
	/// </summary>
	public override void SetRunnable(bool isRunnable) {
		base.SetRunnable(isRunnable);

		// Movement along the current path follows the runnable state; stopping also halts any AI
		// action, while enabling leaves the AI to be started elsewhere.
		if(m_followPath != null) {
			m_followPath.enabled = isRunnable;
		}

		if (aiCtr != null && !isRunnable)
		{
			aiCtr.DoActionStop();
		}
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	private void Update() {
		// Once the dialogue has been requested, path movement tracks the play state each frame, so
		// the boss halts while gameplay is disabled and moves again afterwards.
		if(m_hasBossPlayStarted == true && m_followPath != null) {
			m_followPath.enabled = PlayManager.Instance.EnableGamePlaying;
		}
	}

	/// <summary>
	/// 起こす
	/// </summary>
	public override void WakeUp() {
		base.WakeUp();

		//	ボスの体力減少の段階を初期化する
		m_bossProgress	= 0;

		// ボスが現れたことをEventManagerに通知する
		BaseEvent<E_GAME_EVENT>		lEvent = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.ENTER_BOSS);
		// The ratio is current over maximum HP, e.g. 800 of 1000 gives 0.8; the progress reset
		// above makes damage stages start from the first threshold again.
		lEvent.SetData("boss_hp", this.m_currentHP);
		lEvent.SetData("boss_hp_ratio", (float)this.m_currentHP / (float)this.m_hp);
		ClassSingleton<EventManager>.Instance.DispatchEvent(lEvent);

		m_followPath.enabled = true;

		// ゲームプレイLayerの下位階層に配置する
		Transform parent = null;
		if(PlayManager.Instance != null && PlayManager.Instance.curGamePlayParent != null) {
			parent = PlayManager.Instance.curGamePlayParent.bossParent;
		}
		m_transform.SetParent(parent);

		StartCoroutine(StartEnter());
	}

	/// <summary>
	/// ボスが登場
	/// </summary>
	private IEnumerator StartEnter() {
		yield return null;

		if (aiCtr != null)
		{
			// With an AI controller, the fire controller list is cleared and the AI re-initialised
			// before its WakeUp action; otherwise the boss enters along the follow path.
			m_fireControllerList = null;
			aiCtr.Init();
			aiCtr.DoActionStart("WakeUp");
		}
		else
		{
			m_followPath.Play();
		}
	}

	/// <summary>
	/// ボスが登場
	/// </summary>
	private IEnumerator StartEnter_2() {
		yield return null;

		m_followPath.Play();
	}

	/// <summary>
	/// 経路が終了したときの処理
	/// </summary>
	public void OnFinishEnterFollowPath() {
		// Only the first path end in application mode requests the dialogue; every later end, and
		// every end outside application mode, dispatches PLAY_RESUME. Setting the flag also turns
		// on the pause sync in Update.
		if(PlayManager.Instance.IsApplication && m_hasBossPlayStarted == false) {
			m_hasBossPlayStarted = true;
				
			// 会話を開始
			ClassSingleton<EventManager>.Instance.DispatchEvent(E_GAME_EVENT.SHOW_BOSS_DIALOGUE);
		} else {
			// プレイを再開する
			ClassSingleton<EventManager>.Instance.DispatchEvent(E_GAME_EVENT.PLAY_RESUME);
		}
	}

	/// <summary>
	/// やられた
	/// </summary>
	public override void Die () {
		if (aiCtr != null)
		{
			aiCtr.DoActionStart("Dead");
		}

		// プレイ管理クラスが管理している敵のリストから削除
		PlayManager.Instance.RemoveEnemy(this);

		// 移動を停止
		this.SetRunnable(false);
		// Also cancels a StartEnter coroutine still waiting for its frame.
		StopAllCoroutines();

		// エフェクトの再生
		EffectControllerObjectStruct lStruct = null;
		if (this.fxCtr != null) {
			lStruct = this.fxCtr.DoShowEffect("Damage", 0, delegate () {

			});
		}

		// ボスを隠して、弾が消えたことをイベントで通知(EnemyManager)
		ClassSingleton<EventManager>.Instance.DispatchEvent(E_GAME_EVENT.CLEAR_BOSS);
	}

	/// <summary>
	/// Actionを起動
	/// </summary>
	public void DoActionExplotion (Action inOnFinish = null) {
		bool lBHasError = false;
		// In Unity a destroyed component compares equal to null; in that case, or without an
		// effect controller, the callback runs at once and nothing is shown.
		if (this == null)
		{
			lBHasError = true;
		}
		else
		{
			if (fxCtr == null)
			{
				lBHasError = true;
			}
		}

		if (lBHasError)
		{
			if (inOnFinish != null)
			{
				inOnFinish();
			}
			return;
		}

		//	カメラ振動
		InGameCameraCtr lCameraCtr = null;
		if (PlayManager.Instance != null && PlayManager.Instance.curStageScene != null && PlayManager.Instance.curStageScene.cameraCtr != null)
		{
			lCameraCtr = PlayManager.Instance.curStageScene.cameraCtr;
		}
		if (lCameraCtr != null)
		{
			lCameraCtr.DoShake(new Vector3(0.05f, 0.2f, 0f), 1f);
		}

		//	ボス爆発の音
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySFX(E_SOUND_NAME.SFX_Boss_Explosion);
		}

		//	画像アクティブOFF
		Transform lImageTransform = this.transform.Find("Image");
		if (lImageTransform != null)
		{
			lImageTransform.gameObject.SetActive(false);
		}

		//	砲台エフェクト削除・爆発表示開始
		this.fxCtr.DoHideEffect("Default", null);
		// The Default effect is hidden before Dead is shown, and inOnFinish runs from the Dead
		// effect's completion callback rather than immediately.
		EffectControllerObjectStruct lStruct = this.fxCtr.DoShowEffect("Dead", 1f, delegate ()
		{
			if (inOnFinish != null)
			{
				inOnFinish();
			}
		});
	}

	/// <summary>
	/// Actionを起動
	/// </summary>
	public void DoActionEnding (Action inOnFinish = null) {
		bool lBHasError = false;
		if (this == null)
		{
			lBHasError = true;
		}
		else
		{
			if (fxCtr == null)
			{
				lBHasError = true;
			}
		}

		if (lBHasError)
		{
			if (inOnFinish != null)
			{
				inOnFinish();
			}
			return;
		}

		{
			EffectControllerObjectStruct lStruct = this.fxCtr.DoShowEffect("Ending", 0, null);

			// The Ending effect needs children named Black and White; if either is missing an
			// error is logged and no tween runs, but the callback below still fires.
			GameObject	lBlack = lStruct.effectObjectList.Find(x => x.name == "Black");
			GameObject	lWhite = lStruct.effectObjectList.Find(x => x.name == "White");

			if (lBlack == null)
			{
				Debug.LogError(" lBlack : " + lBlack);
			}
			else if (lWhite == null)
			{
				Debug.LogError(" lWhite : " + lWhite);
			}
			else
			{
				// White timeline: shrink to 0.2 over 0.3 s; at 1 s grow to full size over 0.5 s;
				// at 2 s one call scales it to zero over 0.2 s and another to 5x over 1 s; at 3 s
				// it shrinks to zero.
				iTween.ScaleTo(lWhite, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutCirc));
				TKInGameTimer.Delay(2f, delegate ()
				{
					iTween.ScaleTo(lWhite, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack));
				});
				TKInGameTimer.Delay(1f, delegate ()
				{
					iTween.ScaleTo(lWhite, iTween.Hash("scale", new Vector3(1, 1, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));

					TKInGameTimer.Delay(1f, delegate ()
					{
						iTween.ScaleTo(lWhite, iTween.Hash("scale", new Vector3(5, 5, 1f), "time", 1f, "easetype", iTween.EaseType.easeInCirc));

						TKInGameTimer.Delay(1f, delegate ()
						{
							iTween.ScaleTo(lWhite, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeOutCirc));
						});
					});
				 });
				 iTween.ScaleTo(lBlack, iTween.Hash("scale", new Vector3(100f, 100f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeInCirc));
			}
		}

		// inOnFinish fires at 1 s, before the White sequence ends at about 3.2 s.
		TKInGameTimer.Delay(1f, delegate ()
		{
			if (inOnFinish != null)
			{
				inOnFinish();
			}
		});
	}
	//---------------------------------------------------------------------
	// Public method.
	//---------------------------------------------------------------------
	/// <summary>
	/// ボスが攻撃を受けたときの処理
	/// </summary>
	public override void OnAttacked(int bulletPower) {
		// 会話が始まってから攻撃を受ける
		if(m_hasDoneBossDialogue == false) {
			// Hits before the dialogue has ended do nothing, not even the base damage handling.
			return;
		}

		base.OnAttacked(bulletPower);

		// 生存確認
		if (m_currentHP <= 0)
		{
			return;
		}
		float lRatio = (float)m_currentHP / (float)m_hp;
			
		// ボスが攻撃を受けたことをEventManagerに通知する 
		// 奥から弾がくる距離感を出すために、ボスの表示位置は次の体力割合になる前に変更する
		BaseEvent<E_GAME_EVENT>		lEvent = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.BOSS_ATTACKED);
		lEvent.SetData("boss_hp", m_currentHP);
		lEvent.SetData("boss_hp_ratio", lRatio);
		// boss_progress stays -1 unless this hit crosses a stage threshold, in which case it is
		// overwritten with the new stage below.
		lEvent.SetData("boss_progress", -1);

		bool	lBIsChanged = false;
		// Stages advance one per hit: 0 to 1 at BOSS_PROGRESS_ONE_RATIO, then 1 to 2 at
		// BOSS_PROGRESS_TWO_RATIO. Because of the else-if, a hit at stage 0 that drops the ratio
		// below both thresholds only reaches stage 1; the next surviving hit reaches stage 2.
		if (m_bossProgress == 0 && lRatio <= Definition.BOSS_PROGRESS_ONE_RATIO)
		{
			m_bossProgress = 1;
			lBIsChanged = true;

			if (aiCtr != null)
			{
				aiCtr.DoActionStart("HP<70");
			}
			if (this.fxCtr != null)
			{
				this.fxCtr.DoShowEffect("Damage", 0f, null);
			}
		}
		else if (m_bossProgress == 1 && lRatio <= Definition.BOSS_PROGRESS_TWO_RATIO)
		{
			m_bossProgress = 2;
			lBIsChanged = true;

			if (aiCtr != null)
			{
				aiCtr.DoActionStart("HP<30");
			}
			if (this.fxCtr != null)
			{
				this.fxCtr.DoShowEffect("Damage", 0f, null);
			}
		}

		if (lBIsChanged) {
			lEvent.SetData("boss_progress",	m_bossProgress);
		}
		ClassSingleton<EventManager>.Instance.DispatchEvent(lEvent);

	}
	//---------------------------------------------------------------------
	// Event method.
	//---------------------------------------------------------------------
	protected void OnEventPlayBoss(BaseEvent<E_GAME_EVENT> evt) {
		// ボスの会話が終了したので, 攻撃を再開する
		m_hasDoneBossDialogue	= true;
		// Setting the dialogue flag opens EnableAttacked and OnAttacked, and SetRunnable
		// re-enables the path.
		SetRunnable(true);

		if (aiCtr != null)
		{
			aiCtr.DoActionStart("Default");
		}
		else if (m_attackPathDefinition != null)
		{
			// 攻撃パスを再設定する
			m_attackPathDefinition.LoadPathPointList();
			// Without AI, the entry callback is detached before switching to the attack path, so
			// finishing that path no longer triggers the dialogue or PLAY_RESUME.
			m_followPath.FinishFollowPathEvents	-= OnFinishEnterFollowPath;
			m_followPath.SetPathDefinition(m_attackPathDefinition);
			m_followPath.Play();
		}
	}

	/// <summary>
	/// ステージクリア会話が終わった
	/// </summary>
	public void OnEventStageClearDialogFinish(BaseEvent<E_GAME_EVENT> evt) {
	}
}

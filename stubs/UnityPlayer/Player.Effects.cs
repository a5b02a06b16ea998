// Stand-in for the Unity player (the host): the card and gacha effects' and the race result screens' prefab content.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The effects that the card mix and gacha phases add, and the race result screens: the objects their managers bind, the
		// buttons their receivers take, and blank clips on the objects that play them, carrying only the events the code waits
		// for (each from the method that receives it); no curves, no art. A clip the code plays and no code waits for is left
		// out: it ends at once.
		static void RegisterEffects()
		{
			// eff_strengthen (CardStrengthenEffectPhase): EffectStrengthenManager with the base card, small and large, and a
			// material card for each material that can be picked (its card_s holding the picture). Its manager waits only for the
			// end of main_animation_<success level>, which has no event: not registered, it ends at once.
			GameObject strengthen = Prefab("eff_strengthen", typeof(EffectStrengthenManager));
			EffectStrengthenManager strengthenManager = strengthen.GetComponent<EffectStrengthenManager>();
			strengthenManager.baseCard01Obj = Child(strengthen, "card_base_01", typeof(UISprite));
			strengthenManager.baseCard02Obj = Child(strengthen, "card_base_02", typeof(UISprite));
			strengthenManager.cardSObjList = new GameObject[CardStrengthenSelectMaterialPhase.MAX_CARD_SELECT];
			for (int i = 0; i < strengthenManager.cardSObjList.Length; i++)
				Child(Child(strengthenManager.cardSObjList[i] = Child(strengthen, "material_" + i.ToString("D2")), "card_s"), "card", typeof(UISprite));
			Resources.Register("eff/Prefabs/eff_strengthen", strengthen);

			// eff_mix (CardEvolutionEffectPhase): EffectMixManager with the base card, the result card, the materials (each
			// moving card, with its RotationCard, holds its picture), a frame and a back light for each rarity (initEffect,
			// showBaseCardRarityObj and showResultCardRarityObj pick the one of the rarity's class, N to LR), the NEW mark
			// and the skip button (onSkip).
			GameObject mix = Prefab("eff_mix", typeof(EffectMixManager));
			EffectMixManager mixManager = mix.GetComponent<EffectMixManager>();
			mixManager.mBaseCard = Child(mix, "card_base", typeof(UISprite));
			mixManager.mResultCard = new[] { Child(mix, "card_result", typeof(UISprite)) };
			mixManager.mMaterialCardObjList = Objects(mix, "material_", 5, typeof(Animation), typeof(RotationCard));
			mixManager.mMaterialCardList = Array.ConvertAll(mixManager.mMaterialCardObjList, m => Child(m, "card", typeof(UISprite)));
			mixManager.mFirstAnimationObjList = mixManager.mMaterialCardObjList;
			int rarities = (int)MstItemCard.RARITY.LR_PPP + 1;
			mixManager.mBaseCardRarityObjList = Objects(mix, "frame_base_", rarities, typeof(Animation));
			mixManager.mResultCardRarityObjList = Objects(mix, "frame_result_", rarities, typeof(Animation));
			mixManager.mResultCardBackLightList = Objects(mix, "back_light_", rarities, typeof(Animation));
			mixManager.mNewObject = Child(mix, "new", typeof(Animation));
			mixManager.mSkipObject = Message(mix, "but_skip", mix, "onSkip");
			// main_animation_0, the first part (the skip's part): the base card's frame, the materials moving in turn, then the
			// main part queued (startMainAnimation(1)); main_animation_1: the result's back light ("early, or it goes at the
			// clip's end"), its frame, the NEW mark, and the end told to the phase (playAnimationFinish).
			Clip(mix, "main_animation_0", (0.2f, "showBaseCardRarityObj", null), (0.4f, "startMaterialAnimation", 0), (0.5f, "startMaterialAnimation", 1),
				(0.6f, "startMaterialAnimation", 2), (0.7f, "startMaterialAnimation", 3), (0.8f, "startMaterialAnimation", 4), (1.5f, "startMainAnimation", 1));
			Clip(mix, "main_animation_1", (0.1f, "startResultBackLightEffect", null), (0.3f, "showResultCardRarityObj", null), (0.6f, "startNewEffect", null),
				(1.5f, "playAnimationFinish", null));
			Resources.Register("eff/Prefabs/eff_mix", mix);

			// eff_rebirth (CardRebirthEffectPhase): EffRebirthManager with the base card, small and large, the material, the
			// result, the rarity's stars (initEffect lights one of RARITY_WIDTH - 1 by the "+"), the skip button (onSkip) and what
			// the skip hides. main_animation_0: the skip taken away, the stars, the end told to the phase; main_animation_1 (the
			// skip's): the same from its start.
			GameObject rebirth = Prefab("eff_rebirth", typeof(EffRebirthManager));
			EffRebirthManager rebirthManager = rebirth.GetComponent<EffRebirthManager>();
			rebirthManager.mSmallBaseCardObject = Child(rebirth, "card_base_s", typeof(UISprite));
			rebirthManager.mLargeBaseCardObject = Child(rebirth, "card_base_l", typeof(UISprite));
			rebirthManager.mMaterialCardObject = Child(rebirth, "card_material", typeof(UISprite));
			rebirthManager.mResultCardObject = Child(rebirth, "card_result", typeof(UISprite));
			rebirthManager.mRareStarObjectList = Objects(rebirth, "rare_star_", 3, typeof(Animation));
			rebirthManager.mSmallRareStarObjectList = Objects(rebirth, "rare_star_s_", 3, typeof(Animation));
			rebirthManager.mSkipObject = Message(rebirth, "but_skip", rebirth, "onSkip");
			rebirthManager.mSkipTargetObjList = new[] { rebirthManager.mSmallBaseCardObject, rebirthManager.mMaterialCardObject };
			Clip(rebirth, "main_animation_0", (2f, "offSkip", null), (2.5f, "showRareStar", null), (3f, "playAnimationFinish", null));
			Clip(rebirth, "main_animation_1", (0f, "offSkip", null), (0.5f, "showRareStar", null), (1f, "playAnimationFinish", null));
			Resources.Register("eff/Prefabs/eff_rebirth", rebirth);

			// eff_gacha (GachaEffectPhase): EffectGachaManager with the background, its sun and the road (their sprites), the
			// cards coming forward (each with its back), the card got for each rarity (N .. LR) in a list and alone, the skip
			// button but_skip (onFinishMyAnimation), the card list with the small card it copies a card (its bound's thumb and NEW
			// icon) and the touch that ends a list of cards (touchExit), off until the list is shown.
			GameObject gacha = Prefab("eff_gacha", typeof(EffectGachaManager));
			EffectGachaManager gachaManager = gacha.GetComponent<EffectGachaManager>();
			gachaManager.bgObject = Child(gacha, "bg", typeof(UISprite));
			gachaManager.bgSunObject = Child(gacha, "bg_sun", typeof(UISprite));
			gachaManager.roadObjectLost = Objects(gacha, "road_", 3, typeof(UISprite));
			GameObject[] forward = Objects(gacha, "forward_in_card_", 4, typeof(Animation), typeof(EffectGachaCardBack));
			gachaManager.forwardInCard01Obj = forward[0];
			gachaManager.forwardInCard02Obj = forward[1];
			gachaManager.forwardInCard03Obj = forward[2];
			gachaManager.forwardInCardEndObj = forward[3];
			int gachaRarities = (int)EffectGachaManager.RARITY.LR + 1;
			gachaManager.getCardObjList = Objects(gacha, "get_card_", gachaRarities, typeof(Animation), typeof(EffectGachaCard));
			gachaManager.getOneCardObject = Objects(gacha, "get_one_card_", gachaRarities, typeof(Animation), typeof(EffectGachaCard));
			foreach (GameObject got in gachaManager.getCardObjList) got.GetComponent<EffectGachaCard>().cardObj = Child(got, "card", typeof(UISprite));
			foreach (GameObject got in gachaManager.getOneCardObject) got.GetComponent<EffectGachaCard>().cardObj = Child(got, "card", typeof(UISprite));
			gachaManager.skipBtObj = Message(gacha, "but_skip", gacha, "onFinishMyAnimation");
			gachaManager.skipBtObj.AddComponent<Animation>();
			gachaManager.cardListObj = Child(gacha, "card_list");
			GameObject bound = Child(Child(gachaManager.cardListObj, "card_s"), "cardbound");
			Child(bound, "thumb", typeof(UISprite));
			Child(bound, "new_icon");
			gachaManager.touchObj = Message(gacha, "touch_exit", gacha, "touchExit");
			gachaManager.touchObj.GetComponent<BoxCollider>().enabled = false;
			// Its main clips in the order of their indexes: the start, a card forward (main_animation_1, again for each card but
			// the last of CARD_IN_MAX_NUM), the last card forward, the black out (the skip's too: playBlackOut takes the skip
			// away), then a card got for each card drawn (low or high rarity: the card taken and its picture loaded, the clip
			// paused while it loads, the card shown, the next one); after the last, a list of cards waits for its touch
			// (main_animation_6), a single card tells the end.
			Clip(gacha, "main_animation_0", (1f, "playForwordInStart", null));
			Clip(gacha, "main_animation_1", (0.2f, "playForwordInCard", null), (0.5f, "playForwordInNextCard", null));
			Clip(gacha, "main_animation_2", (0.2f, "playForwordInCard", null), (1f, "playBlackOut", null));
			Clip(gacha, "main_animation_3", (0.5f, "playCardGet", null));
			foreach (string get in new[] { "main_animation_4", "main_animation_5" })
				Clip(gacha, get, (0.2f, "changeGetCard", null), (0.4f, "pauseInGetCard", null), (0.6f, "playInGetCard", null), (1.2f, "playInNextGetCard", null),
					(1.5f, "playAnimationFinish", null));
			Resources.Register("eff/Prefabs/eff_gacha", gacha);

			RegisterRaceResult();
		}

		// RaceResultResultPhase's two screens. An event goes to the object that plays its clip, so the clips whose events
		// RaceResultResult1 and RaceResultResult2 receive play on their own objects: their window, stage result, next button's
		// and buttons' animation objects are the screens themselves.
		static void RegisterRaceResult()
		{
			// RaceResultResult1: the exp, money and battle points. The widgets its code gets (the stage's sprite, the plus label,
			// the exp gauge with its flash) and the labels it counts up; the results' and effects' objects it moves or plays; the
			// next button (touchNext), off the screen until its clip's next_bt_in brings it in; for an event race, the total and
			// its score.
			GameObject result1 = Prefab("RaceResultResult1", typeof(WidgetCollectionCtrl), typeof(RaceResultResult1));
			RaceResultResult1 screen1 = result1.GetComponent<RaceResultResult1>();
			screen1.result1Obj = Child(result1, "result1", typeof(Animation));
			screen1.result2Obj = Child(result1, "result2");
			screen1.result3Obj = Child(result1, "result3", typeof(Animation));
			screen1.windowObj = screen1.stageResultObj = screen1.nextBtInObj = result1;
			screen1.totalBonusPointObj = Child(result1, "total_bonus_point", typeof(Animation));
			screen1.levelUpObj = Child(result1, "level_up", typeof(Animation));
			screen1.battlePointResult1Obj = Child(result1, "battle_point_result1", typeof(Animation));
			screen1.battlePointDescriptionObj = Child(result1, "battle_point_description", typeof(Animation));
			screen1.raceClearEffObj = Child(result1, "race_clear_eff");
			screen1.nextBtObj = Message(result1, "bt_next", result1, "touchNext");
			Child(screen1.result1Obj, "sprite_stage", typeof(UISprite));
			Child(screen1.result1Obj, "label_plus", typeof(UILabel));
			Child(Child(screen1.result1Obj, "slider_exp_gauge", typeof(UISlider)), "ForwardFlash", typeof(UISprite));
			foreach (string label in new[] { "label_level", "label_next_exp", "label_exp", "label_bonus_exp", "label_money", "label_bonus_money", "label_total_money" })
				Child(screen1.result1Obj, label, typeof(UILabel));
			Child(screen1.result3Obj, "total", typeof(Animation));
			Child(screen1.result3Obj, "total_score", typeof(Animation));
			// Its clips: the window opened (open_window: on to the battle result, or the event result), the battle result (its
			// stage results), the bonus result (the money and exp counted up), the event result; a stage's result in (whole, or
			// the battle only: stage_result_in counts its points) and out (stage_result_out: the next battle); the window closed
			// by the next button (close_window: the end, to the phase); the next button's (its default clip: next_bt_in).
			Clip(result1, "race_result1_0", (1f, "onRecieveMessage", "open_window"));
			Clip(result1, "race_result1_1", (0.3f, "playStageResult", null));
			Clip(result1, "race_result1_2", (0.3f, "playPlayerLevelUp", null));
			Clip(result1, "race_result1_3", (0.3f, "playResult3", null));
			Clip(result1, "race_result1_stage_result_in", (0.3f, "onRecieveMessage", "stage_result_in"));
			Clip(result1, "race_result1_stage_result_in2", (0.2f, "onRecieveMessage", "stage_result_in"));
			Clip(result1, "race_result1_stage_result_out", (0.2f, "onRecieveMessage", "stage_result_out"));
			Clip(result1, "race_result1_close_window", (0.5f, "onRecieveMessage", "close_window"));
			result1.animation.clip = Clip(result1, "race_result1_next_bt_in", (0.3f, "onRecieveMessage", "next_bt_in"));
			Resources.Register(RaceResultResult1.PREFAB_PATH, result1);

			// RaceResultResult2: the cards got. Its caption, the card it copies for each card got (picture Thumb, NEW mark IsNew)
			// under the rare cards' and the cards' start, and the buttons (next, sale, strengthen: their strVal, to its receiver),
			// off the screen until its buttons' clip's next_bt_in.
			GameObject result2 = Prefab("RaceResultResult2", typeof(WidgetCollectionCtrl), typeof(RaceResultResult2));
			RaceResultResult2 screen2 = result2.GetComponent<RaceResultResult2>();
			screen2.captionObj = Child(result2, "caption");
			screen2.buttonsInObj = result2;
			screen2.buttonsObj = Child(result2, "buttons");
			foreach (string bt in new[] { "next_bt", "sell_bt", "strengthen_bt" })
			{
				CtrlObject button = Button(screen2.buttonsObj, bt, bt, CtrlObject.CALLBACK_TYPE.TARGET);
				button.target = result2;
				button.gameObject.AddComponent<UIButton_EX>();
			}
			screen2.baseCardObj = Child(result2, "card", typeof(Animation));
			Child(screen2.baseCardObj, "Thumb", typeof(UISprite));
			Child(screen2.baseCardObj, "IsNew");
			screen2.raraCardStartPositionObj = Child(result2, "rare_card_start");
			screen2.cardStartPositionObj = Child(result2, "card_start");
			// Its clips: the start (playStartGetCard), the rare cards' and the cards' (the event each calls again for each card,
			// then once more past the last: on to the cards, or to the buttons), the buttons' (its default clip: next_bt_in).
			Clip(result2, "race_result2_0", (0.5f, "playStartGetCard", null));
			Clip(result2, "race_result2_1", Repeated("playGetRareCard", 0.3f, 21));
			Clip(result2, "race_result2_2", Repeated("playGetNormalCard", 0.3f, 21));
			result2.animation.clip = Clip(result2, "race_result2_next_bt_in", (0.3f, "onRecieveMessage", "next_bt_in"));
			Resources.Register(RaceResultResult2.PREFAB_PATH, result2);
		}

		// A blank clip added to the object's Animation (which it adds if missing) under this name: no curves, only its events,
		// each (time, method, parameter: a string, an int, a float or null), and its length, the last event's time.
		static AnimationClip Clip(GameObject go, string name, params (float time, string method, object parameter)[] events)
		{
			Animation animation = go.GetComponent<Animation>();
			if (animation == null) animation = go.AddComponent<Animation>();
			AnimationClip clip = new AnimationClip { name = name };
			foreach ((float time, string method, object parameter) in events)
			{
				AnimationEvent e = new AnimationEvent { time = time, functionName = method };
				if (parameter is string text) e.stringParameter = text;
				else if (parameter is int number) e.intParameter = number;
				else if (parameter is float value) e.floatParameter = value;
				clip.AddEvent(e);
			}
			animation.AddClip(clip, name);
			return clip;
		}

		// The same event, count times, one every interval.
		static (float, string, object)[] Repeated(string method, float interval, int count)
		{
			var events = new (float, string, object)[count];
			for (int i = 0; i < count; i++) events[i] = (interval * (i + 1), method, null);
			return events;
		}

		// count children named prefix00, prefix01 ..., with these components.
		static GameObject[] Objects(GameObject parent, string prefix, int count, params Type[] components)
		{
			var objects = new GameObject[count];
			for (int i = 0; i < count; i++) objects[i] = Child(parent, prefix + i.ToString("D2"), components);
			return objects;
		}

		// A button that sends its own object to the target's method (UIButtonMessage), where a player touches it (its collider).
		static GameObject Message(GameObject parent, string name, GameObject target, string function)
		{
			GameObject go = Child(parent, name, typeof(BoxCollider), typeof(UIButtonMessage));
			UIButtonMessage message = go.GetComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
			return go;
		}
	}
}

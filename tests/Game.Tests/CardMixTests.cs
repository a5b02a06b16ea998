using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.PrivateMembers;

namespace Game.Tests
{
	public class CardMixTests
	{
		// J13: the confirm phase (as HomeManager builds it) reads the event parameters in its startPhase and shows the cost the
		// game computes from them (a 50% SYNTHETIC_COST_DOWN here); its start button sends strengthen_mix, which takes that cost
		// and the materials; the phase's handler hands the base and a copy of the materials on to the effect phase and clears its
		// selection.
		[Fact]
		public void StrengthenAtTheComputedCostRaisesTheBaseCard()
		{
			List<long> idx = CardWorld.LoginNew(1000, (1002, 1), (1003, 1), (1005, 1));
			long baseIdx = idx[0];
			List<long> mats = new List<long> { idx[1], idx[2] };
			DataFrameCtrl data = DataFrameCtrl.Instance;
			Row discount;
			lock (World.Server.Store) discount = World.Server.Store.Table("event_params").Find(x => x.Int("target_param_type") == (int)EventParam.TARGET_PARAM_TYPE.SYNTHETIC_COST_DOWN);
			object rate = discount["rate"];
			const int cost = 100;	// half the cost of 2 materials at level 1
			try
			{
				lock (World.Server.Store) discount["rate"] = 5000;
				CardStrengthenSelectBasePhase.selectBaseCardIdx = baseIdx;
				CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList = new List<long>(mats);
				CardStrengthenConfirmPhase phase = World.InHome<CardStrengthenConfirmPhase>();
				World.Until(() => phase.isFinishEntryAnime);
				Assert.Equal("-" + cost, Shown(phase, "label_use_money"));

				World.Tap("bt_start");
				World.Until(() => CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList.Count == 0);
				Assert.Equal(baseIdx, Static<long>(typeof(CardStrengthenEffectPhase), "mTargetCardIdx"));
				Assert.Equal(mats, Static<List<long>>(typeof(CardStrengthenEffectPhase), "mMaterialCardIdxs"));
			}
			finally
			{
				lock (World.Server.Store) discount["rate"] = rate;
			}

			CardWorld.Reload();
			Assert.All(mats, m => Assert.Null(data.getBagCard(m)));
			Assert.Equal(1000 - cost, data.player.money);
		}

		// J14: the confirm phase (as HomeManager builds it) shows the cost of evolving a level-max base (getEvolutionCost); its start
		// button sends evolution_mix, which turns the base into the card CARD_EVOLUTION names, taking its materials; the album
		// read after it holds the new card and the ones given up.
		[Fact]
		public void EvolutionGivesTheCardTheMasterDataNames()
		{
			List<long> idx = CardWorld.LoginNew(20000, (1001, 20), (1003, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			CardBag baseCard = data.getBagCard(idx[0]);
			MstItemCardEvolution evolution = baseCard.getMstItemCardEvolution();
			Assert.Equal(1003, evolution.material_item_id1);
			int cost = MstItemCard.getEvolutionCost(baseCard.getMstItemCard().rarity);

			CardEvolutionSelectBasePhase.selectBaseCardIdx = idx[0];
			CardEvolutionConfirmPhase phase = World.InHome<CardEvolutionConfirmPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			Assert.Equal("-" + cost, Shown(phase, "label_use_money"));
			World.Tap("bt_start");
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is CardEvolutionEffectPhase);
			CardBag result = CardEvolutionEffectPhase.mResultCardItem;
			Assert.Equal(evolution.result_item_id, result.item_id);
			Assert.True(CardEvolutionEffectPhase.mIsNew);
			Assert.Equal(20000 - cost, data.player.money);

			CardWorld.Reload();
			Assert.NotNull(data.getBagCard(result.card_idx));
			Assert.All(idx, i => Assert.Null(data.getBagCard(i)));
			Assert.Superset(new HashSet<int> { 1001, 1003, evolution.result_item_id }, AlbumAfter(phase));
		}

		// J14: the evolution effect frames the base and the result by their rarity's class (N to LR): an N base evolved into
		// an N+++ card shows the same frame for both.
		[Fact]
		public void EvolutionEffectFramesEachCardByItsRarityClass()
		{
			World.Edit(store => store.Mst("CARD").Find(c => c.Int("item_id") == 1007)["rarity"] = (int)MstItemCard.RARITY.N_PPP);
			List<long> idx = CardWorld.LoginNew(20000, (1001, 20), (1003, 1));
			CardEvolutionSelectBasePhase.selectBaseCardIdx = idx[0];
			CardEvolutionConfirmPhase phase = World.InHome<CardEvolutionConfirmPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			World.Tap("bt_start");
			EffectMixManager effect = null;
			World.Until(() => (effect = (EffectMixManager)UnityEngine.Object.FindObjectOfType(typeof(EffectMixManager))) != null
				&& effect.mBaseCardRarityObjList.Count(x => x.activeSelf) == 1);
			Assert.Equal(System.Array.FindIndex(effect.mBaseCardRarityObjList, x => x.activeSelf),
				System.Array.FindIndex(effect.mResultCardRarityObjList, x => x.activeSelf));
		}

		// J15: the confirm phase (as HomeManager builds it) shows the cost of rebirth (getRebirthCost); its start button sends
		// rebirth_mix, which turns the base and its CARD_REBIRTH material into the card CARD_REBIRTH names.
		[Fact]
		public void RebirthGivesTheCardTheMasterDataNames()
		{
			List<long> idx = CardWorld.LoginNew(20000, (1007, 25), (1007, 4));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			CardBag baseCard = data.getBagCard(idx[0]), material = data.getBagCard(idx[1]);
			MstItemCardRebirth rebirth = baseCard.getMstItemCardRebirth();
			Assert.Equal(material.item_id, rebirth.material_item_id1);
			int cost = MstItemCard.getRebirthCost(baseCard, material);
			Assert.Equal(10000 - 4 * 250, cost);

			CardRebirthSelectBasePhase.selectBaseCardIdx = idx[0];
			CardRebirthSelectMaterialPhase.selectMaterialCardIdx = idx[1];
			CardRebirthConfirmPhase phase = World.InHome<CardRebirthConfirmPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			Assert.Equal("-" + cost, Shown(phase, "label_use_money"));
			World.Tap("bt_start");
			// the effect phase's startPhase reloads the cards: the base and the material gone, the new card kept
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is CardRebirthEffectPhase && idx.TrueForAll(i => data.getBagCard(i) == null));
			Assert.Equal(rebirth.result_item_id, CardRebirthEffectPhase.resultCardBag.item_id);
			Assert.Equal(baseCard.item_id, CardRebirthEffectPhase.baseCardItemId);
			Assert.Equal(20000 - cost, data.player.money);
			Assert.NotNull(data.getBagCard(CardRebirthEffectPhase.resultCardBag.card_idx));
			Assert.Contains(rebirth.result_item_id, AlbumAfter(phase));
		}

		// A card in a deck is no material: a strengthen naming one, and an evolution whose material is held only in a deck
		// (the client counts it as had), sent from the confirm phases' start buttons, are refused: each phase shows the refusal
		// (its code); nothing is taken.
		[Fact]
		public void DeckCardAsMaterialRefused()
		{
			List<long> idx = CardWorld.LoginNew(20000, (1002, 1), (1001, 20));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			long deckCard = data.getDeck(0).getAce().card_idx;
			CardStrengthenSelectBasePhase.selectBaseCardIdx = idx[0];
			CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList = new List<long> { deckCard };
			Assert.EndsWith("エラーコード " + (int)Head.ERROR_CODE.STRENGTHEN_IN_DECK, Refusal<CardStrengthenConfirmPhase>());
			CardEvolutionSelectBasePhase.selectBaseCardIdx = idx[1];
			Assert.EndsWith("エラーコード " + (int)Head.ERROR_CODE.EVOLUTION_IN_DECK, Refusal<CardEvolutionConfirmPhase>());

			CardWorld.Reload();
			Assert.Equal(7, data.cardNum);
			Assert.Equal(20000, data.player.money);
		}

		// The confirm phase (as HomeManager builds it) up, its start button tapped: the refusal it shows (then closed by its OK).
		private static string Refusal<T>() where T : BaseHomePhase
		{
			T phase = World.InHome<T>();
			World.Until(() => phase.isFinishEntryAnime);
			World.Tap("bt_start");
			string body = World.ErrorDialog(phase).body;
			World.Tap("BasePhase_DialogCommonErrorOk");
			return body;
		}

		// A label the phase shows.
		private static string Shown(BasePhase phase, string label)
		{
			return Util.findChildRecursion(phase.transform, label).GetComponent<UILabel>().text;
		}

		// player_get_album_list into the phase's handler, as the confirm phases read it; the item ids it holds.
		private static HashSet<int> AlbumAfter(BaseHomePhase phase)
		{
			CardWorld.CallInto(phase, "requestPlayerGetAlbumlistSuccess", cb => NetworkCtrl.Instance.player_get_album_list(cb));
			List<ItemBase> album = Field<List<ItemBase>>(phase, "mCardAlbumList");
			return new HashSet<int>(album.Select(x => x.item_id));
		}
	}
}

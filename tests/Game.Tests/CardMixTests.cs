using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.PrivateMembers;

namespace Game.Tests
{
	public class CardMixTests
	{
		// J13: the confirm phase (as HomeManager builds it) reads the event parameters in its startPhase, the game computes the
		// cost from them (a 50% SYNTHETIC_COST_DOWN here); strengthen_mix takes that cost and the materials; the phase's handler
		// hands the base and a copy of the materials on to the effect phase and clears its selection.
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
				World.Until(() => MstItemCard.getStrengthenCost(data.getBagCard(baseIdx).level, mats.Count) == cost);

				RequestAPItoMSGP mix = CardWorld.CallInto(phase, "requestStrengthenMixSuccess", cb => NetworkCtrl.Instance.strengthen_mix(cb, baseIdx, mats.ToArray()));
				Assert.Equal(Head.ERROR_CODE.NONE, mix.head.err_code);
				Assert.Equal(baseIdx, Static<long>(typeof(CardStrengthenEffectPhase), "mTargetCardIdx"));
				Assert.Equal(mats, Static<List<long>>(typeof(CardStrengthenEffectPhase), "mMaterialCardIdxs"));
				Assert.Empty(CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList);
			}
			finally
			{
				lock (World.Server.Store) discount["rate"] = rate;
			}

			CardWorld.Reload();
			Assert.All(mats, m => Assert.Null(data.getBagCard(m)));
			Assert.Equal(1000 - cost, data.player.money);
		}

		// J14: evolution_mix (at MstItemCard.getEvolutionCost) turns a level-max base into the card CARD_EVOLUTION names, taking
		// its materials; the album read after it holds the new card and the ones given up.
		[Fact]
		public void EvolutionGivesTheCardTheMasterDataNames()
		{
			List<long> idx = CardWorld.LoginNew(20000, (1001, 20), (1003, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			CardBag baseCard = data.getBagCard(idx[0]);
			MstItemCardEvolution evolution = baseCard.getMstItemCardEvolution();
			Assert.Equal(1003, evolution.material_item_id1);
			int cost = MstItemCard.getEvolutionCost(baseCard.getMstItemCard().rarity);

			CardEvolutionConfirmPhase phase = World.Phase<CardEvolutionConfirmPhase>();
			CardEvolutionSelectBasePhase.selectBaseCardIdx = idx[0];
			RequestAPItoMSGP mix = CardWorld.CallInto(phase, "requestEvolutionMixSuccess", cb => NetworkCtrl.Instance.evolution_mix(cb, idx[0]));
			Assert.Equal(Head.ERROR_CODE.NONE, mix.head.err_code);
			CardBag result = CardEvolutionEffectPhase.mResultCardItem;
			Assert.Equal(evolution.result_item_id, result.item_id);
			Assert.True(CardEvolutionEffectPhase.mIsNew);
			Assert.Equal(20000 - cost, data.player.money);

			CardWorld.Reload();
			Assert.NotNull(data.getBagCard(result.card_idx));
			Assert.All(idx, i => Assert.Null(data.getBagCard(i)));
			Assert.Superset(new HashSet<int> { 1001, 1003, evolution.result_item_id }, AlbumAfter(phase));
		}

		// J15: rebirth_mix (at MstItemCard.getRebirthCost) turns the base and its CARD_REBIRTH material into the card CARD_REBIRTH names.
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
			// its startPhase reads the album into its handler, then gives the base panel the selected card
			RebirthConfirmBasePanelCtrl panel = Field<RebirthConfirmBasePanelCtrl>(phase, "mRebirthConfirmBasePanelCtrl");
			World.Until(() => panel.beforeCardBase != null);
			RequestAPItoMSGP mix = CardWorld.CallInto(phase, "requestRebirthMixSuccess", cb => NetworkCtrl.Instance.rebirth_mix(cb, idx[0], idx[1]));
			Assert.Equal(Head.ERROR_CODE.NONE, mix.head.err_code);
			Assert.Equal(rebirth.result_item_id, CardRebirthEffectPhase.resultCardBag.item_id);
			Assert.Equal(baseCard.item_id, CardRebirthEffectPhase.baseCardItemId);
			Assert.Equal(20000 - cost, data.player.money);
			// the effect phase's startPhase reloads the cards: the base and the material gone, the new card kept
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is CardRebirthEffectPhase && idx.TrueForAll(i => data.getBagCard(i) == null));
			Assert.NotNull(data.getBagCard(CardRebirthEffectPhase.resultCardBag.card_idx));
			Assert.Contains(rebirth.result_item_id, AlbumAfter(phase));
		}

		// A card in a deck is no material: a strengthen naming one, and an evolution whose material is held only in a deck
		// (the client counts it as had), get the error code the confirm phases know; nothing is taken.
		[Fact]
		public void DeckCardAsMaterialRefused()
		{
			List<long> idx = CardWorld.LoginNew(20000, (1002, 1), (1001, 20));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			long deckCard = data.getDeck(0).getAce().card_idx;
			RequestAPItoMSGP strengthen = CardWorld.CallInto(World.Phase<CardStrengthenConfirmPhase>(), "requestStrengthenMixSuccess",
				cb => NetworkCtrl.Instance.strengthen_mix(cb, idx[0], new[] { deckCard }));
			Assert.Equal(Head.ERROR_CODE.STRENGTHEN_IN_DECK, strengthen.head.err_code);
			Assert.Contains(data.getCardList(SortDialog.SORT_TYPE.NONE), c => c.item_id == data.getBagCard(idx[1]).getMstItemCardEvolution().material_item_id1);
			RequestAPItoMSGP evolution = CardWorld.CallInto(World.Phase<CardEvolutionConfirmPhase>(), "requestEvolutionMixSuccess",
				cb => NetworkCtrl.Instance.evolution_mix(cb, idx[1]));
			Assert.Equal(Head.ERROR_CODE.EVOLUTION_IN_DECK, evolution.head.err_code);

			CardWorld.Reload();
			Assert.Equal(7, data.cardNum);
			Assert.Equal(20000, data.player.money);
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

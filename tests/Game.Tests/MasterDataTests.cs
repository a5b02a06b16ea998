/*
 * Drives DataFrameCtrl's master-data cycle against the test server. Fresh empties every table's
 * saved hash and deletes its file. Check starts a hash check and returns how many tables need
 * fetching. Run starts a download or a read and waits for isExec to clear. Each test goes check,
 * download, read in that order, because the read uses the files the download saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using TYPE = MstData.DATA_TYPE;

namespace Game.Tests
{
	public class MasterDataTests
	{
		// A device that has no master data yet: no saved hash, no file.
		static DataFrameCtrl Fresh()
		{
			World.Boot();
			// Every DATA_TYPE below MAX is reset, so a later check counts each table as needing a
			// fetch.
			for (TYPE t = 0; t < TYPE.MAX; t++)
			{
				MstData.setHash(t, string.Empty);
				if (File.Exists(MstData.getFilePath(t))) File.Delete(MstData.getFilePath(t));
			}
			return DataFrameCtrl.Instance;
		}

		static int Check(DataFrameCtrl data)
		{
			data.startCheckMstData();
			World.Until(() => !data.isExec);
			return data.getUpdateCount();
		}

		static void Run(DataFrameCtrl data, Action start)
		{
			start();
			World.Until(() => !data.isExec, 1000);
		}

		// J4: TitlePhase's MASTER_DATA_* steps: check, download (saved encrypted), read into the ...All tables.
		[Fact]
		public void MasterDataIsDownloadedSavedEncryptedAndRead()
		{
			DataFrameCtrl data = Fresh();
			// With all hashes empty, all MAX tables count as updates; after the download none are
			// left.
			Assert.Equal((int)TYPE.MAX, Check(data));
			Run(data, data.startDownloadMstData);
			Assert.Equal(0, data.getUpdateCount());

			string hash = World.Server.Store.MasterHash((int)TYPE.CARD);
			byte[] saved = File.ReadAllBytes(MstData.getFilePath(TYPE.CARD));
			// The saved file must not show the card table's field names in plain bytes; decrypting
			// it with 3DES and unpacking it gives the server's reply with its hash.
			Assert.DoesNotContain("attack_max", Encoding.UTF8.GetString(saved));
			var reply = (IDictionary<string, object>)new MsgPack.BoxingPacker().Unpack(DataSecurity.Decryption3DES(saved));
			Assert.Equal(hash, reply["hash"]);
			Assert.Equal(hash, MstData.getHash(TYPE.CARD));

			List<string> errors = new List<string>();
			// Collects non-Log messages that mention DataFrameCtrl during the read; the handler is
			// removed in finally so it does not outlive this test.
			Action<string, string> log = (level, text) => { if (level != "Log" && text.Contains("DataFrameCtrl")) errors.Add(text); };
			Debug.logged += log;
			try { Run(data, data.startReadMstData); } finally { Debug.logged -= log; }
			Assert.Empty(errors);
			Assert.False(data.isMstDataReadFailed);

			MstItemCard card = data.mstItemCardAll.getData(1002);
			Assert.Equal(MstItemCard.RARITY.R, card.rarity);
			MstSkillAce ace = data.mstSkillAceAll.getData(data.mstItemCardAll.getData(1001).ace_skill_id);
			Assert.Equal("ハイケイデンス", ace.skill_name);
			Assert.Equal(MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_UP, ace.skill_effect_type);
			Assert.Equal(MstSkillAce.TARGET_TYPE.OWN, (MstSkillAce.TARGET_TYPE)ace.value3);
			MstSkillAssist assist = data.mstSkillAssistAll.getData(card.assist_skill_id);
			Assert.Equal(MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_UP, assist.skill_effect_type);
			Assert.Equal(20, assist.getValue1(assist.assist_skill_lv_max));
			Assert.Equal(5, data.mstUserExperienceAll.getMaxLevel());
			Assert.Equal("sounds_bgm11", SoundDefine.getSoundName(101));
		}

		// Only a table whose hash the server changed is fetched again; the read then holds its new rows.
		[Fact]
		public void OnlyAChangedTableIsFetchedAgain()
		{
			DataFrameCtrl data = Fresh();
			Run(data, data.startDownloadMstData);
			Assert.Equal(0, Check(data));

			// A new USER_COMMENT row changes that table's server hash, so the check should count
			// exactly 1.
			var comments = (List<object>)World.Server.Store.Master["USER_COMMENT"];
			var row = new GameServer.Row { { "comment_type", 9 }, { "text", "またね！" } };
			lock (World.Server.Store) comments.Add(row);
			try
			{
				Assert.Equal(1, Check(data));
				Run(data, data.startDownloadMstData);
				Run(data, data.startReadMstData);
				Assert.False(data.isMstDataReadFailed);
				Assert.Equal("またね！", data.mstUserCommentAll.getCommentList()[data.mstUserCommentAll.getCommentTypeToIdx(9)]);
			}
			finally
			{
				// Removed in finally so the shared server master is as before for the other tests.
				lock (World.Server.Store) comments.Remove(row);
			}
		}

		// A saved table that is gone fails the read (TitlePhase shows MASTER_DATA_READ_FAILED) and the next check fetches it.
		[Fact]
		public void AMissingTableFailsTheReadAndIsFetchedAgain()
		{
			DataFrameCtrl data = Fresh();
			Run(data, data.startDownloadMstData);
			// The missing file makes the read fail and empties that table's hash, which is why the
			// next check counts it again.
			File.Delete(MstData.getFilePath(TYPE.SKILL_ACE));

			Run(data, data.startReadMstData);
			Assert.True(data.isMstDataReadFailed);
			Assert.Equal(string.Empty, MstData.getHash(TYPE.SKILL_ACE));

			Assert.Equal(1, Check(data));
			Run(data, data.startDownloadMstData);
			Run(data, data.startReadMstData);
			Assert.False(data.isMstDataReadFailed);
			Assert.Equal("チームの絆", data.mstSkillAceAll.getData(2).skill_name);
		}
	}
}

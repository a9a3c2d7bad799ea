using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// The game server stand-in, started in-process on a free loopback port, checked through the game's own controllers.
public class GameServerTests : IDisposable
{
	GameWorld mWorld;

	/// <summary>
	/// Each test boots its own world. A test that never calls Boot leaves mWorld null, and Dispose
	/// then has nothing to release.
	/// </summary>
	void Boot(string _serverVersion = null) => mWorld = new GameWorld(true, _serverVersion);

	public void Dispose() => mWorld?.Dispose();

	static bool StepUntil(Func<bool> _done, int _frames = 600) => GameWorld.StepUntil(_done, _frames);

	static csNickNameCreateController NickPopup(string _uid, string _nick)
	{
		csStringUtill.SetUniqueKeyCloud(_uid);
		var popup = new GameObject("NickNamePopup").AddComponent<csNickNameCreateController>();
		popup.mPopupSate = true;
		popup.mNickNameLabel.text = _nick;
		popup.mNoticeLabel.text = "";
		popup.mExitObj.SetActive(false);
		return popup;
	}

	[Fact]
	public void NicknameTakenByOneUidIsRefusedToAnother()
	{
		Boot();
		csNickNameCreateController first = NickPopup("UID_A", "Alpha");
		first.ButtonActionNickNameIdentify();
		Assert.True(StepUntil(() => first.mNoticeLabel.text != ""));
		// The notice's leading colour tag is how an accepted name is told from a refused one.
		Assert.StartsWith("[5DA210FF]", first.mNoticeLabel.text);
		first.ButtonActionNickNameCreate();
		Assert.True(StepUntil(() => csPlayerSecure.GetInstance().GetString("UserNickName") == "Alpha"));

		// Clears the first player's saved nickname. Otherwise "Alpha" would still be there and the
		// final check could not show that the second uid was given nothing.
		csPlayerSecure.GetInstance().SetString("UserNickName", "");
		csNickNameCreateController second = NickPopup("UID_B", "Alpha");
		second.ButtonActionNickNameIdentify();
		Assert.True(StepUntil(() => second.mNoticeLabel.text != ""));
		Assert.StartsWith("[FF5219FF]", second.mNoticeLabel.text);
		// Even sent straight to user/nick, the name stays with the first uid.
		second.StartCoroutine(second.CreateNickName());
		// The exit object turning active marks the end of the create call, so the saved nickname
		// is only read after the server has answered.
		Assert.True(StepUntil(() => second.mExitObj.activeSelf));
		Assert.Equal("", csPlayerSecure.GetInstance().GetString("UserNickName"));
	}

	[Fact]
	public void CloudSaveIsReadBackByCloudLoad()
	{
		Boot();
		csStringUtill.SetUniqueKeyCloud("UID_CLOUD");
		csPlayerSecure.GetInstance().SetString("UserNickName", "Cloudy");
		csEncryptedPlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE", "Y");
		csDataReadWriteManager data = csDataReadWriteManager.GetInstance();
		// A copy taken before the save, so entries the save itself adds, such as the data version,
		// stay out of the comparison.
		var saved = new Dictionary<string, string>(data.mInfoContainer);

		data.SaveData(true, false, false);
		Assert.True(StepUntil(() => csStringUtill.GetCurrentUserDataVersion() == "1"));

		data.CheckSavedDataServer_First();
		Assert.True(StepUntil(() => data.mFirstTempContainer.Count > 0));
		foreach (var kv in saved) Assert.Equal(kv.Value, data.mFirstTempContainer[kv.Key]);
		// The loaded container holds its keys and values encrypted, so the version entry is looked
		// up and compared through SimpleEncrypt.
		Assert.Equal(csDataReadWriteManager.SimpleEncrypt("1"), data.mFirstTempContainer[csDataReadWriteManager.SimpleEncrypt("Current_Player_Data_Version")]);
	}

	[Fact]
	public void IntroLetsANewPlayerIn()
	{
		Boot();
		var intro = EngineHost.CreateObject("Intro", typeof(csIntroController)).GetComponent<csIntroController>();
		// Twice the default frames, since the intro waits on a chain of server answers.
		Assert.True(StepUntil(() => intro.mPlay, 1200));
	}

	[Fact]
	public void IntroShowsTheUpdateMessageWhenTheServerIsNewer()
	{
		// One above the client's own version, so the server reports a newer build. The message
		// must show this number in brackets.
		string newer = (csStringUtill.CURRENT_GAME_VERSION + 1).ToString();
		Boot(newer);
		var intro = EngineHost.CreateObject("Intro", typeof(csIntroController)).GetComponent<csIntroController>();
		Assert.True(StepUntil(() => intro.mMessagePopup.mButtonListner.mTag == "GoGoogleMarket", 1200));
		Assert.Contains("(" + newer + ")", intro.mMessagePopup.mMsgLabel.text);
		Assert.False(intro.mPlay);
	}
}

// The project's own missing classes: the persistent unique key, the checked PlayerPrefs and the \u decoder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProjectClassesTests : IDisposable
{
	readonly GameWorld mWorld = new GameWorld();

	public void Dispose() => mWorld.Dispose();

	[Fact]
	public void UniqueKeySurvivesAReloadOfTheStore()
	{
		string key = csStringUtill.GetUniqueKey();
		Assert.NotEqual("", key);
		Assert.Equal("", csStringUtill.GetUniqueKeyCloud());
		// The store (csDataReadWriteManager) goes; the next one reads the save file back.
		EngineHost.Reset();
		Assert.Equal(key, csStringUtill.GetUniqueKey());
	}

	[Fact]
	public void EncryptedPrefsRefuseAValueWhoseCheckDoesNotMatch()
	{
		Assert.Equal("", csEncryptedPlayerPrefs.GetString("PLAYER_SAVED_SERVER_EXPERIENCE"));
		csEncryptedPlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE", "Y");
		Assert.Equal("Y", csEncryptedPlayerPrefs.GetString("PLAYER_SAVED_SERVER_EXPERIENCE"));
		PlayerPrefs.SetString("PLAYER_SAVED_SERVER_EXPERIENCE", "N");
		Assert.Equal("", csEncryptedPlayerPrefs.GetString("PLAYER_SAVED_SERVER_EXPERIENCE"));
	}

	[Fact]
	public void EscapedNonAsciiIsDecoded()
	{
		Assert.Equal("한글", csStringUtill.DecodeEncodedNonAsciiCharacters("\\uD55C\\uAE00"));
	}
}

// Loads the XML tables through the game's own loaders and walks the keys that point from one table to another.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTablesTests
{
	static void Fresh()
	{
		// The data path is set before Reset, so the engine reads it on starting again.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-data"));
		EngineHost.Reset();
	}

	[Fact]
	public void EveryTableLoads()
	{
		Fresh();
		csPlayerInfoManager.GetInstance();
		csGameInfoController.GetInstance();
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("PlayerInfo_Load_Success"));
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("GameInfo_Load_Success"));
	}

	[Fact]
	public void KeysResolveAcrossTables()
	{
		Fresh();
		csPlayerInfoManager p = csPlayerInfoManager.GetInstance();
		Dictionary<string, Dictionary<string, string>> enemy = p.GetXmlData("Enemy");
		var coming = new HashSet<string>();
		var middle = new HashSet<string>();
		var spawned = new HashSet<string> { "Middle58" };
		foreach (Dictionary<string, string> map in p.GetXmlData("Map").Values)
		{
			string[] pair = map["MonsterComing"].Split('_');
			Assert.Equal(2, pair.Length);
			coming.UnionWith(pair);
			middle.Add(map["BossComing"]);
			// For example, ActBoss "Boss12" gives "Middle12".
			spawned.Add("Middle" + map["ActBoss"].Replace("Boss", string.Empty));
		}
		foreach (string type in new[] { "Wave", "Tree" })
			foreach (Dictionary<string, string> wave in p.GetXmlData(type).Values)
			{
				spawned.UnionWith(wave["Monster"].Split('_'));
				spawned.Add(wave["Boss"]);
			}
		spawned.UnionWith(coming);
		spawned.UnionWith(middle);
		foreach (string key in spawned)
		{
			Assert.True(enemy.ContainsKey(key), key);
			// The first move frame's pixel height places the enemy's HP bar.
			string image = key.StartsWith("Monster") ? "monster_move_" + key.Replace("Monster", string.Empty) : "medium_monster_move_" + key.Replace("Middle", string.Empty);
			Sprite sprite = Resources.Load("images/HeroImage/Enemy/" + image + "_01", typeof(Sprite)) as Sprite;
			Assert.True(sprite != null && sprite.rect.height > 0, image);
		}

		csGameInfoController g = csGameInfoController.GetInstance();
		foreach (KeyValuePair<string, Dictionary<string, string>> quest in g.GetItemXmlInfo("Quest"))
		{
			if (quest.Key.StartsWith("Middle"))
				Assert.True(middle.Contains(quest.Value["EnemyKey"]), quest.Key);
			else if (!quest.Key.StartsWith("Wave"))
				Assert.True(coming.Contains(quest.Value["EnemyKey"]), quest.Key);
		}

		Dictionary<string, Dictionary<string, string>> item = g.GetItemXmlInfo("Item");
		foreach (KeyValuePair<string, Dictionary<string, string>> box in g.GetItemXmlInfo("Box"))
			foreach (string grade in new[] { "B", "A", "S", "SS" })
			{
				string chance = box.Value["Tresuer_" + grade];
				// A grade with no chance can never be given, so its codes are not checked.
				if (float.Parse(chance) == 0f)
					continue;
				foreach (string code in Codes(box.Key, grade, box.Value["Tresuer_Code_" + grade]))
					Assert.True(item.ContainsKey("Item_Type_" + code), box.Key + " " + grade + " " + code);
			}
	}

	// The item numbers a box grade can give, worked out as csChestOpenController does.
	static IEnumerable<string> Codes(string box, string grade, string code)
	{
		if (code != "all")
			return code.Split('_');
		var list = new List<int>();
		if (grade == "B")
			for (int i = 1; i < 28; i++) list.Add(i > 1 ? (i - 1) * 3 + 1 : 1);
		else if (grade == "A")
			for (int i = 1; i < 28; i++) list.Add(i > 1 ? i * 3 - 1 : 2);
		else if (grade == "S")
			for (int i = 3; i < 39; i++) list.Add(i >= 30 ? i + 52 : i + (i - 3) * 2);
		else
			for (int i = box == "Box_7_5" ? 91 : box == "Box_8_5" ? 98 : 0; i < (box == "Box_7_5" ? 98 : box == "Box_8_5" ? 103 : 1); i++) list.Add(i);
		// Outside SS, 87 becomes 86 and 25 to 27 become 23. Numbers are padded to two digits
		// ("03"), and 100 or more keep three.
		return list.ConvertAll(n => (grade == "SS" ? n : n == 87 ? 86 : n >= 25 && n <= 27 ? 23 : n).ToString("00"));
	}
}

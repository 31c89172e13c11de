/*
 * Checks three framework pieces, each starting from a fresh engine and prefs folder from
 * Game.Start. First, the popup manager singleton is one object under its own type and both base
 * types, and it outlives a duplicate and a scene load. Second, a wave's enemy draw follows its
 * weights and choice masks. Third, local save data does not hold the device id as plain text, is
 * read back after a simulated restart, and is wiped when one character of it is changed.
 */
using System.Collections.Generic;
using BCR.Network.Task;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	public class FrameworkTests
	{
		[Fact]
		public void PopupManagerIsFoundUnderBothTypesKeepsItsFirstCopyAndSurvivesSceneLoads()
		{
			Game.Start();
			BCR_PopupManager first = EngineHost.Create<BCR_PopupManager>("PopupManager");

			Assert.Same(first, OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance);
			Assert.Same(first, BCR_PopupManager.Instance);

			BCR_PopupManager second = EngineHost.Create<BCR_PopupManager>("PopupManager2");
			// The duplicate is only gone after a frame has run. It is compared with == rather than
			// Assert.Null, because a destroyed engine object compares equal to null while the
			// reference itself stays.
			EngineHost.Tick(0.01f);
			Assert.True(second == null);
			Assert.Same(first, BCR_PopupManager.Instance);

			EngineHost.LoadScene("Title");
			Assert.False(first == null);
			// After the scene load, the same first object is still the instance found under the
			// OBMEREX_PopupManager type.
			Assert.Same(first, OBMEREX_SingletonMonoBehaviour<OBMEREX_PopupManager>.Instance);
		}

		[Fact]
		public void EnemyLotteryFollowsTheWaveWeightsAndNeverDrawsZeroWeightOrMaskedEnemies()
		{
			string dir = Game.Start();
			Game.Managers();
			Game.LoadParams(dir);
			// Ids 1, 2 and 3 get weights 70, 0 and 30. Over 20000 draws, id 1 should come up about
			// 14000 times, and the range 0.65 to 0.75 allows 13000 to 15000. Id 2 should never be
			// drawn.
			var wave = new Wave { enemy_id = new List<int> { 1, 2, 3 }, enemy_freq = new List<int> { 70, 0, 30 }, spawn_max = 3 };
			var parameter = new BCR_TPS_WaveParameter(wave);

			var counts = new Dictionary<int, int> { { 1, 0 }, { 2, 0 }, { 3, 0 } };
			for (int i = 0; i < 20000; i++)
			{
				int id;
				Assert.True(parameter.ChooseEnemy(out id));
				counts[id]++;
			}
			Assert.Equal(0, counts[2]);
			Assert.InRange(counts[1] / 20000.0, 0.65, 0.75);

			// With mask 1, only enemy 3 is drawn. With mask 3, nothing is drawable, so ChooseEnemy
			// returns false until the mask is cleared.
			parameter.SetEnemyChoiceMask(1);
			for (int i = 0; i < 100; i++)
			{
				int id;
				Assert.True(parameter.ChooseEnemy(out id));
				Assert.Equal(3, id);
			}
			parameter.SetEnemyChoiceMask(3);
			int none;
			Assert.False(parameter.ChooseEnemy(out none));
			parameter.ClearEnemyChoiceMask();
			Assert.True(parameter.ChooseEnemy(out none));
		}

		[Fact]
		public void SaveDataIsEncryptedRereadByAFreshManagerAndWipedWhenTampered()
		{
			string dir = Game.Start();
			BCR_LocalSaveManager save = EngineHost.Create<BCR_LocalSaveManager>("BCR_LocalSaveManager");
			save.SetDeviceId("device-7");
			save.SetupCurrentUserSaveData("100001");
			save.SetAgreement(true);
			save.AddTutorialID(3);
			Assert.DoesNotContain("device-7", PlayerPrefs.GetString("mSystemData"));

			Restart(dir);
			save = EngineHost.Create<BCR_LocalSaveManager>("BCR_LocalSaveManager");
			Assert.False(save.IsErrorData());
			Assert.Equal("device-7", save.GetDeviceId());
			Assert.True(save.GetAgreement());
			Assert.True(save.IsEndTutorial(3));
			// Setting up the same user again after the restart keeps the tutorial already read
			// back.
			save.SetupCurrentUserSaveData("100001");
			Assert.True(save.IsEndTutorial(3));

			string stored = PlayerPrefs.GetString("mSystemData");
			// One character ten places from the end is changed, 'A' to 'B' and any other to 'A',
			// so the stored text differs in exactly that place.
			int at = stored.Length - 10;
			PlayerPrefs.SetString("mSystemData", stored.Substring(0, at) + (stored[at] == 'A' ? 'B' : 'A') + stored.Substring(at + 1));
			Restart(dir);
			save = EngineHost.Create<BCR_LocalSaveManager>("BCR_LocalSaveManager");
			Assert.True(save.IsErrorData());
			Assert.Null(save.GetDeviceId());
			Assert.False(PlayerPrefs.HasKey("mSystemData"));
			Assert.False(save.GetAgreement());
		}

		// The app ends and starts again: every object and the prefs in memory are gone, the prefs file stays.
		static void Restart(string dir)
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = dir;
		}
	}
}

// Sound, press-and-hold repeat, blob shadows, the turns per second slider and the build record, driven through the host.
using System.IO;
using Host;
using HHTools;
using Sounds;
using Tutorial;
using World.Zones.Quests;
using ZENDARIX.BlobShadows;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	using static TestGame;

	public class ComponentTests
	{
		[Fact]
		public void VaultMusicStacksOverTheZoneAndMuteSettingsSurviveARestart()
		{
			GameHost game = StartInZone0(100);
			Player.TutorialProgressData.CompleteStep(TutorialStep.DEFEAT_BOSS_4);
			game.Execute("wait 1");
			Assert.Equal("", game.Execute("click GoToVaultButton"));
			game.Execute("wait 2");
			string sounds = game.Execute("sounds");
			Assert.Contains("muted buses: CardCastle, Zone\n", sounds);
			Assert.Contains("playlist: Vault at volume 1", sounds);

			Assert.Equal("", game.Execute("click CloseSceneButton"));
			game.Execute("wait 1");
			sounds = game.Execute("sounds");
			Assert.Equal("muted buses: CardCastle, Vault", sounds.Split('\n')[2]);
			Assert.Contains("playlist: Forest at volume 1", sounds);

			game.Execute("click HudUIView(Clone)/SettingsButton");
			game.Execute("click SettingsUIView(Clone)/MusicButton");
			game.Execute("click SettingsUIView(Clone)/SoundEffectsButton");
			game.Execute("wait 1");
			Assert.Contains("muted buses: CardCastle, Static, Vault, Zone\n", game.Execute("sounds"));

			// A new player process starts with the sound fields at their defaults.
			SoundController.MusicMuted = SoundController.SoundEffectsMuted = false;
			game = Restart(true);
			Player.InventoryModel.GoldCurrencyAmount = 100;
			BuyFirstQuest(game);
			Assert.Equal("", game.Execute("click questUpgradeUIView/UpgradeQuestButton"));
			sounds = game.Execute("sounds");
			Assert.StartsWith("played: \n", sounds);
			Assert.Contains("muted buses: CardCastle, Static, Vault, Zone\n", sounds);
			Assert.Contains("at volume 0", sounds);
		}

		[Fact]
		public void HoldingTheUpgradeButtonRepeatsUntilGoldRunsOutAndQuickTapsShowTheHint()
		{
			GameHost game = StartInZone0(100);
			QuestModel quest = BuyFirstQuest(game);
			Assert.Equal("UpgradeQuestButton is not interactable", game.Execute("hold questUpgradeUIView/UpgradeQuestButton 3"));
			Assert.True(quest.Level > 2);
			Assert.True(quest.NextLevelCost >= Player.InventoryModel.GoldCurrencyAmount);

			game.Execute("wait 2");
			for (int i = 0; i < 7; i++)
				game.Execute("click questUpgradeUIView/UpgradeQuestButton");
			Assert.DoesNotContain("ClickAndHoldMessage", GameHost.Show());
			game.Execute("click questUpgradeUIView/UpgradeQuestButton");
			Assert.Contains("ClickAndHoldMessage", GameHost.Show());
			game.Execute("wait 2.5");
			Assert.DoesNotContain("ClickAndHoldMessage", GameHost.Show());
		}

		[Fact]
		public void GuildiansInTheZoneCastABlobShadow()
		{
			GameHost game = StartInZone0(100);
			BuyFirstQuest(game);
			game.Execute("click QuestUIView(Clone)/CloseButton");
			game.Execute("wait 10");
			Assert.Contains("BlobShadowCasterGeo", GameHost.Show());
			BlobShadowCam cam = Object.FindObjectOfType<BlobShadowCam>();
			Assert.True(cam.Redraws > 0);
			Assert.True(cam.CasterCount > 0);
		}

		[Fact]
		public void TheTurnsPerSecondSliderSetsTheZonesTurnDelayAndItsLabel()
		{
			GameHost game = StartInZone0();
			EditorTurnDispatcherView view = Object.Instantiate(Resources.Load<EditorTurnDispatcherView>("EditorTurnDispatcherView"));
			game.Execute("wait 0.1");
			SceneBuilders.Field<Slider>(view, "TurnsPerSecSlider").value = 0.5f;
			Assert.Equal(2f, Zone0.TurnDispatcher.TurnDelaySec);
			Assert.Equal("Turns/Second: 0.5", SceneBuilders.Field<Text>(view, "TurnsPerSecText").text);
		}

		[Fact]
		public void BuildArtifactSavesItsRecordAndLoadsItBack()
		{
			string cwd = Directory.GetCurrentDirectory();
			string dir = Directory.CreateTempSubdirectory("build").FullName;
			Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
			Directory.SetCurrentDirectory(dir);
			try
			{
				new BuildArtifact { project = "game", version = "1.4", branch = "main", timestamp = "2026-12-18" }.Save();
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}
			BuildArtifact loaded = BuildArtifact.Load(File.ReadAllText(Path.Combine(dir, "Assets", "Resources", "build.artifact.txt")));
			Assert.Equal("BuildArtifact [project=game, version=1.4, branch=main, timestamp=2026-12-18]", loaded.ToString());
		}

		[Fact]
		public void BuildArtifactLoadFallsBackToDefaultsAndRefusesARecordWithoutProject()
		{
			Assert.Null(BuildArtifact.Load("{\"version\": \"1.4\"}"));
			Assert.Null(BuildArtifact.Load("[\"game\"]"));
			Assert.Equal("BuildArtifact [project=game, version=<unknown>, branch=main, timestamp=]", BuildArtifact.Load("{\"project\": \"game\", \"version\": 14, \"branch\": \"main\"}").ToString());
			Assert.Equal("<unknown>", BuildArtifact.Load("{not json").branch);
			Assert.Equal("<unknown>", BuildArtifact.Load().version);
		}
	}
}

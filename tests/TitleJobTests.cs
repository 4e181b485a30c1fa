/*
 * Drives the game through the GameRun host: each test gives a start-scene argument and a command
 * list of waits, taps, key presses and "look" snapshots, then checks the lines of the numbered
 * looks and the captured output text. Commands run in order, so menu taps must come after the
 * screen they target has been reached, which is why ToTitle and ToMainMenu lead most lists. Seeded
 * writes a PlayerPrefs file before the run starts, so album unlocks and progress can be set up
 * without playing. The last test skips the host and calls the engine managers directly, resetting
 * the shared EngineHost state on both sides.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The title side of the game (jobs 2-7, 15, 16, 19-21) through the example host, and the rules
    /// these jobs rest on: cleared title art, album locks and progress, viewer wrap-around, options.
    /// </summary>
    public class TitleJobTests
    {
        #region Helpers
        /// <summary>From launch: the splash, then the title with its UIs made.</summary>
        private const string ToTitle = "wait 2.5";
        /// <summary>
        /// Taps the title menu's start handler, so it is sent only once the title is up, after
        /// ToTitle or a long enough wait.
        /// </summary>
        private const string ToMainMenu = "tap UITitleMenu OnClickStartButton";

        /// <summary>
        /// A run whose PlayerPrefs file already holds these int values ("KEY=VALUE"), as the game's
        /// album progress would have stored them.
        /// </summary>
        private static GameRun Seeded(params string[] ints)
        {
            // The prefs file is written before Run is called, so the game reads these values at
            // launch.
            var run = new GameRun();
            // Each "KEY=VALUE" becomes one tab-separated line led by "i", e.g. "GAME_OVER_3=3"
            // becomes "i\tGAME_OVER_3\t3\n"; with no arguments the file is written empty.
            File.WriteAllText(run.PrefsPath, string.Concat(ints.Select(e => "i\t" + e.Replace("=", "\t") + "\n")));
            return run;
        }

        /// <summary>
        /// Counts occurrences of part by splitting on it: "a look&gt; b look&gt;" splits into three
        /// pieces, giving 2; text without the part gives one piece and so 0.
        /// </summary>
        private static int Count(string text, string part)
        {
            // The string overload of Split keeps empty entries, so back-to-back matches and a
            // match at either end are still each counted.
            return text.Split(part).Length - 1;
        }
        #endregion

        #region Jobs
        [Fact]
        public void Job02_Title_ShowsArtMusicAndTitleMenu()
        {
            // An empty start argument launches from the splash; Look is 1-based, Look(1) being the
            // first "look" command's lines.
            var run = GameRun.Play("", ToTitle, "look");
            var look = run.Look(1);
            Assert.Contains("ui: UI_TITLE_SCENE", look);
            Assert.Contains("ui: UI_TITLE_MENU", look);
            Assert.Contains("music: BGM_TITLE", look);
            Assert.Contains("sprite: TitleMain 0.00 0.00", look);
            // The exact-line check above cannot see a TitleMainClear line, so this prefix test
            // makes sure the cleared art is absent.
            Assert.DoesNotContain(look, l => l.StartsWith("sprite: TitleMainClear"));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job03_TitleMenu_StartOpensMainMenu()
        {
            var run = GameRun.Play("", ToTitle, ToMainMenu, "look");
            Assert.Contains("ui: UI_MAIN_MENU", run.Look(1));
            Assert.DoesNotContain("ui: UI_TITLE_MENU", run.Look(1));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job04_MainMenu_StartPlaysPrologueOverTitleAfterHalfSecond()
        {
            // The two looks at 0.3 s and 0.6 s bracket the half-second delay: the first still
            // shows the main menu, the second the script UI while the scene stays TITLE.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickStartButton",
                "wait 0.3", "look", "wait 0.3", "look");
            Assert.Contains("ui: UI_MAIN_MENU", run.Look(1));
            Assert.DoesNotContain("ui: UI_SCRIPTING", run.Look(1));
            var look = run.Look(2);
            Assert.Contains("scene: TITLE", look);
            Assert.Contains("ui: UI_SCRIPTING", look);
            Assert.DoesNotContain("ui: UI_MAIN_MENU", look);
            // The title decorations make way for the script.
            Assert.DoesNotContain("text: ver 1.0", look);
            Assert.DoesNotContain("sprite: TitleMain 0.00 0.00", look);
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job05_Options_ChangeIsAppliedSavedAndMusicOnRestartsTitleMusic()
        {
            // Toggle#3 is the music's on-toggle; the close is pressed before the open animation ends.
            var first = new GameRun().Run("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickOptionButton",
                "tap Toggle#3 set_isOn False", "look", "tap UIOption OnClickCloseBtn", "wait 0.7", "look");
            Assert.Contains("ui: UI_OPTION", first.Look(1));
            Assert.Contains("text: Music", first.Look(1));
            Assert.Contains("music: none", first.Look(1));
            Assert.DoesNotContain("ui: UI_OPTION", first.Look(2));
            Assert.Contains("ui: UI_MAIN_MENU", first.Look(2));

            // Same PlayerPrefs file: the next launch starts with the music off.
            var second = new GameRun(first.PrefsPath).Run("", "wait 3", "look", ToMainMenu,
                "tap UIMainMenu OnClickOptionButton", "tap Toggle#3 set_isOn True", "look");
            Assert.Contains("scene: TITLE", second.Look(1));
            Assert.Contains("music: none", second.Look(1));
            Assert.Contains("music: BGM_TITLE", second.Look(2));
            Assert.DoesNotContain("Exception", first.Output + second.Output);
        }

        [Fact]
        public void Job06_AlbumGallery_SlotsLocksViewerAndBack()
        {
            // Looks in order: 1 gallery, 2 viewer on slot 1, 3 controls hidden, 4 controls back
            // after the screen tap, 5 viewer reopened after Escape, 6 gallery after the viewer's
            // back, 7 main menu after the gallery's back.
            var run = Seeded("CLEAR_STAGE1_1=1", "GAME_OVER_3=3").Run("", ToTitle, ToMainMenu,
                "tap UIMainMenu OnClickAlbumButton", "wait 1", "look",
                "tap AlbumThumbnailSlot#1 OnSelectSlot", "look",
                "tap UIAlbum OnClickHideButton", "look", "tap UIAlbum OnClickScreenButton", "look",
                "tap UIAlbum OnClickHideButton", "key Escape", "tap AlbumThumbnailSlot#1 OnSelectSlot", "look",
                "tap UIAlbum OnClickBackButton", "look", "tap UIMainAlbum OnClickBackButton", "look");
            var gallery = run.Look(1);
            // One slot per Album row (8): those unlocked show their thumbnail, the others the lock.
            Assert.Contains("sprite: album1_thumb 0.00 0.00", gallery);
            Assert.Contains("sprite: album2_thumb 0.00 0.00", gallery);
            Assert.Contains("sprite: album8_thumb 0.00 0.00", gallery);
            // Eight slots less the three thumbnails checked above leaves 5 locks; a different seed
            // changes this count.
            Assert.Equal(5, gallery.Count(l => l.StartsWith("sprite: Lock")));

            Assert.Contains("ui: UI_ALBUM", run.Look(2));
            Assert.Contains("sprite: album1 0.00 0.00", run.Look(2));
            Assert.Contains("text: Next", run.Look(2));
            // Hiding removes the viewer's controls, so the Next label is gone in look 3 and back
            // in look 4 once the screen is tapped.
            Assert.DoesNotContain("text: Next", run.Look(3));
            Assert.Contains("text: Next", run.Look(4));
            // Hidden controls, the viewer closed by the back key: the next open shows them again.
            Assert.Contains("text: Next", run.Look(5));
            Assert.DoesNotContain("ui: UI_ALBUM", run.Look(6));
            Assert.Contains("ui: UI_MAIN_ALBUM", run.Look(6));
            Assert.Contains("ui: UI_MAIN_MENU", run.Look(7));
            Assert.DoesNotContain("ui: UI_MAIN_ALBUM", run.Look(7));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job07_Script_PrologueLinesTypedWithPicturesThenGame()
        {
            // Looks: 1 mid-typing at 0.6 s, 2 after the tap, 3 half a second later, 4 after a
            // further 1.5 s, 5 after 3 s more.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickStartButton",
                "wait 0.6", "look", "tap UIScripting OnClickNextButton", "look", "wait 0.5", "look",
                "wait 1.5", "look", "wait 3", "look");
            string line1 = "The enemy fleet has taken the five sectors.";
            // Typed a character at a time; a tap finishes the line.
            Assert.DoesNotContain("text: " + line1, run.Look(1));
            // Only the start of the line is checked, since how much has been typed at 0.6 s
            // depends on the typing speed.
            Assert.Contains(run.Look(1), l => l.StartsWith("text: The"));
            Assert.Contains("text: " + line1, run.Look(2));
            Assert.Contains("sprite: prologue1 0.00 0.00", run.Look(2));
            // The next line waits 1 s.
            Assert.Contains("text: " + line1, run.Look(3));
            Assert.Contains("text: Only one ship is left to fight back.", run.Look(4));
            Assert.Contains("sprite: prologue2 0.00 0.00", run.Look(4));
            // CLOSE_SCRIPTING after the last line starts the game.
            Assert.Contains("scene: GAME", run.Look(5));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job15_BackKey_GoesToTheFirstOpenOfOptionsViewerGalleryMainMenu()
        {
            // Each Escape should close only the topmost open screen: options first, then the
            // viewer, then the gallery; only on the bare main menu does it open the quit prompt.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickOptionButton",
                "wait 0.5", "key Escape", "wait 0.5", "look",
                "tap UIMainMenu OnClickAlbumButton", "wait 1", "tap AlbumThumbnailSlot#1 OnSelectSlot",
                "key Escape", "look", "key Escape", "look", "key Escape", "look");
            Assert.DoesNotContain("ui: UI_OPTION", run.Look(1));
            // No quit prompt here shows the Escape was taken by the options screen rather than
            // also reaching the main menu.
            Assert.DoesNotContain("text: Quit the game?", run.Look(1));
            Assert.DoesNotContain("ui: UI_ALBUM", run.Look(2));
            Assert.Contains("ui: UI_MAIN_ALBUM", run.Look(2));
            Assert.Contains("ui: UI_MAIN_MENU", run.Look(3));
            Assert.DoesNotContain("text: Quit the game?", run.Look(3));
            Assert.Contains("text: Quit the game?", run.Look(4));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job16_LoadingScene_ShowsLoadingThenGameWithNextStage()
        {
            // Starting in LOADING shows the loading screen at 0.5 s; by 2 s the game scene has
            // loaded stage 2 with its music.
            var run = GameRun.Play("LOADING", "wait 0.5", "look", "wait 1.5", "look");
            Assert.Contains("ui: UI_LOADING_SCENE", run.Look(1));
            Assert.Contains("text: Loading...", run.Look(1));
            Assert.Contains("scene: GAME", run.Look(2));
            Assert.Contains("scene: STAGE2", run.Look(2));
            Assert.Contains("music: BGM_STAGE_02", run.Look(2));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job19_LocalText_ShowsLocalRows()
        {
            // Escape on the main menu opens the quit prompt, so the menu labels and the prompt's
            // Yes/No are all on screen for one look.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "key Escape", "look");
            var look = run.Look(1);
            foreach (string text in new[] { "Start", "Album", "Option", "Quit the game?", "Yes", "No" })
            {
                Assert.Contains("text: " + text, look);
            }
        }

        [Fact]
        public void Job20_ColorTextButton_PressedTakesPressedSprite()
        {
            // Tapping the button's own handler switches its sprite; look 2 also checks the normal
            // sprite line is gone, not just joined by the pressed one.
            var run = GameRun.Play("", ToTitle, "look", "tap ColorTextButton OnClickButton", "look");
            Assert.Contains("sprite: Button 0.00 0.00", run.Look(1));
            Assert.Contains("sprite: ButtonPressed 0.00 0.00", run.Look(2));
            Assert.DoesNotContain("sprite: Button 0.00 0.00", run.Look(2));
        }

        [Fact]
        public void Job21_Sound_MusicCachedAndPreloaded_OffStaysOff()
        {
            // The debug flag skips the prologue, so Start goes straight to the game. Looks: 1
            // title, 2 stage 1, 3 back at title, 4 music switched off in options, 5 a new game
            // with the music still off.
            var run = GameRun.Play("--debug isSkipPrologue", ToTitle, "look",
                ToMainMenu, "tap UIMainMenu OnClickStartButton", "wait 1", "look",
                "tap UIGameScene OnClickTitleButton", "wait 0.5", "look",
                ToMainMenu, "tap UIMainMenu OnClickOptionButton", "wait 0.5", "tap UIOption OnBGMChange False", "look",
                "tap UIOption OnClickCloseBtn", "wait 0.5", "tap UIMainMenu OnClickStartButton", "wait 1", "look");
            Assert.Contains("music: BGM_TITLE", run.Look(1));
            Assert.Contains("music: BGM_STAGE_01", run.Look(2));
            Assert.Contains("music: BGM_TITLE", run.Look(3));
            Assert.Contains("music: none", run.Look(4));
            Assert.Contains("scene: GAME", run.Look(5));
            Assert.Contains("music: none", run.Look(5));
            // The title music is loaded from file once, then cached; the stage music is preloaded.
            Assert.Equal(1, Count(run.Output, "load audioClip[BGM_TITLE] from file"));
            Assert.DoesNotContain("load audioClip[BGM_STAGE_01]", run.Output);
            Assert.DoesNotContain("Can't load", run.Output);
            Assert.DoesNotContain("Exception", run.Output);
        }
        #endregion

        #region Rules
        [Fact]
        public void Title_ClearedArtOnceStage5Cleared()
        {
            // A stage 5 clear in prefs is enough to swap the plain title art for the cleared art.
            var run = Seeded("CLEAR_STAGE5_1=1").Run("", ToTitle, "look");
            Assert.Contains("sprite: TitleMainClear 0.00 0.00", run.Look(1));
            Assert.DoesNotContain("sprite: TitleMain 0.00 0.00", run.Look(1));
        }

        [Fact]
        public void Title_EnteringResetsTheRun_SkipPrologueStartsGameAtOnce()
        {
            // LOADING advances to stage 2; back at the title, a new game starts at stage 1 again.
            var run = GameRun.Play("LOADING --debug isSkipPrologue", "wait 2", "look",
                "tap UIGameScene OnClickTitleButton", "wait 0.5", ToMainMenu,
                "tap UIMainMenu OnClickStartButton", "wait 1", "look");
            Assert.Contains("scene: STAGE2", run.Look(1));
            Assert.Contains("scene: STAGE1", run.Look(2));
            Assert.DoesNotContain("ui: UI_SCRIPTING", run.Look(2));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void ScenesOpenedDirectly_TitleSetsTheSystemUp_StageSceneRefused()
        {
            // Opening TITLE directly still builds the menus and starts the title music within half
            // a second.
            var title = GameRun.Play("TITLE", "wait 0.5", "look");
            Assert.Contains("ui: UI_TITLE_MENU", title.Look(1));
            Assert.Contains("music: BGM_TITLE", title.Look(1));
            var stage = GameRun.Play("STAGE1", "look");
            Assert.Contains("STAGE1 is a stage scene", stage.Output);
            // No "look>" prompt in the output means the host stops on the stage-scene message
            // before running any command.
            Assert.DoesNotContain("look>", stage.Output);
            Assert.DoesNotContain("Exception", title.Output + stage.Output);
        }

        [Fact]
        public void MainMenu_BackTogglesQuitPrompt_NoHides_YesQuits_Facebook()
        {
            // Escape toggles the prompt on then off; a third Escape shows it again for No to hide;
            // Yes is tapped last, before a fourth look.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickFaceBookButton",
                "key Escape", "look", "key Escape", "look", "key Escape", "tap UIMainMenu OnClickQuitNo", "look",
                "tap UIMainMenu OnClickQuitYes", "look");
            Assert.Contains("OpenURL: https://www.facebook.com/", run.Output);
            Assert.Contains("text: Quit the game?", run.Look(1));
            Assert.DoesNotContain("text: Quit the game?", run.Look(2));
            Assert.DoesNotContain("text: Quit the game?", run.Look(3));
            // Yes quits: the host stops before the last look.
            Assert.Equal(3, Count(run.Output, "look>"));
        }

        [Fact]
        public void Album_LockedViewerShowsProgress_PrevNextWrapAtBothEnds()
        {
            // Two of the three game overs leave slot 8 locked, one short of the seed in the
            // gallery test that shows its thumbnail.
            var run = Seeded("GAME_OVER_3=2").Run("", ToTitle, ToMainMenu,
                "tap UIMainMenu OnClickAlbumButton", "wait 1", "look", "tap AlbumThumbnailSlot#8 OnSelectSlot", "look",
                "tap UIAlbum OnClickNextButton", "look", "tap UIAlbum OnClickPrevButton", "look",
                "tap UIAlbum OnClickPrevButton", "look");
            // 2 of 3 game overs: still locked.
            Assert.DoesNotContain("sprite: album8_thumb 0.00 0.00", run.Look(1));
            Assert.Contains("text: Game over 2/3", run.Look(2));
            Assert.Contains("sprite: Default 0.00 0.00", run.Look(2));
            // Next from the last wraps to the first (unlocked: its picture, no progress text).
            Assert.Contains("sprite: album1 0.00 0.00", run.Look(3));
            // Progress text is found by its slash, so any other line holding a slash would also
            // fail this check.
            Assert.DoesNotContain(run.Look(3), l => l.Contains("/"));
            // Prev from the first wraps to the last, then steps back.
            Assert.Contains("text: Game over 2/3", run.Look(4));
            // The second Prev steps from slot 8 to slot 7, whose locked progress reads 0 of 1.
            Assert.Contains("text: Clear all stages 0/1", run.Look(5));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Album_ViewerReopenedAfterHideShowsItsControls()
        {
            // Controls are hidden on slot 1's viewer, which Escape then closes; opening slot 2
            // must show Prev and Next again, so the hidden state does not carry over.
            var run = GameRun.Play("", ToTitle, ToMainMenu, "tap UIMainMenu OnClickAlbumButton", "wait 1",
                "tap AlbumThumbnailSlot#1 OnSelectSlot", "tap UIAlbum OnClickHideButton", "key Escape",
                "tap AlbumThumbnailSlot#2 OnSelectSlot", "look");
            Assert.Contains("ui: UI_ALBUM", run.Look(1));
            Assert.Contains("text: Prev", run.Look(1));
            Assert.Contains("text: Next", run.Look(1));
        }

        [Fact]
        public void Sound_EffectsObeyTheirSetting()
        {
            // A fresh temp file named with a 32-digit GUID keeps this test's options away from any
            // other run's prefs.
            string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
            // Reset comes before setting the path so the managers made afterwards read the new
            // file.
            EngineHost.Reset();
            EngineHost.PlayerPrefsPath = prefsPath;
            try
            {
                // The tables are loaded before SoundManager.Instance is first used.
                SystemManager.LoadTables();
                SoundManager sound = SoundManager.Instance;
                // The effects channel is the one non-looping AudioSource; Single throws if there
                // are none or more than one.
                AudioSource effects = sound.GetComponents<AudioSource>().Single(s => !s.loop);

                sound.PlaySFX(E_SOUND_NAME.SFX_Player_Hit);
                Assert.Equal(1, effects.oneShotCount);
                Assert.Equal("SFX_Player_Hit", effects.lastOneShot.name);

                // As UIOption applies it: saved, then loaded into the sound manager.
                PlayManager.Instance.SoundEnable = false;
                // Setting the flag alone is not enough: LoadOptions pushes it into the sound
                // manager, after which the weapon sound leaves the count at 1.
                PlayManager.Instance.LoadOptions();
                sound.PlaySFX(E_SOUND_NAME.SFX_Player_Weapon);
                Assert.Equal(1, effects.oneShotCount);

                PlayManager.Instance.SoundEnable = true;
                // Re-enabling and reloading lets the next effect play, raising the count to 2.
                PlayManager.Instance.LoadOptions();
                sound.PlaySFX(E_SOUND_NAME.SFX_Player_Weapon);
                Assert.Equal(2, effects.oneShotCount);
            }
            finally
            {
                // Resetting and clearing the path keeps this test's state out of later tests;
                // File.Delete does not throw if the file was never written.
                EngineHost.Reset();
                EngineHost.PlayerPrefsPath = null;
                File.Delete(prefsPath);
            }
        }
        #endregion
    }
}

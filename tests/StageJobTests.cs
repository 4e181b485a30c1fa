/*
 * Drives the game through GameRun.Play, which takes debug flags (or a scene name) and a list of
 * text commands such as wait, tap, key, drag, gui, focus, set and look. The tests then check the
 * printed output, whose lines read like "scene:", "ui:", "text:", "music:" and "sprite: name x y".
 * The helpers build command lists, find lines in order, find the first look that holds a line,
 * parse sprite positions and read saved prefs from the run's prefs file. The Rules tests instead
 * call PlayManager, BossController, EventManager and EngineHost directly. Their finally blocks
 * reset the shared time scale, events and engine state so that later tests start clean.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The stage jobs (8-14, 17, 18) run from the start of the game through the example host, and the
    /// rules they rest on (pause, boss phases, enemy clean-up, debug keys).
    /// </summary>
    public class StageJobTests
    {
        #region Helpers
        /// <summary>
        /// Debug flags joined by commas, passed after "--debug" and often extended with more flags
        /// by string concatenation.
        /// </summary>
        private const string FAST = "isSkipPrologue,isSkipStageCountdown,isSkipDialog";

        /// <summary>
        /// Title menu Start, then main menu Start: the GAME scene loads 0.5 s later.
        /// </summary>
        private static readonly string[] StartGame = { "wait 2.5", "tap UITitleMenu OnClickStartButton", "tap UIMainMenu OnClickStartButton" };

        /// <summary>
        /// Each part is either a sequence of commands, which is spliced in, or a single string,
        /// which is wrapped. A string is an IEnumerable&lt;char&gt;, not an
        /// IEnumerable&lt;string&gt;, so the "as" gives null and the string is wrapped. Any other
        /// type throws at the cast. For example, Cmds(StartGame, "wait 1", Every(1, 2)) gives 3 + 1
        /// + 4 = 8 commands.
        /// </summary>
        private static string[] Cmds(params object[] parts)
        {
            return parts.SelectMany(p => p as IEnumerable<string> ?? new[] { (string)p }).ToArray();
        }

        private static IEnumerable<string> Every(float seconds, int count)
        {
            // Every(1, 3) gives "wait 1", "look" three times over, so the looks fall one second
            // apart. InvariantCulture keeps 0.5f as "0.5" under cultures whose decimal sign is a
            // comma. A count of 0 gives no commands.
            return Enumerable.Range(0, count).SelectMany(_ => new[] { "wait " + seconds.ToString(CultureInfo.InvariantCulture), "look" });
        }

        private static string[] Lines(string output)
        {
            // Trim also strips a trailing '\r', so output with Windows line endings still compares
            // equal.
            return output.Split('\n').Select(l => l.Trim()).ToArray();
        }

        private static bool Is(string line, string wanted)
        {
            // The space after the prefix keeps "sprite: Ship" matching "sprite: Ship 0.00 -3.00"
            // but not "sprite: ShipWing ...". It also keeps "text: 3" from matching "text: 30".
            return line == wanted || line.StartsWith(wanted + " ");
        }

        /// <summary>
        /// Each wanted line (or sprite name with its position after it) shows after the one before.
        /// </summary>
        private static void InOrder(string output, params string[] wanted)
        {
            string[] lines = Lines(output);
            int at = 0;
            foreach (string w in wanted)
            {
                // The search starts just past the previous match, so one output line can't satisfy
                // two wanted entries. A wanted line given twice must therefore appear twice.
                int found = Array.FindIndex(lines, at, l => Is(l, w));
                Assert.True(found >= 0, "not found (in this order): " + w);
                at = found + 1;
            }
        }

        /// <summary>
        /// The index of the first look (from 1) holding the line, or -1.
        /// </summary>
        private static int FirstLook(GameRun run, string wanted)
        {
            // Splitting on the "look>" marker gives one more piece than there are markers, so
            // count is the number of looks printed.
            int count = run.Output.Split("look>").Length - 1;
            for (int n = 1; n <= count; n++)
            {
                if (run.Look(n).Any(l => Is(l, wanted))) return n;
            }
            return -1;
        }

        private static Vector2 SpriteAt(string[] look, string name)
        {
            // First throws when the look has no sprite of that name, which fails the test. The
            // words of "sprite: Ship 0.00 -3.00" are "sprite:", "Ship", "0.00" and "-3.00", giving
            // (0, -3).
            string line = look.First(l => l.StartsWith("sprite: " + name + " "));
            string[] words = line.Split(' ');
            return new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
        }

        private static string Pref(GameRun run, string key)
        {
            // Each prefs line is split on tabs. Only lines with exactly three columns count: the
            // second is the key and the third the value. The first match wins, and a missing key
            // gives null.
            return File.ReadAllLines(run.PrefsPath).Select(l => l.Split('\t')).Where(c => c.Length == 3 && c[1] == key).Select(c => c[2]).FirstOrDefault();
        }
        #endregion

        #region Jobs
        [Fact]
        public void Job08_StageStart_MusicHudEntryDialogueCountdownThenPlay()
        {
            // The countdown and dialogue are not skipped here; dialogue advances by itself. Look 1
            // comes a second after the scene change, then 11 more follow a second apart, so look
            // 12 is the last.
            var run = GameRun.Play("--debug isSkipPrologue,isAutoDialogNext", Cmds(StartGame, "wait 1", "look", Every(1, 11)));
            string[] first = run.Look(1);
            Assert.Contains("scene: GAME", first);
            Assert.Contains("scene: STAGE1", first);
            Assert.Contains("music: BGM_STAGE_01", first);
            Assert.Contains("ui: UI_GAME_SCENE", first);
            Assert.Contains("ui: UI_DIALOGUE", first);
            // While the dialogue is up, the HP text is not yet shown.
            Assert.DoesNotContain("text: HP:3", first);
            InOrder(run.Output, "text: Commander", "text: Understood. Going in.", "text: STAGE 1", "text: 3", "text: 2", "text: 1", "text: START!", "text: HP:3");
            string[] last = run.Look(12);
            Assert.DoesNotContain("ui: UI_DIALOGUE", last);
            // The ship starts at (0, -3) and has not moved, since no input is sent.
            Assert.Equal(new Vector2(0f, -3f), SpriteAt(last, "Ship"));
            Assert.Contains(last, l => l.StartsWith("sprite: PlayerBullet "));
            Assert.True(SpriteAt(last, "bg_stage1").y < 5f, "the map scrolls");
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job09_Dialogue_TypesTapFinishesLineNewSpeakerSwapsThenFinishEvent()
        {
            const string tap = "tap DialogueBoxController OnClickNextButton";
            var run = GameRun.Play("--debug isSkipPrologue", Cmds(StartGame,
                "wait 1.45", "look",                       // 1: first line typing
                tap, tap, tap, "wait 0.3", "look",         // 2: a tap ends the typing; the next moves on after 0.5 s, once
                "wait 0.3", "look", tap, "look",           // 3: next line typing, 4: a tap shows it whole
                tap, "wait 0.8", "look",                   // 5: new speaker: the old one leaves first
                "wait 1.5", "look",                        // 6: the new speaker comes in
                tap, "wait 2", "look"));                   // 7: after the last line: the finish event (PLAY_READY)
            Assert.Contains("text: Commander", run.Look(1));
            // A line beginning with "S" that is not yet the whole sentence shows the text is still
            // being typed.
            Assert.Contains(run.Look(1), l => l.StartsWith("text: S") && l != "text: Stage 1. Enemy units ahead.");
            Assert.Contains("sprite: commander 0.00 0.00", run.Look(1));
            Assert.Contains("text: Stage 1. Enemy units ahead.", run.Look(2));
            Assert.Contains("text: Commander", run.Look(3));
            Assert.DoesNotContain("text: Clear the area and find their leader.", run.Look(3));
            Assert.Contains("text: Clear the area and find their leader.", run.Look(4));
            // The speaker's name is gone while the commander sprite is still there: the old
            // speaker is leaving before the new one comes in.
            Assert.DoesNotContain("text: Commander", run.Look(5));
            Assert.Contains("sprite: commander 0.00 0.00", run.Look(5));
            Assert.Contains("text: Pilot", run.Look(6));
            Assert.Contains("text: Understood. Going in.", run.Look(6));
            Assert.Contains("sprite: pilot 0.00 0.00", run.Look(6));
            Assert.DoesNotContain("ui: UI_DIALOGUE", run.Look(7));
            Assert.Contains("text: STAGE 1", run.Look(7));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job10_StagePlay_EnemiesFireDieDropItemWeaponChangesShipKeptOnScreen()
        {
            // Twelve looks a second apart come first. The drag then pushes the ship far to the
            // right, and looks 13 and 14 follow.
            var run = GameRun.Play("--debug " + FAST, Cmds(StartGame, Every(1, 12), "drag 300 300 1000 300", "look", "wait 0.5", "look"));
            Assert.DoesNotContain("Stage 1. Enemy units ahead.", run.Output);
            // The map's y at look 6 is lower than at look 2.
            Assert.True(SpriteAt(run.Look(6), "bg_stage1").y < SpriteAt(run.Look(2), "bg_stage1").y, "the map scrolls");
            Assert.Contains(Lines(run.Output), l => l.StartsWith("sprite: EnemyBullet "));
            Assert.Contains(Lines(run.Output), l => l.StartsWith("sprite: BulletExplosion "));
            InOrder(run.Output, "sprite: FlightExplosion", "sprite: WeaponItem", "sprite: WeaponChange_WEAPON_TYPE_S");
            Assert.Contains("Warning: [SoundManager] load audioClip[SFX_Player_Itemchange] from file", run.Output);
            int turret = FirstLook(run, "sprite: Turret");
            // The check on turret > 0 comes first, so a missing turret fails here without asking
            // for look 0. Between two consecutive looks the turret's y falls.
            Assert.True(turret > 0 && SpriteAt(run.Look(turret + 1), "Turret").y < SpriteAt(run.Look(turret), "Turret").y, "the turret drifts down");
            string[] changed = run.Look(FirstLook(run, "sprite: WeaponChange_WEAPON_TYPE_S"));
            Assert.Equal(0f, SpriteAt(changed, "Ship").x);
            // SpriteAt is reused on a one-line array to parse that line. At least one player
            // bullet is off x = 0 while the ship is at x = 0.
            Assert.Contains(changed, l => l.StartsWith("sprite: PlayerBullet ") && SpriteAt(new[] { l }, "PlayerBullet").x != 0f);
            Vector2 ship = SpriteAt(run.Look(13), "Ship");
            // The drag aimed far past the edge, but the ship's x ends near 2.7 to 2.82 and its y
            // is unchanged: it is kept on screen.
            Assert.InRange(ship.x, 2.7f, 2.82f);
            Assert.Equal(-3f, ship.y);
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job11_Boss_WakesWithMusicDialoguePhaseDialogueThenExplodesIntoClearDialogue()
        {
            // Alpha1 is pressed after the fifteen looks of boss fighting; four more looks then
            // catch the death and the clear dialogue.
            var run = GameRun.Play("--debug isSkipPrologue,isSkipStageCountdown,isForceBossStart,isAutoDialogNext",
                Cmds(StartGame, "wait 2", "look", Every(1, 15), "key Alpha1", Every(1, 4)));
            Assert.Contains("music: BGM_STAGE_01", run.Look(1));
            // The boss HP text shows at entry (20) and follows the hits.
            InOrder(run.Output, "music: BGM_BOSS", "text: 20", "text: So you made it this far.", "text: Step aside or fall.", "text: 19",
                "text: You are stronger than I thought.", "sprite: BossDead", "text: This cannot be...");
            // The first look naming the boss speaker is the talk. The map's y is the same there as
            // in the look before, so the map has stopped scrolling.
            int talk = FirstLook(run, "text: Boss 1");
            Assert.Equal(SpriteAt(run.Look(talk - 1), "bg_stage1").y, SpriteAt(run.Look(talk), "bg_stage1").y);
            Assert.DoesNotContain(run.Look(talk), l => l.StartsWith("sprite: EnemyBullet "));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job12_StageClear_NextStageLoadsAndLastStageEndsInTitleAfterTheDelay()
        {
            // Each block clears one stage with Alpha1, then waits 5 s and looks once. With the
            // first and last Alpha1 presses around them, five stages are cleared in all.
            string[] clear = { "wait 3.8", "key Alpha1", "wait 5", "look" };
            var run = GameRun.Play("--debug " + FAST + ",isForceBossStart", Cmds(StartGame,
                "wait 3.8", "key Alpha1", Every(0.5f, 10), clear, clear, clear,
                "wait 3.8", "key Alpha1", Every(1, 18)));
            InOrder(run.Output, "scene: STAGE1", "sprite: Fx_Potal", "scene: STAGE2", "music: BGM_STAGE_02", "scene: STAGE3", "scene: STAGE4",
                "scene: STAGE5", "music: BGM_ENDING", "ui: UI_SCRIPTING", "text: The pilot flies home.", "scene: TITLE", "sprite: TitleMainClear");
            int lastLine = FirstLook(run, "text: The pilot flies home.");
            int title = FirstLook(run, "scene: TITLE");
            // The final looks are one second apart, so a gap of at least 9 looks means at least
            // about 9 s between the last ending line and the title.
            Assert.True(title - lastLine >= 9, "the title comes after the ending delay");
            // The look just before the title still shows STAGE5, so the ending plays over the last
            // stage's scene.
            Assert.Contains("scene: STAGE5", run.Look(title - 1));
            for (int stage = 1; stage <= 5; stage++)
            {
                Assert.Equal("1", Pref(run, "CLEAR_STAGE" + stage + "_1"));
            }
            Assert.Equal("1", Pref(run, "CLEAR_ALL_STAGE_1"));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job13_HitAndDeath_HpFallsThenDeathDialogueGameOverTitleAndAlbumProgress()
        {
            // No input is sent over 36 one-second looks, so the ship is left to be hit.
            var run = GameRun.Play("--debug isSkipPrologue,isSkipStageCountdown,isForceBossStart,isAutoDialogNext", Cmds(StartGame, Every(1, 36)));
            Assert.Contains("Warning: [SoundManager] load audioClip[SFX_Player_Hit] from file", run.Output);
            InOrder(run.Output, "text: HP:3", "text: HP:2", "text: HP:1", "text: I am hit!", "sprite: PlayerDead",
                "text: We lost the pilot. Mission failed.", "ui: UI_GAME_OVER", "text: Game Over", "scene: TITLE");
            // In the look where PlayerDead first shows, the Ship sprite is already gone.
            Assert.DoesNotContain(run.Look(FirstLook(run, "sprite: PlayerDead")), l => l.StartsWith("sprite: Ship "));
            Assert.Equal("1", Pref(run, "GAME_OVER_3"));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job14_Pause_ToggleBackKeyAndFocusPauseResumeRestoresTitleAndQuit()
        {
            var run = GameRun.Play("--debug " + FAST, Cmds(StartGame, "wait 2", "look",
                "tap Toggle set_isOn True", "look", "wait 1", "look",                                        // 2, 3: toggle pauses
                "key Escape", "wait 0.5", "look",                                                            // 4: back key resumes
                "key Escape", "focus false", "look", "tap Toggle set_isOn False", "wait 0.5", "look",        // 5, 6: toggle resumes
                "focus false", "tap UIGameScene OnClickPauseButton False", "wait 0.5", "look",               // 7: Resume button
                "focus false", "tap UIGameScene OnClickTitleButton", "wait 1", "look"));                    // 8
            // Reads the map's y at look n. An equal value across looks means time stood still; a
            // lower value means it ran.
            Func<int, float> bg = n => SpriteAt(run.Look(n), "bg_stage1").y;
            Assert.DoesNotContain("text: Resume", run.Look(1));
            Assert.Contains("text: Resume", run.Look(2));
            // Looks 2 and 3 are a second apart, yet the map has not moved while paused.
            Assert.Equal(bg(2), bg(3));
            Assert.DoesNotContain("text: Resume", run.Look(4));
            Assert.True(bg(4) < bg(3), "resume restores the speed");
            Assert.Contains("text: Resume", run.Look(5));
            Assert.DoesNotContain("text: Resume", run.Look(6));
            // The focus loss paused a second time, yet after the toggle resumed, the map moves
            // again.
            Assert.True(bg(6) < bg(5), "a second pause (focus) does not keep time stopped after resume");
            Assert.True(bg(7) < bg(6));
            Assert.Contains("scene: TITLE", run.Look(8));
            Assert.DoesNotContain("Exception", run.Output);

            // The last "look" never prints a "look>" marker, so the quit button ends the run
            // before it. EnterScene confirms the game scene was reached first.
            var quit = GameRun.Play("--debug " + FAST, Cmds(StartGame, "wait 2", "focus false", "tap UIGameScene OnClickQuitButton", "look"));
            Assert.Contains("[GameSceneMain] EnterScene", quit.Output);
            Assert.DoesNotContain("look>", quit.Output);
        }

        [Fact]
        public void Job17_DialogueTestScene_GuiButtonOpensEachDialogueForTheStage()
        {
            // The first argument here is a scene name, which opens that scene directly with no
            // flags. The "set" command writes the field before the next button press.
            var run = GameRun.Play("DIALOGUE_TEST", "wait 0.5", "look", "gui ENTER_STAGE", "wait 1", "look", "gui CLEAR_BOSS", "wait 1", "look",
                "set DialogueTestSceneMain m_currentStageNumber 3", "gui ENTER_BOSS", "wait 1", "look");
            Assert.Contains("scene: DIALOGUE_TEST", run.Look(1));
            Assert.DoesNotContain("ui: UI_DIALOGUE", run.Look(1));
            Assert.Contains("text: Commander", run.Look(2));
            Assert.Contains("sprite: commander 0.00 0.00", run.Look(2));
            // Assert.Single with an expected item checks that exactly one line equals "ui:
            // UI_DIALOGUE": opening another dialogue does not stack a second box.
            Assert.Single(run.Look(3), "ui: UI_DIALOGUE");
            Assert.Contains("text: Boss 1", run.Look(3));
            Assert.Contains("text: This cannot be...", run.Look(3));
            // After m_currentStageNumber is set to 3, the boss dialogue uses the stage 3 speaker.
            Assert.Contains("text: Boss 3", run.Look(4));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void Job18_Debug_TestGuiFpsBackquoteAndAlpha1KillsTheForcedBoss()
        {
            // No StartGame here: the title is looked at first with the test GUI and FPS shown.
            // "▲#2" presses the second button labelled ▲. BackQuote comes before the start taps.
            var run = GameRun.Play("--debug " + FAST + ",isForceBossStart,isShowTestGUI,showFps", Cmds("wait 2.5", "look",
                "gui ▲", "gui ▲#2", "wait 0.1", "look", "gui ▼", "gui ▼", "wait 0.1", "look", "key BackQuote",
                "tap UITitleMenu OnClickStartButton", "tap UIMainMenu OnClickStartButton", "wait 3.8", "look", "key Alpha1", "wait 3", "look"));
            Assert.Contains("text: MoveSpeed : 10", run.Look(1));
            Assert.Contains("text: TouchDelta : 1", run.Look(1));
            Assert.Contains(run.Look(1), l => l.StartsWith("text: ") && l.EndsWith("ms") && l.Contains(" fps "));
            // One press of each ▲ adds 0.01, giving 10.01 and 1.01. Two presses of the first ▼
            // then give 10.01 - 0.02 = 9.99.
            Assert.Contains("text: MoveSpeed : 10.01", run.Look(2));
            Assert.Contains("text: TouchDelta : 1.01", run.Look(2));
            Assert.Contains("text: MoveSpeed : 9.99", run.Look(3));
            Assert.Contains("Debug.Break", run.Output);
            Assert.Contains("music: BGM_BOSS", run.Look(4));
            Assert.Contains(run.Look(4), l => l.StartsWith("sprite: Boss1 "));
            Assert.True(SpriteAt(run.Look(4), "bg_stage1").y > 0f, "the boss comes before the map's end");
            Assert.Contains(run.Look(5), l => l.StartsWith("sprite: BossDead "));
            Assert.DoesNotContain("ui: UI_SCRIPTING", run.Output);
            // Lines makes this an exact line match, so "text: 30" would not count. No countdown
            // digit shows because the countdown is skipped.
            Assert.DoesNotContain("text: 3", Lines(run.Output));
            Assert.DoesNotContain("Exception", run.Output);

            // GAME opened directly begins at SystemManager's start stage (from 0).
            var direct = GameRun.Play("GAME --start-stage 2 --debug " + FAST, "wait 1", "look");
            // The arguments can begin with a scene name followed by flags; here the run goes
            // straight to the stage scene.
            Assert.Contains("scene: STAGE3", direct.Look(1));
            Assert.DoesNotContain("Exception", direct.Output);
        }
        #endregion

        #region Rules
        [Fact]
        public void PlayManagerPause_IgnoredWhenNotPauseAble_SecondPauseIgnored_ResumeRestoresSavedScale()
        {
            // PlayManager and EventManager are shared instances, so the engine is reset before the
            // test and again in the finally block.
            EngineHost.Reset();
            try
            {
                PlayManager play = PlayManager.Instance;
                play.EnableGamePlayingAble = true;
                play.EnableGamePlaying = true;
                // A scale of 0.5 differs from the default 1, so the checks can tell the saved
                // scale apart from a reset one.
                Time.timeScale = 0.5f;

                play.SetPauseAble(false);
                play.DoActionGamePause(true);
                Assert.False(play.info.isGamePause);
                Assert.Equal(0.5f, Time.timeScale);

                play.SetPauseAble(true);
                play.DoActionGamePause(true);
                // The second pause is ignored. If it saved the scale again it would save 0, and
                // the resume check below would see 0 instead of 0.5.
                play.DoActionGamePause(true);
                Assert.True(play.info.isGamePause);
                Assert.False(play.EnableGamePlaying);
                Assert.Equal(0f, Time.timeScale);
                play.DoActionGamePause(false);
                Assert.Equal(0.5f, Time.timeScale);
                Assert.True(play.EnableGamePlaying);

                // Paused while the boss enters (play not allowed then): resuming keeps play stopped.
                play.EnableGamePlayingAble = false;
                // Resuming brings back the time scale but leaves EnableGamePlaying false while
                // playing is not allowed.
                play.EnableGamePlaying = false;
                play.DoActionGamePause(true);
                play.DoActionGamePause(false);
                Assert.False(play.EnableGamePlaying);
                Assert.Equal(0.5f, Time.timeScale);

                // The pause panel's button flips time between stopped and normal speed.
                UIPause panel = new GameObject("PausePanel").AddComponent<UIPause>();
                // The panel button toggles between 0 and 1, not the saved 0.5, as the two checks
                // below show.
                panel.ActivePauseBt();
                Assert.Equal(0f, Time.timeScale);
                panel.ActivePauseBt();
                Assert.Equal(1f, Time.timeScale);
            }
            finally
            {
                // Time.timeScale is static, so it is set back to 1 whatever the test left it at.
                Time.timeScale = 1f;
                EventManager.Instance.DeleteAllEvent();
                EngineHost.Reset();
            }
        }

        [Fact]
        public void BossPhases_HitsIgnoredBeforeDialogue_70And30PercentOneStepPerHit()
        {
            EngineHost.Reset();
            EventManager.Instance.DeleteAllEvent();
            try
            {
                var boss = new GameObject("Boss").AddComponent<BossController>();
                boss.m_hp = 20;
                boss.m_currentHP = 20;
                var seen = new List<string>();
                // Each BOSS_ATTACKED event is recorded as "hp/progress", with 0 standing in for a
                // missing field.
                EventManager.Instance.AddEventListener(E_GAME_EVENT.BOSS_ATTACKED,
                    (BaseEvent<E_GAME_EVENT> e) => seen.Add(e.GetDataToType("boss_hp", 0) + "/" + e.GetDataToType("boss_progress", 0)));

                // Before PLAY_BOSS is dispatched the boss takes no damage and sends no event.
                boss.OnAttacked(5);
                Assert.Equal(20, boss.m_currentHP);
                Assert.Empty(seen);

                EventManager.Instance.DispatchEvent(E_GAME_EVENT.PLAY_BOSS);
                foreach (int damage in new[] { 5, 1, 1, 4, 3, 1, 1, 4 })
                {
                    boss.OnAttacked(damage);
                }
                // 15 (75 %), 14 (70 %: phase 1), 13, 9, 6 (30 %: phase 2), 5, 4, 0 (no event at 0).
                Assert.Equal(new[] { "15/-1", "14/1", "13/-1", "9/-1", "6/2", "5/-1", "4/-1" }, seen);

                // A fresh boss at 20 HP is hit for 15 and drops to 5, crossing both 70 % (14) and
                // 30 % (6) in one hit. Only phase 1 is reported then, and phase 2 comes on the
                // next hit.
                var jump = new GameObject("Boss2").AddComponent<BossController>();
                jump.m_hp = 20;
                jump.m_currentHP = 20;
                EventManager.Instance.DispatchEvent(E_GAME_EVENT.PLAY_BOSS);
                seen.Clear();
                jump.OnAttacked(15);
                jump.OnAttacked(1);
                Assert.Equal(new[] { "5/1", "4/2" }, seen);
            }
            finally
            {
                EventManager.Instance.DeleteAllEvent();
                EngineHost.Reset();
            }
        }

        [Fact]
        public void BossEntry_DestroysEveryOtherEnemy()
        {
            // Twelve looks two seconds apart give about 24 s with the boss forced in.
            var run = GameRun.Play("--debug " + FAST + ",isForceBossStart", Cmds(StartGame, Every(2, 12)));
            Assert.Contains("music: BGM_BOSS", run.Output);
            // No turret sprite appears in any look of the run.
            Assert.DoesNotContain(Lines(run.Output), l => l.StartsWith("sprite: Turret "));
        }
        [Fact]
        public void Alpha1_OutsideAStage_DoesNothing()
        {
            // Empty flags start at the title; Alpha1 there leaves the title in place with no
            // exception.
            var run = GameRun.Play("", "wait 2.5", "key Alpha1", "look");
            Assert.Contains("scene: TITLE", run.Look(1));
            Assert.DoesNotContain("Exception", run.Output);
        }

        [Fact]
        public void ForceBossClearDialog_RecordsTheClearAndLoadsTheNextStage()
        {
            // With the boss clear dialogue forced, after 6 s the stage 1 clear is saved and the
            // run has left STAGE1. The stage 2 clear is saved as well.
            var run = GameRun.Play("--debug isSkipPrologue,isSkipDialog,isForceBossClearDialog", Cmds(StartGame, "wait 6", "look"));
            Assert.Equal("1", Pref(run, "CLEAR_STAGE1_1"));
            Assert.DoesNotContain("scene: STAGE1", run.Look(1));
            Assert.Equal("1", Pref(run, "CLEAR_STAGE2_1"));
        }
        [Fact]
        public void SimpleFps_ColourFollowsTheFrameRate()
        {
            try
            {
                // Frame times of 60, 20 and 5 frames per second map to green, yellow and red.
                foreach (var (frameTime, colour) in new[] { (1f / 60f, Color.green), (1f / 20f, Color.yellow), (1f / 5f, Color.red) })
                {
                    EngineHost.Reset();
                    // The frame time is set after Reset, just before this case's scene is loaded.
                    EngineHost.FrameTime = frameTime;
                    EngineHost.RegisterScene("Fps", () => new GameObject("Fps").AddComponent<SimpleFps>().showFps = true);
                    SceneManager.LoadScene("Fps");
                    // Two simulated seconds let the frame rate settle before the label is read.
                    EngineHost.Run(2f);
                    // The scene must hold exactly one GUI label, and its Value is the colour
                    // checked.
                    Assert.Equal(colour, EngineHost.GuiLabels.Single().Value);
                }
            }
            finally
            {
                EngineHost.Reset();
                // The frame time is static, so it is set back to 1/60 s for the tests that follow.
                EngineHost.FrameTime = 1f / 60f;
            }
        }
        #endregion
    }
}

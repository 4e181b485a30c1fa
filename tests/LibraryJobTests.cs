/*
 * Runs the game's library classes in-process on the engine host and checks them against exact
 * frame counts. Each test starts from the constructor's state: a reset host, 1/8 s frames and a
 * loaded empty scene. It then calls library methods, advances time with Frames and asserts on
 * counters, transforms and the m_log order. The Jobs region covers whole jobs and the Rules region
 * covers the edge cases beneath them. Helpers build timed action objects that log their start and
 * finish, groups, experience bars, animated objects with named state lengths, and scenes for the
 * effect controller and the bullets. Dispose puts the frame time back to 1/60 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 22-28 (the game's own library classes) in-process on the engine stand-in, then the rules
    /// they rest on. Frames are 1/8 s so that times add up exactly.
    /// </summary>
    public class LibraryJobTests : IDisposable
    {
        /// <summary>
        /// Timed's start and finish steps append "name:start" and "name:finish" here, so tests can
        /// assert the order in which actions ran; a null name logs as ":start".
        /// </summary>
        private readonly List<string> m_log = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test and
        /// m_log starts empty.
        /// </summary>
        public LibraryJobTests()
        {
            EngineHost.Reset();
            // 0.125 is exact in binary, so 4 frames sum to exactly 0.5 s and values such as 0.25f
            // or 6f can be compared with plain equality.
            EngineHost.FrameTime = 0.125f;
            // The scene has no setup callback; loading it just gives each test a current scene to
            // create objects in.
            EngineHost.RegisterScene("Lib", null);
            SceneManager.LoadScene("Lib");
        }

        public void Dispose()
        {
            // Restores the host's ordinary frame length, since FrameTime lives on the static host
            // and not on this instance.
            EngineHost.FrameTime = 1f / 60f;
        }

        #region Jobs
        [Fact]
        public void Job22_TimersAndEvents_DelayEventAndTweenObjectPauseResumeStop()
        {
            // Trace: the delay is due at 4 frames (0.5 s), and the event's check returns true on
            // its third call, so after 3 frames only the event has fired.
            int delayed = 0, evented = 0, checks = 0;
            TKInGameTimer.Delay(0.5f, () => delayed++);
            // The check listener counts its calls and reports ready on the third, and the event
            // listener runs once it does.
            TKInGameEventManager.ins.AddEvent(new TKInGameEventBase { onCheckListener = e => ++checks >= 3, onEventListener = () => evented++ });
            Frames(3);
            Assert.Equal((0, 1), (delayed, evented));
            Frames(9);
            // After 12 frames the delay has fired, checks is still 3 (the check is not polled
            // after the event fires), and the manager list is empty.
            Assert.Equal((1, 1, 3), (delayed, evented, checks));
            Assert.Empty(ManagerEvents);

            var mover = new GameObject("mover");
            int fired = 0, late = 0, finished = 0;
            // The mover goes to x = 8 over a fixed 1 s, linearly, while the tween object's timer
            // is also 1 s, so position and timer can be checked together.
            TKInGameTweenObject tween = MoveWithTimer(mover, 8f, 1f, () => fired++);
            Frames(4);
            tween.Pause();
            Frames(8);
            // 4 frames are 0.5 s, half of the linear move, so x is 4; the 8 paused frames neither
            // move it nor fire the timer.
            Assert.Equal((4f, 0), (mover.transform.position.x, fired));
            tween.Resume();
            Frames(4);
            // 4 more frames after resuming complete the 1 s, so the move ends at 8 and the timer
            // fires exactly once.
            Assert.Equal((8f, 1), (mover.transform.position.x, fired));

            // This moves from x = 8 back to 0 over 1 s, so after 2 frames (0.25 s) x is 8 - 2 = 6.
            TKInGameTweenObject stopped = MoveWithTimer(mover, 0f, 0.5f, () => late++);
            stopped.SetOnFinishListener(() => finished++);
            Frames(2);
            stopped.Stop();
            Frames(8);
            // Stop freezes x at 6, drops the timer callback (late stays 0) and still runs the
            // finish listener once.
            Assert.Equal((6f, 0, 1), (mover.transform.position.x, late, finished));
            Assert.Empty(mover.GetComponents<iTween>());
        }

        [Fact]
        public void Job23_ActionSequences_ObjectGroupInOrderAndTogether()
        {
            int done = 0, groupDone = 0;
            // DoAction runs the start step at once, before any frame, which the next assertion
            // checks; the 0.5 s playing step ends within 4 frames.
            Timed("solo", 0.5f).DoAction(() => done++);
            Assert.Equal(new[] { "solo:start" }, m_log);
            Frames(4);
            Assert.Equal((1, "solo:finish"), (done, m_log.Last()));

            m_log.Clear();
            // Order mode runs a (0.5 s) fully, then b (0.25 s); after 4 frames a has finished and
            // b has only started.
            TKInGameActionGroupObject group = Group("g", Timed("a", 0.5f), Timed("b", 0.25f));
            group.DoActionOrder(() => groupDone++);
            Assert.True(group.isSkipable);
            Frames(4);
            Assert.Equal(new[] { "a:start", "a:finish", "b:start" }, m_log);
            Frames(4);
            Assert.Equal(new[] { "a:start", "a:finish", "b:start", "b:finish" }, m_log);
            // isSkipable was true while the group ran and is false once the group has finished.
            Assert.Equal((1, false), (groupDone, group.isSkipable));

            m_log.Clear();
            // The first action has no name; the group names it "t_1", but Timed captured the null
            // name it was given, so its log lines read ":start" and ":finish".
            TKInGameActionGroupObject together = Group("t", Timed(null, 0.25f), Timed("y", 0.5f));
            Assert.Equal("t_1", together.actionAllList[0].name);
            // DoAction starts all actions together: both start lines appear at once, and the
            // shorter one finishes first.
            together.DoAction();
            Assert.Equal(new[] { ":start", "y:start" }, m_log);
            Frames(5);
            Assert.Equal(new[] { ":start", "y:start", ":finish", "y:finish" }, m_log);
        }

        [Fact]
        public void Job24_Counters_IntFloatAndLevelExpBar()
        {
            var seen = new List<int>();
            int intDone = 0, floatDone = 0, barDone = 0;
            float floatValue = -1f;
            // An int counter from 0 to 8 and a float counter from 1 to 0, each over 1 s, with a
            // per-change callback and a finish callback.
            var counter = TKInGameCountingOfInt.DoPlay(0, 8, 1f, c => seen.Add(c.curValue), () => intDone++);
            var down = TKInGameCountingOfFloat.DoPlay(1f, 0f, 1f, c => floatValue = c.curValue, () => floatDone++);
            Frames(4);
            // At 4 frames (0.5 s) the float is mid-way; the test accepts any value from 0.5 to 0.9
            // rather than one exact point.
            Assert.InRange(floatValue, 0.5f, 0.9f);
            Frames(6);
            // After 10 frames (1.25 s) both counters sit on their end values and each finish
            // callback has run once.
            Assert.Equal((8, 1, 0f, 1), (counter.curValue, intDone, down.curValue, floatDone));
            Assert.NotEmpty(seen);
            // The reported values strictly rise and lie in 1 to 8, so the start value 0 is never
            // reported and no value repeats.
            Assert.Equal(seen.OrderBy(v => v).Distinct(), seen);
            Assert.All(seen, v => Assert.InRange(v, 1, 8));

            // Level 3 at 150 exp to level 5 at 125 exp over 3 s; the expected percents (150 gives
            // 0.5, 125 gives 0.25) fit (exp - 100) / (200 - 100).
            TKInGameLevelExpProgressBarAction bar = ExpBar(3, 150, 5, 125, 3f);
            var levels = new List<int>();
            bar.onChangeLoopListener = () => levels.Add(bar.curExpData.level);
            bar.DoAction(() => barDone++);
            Frames(4);
            Assert.Equal(3, bar.curExpData.level);
            Assert.InRange(bar.curExpData.curExpPercent, 0.51f, 0.99f);
            Frames(24);
            // After 28 frames (3.5 s) the loop-change listener has fired once on each level
            // entered: 4, then 5.
            Assert.Equal(new[] { 4, 5 }, levels);
            Assert.Equal((5, 0.25f, 1, true), (bar.curExpData.level, bar.curExpData.curExpPercent, barDone, bar.isFinish));
        }

        [Fact]
        public void Job25_AnimatorController_PlaysStatesInTurnThenFinishes()
        {
            GameObject hero = NewAnimated("hero", ("idle", 1f), ("attack", 0.5f), ("win", 1f));
            TKInGameAnimatorController controller = TKInGameAnimatorController.AddComponent(hero);
            int done = 0;
            // attack (0.5 s) plays, then win; done should run once, after the whole list.
            controller.DoPlayCharAnimationList(new List<TKAnimatorPlayStruct> { new TKAnimatorPlayStruct("attack"), new TKAnimatorPlayStruct("win", 0.25f) }, () => done++);
            Frames(2);
            Assert.Equal(("attack", 0), (controller.curAniName, done));
            Assert.True(controller.ani.GetCurrentAnimatorStateInfo(0).IsName("attack"));
            Frames(3);
            // By frame 5 (0.625 s) attack's 0.5 s is over, so the controller is on win at list
            // index 1.
            Assert.Equal(("win", 1), (controller.curAniName, controller.curAniPlayIndex));
            Assert.True(controller.ani.GetCurrentAnimatorStateInfo(0).IsName("win"));
            Frames(8);
            // The index ends at 2, one past the last entry, once the list has finished.
            Assert.Equal((1, 2), (done, controller.curAniPlayIndex));
        }

        [Fact]
        public void Job26_EffectController_GroupsByCodeShownHiddenTimedPlacedDestroyed()
        {
            GameObject partA = null, partB = null;
            // partA is parented to the controller and partB is not; both are listed under code
            // "hit".
            TKEffectController ctr = EffectScene(fx =>
            {
                partA = NewAnimated("partA", ("play", 0.5f));
                partB = NewAnimated("partB", ("play", 0.25f));
                partA.transform.SetParent(fx.transform);
                fx.effectObjectList.Add(new EffectControllerObjectStruct { code = "hit", effectObjectList = { partA, partB } });
            });
            int timed = 0, byClip = 0;
            // An unknown code gives null.
            Assert.Null(ctr.DoShowEffect("missing"));
            // A 0.75 s show time is 6 frames, so the callback has not run after 5 frames and has
            // run after the sixth.
            Assert.NotNull(ctr.DoShowEffect("hit", 0.75f, () => timed++));
            Assert.True(ctr.isShowEffect("hit") && partB.activeSelf);
            Frames(5);
            Assert.Equal(0, timed);
            Frames(1);
            Assert.Equal(1, timed);
            ctr.DoHideEffect("hit");
            // Hiding clears the code's shown state and deactivates every part.
            Assert.False(ctr.isShowEffect("hit") || partA.activeSelf || partB.activeSelf);

            // With time 0 the callback waits for the parts' own clip lengths: partA's 0.5 s clip
            // is 4 frames, so it has not run after 3 frames and has run by frame 5.
            ctr.DoShowEffect("hit", 0f, () => byClip++);
            Frames(3);
            Assert.Equal(0, byClip);
            Frames(2);
            Assert.Equal(1, byClip);
            // Parts with no animator, clip or particles have no length: shown, they finish at once.
            var still = new EffectControllerObjectStruct { effectObjectList = { new GameObject("a"), new GameObject("b") } };
            // Both parts are plain objects, so the callback runs during DoShow and byClip reaches
            // 2 with no frame stepped.
            still.DoShow(0f, () => byClip++);
            TKEffectController.DoFxHide(still.effectObjectList[0]);
            Assert.Equal((2, false), (byClip, still.effectObjectList[0].activeSelf));

            var anchor = new GameObject("anchor");
            anchor.transform.position = new Vector3(3, 0, 0);
            // Parts are placed relative to the given parent: with the anchor at (3,0,0), the local
            // (1,2,0) gives partB the world position (4,2,0) and a scale of 2.
            ctr.SetTransform("hit", new Vector3(1, 2, 0), Vector3.zero, Vector3.one * 2, anchor.transform);
            Assert.Same(anchor.transform, partA.transform.parent);
            Assert.Equal((new Vector3(4, 2, 0), Vector3.one * 2), (partB.transform.position, partB.transform.localScale));

            // Destroying the controller's object also destroys both parts, including partB, which
            // was never its child; a destroyed object compares equal to null.
            UnityEngine.Object.Destroy(ctr.gameObject);
            Frames(1);
            Assert.True(partA == null && partB == null);
        }

        [Fact]
        public void Job27_Util_ObjectsPicksClampedReadsStringsColoursGroupsAndTweenStop()
        {
            var parent = new GameObject("parent").transform;
            parent.position = new Vector3(5, 1, 0);
            // The new object takes the parent's world position (5,1,0) and a scale of one.
            GameObject made = TKInGameUtil.CreateGameObject("made", parent);
            Assert.Equal((parent, new Vector3(5, 1, 0), Vector3.one), (made.transform.parent, made.transform.position, made.transform.localScale));
            // The copy is placed at the parent's origin (local zero).
            GameObject copy = TKInGameUtil.ins.Instantiate(made, parent);
            Assert.Equal((parent, Vector3.zero), (copy.transform.parent, copy.transform.localPosition));

            // "" and both "x" and " x " count as excluded, leaving "a"; {0,5,0} gives the only
            // nonzero value, 5; weights {0,0,4} can only pick index 2.
            Assert.Equal(("a", 5, 2), (TKInGameUtil.ins.GetRandomSelectForStringArray(new List<string> { "", "x", " x ", "a" }, "x"),
                TKInGameUtil.ins.GetRandomSelectForIntArray(new List<int> { 0, 5, 0 }), TKInGameUtil.ins.GetRandomPercentKeyNameForIntArray(new List<int> { 0, 0, 4 })));
            // Index 9 is clamped to the last item, 3; seconds are formatted as m:ss (75 is 1:15);
            // thousands are split by commas.
            Assert.Equal((3, "0:05", "1:15", "1,234,567"), (TKInGameUtil.GetValueInArray(new[] { 1, 2, 3 }, 9), TKInGameUtil.GetTimeString(5), TKInGameUtil.GetTimeString(75), TKInGameUtil.GetCommaString(1234567)));
            // Byte channels are divided by 255 (51 / 255 = 0.2), and alpha is passed through
            // unchanged.
            Assert.Equal(new Color(1f, 0.2f, 0f, 0.5f), TKInGameUtil.GetNGUIColor(255, 51, 0, 0.5f));

            var rows = new List<Row> { new Row { kind = "x", id = 1 }, new Row { kind = "y", id = 2 }, new Row { kind = "x", id = 3 } };
            // Rows are grouped by the value of the field named "kind", keeping their list order;
            // the result comes back as object and is cast to the dictionary type.
            var groups = (Dictionary<string, List<Row>>)TKInGameUtil.MakeTableForSelectKeyname(rows, "kind");
            Assert.Equal(("1,3", "2"), (string.Join(",", groups["x"].Select(r => r.id)), string.Join(",", groups["y"].Select(r => r.id))));

            iTween.MoveTo(made, iTween.Hash("position", new Vector3(9, 9, 0), "time", 1f));
            // Stopping right away leaves the object where it started, even 8 frames (1 s) later,
            // when the move would have finished.
            TKInGameUtil.iTweenStop(made);
            Frames(8);
            Assert.Equal(new Vector3(5, 1, 0), made.transform.position);
        }

        [Fact]
        public void Job28_BulletFactory_RingAndSpiralPatterns()
        {
            GameObject prefab = BulletScene();
            var gun = new GameObject("gun").transform;
            // The 36 bullets exist as children right after the call; their positions are checked
            // one frame later.
            BulletFactory.CreateBulletType1(prefab, gun, 5f);
            Assert.Equal(36, gun.childCount);
            Frames(1);
            // Each bullet's angle is mapped to 0 to 360 (adding 360 and taking the remainder) and
            // then sorted, so neighbours can be compared in order.
            List<float> ring = gun.Cast<Transform>().Select(t => (Mathf.Atan2(t.localPosition.y, t.localPosition.x) * Mathf.Rad2Deg + 360f) % 360f).OrderBy(a => a).ToList();
            for (int i = 1; i < ring.Count; i++)
                Assert.Equal(10f, ring[i] - ring[i - 1], 2);
            // Every bullet sits at radius 0.2 times the square root of 2 (about 0.283) from the
            // gun.
            Assert.All(gun.Cast<Transform>(), t => Assert.Equal(0.2f * Mathf.Sqrt(2f), t.localPosition.magnitude, 4));
            Frames(40);
            // After 40 more frames (5 s) every bullet has been removed from the gun.
            Assert.Equal(0, gun.childCount);

            var spiralGun = new GameObject("spiral").transform;
            for (int i = 0; i < 3; i++)
                BulletFactory.CreateBulletType3(prefab, spiralGun, 30f);
            List<float> spiral = Turns(spiralGun);
            // DeltaAngle measures the shortest signed turn, so a step across 360 still reads as
            // 30.
            Assert.Equal(30f, Mathf.DeltaAngle(spiral[0], spiral[1]), 2);
            Assert.Equal(30f, Mathf.DeltaAngle(spiral[1], spiral[2]), 2);
        }
        #endregion

        #region Rules
        [Fact]
        public void Timer_TicksLoopsEndlessLoopPauseUncheckedEventAndUnscaledTime()
        {
            int ticks = 0, finishes = 0, loopStarts = 0, changes = 0, ends = 0, rounds = 0;
            // 0.5 s rounds, ticks every 0.25 s, and two loops.
            var timer = new TKInGameTimer
            {
                finishTime = 0.5f, tickTime = 0.25f, loop = 2,
                onTickTimeListener = () => ticks++, onFinishTimeListener = () => finishes++,
                onStartLoopListener = () => loopStarts++, onChangeLoopListener = () => changes++, onFinishLoopListener = () => ends++,
            };
            timer.Start();
            Frames(4);
            // After 4 frames (0.5 s), round one has ticked twice and finished once; loopStarts is
            // already 2 and the loop has changed once.
            Assert.Equal((2, 1, 2, 1, 0), (ticks, finishes, loopStarts, changes, ends));
            Frames(8);
            // After 12 frames, both rounds are done with 4 ticks; the final loop end fires once,
            // the timer stops, and it has left the timed-event list.
            Assert.Equal((4, 2, 2, 1, 1, false), (ticks, finishes, loopStarts, changes, ends, timer.isStart));
            Assert.DoesNotContain(timer, TKInGameEventManager.ins.managerInfo.timeEventInfoList);

            // loop = 0 repeats without end: 16 frames (2 s) at 0.25 s a round gives 8 rounds, and
            // the timer stays in the manager's event list until Remove.
            var endless = new TKInGameTimer { finishTime = 0.25f, loop = 0, onFinishTimeListener = () => rounds++ };
            endless.Start();
            Frames(16);
            Assert.Equal(8, rounds);
            Assert.Contains(endless, ManagerEvents);
            endless.Remove();

            int fired = 0, once = 0, scaled = 0, unscaled = 0;
            // An event with only an update listener is counted once here, across the 10 frames
            // below.
            TKInGameEventManager.ins.AddEvent(new TKInGameEventBase { onUpdateListener = () => once++ });
            TKInGameTimer delay = TKInGameTimer.Delay(0.5f, () => fired++);
            Frames(2);
            delay.Pause();
            Frames(8);
            // Pausing after 2 frames freezes currentDuration at 0.25 s through 8 frames, and the
            // delay stays registered.
            Assert.Equal((0, 0.25f, 1), (fired, delay.currentDuration, once));
            Assert.Contains(delay, ManagerEvents);
            delay.Resume();
            Frames(2);
            // 2 more frames bring the delay to 0.5 s, so it fires.
            Assert.Equal(1, fired);

            // With time scale 0, a scaled delay never advances, and only the timer set to ignore
            // time scale fires after its 0.25 s (2 frames).
            Time.timeScale = 0f;
            TKInGameTimer.Delay(0.25f, () => scaled++);
            new TKInGameTimer { isIgnoreTimeScale = true }.Start(0.25f, () => unscaled++);
            Frames(4);
            Assert.Equal((0, 1), (scaled, unscaled));
        }

        [Fact]
        public void Timer_FinishingTimerDoesNotHoldBackTheNextOne()
        {
            int frame = 0, first = 0, second = 0;
            TKInGameTimer.Delay(0.25f, () => first = frame);
            TKInGameTimer.Delay(0.5f, () => second = frame);
            // frame is set before each Step, so each callback records the frame it ran in; the
            // first delay fires at frame 2 and the second still fires on time at frame 4.
            for (frame = 1; frame <= 8; frame++)
                EngineHost.Step();
            Assert.Equal((2, 4), (first, second));
        }

        [Fact]
        public void ActionAndActionObject_SkipRunsFinishOncePauseFlipsOnceResetClears()
        {
            int done = 0, skipped = 0, pauses = 0, resumes = 0;
            TKInGameActionObject action = Timed("a", 1f);
            action.onActionPauseListener = () => pauses++;
            action.onActionResumeListener = () => resumes++;
            action.DoAction(() => done++);
            Frames(2);
            // Skipping 2 frames into a 1 s action runs its finish step; the second skip is ignored
            // (skipped stays 1).
            action.DoActionSkip(() => skipped++);
            action.DoActionSkip(() => skipped++);
            Frames(1);
            Assert.Equal(new[] { "a:start", "a:finish" }, m_log);
            Frames(16);
            // After the skip, the finish line is not logged again, DoAction's own callback never
            // runs, and the playing step is left paused.
            Assert.Equal((2, 0, 1, true), (m_log.Count, done, skipped, action.actionPlaying.isPause));
            // Pausing twice and resuming twice only fires each listener once, so repeat calls are
            // ignored.
            TwicePauseTwiceResume(action.DoActionPause, action.DoActionResume);
            action.isPauseable = false;
            // With isPauseable false, DoActionPause does nothing.
            action.DoActionPause();
            Assert.Equal((1, 1, false), (pauses, resumes, action.isPause));

            var step = new TKInGameAction();
            step.onPauseListener = () => pauses++;
            // pauses was 1 here, so ending at 2 means only the first of these two DoPause calls
            // counted.
            step.DoPause();
            step.DoPause();
            step.isPauseable = false;
            // With isPauseable false, DoResume is also ignored, so the step stays paused.
            step.DoResume();
            Assert.True(step.isPause && pauses == 2);
            // Reset clears the pause and makes the step pauseable again.
            step.Reset();
            Assert.False(step.isPause || !step.isPauseable);
        }

        [Fact]
        public void ActionObject2_RunsItsStatusesOnceUntilReActionAndSkipsOnlyWhenSkipable()
        {
            var steps = new Steps();
            // Each step calls its callback at once, so all three statuses are recorded during the
            // DoAction call.
            steps.DoAction();
            Assert.Equal(new[] { "Start", "Playing", "Finish" }, steps.seen);
            // A second DoAction adds nothing; only DoReAction runs the three statuses again.
            steps.DoAction();
            Assert.Equal(3, steps.seen.Count);
            steps.DoReAction();
            Assert.Equal(6, steps.seen.Count);

            var skipping = new Steps();
            int skips = 0;
            skipping.onActionSkipListener = () => skips++;
            // A skip is ignored while isSkipable is false.
            skipping.DoActionSkip();
            Assert.Empty(skipping.seen);
            skipping.isSkipable = true;
            // Once skippable, a skip jumps to Finish only, and the second skip adds nothing and
            // does not fire the listener again.
            skipping.DoActionSkip();
            skipping.DoActionSkip();
            Assert.Equal((1, "Finish"), (skips, string.Join(",", skipping.seen)));
        }

        [Fact]
        public void ActionObject2_DoActionCallsItsFinishCallback()
        {
            int done = 0;
            new Steps().DoAction(() => done++);
            Assert.Equal(1, done);
        }

        [Fact]
        public void Group_SkipFinishesEveryActionPauseFlipsOnceEmptyOrderFinishesAtOnce()
        {
            TKInGameActionObject first = Timed("a", 1f);
            // The repeated action and the null are both dropped, so the group keeps two actions.
            TKInGameActionGroupObject group = Group("g", first, first, null, Timed("b", 1f));
            Assert.Equal(2, group.actionAllList.Count);
            // A skip before the group has started does nothing.
            group.DoActionSkip();
            Assert.False(group.isSkip);
            group.DoActionOrder();
            Frames(2);
            // Skipping 2 frames into a finishes a, and b goes straight to its finish step without
            // being started.
            group.DoActionSkip();
            Frames(3);
            Assert.Equal(new[] { "a:start", "a:finish", "b:finish" }, m_log);
            Frames(16);
            Assert.Equal(3, m_log.Count);

            int pauses = 0, resumes = 0, empty = 0;
            group.onActionPauseListener = () => pauses++;
            group.onActionResumeListener = () => resumes++;
            TwicePauseTwiceResume(group.DoActionPause, group.DoActionResume);
            Assert.Equal((1, 1), (pauses, resumes));
            // An empty group finishes at once on DoActionOrder.
            new TKInGameActionGroupObject().DoActionOrder(() => empty++);
            Assert.Equal(1, empty);
        }

        [Fact]
        public void Group_FinishCallbacksRunOnceWhenAllActionsFinish()
        {
            int done = 0, skipped = 0;
            // The together group's callback should run once, when its longer action (0.5 s) ends.
            Group("t", Timed("a", 0.25f), Timed("b", 0.5f)).DoAction(() => done++);
            Frames(8);
            TKInGameActionGroupObject skipping = Group("s", Timed("c", 1f), Timed("d", 1f));
            skipping.DoActionOrder();
            // A skip on a running ordered group should run the skip callback once.
            skipping.DoActionSkip(() => skipped++);
            Frames(8);
            Assert.Equal((1, 1), (done, skipped));
        }

        [Fact]
        public void Counter_PauseHoldsAndLevelBarDrainsDownALevel()
        {
            int done = 0, loops = 0;
            // 0 to 100 over 1 s; pausing at 4 frames should hold a value between 25 and 50.
            var counter = TKInGameCountingOfInt.DoPlay(0, 100, 1f, null, () => done++);
            Frames(4);
            counter.DoPause();
            int held = counter.curValue;
            Frames(8);
            Assert.Equal((held, 0), (counter.curValue, done));
            Assert.InRange(held, 25, 50);
            counter.DoResume();
            Frames(4);
            // 8 unpaused frames in all make the full 1 s, so the counter lands on 100 and finishes
            // once.
            Assert.Equal((100, 1), (counter.curValue, done));

            // Downward bar: level 5 at 150 exp (0.5) to level 4 at 175 exp (0.75) over 2 s.
            TKInGameLevelExpProgressBarAction down = ExpBar(5, 150, 4, 175, 2f);
            down.onChangeLoopListener = () => loops++;
            down.DoAction();
            Frames(4);
            Assert.Equal(5, down.curExpData.level);
            // After 0.5 s it is still on level 5 but has drained below half.
            Assert.InRange(down.curExpData.curExpPercent, 0f, 0.49f);
            Frames(13);
            // After 17 frames (2.125 s) it ends at level 4, at 0.75, with one level change.
            Assert.Equal((4, 0.75f, 1), (down.curExpData.level, down.curExpData.curExpPercent, loops));
        }

        [Fact]
        public void AnimatorController_NewRequestDropsOldFinishAndClipLessStateFinishesAtOnce()
        {
            GameObject hero = NewAnimated("hero", ("idle", 1f), ("attack", 0.5f), ("pose", 0f));
            var controller = TKInGameAnimatorController.AddComponent(hero);
            int first = 0, second = 0, posed = 0;
            // attack with a finish callback; 2 frames later idle is requested while attack is
            // still playing.
            controller.DoPlayCharAnimation("attack", 0f, () => first++);
            Frames(2);
            controller.DoPlayCharAnimation("idle", 0.25f, () => second++);
            Frames(8);
            // The new request drops attack's callback (first stays 0), and idle's callback runs
            // within 8 frames.
            Assert.Equal((0, 1), (first, second));
            // pose has length 0, so its callback has run by the check 4 frames later.
            controller.DoPlayCharAnimation("pose", 0f, () => posed++);
            Frames(4);
            Assert.Equal(1, posed);
        }

        [Fact]
        public void Util_ClampedReadsFilteredAndWeightedPicksStringsAndTypedTweenStop()
        {
            int[] ints = { 1, 2, 3 };
            // An index below 0 clamps to the first item and one past the end to the last; an empty
            // array gives 0, and a single item is returned for any index.
            Assert.Equal((1, 2, 3, 0, 7), (TKInGameUtil.GetValueInArray(ints, -5), TKInGameUtil.GetValueInArray(ints, 1),
                TKInGameUtil.GetValueInArray(ints, 3), TKInGameUtil.GetValueInArray(new int[0], 0), TKInGameUtil.GetValueInArray(new[] { 7 }, 4)));

            TKInGameUtil util = TKInGameUtil.ins;
            // With every entry excluded (blank or equal to "x"), the pick is null.
            Assert.Null(util.GetRandomSelectForStringArray(new List<string> { "", "x" }, "x"));
            // In SELECT mode, a key with no match gives -1.
            Assert.Equal(-1, util.GetRandomSelectKeyNameForIntArray(new List<int> { 2 }, 1, TKInGameUtil.SelectKeyNameForIntArrayType.SELECT));
            for (int i = 0; i < 200; i++)
            {
                // In the default mode, {1,2,1} with key 1 always gives index 1, the one entry not
                // equal to 1.
                Assert.Equal(1, util.GetRandomSelectKeyNameForIntArray(new List<int> { 1, 2, 1 }, 1));
                // Zero weights are never picked, so only indices 1 and 3 can come back; 200 draws
                // make this a repeated check.
                Assert.Contains(util.GetRandomPercentKeyNameForIntArray(new List<int> { 0, 3, 0, 1 }), new[] { 1, 3 });
                Assert.Contains(util.GetRandomPercentKeyNameForFloatArray(new List<float> { 0f, 2.5f, 0f, 1f }), new[] { 1, 3 });
            }
            Assert.Equal(("0:59", "10:00", "1,000"), (TKInGameUtil.GetTimeString(59), TKInGameUtil.GetTimeString(600), TKInGameUtil.GetCommaString(1000)));

            var box = new GameObject("box");
            iTween.MoveTo(box, iTween.Hash("position", new Vector3(4, 0, 0), "time", 0.5f));
            iTween.ScaleTo(box, iTween.Hash("scale", Vector3.one * 3, "time", 0.5f));
            // Only the move tween is stopped: the box stays at zero while the scale tween still
            // reaches 3 within 6 frames (0.75 s).
            TKInGameUtil.iTweenStop(box, "move");
            Frames(6);
            Assert.Equal((Vector3.zero, Vector3.one * 3), (box.transform.position, box.transform.localScale));
        }

        [Fact]
        public void Util_WeightedPickFollowsTheWeightsCommaStringOfANegativeNumber()
        {
            Assert.Equal("-123,456", TKInGameUtil.GetCommaString(-123456));
            // A fixed seed keeps the draw count stable from run to run.
            UnityEngine.Random.InitState(7);
            int first = 0;
            for (int i = 0; i < 4000; i++)
                first += TKInGameUtil.ins.GetRandomPercentKeyNameForIntArray(new List<int> { 1, 3 }) == 0 ? 1 : 0;
            // Weights 1 and 3 give index 0 a quarter of the draws, about 1000 of 4000; the test
            // allows 850 to 1150.
            Assert.InRange(first, 850, 1150);
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Each Step advances the host by one FrameTime, 0.125 s in these tests.
        /// </summary>
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                EngineHost.Step();
        }

        /// <summary>
        /// The manager's general event list, apart from the timed-event list that the Timer rule
        /// checks.
        /// </summary>
        private static List<TKInGameEventBase> ManagerEvents
        {
            get { return TKInGameEventManager.ins.managerInfo.eventInfoList; }
        }

        private static void TwicePauseTwiceResume(Action pause, Action resume)
        {
            pause();
            pause();
            resume();
            resume();
        }

        /// <summary>An action object whose playing step lasts the given time on its own tween object.</summary>
        private TKInGameActionObject Timed(string name, float seconds)
        {
            // The start and finish steps log, then call their callbacks at once; the playing step
            // finishes through a timer on the action's own tween object, so pausing or stopping
            // that object holds it.
            var action = new TKInGameActionObject { name = name };
            action.actionStart.SetOnAction((self, fin) => { m_log.Add(name + ":start"); fin(); });
            // The timer is added on the action's own tween object, so action-level pause, resume
            // and skip reach it.
            action.actionPlaying.SetOnAction((self, fin) => ((TKInGameActionObject)self).tweenObject.AddTimer(seconds, fin));
            action.actionFinish.SetOnAction((self, fin) => { m_log.Add(name + ":finish"); fin(); });
            return action;
        }

        private static TKInGameActionGroupObject Group(string name, params TKInGameActionObject[] actions)
        {
            // Null and repeated actions are left to AddAction, which drops them, as the Group rule
            // shows.
            var group = new TKInGameActionGroupObject { name = name };
            foreach (TKInGameActionObject action in actions)
                group.AddAction(action);
            return group;
        }

        private class Steps : TKInGameActionObject_2
        {
            public readonly List<string> seen = new List<string>();
            /// <summary>
            /// Each override records the status current when it runs, so the seen list shows which
            /// statuses ran and in what order.
            /// </summary>
            public override void OnDoActionStart(Action fin) { seen.Add(curActionStatus.ToString()); fin(); }
            public override void OnDoActionPlaying(Action fin) { seen.Add(curActionStatus.ToString()); fin(); }
            /// <summary>
            /// The finish step checks its callback for null before calling it.
            /// </summary>
            public override void OnDoActionFinish(Action fin) { seen.Add(curActionStatus.ToString()); if (fin != null) fin(); }
        }

        private static TKInGameLevelExpProgressBarAction ExpBar(int fromLevel, float fromExp, int toLevel, float toExp, float time)
        {
            // Both ends share the arguments 100 and 200, so their percents can be compared
            // directly.
            return new TKInGameLevelExpProgressBarAction
            {
                beginExpData = new TKInGameLevelExpProgressBarAction.ExpStruct(fromLevel, fromExp, 100, 200),
                finishExpData = new TKInGameLevelExpProgressBarAction.ExpStruct(toLevel, toExp, 100, 200),
                time = time,
            };
        }

        private static TKInGameTweenObject MoveWithTimer(GameObject mover, float x, float seconds, Action onTimer)
        {
            // The move always lasts 1 s, linearly, whatever the timer length, so positions can be
            // worked out as x per 1/8 s.
            iTween.MoveTo(mover, iTween.Hash("position", new Vector3(x, 0, 0), "time", 1f, "easetype", iTween.EaseType.linear));
            var tween = new TKInGameTweenObject();
            // The moving object and the timer are both put on one tween object, so Pause, Resume
            // and Stop act on both.
            tween.AddiTweenObject(mover);
            tween.AddTimer(seconds, onTimer);
            return tween;
        }

        private static GameObject NewAnimated(string name, params (string state, float length)[] states)
        {
            var go = new GameObject(name);
            var animator = go.AddComponent<Animator>();
            foreach (var (state, length) in states)
                animator.AddState(state, length);
            // The first state given is the one the animator starts in.
            animator.defaultState = states[0].state;
            go.SetActive(false);
            go.SetActive(true);
            return go;
        }

        /// <summary>Loads a scene holding a TKEffectController set up by fill before it wakes.</summary>
        private static TKEffectController EffectScene(Action<TKEffectController> fill)
        {
            TKEffectController fx = null;
            // fx is assigned inside the setup callback, so it is set only once LoadScene has run
            // that callback and filled the controller.
            EngineHost.RegisterScene("Fx", () => fill(fx = new GameObject("fx").AddComponent<TKEffectController>()));
            SceneManager.LoadScene("Fx");
            return fx;
        }

        /// <summary>A scene with the main camera; returns a bullet prefab (SpriteRenderer + TestBullet).</summary>
        private static GameObject BulletScene()
        {
            // The scene's camera is tagged as the main camera.
            EngineHost.RegisterScene("Shots", () => new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>());
            SceneManager.LoadScene("Shots");
            return EngineHost.BuildPrefab(() =>
            {
                var bullet = new GameObject("bullet");
                bullet.AddComponent<SpriteRenderer>();
                bullet.AddComponent<TestBullet>();
                return bullet;
            });
        }

        private static List<float> Turns(Transform gun)
        {
            // The z rotation of each bullet, in child order, so neighbours in the list are
            // successive shots.
            return gun.Cast<Transform>().Select(t => t.localEulerAngles.z).ToList();
        }

        /// <summary>
        /// MakeTableForSelectKeyname finds the kind field by its name, so the field name must stay
        /// kind.
        /// </summary>
        private class Row
        {
            public string kind;
            public int id;
        }
        #endregion
    }
}

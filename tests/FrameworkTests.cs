using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules of src/CommonFramework that the jobs rest on, in-process on the engine stand-in.
    /// </summary>
    public class FrameworkTests : IDisposable
    {
        /// <summary>
        /// This field is static because RecMain and RecUI are created by the engine as components
        /// and have no reference to the test instance.
        /// </summary>
        private static readonly List<string> s_log = new List<string>();
        private readonly StringWriter m_output = new StringWriter();
        private readonly TextWriter m_console = Console.Out;
        /// <summary>
        /// Each test gets its own temporary file, so saved values do not carry over from one test
        /// to another. Dispose deletes the file.
        /// </summary>
        private readonly string m_prefsPath = Path.Combine(Path.GetTempPath(), "fw-prefs-" + Guid.NewGuid().ToString("N") + ".txt");

        public FrameworkTests()
        {
            // xunit makes a new instance for each test, so every test starts on a freshly reset
            // engine host.
            EngineHost.Reset();
            EngineHost.PlayerPrefsPath = m_prefsPath;
            EventManager.Instance.DeleteAllEvent();
            s_log.Clear();
            Console.SetOut(m_output);
        }

        public void Dispose()
        {
            Console.SetOut(m_console);
            EventManager.Instance.DeleteAllEvent();
            // The host is static and the path test sets FrameTime to 0.125, so the default 1/60 is
            // restored for the next test.
            EngineHost.FrameTime = 1f / 60f;
            EngineHost.PlayerPrefsPath = null;
            File.Delete(m_prefsPath);
        }

        #region Tables
        public enum Kind { NONE, FIRE, ICE, WIND }

        public class KindRow
        {
            /// <summary>
            /// This property is the key that GetData looks rows up by.
            /// </summary>
            [CSVTableKeyProperty] public int id { get; private set; }
            public string label { get; private set; }
            public Kind kind { get; private set; }
            public Kind[] kinds { get; private set; }
            public float speed { get; private set; }
            public bool on { get; private set; }
        }

        public sealed class KindTbl : BaseTbl<KindRow>
        {
            public int loads;
            /// <summary>
            /// Counts calls to PostProcessLoad; after a single load the test expects exactly 1.
            /// </summary>
            protected override void PostProcessLoad() { loads++; }
        }

        [Fact]
        public void Tables_CsvIntoTypedRowsInTableOrder_BadCellLoggedAndSkipped_KeptUnlessReload()
        {
            // The table data holds a header column "extra" that has no property, a quoted label
            // with a comma, doubled quotes and a newline, an empty speed, an enum name that does
            // not exist (LAVA), and a second row with key 3.
            EngineHost.RegisterAsset("test/Kind", new TextAsset("id,label,kind,kinds,speed,on,extra\r\n"
                + "3,\"Hot, \"\"very\"\"\nhot\",FIRE,FIRE|ICE,1.5,true,x\r\n"
                + "1,cold,ICE,WIND,,false,\r\n"
                + "2,bad,LAVA,ICE,2,true,\r\n"
                + "3,dupe,WIND,,,,\r\n"));
            // The row with the duplicate key 3 is expected to be dropped and logged. The remaining
            // rows keep file order 3, 1, 2.
            TableManager.Instance.LoadTbl(typeof(KindTbl), "test", "Kind", true);
            KindTbl tbl = TableManager.Instance.GetTbl<KindTbl>();
            Assert.Equal(new[] { 3, 1, 2 }, tbl.GetDataList().Select(r => r.id));
            KindRow hot = tbl.GetData(3), cold = tbl.GetData(1), bad = tbl.GetData(2);
            // The quoted cell "Hot, ""very""<newline>hot" is expected to unquote to: Hot, "very",
            // a newline, then hot. A "|" in the kinds cell splits it into an enum array.
            Assert.Equal(("Hot, \"very\"\nhot", Kind.FIRE, 1.5f, true), (hot.label, hot.kind, hot.speed, hot.on));
            Assert.Equal(new[] { Kind.FIRE, Kind.ICE }, hot.kinds);
            // The empty speed cell gives 0 and "false" gives false.
            Assert.Equal((0f, false, Kind.WIND, 1), (cold.speed, cold.on, cold.kinds[0], cold.kinds.Length));
            // The unknown LAVA leaves kind at its default NONE, but the rest of that row still
            // loads.
            Assert.Equal(("bad", Kind.NONE, 2f), (bad.label, bad.kind, bad.speed));
            Assert.Null(tbl.GetData(9));
            Assert.Equal(1, tbl.loads);
            Assert.Contains("LAVA", m_output.ToString());
            Assert.Contains("duplicate key 3", m_output.ToString());

            // A different asset is registered under the same path. Loading with the last argument
            // false must keep the existing table instance.
            EngineHost.RegisterAsset("test/Kind", new TextAsset("id\n7\n"));
            TableManager.Instance.LoadTbl(typeof(KindTbl), "test", "Kind", false);
            Assert.Same(tbl, TableManager.Instance.GetTbl<KindTbl>());
            // With true the table is rebuilt from the new asset. That asset uses bare LF line
            // endings and has only the id column, yet row 7 still loads.
            TableManager.Instance.LoadTbl(typeof(KindTbl), "test", "Kind", true);
            Assert.Equal(new[] { 7 }, TableManager.Instance.GetTbl<KindTbl>().GetDataList().Select(r => r.id));

            // The same check is made on the program's own UI table: the UI_SCRIPTING entry's
            // group, bundle name and its list of two scene indexes.
            SystemManager.LoadTables();
            UITblData scripting = TableManager.Instance.GetTbl<UITbl>().GetData(E_UI_TYPE.UI_SCRIPTING);
            Assert.Equal((E_UI_GROUP.POPUP, "UI"), (scripting.ui_group, scripting.bundle_name));
            Assert.Equal(new[] { E_SCENE_INDEX.TITLE, E_SCENE_INDEX.GAME }, scripting.scene_index);
        }
        #endregion

        #region Events
        public enum Ev { PING, PONG }

        [Fact]
        public void Events_AddDelPairsDuplicatesChangesDuringDispatchAndDataDefaults()
        {
            EventManager events = EventManager.Instance;
            int a = 0, b = 0, c = 0, seen = 0;
            Action<BaseEvent<Ev>> onA = e => a++, onB = e => b++, onC = e => c++;
            // onA is added twice and both copies stay. The first PING makes a=2. One Del removes
            // one copy, so the next PING makes a=3. The second Del removes the last copy, so the
            // later PING and PONG add nothing.
            events.AddEventListener(Ev.PING, onA);
            events.AddEventListener(Ev.PING, onA);
            events.DispatchEvent(Ev.PING);
            events.DelEventListener(Ev.PING, onA);
            events.DispatchEvent(Ev.PING);
            events.DelEventListener(Ev.PING, onA);
            events.DispatchEvent(Ev.PING);
            events.DispatchEvent(Ev.PONG);
            Assert.Equal(3, a);

            // This listener removes onB and adds onC while a dispatch is running. The first PING
            // still calls onB and not onC (b=1, c=0), so changes take effect only from the next
            // dispatch.
            events.AddEventListener(Ev.PING, e => { events.DelEventListener(Ev.PING, onB); events.AddEventListener(Ev.PING, onC); });
            events.AddEventListener(Ev.PING, onB);
            events.DispatchEvent(Ev.PING);
            Assert.Equal((1, 0), (b, c));
            events.DispatchEvent(Ev.PING);
            Assert.Equal((1, 1), (b, c));
            // DeleteAllEvent is called during a PONG dispatch, and onB still runs in that dispatch
            // (b=2). The following PING and PONG then reach no one, so c stays 1.
            events.AddEventListener(Ev.PONG, e => events.DeleteAllEvent());
            events.AddEventListener(Ev.PONG, onB);
            events.DispatchEvent(Ev.PONG);
            events.DispatchEvent(Ev.PING);
            events.DispatchEvent(Ev.PONG);
            Assert.Equal((2, 1), (b, c));

            // GetDataToType is expected to convert values. The int 1 becomes Ev.PONG and the
            // string "PONG" becomes Ev.PONG. The long 5L becomes 5. A missing key gives the
            // supplied default 7, and GetData<int> on a missing key gives 0.
            var evt = new BaseEvent<Ev>(Ev.PONG);
            evt.SetData("n", 3);
            evt.SetData("e", 1);
            evt.SetData("name", "PONG");
            evt.SetData("long", 5L);
            events.AddEventListener(Ev.PONG, e => seen = e.GetData<int>("n"));
            events.DispatchEvent(evt);
            Assert.Equal(3, seen);
            Assert.Equal((Ev.PONG, Ev.PONG, 5, 7, 0), (evt.GetDataToType("e", Ev.PING), evt.GetDataToType("name", Ev.PING),
                evt.GetDataToType("long", 0), evt.GetDataToType("missing", 7), evt.GetData<int>("missing")));
        }
        #endregion

        #region Scenes and UI
        private class RecMain : BaseSceneMain
        {
            /// <summary>
            /// Yields once, so preloading lasts at least one frame before the scene is entered.
            /// </summary>
            public override IEnumerator PreloadScene()
            {
                s_log.Add(name + ":preload");
                yield return null;
            }

            public override void EnterScene() { s_log.Add(name + ":enter"); }
            public override void ExitScene() { s_log.Add(name + ":exit"); }
        }

        private class RecUI : BaseUI<E_UI_TYPE>
        {
            protected override void InitProcess() { s_log.Add(UIType + ":init"); }
            protected override void OpenProcess() { s_log.Add(UIType + ":open"); }
            protected override void CloseProcess() { s_log.Add(UIType + ":close"); }
        }

        /// <summary>Scenes START (with the system manager), TITLE and GAME, each with a recording scene main; START loaded.</summary>
        private static void LoadStartScene()
        {
            // One prefab is registered under all three scene UI paths, so every scene's UI is a
            // RecUI. Its log entries carry its UI type.
            GameObject ui = EngineHost.BuildPrefab(() => new GameObject("ui", typeof(RecUI)));
            foreach (string name in new[] { "UI_START_SCENE", "UI_TITLE_SCENE", "UI_GAME_SCENE" })
                EngineHost.RegisterAsset("UI/" + name, ui);
            // Only START builds the SystemManager, beside its recording scene main.
            EngineHost.RegisterScene("START", () => { new GameObject("system", typeof(SystemManager)); new GameObject("start", typeof(RecMain)); });
            EngineHost.RegisterScene("TITLE", () => new GameObject("title", typeof(RecMain)));
            EngineHost.RegisterScene("GAME", () => new GameObject("game", typeof(RecMain)));
            SceneManager.LoadScene("START");
            EngineHost.Run(0.5f);
        }

        [Fact]
        public void SceneFlow_PreloadUIInitEnter_ExitBeforeChange_AdditiveGetsNoUI()
        {
            LoadStartScene();
            // The scene's preload runs first, then its UI's init, then enter.
            Assert.Equal(new[] { "start:preload", "UI_START_SCENE:init", "start:enter" }, s_log);

            s_log.Clear();
            SceneController.Instance.ChangeScene(E_SCENE_INDEX.TITLE);
            EngineHost.Run(0.5f);
            // The old scene exits before the new one preloads. The START UI is gone and the TITLE
            // UI is loaded.
            Assert.Equal(new[] { "start:exit", "title:preload", "UI_TITLE_SCENE:init", "title:enter" }, s_log);
            Assert.Null(UIManager.Instance.GetUI(E_UI_TYPE.UI_START_SCENE));
            Assert.NotNull(UIManager.Instance.GetUI(E_UI_TYPE.UI_TITLE_SCENE));
            Assert.Equal(E_SCENE_INDEX.TITLE, (E_SCENE_INDEX)SceneController.Instance.CurrentSceneIndex);

            s_log.Clear();
            // A scene added on top preloads and enters, but it gets no UI init and the current
            // scene index stays TITLE.
            SceneController.Instance.AddScene(E_SCENE_INDEX.GAME);
            EngineHost.Run(0.5f);
            Assert.Equal(new[] { "game:preload", "game:enter" }, s_log);
            Assert.Equal(E_SCENE_INDEX.TITLE, (E_SCENE_INDEX)SceneController.Instance.CurrentSceneIndex);

            s_log.Clear();
            // Changing scene while TITLE and the added GAME are both loaded must exit both of them
            // before START preloads.
            SceneController.Instance.ChangeScene(E_SCENE_INDEX.START);
            EngineHost.Run(0.5f);
            Assert.True(s_log.IndexOf("game:exit") >= 0 && s_log.IndexOf("title:exit") >= 0);
            Assert.True(Math.Max(s_log.IndexOf("game:exit"), s_log.IndexOf("title:exit")) < s_log.IndexOf("start:preload"));
            // START is rebuilt and makes a second SystemManager, yet only one is expected to
            // remain.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SystemManager>());
            Assert.DoesNotContain("Exception", m_output.ToString());
        }

        [Fact]
        public void UI_OpenReopenRunsOpenAgain_CloseOnce_BackButtonCloses_UnloadedGivesNull()
        {
            LoadStartScene();
            s_log.Clear();
            // Opening twice logs "open" twice, so reopening an open UI runs OpenProcess again.
            // Closing twice logs "close" only once.
            BaseUI<E_UI_TYPE> ui = UIManager.Instance.OpenUI(E_UI_TYPE.UI_START_SCENE);
            UIManager.Instance.OpenUI(E_UI_TYPE.UI_START_SCENE);
            Assert.True(ui.gameObject.activeSelf);
            UIManager.Instance.CloseUI(E_UI_TYPE.UI_START_SCENE);
            UIManager.Instance.CloseUI(E_UI_TYPE.UI_START_SCENE);
            Assert.False(ui.gameObject.activeSelf);
            // The back button closes the UI, which gives the last "close" and leaves the object
            // inactive.
            UIManager.Instance.OpenUI(E_UI_TYPE.UI_START_SCENE).DoActionBackButton();
            Assert.Equal(new[] { "open", "open", "close", "open", "close" }, s_log.Select(l => l.Split(':')[1]));
            Assert.False(ui.gameObject.activeSelf);
            // No asset is registered for UI_GAME_OVER, so OpenUI gives null.
            Assert.Null(UIManager.Instance.OpenUI(E_UI_TYPE.UI_GAME_OVER));
        }
        #endregion

        #region Pools, path and sound
        [Fact]
        public void Pools_ReturnedObjectAndItemsAreReused()
        {
            EngineHost.RegisterScene("Pool", null);
            SceneManager.LoadScene("Pool");
            GameObject shot = EngineHost.BuildPrefab(() => new GameObject("shot", typeof(ObjectPoolCtrl)));
            GameObject rock = EngineHost.BuildPrefab(() => new GameObject("rock"));
            EngineHost.RegisterAsset("fx/shot", shot);
            EngineHost.RegisterAsset("fx/rock", rock);
            EngineHost.RegisterAsset("fx/stone", rock);
            ResourceManager resources = ResourceManager.Instance;
            // The prefab carries ObjectPoolCtrl, so each GetResource makes a new instance while
            // none has been returned.
            GameObject first = resources.GetResource<GameObject>("fx", "shot");
            Assert.NotSame(first, resources.GetResource<GameObject>("fx", "shot"));
            // Returning an object twice only deactivates it. The next GetResource hands the same
            // object back active, and the call after that makes a new one because the pool is
            // empty again.
            first.GetComponent<ObjectPoolCtrl>().ReturnObjectPool();
            first.GetComponent<ObjectPoolCtrl>().ReturnObjectPool();
            Assert.False(first.activeSelf);
            Assert.Same(first, resources.GetResource<GameObject>("fx", "shot"));
            Assert.True(first.activeSelf);
            Assert.NotSame(first, resources.GetResource<GameObject>("fx", "shot"));
            // rock has no ObjectPoolCtrl, so each call gives a separate instance.
            Assert.NotSame(resources.GetResource<GameObject>("fx", "rock"), resources.GetResource<GameObject>("fx", "rock"));
            Assert.Null(resources.GetResource<GameObject>("fx", "none"));
            Assert.Null(resources.GetResourceAsync("fx", "none", false));
            // The async request is not done until one host frame has run. Its asset is the
            // registered rock prefab itself, not an instance of it.
            ResRequest request = resources.GetResourceAsync("fx", "stone", false);
            Assert.False(request.IsDone);
            EngineHost.Step();
            Assert.True(request.IsDone);
            Assert.Same(rock, request.GetAsset<GameObject>());

            var content = new GameObject("content").transform;
            var pool = new GameObject("pool").AddComponent<ScrollViewItemPool>();
            // The pool's private fields are set by reflection, as the inspector would set them.
            SetField(pool, "m_itemPrefab", EngineHost.BuildPrefab(() => new GameObject("item", typeof(BaseGridItem))));
            SetField(pool, "m_content", content);
            BaseGridItem one = pool.GetItem<BaseGridItem>(), two = pool.GetItem<BaseGridItem>();
            Assert.NotSame(one, two);
            pool.ReturnPoolAllItem();
            Assert.False(one.gameObject.activeSelf || two.gameObject.activeSelf);
            // After ReturnPoolAllItem, the next two GetItem calls hand back one and then two, in
            // that order. A third call makes a new item. All three sit under content, giving
            // childCount 3.
            Assert.Equal((one, two), (pool.GetItem<BaseGridItem>(), pool.GetItem<BaseGridItem>()));
            Assert.True(one.gameObject.activeSelf);
            pool.GetItem<BaseGridItem>();
            Assert.Equal(3, content.childCount);
        }

        [Fact]
        public void FollowPath_ReachesTheEndOnce_PauseStopsResumeGoesOn_PlayRestarts()
        {
            // At 0.125 seconds a frame and speed 4, the follower moves 0.5 units each frame.
            EngineHost.FrameTime = 0.125f;
            var path = new GameObject("path").AddComponent<PathDefinition>();
            // SetParent(parent) keeps world positions, so the points stay at (0,0,0), (1,0,0) and
            // (1,1,0) even though the parent sits at (5,5,0).
            path.transform.position = new Vector3(5, 5, 0);
            foreach (Vector3 point in new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 1, 0) })
            {
                Transform child = new GameObject("point").transform;
                child.position = point;
                child.SetParent(path.transform);
            }
            var follower = new GameObject("follower").AddComponent<FollowPath>();
            int finished = 0;
            follower.SetPathDefinition(path);
            follower.SetMoveSpeed(4f);
            follower.Init();
            follower.FinishFollowPathEvents += () => finished++;
            // Trace: 2 frames move 1 unit, to (1,0,0). 4 paused frames do not move it. One resumed
            // frame reaches (1,0.5,0), and the next reaches the end at (1,1,0), firing the finish
            // event once.
            follower.Play();
            Frames(2);
            Assert.Equal(new Vector3(1, 0, 0), follower.transform.position);
            follower.Pause();
            Frames(4);
            Assert.Equal(new Vector3(1, 0, 0), follower.transform.position);
            follower.Resume();
            Frames(1);
            Assert.Equal((new Vector3(1, 0.5f, 0), 0), (follower.transform.position, finished));
            Frames(1);
            Assert.Equal((new Vector3(1, 1, 0), 1), (follower.transform.position, finished));
            // 4 more frames at the end must not fire the finish event again.
            Frames(4);
            Assert.Equal(1, finished);
            // Play restarts from the first point. The 2-unit path takes 4 frames, so 8 frames end
            // at (1,1,0) with a second finish.
            follower.Play();
            Frames(8);
            Assert.Equal((new Vector3(1, 1, 0), 2), (follower.transform.position, finished));
        }

        [Fact]
        public void Sound_MusicObeysItsSwitch()
        {
            SoundManager sound = SoundManager.Instance;
            sound.Init();
            // Init is expected to add two AudioSources; the music one is told apart by loop.
            AudioSource[] sources = sound.GetComponents<AudioSource>();
            Assert.Equal(2, sources.Length);
            AudioSource music = sources.Single(s => s.loop);
            AudioClip title = new AudioClip { name = "title" }, boss = new AudioClip { name = "boss" };
            sound.PlayBGM(title);
            Assert.True(music.isPlaying && music.clip == title);
            sound.SetBGMEnable(false);
            Assert.False(music.isPlaying);
            // While music is disabled, PlayBGM does not start playback. After re-enabling, PlayBGM
            // plays boss unmuted.
            sound.PlayBGM(boss);
            Assert.False(music.isPlaying);
            sound.SetBGMEnable(true);
            sound.PlayBGM(boss);
            Assert.True(music.isPlaying && music.clip == boss && !music.mute);
        }
        #endregion

        #region Helpers
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                EngineHost.Step();
        }

        /// <summary>Sets a serialized private field, as the inspector would.</summary>
        private static void SetField(object target, string field, object value)
        {
            // With these flags, Type.GetField finds only private fields declared on the object's
            // own runtime type, not private fields of its base classes.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
        #endregion
    }
}

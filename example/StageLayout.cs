/*
 * Builds the contents of a stage scene in code. Build creates the StageSceneMain and gives it the
 * play parents, an InGameCameraCtr on the main camera and the boss that Map returns. It also adds
 * a separate background camera, whose controller goes to the MapController. Map places a flying
 * enemy, a turret and the boss at rising heights on the map, each wired through serialized fields
 * set by reflection. The player is built last and left inactive. The stage number changes only the
 * background sprite's name and the boss art.
 */
using System.Collections.Generic;
using CommonFramework;
using UnityEngine;

/// <summary>
/// The layout shared by the five stage scenes: the map with its background, a flying enemy, a
/// turret and the boss; the inactive player; the play parents and the two cameras.
/// </summary>
public static class StageLayout
{
    // Bullet table ids.
    private const int PLAYER_BULLET = 1;
    private const int ENEMY_BULLET = 3;
    private const int BOSS_BULLET = 4;

    /// <summary>
    /// stage runs from 1 to 5, as computed by scene - STAGE1 + 1 in Scenes.Build.
    /// </summary>
    public static void Build(int stage)
    {
        StageSceneMain main = new GameObject("StageSceneMain").AddComponent<StageSceneMain>();

        GameObject gamePlay = new GameObject("GamePlay");
        // The GamePlay object carries the parent component and its eight child groups, and
        // StageSceneMain keeps it as parentObj.
        main.parentObj = PlayParent(gamePlay);

        // This is the same orthographic camera that Scenes gives other scenes, size 5 at z -10,
        // with InGameCameraCtr added.
        Camera camera = Scenes.MainCamera();
        main.cameraCtr = camera.gameObject.AddComponent<InGameCameraCtr>();

        // The background camera has the same orthographic size but no MainCamera tag and stays at
        // the origin. Its controller goes to the MapController, not to StageSceneMain.
        GameObject bgCamera = new GameObject("BG Camera");
        Camera bg = bgCamera.AddComponent<Camera>();
        bg.orthographic = true;
        bg.orthographicSize = 5f;
        BGCameraController bgCameraCtr = bgCamera.AddComponent<BGCameraController>();

        // curBossCtr is the boss that Map builds last. The player is made after the map.
        main.curBossCtr = Map(stage, bgCameraCtr);
        Player();
    }

    /// <summary>
    /// The parents that play objects are put under, one child each.
    /// </summary>
    private static InGameGamePlayParent PlayParent(GameObject root)
    {
        // playGameRoot is the GamePlay object itself. Each group is a fresh child at its local
        // origin, so all eight share that root's position.
        InGameGamePlayParent parent = root.AddComponent<InGameGamePlayParent>();
        parent.playGameRoot = root.transform;
        parent.playerParent = Make.Child(root, "Player").transform;
        parent.bossParent = Make.Child(root, "Boss").transform;
        parent.enemyParent = Make.Child(root, "Enemy").transform;
        parent.bulletParent = Make.Child(root, "Bullet").transform;
        parent.itemParent = Make.Child(root, "Item").transform;
        parent.mapParent = Make.Child(root, "Map").transform;
        parent.fxParent = Make.Child(root, "Fx").transform;
        parent.collisionParent = Make.Child(root, "Collision").transform;
        return parent;
    }

    /// <summary>
    /// The scrolling map: a background 20 units tall and the enemies, placed so that the map
    /// brings them in one after another, the boss last.
    /// </summary>
    private static BossController Map(int stage, BGCameraController bgCameraCtr)
    {
        GameObject map = new GameObject("Map");
        MapController mapCtr = map.AddComponent<MapController>();
        mapCtr.bgCameraCtr = bgCameraCtr;
        // The explosion prefabs are read from Prefabs fields, so Prefabs.RegisterAll must run
        // before a stage is built, or these fields are null.
        Make.Set(mapCtr, "m_bulletExplosionPrefab", Prefabs.BulletExplosion);
        Make.Set(mapCtr, "m_flightExplosionPrefab", Prefabs.FlightExplosion);

        GameObject bg = Make.Child(map, "BG");
        // The background sprite is made here rather than loaded. Its bounds give 6 by 20 units
        // centred on the map origin, from y -10 to y 10.
        Sprite bgSprite = new Sprite();
        bgSprite.name = "bg_stage" + stage;
        bgSprite.bounds = new Bounds(Vector3.zero, new Vector3(6f, 20f, 0f));
        bg.AddComponent<SpriteRenderer>().sprite = bgSprite;
        Make.Set(mapCtr, "m_boundBgGO", bg);

        // The enemies sit at rising heights, the flight at y 9, the turret at 12 and the boss at
        // 19, which sets the order they come in.
        Flight(map);
        Turret(map);
        return Boss(map, stage);
    }

    /// <summary>
    /// A flying enemy: in by its entry path, it waits, then leaves by its exit path; it fires at
    /// the player and drops a weapon item.
    /// </summary>
    private static void Flight(GameObject map)
    {
        // The entry path runs straight down from the flight's own position (0,9) to (0,7). The
        // exit path goes from (0,7) up and right to (4,9). Both are children of the map.
        PathDefinition enter = Path(map, "FlightEnterPath", new Vector2(0f, 9f), new Vector2(0f, 8f), new Vector2(0f, 7f));
        PathDefinition exit = Path(map, "FlightExitPath", new Vector2(0f, 7f), new Vector2(2f, 8f), new Vector2(4f, 9f));

        GameObject go = Enemy(map, "Flight", 0f, 9f, "Enemy/Flight");
        FlightController flight = go.AddComponent<FlightController>();
        Make.Set(flight, "m_hp", 3);
        Make.Set(flight, "m_durationBeforeExit", 2f);
        // Only the entry path gets a FollowPath, at speed 2; the exit path is passed only as a
        // definition.
        Make.Set(flight, "m_enterFollowPath", Follow(go, enter, 2f));
        Make.Set(flight, "m_exitPathDefinition", exit);
        Make.Set(flight, "m_itemPrefab", Prefabs.WeaponItem);
        Make.Set(flight, "m_enemyAppearType", E_ENEMY_APPEAR_TYPE.CAMERA_AT_TOP);
        Make.Set(flight, "m_moveDownSpeed", -1f);

        // Aimed at the player, with bullet speed 0.05, an interval of 1.5 and a 0.5 delay before
        // the first shot.
        FireController fire = Fire(go, "Fire", ENEMY_BULLET, 0.05f, 1.5f);
        fire.eTargetType = E_BULLET_TARGETTYPE.PlayerObject;
        fire.bulletStartDelay = 0.5f;
    }

    /// <summary>
    /// A turret: it fires rings and drifts down with the map once awake.
    /// </summary>
    private static void Turret(GameObject map)
    {
        // The turret stands right of centre at (1.5,12), above the flight.
        GameObject go = Enemy(map, "Turret", 1.5f, 12f, "Enemy/Turret");
        TurretController turret = go.AddComponent<TurretController>();
        Make.Set(turret, "m_hp", 5);
        Make.Set(turret, "m_enemyAppearType", E_ENEMY_APPEAR_TYPE.CAMERA_AT_TOP);
        Make.Set(turret, "m_moveDownSpeed", -1f);

        // The Rot360 target type with bulletFireCount 8 fires a ring of eight bullets.
        FireController fire = Fire(go, "Fire", ENEMY_BULLET, 0.04f, 2f);
        fire.eTargetType = E_BULLET_TARGETTYPE.Rot360;
        fire.bulletFireCount = 8;
    }

    /// <summary>
    /// The boss: its path, its effect groups and one AI action for each event code.
    /// </summary>
    private static BossController Boss(GameObject map, int stage)
    {
        // The path starts where the boss stands, (0,19), and ends two units lower. The same
        // definition is followed on entry and also given to BossController as
        // m_attackPathDefinition.
        PathDefinition path = Path(map, "BossPath", new Vector2(0f, 19f), new Vector2(0f, 17f));

        // The root has no art; the picture is a child named Image, from Enemy/Boss1 to Enemy/Boss5
        // by stage.
        GameObject go = Enemy(map, "Boss", 0f, 19f, null);
        Make.Sprite(Make.Child(go, "Image"), "Enemy/Boss" + stage);
        Follow(go, path, 2f);
        BossController boss = go.AddComponent<BossController>();
        Make.Set(boss, "m_hp", 20);
        Make.Set(boss, "m_enemyAppearType", E_ENEMY_APPEAR_TYPE.CAMERA_AT_TOP);
        Make.Set(boss, "m_attackPathDefinition", path);

        GameObject fx = Make.Child(go, "FX");
        // Four groups keyed by code. Only Default's part starts active, Dead's part carries the
        // FX/BossDead art, and Ending has two parts, Black and White.
        Effects(go,
            Group("Default", Part(fx, "Default", null, true)),
            Group("Damage", Part(fx, "Damage", null, false)),
            Group("Dead", Part(fx, "Dead", "FX/BossDead", false)),
            Group("Ending", Part(fx, "Black", null, false), Part(fx, "White", null, false)));

        // ai and boss.aiCtr are the same component. Each action is a child of AIAction, named
        // after its event code.
        EnemyAIController ai = go.AddComponent<EnemyAIController>();
        boss.aiCtr = ai;
        GameObject actions = Make.Child(go, "AIAction");
        // WakeUp moves from the boss's own position two units down at speed 2; its Fire child
        // stays empty.
        Action(actions, "WakeUp", 2f, new Vector2(0f, 0f), new Vector2(0f, -2f));
        // Default sweeps from two units below to the left, then the right, then back to centre. It
        // fires aimed shots at speed 0.05 every 1.
        GameObject normal = Action(actions, "Default", 1f, new Vector2(0f, -2f), new Vector2(-1.5f, -2f), new Vector2(1.5f, -2f), new Vector2(0f, -2f));
        Fire(normal.transform.Find("Fire").gameObject, "Aimed", BOSS_BULLET, 0.05f, 1f).eTargetType = E_BULLET_TARGETTYPE.PlayerObject;
        // HP<70 swings the other way at speed 1.5, one unit higher at the sides, and adds a ring
        // of eight every 1.5.
        GameObject hp70 = Action(actions, "HP<70", 1.5f, new Vector2(0f, -2f), new Vector2(1.5f, -1.5f), new Vector2(-1.5f, -1.5f), new Vector2(0f, -2f));
        Ring(hp70, 8, 1.5f);
        // HP<30 moves at speed 2, with a ring of twelve every 1 and faster aimed shots, at speed
        // 0.06 every 0.8.
        GameObject hp30 = Action(actions, "HP<30", 2f, new Vector2(0f, -2f), new Vector2(-1.5f, -1f), new Vector2(1.5f, -1f), new Vector2(0f, -2f));
        Ring(hp30, 12, 1f);
        Fire(hp30.transform.Find("Fire").gameObject, "Aimed", BOSS_BULLET, 0.06f, 0.8f).eTargetType = E_BULLET_TARGETTYPE.PlayerObject;
        // With no points, Dead gets no MovePath child, only the empty Fire.
        Action(actions, "Dead", 0f);
        return boss;
    }

    /// <summary>
    /// The player's ship, inactive until the stage is ready: two weapons and its effect groups.
    /// </summary>
    private static void Player()
    {
        GameObject go = new GameObject("Player");
        // The ship is tagged with Definition.PLAYER_TAG, starts three units below centre and has a
        // 0.5 by 0.5 box collider.
        go.tag = Definition.PLAYER_TAG;
        go.transform.position = new Vector3(0f, -3f, 0f);
        Make.Sprite(go, "Player/Ship");
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);

        GameObject weaponA = Make.Child(go, "WeaponA");
        PlayerWeaponController a = weaponA.AddComponent<PlayerWeaponController>();
        // Weapon A fires one bullet every 0.2. Weapon S fires three every 0.15, with the side ones
        // turned 10 and -10 through m_addRotate.
        Make.Set(a, "m_weaponType", E_WEAPON_TYPE.WEAPON_TYPE_A);
        Fire(weaponA, "Fire", PLAYER_BULLET, 0.2f, 0.2f);

        GameObject weaponS = Make.Child(go, "WeaponS");
        PlayerWeaponController s = weaponS.AddComponent<PlayerWeaponController>();
        Make.Set(s, "m_weaponType", E_WEAPON_TYPE.WEAPON_TYPE_S);
        Make.Set(Fire(weaponS, "FireLeft", PLAYER_BULLET, 0.2f, 0.15f), "m_addRotate", 10f);
        Fire(weaponS, "FireCenter", PLAYER_BULLET, 0.2f, 0.15f);
        Make.Set(Fire(weaponS, "FireRight", PLAYER_BULLET, 0.2f, 0.15f), "m_addRotate", -10f);

        GameObject fx = Make.Child(go, "FX");
        Effects(go,
            Group("Attacked", Part(fx, "Attacked", null, false)),
            Group("Dead", Part(fx, "Dead", "FX/PlayerDead", false)),
            Group("DeadWaiting", Part(fx, "DeadWaiting", null, false)),
            Group("WeaponChange", Part(fx, "WeaponChange", null, false)));

        PlayerController player = go.AddComponent<PlayerController>();
        // The weapon list holds A then S. The effect list is a new copy, so PlayerController does
        // not share the list object that Prefabs fills.
        Make.Set(player, "m_weaponControllerList", new List<PlayerWeaponController> { a, s });
        Make.Set(player, "m_weaponType", E_WEAPON_TYPE.WEAPON_TYPE_A);
        Make.Set(player, "m_effectPrefabs", new List<GameObject>(Prefabs.WeaponChangeEffects));
        // The ship is deactivated only after every part is added. While it is inactive, Active in
        // Program skips all of its components.
        go.SetActive(false);
    }

    private static GameObject Enemy(GameObject map, string name, float x, float y, string art)
    {
        GameObject go = Make.Child(map, name, x, y);
        // Every enemy root carries ENEMY_TAG. A null art leaves the root without a renderer, as
        // for the boss.
        go.tag = Definition.ENEMY_TAG;
        if (art != null)
        {
            Make.Sprite(go, art);
        }
        return go;
    }

    private static PathDefinition Path(GameObject parent, string name, params Vector2[] points)
    {
        GameObject go = Make.Child(parent, name);
        for (int i = 0; i < points.Length; i++)
        {
            // The points become children P0, P1 and so on at local positions, so they are relative
            // to the path object. The PathDefinition is added only after its points exist.
            Make.Child(go, "P" + i, points[i].x, points[i].y);
        }
        return go.AddComponent<PathDefinition>();
    }

    private static FollowPath Follow(GameObject go, PathDefinition path, float speed)
    {
        FollowPath follow = go.AddComponent<FollowPath>();
        Make.Set(follow, "m_pathDefinition", path);
        Make.Set(follow, "m_moveSpeed", speed);
        return follow;
    }

    private static FireController Fire(GameObject parent, string name, int bulletId, float speed, float interval)
    {
        FireController fire = Make.Child(parent, name).AddComponent<FireController>();
        // Direction is the default target type, and callers change it afterwards. speed goes into
        // bulletMoveSpeed and interval into m_intervalFire.
        fire.eTargetType = E_BULLET_TARGETTYPE.Direction;
        fire.bulletMoveSpeed = speed;
        Make.Set(fire, "m_bulletID", bulletId);
        Make.Set(fire, "m_intervalFire", interval);
        return fire;
    }

    private static void Ring(GameObject action, int count, float interval)
    {
        // The action's Fire child is found by name, so this needs an object built by Action; the
        // ring's bullet speed is fixed at 0.04.
        FireController ring = Fire(action.transform.Find("Fire").gameObject, "Ring", BOSS_BULLET, 0.04f, interval);
        ring.eTargetType = E_BULLET_TARGETTYPE.Rot360;
        ring.bulletFireCount = count;
    }

    /// <summary>
    /// An AI action for one event code: its move path (relative to the boss) and its fire parent.
    /// </summary>
    private static GameObject Action(GameObject parent, string eventCode, float moveSpeed, params Vector2[] points)
    {
        GameObject go = Make.Child(parent, eventCode);
        EnemyAIActionObject action = go.AddComponent<EnemyAIActionObject>();
        action.info.name = eventCode;
        action.info.eventCode = eventCode;
        action.initParams.moveSpeed = moveSpeed;
        // With no points, no path is made, as for Dead.
        if (points.Length > 0)
        {
            Path(go, "MovePath", points);
        }
        // Every action gets an empty Fire child, because Ring and Boss find it by name.
        Make.Child(go, "Fire");
        return go;
    }

    private static void Effects(GameObject go, params EffectControllerObjectStruct[] groups)
    {
        // The groups are copied into a new list on a fresh TKEffectController added to the object.
        go.AddComponent<TKEffectController>().effectObjectList = new List<EffectControllerObjectStruct>(groups);
    }

    private static EffectControllerObjectStruct Group(string code, params GameObject[] parts)
    {
        return new EffectControllerObjectStruct { code = code, effectObjectList = new List<GameObject>(parts) };
    }

    /// <summary>
    /// An effect part: it plays for a second from when it is shown.
    /// </summary>
    private static GameObject Part(GameObject parent, string name, string art, bool active)
    {
        GameObject go = Make.Child(parent, name);
        if (art != null)
        {
            Make.Sprite(go, art);
        }
        // SetActive comes after the animator and art are added, so a part built inactive is
        // complete before it is hidden.
        Make.Animator(go, "PLAY", ("PLAY", 1f, null));
        go.SetActive(active);
        return go;
    }
}

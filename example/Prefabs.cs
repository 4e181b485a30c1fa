using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs: those the game loads from Resources (bullets, the portal effect, the UIs) are
/// registered at their paths; the others are kept here for the scenes that refer to them.
/// </summary>
public static class Prefabs
{
    public static GameObject BulletExplosion;
    public static GameObject FlightExplosion;
    public static GameObject WeaponItem;
    public static GameObject AlbumSlot;
    public static List<GameObject> WeaponChangeEffects = new List<GameObject>();

    public static void RegisterAll()
    {
        Register("Bullet/PlayerBullet", () => Bullet("PlayerBullet"));
        Register("Bullet/EnemyBullet", () => Bullet("EnemyBullet"));
        BulletExplosion = Register("FX/BulletExplosion", () => Effect("BulletExplosion"));
        FlightExplosion = Register("FX/FlightExplosion", () => Effect("FlightExplosion"));
        Register("FX/Fx_Potal", Portal);
        // PlayerController reads this list by E_WEAPON_TYPE value: one for every type.
        foreach (E_WEAPON_TYPE type in Enum.GetValues(typeof(E_WEAPON_TYPE)))
        {
            WeaponChangeEffects.Add(Register("FX/WeaponChange_" + type, () => Effect("WeaponChange_" + type)));
        }
        WeaponItem = Register("Item/WeaponItem", Item);
        AlbumSlot = Register("UI/AlbumThumbnailSlot", Slot);
        UIPrefabs.Register();

        // The music and sounds, as files in Resources: the game also loads them untyped.
        foreach (E_SOUND_NAME sound in Enum.GetValues(typeof(E_SOUND_NAME)))
        {
            if (sound != E_SOUND_NAME.NONE)
            {
                AudioClip clip = new AudioClip();
                clip.name = sound.ToString();
                EngineHost.RegisterAsset(Definition.BGM_PATH + "/" + sound, clip);
            }
        }
    }

    public static GameObject Register(string path, Func<GameObject> build)
    {
        GameObject prefab = EngineHost.BuildPrefab(build);
        EngineHost.RegisterAsset(path, prefab);
        return prefab;
    }

    /// <summary>
    /// A pooled bullet; its picture is a child, so that it can turn on its own.
    /// </summary>
    private static GameObject Bullet(string name)
    {
        GameObject root = new GameObject(name, typeof(BulletController));
        Make.Sprite(Make.Child(root, "Image"), "Bullet/" + name);
        return root;
    }

    /// <summary>
    /// An explosion or weapon-change effect: TO_PLAY plays it, and its end removes it.
    /// </summary>
    private static GameObject Effect(string name)
    {
        GameObject root = new GameObject(name, typeof(EffectController));
        Make.Sprite(root, "FX/" + name);
        Make.Animator(root, null, ("TO_PLAY", 0.5f, "OnFinishExplosion"));
        return root;
    }

    private static GameObject Portal()
    {
        GameObject root = new GameObject("Fx_Potal");
        Make.Sprite(root, "FX/Fx_Potal");
        Make.Animator(root, "PLAY", ("PLAY", 1f, null));
        return root;
    }

    /// <summary>
    /// The weapon item an enemy drops: it drifts down with the map and gives weapon S.
    /// </summary>
    private static GameObject Item()
    {
        GameObject root = new GameObject("WeaponItem");
        WeaponItemController item = root.AddComponent<WeaponItemController>();
        Make.Set(item, "m_moveDownSpeed", -1f);
        Make.Set(item, "m_weaponType", E_WEAPON_TYPE.WEAPON_TYPE_S);
        Make.Sprite(root, "Item/WeaponItem");
        return root;
    }

    /// <summary>
    /// An album slot: its thumbnail shows the lock image until the album is opened.
    /// </summary>
    private static GameObject Slot()
    {
        GameObject root = new GameObject("AlbumThumbnailSlot");
        AlbumThumbnailSlot slot = root.AddComponent<AlbumThumbnailSlot>();
        Make.Animator(root, null, ("TO_OPEN", 0.2f, null), ("TO_CLOSE", 0.2f, null));
        Make.Set(slot, "m_thumbnailImage", Make.Image(root, "Thumbnail", "Album/Lock"));
        return root;
    }
}

using System;

namespace GarvaNo
{
    /// <summary>
    /// Where the player is in the game's screens. Start is first, so a new UI starts there.
    /// </summary>
    public enum FlowStateEnum
    {
        Start,
        Loading,
        InMainMenu,
        ChosingDefCha,
        InRealmDefMode,
        ChosingAttCha,
        InRealmAttMode,
        InViewRealmMode
    }

    /// <summary>
    /// State of a RealmEngine. Unintialised is first, so a new engine starts there.
    /// </summary>
    public enum RealmEngineStateEnum
    {
        Unintialised,
        Started,
        Paused,
        Stopped,
        Completed
    }

    /// <summary>
    /// State of a spawn manager. Stopped is first, so a new manager is not spawning.
    /// </summary>
    public enum SpawnStateEnum
    {
        Stopped,
        Started,
        Completed
    }

    /// <summary>
    /// One bit per tutorial, so the player keeps the displayed ones as a bit set saved as a uint.
    /// The bits are saved with the player: never renumber them.
    /// </summary>
    [Flags]
    public enum TutorialEnum : uint
    {
        Welcome = 1,
        Explore = 2,
        Monsters = 4,
        Attack = 8,
        Towers = 16,
        Realms = 32,
        Inventory = 64,
        DefendDetails = 128,
        DefendDetails2 = 256,
        AttackDetails = 512
    }

    /// <summary>
    /// A monster type may be in several categories. A monster without Air is a ground unit.
    /// </summary>
    [Flags]
    public enum MonsterCategoriesEnum
    {
        None = 0,
        Air = 1,
        Huge = 2,
        Mass = 4
    }

    /// <summary>
    /// What a tower can hit. None is for towers that deal no damage (the crystal towers).
    /// </summary>
    public enum DamageType
    {
        None,
        Ground,
        Air,
        GroundAndAir
    }

    /// <summary>
    /// Size of a monster's health bar. Small is first, so a monster type that sets none gets it.
    /// </summary>
    public enum HBSize
    {
        Small,
        Medium,
        Big
    }

    /// <summary>
    /// Life of a special monster's action button: it grows in, can be clicked, recharges after a
    /// click and shrinks out when its monsters are gone.
    /// </summary>
    public enum SpecialMonsterListItemStatusEnum
    {
        None,
        Appearing,
        Enabled,
        Recharging,
        Disappearing
    }
}

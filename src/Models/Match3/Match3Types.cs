namespace Assets.Core.Models.Match3
{
    /// <summary>The kind of battle (PvE, PvP, replay) and the kind of game that the tuner sets (step games by default).</summary>
    public enum GameTypes
    {
        Steps,
        PvEBattle,
        PvpBattle,
        ReplayBattle,
        Time,
        DropDown,
        FindChest
    }

    public enum ActionType
    {
        None,
        Move,
        Teleport,
        Create,
        Destroy,
        GetDamage,
        CreateEffect,
        DestroyEffect,
        Preparing,
        Interaction,
        Booster
    }

    /// <summary>Where a linked cell lies; a straight fall comes from Up.</summary>
    public enum LinkDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}

namespace Assets.game.match3.model.skinnerBox.chains
{
    /// <summary>
    /// The sixteen swaps that make a line at a cell (CellTo): where the two partners stand and where
    /// the moving piece comes from.
    /// </summary>
    public enum AvailableChainType
    {
        MidleHDown,
        MidleHUp,
        MidleVLeft,
        MidleVRight,
        UpTwoLeft,
        UpTwoRight,
        DownTwoRight,
        DownTwoLeft,
        LeftTwoDown,
        LeftTwoUp,
        RightTwoDown,
        RightTwoUp,
        UpTwoDown,
        DownTwoUp,
        RightTwoLeft,
        LeftTwoRight
    }
}

namespace Selteza.Udt.Boundaries
{
    /// <summary>
    /// Used to indicate where to place (anchor) the narration boundaries
    /// relative to a specific debate position.
    /// </summary>
    public enum DepthAnchorTypes
    {
        /// <summary>
        /// Middle is 0, so an unset anchor is centred.
        /// </summary>
        Middle,
        Left,
        Right
    }
}

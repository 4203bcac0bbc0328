namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// The kind of a favourites tree node, kept in its column 0: a list, its TV or Radio subset, or
    /// a channel in one of them.
    /// </summary>
    public enum FAVListItemType
    {
        List, TV, Radio, TVChannel, RadioChannel
    }
}

namespace UI
{
    public enum UIViewType
    {
        Hud,
        Quest,
        City,
        Store,
        Settings,
        WorldMap,
        FirstTimeItem
    }
}

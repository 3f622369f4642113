namespace MonoEngine
{
    /// <summary>
    /// Page-switch animations: close the page on top, re-show the page shrunk beneath it. No
    /// page in this game registers with it, and its only caller (CellWar.Ranking) is never
    /// created, so there is no page for these calls to animate.
    /// </summary>
    public static class SwitchViewAniTool
    {
        public static void ClosePerAni()
        {
        }

        public static void ReShowShrAni()
        {
        }
    }
}

namespace CellWar
{
    /// <summary>
    /// Win is 0, so an unset result reads as Win.
    /// </summary>
    public enum GameResultType
    {
        //胜利
        Win,
        //失败
        Lost,
        //平局
        Tie,
    }
}

/// <summary>
/// The three suits, numbered as gameSaves.currentPlayer.
/// </summary>
public enum Player
{
    Player1 = 0,
    Player2 = 1,
    Player3 = 2
}

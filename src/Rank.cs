/// <summary>
/// The player's rank, kept in PlayerData.
/// </summary>
public enum Rank {
    Recruit
}

/// <summary>
/// The four kinds of round, used by MenuInGame for results and score submission.
/// </summary>
public enum PlayMode {
    Single,
    Multiplayer,
    Apple,
    Bottle
}

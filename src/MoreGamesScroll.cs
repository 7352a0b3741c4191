using UnityEngine;

/// <summary>
/// The scrolling list of games in the more-games scene.
/// </summary>
public class MoreGamesScroll : MonoBehaviour {
}

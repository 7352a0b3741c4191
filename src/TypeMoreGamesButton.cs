/*
 * Lists more-games button kinds. Unknown is zero, so an unset field defaults to it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ArabicSupport;

public enum TypeMoreGamesButton
{
    Unknown = 0,
    DestroyAndShowFullscreenAd,
    AddedStandartMoreGamesScrollScene,
    RandomMiniButton,
    AddedOnlyScrollScene
}

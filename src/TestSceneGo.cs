/*
 * Names two test scenes, with default values 0 and 1.
 */
using UnityEngine;
using DG.Tweening;
using MThemesData;
using ArabicSupport;

public enum TestSceneGo
{
			TestMoreGames,
			TestMoreGames2
}

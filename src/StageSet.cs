/*
 * Asset data for one set of stages: its stage list, skins with a repeat count, free flag, naming,
 * language and analytics keys, difficulty, and two theme colors defaulting to white.
 */
using System.Collections.Generic;
using UnityEngine;

public enum StageSetDifficulty : int
{
    Normal = 0,
    Hard = 1,
}

public class StageSet : ScriptableObject
{
    public int skinRepeatCount = 1;
    public List<StageAsset> stages;
    public List<StageSkin> skins;
    public bool isFree;

    public string key;
    public string shownName;
    public string languageKey;
    public string analyticsKey;
    public StageSetDifficulty difficulty;

    public Color ThemeUILeftColor = Color.white;
    public Color ThemeUIRightColor = Color.white;
}

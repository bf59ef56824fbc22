/*
 * Identifiers for sound effects and prefabs; each enum's final Size member equals the number of
 * entries before it.
 */
using UnityEngine;

public enum SFXID
{
    Size,
}

public enum PrefabID
{
    GameAnalogStick,
    GameWheel,
    GameHPbar,
    GameTimeText,
    GameArrow,

    LeftCurtain,
    RightCurtain,

    TitleScene,
    SettingsScene,
    GameScene,
    CalibrationScene,

    Hamster,

	CreditsScene,

    Tutorial,

    Size
}

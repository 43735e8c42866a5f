/*
 * Names the interface sounds, in-game sound effects and background music choices as fixed
 * integers; BGMType.None is zero, the default for an unset value.
 */
namespace Alnetix.Sound
{
    enum UISoundEffect
    {
        HoverOn = 0,
        HoverOff = 1,
        Click = 2,
        ToggledOn = 3,
        ToggledOff = 4,
        Accept = 5,
        Cancel = 6,
        ProfileSelected = 7,
        ScreenShown = 8,
        ScreenHidden = 9
    }

    enum GameSoundEffect
    {
        BulletHit = 0,
        ChargePickedUp = 1,
        EnemyDeath = 2,
        PrimitivePickedUp = 3,
        Boost = 4
    }

    enum BGMType
    {
        None = 0,
        MainMenu = 1,
        Game = 2
    }
}

/// <summary>
/// The game's sounds, in the order of GDK_SFXController's clip list.
/// </summary>
public enum SoundType
{
    ButtonPressed,
    Hit,
    LevelComplete,
    LevelFailed,
    GamePlayMusic
}

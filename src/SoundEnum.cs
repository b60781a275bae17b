/// <summary>
/// Short sounds; each member names its clip under Resources/sound.
/// </summary>
public enum SoundEnum
{
    button_down,
    进去,
    开关切换驾驶舱1,
    音效0,
}

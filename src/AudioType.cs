/// <summary>
/// 音效类型，名字即 Resources/Audio 下的文件名
/// </summary>
public enum AudioType
{
    Bgm,
    Ball,
    Bomb,
    Ray,
    Shoot,
    Victory,
    LevelUp,
    Click,
    Use,
    Auto
}

public enum eAudioState
{
    Loading,
    Wait,
    Play,
    FadeIn,
    FadeOut,
    Stop,
    Loop,
    Finish,
}

public enum eAudioType
{
    None,
    Music,
    Sound,
}

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum OutputIcon
    {
        RedStop,
        RedCross,
        YellowExclamation,
        InfoBalloon,
        None,
        Debug
    }
}

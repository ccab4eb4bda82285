namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Stop, Warning, Check and Information are aliases with the values of the first four members,
    /// so each alias compares equal to its counterpart.
    /// </summary>
    public enum OutputIcon
    {
        RedStop,
        RedCross,
        YellowExclamation,
        InfoBalloon,
        None,
        Debug,
        // The names part 002 uses (per log category: Fatal, Error, Warning, Message)
        Stop = RedStop, Warning = RedCross, Check = YellowExclamation, Information = InfoBalloon
    }
}

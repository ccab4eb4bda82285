namespace DRAVEVIO.PCM.Data.Events
{
    /// <summary>
    /// This handler must be implemented and registerd in the master data server to receive 
    /// notifications about rename events after a transaction has been commited.
    /// </summary>
    /// <param name="e">Renamed post event arguments</param>
    public delegate void ProjectRenamedPostEventHandler(ProjectRenamedPostEventArgs e);

    /// <summary>
    /// This handler must be implemented and registerd in the master data server to receive 
    /// notifications about rename events before a transaction has been commited.
    /// </summary>
    /// <param name="e">Renamed pre event arguments</param>
    public delegate void ProjectRenamedPreEventHandler(ProjectRenamedPreEventArgs e);
}

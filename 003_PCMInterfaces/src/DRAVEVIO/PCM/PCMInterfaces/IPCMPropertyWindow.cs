namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Each pane is obtained per tool.
    /// </summary>
    public interface IPCMPropertyWindow
    {
        /// <summary>
        /// Add a property page for a tool
        /// </summary>
        /// <param name="tool">Tool to add property page for</param>
        IPCMPropertyPane GetToolPropertyPane(IPCMTool tool);
        void Refresh();
        void Show();
    }
}

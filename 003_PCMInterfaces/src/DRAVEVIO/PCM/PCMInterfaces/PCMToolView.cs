/*
 * Ways a tool is shown, where the default 0 is ModalWindow and NonLaunchableModelessWindow is 4.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum PCMToolView
    {
      ModalWindow,
      ModelessWindow,
      TabbedPage,
      None,
      NonLaunchableModelessWindow
    }
}

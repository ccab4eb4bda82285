/*
 * Creates output panes through five overloads with an optional name, column headers and icon, and
 * removes a pane that AddPane returned.
 */
using System.Drawing;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMOutputWindow
    {
        IOutputPane AddPane();
        IOutputPane AddPane(string name);
        IOutputPane AddPane(string name, Image icon);
        IOutputPane AddPane(string name, PCMColumnHeader[] columns);
        IOutputPane AddPane(string name, PCMColumnHeader[] columns, Image icon);
        void RemovePane(IOutputPane pane);
    }
}

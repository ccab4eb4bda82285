/*
 * Click callback that gives a tag object and a row index.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public delegate void PCMOutputPaneClickEventHandler(object tag, int rowIndex);
}

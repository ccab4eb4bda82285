/*
 * Four tool categories, with ObjectTool as 0 and therefore the default.
 */
namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum PCMToolType
    {
        ObjectTool,
        SystemTool,
        GenericObjectTool,
        ServiceTool
    }
}

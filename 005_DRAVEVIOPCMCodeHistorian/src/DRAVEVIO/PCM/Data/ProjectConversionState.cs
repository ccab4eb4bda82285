/*
 * Lists the stages and failure outcomes of a project conversion.
 */
namespace DRAVEVIO.PCM.Data
{
    public enum ProjectConversionState
    {
        Init,
        Started,
        ToolConversionFailed,
        PdsConversionFailed,
        PdsConversionFinished,
        ProjectBroken,
        Finished
    }
}

namespace DRAVEVIO.SCLTool.Core.Interfaces
{
    /// <summary>
    /// Hands out the SCL generator of one kind of SCL file
    /// </summary>
    public interface ISCLFactory
    {
        ISCLGenerate GetSCLGenerate();
    }
}

using System.IO;
using System.Reflection;

namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Folder of the SCL Tool, where its data files lie
    /// </summary>
    public class CurrentAssembly
    {
        public string GetCurrentAssemblyPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}

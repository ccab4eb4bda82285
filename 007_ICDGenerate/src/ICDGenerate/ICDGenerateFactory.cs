/*
 * Supplies an ISCLGenerate by building a fresh LoadSCLData with its SCLGenerateType flag set to
 * false.
 */
using DRAVEVIO.SCLTool.Core.Interfaces;
using DRAVEVIO.SCLTool.SCLGenerate;

namespace DRAVEVIO.SCLTool.ICDGenerate
{
    public class ICDGenerateFactory : ISCLFactory
    {
        public ICDGenerateFactory()
        {

        }

        #region ISCLFactory Membri di

        public ISCLGenerate GetSCLGenerate()
        {
            // Each call creates a new instance rather than reusing one.
            LoadSCLData lLoadSCLData = new LoadSCLData();
            lLoadSCLData.SCLGenerateType = false;
            return lLoadSCLData;
        }
        #endregion

    }
}

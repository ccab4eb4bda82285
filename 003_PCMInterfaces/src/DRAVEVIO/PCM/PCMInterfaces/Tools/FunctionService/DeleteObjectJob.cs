/*
 * Describes a request to delete the object with a given NSO Guid from a structure, optionally with
 * a caption and an object type. If ObjectType is not given, reading it later goes through the
 * navigator, which throws once the object is gone.
 */
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	public class DeleteObjectJob : FunctionServiceJob
	{
        public DeleteObjectJob(System.Guid nso, DataStructureType structure)
			: base(nso)
		{
            this.Structure = structure; 
		}

        public DeleteObjectJob(System.Guid nso, DataStructureType structure, string caption)
			: base(nso)
		{
            this.Structure = structure;
			Caption = caption;
		}

        public DeleteObjectJob(System.Guid nso, DataStructureObjectType objectType, DataStructureType structure, string caption)
			: base(nso)
		{
			this.ObjectType = objectType;
            this.Structure = structure; 
			Caption = caption;
		}
	}
}

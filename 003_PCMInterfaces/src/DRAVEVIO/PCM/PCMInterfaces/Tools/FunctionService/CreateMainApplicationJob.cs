/*
 * Describes a request to create an IEC61850 main application under a parent IED. The constructor
 * fixes ObjectType and Structure, so reading those two never needs the navigator lookup. It also
 * stores the caption.
 */
using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	public class CreateMainApplicationJob: FunctionServiceJob
	{
		private Guid m_parentIedNso = Guid.Empty;

		public CreateMainApplicationJob(Guid parentIedNso, Guid nso, string caption)
			: base(nso)
		{
			m_parentIedNso = parentIedNso;
            ObjectType = DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.IEC61850MainApplication;
            Structure = DRAVEVIO.PCM.Data.EnumTypes.DataStructureType.IEC61850;
			Caption = caption;
		}

		public Guid ParentIedNso
		{
			get { return m_parentIedNso; }
			protected set { m_parentIedNso = value; }
		}
	}
}

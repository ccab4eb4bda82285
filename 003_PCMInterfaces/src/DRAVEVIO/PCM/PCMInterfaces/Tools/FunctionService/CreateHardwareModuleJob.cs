using System;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	/// <summary>
	/// This class is used to create a GenericHardwareModule object in Structures dialog level.
	/// </summary>
	public class CreateHardwareModuleJob : FunctionServiceJob
	{
		private string m_typeId = "";
		private string m_typeRevision = "";
        private System.Guid m_parentIedNso = System.Guid.Empty;

		/// <summary>
		/// CreateHardwareModuleJob is used to create a new hardware module object. All the 
		/// parameters (like module Id and Revision) are passed through this
		/// constructor.
		/// </summary>
		/// <param name="typeId">Unique identification of the 
		/// function for example "BOC01".</param>
		/// <param name="typeRevision">Revision of the function, for example "1.0".</param>
		/// <param name="parentIedNso">NSO Guid  of the  parent object to which the  new function object
		/// is to be assigned.</param>
		/// <param name="nso">Guid to be given to the new function object NSO.</param>
		public CreateHardwareModuleJob(string typeId, string typeRevision, System.Guid parentIedNso, System.Guid nso, string caption)
			: base(nso)
		{
			this.m_typeId = typeId;
			this.m_typeRevision = typeRevision;
            this.m_parentIedNso = parentIedNso;
            this.ObjectType = DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.IEC61850HardwareModule;
            this.Structure = DRAVEVIO.PCM.Data.EnumTypes.DataStructureType.IEC61850;
            this.Caption = caption;
		}

		public string TypeId
		{
			get { return m_typeId; }
			protected set { m_typeId = value; }
		}

		public string TypeRevision
		{
			get { return m_typeRevision; }
			protected set { m_typeRevision = value; }
		}

		public System.Guid ParentIedNso
		{
			get { return m_parentIedNso; }
			protected set { m_parentIedNso = value; }
		}
	}
}

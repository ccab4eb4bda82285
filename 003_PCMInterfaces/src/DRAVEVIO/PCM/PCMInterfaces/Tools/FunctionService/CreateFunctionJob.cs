using System;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.FunctionService
{
	/// <summary>
	/// This class is used to create a GenericFunction object in Structures dialog level.
	/// </summary>
	public class CreateFunctionJob : CreateObjectJob
	{
		private string m_functionTypeId;
		private string m_functionTypeRevision;
        private string m_structurePath;
        private bool m_isSystemFunction;
		private bool m_visible = true;
		private int m_instanceNumber = -1;

		/// <summary>
		/// This constructor is used only for backward compatibility!
		/// CreateFunctionJob is used to create a new function object. All the 
		/// parameters (like function Id and Revision) are passed through this
		/// constructor.
		/// </summary>
		/// <param name="functionTypeId">Unique identification of the 
		/// function for example "BOC01".</param>
		/// <param name="functionTypeRevision">Revision of the function, for example "1.0".</param>
		/// <param name="parentNso">NSO Guid  of the  parent object to which the  new function object
		/// is to be assigned.</param>
		/// <param name="nso">Guid to be given to the new function object NSO.</param>
		/// <param name="structurePath">Structure path defines the position of the function in the 
		/// structure path tree.</param>
		/// <param name="isSystemFunction">Defines is the function generic or specific.</param>
		/// <param name="visible">Defines is the function object visible (true) or hidden (false).</param>
		/// <param name="caption">Caption of the function.</param>
		[Obsolete("Use such a constructor which specifies InstanceNumber.")]
		public CreateFunctionJob(string functionTypeId, string functionTypeRevision, Guid parentNso, Guid nso,
			string structurePath, bool isSystemFunction, bool visible, string caption) :
            base(parentNso, nso, "GenericFunction", DataStructureType.IEC61850, caption)
		{
			this.m_functionTypeId = functionTypeId;
			this.m_functionTypeRevision = functionTypeRevision;
			this.m_visible = visible;
			this.m_structurePath = structurePath;
            this.m_isSystemFunction = isSystemFunction;
            this.ObjectType = DataStructureObjectType.GenericFunction;
		}

		/// <summary>
		/// CreateFunctionJob is used to create a new function object. All the 
		/// parameters (like function Id and Revision) are passed through this
		/// constructor.
		/// </summary>
		/// <param name="functionTypeId">Unique identification of the 
		/// function for example "BOC01".</param>
		/// <param name="functionTypeRevision">Revision of the function, for example "1.0".</param>
		/// <param name="parentNso">NSO Guid  of the  parent object to which the  new function object
		/// is to be assigned.</param>
		/// <param name="nso">Guid to be given to the new function object NSO.</param>
		/// <param name="structurePath">Structure path defines the position of the function in the 
		/// structure path tree.</param>
		/// <param name="isSystemFunction">Defines is the function generic or specific.</param>
		/// <param name="visible">Defines is the function object visible (true) or hidden (false).</param>
		/// <param name="caption">Caption of the function.</param>
		public CreateFunctionJob(string functionTypeId, string functionTypeRevision, Guid parentNso, Guid nso,
			string structurePath, int instanceNumber, bool isSystemFunction, bool visible, string caption) :
            base(parentNso, nso, "GenericFunction", DataStructureType.IEC61850, caption)
		{
			this.m_functionTypeId = functionTypeId;
			this.m_functionTypeRevision = functionTypeRevision;
			this.m_visible = visible;
			this.m_structurePath = structurePath;
            this.m_isSystemFunction = isSystemFunction;
			this.m_instanceNumber = instanceNumber;
			this.ObjectType = DataStructureObjectType.GenericFunction;
		}

		public string FunctionTypeId
		{
			get { return m_functionTypeId; }
			protected set { m_functionTypeId = value; }
		}

		public string FunctionTypeRevision
		{
			get { return m_functionTypeRevision;}
			protected set { m_functionTypeRevision = value;}
		}

		public string  StructurePath
		{
			get { return m_structurePath; }
			protected set { m_structurePath = value; }
        }
		
		public int InstanceNumber
		{
			get { return m_instanceNumber; } 
			protected set { m_instanceNumber = value; }
		}

		public bool Visible
		{
			get { return m_visible; }
			protected set { m_visible = value; }
        }

        public bool IsSystemFunction
        {
            get { return m_isSystemFunction; }
            protected set { m_isSystemFunction = value; }
        }
	}
}

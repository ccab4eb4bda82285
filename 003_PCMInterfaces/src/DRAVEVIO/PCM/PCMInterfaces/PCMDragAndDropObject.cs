using System;

namespace DRAVEVIO.PCM.PCMInterfaces
{
	/// <summary>
	/// Objects by this class will be transported by PCMDragAndDrop interface.
	/// It stores information about the structure, server and project 
	/// the dragged object was taken from.
	/// </summary>
	[Serializable]
	public class PCMDragAndDropObject
	{
		private DragAndDropObjectTypes type;
		private string name;
		private Guid guidValue;
		private string sourceStructureName;
		private string server;
		private string project;
		private object tag;

		public PCMDragAndDropObject(DragAndDropObjectTypes type, string name, Guid guidValue, string sourceStructureName,string server, string project, object tag)
		{
			this.type = type;
			this.name = name;
			this.guidValue = guidValue;
			this.sourceStructureName=sourceStructureName;
			this.server = server;
			this.project = project;
			this.tag = tag;
		}

		public DragAndDropObjectTypes Type
		{
			get{return type;}
		}

		public string Name
		{
			get{return name;}
		}

		public Guid GuidValue
		{
			get{return guidValue;}
		}

		public string SourceStructureName
		{
			get{return sourceStructureName;}
		}

		public string Server
		{
			get{return server;}
		}

		public string Project
		{
			get{return project;}
		}

		public object Tag
		{
			get {return tag;}
		}
	}
}

using System;


namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
	/// <summary>
	/// A PCMDocumentVerb may have subitems.
	/// This makes it possible to structure its menu items like:
	/// PCMDV_Product(file1.do)
	///   |--PCMDV_Standards(file2.do)
	/// </summary>
	[Serializable]
	public class PCMDocumentVerb
	{

		private int currentPage;
		private string documentLocation = "";
		private string menuText = "";
		private PCMDocumentVerbCollection pCMDocumentVerbs = new PCMDocumentVerbCollection();

		public PCMDocumentVerb()
		{
		}

		/// <summary>
		/// Create a new PCMDocumentVerb.
		/// </summary>
		public PCMDocumentVerb(string menuText, string documentLocation)
		{
			this.menuText = menuText;
			this.documentLocation = documentLocation;
		}

		public string MenuText
		{
			get{return menuText;}
			set{menuText=value;}
		}

		public string DocumentLocation
		{
			get{return documentLocation;}
			set{documentLocation=value;}
		}

		public PCMDocumentVerbCollection PCMDocumentVerbs
		{
			get{return pCMDocumentVerbs;}
		}

		public int CurrentPage
		{
			get{return currentPage;}
			set{currentPage=value;}
		}
	}
}

/*
 * An ArrayList whose int indexer is typed to PCMDocumentVerb; the other ArrayList members stay
 * untyped.
 */
using System;
using System.Collections;

namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
	/// <summary>
	/// Collection of PCMDocumentVerbs.
	/// </summary>
	[Serializable]
	public class PCMDocumentVerbCollection : ArrayList
	{
		/// <summary>
		/// The getter casts, so reading a slot that holds any other kind of object throws
		/// InvalidCastException.
		/// </summary>
		public PCMDocumentVerb this[int index]
		{
			get { return (PCMDocumentVerb)base[index]; }
			set { base[index] = value; }
		}

		public PCMDocumentVerbCollection()
		{
		}
	}
}

/*
 * Attribute that holds one append flag, set by its constructor. Yes returns that flag and No
 * returns its inverse.
 */
using System;
using System.Windows.Forms;


namespace DRAVEVIO.PCM.PCMInterfaces
{
	public class PCMPropertyAppendContent : System.Attribute
	{
		bool append;

		public PCMPropertyAppendContent(bool append)
		{
			this.append = append;
		}

		public bool Yes
		{
			get { return append; }
			set { append = true; }
		}

		public bool No
		{
			get { return !append; }
			set { append = false; }
		}
	}
}

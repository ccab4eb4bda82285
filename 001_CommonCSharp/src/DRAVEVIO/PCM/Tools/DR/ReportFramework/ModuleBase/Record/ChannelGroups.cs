using System;
using System.Collections;

namespace DRAVEVIO.PCM.Tools.DR.ReportFramework.ModuleBase.Record
{
	public class ChannelGroups : ArrayList
	{
		/// <summary>
		/// Typed view. An element that is not a string throws InvalidCastException on read.
		/// </summary>
		public new string	this[int index] 
		{
			get 
			{
				return (string)(((ArrayList)(this))[index]);
			}
			set 
			{
				((ArrayList)(this))[index] = value;
			}
		}

		#region Constructor
		public ChannelGroups()
		{
		}
		#endregion


		/// <summary>
		/// Adds a string to this collection.
		/// </summary>
		/// <param name="s">string to be added to this collection.</param>
		public void	Add(string s)
		{
			// base.Contains tests the whole string. The comma-splitting Contains below is not used
			// here, so a name containing a comma is still matched exactly.
			if (!base.Contains(s))
				base.Add(s);
		}


		/// <summary>
		/// Returns true if all members in groups exist in this collection
		/// </summary>
		/// <param name="groups">Comma separated list of groups.</param>
		/// <returns>true if every group is contained; otherwise false.</returns>
		public bool Contains(string groups)
		{
			// Entries are not trimmed, so "A, B" looks for " B". An empty string yields a single
			// empty entry. A null argument throws.
			string[] gps = groups.Split(new char[] {','});
			foreach(string gp in gps)
			{
				if (!base.Contains(gp))
					return false;
			}
			return true;
		}
	}
}

namespace DRAVEVIO.PCM.Data.EnumTypes
{
	/// <summary>
	/// Determines whether the transaction is complete (committed or rolled back) so that the value can be transferred to other 
    /// resource managers participating in the transaction.From the EMS
	/// </summary>
	public enum TransactionState
	{
		/// <summary>
		/// Dont presume that an abort or commit has been successfully called
		/// </summary>
		INACTIVE = 0,
		/// <summary>
        /// The <see cref="System.EnterpriseServices.ContextUtil.SetComplete"/> or <see cref="System.EnterpriseServices.ContextUtil.SetAbort"/>
        /// have been successfully called together with <see cref="System.EnterpriseServices.ContextUtil.ContextId"/>
        /// Ready for a commit or abort
		/// </summary>
		ACTIVE = 1
	}
}

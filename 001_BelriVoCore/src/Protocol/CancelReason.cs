namespace BelriVo.Core.Protocol {
	/// <summary>
	/// Values have the implicit numbers 0 to 4 in declaration order, so insert new reasons only at
	/// the end if the numbers are persisted or compared.
	/// </summary>
	public enum CancelReason
	{
		/// <summary>
		/// Internal periodic checker determines 
		/// that it can't keep going anymore.
		/// </summary>
		CHECK,

		/// <summary>
		/// Some component calls API to cancel.
		/// </summary>
		API,

		/// <summary>
		/// New task is enqueued, preempt new task.
		/// </summary>
		NEW_TASK,

		/// <summary>
		/// The situation that it's impossible to perform is determined.
		/// The situation can be occurred with pre-existing implementation, 
		/// but could not be defined as any kind of ERROR.
		/// </summary>
		OUT_OF_RANGE,

		/// <summary>
		/// some error.
		/// </summary>
		EXCEPTION
	}
}

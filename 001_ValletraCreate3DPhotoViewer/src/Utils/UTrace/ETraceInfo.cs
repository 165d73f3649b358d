namespace Valletra.Create3DPhotoViewer.Utils.UTrace
{
	// Controls the elements of information that are appended to the header of each trace.
	// Values can be combined using the bitwise Or operator.
	public enum ETraceInfo
	{
		/// <summary>
		/// Flags: each value is one bit, so they combine with Or.
		/// </summary>
		eTraceInfoNone = 0,
		eTraceInfoUser = 1,		// append user name to trace header
		eTraceInfoMachine = 2,		// append machine name to trace header
		eTraceInfoLine = 4,		// append line number to trace header
		eTraceInfoFile = 8,		// append module file name to trace header
		/// <summary>
		/// 16 is not used; 32 is the next flag.
		/// </summary>
		eTraceInfoMethod = 32,		// append method to trace header
		// Convenience values for combinations of above
		eTraceInfoLineFile = eTraceInfoLine | eTraceInfoFile,
		/// <summary>
		/// Method, line and file, value 44.
		/// </summary>
		eTraceInfoMethodLineFile = eTraceInfoMethod | eTraceInfoLine | eTraceInfoFile
	}
}

namespace CoolPrintPreview
{
	/// <summary>
	/// ZoomMode Enumeration
	/// </summary>
	internal enum ZoomMode
	{
		/// <summary>
		/// Actual size
		/// </summary>
		ActualSize = 0,
		/// <summary>
		/// Full page
		/// </summary>
		FullPage,
		/// <summary>
		/// Page width
		/// </summary>
		PageWidth,
		/// <summary>
		/// Two pages
		/// </summary>
		TwoPages,
		/// <summary>
		/// Custom size
		/// </summary>
		Custom
	}
}

namespace UniLinq {
	/// <summary>
	/// Specifies the sorting order.
	/// </summary>
	internal enum SortDirection {
		/// <summary>
		/// Sort in ascending order.
		/// </summary>
		Ascending           = 0,
		
		/// <summary>
		/// Sort in descending order.
		/// </summary>
		Descending          = 1,
	}
}

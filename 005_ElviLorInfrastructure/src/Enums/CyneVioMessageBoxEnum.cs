namespace ElviLor.Infrastructure.Enums
{
	/// <summary>
	/// 自定义MessageBox的可选按钮
	/// </summary>
	public enum CyneVioMessageBoxButton
	{
			/// <summary>
		/// 确认按钮
		/// </summary>
		OK = 0,
		/// <summary>
		/// 取消按钮
		/// </summary>
		OKCancel = 1,
		/// <summary>
		/// 是
		/// </summary>
		Yes = 2,
		/// <summary>
		/// 否
		/// </summary>
		No = 3,
		/// <summary>
		/// 是、否按钮
		/// </summary>
		YESNO = 4,
	}

	/// <summary>
	/// 自定义MessageBox的返回值
	/// </summary>
	public enum CyneVioMessageValue
	{
			/// <summary>
		/// 未点击任何按钮
		/// </summary>
		None = 0,
		/// <summary>
		/// 点击确认按钮
		/// </summary>
		OK = 1,
		/// <summary>
		/// 点击取消按钮
		/// </summary>
		Cancel = 2,
		/// <summary>
		/// 点击是
		/// </summary>
		Yes = 3,
		/// <summary>
		/// 点击否
		/// </summary>
		No = 4,
	}


}

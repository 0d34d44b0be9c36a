/// <summary>
/// Rewired action ids of the game's input map.
/// </summary>
public static class RewiredConsts
{
	/// <summary>
	/// Consecutive ids from 20 to 33; the stick axes come as X/Y pairs, the form
	/// RewiredMapping.GetDirection takes.
	/// </summary>
	public static class Action
	{
		public const int Throw = 20;
		public const int Throw1 = 21;
		public const int LeftStickX = 22;
		public const int LeftStickY = 23;
		public const int RightStickX = 24;
		public const int RightStickY = 25;
		public const int LeftStickToggle = 26;
		public const int RightStickToggle = 27;
		/// <summary>
		/// The UI and menu actions follow the stick actions.
		/// </summary>
		public const int UICancel = 28;
		public const int Pause = 29;
		public const int ToggleCarousel = 30;
		public const int NextTab = 31;
		public const int PreviousTab = 32;
		public const int MoveBetweenStorageNav = 33;
	}
}

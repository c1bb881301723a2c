using System;

namespace BelvaNex
{
	/// <summary>
	/// The preferred location provider was switched on or off.
	/// </summary>
	public class MainLocationProviderStateArgs : EventArgs
	{
		public bool NewState { get; set; }
		public bool OldState { get; set; }
		public string ProviderName { get; set; }
	}
}

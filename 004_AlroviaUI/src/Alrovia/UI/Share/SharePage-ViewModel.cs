using System;

namespace Alrovia.UI.Share
{
	/// <summary>
	/// event args for adding share addr, used for share
	/// </summary>
	public class ShareAddrCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// Outcome of adding a share address; errorMsg is carried alongside the flag.
		/// </summary>
		public bool isSuccessful { get; set; }

		public string errorMsg { get; set; }
	}
}

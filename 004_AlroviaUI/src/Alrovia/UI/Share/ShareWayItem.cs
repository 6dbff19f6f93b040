/*
 * Holds the icon and display text of one share option.
 */
using System;

namespace Alrovia.UI.Share
{
	public class ShareWayItem
	{
		public Uri ImageSource { get; set; }
		public string DisplayText { get; set; }
	}
}

/*
 * Two small holder classes that derive from Java.Lang.Object, so Android APIs taking a Java object
 * can hold them: one is a dispatch number with a check flag, the other a checked and pressed state
 * with a list position.
 */
using Android.Widget;
using System;

namespace BelvaNex
{
	public class TestListItem:Java.Lang.Object
	{
		public string DispatchNumber { get; set; }
		public bool IsCheck { get; set; }
	}

	public class ObjectState : Java.Lang.Object
	{
		public ObjectState(bool isChecked, bool isPressed,int position)
		{
			IsChecked = isChecked;
			IsPressed = isPressed;
			Position = position;
		}

		public bool IsChecked { get; set; }
		public bool IsPressed { get; set; }
		public int Position { get; set; }
	}
}

/*
 * Binds a list of DeliveryItem records to a ListView and paints each row in one of three looks:
 * normal, pressed or checked. GetView inflates or recycles a row. It writes an ObjectState holding
 * the check flag, pressed flag and position into the background view's tag, and the bare position
 * into the check image's tag, then calls one of the SwitchUI methods. The touch handlers read
 * those tags back. The check image finds its row through GetChildAtPosition and toggles the item's
 * IsCheck, while the background only shows a pressed look until release. Touches also show a short
 * toast with the action and position.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;

namespace BelvaNex
{
    /// <summary>
	/// List adapter for delivery item.
	/// </summary>
	public class DeliveryAdapter : BaseAdapter<DeliveryItem>
	{
		/// <summary>
		/// This is the caller's list itself, not a copy. Check toggles write IsCheck back into its
		/// items, and Count and the indexer read it directly.
		/// </summary>
		private readonly List<DeliveryItem> _items;
		private readonly Android.App.Activity _context;
		/// <summary>
		/// Searched by GetChildAtPosition to map a position back to the row view currently on
		/// screen.
		/// </summary>
		private readonly ListView _listView;

		public DeliveryAdapter(Android.App.Activity context, List<DeliveryItem> items, ListView lv)
		{
			_context = context;
			_items = items;
			_listView = lv;
		}

		#region implemented abstract members of BaseAdapter

		/// <summary>
		/// The position doubles as the id, so an item's id follows its place in the list.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override DeliveryItem this[int position]
		{
			get { return this._items[position]; }
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Builds or recycles a row; the checked state is kept on the item and copied into the
		/// background view's tag.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			DeliveryItem deliveryItem = this._items[position];

			View view = convertView;

			if(view == null)
			{
				// Touch handlers are attached only when a row is inflated; a recycled row gets new
				// tags for its current position below.
				view = _context.LayoutInflater.Inflate (Resource.Layout.deliveryitem, parent, false);

				// A new row starts unpressed, with the item's own check state.
				ObjectState state = new ObjectState(deliveryItem.IsCheck, false, position);

				View backgroundView = view.FindViewById (Resource.Id.BackgroundView);
				backgroundView.Touch += BackgroundView_Touch;
				backgroundView.Tag = state;

				ImageView checkImage = view.FindViewById<ImageView> (Resource.Id.CheckImage);
				checkImage.Touch += CheckImage_Touch;
				checkImage.Tag = position;

				ImageView directionImage = backgroundView.FindViewById<ImageView> (Resource.Id.DirectionImage);

				TextView titleText = backgroundView.FindViewById<TextView> (Resource.Id.DispatchNumber);
				titleText.Text = deliveryItem.DispatchNumber;

				if (state.IsChecked) 
				{
					SwitchUI_CheckedState (backgroundView, directionImage, checkImage, titleText);
				} else 
				{
					SwitchUI_NormalState (backgroundView, directionImage, checkImage, titleText);
				}
			}
			else
			{
				View backgroundView = view.FindViewById (Resource.Id.BackgroundView);
				ImageView checkImage = view.FindViewById<ImageView> (Resource.Id.CheckImage);
				ImageView directionImage = backgroundView.FindViewById<ImageView> (Resource.Id.DirectionImage);
				TextView titleText = backgroundView.FindViewById<TextView> (Resource.Id.DispatchNumber);
				// A recycled row takes this item's position and check state into its tags.
				ObjectState state = new ObjectState(deliveryItem.IsCheck, false, position);
				backgroundView.Tag = state;
				checkImage.Tag = position;

				titleText.Text = deliveryItem.DispatchNumber;

				// Paints the recycled row from this item's stored check flag, so whatever look the
				// row had for its previous item is replaced.
				if (state != null && state.IsChecked) 
				{
					SwitchUI_CheckedState (backgroundView, directionImage, checkImage, titleText);
				} else 
				{
					SwitchUI_NormalState (backgroundView, directionImage, checkImage, titleText);
				}
			}

			return view;
		}

		#endregion

		/// <summary>
		/// Walks only the rows currently attached to the ListView and reads each child's tag as an
		/// ObjectState. It returns the first child whose position matches, or null when that
		/// position is scrolled out of view or no child carries such a tag.
		/// </summary>
		View GetChildAtPosition(int position)
		{
			for (int i = 0; i < this._listView.ChildCount; i++) 
			{
				View v = this._listView.GetChildAt (i);

				var state = v.Tag as ObjectState;
				if (state != null && state.Position == position)
				{
					return v;
				}
			}

			return null;
		}

		void CheckImage_Touch (object sender, View.TouchEventArgs e)
		{
			var checkImage = sender as ImageView;
			if (checkImage != null) {
				// GetView stored a C# int in Tag, which comes back as a Java.Lang.Integer, so it
				// is unwrapped here.
				int position = ((Java.Lang.Integer)checkImage.Tag).IntValue ();

				// The row is looked up by position rather than by walking up from the image,
				// relying on the tags GetView refreshed for the current item.
				View v = GetChildAtPosition (position);

				ObjectState state = v.Tag as ObjectState;

				string message = null;

				ImageView directionImage = v.FindViewById<ImageView> (Resource.Id.DirectionImage);
				TextView titleText = v.FindViewById<TextView> (Resource.Id.DispatchNumber);

				switch (e.Event.Action)
				{
				case MotionEventActions.Down:
						{
							// Touch down
							if (state != null)
							{
								state.IsPressed = true;
							}

							SwitchUI_PressedState (v, directionImage, checkImage, titleText);
							message = "Check Down";
						}
						break;
				case MotionEventActions.Up:
						{
							// Touch up
							if (state != null)
							{
								// Only Up toggles. The flag flips in the row's state and is copied
								// into the backing item so later GetView calls repaint it the same
								// way. Example: an unchecked item at position 3 becomes checked
								// and _items[3].IsCheck turns true.
								state.IsChecked = !state.IsChecked;
								this._items[state.Position].IsCheck = state.IsChecked;

								if (state.IsChecked) 
								{
									SwitchUI_CheckedState (v, directionImage, checkImage, titleText);
								} else 
								{
									SwitchUI_NormalState (v, directionImage, checkImage, titleText);
								}

								message = "Check Up";
								state.IsPressed = false;
							}
						}
						break;
				// Other actions, such as Move or Cancel, drop the pressed look and repaint from
				// the current check flag without changing it.
				default:
						{
							if (state != null) 
							{
								if (state.IsChecked) 
								{
									SwitchUI_CheckedState (v, directionImage, checkImage, titleText);
								} else 
								{
									SwitchUI_NormalState (v, directionImage, checkImage, titleText);
								}

								message = string.Empty;
							}
						}
						break;
				}

				// A null message formats as empty, so when no state was found the toast reads " -
				// 3" for position 3.
				string s = String.Format ("{0} - {1}", message, checkImage.Tag);
				Toast.MakeText (Android.App.Application.Context, s, ToastLength.Short).Show ();
			}
		}

		/// <summary>
		/// Tapping the row body gives press feedback only. Down paints the pressed look, and Up or
		/// any other action restores the look for the stored check flag, leaving IsCheck untouched.
		/// </summary>
		void BackgroundView_Touch (object sender, View.TouchEventArgs e)
		{
			var backgroundView = sender as View;
			if (backgroundView != null) 
			{
				ObjectState state = backgroundView.Tag as ObjectState;

				if (state != null) 
				{
					string message = null;

					ImageView directionImage = backgroundView.FindViewById<ImageView> (Resource.Id.DirectionImage);
					ImageView checkImage = backgroundView.FindViewById<ImageView> (Resource.Id.CheckImage);
					TextView titleText = backgroundView.FindViewById<TextView> (Resource.Id.DispatchNumber);

					switch (e.Event.Action) 
					{
					case MotionEventActions.Down:
						{
							state.IsPressed = true;

							SwitchUI_PressedState (backgroundView, directionImage, checkImage, titleText);
							message = "Touch Down";
						}
						break;
					case MotionEventActions.Up:
						{
							if (state.IsChecked) 
							{
								SwitchUI_CheckedState (backgroundView, directionImage, checkImage, titleText);
							} else 
							{
								SwitchUI_NormalState (backgroundView, directionImage, checkImage, titleText);
							}

							message = "Touch Up";
							state.IsPressed = false;
						}
						break;
					default:
						{
							if (state.IsChecked) 
							{
								SwitchUI_CheckedState (backgroundView, directionImage, checkImage, titleText);
							} else 
							{
								SwitchUI_NormalState (backgroundView, directionImage, checkImage, titleText);
							}

							message = string.Empty;
						}
						break;
					}

					// Reports the action together with the position taken from the tag.
					string s = String.Format ("{0} - {1}", message, state.Position);
					Toast.MakeText (Android.App.Application.Context, s, ToastLength.Short).Show ();
				}
			}
		}

		/// <summary>
		/// Unchecked look: down arrow and the normal checkbox image on the base background.
		/// </summary>
		void SwitchUI_NormalState(View backgroundView, ImageView directionImage, ImageView checkImage, TextView titleText)
		{
			// Arrow UI
			directionImage.SetImageResource (Resource.Drawable.ic_arrow_down);

			// Background UI
			backgroundView.SetBackgroundColor (Color.ParseColor ("#231f20"));

			// Title UI
			titleText.SetTextColor (Color.ParseColor ("#ffffff"));

			// Check image
			checkImage.SetImageResource (Resource.Drawable.ic_checkbox_normal);
		}

		/// <summary>
		/// The look shown while a finger is down on either view; the check flag is not consulted.
		/// </summary>
		void SwitchUI_PressedState(View backgroundView, ImageView directionImage, ImageView checkImage, TextView titleText)
		{
			// Arrow UI
			directionImage.SetImageResource (Resource.Drawable.ic_arrow_down);

			// Background UI
			backgroundView.SetBackgroundColor (Color.ParseColor ("#b84d44"));

			// Title UI
			titleText.SetTextColor (Color.ParseColor ("#ffffff"));

			// Check image
			checkImage.SetImageResource (Resource.Drawable.ic_checkbox_pressed);
		}

		/// <summary>
		/// Checked look: up arrow and checked checkbox, with both background and title colours
		/// changed from the normal look.
		/// </summary>
		void SwitchUI_CheckedState(View backgroundView, ImageView directionImage, ImageView checkImage, TextView titleText)
		{
			// Arrow UI
			directionImage.SetImageResource (Resource.Drawable.ic_arrow_up);

			// Background UI
			backgroundView.SetBackgroundColor (Color.ParseColor ("#ffffff"));

			// Title UI
			titleText.SetTextColor (Color.ParseColor ("#d52027"));

			// Check image
			checkImage.SetImageResource (Resource.Drawable.ic_checkbox_checked);
		}
	}
}

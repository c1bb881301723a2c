/*
 * Shows delivery or pickup jobs as a checkable list and keeps each item's IsCheck flag in step
 * with taps, barcode scans and check-all calls. GetView inflates or reuses a row, keeps a
 * ViewHolder in the row's Tag and the shown item in the checkbox Tag, then ChangeCheckVisualState
 * paints the row from the item, the action type and the item's state in Global.DefferedSave. A tap
 * on a checkbox updates the item and raises CheckedItem, unless the item is in the Saving state.
 * Filtering and the CacheCleanup event both change _sourceList and the base adapter's items
 * together. Dispose detaches the CacheCleanup handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;

namespace BelvaNex
{
	/// <summary>
	/// Adds nothing to CheckBox beyond a constructor that takes only the context.
	/// </summary>
	public class ExtendedCheckBox : CheckBox {
		public ExtendedCheckBox(Context context) : base(context)
		{

		}
	}

	/// <summary>
	///  Адаптер для списка заданий / маршрутов
	/// </summary>
	public class SuperDeliveryListAdapter : ArrayAdapter<DeliveryItem>
	{
		public delegate void CheckedItemDelegate(object sender, CheckedItemEventArgs e);
		public event CheckedItemDelegate CheckedItem;
		/// <summary>
		/// Raises CheckedItem with the item and its state, then repaints the row; both steps run
		/// only while a handler is attached.
		/// </summary>
		public void OnCheckedItem(ViewHolder sender, DeliveryItem item,DefferedSave.DeliveryState state)
		{
			if (CheckedItem != null) {
				CheckedItem(this, new CheckedItemEventArgs(item,state));
				ChangeCheckVisualState(sender, item, state);
			}
		}
		public delegate void CheckUncheckAllDelegate(object sender, CheckUncheckAllEventArgs e);
		public event CheckUncheckAllDelegate CheckUncheckAll;
		/// <summary>
		/// Called by CheckAll and UnCheckAll after the rows have been redrawn.
		/// </summary>
		public void OnCheckUncheckAll(bool isAllChecked)
		{
			if (CheckUncheckAll != null) {
				CheckUncheckAll(this, new CheckUncheckAllEventArgs(isAllChecked));
			}
		}

		/// <summary>
		/// Chooses the checkbox background by state: NotFound and NotSaving get one drawable,
		/// Delayed and Saving another; any other state keeps the background the reused row already
		/// had.
		/// </summary>
		protected void ChangeCheckVisualState(ViewHolder sender,DeliveryItem item,DefferedSave.DeliveryState deliveryState)
		{
			if(deliveryState == DefferedSave.DeliveryState.NotFound || deliveryState == DefferedSave.DeliveryState.NotSaving) {
				sender.CheckBox.SetBackgroundResource (Resource.Drawable.backlight);						
			}
			else if(deliveryState == DefferedSave.DeliveryState.Delayed || deliveryState == DefferedSave.DeliveryState.Saving) {
				sender.CheckBox.SetBackgroundResource (Resource.Drawable.received_arrow);						
			}
			// Any action type other than "pickup" or "delivery" leaves the three texts as the
			// reused row had them.
			switch(_actionType) {
			case "pickup":
				sender.TitleText.Text = item.SenderCompany;
				sender.SubTitle1Text.Text = string.Format("{0}, {1}", item.SenderStreet, item.SenderBuildingNumber);
				if (item.PickupDate != null){
				// For example, 5 March with time "10:30" and number "A1" gives "05.03 10:30,
				// A1". If PickupDate is null, the second subtitle shows the number alone.
				sender.SubTitle2Text.Text = string.Format("{0:00}.{1:00} {2},   {3}",item.PickupDate.Value.Day, item.PickupDate.Value.Month,item.PickupTime,item.DispatchNumber);}
				else sender.SubTitle2Text.Text = item.DispatchNumber;
				break;
			case "delivery":
				sender.TitleText.Text = item.RecipientCompany;
				sender.SubTitle1Text.Text = string.Format("{0}, {1}", item.RecipientStreet, item.RecipientBuildingNumber);
				sender.SubTitle2Text.Text = item.DispatchNumber;
				break;
			}

			// Set while _isBinding holds, so the change handler raises nothing for an item that was
			// only shown, not tapped.
			_isBinding = true;
			sender.CheckBox.Checked = item.IsCheck;
			_isBinding = false;
			// A checked row is drawn white with black title and dark grey subtitles; an unchecked
			// row is near black with white title and light grey subtitles.
			if (item.IsCheck) {
				sender.Background.SetBackgroundColor (new Color (255, 255, 255));
				sender.TitleText.SetTextColor (new Color (0, 0, 0));
				sender.SubTitle1Text.SetTextColor (new Color (87, 89, 92));
				sender.SubTitle2Text.SetTextColor (new Color (87, 89, 92));
			} else {
				sender.Background.SetBackgroundColor (new Color (35, 31, 32));
				sender.TitleText.SetTextColor (new Color (255, 255, 255));
				sender.SubTitle1Text.SetTextColor (new Color (147, 149, 152));
				sender.SubTitle2Text.SetTextColor (new Color (147, 149, 152));
			}
		}

		private readonly Activity _context;
		private readonly List<DeliveryItem> _sourceList;
		/// <summary>
		/// Holds a copy of the full list, so filtering can restore items that an earlier filter
		/// removed.
		/// </summary>
		private readonly SuperDeliveryListAdapterFilter _filter;
		/// <summary>
		/// Either "pickup" or "delivery"; it picks which company, address and subtitle fields each
		/// row shows.
		/// </summary>
		private readonly string _actionType;
		private AnimationDrawable _aniArrow;
		/// <summary>
		/// True only while ChangeCheckVisualState sets Checked from the item.
		/// </summary>
		private bool _isBinding;

		// Обновление источника данных после фильтрации
		protected void FilterUpdateDataSource(List<DeliveryItem> filteredList)
		{			
			try
			{
				// A null result leaves the adapter unchanged. Otherwise both _sourceList, which
				// Count, CheckedItems and the check methods read, and the base adapter's items are
				// replaced, so the two stay equal.
				if(filteredList != null)
				{
					_sourceList.Clear();
					_sourceList.AddRange(filteredList);
					this.Clear();
					foreach(var el in filteredList)
					{
						this.Add(el);
					}
				}				
			}
			
			catch(Exception ex)
			{
				// A failure is shown to the user as a toast and is not rethrown.
				Helper.ShowToast(string.Format("Ошибка применения фильтра: {0}", ex.Message));
			}
			
		}
		
		/// <summary>
		/// Фильтр
		/// </summary>
		public override Filter Filter
		{
			get
			{
				return _filter;
			}
		}
		public override int Count
		{
			// The count comes from _sourceList, not from the base adapter's own items.
			get { return (_sourceList == null) ? 0 : _sourceList.Count; }
		}

		/// <summary>
		/// установка отметки по штрихкоду
		/// </summary>
		/// <param name="barcode">штрих-код для поиска</param>
		/// <returns>кол-во отмеченных заданий</returns>
		public int CheckByBarcode(string barcode)
		{
			// Matches BarCode by exact string equality and only within the current, possibly
			// filtered, list. With no match it returns 0 but still notifies the list.
			var founded = _sourceList.Where(w => w.BarCode == barcode);
			// The query is made into an array once, so counting and marking do not run the filter
			// twice.
			DeliveryItem[] flist = founded as DeliveryItem[] ?? founded.ToArray();
			int foundedCount = flist.Count();
			flist.ToList().ForEach (x => x.IsCheck = true);
			NotifyDataSetChanged ();
			return foundedCount;
		}
	
		/// <summary>
		/// Derives from Java.Lang.Object so that it can be stored in View.Tag.
		/// </summary>
		public class ViewHolder : Java.Lang.Object
		{
			public TextView TitleText { get; set; }
			public TextView SubTitle1Text { get; set; }
			public TextView SubTitle2Text { get; set; }
			public CheckBox CheckBox {get;set;}
			public LinearLayout Background {get;set;}
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes, so that the shared Global.DefferedSave no longer holds this adapter.
			Global.DefferedSave.CacheCleanup -= DefferedSave_CacheCleanup;
			base.Dispose(disposing);
		}
		public SuperDeliveryListAdapter(Activity context, List<DeliveryItem> sourceList,string actionType) : base(context, 0, sourceList)
		{
			_context = context;
			_sourceList = sourceList;
			_actionType = actionType;
			// The filter gets its own copy of the starting list and two callbacks: one to apply
			// its result and one to redraw.
			_filter = new SuperDeliveryListAdapterFilter (new List<DeliveryItem> (sourceList), FilterUpdateDataSource, NotifyDataSetChanged);
			Global.DefferedSave.CacheCleanup += DefferedSave_CacheCleanup;
		}

		private void DefferedSave_CacheCleanup(object sender, DefferedSave.CacheCleanupEventArgs e)
		{
			// The event can come from any thread, so the list changes run on the UI thread. An
			// item is removed when its DeliveryID, as a string, is in e.Identifiers.
			_context.RunOnUiThread(() =>
			{

				// Matches are collected first, because removing from _sourceList inside its own
				// foreach would throw.
				List<DeliveryItem> removeList = new List<DeliveryItem> ();

				foreach (var el in _sourceList) {
					if (e.Identifiers.Contains (el.DeliveryID.ToString())) {
						removeList.Add (el);
					}
				}

				foreach (var el in removeList) {
					_sourceList.Remove(el);
					this.Remove (el);
				}

				RefreshState ();

			});
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = null;			

			try 
			{
			
				var deliveryItem = GetItem(position);
			
				// A new row gets its holder and its change handler once; reused rows keep both.
				if (convertView == null) {
				
					view = _context.LayoutInflater.Inflate (Resource.Layout.ListDeliveryItem, parent, false);
				
					var viewHolder = new ViewHolder
					{					
						TitleText = view.FindViewById<TextView>(Resource.Id.title),
						SubTitle1Text = view.FindViewById<TextView>(Resource.Id.subtitle1),
						SubTitle2Text = view.FindViewById<TextView>(Resource.Id.subtitle2),
						Background = view.FindViewById<LinearLayout>(Resource.Id.nameClickable),
						CheckBox = view.FindViewById<CheckBox> (Resource.Id.check),
					};
					// The handler reads the item from the checkbox Tag, not from the captured
					// deliveryItem, because a reused row can show a different item.
					viewHolder.CheckBox.CheckedChange += ((object sender, CompoundButton.CheckedChangeEventArgs e) => {
						if(!_isBinding && viewHolder.CheckBox.Tag as JavaLangMapper<DeliveryItem> != null)
						{
							var chItem = (viewHolder.CheckBox.Tag as JavaLangMapper<DeliveryItem>).Value;
							var stateItem = Global.DefferedSave.GetDeliveryState(chItem.DeliveryID.ToString());
							// An item in the Saving state cannot be toggled: the box is set back
							// to unchecked and IsCheck keeps its value. That reset fires the
							// handler again, and that second call finds the box already unchecked.
							if(stateItem != DefferedSave.DeliveryState.Saving) {

								var deliveryCheckBox = sender as CheckBox;
								if(deliveryCheckBox != null) {
									chItem.IsCheck = deliveryCheckBox.Checked;
								}
								OnCheckedItem (viewHolder,chItem, stateItem);
							}
							else{
								var checkBox = (sender as CheckBox);
								if(checkBox != null) {
									checkBox.Checked = false;
								}
							}

						}


					});
					view.Tag = viewHolder;
					// Each binding puts the item just shown in the checkbox Tag, so that the
					// handler acts on it.
					viewHolder.CheckBox.Tag = new JavaLangMapper<DeliveryItem> (deliveryItem);
				}
				else 
				{ 
					view = convertView;
					// Tag comes back as a Java object, so JavaCast is needed to reach the holder.
					var checkBox = (view.Tag.JavaCast<ViewHolder> ()).CheckBox;
					checkBox.Tag = new JavaLangMapper<DeliveryItem> (deliveryItem);
				}
			
				var holder = (ViewHolder)view.Tag;
				if (holder != null) {
					// The state is read again on every binding, so the background follows changes
					// in DefferedSave.
					var deliveryState = Global.DefferedSave.GetDeliveryState(deliveryItem.DeliveryID.ToString ());
					ChangeCheckVisualState (holder, deliveryItem,deliveryState);

				}

			} catch {
				// If binding throws, the base ArrayAdapter view is used instead, and a position
				// above Count is replaced by Count.
				if (position > this.Count) {
					view = base.GetView (this.Count, convertView, parent);
				} else {
					view = base.GetView (position, convertView, parent);
				}
			}

			return view;
		}


		/// <summary>
		///  Список выделенных заданий
		/// </summary>
		public List<DeliveryItem> CheckedItems
		{
			get
			{
				// Returns a new list, so changes to it do not touch the adapter.
				var checkedItems = _sourceList.Where(item => item.IsCheck);
				return checkedItems.ToList();
			}
		}	

		/// <summary>
		///  Есть ли выделенные задания с необходимостью заполнения доп. данных в свойствах?
		/// </summary>
		public bool IsCheckedItemsNeedDeliveryData
		{
			get
			{
				// True when at least one checked item has IsDeliveryDataEditing set.
				var checkedItemsNeedDeliveryData = _sourceList.Where(item => item.IsCheck && item.IsDeliveryDataEditing);
				return checkedItemsNeedDeliveryData.Any();
			}
		}

		/// <summary>
		///  Выделить всё
		/// </summary>
		public void CheckAll()
		{
			// Marks every item in the current list, including items in the Saving state; items
			// hidden by a filter are not touched.
			_sourceList.ForEach(x => { x.IsCheck = true; } );
			RefreshState();
			OnCheckUncheckAll (true);
		}

		/// <summary>
		///  Отменить выделение
		/// </summary>
		public void UnCheckAll()
		{
			_sourceList.ForEach(x => x.IsCheck = false);
			RefreshState();
			OnCheckUncheckAll (false);
		}

		/// <summary>
		///  Обновление состояния заданий
		/// </summary>
		public void RefreshState()
		{
				this.NotifyDataSetChanged();
		}

		/// <summary>
		/// Carries the tapped item and its state at the time of the tap, neither of which can
		/// change afterwards.
		/// </summary>
		public class CheckedItemEventArgs : EventArgs
		{
			readonly DeliveryItem _item;
			readonly DefferedSave.DeliveryState _state;
			public CheckedItemEventArgs(DeliveryItem item,DefferedSave.DeliveryState state)
			{
				_item = item;
				_state = state;
			}
			public DeliveryItem Item { get { return _item; } }
			public DefferedSave.DeliveryState State {get{ return _state;}}
		}

		public class CheckUncheckAllEventArgs : EventArgs
		{
			readonly bool _isAllChecked;
			public CheckUncheckAllEventArgs(bool isAllChecked)
			{
				_isAllChecked = isAllChecked;
			}
			public bool IsAllChecked { get { return _isAllChecked; } }
		}
	}
}

/*
 * Shows one completed delivery, lets the user dial the sender or recipient, and hands edits made
 * in an editor screen back to whoever started this screen. OnCreate keeps the delivery id from the
 * "ItemID" extra and wires the two call buttons. OnResume looks that id up in
 * Global.CompleteItems, overlays the result of Global.DelayedSave.GetSaveMergedDeliveryItem, and
 * fills the layout, hiding empty fields and their section titles. The menu opens
 * CompletedDeliveryDetailsEditorActivity with the serialized merged item. OnActivityResult copies
 * the returned fields into _item and records the edit mode in _mode, and OnBackPressed uses both
 * to build the result for the caller.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using ActionBar = Android.App.ActionBar;
using ZXing.Mobile;

namespace BelvaNex
{
    [Activity (Label = "Завершённая доставка")]			
    public class CompletedDeliveryDetailsActivity : Activity
    {
        #region Fields

        /// <summary>
        /// Request code passed to StartActivityForResult when opening the editor; OnActivityResult
        /// accepts only results that carry this code. It is public, so other classes can refer to
        /// the same value.
        /// </summary>
        public const Int32 SaveRequestCode = 55;
        /// <summary>
        /// Item id of the single options-menu entry; OnOptionsItemSelected switches on it.
        /// </summary>
        private const Int32 MenuEdit = 0;
        /// <summary>
        /// Delivery id kept as text and parsed with new Guid on every lookup and on back press. A
        /// value that is not a Guid string makes those calls throw FormatException, and a null
        /// makes them throw ArgumentNullException.
        /// </summary>
        private String _deliveryId;
        /// <summary>
        /// Merged copy of the delivery, written by OnResume and by the menu handler.
        /// OnActivityResult updates its fields and OnBackPressed reads them. It stays null until a
        /// matching item is found.
        /// </summary>
        private DeliveryItem _item;
        /// <summary>
        /// Edit mode from the last OK editor result, compared against InfoEditMode values. It
        /// starts at 0 and is also set to 0 when the result has no "Mode" extra.
        /// </summary>
        private Int32 _mode;

        #endregion

        #region Lifecycle

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout has to be inflated before the FindViewById calls below, which only find
            // views that belong to the current content view.
            SetContentView(Resource.Layout.CompleteDeliveryDetails);

            // Only stored here. Parsing happens later, at each lookup.
            _deliveryId = Intent.GetStringExtra("ItemID");
            // Subscribed once here, since OnResume runs on every return to the screen.
            FindViewById<Button>(Resource.Id.buttonSenderCall).Click += SenderCallButton_Click;
            FindViewById<Button>(Resource.Id.buttonRecipientCall).Click += ReceiverCallButton_Click;
        }

        protected override void OnResume()
        {
            // The lookup runs on every resume, so edits stored in Global between visits are picked
            // up. Object.Equals compares the boxed Guids by value. If nothing matches, no field is
            // filled and _item keeps its previous value.
            var deliveryItem = Global.CompleteItems.FirstOrDefault(objItem => Object.Equals(objItem.DeliveryID, new Guid(_deliveryId)));

            if (deliveryItem != null)
            {
                // Замержим данные из паралельно созданного редактора:
                Android.Util.Log.Debug(this.GetType().Name, "item.RecipientCompanyName (Источник данных) =" + deliveryItem.RecipientCompanyName);

                // The item shown is the merged one, not the raw entry from CompleteItems. The two
                // log lines before and after this call print RecipientCompanyName so the effect of
                // the overlay can be compared.
                deliveryItem = Global.DelayedSave.GetSaveMergedDeliveryItem(deliveryItem);

                Android.Util.Log.Debug(this.GetType().Name, "item.RecipientCompanyName (Наложение) =" + deliveryItem.RecipientCompanyName);

                // Kept so that OnActivityResult and OnBackPressed work on the same object that the
                // screen shows.
                _item = deliveryItem;


                #region Fill fields
                // Every field follows the same pattern: set the text, then switch the view to Gone
                // if Helper.IsEmptyString says the value is empty. Views are only ever set to Gone
                // here, never back to Visible, so a view hidden on one resume stays hidden on
                // later resumes of the same activity instance.
                var dispatchNumberItemView = FindViewById<TextView>(Resource.Id.textViewDispatchNumber);
                dispatchNumberItemView.Text = deliveryItem.DispatchNumber;

                if (Helper.IsEmptyString(deliveryItem.DispatchNumber))
                {
                    dispatchNumberItemView.Visibility = ViewStates.Gone;
                }

                var typeItemView = FindViewById<TextView>(Resource.Id.textViewType);
                typeItemView.Text = deliveryItem.DeliveryType;

                if (Helper.IsEmptyString(deliveryItem.DeliveryType))
                {
                    typeItemView.Visibility = ViewStates.Gone;
                }
		
				var serviceItemView = FindViewById<TextView>(Resource.Id.textViewService);
                serviceItemView.Text = deliveryItem.ServiceType;

                if (Helper.IsEmptyString(deliveryItem.ServiceType))
                {
                    serviceItemView.Visibility = ViewStates.Gone;
                }

                var weightItemView = FindViewById<TextView>(Resource.Id.textViewCargoWeigh);
                // The weight is formatted with the current culture. For example, PhysicalWeight
                // 2.5 gives "2.5 кг", or "2,5 кг" where the decimal separator is a comma. This
                // code never hides this view.
                weightItemView.Text = String.Format("{0} кг", deliveryItem.PhysicalWeight);

                var barCodeView = FindViewById<TextView>(Resource.Id.textViewBarCode);
                barCodeView.Text = deliveryItem.BarCode;

                if (Helper.IsEmptyString(deliveryItem.BarCode))
                {
                    barCodeView.Visibility = ViewStates.Gone;
                }

                var pickupDateView = FindViewById<TextView>(Resource.Id.textViewPickupDate);
                if (deliveryItem.PickupDate.HasValue)
                {
                    // Shows the day and month padded to two digits, followed by PickupTime as
                    // text. For example, 5 March with PickupTime "10:30" gives "05.03 10:30". The
                    // year is not shown.
                    pickupDateView.Text = String.Format("{0:00}.{1:00} {2}", deliveryItem.PickupDate.Value.Day, deliveryItem.PickupDate.Value.Month, deliveryItem.PickupTime);
                }
                else
                {
                    pickupDateView.Visibility = ViewStates.Gone;
                }

                var deliveryDirectionView = FindViewById<TextView>(Resource.Id.textViewDeliveryDirection);
                deliveryDirectionView.Text = deliveryItem.DeliveryDirection;

                if (Helper.IsEmptyString(deliveryItem.DeliveryDirection))
                {
                    deliveryDirectionView.Visibility = ViewStates.Gone;
                }

                var receiptNameItemView = FindViewById<TextView>(Resource.Id.textViewReceiptName);
                receiptNameItemView.Text = deliveryItem.NotifycationName;

                if (Helper.IsEmptyString(deliveryItem.NotifycationName))
                {
                    receiptNameItemView.Visibility = ViewStates.Gone;
                }

                var titleShipmentDetailsView = FindViewById<TextView>(Resource.Id.titleShipmentDetails);

                // The section title is hidden only when every one of the eight views listed here
                // is Gone. So a single visible field keeps the title.
                titleShipmentDetailsView.Visibility = (dispatchNumberItemView.Visibility == ViewStates.Gone
                                                  && typeItemView.Visibility == ViewStates.Gone
                                                  && serviceItemView.Visibility == ViewStates.Gone
                                                  && weightItemView.Visibility == ViewStates.Gone
                                                  && pickupDateView.Visibility == ViewStates.Gone
                                                  && deliveryDirectionView.Visibility == ViewStates.Gone
                                                  && receiptNameItemView.Visibility == ViewStates.Gone
                                                  && barCodeView.Visibility == ViewStates.Gone)
                                                  ? ViewStates.Gone : ViewStates.Visible;

                var commentsView = FindViewById<TextView>(Resource.Id.textViewComments);
                commentsView.Text = deliveryItem.Comments;

                if (Helper.IsEmptyString(deliveryItem.Comments))
                {
                    commentsView.Visibility = ViewStates.Gone;
                }

                var titleView = FindViewById<TextView>(Resource.Id.titleCommnets);
                // The comments title simply mirrors the visibility of the comments text.
                titleView.Visibility = commentsView.Visibility;

                var senderCompanyView = FindViewById<TextView>(Resource.Id.textViewSenderCompany);
                senderCompanyView.Text = deliveryItem.SenderCompany;

                if (Helper.IsEmptyString(deliveryItem.SenderCompany))
                {
                    senderCompanyView.Visibility = ViewStates.Gone;
                }

                var senderPersonView = FindViewById<TextView>(Resource.Id.textViewSenderContactPerson);
                senderPersonView.Text = deliveryItem.SenderContactPerson;

                if (Helper.IsEmptyString(deliveryItem.SenderContactPerson))
                {
                    senderPersonView.Visibility = ViewStates.Gone;
                }

                var senderPhoneView = FindViewById<TextView>(Resource.Id.textViewSenderPhone);
                senderPhoneView.Text = deliveryItem.SenderPhone;

                if (Helper.IsEmptyString(deliveryItem.SenderPhone))
                {
                    senderPhoneView.Visibility = ViewStates.Gone;
                }

                var senderAddressView = FindViewById<TextView>(Resource.Id.textViewSenderAddress);
                senderAddressView.Text = deliveryItem.SenderAddress;

                if (Helper.IsEmptyString(deliveryItem.SenderAddress))
                {
                    senderAddressView.Visibility = ViewStates.Gone;
                }

                var senderCallButton = FindViewById<Button>(Resource.Id.buttonSenderCall);
                // The button's label is the phone number itself. The click handlers dial whatever
                // text the button shows.
                senderCallButton.Text = deliveryItem.SenderPhone;

                if (Helper.IsEmptyString(deliveryItem.SenderPhone))
                {
                    senderCallButton.Visibility = ViewStates.Gone;
                }

                var titleSenderInfoView = FindViewById<TextView>(Resource.Id.titleSenderInfo);

                // As with the shipment title, the sender heading disappears only when all four
                // sender views and the call button are Gone.
                titleSenderInfoView.Visibility = (senderCompanyView.Visibility == ViewStates.Gone
                                               && senderPersonView.Visibility == ViewStates.Gone
                                               && senderPhoneView.Visibility == ViewStates.Gone
                                               && senderAddressView.Visibility == ViewStates.Gone
                                               && senderCallButton.Visibility == ViewStates.Gone) 
                                               ? ViewStates.Gone : ViewStates.Visible;

                var recipientCompanyView = FindViewById<TextView>(Resource.Id.textViewRecipientCompany);
                recipientCompanyView.Text = deliveryItem.RecipientCompany;

                if (Helper.IsEmptyString(deliveryItem.RecipientCompany))
                {
                    recipientCompanyView.Visibility = ViewStates.Gone;
                }

                var recipientPersonView = FindViewById<TextView>(Resource.Id.textViewRecipientContactPerson);
                recipientPersonView.Text = deliveryItem.RecipientContactPerson;

                if (Helper.IsEmptyString(deliveryItem.RecipientContactPerson))
                {
                    recipientPersonView.Visibility = ViewStates.Gone;
                }

                var recipientPhoneView = FindViewById<TextView>(Resource.Id.textViewRecipientPhone);
                recipientPhoneView.Text = deliveryItem.RecipientPhone;

                if (Helper.IsEmptyString(deliveryItem.RecipientPhone))
                {
                    recipientPhoneView.Visibility = ViewStates.Gone;
                }

                var recipientAddressView = FindViewById<TextView>(Resource.Id.textViewRecipientAddress);
                recipientAddressView.Text = deliveryItem.RecipientAddress;

                if (Helper.IsEmptyString(deliveryItem.RecipientAddress))
                {
                    recipientAddressView.Visibility = ViewStates.Gone;
                }

                var recipientCallButton = FindViewById<Button>(Resource.Id.buttonRecipientCall);
                recipientCallButton.Text = deliveryItem.RecipientPhone;

                if (Helper.IsEmptyString(deliveryItem.RecipientPhone))
                {
                    recipientCallButton.Visibility = ViewStates.Gone;
                }

                var titleRecipientInfoView = FindViewById<TextView>(Resource.Id.titleRecipientInfo);

                // The recipient heading follows the same all-hidden rule over the recipient views
                // and their call button.
                titleRecipientInfoView.Visibility = (recipientCompanyView.Visibility == ViewStates.Gone
                                                  && recipientPersonView.Visibility == ViewStates.Gone
                                                  && recipientPhoneView.Visibility == ViewStates.Gone
                                                  && recipientAddressView.Visibility == ViewStates.Gone
                                                  && recipientCallButton.Visibility == ViewStates.Gone)
                                                  ? ViewStates.Gone : ViewStates.Visible;

                var customerNameView = FindViewById<TextView>(Resource.Id.textViewCustomerName);
                customerNameView.Text = deliveryItem.CustomerName;

                if (Helper.IsEmptyString(deliveryItem.CustomerName))
                {
                    customerNameView.Visibility = ViewStates.Gone;
                }

                var titleCustomerView = FindViewById<TextView>(Resource.Id.titleCustomer);
                // Only the customer name controls this title. The status, phone and payment-type
                // views below can still show under a hidden title.
                titleCustomerView.Visibility = (customerNameView.Visibility == ViewStates.Gone) ? ViewStates.Gone : ViewStates.Visible;

                var customerStatusView = FindViewById<TextView>(Resource.Id.textViewCustomerStatus);
                customerStatusView.Text = deliveryItem.CustomerStatus;

                if (Helper.IsEmptyString(deliveryItem.CustomerStatus))
                {
                    customerStatusView.Visibility = ViewStates.Gone;
                }

                var customerPhoneView = FindViewById<TextView>(Resource.Id.textViewCustomerPhone);
                customerPhoneView.Text = deliveryItem.CustomerPhone;

                if (Helper.IsEmptyString(deliveryItem.CustomerPhone))
                {
                    customerPhoneView.Visibility = ViewStates.Gone;
                }

                var paymentTypeView = FindViewById<TextView>(Resource.Id.textViewPaymentType);
                paymentTypeView.Text = deliveryItem.PaymentType;

                if (Helper.IsEmptyString(deliveryItem.PaymentType))
                {
                    paymentTypeView.Visibility = ViewStates.Gone;
                }

                #endregion
            }

            // The base call comes after the views are filled. Android requires the override to
            // call through to base.OnResume.
            base.OnResume();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the number from the button's text, which OnResume set to RecipientPhone, rather
        /// than from _item. An empty label does nothing.
        /// </summary>
        private void ReceiverCallButton_Click(object sender, EventArgs e)
        {
            var button = sender as Button;

            if (button != null)
            {
                if (!String.IsNullOrEmpty(button.Text))
                {
                    var phoneNumber = CleanupPhoneNumber(button.Text);
                    StartDialer(phoneNumber);
                }
            }
        }

        /// <summary>
        /// Same path as the recipient handler, used for the sender button. Both trim the text
        /// through CleanupPhoneNumber and then call StartDialer.
        /// </summary>
        private void SenderCallButton_Click(object sender, EventArgs e)
        {
            var button = sender as Button;

            if (button != null)
            {
                if (!String.IsNullOrEmpty(button.Text))
                {
                    var phoneNumber = CleanupPhoneNumber(button.Text);
                    StartDialer(phoneNumber);
                }
            }
        }

        private string CleanupPhoneNumber(string phoneNumber)
        {
            // Only leading and trailing whitespace is removed. For example, " +7 900 12 " gives
            // "+7 900 12", and inner spaces and symbols are kept.
            return phoneNumber.Trim();
        }

        private void StartDialer(String phoneNumber)
        {
            // Builds a tel: URI from the trimmed number.
            var uri = Android.Net.Uri.Parse(String.Format("tel:{0}", phoneNumber));
            // ACTION_VIEW with a tel: URI opens the dialer with the number filled in but does not
            // place the call, so the CALL_PHONE permission is not needed.
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        #endregion

        #region Event handlers

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Adds the single entry in group 0 and order 0, with MenuEdit as its item id so the
            // selection handler can recognise it.
            menu.Add(0, MenuEdit, 0, "Занести данные");
            // Returning true makes the menu show.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case MenuEdit:
                    var intent = new Intent(this, typeof(CompletedDeliveryDetailsEditorActivity));

                    // The item is looked up and merged again when the entry is tapped, instead of
                    // reusing _item, so the editor receives the current merged state.
                    var deliveryItem = Global.CompleteItems.Where(objItem => Object.Equals(objItem.DeliveryID, new Guid(_deliveryId))).FirstOrDefault();

                    // Замержим данные из паралельно созданного редактора:
                    deliveryItem = Global.DelayedSave.GetSaveMergedDeliveryItem(deliveryItem);

                    _item = deliveryItem;

                    // The whole merged item goes to the editor as a serialized string under the
                    // "item" key.
                    intent.PutExtra("item", DeliveryItem.Serialize(_item));

                    // The editor's answer arrives in OnActivityResult with SaveRequestCode.
                    StartActivityForResult(intent, SaveRequestCode);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled results and results for other request codes leave _mode and _item
            // unchanged.
            if (requestCode == SaveRequestCode && resultCode == Result.Ok)
            {
                // Stored in the field so that OnBackPressed later returns the same subset of
                // fields that the editor changed.
                _mode = data.GetIntExtra("Mode", 0);

                // Sender mode updates only SenderDateTime. Recipient mode updates the four
                // recipient fields. SenderAndRecipient mode updates all five. The dates pass
                // through Helper.DeserializeDateTime from their string form.
                if (_mode == (Int32)InfoEditMode.Sender)
                {
                    _item.SenderDateTime = Helper.DeserializeDateTime(data.GetStringExtra("SenderDateTime"));
                }
                else if (_mode == (Int32)InfoEditMode.Recipient)
                {
                    _item.RecipientCompanyName = data.GetStringExtra("RecipientCompanyName");
                    _item.RecipientFullName = data.GetStringExtra("RecipientFullName");
                    _item.RecipientPosition = data.GetStringExtra("RecipientPosition");
                    _item.RecipientDateTime = Helper.DeserializeDateTime(data.GetStringExtra("RecipientDateTime"));
                }
                else if (_mode == (Int32)InfoEditMode.SenderAndRecipient)
				{
                    _item.SenderDateTime = Helper.DeserializeDateTime(data.GetStringExtra("SenderDateTime"));

                    _item.RecipientCompanyName = data.GetStringExtra("RecipientCompanyName");
                    _item.RecipientFullName = data.GetStringExtra("RecipientFullName");
                    _item.RecipientPosition = data.GetStringExtra("RecipientPosition");
                    _item.RecipientDateTime = Helper.DeserializeDateTime(data.GetStringExtra("RecipientDateTime"));
                }
            }
        }

        /// <summary>
        /// Always reports Result.Ok, even when nothing was edited. In that case only DeliveryID and
        /// Mode are returned. DeliveryID comes from the "ItemID" extra, so it is sent even when
        /// OnResume found no matching item.
        /// </summary>
        public override void OnBackPressed()
        {
            // Starts an empty result intent; extras are added below according to _mode.
            var intent = new Intent();

            // The keys and branches match those in OnActivityResult, with Helper.SerializeDateTime
            // as the counterpart of the deserializer used there. This lets the caller read the
            // result in the same way.
            if (_mode == (Int32)InfoEditMode.Sender)
            {
                intent.PutExtra("SenderDateTime", Helper.SerializeDateTime(_item.SenderDateTime));
            }
            else if (_mode == (Int32)InfoEditMode.Recipient)
            {
                intent.PutExtra("RecipientCompanyName", _item.RecipientCompanyName);
                intent.PutExtra("RecipientFullName", _item.RecipientFullName);
                intent.PutExtra("RecipientPosition", _item.RecipientPosition);
                intent.PutExtra("RecipientDateTime", Helper.SerializeDateTime(_item.RecipientDateTime));
            }
            else if (_mode == (Int32)InfoEditMode.SenderAndRecipient)
            {
                intent.PutExtra("SenderDateTime", Helper.SerializeDateTime(_item.SenderDateTime));

                intent.PutExtra("RecipientCompanyName", _item.RecipientCompanyName);
                intent.PutExtra("RecipientFullName", _item.RecipientFullName);
                intent.PutExtra("RecipientPosition", _item.RecipientPosition);
                intent.PutExtra("RecipientDateTime", Helper.SerializeDateTime(_item.RecipientDateTime));
            }

            // Parsing and re-printing puts the id in the standard lowercase hyphenated Guid form.
            // For example, an "ItemID" given in upper case comes back in lower case.
            intent.PutExtra("DeliveryID", new Guid(_deliveryId).ToString());
            // The mode is sent even when it is still 0, so the caller can tell which fields, if
            // any, were included.
            intent.PutExtra("Mode", _mode);

            // The result must be set before base.OnBackPressed, which finishes the activity;
            // setting it after would not reach the caller.
            SetResult(Result.Ok, intent);

            base.OnBackPressed();
        }

        #endregion
    }
}

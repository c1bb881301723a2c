/*
 * Shows the details of one delivery, taken from the serialized item in the "Item" extra, in four
 * sections: shipment information, sender, receiver and payer. Each field view gets its item value
 * and is hidden when Helper.IsEmptyString reports that value empty. Each section header is then
 * shown or hidden from the visibility of the views under it, so a header must be set after its
 * fields. The sender and receiver call buttons carry the phone number as their text. Their click
 * handlers read it back from the button, trim it and open the dialer with a tel: URI.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Android.Net;
using Android.Graphics;

using BelvaNex.Models;

namespace BelvaNex
{
    /// <summary>
    /// NewDeliveryListActivity starts this with StartActivityForResult, but this activity never
    /// calls SetResult, so the caller gets the default cancelled result when the user goes back.
    /// </summary>
    [Activity(Label = "Новая доставка")]
    public class NewDeliveryDetailsActivity : Activity
    {

        /// <summary>
        /// Everything is read once, at creation; nothing here refreshes the views later.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NewDeliveryDetails);

            // The byte array is the one NewDeliveryListActivity writes with DeliveryItem.Serialize
            // under the same key, so both sides must keep the key and the format in step.
            DeliveryItem item = DeliveryItem.Deserialize(Intent.GetByteArrayExtra("Item"));


            // When deserialization yields null, every view stays as the layout inflated it and no
            // click handler is attached.
            if (item != null) {
                // РАЗДЕЛ ИНФОРМАЦИЯ
                var dispatch_number = FindViewById<TextView>(Resource.Id.DeliveryDetailsDispatch_number);
                // Every field below follows this pattern: assign the value, then hide the view
                // with Gone when the value is empty. Unlike Invisible, Gone also gives up the
                // view's space in the layout.
                dispatch_number.Text = item.DispatchNumber;
                if (Helper.IsEmptyString(item.DispatchNumber))
                {
                    dispatch_number.Visibility = ViewStates.Gone;
                }

                var deliveryType = FindViewById<TextView>(Resource.Id.DeliveryDetailsDeliveryType);
                deliveryType.Text = item.DeliveryType;
                if (Helper.IsEmptyString(item.DeliveryType))
                {
                    deliveryType.Visibility = ViewStates.Gone;
                }

                var serviceType = FindViewById<TextView>(Resource.Id.DeliveryDetailsServiceType);
                serviceType.Text = item.ServiceType;
                if (Helper.IsEmptyString(item.ServiceType))
                {
                    serviceType.Visibility = ViewStates.Gone;
                }

                var weight = FindViewById<TextView>(Resource.Id.DeliveryDetailsWeight);
                // Weight has no empty check. It is always formatted with the kilogram suffix, so a
                // weight of 3 gives "3 кг", and its visibility is never changed here.
                weight.Text = String.Format("{0} кг", item.PhysicalWeight); 
                            
                var barcode = FindViewById<TextView>(Resource.Id.DeliveryDetailsBarcode);
                barcode.Text = item.BarCode;
                if (Helper.IsEmptyString(item.BarCode))
                {
                    barcode.Visibility = ViewStates.Gone;
                }

                var cargoTime = FindViewById<TextView>(Resource.Id.DeliveryDetailsCargoTime);
                // Only the presence of the date is checked. For 5 March with a time of 14:30 the
                // text is "05.03 14:30": the year is dropped, and PickupTime is appended as it is
                // even when empty.
                if (item.PickupDate != null)
                {
                    cargoTime.Text = String.Format("{0:00}.{1:00} {2}", item.PickupDate.Value.Day, item.PickupDate.Value.Month, item.PickupTime);
                }
                else
                {
                    cargoTime.Visibility = ViewStates.Gone;
                }

                var cargoDescription = FindViewById<TextView>(Resource.Id.DeliveryDetailsCargoDesc);
                cargoDescription.Text = item.DeliveryDirection;
                if (Helper.IsEmptyString(item.DeliveryDirection))
                {
                    cargoDescription.Visibility = ViewStates.Gone;
                }
  
                
                var notifyName = FindViewById<TextView>(Resource.Id.DeliveryDetailsNotifyName);
                notifyName.Text = item.NotifycationName;
                if (Helper.IsEmptyString(item.NotifycationName))
                {
                    notifyName.Visibility = ViewStates.Gone;
                }

                var newInfoHeader = FindViewById<TextView>(Resource.Id.NewInfoHeader);
                // Hidden only when all eight information views are Gone. Weight's visibility is
                // never set above, so unless the layout starts it hidden, this header stays
                // visible.
                newInfoHeader.Visibility = (dispatch_number.Visibility == ViewStates.Gone) 
                                            && (deliveryType.Visibility == ViewStates.Gone)
                                            && (serviceType.Visibility == ViewStates.Gone)
                                            && (weight.Visibility == ViewStates.Gone)
                                            && (cargoTime.Visibility == ViewStates.Gone)
                                            && (cargoDescription.Visibility == ViewStates.Gone)
                                            && (notifyName.Visibility == ViewStates.Gone)
                                            && (barcode.Visibility == ViewStates.Gone) ? ViewStates.Gone : ViewStates.Visible; 
                  
    
                // РАЗДЕЛ Отправитель
                var comments = FindViewById<TextView>(Resource.Id.DeliveryDetailsComments);
                comments.Text = item.Comments;
                if (Helper.IsEmptyString(item.Comments))
                {
                    comments.Visibility = ViewStates.Gone;
                }

                var commentsHeader = FindViewById<TextView>(Resource.Id.CommentsHeader);
                // The comments header covers only the single comment view, so it copies that
                // view's visibility directly.
                commentsHeader.Visibility = comments.Visibility; 

                var company = FindViewById<TextView>(Resource.Id.DeliveryDetailsSenderCompany);
                company.Text = item.SenderCompany;
                if (Helper.IsEmptyString(item.SenderCompany))
                {
                    company.Visibility = ViewStates.Gone;
                }

                var personName = FindViewById<TextView>(Resource.Id.DeliveryDetailsSenderName);
                personName.Text = item.SenderContactPerson;
                if (Helper.IsEmptyString(item.SenderContactPerson))
                {
                    personName.Visibility = ViewStates.Gone;
                }

                var personPhone = FindViewById<TextView>(Resource.Id.DeliveryDetailsSenderPhone);
                personPhone.Text = item.SenderPhone;
                if (Helper.IsEmptyString(item.SenderPhone))
                {
                    personPhone.Visibility = ViewStates.Gone;
                }

                var personAddress = FindViewById<TextView>(Resource.Id.DeliveryDetailsSenderAddress);
                personAddress.Text = item.SenderAddress;
                if (Helper.IsEmptyString(item.SenderAddress))
                {
                    personAddress.Visibility = ViewStates.Gone;
                }

                // The button text is also the number source for SenderCallButton_Click, so it must
                // hold the phone value.
                var phoneButton = FindViewById<Button>(Resource.Id.DeliverySenderPhoneButton);
                phoneButton.Text = item.SenderPhone;
                // Attached before the empty check. A Gone button receives no taps, so the handler
                // only runs when a number is present.
                phoneButton.Click += SenderCallButton_Click;
                if (Helper.IsEmptyString(item.SenderPhone))
                {
                    phoneButton.Visibility = ViewStates.Gone;
                }

                var senderHeader = FindViewById<TextView>(Resource.Id.SenderHeader);
                // The header is hidden only when every sender field and the call button are hidden.
                senderHeader.Visibility = (company.Visibility == ViewStates.Gone)
                                            && (personName.Visibility == ViewStates.Gone)
                                            && (personPhone.Visibility == ViewStates.Gone)
                                            && (personAddress.Visibility == ViewStates.Gone)
                                            && (phoneButton.Visibility == ViewStates.Gone) ? ViewStates.Gone : ViewStates.Visible; 
                  
                
                // РАЗДЕЛ Получателя
                var receiverCompany = FindViewById<TextView>(Resource.Id.DeliveryDetailsReceiverCompany);
                receiverCompany.Text = item.RecipientCompany;
                if (Helper.IsEmptyString(item.RecipientCompany))
                {
                    receiverCompany.Visibility = ViewStates.Gone;
                }

                var receiverPersonName = FindViewById<TextView>(Resource.Id.DeliveryDetailsReceiverName);
                receiverPersonName.Text = item.RecipientContactPerson;
                if (Helper.IsEmptyString(item.RecipientContactPerson))
                {
                    receiverPersonName.Visibility = ViewStates.Gone;
                }

                var receiverPersonPhone = FindViewById<TextView>(Resource.Id.DeliveryDetailsReceiverPhone);
                receiverPersonPhone.Text = item.RecipientPhone;
                if (Helper.IsEmptyString(item.RecipientPhone))
                {
                    receiverPersonPhone.Visibility = ViewStates.Gone;
                }

                var receiverPersonAddress = FindViewById<TextView>(Resource.Id.DeliveryDetailsReceiverAddress);
                receiverPersonAddress.Text = item.RecipientAddress;
                if (Helper.IsEmptyString(item.RecipientAddress))
                {
                    receiverPersonAddress.Visibility = ViewStates.Gone;
                }

                var receiverCallButton = FindViewById<Button>(Resource.Id.DeliveryReceiverPhoneButton);
                receiverCallButton.Text = item.RecipientPhone;
                receiverCallButton.Click += ReceiverCallButton_Click;
                if (Helper.IsEmptyString(item.RecipientPhone))
                {
                    receiverCallButton.Visibility = ViewStates.Gone;
                }

                var receiverHeader = FindViewById<TextView>(Resource.Id.ReceiverHeader);
                // Same rule as the sender header: shown if any receiver field is visible.
                receiverHeader.Visibility = (receiverCompany.Visibility == ViewStates.Gone)
                                            && (receiverPersonName.Visibility == ViewStates.Gone)
                                            && (receiverPersonPhone.Visibility == ViewStates.Gone)
                                            && (receiverPersonAddress.Visibility == ViewStates.Gone)
                                            && (receiverCallButton.Visibility == ViewStates.Gone) ? ViewStates.Gone : ViewStates.Visible;

                // РАЗДЕЛ Плательщика
                var customerName = FindViewById<TextView>(Resource.Id.DeliveryDetailsCustomerOrg);
                customerName.Text = item.CustomerName;
                if (Helper.IsEmptyString(item.CustomerName))
                {
                    customerName.Visibility = ViewStates.Gone;
                }
                var payerHeader = FindViewById<TextView>(Resource.Id.PayerHeader);
                // This header follows only the customer name: if the name is empty, the header is
                // hidden even while the category, phone or payment kind below it are shown.
                payerHeader.Visibility = customerName.Visibility == ViewStates.Gone ? ViewStates.Gone : ViewStates.Visible;

                var payerCategory = FindViewById<TextView>(Resource.Id.DeliveryDetailsCustomerCategory);
                payerCategory.Text = item.CustomerStatus;
                if (Helper.IsEmptyString(item.CustomerStatus))
                {
                    payerCategory.Visibility = ViewStates.Gone;
                }

                var payerPhone = FindViewById<TextView>(Resource.Id.DeliveryDetailsCustomerPhone);
                payerPhone.Text = item.CustomerPhone;
                if (Helper.IsEmptyString(item.CustomerPhone))
                {
                    payerPhone.Visibility = ViewStates.Gone;
                }

                var paymentKind = FindViewById<TextView>(Resource.Id.DeliveryDetailsPaymentKind);
                paymentKind.Text = item.PaymentType;
                if (Helper.IsEmptyString(item.PaymentType))
                {
                    paymentKind.Visibility = ViewStates.Gone;
                }

            }
            
        }
 

        /// <summary>
        /// This does the same as SenderCallButton_Click. Both take the number from whichever button
        /// raised the event, not from the item.
        /// </summary>
        void ReceiverCallButton_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // Nothing happens when the sender is not a Button or its text is empty.
            if (button != null && !string.IsNullOrEmpty(button.Text))
            {
                var phone = CleanupPhoneNumber(button.Text);
                StartDialer(phone);
            }
        }

        void SenderCallButton_Click (object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button != null && !string.IsNullOrEmpty(button.Text))
            {
                var phone = CleanupPhoneNumber(button.Text);
                StartDialer(phone);
            }
        }

        /// <summary>
        /// Only leading and trailing whitespace is trimmed; spaces, dashes and brackets inside the
        /// number are passed on, so " 123-45 " becomes "123-45".
        /// </summary>
        string CleanupPhoneNumber (string phoneNumber)
        {
            return phoneNumber.Trim ();
        }

        void StartDialer(string phoneNumber)
        {
            // ActionView with a tel: URI opens the dialer with the number filled in and leaves
            // placing the call to the user.
            var uri = Android.Net.Uri.Parse(String.Format("tel:{0}", phoneNumber));
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
    }
}

/*
 * Shows one delivery's details on a screen. The item arrives as a serialized byte array under the
 * intent extra "Item". OnCreate copies each field into its view and hides views whose value is
 * empty. It then hides each section caption when every view under it is hidden, so each caption
 * step has to run after its fields. The sender and recipient phone buttons keep their number as
 * button text, and their click handlers read it back to open the dialer.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using AlmeNo.DataService.MobileApplication;

namespace BelvaNex
{
    /// <summary>
    /// Plain Activity subclass; everything it shows depends on the "Item" extra supplied by whoever
    /// starts it.
    /// </summary>
    public class BaseDeliveryDetailsActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityDeliveryDetails);

            // When deserialization yields null, the block below is skipped and the layout keeps
            // its default contents and visibility.
            var item = DeliveryItem.Deserialize(base.Intent.GetByteArrayExtra("Item"));
            if (item != null)
            {
                // Номер отправления
                var tbDispatchNumber = FindViewById<TextView>(Resource.Id.TextDispatchNumber);
                // Same pattern for each text field below: assign the value, then set the view to
                // Gone when Helper.IsEmptyString returns true for it.
                tbDispatchNumber.Text = item.DispatchNumber;
                if (Helper.IsEmptyString(item.DispatchNumber))
                    tbDispatchNumber.Visibility = ViewStates.Gone;

                // Тип доставки
                var tbDeliveryType = FindViewById<TextView>(Resource.Id.TextDeliveryType);
                tbDeliveryType.Text = item.DeliveryType;
                if (Helper.IsEmptyString(item.DeliveryType))
                    tbDeliveryType.Visibility = ViewStates.Gone;

                // Тип сервиса
                var tbServiceType = FindViewById<TextView>(Resource.Id.TextServiceType);
                tbServiceType.Text = item.ServiceType;
                if (Helper.IsEmptyString(item.ServiceType))
                    tbServiceType.Visibility = ViewStates.Gone;

                // Вес
                var tbPhysicalWeight = FindViewById<TextView>(Resource.Id.TextPhysicalWeight);
                // Weight is always formatted with " кг" and this code never hides its view, so its
                // visibility in the caption test below comes from the layout.
                tbPhysicalWeight.Text = item.PhysicalWeight.ToString() + " кг";

                // ШК
                var tbBarCode = FindViewById<TextView>(Resource.Id.TextBarCode);
                tbBarCode.Text = item.BarCode;
                if (Helper.IsEmptyString(item.BarCode))
                    tbBarCode.Visibility = ViewStates.Gone;

                // Информация о доставке
                var tbToCE = item.DeadlineReportDate != null ? String.Format("в СЕ до {0:HH:mm}", item.DeadlineReportDate) : "в СЕ до --:--";
                string stringDate = null;
                // Day and month are zero-padded and followed by PickupTime, e.g. the 3rd of March
                // gives "03.03 " plus the pickup time; stays null when there is no pickup date.
                if (item.PickupDate != null)
                    stringDate = String.Format("{0:00}.{1:00} {2}", item.PickupDate.Value.Day, item.PickupDate.Value.Month, item.PickupTime);
                TextView tbPickupDate = FindViewById<TextView>(Resource.Id.TextPickupDate);
                    // Four cases: only a pickup date shows stringDate, only a deadline shows the
                    // deadline text, both are joined with a space, and neither hides the view.
                    if (item.PickupDate != null && item.DeadlineReportDate == null) tbPickupDate.Text = stringDate;
                    else if (item.PickupDate == null && item.DeadlineReportDate != null) tbPickupDate.Text = tbToCE;
                    else if (item.PickupDate != null && item.DeadlineReportDate != null) tbPickupDate.Text = String.Format("{0} {1}", stringDate, tbToCE);
                    else tbPickupDate.Visibility = ViewStates.Gone;
                // Direction and notification name use the same empty-hides-view rule as the fields
                // above.
                var tbDeliveryDirection = FindViewById<TextView>(Resource.Id.TextDeliveryDirection);
                tbDeliveryDirection.Text = item.DeliveryDirection;
                if (Helper.IsEmptyString(item.DeliveryDirection))
                    tbDeliveryDirection.Visibility = ViewStates.Gone;
                var tbNotifycationName = FindViewById<TextView>(Resource.Id.TextNotifycationName);
                tbNotifycationName.Text = item.NotifycationName;
                if (Helper.IsEmptyString(item.NotifycationName))
                    tbNotifycationName.Visibility = ViewStates.Gone;
                var tbDeliveryInfoCaption = FindViewById<TextView>(Resource.Id.TextDeliveryInfoCaption);
                // The delivery caption stays visible if at least one of the eight views is
                // visible; it reads their final visibility, so it must stay after all of them.
                tbDeliveryInfoCaption.Visibility =
                    tbDispatchNumber.Visibility == ViewStates.Gone &&
                    tbDeliveryType.Visibility == ViewStates.Gone &&
                    tbServiceType.Visibility == ViewStates.Gone &&
                    tbPhysicalWeight.Visibility == ViewStates.Gone &&
                    tbPickupDate.Visibility == ViewStates.Gone &&
                    tbDeliveryDirection.Visibility == ViewStates.Gone &&
                    tbNotifycationName.Visibility == ViewStates.Gone &&
                    tbBarCode.Visibility == ViewStates.Gone
                    ? ViewStates.Gone : ViewStates.Visible;

                // Комментарии
                var tbComments = FindViewById<TextView>(Resource.Id.TextComments);
                // Comments get their own caption rather than sharing the delivery one.
                tbComments.Text = item.Comments;
                if (Helper.IsEmptyString(item.Comments))
                    tbComments.Visibility = ViewStates.Gone;
                var tbCommentsCaption = FindViewById<TextView>(Resource.Id.TextCommentsCaption);
                // The caption copies the comments view's visibility, so both show or hide
                // together.
                tbCommentsCaption.Visibility = tbComments.Visibility;

                // Отправитель 
                var tbSenderCompany = FindViewById<TextView>(Resource.Id.TextSenderCompany);
                // Sender fields follow the same empty-hides-view rule.
                tbSenderCompany.Text = item.SenderCompany;
                if (Helper.IsEmptyString(item.SenderCompany))
                    tbSenderCompany.Visibility = ViewStates.Gone;
                var tbSenderContactPerson = FindViewById<TextView>(Resource.Id.TextSenderContactPerson);
                tbSenderContactPerson.Text = item.SenderContactPerson;
                if (Helper.IsEmptyString(item.SenderContactPerson))
                    tbSenderContactPerson.Visibility = ViewStates.Gone;
                var tbSenderPhone = FindViewById<TextView>(Resource.Id.TextSenderPhone);
                tbSenderPhone.Text = item.SenderPhone;
                if (Helper.IsEmptyString(item.SenderPhone))
                    tbSenderPhone.Visibility = ViewStates.Gone;
                var tbSenderAddress = FindViewById<TextView>(Resource.Id.TextSenderAddress);
                tbSenderAddress.Text = item.SenderAddress;
                if (Helper.IsEmptyString(item.SenderAddress))
                    tbSenderAddress.Visibility = ViewStates.Gone;
                // The button text carries the phone number that SenderCallButton_Click reads back,
                // so the text must be set before the handler can use it.
                var btSenderPhone = FindViewById<Button>(Resource.Id.TextSenderPhoneButton);
                btSenderPhone.Text = item.SenderPhone;
                // The handler is attached even when the button is hidden just below; a hidden
                // button receives no taps.
                btSenderPhone.Click += new EventHandler(SenderCallButton_Click);
                if (Helper.IsEmptyString(item.SenderPhone))
                    btSenderPhone.Visibility = ViewStates.Gone;
                var tbSenderInfoCaption = FindViewById<TextView>(Resource.Id.TextSenderInfoCaption);
                // The sender caption hides only when all four text views and the call button are
                // hidden.
                tbSenderInfoCaption.Visibility = 
                    tbSenderCompany.Visibility == ViewStates.Gone &&
                    tbSenderContactPerson.Visibility == ViewStates.Gone &&
                    tbSenderPhone.Visibility == ViewStates.Gone &&
                    tbSenderAddress.Visibility == ViewStates.Gone &&
                    btSenderPhone.Visibility == ViewStates.Gone 
                    ? ViewStates.Gone : ViewStates.Visible;

                // Получатель 
                var tbRecipientCompany = FindViewById<TextView>(Resource.Id.TextReceiverCompany);
                // Recipient fields mirror the sender block, using the Receiver view IDs.
                tbRecipientCompany.Text = item.RecipientCompany;
                if (Helper.IsEmptyString(item.RecipientCompany))
                    tbRecipientCompany.Visibility = ViewStates.Gone;
                var tbRecipientContactPerson = FindViewById<TextView>(Resource.Id.TextReceiverContactPerson);
                tbRecipientContactPerson.Text = item.RecipientContactPerson;
                if (Helper.IsEmptyString(item.RecipientContactPerson))
                    tbRecipientContactPerson.Visibility = ViewStates.Gone;
                var tbRecipientPhone = FindViewById<TextView>(Resource.Id.TextReceiverPhone);
                tbRecipientPhone.Text = item.RecipientPhone;
                if (Helper.IsEmptyString(item.RecipientPhone))
                    tbRecipientPhone.Visibility = ViewStates.Gone;
                var tbRecipientAddress = FindViewById<TextView>(Resource.Id.TextReceiverAddress);
                tbRecipientAddress.Text = item.RecipientAddress;
                if (Helper.IsEmptyString(item.RecipientAddress))
                    tbRecipientAddress.Visibility = ViewStates.Gone;
                var btRecipientPhone = FindViewById<Button>(Resource.Id.TextReceiverPhoneButton);
                // As with the sender, the number stored as button text is what
                // ReceiverCallButton_Click dials.
                btRecipientPhone.Text = item.RecipientPhone;
                btRecipientPhone.Click += new EventHandler(ReceiverCallButton_Click);
                if (Helper.IsEmptyString(item.RecipientPhone))
                    btRecipientPhone.Visibility = ViewStates.Gone;
                var tbRecepientInfoCaption = FindViewById<TextView>(Resource.Id.TextReceiverInfoCaption);
                // The recipient caption hides only when all five recipient views are hidden.
                tbRecepientInfoCaption.Visibility =
                    tbRecipientCompany.Visibility == ViewStates.Gone &&
                    tbRecipientContactPerson.Visibility == ViewStates.Gone &&
                    tbRecipientPhone.Visibility == ViewStates.Gone &&
                    tbRecipientAddress.Visibility == ViewStates.Gone &&
                    btRecipientPhone.Visibility == ViewStates.Gone 
                    ? ViewStates.Gone : ViewStates.Visible;

                // Дополнительная информация
                var tbCustomerName = FindViewById<TextView>(Resource.Id.TextCustomerName);
                // Additional information: only the customer name has a caption tied to its value.
                tbCustomerName.Text = item.CustomerName;
                if (Helper.IsEmptyString(item.CustomerName))
                    tbCustomerName.Visibility = ViewStates.Gone;
                var tbCustomerNameCaption = FindViewById<TextView>(Resource.Id.TextCustomerNameCaption);
                // The name caption follows the name view: hidden when the name is hidden, visible
                // otherwise.
                tbCustomerNameCaption.Visibility = tbCustomerName.Visibility == ViewStates.Gone ? ViewStates.Gone : ViewStates.Visible;
                // Status, phone and payment type are hidden individually, and no caption depends
                // on them.
                var tbCustomerStatus = FindViewById<TextView>(Resource.Id.TextCustomerStatus);
                tbCustomerStatus.Text = item.CustomerStatus;
                if (Helper.IsEmptyString(item.CustomerStatus))
                    tbCustomerStatus.Visibility = ViewStates.Gone;
                var tbCustomerPhone = FindViewById<TextView>(Resource.Id.TextCustomerPhone);
                tbCustomerPhone.Text = item.CustomerPhone;
                if (Helper.IsEmptyString(item.CustomerPhone))
                    tbCustomerPhone.Visibility = ViewStates.Gone;
                var tbDeliveryPaymentType = FindViewById<TextView>(Resource.Id.TextDeliveryPaymentType);
                tbDeliveryPaymentType.Text = item.PaymentType;
                if (Helper.IsEmptyString(item.PaymentType))
                    tbDeliveryPaymentType.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Reads the number from the tapped button's own text, which OnCreate set to
        /// RecipientPhone; a null sender or empty text does nothing.
        /// </summary>
        private void ReceiverCallButton_Click(object sender, EventArgs e)
        {
            // The cast yields null when the sender is not a Button, and the check below then skips
            // dialing.
            var t = sender as Button;
            if (t != null && !String.IsNullOrEmpty(t.Text))
            {
                var phone = CleanupPhoneNumber(t.Text);
                StartDialer(phone);
            }
        }

        /// <summary>
        /// Same steps as the recipient handler, using the sender button whose text is SenderPhone.
        /// </summary>
        private void SenderCallButton_Click(object sender, EventArgs e)
        {
            var t = sender as Button;
            if (t != null && !String.IsNullOrEmpty(t.Text)) 
            {
                var phone = CleanupPhoneNumber(t.Text);
                StartDialer(phone);
            }
        }

        /// <summary>
        /// Only leading and trailing whitespace is removed; spaces, dashes or brackets inside the
        /// number pass on into the tel: URI unchanged.
        /// </summary>
        private string CleanupPhoneNumber(string phoneNumber)
        {
            return phoneNumber.Trim();
        }

        /// <summary>
        /// Builds a tel: URI and starts an ActionView intent with it; e.g. " 123 " trimmed to "123"
        /// becomes "tel:123", and the system chooses the activity that handles it.
        /// </summary>
        private void StartDialer(string phoneNumber)
        {
             var uri = Android.Net.Uri.Parse ("tel:" + phoneNumber);
             var intent = new Intent (Intent.ActionView, uri);
             StartActivity (intent);
        }
    }
}

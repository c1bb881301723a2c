/*
 * Shows and edits the completion details of one delivery: the sender's pickup date and time, the
 * recipient's company, name and position, and the date and time of receipt. OnCreate reads the
 * delivery from the intent and looks up any pending delayed save for it. Depending on the
 * delivery's direction it shows the sender fields, the recipient fields or both, and pending
 * values take precedence over the item's own. Each value is the caption of a button that pickers
 * and text dialogs rewrite, and a fixed placeholder caption marks an unfilled field. Pressing Back
 * validates the visible fields, parses the captions into an ExecutedDetailsData, queues it for a
 * delayed save and closes; a web-service completion handler copies saved values into the item,
 * stores them locally and returns them to the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using AlmeNo.DataService.MobileApplication;
using BelvaNex;

namespace BelvaNex
{
    [Activity(Label = "Завершённая доставка")]			
    public partial class CompletedDeliveryDetailsEditorActivity : Activity
    {
        /// <summary>
        /// The delivery being edited, deserialized from the "item" extra. Its DeliveryDirection
        /// decides which sections are shown, validated and saved, and the completion handler writes
        /// saved captions back into it.
        /// </summary>
        private DeliveryItem _item;
        /// <summary>
        /// Pending data for this delivery from the delayed-save store, or null when there is none.
        /// When it is present, its non-empty values override the item's own values in OnCreate.
        /// </summary>
        private ExecutedDetailsData _cache;

        /// <summary>
        /// Each field is a pair: a label view ending in "Info" and a button whose caption holds the
        /// value itself. The label and button are hidden and shown together, and validation and
        /// saving read the values straight from the button captions.
        /// </summary>
        private TextView _senderDateButtonInfo;
        private TextView _senderTimeButtonInfo;
        private TextView _recipientCompanyNameButtonInfo;
        private TextView _recipientFullNameButtonInfo;
        private TextView _recipientPositionButtonInfo;
        private TextView _recipientDateButtonInfo;
        private TextView _recipientTimeButtonInfo;

        private Button _senderDateButton;
        private Button _senderTimeButton;
        private Button _recipientCompanyNameButton;
        private Button _recipientFullNameButton;
        private Button _recipientPositionButton;
        private Button _recipientDateButton;
        private Button _recipientTimeButton;

        /// <summary>
        /// Text boxes of the latest edit dialog for each text field. Each Show*Dialog call creates
        /// a new box and stores it here, and the matching *Selected handler reads it when OK is
        /// pressed.
        /// </summary>
        private EditText _showRecipientCompanyNameInnerText;
        private EditText _showRecipientFullNameInnerText;
        private EditText _showRecipientPositionInnerText;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.BigEmptyMarker);
            // The result starts as Canceled, so the caller receives Canceled unless a later step
            // calls SetResult with Ok. The Back-button save path finishes without changing it.
            SetResult(Result.Canceled);
            // Everything below runs only when this yields an item. Otherwise no view is looked up
            // or wired, and every view field stays null.
            _item = DeliveryItem.Deserialize(Intent.GetByteArrayExtra("item"));

            _cache = null;

            if (_item != null)
            {
                _senderDateButtonInfo = FindViewById<TextView>(Resource.Id.senderDateButtonInfo);
                _senderDateButton = FindViewById<Button>(Resource.Id.senderDateButton);
                _senderDateButton.Click += new EventHandler(SenderDateButton_Click);

                _senderTimeButtonInfo = FindViewById<TextView>(Resource.Id.senderTimeButtonInfo);
                _senderTimeButton = FindViewById<Button>(Resource.Id.senderTimeButton);
                _senderTimeButton.Click += new EventHandler(SenderTimeButton_Click);



                _recipientCompanyNameButtonInfo = FindViewById<TextView>(Resource.Id.recipientCompanyNameButtonInfo);
                _recipientCompanyNameButton = FindViewById<Button>(Resource.Id.recipientCompanyNameButton);
                _recipientCompanyNameButton.Click += new EventHandler(RecipientCompanyNameButton_Click);

                _recipientFullNameButtonInfo = FindViewById<TextView>(Resource.Id.recipientFullNameButtonInfo);
                _recipientFullNameButton = FindViewById<Button>(Resource.Id.recipientFullNameButton);
                _recipientFullNameButton.Click += new EventHandler(RecipientFullNameButton_Click);

                _recipientPositionButtonInfo = FindViewById<TextView>(Resource.Id.recipientPositionButtonInfo);
                _recipientPositionButton = FindViewById<Button>(Resource.Id.recipientPositionButton);
                _recipientPositionButton.Click += new EventHandler(RecipientPositionButton_Click);

                _recipientDateButtonInfo = FindViewById<TextView>(Resource.Id.recipientDateButtonInfo);
                _recipientDateButton = FindViewById<Button>(Resource.Id.recipientDateButton);
                _recipientDateButton.Click += new EventHandler(RecipientDateButton_Click);

                _recipientTimeButtonInfo = FindViewById<TextView>(Resource.Id.recipientTimeButtonInfo);
                _recipientTimeButton = FindViewById<Button>(Resource.Id.recipientTimeButton);
                _recipientTimeButton.Click += new EventHandler(RecipientTimeButton_Click);


                // Every field starts hidden, and each direction branch below then shows only its
                // own section. A direction that matches none of the three checks leaves the screen
                // without any fields.
                HideAllControls();

                // The key is the delivery ID as a string. A non-null result means a save for this
                // delivery is still pending, and that also sets the status text below.
                _cache = Global.DelayedSave.GetCachedData((_item.DeliveryID).ToString());

                TextView saving = FindViewById<TextView>(Resource.Id.saving);
                // A saving-in-progress notice is shown only while a pending save exists; otherwise
                // the label is empty.
                saving.Text = _cache == null ? string.Empty : "В процессе сохранения ...";
                

                // There are three exclusive branches. Pickup-only shows the sender date and time,
                // delivered-only shows the recipient fields, and pickup-and-delivered shows both
                // sections under the same fill rules.
                if (Helper.IsPickuped(_item.DeliveryDirection))
                {
                    _senderDateButtonInfo.Visibility = ViewStates.Visible;
                    _senderDateButton.Visibility = ViewStates.Visible;
                    _senderTimeButtonInfo.Visibility = ViewStates.Visible;
                    _senderTimeButton.Visibility = ViewStates.Visible;

                    // The cached value wins over the item's value. The inner conditional just
                    // yields the item's value, or null when it has none.
                    DateTime? sDateTime = _cache != null && _cache.SenderDateTime != null ? _cache.SenderDateTime : _item.SenderDateTime != null ? _item.SenderDateTime : null;
                    if (sDateTime != null)
                    {
                        // The date has a zero-padded day and month and a full year, so day 5 and
                        // month 3 give "05.03." followed by the year. The time is not padded, so
                        // 9:05 shows as "9:5". The click handlers and StartSaving parse these
                        // exact shapes back by splitting on '.' and ':'.
                        _senderDateButton.Text = string.Format("{0:00}.{1:00}.{2}", sDateTime.Value.Day, sDateTime.Value.Month, sDateTime.Value.Year);
                        _senderTimeButton.Text = string.Format("{0}:{1}", sDateTime.Value.Hour, sDateTime.Value.Minute);
                    }
                    else
                    {
                        // With no known date, both buttons show the placeholder, which validation
                        // treats as unfilled.
                        _senderDateButton.Text = DefaultValue;
                        _senderTimeButton.Text = DefaultValue;
                    }
                }
                else if (Helper.IsDelivered(_item.DeliveryDirection))
                {
                    _recipientCompanyNameButtonInfo.Visibility = ViewStates.Visible;
                    _recipientCompanyNameButton.Visibility = ViewStates.Visible;
                    _recipientFullNameButtonInfo.Visibility = ViewStates.Visible;
                    _recipientFullNameButton.Visibility = ViewStates.Visible;
                    _recipientPositionButtonInfo.Visibility = ViewStates.Visible;
                    _recipientPositionButton.Visibility = ViewStates.Visible;
                    _recipientDateButtonInfo.Visibility = ViewStates.Visible;
                    _recipientDateButton.Visibility = ViewStates.Visible;
                    _recipientTimeButtonInfo.Visibility = ViewStates.Visible;
                    _recipientTimeButton.Visibility = ViewStates.Visible;


                    // The cached text is used only when it is non-empty; otherwise the item's text
                    // is used. When both are null or empty, the caption falls back to the
                    // placeholder. Full name and position below follow the same rule.
                    string rCompanyName = _cache != null && !string.IsNullOrEmpty(_cache.RecipientCompanyName) ? _cache.RecipientCompanyName : 
                        !string.IsNullOrEmpty(_item.RecipientCompanyName) ? _item.RecipientCompanyName : null;
                    _recipientCompanyNameButton.Text = !string.IsNullOrEmpty(rCompanyName) ? rCompanyName : DefaultValue;

                    string rFullName = _cache != null && !string.IsNullOrEmpty(_cache.RecipientFullName) ? _cache.RecipientFullName : 
                        !string.IsNullOrEmpty(_item.RecipientFullName) ? _item.RecipientFullName : null;
                    _recipientFullNameButton.Text = !string.IsNullOrEmpty(rFullName) ? rFullName : DefaultValue;

                    string rPosition = _cache != null && !string.IsNullOrEmpty(_cache.RecipientPosition) ? _cache.RecipientPosition : 
                        !string.IsNullOrEmpty(_item.RecipientPosition) ? _item.RecipientPosition : null;
                    _recipientPositionButton.Text = !string.IsNullOrEmpty(rPosition) ? rPosition : DefaultValue;



                    // The recipient date and time come from one DateTime, with the same
                    // cache-first precedence as the sender value. They are split into separate
                    // date and time captions.
                    DateTime? rDateTime = _cache != null && _cache.RecipientDateTime != null ?
                        _cache.RecipientDateTime : _item.RecipientDateTime != null ? _item.RecipientDateTime : null;
                    if (rDateTime != null)
                    {
                        _recipientDateButton.Text = string.Format("{0:00}.{1:00}.{2}", rDateTime.Value.Day, rDateTime.Value.Month, rDateTime.Value.Year);
                        _recipientTimeButton.Text = string.Format("{0}:{1}", rDateTime.Value.Hour, rDateTime.Value.Minute);
                    }
                    else
                    {
                        _recipientDateButton.Text = DefaultValue;
                        _recipientTimeButton.Text = DefaultValue;
                    }
                }
                else if (Helper.IsPickupedAndDelivered(_item.DeliveryDirection))
                {
                    // This branch combines both sections with the same rules as the two branches
                    // above. The recipient captions are filled before the sender ones; the order
                    // has no effect because they touch different buttons.
                    _senderDateButtonInfo.Visibility = ViewStates.Visible;
                    _senderDateButton.Visibility = ViewStates.Visible;
                    _senderTimeButtonInfo.Visibility = ViewStates.Visible;
                    _senderTimeButton.Visibility = ViewStates.Visible;


                    _recipientCompanyNameButtonInfo.Visibility = ViewStates.Visible;
                    _recipientCompanyNameButton.Visibility = ViewStates.Visible;
                    _recipientFullNameButtonInfo.Visibility = ViewStates.Visible;
                    _recipientFullNameButton.Visibility = ViewStates.Visible;
                    _recipientPositionButtonInfo.Visibility = ViewStates.Visible;
                    _recipientPositionButton.Visibility = ViewStates.Visible;
                    _recipientDateButtonInfo.Visibility = ViewStates.Visible;
                    _recipientDateButton.Visibility = ViewStates.Visible;
                    _recipientTimeButtonInfo.Visibility = ViewStates.Visible;
                    _recipientTimeButton.Visibility = ViewStates.Visible;

                    string rCompanyName = _cache != null && !string.IsNullOrEmpty(_cache.RecipientCompanyName) ? _cache.RecipientCompanyName : 
                        !string.IsNullOrEmpty(_item.RecipientCompanyName) ? _item.RecipientCompanyName : null;
                    _recipientCompanyNameButton.Text = !string.IsNullOrEmpty(rCompanyName) ? rCompanyName : DefaultValue;

                    string rFullName = _cache != null && !string.IsNullOrEmpty(_cache.RecipientFullName) ? _cache.RecipientFullName : 
                        !string.IsNullOrEmpty(_item.RecipientFullName) ? _item.RecipientFullName : null;
                    _recipientFullNameButton.Text = !string.IsNullOrEmpty(rFullName) ? rFullName : DefaultValue;

                    string rPosition = _cache != null && !string.IsNullOrEmpty(_cache.RecipientPosition) ? _cache.RecipientPosition : 
                        !string.IsNullOrEmpty(_item.RecipientPosition) ? _item.RecipientPosition : null;
                    _recipientPositionButton.Text = !string.IsNullOrEmpty(rPosition) ? rPosition : DefaultValue;



                    DateTime? rDateTime = _cache != null && _cache.RecipientDateTime != null ?
                        _cache.RecipientDateTime : _item.RecipientDateTime != null ? _item.RecipientDateTime : null;
                    if (rDateTime != null)
                    {
                        _recipientDateButton.Text = string.Format("{0:00}.{1:00}.{2}", rDateTime.Value.Day, rDateTime.Value.Month, rDateTime.Value.Year);
                        _recipientTimeButton.Text = string.Format("{0}:{1}", rDateTime.Value.Hour, rDateTime.Value.Minute);
                    }
                    else
                    {
                        _recipientDateButton.Text = DefaultValue;
                        _recipientTimeButton.Text = DefaultValue;
                    }

                    // Cache-first precedence as in the pickup-only branch; the parentheses do not
                    // change the result.
                    DateTime? sDateTime = _cache != null && _cache.SenderDateTime != null ? _cache.SenderDateTime : (_item.SenderDateTime != null ? _item.SenderDateTime : null);
                    if (sDateTime != null)
                    {
                        _senderDateButton.Text = string.Format("{0:00}.{1:00}.{2}", sDateTime.Value.Day, sDateTime.Value.Month, sDateTime.Value.Year);
                        _senderTimeButton.Text = string.Format("{0}:{1}", sDateTime.Value.Hour, sDateTime.Value.Minute);
                    }
                    else
                    {
                        _senderDateButton.Text = DefaultValue;
                        _senderTimeButton.Text = DefaultValue;
                    }
                }
            }
        }


        /// <summary>
        /// The caption for a field without a value. Every "is it filled" check in this class
        /// compares a caption to this exact string, so any caption equal to it counts as unfilled.
        /// </summary>
        string DefaultValue { get { return "< нет данных >"; } }

        /// <summary>
        /// Sets every label and button to Gone, which, unlike Invisible, also frees their layout
        /// space. It dereferences every view field, so it must run after the FindViewById calls in
        /// OnCreate.
        /// </summary>
        protected void HideAllControls()
        {
            _senderDateButtonInfo.Visibility = ViewStates.Gone;
            _senderTimeButtonInfo.Visibility = ViewStates.Gone;
            _recipientCompanyNameButtonInfo.Visibility = ViewStates.Gone;
            _recipientFullNameButtonInfo.Visibility = ViewStates.Gone;
            _recipientPositionButtonInfo.Visibility = ViewStates.Gone;
            _recipientDateButtonInfo.Visibility = ViewStates.Gone;
            _recipientTimeButtonInfo.Visibility = ViewStates.Gone;



            _senderDateButton.Visibility = ViewStates.Gone;
            _senderTimeButton.Visibility = ViewStates.Gone;
            _recipientCompanyNameButton.Visibility = ViewStates.Gone;
            _recipientFullNameButton.Visibility = ViewStates.Gone;
            _recipientPositionButton.Visibility = ViewStates.Gone;
            _recipientDateButton.Visibility = ViewStates.Gone;
            _recipientTimeButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Gives the view focus and then asks the input method to show the soft keyboard, calling
        /// ShowSoftInput and then ToggleSoftInput, both with the Forced flag. If the input method
        /// service cannot be obtained, only the focus changes.
        /// </summary>
        public void ShowKeyboard(View pView)
        {
            pView.RequestFocus();
            InputMethodManager tInputMethodManager =
             GetSystemService(InputMethodService) as InputMethodManager;

            if (tInputMethodManager != null)
            {
                tInputMethodManager.ShowSoftInput(pView, ShowFlags.Forced);
                tInputMethodManager.ToggleSoftInput(ShowFlags.Forced, 
                    HideSoftInputFlags.ImplicitOnly);
            }
        }

        /// <summary>
        /// Hides the soft keyboard for the window identified by the given token, such as a view's
        /// WindowToken. It does nothing when the input method service cannot be obtained.
        /// </summary>
        public void HideKeyboard(Android.OS.IBinder w)
        {
            InputMethodManager tInputMethodManager =
             GetSystemService(InputMethodService) as InputMethodManager;

            if (tInputMethodManager != null)
            {
                tInputMethodManager.HideSoftInputFromWindow(w, HideSoftInputFlags.None);
            }
        }


        /// <summary>
        /// Opens a date picker at the date in the caption. It falls back to today when the caption
        /// is the placeholder or does not split into exactly three parts; for example, "05.03."
        /// plus a year gives day 5 and month 3 of that year.
        /// </summary>
        private void SenderDateButton_Click(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;
            if (_senderDateButton != null && _senderDateButton.Text != DefaultValue)
            {
                string[] tokens = _senderDateButton.Text.Split(new char[] { '.' });
                if (tokens.Length == 3)
                {
                    current = new DateTime(Convert.ToInt32(tokens[2]), Convert.ToInt32(tokens[1]), Convert.ToInt32(tokens[0]));
                }
            }
            // Android's date picker counts months from 0, which is why Month - 1 is passed here
            // and MonthOfYear + 1 is used in DateSelected. March is 3 in DateTime and 2 in the
            // picker.
            var dlg = new DatePickerDialog(this, DateSelected, current.Year, current.Month - 1, current.Day);
            dlg.Show();
        }

        private void DateSelected(object s, DatePickerDialog.DateSetEventArgs e)
        {
            // Writes the same zero-padded format that OnCreate uses, so the later splits on '.'
            // find three parts.
            _senderDateButton.Text = string.Format("{0:00}.{1:00}.{2}", e.DayOfMonth, e.MonthOfYear + 1, e.Year);
        }

        /// <summary>
        /// Opens a time picker at the caption's time, or at the current time for the placeholder.
        /// Today's date is only a carrier for the DateTime, since the picker reads just Hour and
        /// Minute; "9:5" splits into 9 and 5.
        /// </summary>
        private void SenderTimeButton_Click(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;
            if (_senderTimeButton != null && _senderTimeButton.Text != DefaultValue)
            {
                string[] tokens = _senderTimeButton.Text.Split(new char[] { ':' });
                if (tokens.Length == 2)
                {
                    current = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(tokens[0]), Convert.ToInt32(tokens[1]), 0);
                }
            }
            // The final argument selects the 24-hour view, which matches the 0 to 23 hours written
            // in the captions.
            var dlg = new TimePickerDialog(this, TimeSelected, current.Hour, current.Minute, true);
            dlg.Show();
        }

        private void TimeSelected(object s, TimePickerDialog.TimeSetEventArgs e)
        {
            // Not zero-padded, as in OnCreate, so 14 and 7 give "14:7", which still splits back
            // into two numbers.
            _senderTimeButton.Text = string.Format("{0}:{1}", e.HourOfDay, e.Minute);
        }



        /// <summary>
        /// Passes the current caption, including the placeholder, to the dialog, and the dialog
        /// clears the placeholder so the box opens empty. The null-or-empty check only matters for
        /// a caption that is already empty.
        /// </summary>
        private void RecipientCompanyNameButton_Click(object sender, EventArgs e)
        {
            string companyName = string.Empty;
            if (_recipientCompanyNameButton != null && !string.IsNullOrEmpty(_recipientCompanyNameButton.Text))
            {
                companyName = _recipientCompanyNameButton.Text;
            }
            // The OK handler reads the text box that this call creates, not any earlier one.
            ShowRecipientCompanyNameDialog(companyName, RecipientCompanyNameSelected, RecipientCompanyNameCanceled);
        }

        private void RecipientCompanyNameSelected(object s, DialogClickEventArgs e)
        {
            // Whatever is typed replaces the caption; an empty value puts the placeholder back, so
            // the checks against the placeholder catch it.
            _recipientCompanyNameButton.Text = string.IsNullOrEmpty(_showRecipientCompanyNameInnerText.Text) ? DefaultValue : _showRecipientCompanyNameInnerText.Text;
        }

        /// <summary>
        /// Cancel leaves the caption unchanged.
        /// </summary>
        private void RecipientCompanyNameCanceled(object s, DialogClickEventArgs e) { }


        /// <summary>
        /// Builds a single-line text input dialog prefilled with the value. It stores the new
        /// EditText in the field so the OK handler can read it, replacing any box from an earlier
        /// call.
        /// </summary>
        private void ShowRecipientCompanyNameDialog(string value, EventHandler<DialogClickEventArgs> okHandler, EventHandler<DialogClickEventArgs> cancelHandler)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Компания получения");
            _showRecipientCompanyNameInnerText = new EditText(this);
            _showRecipientCompanyNameInnerText.Text = value == DefaultValue ? string.Empty : value;
            _showRecipientCompanyNameInnerText.InputType = Android.Text.InputTypes.ClassText;
            alert.SetView(_showRecipientCompanyNameInnerText);
            // The OK and Cancel captions come from string resources. The dialog closes after
            // either button's handler runs.
            alert.SetPositiveButton(Resource.String.ok, okHandler);
            alert.SetNegativeButton(Resource.String.cancel, cancelHandler);
            var dialog = alert.Create();
            dialog.Show();
        }




        /// <summary>
        /// Same flow as the company name: the current caption is passed in, and the placeholder is
        /// cleared inside the dialog.
        /// </summary>
        private void RecipientFullNameButton_Click(object sender, EventArgs e)
        {
            string fullName = string.Empty;
            if (_recipientFullNameButton != null && !string.IsNullOrEmpty(_recipientFullNameButton.Text))
            {
                fullName = _recipientFullNameButton.Text;
            }
            ShowRecipientFullNameDialog(fullName, RecipientFullNameSelected, RecipientFullNameCanceled);
        }

        private void RecipientFullNameSelected(object s, DialogClickEventArgs e)
        {
            // Unlike the company-name and position handlers, an empty entry sets an empty caption
            // rather than the placeholder. ValidateDeliverySection then rejects it through its
            // two-character minimum.
            _recipientFullNameButton.Text = _showRecipientFullNameInnerText.Text;
        }

        private void RecipientFullNameCanceled(object s, DialogClickEventArgs e) { }


        /// <summary>
        /// Same dialog as for the company name, with its own title and its own text-box field.
        /// </summary>
        private void ShowRecipientFullNameDialog(string value, EventHandler<DialogClickEventArgs> okHandler, EventHandler<DialogClickEventArgs> cancelHandler)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Получатель отправления");
            _showRecipientFullNameInnerText = new EditText(this);
            _showRecipientFullNameInnerText.Text = value == DefaultValue ? string.Empty : value;
            _showRecipientFullNameInnerText.InputType = Android.Text.InputTypes.ClassText;
            alert.SetView(_showRecipientFullNameInnerText);
            alert.SetPositiveButton(Resource.String.ok, okHandler);
            alert.SetNegativeButton(Resource.String.cancel, cancelHandler);
            var dialog = alert.Create();
            dialog.Show();
        }




        /// <summary>
        /// Same flow as the company name, for the recipient's position.
        /// </summary>
        private void RecipientPositionButton_Click(object sender, EventArgs e)
        {
            string position = string.Empty;
            if (_recipientPositionButton != null && !string.IsNullOrEmpty(_recipientPositionButton.Text))
            {
                position = _recipientPositionButton.Text;
            }
            ShowRecipientPositionDialog(position, RecipientPositionSelected, RecipientPositionCanceled);
        }

        private void RecipientPositionSelected(object s, DialogClickEventArgs e)
        {
            // An empty entry restores the placeholder, so validation reports the position as
            // unfilled.
            _recipientPositionButton.Text = string.IsNullOrEmpty(_showRecipientPositionInnerText.Text) ? DefaultValue : _showRecipientPositionInnerText.Text;
        }

        private void RecipientPositionCanceled(object s, DialogClickEventArgs e) { }


        /// <summary>
        /// Same dialog as for the company name, with its own title and its own text-box field.
        /// </summary>
        private void ShowRecipientPositionDialog(string value, EventHandler<DialogClickEventArgs> okHandler, EventHandler<DialogClickEventArgs> cancelHandler)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Должность получателя");
            _showRecipientPositionInnerText = new EditText(this);
            _showRecipientPositionInnerText.Text = value == DefaultValue ? string.Empty : value;
            _showRecipientPositionInnerText.InputType = Android.Text.InputTypes.ClassText;
            alert.SetView(_showRecipientPositionInnerText);
            alert.SetPositiveButton(Resource.String.ok, okHandler);
            alert.SetNegativeButton(Resource.String.cancel, cancelHandler);
            var dialog = alert.Create();
            dialog.Show();
        }


        /// <summary>
        /// Same parsing, fallback and month shift as the sender date handler, applied to the
        /// recipient date button.
        /// </summary>
        private void RecipientDateButton_Click(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;
            if (_recipientDateButton != null && _recipientDateButton.Text != DefaultValue)
            {
                string[] tokens = _recipientDateButton.Text.Split(new char[] { '.' });
                if (tokens.Length == 3)
                {
                    current = new DateTime(Convert.ToInt32(tokens[2]), Convert.ToInt32(tokens[1]), Convert.ToInt32(tokens[0]));
                }
            }
            var dlg = new DatePickerDialog(this, RecipientDateSelected, current.Year, current.Month - 1, current.Day);
            dlg.Show();
        }

        /// <summary>
        /// Same format as the sender date, so StartSaving can split it on '.' into three numbers.
        /// </summary>
        private void RecipientDateSelected(object s, DatePickerDialog.DateSetEventArgs e)
        {
            _recipientDateButton.Text = string.Format("{0:00}.{1:00}.{2}", e.DayOfMonth, e.MonthOfYear + 1, e.Year);
        }

        /// <summary>
        /// Same parsing and fallback as the sender time handler, applied to the recipient time
        /// button.
        /// </summary>
        private void RecipientTimeButton_Click(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;
            if (_recipientTimeButton != null && _recipientTimeButton.Text != DefaultValue)
            {
                string[] tokens = _recipientTimeButton.Text.Split(new char[] { ':' });
                if (tokens.Length == 2)
                {
                    current = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(tokens[0]), Convert.ToInt32(tokens[1]), 0);
                }
            }
            var dlg = new TimePickerDialog(this, RecipientTimeSelected, current.Hour, current.Minute, true);
            dlg.Show();
        }

        /// <summary>
        /// Same unpadded hour:minute format as the sender time.
        /// </summary>
        private void RecipientTimeSelected(object s, TimePickerDialog.TimeSetEventArgs e)
        {
            _recipientTimeButton.Text = string.Format("{0}:{1}", e.HourOfDay, e.Minute);
        }



        /// <summary>
        /// Does not call the base method, so Back closes the screen only through StartSaving when
        /// validation passes. On failure an error dialog appears and the activity stays open.
        /// </summary>
        public override void OnBackPressed()
        {
            StartSaving();
        }

        /// <summary>
        /// Checks the sections that OnCreate made visible for the item's direction. If no direction
        /// matches, it returns false without showing any dialog, so Back then leaves the screen
        /// open silently.
        /// </summary>
        private bool Validate()
        {
            // секция "Отправитель"
            if (Helper.IsPickuped(_item.DeliveryDirection))
            {
                return ValidatePickupSection();
            }
                // секция "Получатель"
            else if (Helper.IsDelivered(_item.DeliveryDirection))
            {
                return ValidateDeliverySection();
            }
                // обе секции
            else if (Helper.IsPickupedAndDelivered(_item.DeliveryDirection))
            {
                // The pickup section is checked first, and its first error ends the check, so the
                // user sees at most one error dialog per Back press.
                bool resultPickupSection = ValidatePickupSection();
                if (!resultPickupSection)
                {
                    return false;
                }
                return ValidateDeliverySection();
            }
            return false;
        }


        /// <summary>
        /// A field is unfilled when its caption is still the placeholder. The caption format is not
        /// checked here because captions are set only by OnCreate and the pickers.
        /// </summary>
        private bool ValidatePickupSection()
        {
            if (_senderDateButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Дату приёма у отправителя\"");
                return false;
            }
            if (_senderTimeButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Время приёма у отправителя\"");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in screen order and stop at the first failure, each with its own message.
        /// </summary>
        private bool ValidateDeliverySection()
        {
            if (_recipientCompanyNameButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Компанию получения\"");
                return false;
            }
            if (_recipientFullNameButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Получателя отправления\"");
                return false;
            }
            // Catches names shorter than two characters after trimming, including the empty
            // caption that RecipientFullNameSelected can set. Both "" and " A " fail.
            if (_recipientFullNameButton.Text.Trim().Length < 2)
            {
                ShowErrorDialog("Необходимо заполнить \"Получателя отправления\", минимум 2 символа.");
                return false;
            }
            if (_recipientPositionButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Должность получателя\"");
                return false;
            }
            if (_recipientDateButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Дату получения\"");
                return false;
            }
            if (_recipientTimeButton.Text == DefaultValue)
            {
                ShowErrorDialog("Необходимо заполнить \"Время получения\"");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows a modal dialog with a single OK button whose handler does nothing. The dialog
        /// closes and the user stays on the screen to fix the field.
        /// </summary>
        private void ShowErrorDialog(string message)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Ошибка");
            alert.SetMessage(message);
            alert.SetPositiveButton(Resource.String.ok, new EventHandler<DialogClickEventArgs>(ErrorDialog_OkHandler));
            var dialog = alert.Create();
            dialog.Show();
        }

        private void ErrorDialog_OkHandler(object s, DialogClickEventArgs e)
        {
        }




        protected void StartSaving()
        {
            // если полностью провалидировали
            if (Validate())
            {
                // выполняем сохранение
                ExecutedDetailsData data = new ExecutedDetailsData() { AuthTocken = Global.GetAuthData(), DeliveryID = _item.DeliveryID.ToString() };
                // Validate has ruled out placeholders, so the captions are in the formats written
                // by OnCreate and the pickers. For example, "05.03." plus a year and "9:5" split
                // into the year, 3 and 5 and into 9 and 5, giving 09:05 on 5 March of that year.
                // The seconds are 0 in every branch.
                if (Helper.IsPickuped(_item.DeliveryDirection))
                {
                    var sDate = _senderDateButton.Text.Split(new char[] { '.' });
                    var sTime = _senderTimeButton.Text.Split(new char[] { ':' });
                    DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                    data.SenderDateTime = sDateTime;
                    // Mode records which fields the data carries: Sender, Recipient or
                    // SenderAndRecipient.
                    data.Mode = (Int32)InfoEditMode.Sender;
                }
                else if (Helper.IsDelivered(_item.DeliveryDirection))
                {
                    // Text captions are copied as shown; validation has ruled out the placeholder.
                    data.RecipientCompanyName = _recipientCompanyNameButton.Text;
                    data.RecipientFullName = _recipientFullNameButton.Text;
                    data.RecipientPosition = _recipientPositionButton.Text;
                    var sDate = _recipientDateButton.Text.Split(new char[] { '.' });
                    var sTime = _recipientTimeButton.Text.Split(new char[] { ':' });
                    DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                    data.RecipientDateTime = sDateTime;
                    data.Mode = (Int32)InfoEditMode.Recipient;
                }
                else if (Helper.IsPickupedAndDelivered(_item.DeliveryDirection))
                {
                    // Both sections are parsed the same way as in the single-section branches, and
                    // the data carries both date-times.
                    var sDate = _senderDateButton.Text.Split(new char[] { '.' });
                    var sTime = _senderTimeButton.Text.Split(new char[] { ':' });
                    DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                    data.SenderDateTime = sDateTime;
                    data.RecipientCompanyName = _recipientCompanyNameButton.Text;
                    data.RecipientFullName = _recipientFullNameButton.Text;
                    data.RecipientPosition = _recipientPositionButton.Text;
                    var sDate2 = _recipientDateButton.Text.Split(new char[] { '.' });
                    var sTime2 = _recipientTimeButton.Text.Split(new char[] { ':' });
                    DateTime sDateTime2 = new DateTime(int.Parse(sDate2[2]), int.Parse(sDate2[1]), int.Parse(sDate2[0]), int.Parse(sTime2[0]), int.Parse(sTime2[1]), 0);
                    data.RecipientDateTime = sDateTime2;
                    data.Mode = (Int32)InfoEditMode.SenderAndRecipient;
                }

                // Queues the data under its DeliveryID string, the same string OnCreate passes to
                // GetCachedData when the screen reopens.
                Global.DelayedSave.RegisterDelayedSave(data);

                // Finishes right after queueing without calling SetResult, so the caller receives
                // the Canceled result set in OnCreate.
                Finish();
            }
        }

        /// <summary>
        /// Completion handler of the web-service save call. On a transport error or a failed result
        /// it shows a network-error dialog and stays open. On success it writes the captions into
        /// _item, saves them locally and returns them to the caller with an Ok result.
        /// </summary>
        private void WebService_SaveExecutedDetailsCompleted(object sender, SaveExecutedDetailsCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                ActionResult result;

                try
                {
                    // Reading Result can throw when the call failed on the server side. Any such
                    // failure is treated as a null result, which is reported as an error below.
                    result = e.Result;
                }
                catch
                {
                    result = null;
                }

                // A missing result or a non-empty ErrorMessage is reported to the user as a network
                // problem. The screen stays open and the local item is left unchanged.
                if (result == null || !string.IsNullOrEmpty(result.ErrorMessage))
                {
                    // The dialog is created through RunOnUiThread, as are the view reads in the
                    // success branch.
                    RunOnUiThread(() =>
                    {
                        Helper.OkDialog(this, "Ошибка сети", "Проверьте доступность сети Internet, или попробуйте позже.");
                    });
                }
                else
                {
                    // Only non-placeholder captions overwrite _item fields, so an unfilled field
                    // keeps its previous value in the item. A date-time is rebuilt only when both
                    // its date and its time captions are filled.
                    RunOnUiThread(() =>
                    {
                        // save local...
                        int mode = 0;
                        // Mode stays 0 when the direction matches none of the three checks, and in
                        // that case no field is copied.
                        if (Helper.IsPickuped(_item.DeliveryDirection))
                        {
                            mode = (Int32)InfoEditMode.Sender;
                            if (_senderDateButton.Text != DefaultValue && _senderTimeButton.Text != DefaultValue)
                            {
                                var sDate = _senderDateButton.Text.Split(new char[] { '.' });
                                var sTime = _senderTimeButton.Text.Split(new char[] { ':' });
                                DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                                _item.SenderDateTime = sDateTime;
                            }
                        }
                        else if (Helper.IsDelivered(_item.DeliveryDirection))
                        {
                            mode = (Int32)InfoEditMode.Recipient;
                            if (_recipientCompanyNameButton.Text != DefaultValue) { _item.RecipientCompanyName = _recipientCompanyNameButton.Text; }
                            if (_recipientFullNameButton.Text != DefaultValue) { _item.RecipientFullName = _recipientFullNameButton.Text; }
                            if (_recipientPositionButton.Text != DefaultValue) { _item.RecipientPosition = _recipientPositionButton.Text; }
                            if (_recipientDateButton.Text != DefaultValue && _recipientTimeButton.Text != DefaultValue)
                            {
                                var sDate = _recipientDateButton.Text.Split(new char[] { '.' });
                                var sTime = _recipientTimeButton.Text.Split(new char[] { ':' });
                                DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                                _item.RecipientDateTime = sDateTime;
                            }
                        }
                        else if (Helper.IsPickupedAndDelivered(_item.DeliveryDirection))
                        {
                            mode = (Int32)InfoEditMode.SenderAndRecipient;
                            // send
                            if (_senderDateButton.Text != DefaultValue && _senderTimeButton.Text != DefaultValue)
                            {
                                var sDate = _senderDateButton.Text.Split(new char[] { '.' });
                                var sTime = _senderTimeButton.Text.Split(new char[] { ':' });
                                DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                                _item.SenderDateTime = sDateTime;
                            }
                            // recipient
                            if (_recipientCompanyNameButton.Text != DefaultValue) { _item.RecipientCompanyName = _recipientCompanyNameButton.Text; }
                            if (_recipientFullNameButton.Text != DefaultValue) { _item.RecipientFullName = _recipientFullNameButton.Text; }
                            if (_recipientPositionButton.Text != DefaultValue) { _item.RecipientPosition = _recipientPositionButton.Text; }
                            if (_recipientDateButton.Text != DefaultValue && _recipientTimeButton.Text != DefaultValue)
                            {
                                var sDate = _recipientDateButton.Text.Split(new char[] { '.' });
                                var sTime = _recipientTimeButton.Text.Split(new char[] { ':' });
                                DateTime sDateTime = new DateTime(int.Parse(sDate[2]), int.Parse(sDate[1]), int.Parse(sDate[0]), int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                                _item.RecipientDateTime = sDateTime;
                            }
                        }
                        // Stores the item's current values, including those of a section this
                        // screen did not show, together with the mode.
                        Global.SaveCompletedLocal(mode, _item.DeliveryID, _item.SenderDateTime, _item.RecipientCompanyName, _item.RecipientFullName, _item.RecipientPosition, _item.RecipientDateTime);

                        // Данные на сервере изменены, т.к. стартануло сохранение до нажатии КНОПКИ НАЗАД.
                        // Надо перечитать задания. Вызываем родительскую форму

                        Intent intent = new Intent();
                        // The extras carry the Save flag, the fields of the mode's sections, the
                        // delivery ID as a string and the mode. Date-times pass through
                        // Helper.SerializeDateTime.
                        intent.PutExtra("Save", true);
                        if (mode == (Int32)InfoEditMode.Sender)
                        {
                            intent.PutExtra("SenderDateTime", Helper.SerializeDateTime(_item.SenderDateTime));
                        }
                        else if (mode == (Int32)InfoEditMode.Recipient)
                        {
                            intent.PutExtra("RecipientCompanyName", _item.RecipientCompanyName);
                            intent.PutExtra("RecipientFullName", _item.RecipientFullName);
                            intent.PutExtra("RecipientPosition", _item.RecipientPosition);
                            intent.PutExtra("RecipientDateTime", Helper.SerializeDateTime(_item.RecipientDateTime));
                        }
                        else if (mode == (Int32)InfoEditMode.SenderAndRecipient)
                        {
                            intent.PutExtra("SenderDateTime", Helper.SerializeDateTime(_item.SenderDateTime));
                            intent.PutExtra("RecipientCompanyName", _item.RecipientCompanyName);
                            intent.PutExtra("RecipientFullName", _item.RecipientFullName);
                            intent.PutExtra("RecipientPosition", _item.RecipientPosition);
                            intent.PutExtra("RecipientDateTime", Helper.SerializeDateTime(_item.RecipientDateTime));
                        }
                        intent.PutExtra("DeliveryID", _item.DeliveryID.ToString());
                        intent.PutExtra("Mode", mode);
                        // In this file, only this path returns Ok to the caller.
                        SetResult(Result.Ok, intent);
                        Finish();
                    });
                }
            }
            else
            {
                // A non-null Error shows the same network-error dialog, and the screen stays open
                // with its captions unchanged.
                RunOnUiThread(() =>
                {
                    Helper.OkDialog(this, "Ошибка сети", "Проверьте доступность сети Internet, или попробуйте позже.");
                });
            }
        }
    }
}

/*
 * Runs the server login screen. On creation it records the app version, then takes one of three
 * paths: it goes straight to MainActivity if already authenticated, starts an asynchronous login
 * with credentials read from shared preferences if a login is known, or opens the credentials
 * editor otherwise. The web service's completion handler switches to the UI thread, shows an error
 * dialog where needed, and calls back the delegate passed as user state, which is
 * AuthCheckComplete. AuthCheckComplete stores the auth flag and courier city when asked, then
 * either opens the main screen or shows the settings button again.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AlmeNo.DataService.MobileApplication;
using System.Net.Sockets;
using System.IO;
using System.Text;

namespace BelvaNex
{
	[Activity(Label = "Вход на сервер")]
	public class AuthActivity : Activity
	{
		Button _settingsButton;
		ProgressBar _progress;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Auth);
			var vName = Helper.GetApplicationVersionName(this);
			// A missing version name is stored as an empty string, so the version is never set to
			// null.
			Global.SetLocalVersion(Helper.GetApplicationVersionCode(this), vName ?? string.Empty);

			// инициализация переменных
			_settingsButton = FindViewById<Button>(Resource.Id.buttonSettings);
			_progress = FindViewById<ProgressBar>(Resource.Id.progressBarAuth);
            
			// скрыть кнопки
			_settingsButton.Visibility = ViewStates.Gone;

			// назначить события нажатия кнопок
			_settingsButton.Click += new EventHandler(SettingsButton_Click);

			// The progress bar stays visible until a failed result or the error dialog's OK hides
			// it.
			_progress.Visibility = ViewStates.Visible;
			_settingsButton.Visibility = ViewStates.Gone;

			// When already authenticated, no network call is made, and passing isResetAuthFlag as
			// false leaves the stored flag and city untouched.
			if (Global.IsAuthenticated)
			{
				AuthCheckComplete(true);
			}
			else
			{
				if (!string.IsNullOrEmpty(Global.AuthLogin))
				{
					StartAuthCheck(AuthCheckComplete);
				}
				else
				{
					StartPreferenceActivity();
				}
			}
		}

		/// <summary>
		/// isResetAuthFlag decides whether the result is saved to preferences and Global. A null
		/// city id or empty city name keeps the previous value.
		/// </summary>
		void AuthCheckComplete(bool isCorrect, bool isResetAuthFlag = false, Guid? courierCityId = null, string courierCityName = null)
		{
			if (isCorrect)
			{
                if (isResetAuthFlag)
                {
                    var sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(this); 
                    Helper.SetSharedPrefBoolean(Global.AuthFlagPref, sharedPrefs, true);
                    if (courierCityId != null)
                        Global.CourierCityId = courierCityId;
                    if (!string.IsNullOrEmpty(courierCityName))
                        Global.CourierCityName = courierCityName;
                    Global.IsAuthenticated = true;                   
                }
             
				var intent = new Intent(this, typeof(MainActivity));
				// Close all views before launching Sub Activity
				intent.SetFlags(ActivityFlags.ClearTop);
				// OnActivityResult ignores the request code, so coming back from MainActivity also
				// either finishes or runs the check again.
				StartActivityForResult(intent, 100);
			}
			else
			{
				// Only rejected credentials reach here with isResetAuthFlag true and clear the
				// stored flag. Network or service failures pass false and keep it.
				if (isResetAuthFlag)
				{
					var sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(this);
					Helper.SetSharedPrefBoolean(Global.AuthFlagPref, sharedPrefs, false);
					Global.IsAuthenticated = false;
				}
				_progress.Visibility = ViewStates.Gone;
				_settingsButton.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// func is passed as the async call's user state and comes back as
		/// LogInCompletedEventArgs.UserState.
		/// </summary>
		protected void StartAuthCheck(Action<bool, bool, Guid?, string> func)
		{
			_progress.Visibility = ViewStates.Visible;
            _settingsButton.Visibility = ViewStates.Gone;

			var ws = Helper.CreateWebService();
			// Each check creates a new service instance, so the handler is attached once per
			// instance.
			ws.LogInCompleted += ws_LogInCompleted;

			ISharedPreferences sharedPref = PreferenceManager.GetDefaultSharedPreferences(this);
			var authLogin = sharedPref.GetString("AuthLoginTextPref", string.Empty);
			var authPassword = sharedPref.GetString("AuthPasswordTextPref", string.Empty);

			ws.LogInAsync(authLogin, authPassword, func);
		}

		void ws_LogInCompleted(object sender, LogInCompletedEventArgs e)
		{
			LoginResult data;
			// Reading Result throws when the call failed. The catch turns that into null, which
			// leads to the "service unavailable" branch.
			try { data = e.Result; } catch  { data = null; }
			if (data != null)
			{
				// A network error passes isCorrect false with no flag reset, so an earlier
				// successful login stays saved.
				if (e.Error != null)
				{
					RunOnUiThread(() =>
					{
						AlertDialog.Builder builder = new AlertDialog.Builder(this);
						builder.SetTitle("Ошибка");
						builder.SetMessage("Проверьте доступность сети Internet.");
						builder.SetPositiveButton(Resource.String.ok_title, ErrorDialog_OkHandler);
						builder.Create().Show();

						Action<bool, bool, Guid?, string> func = e.UserState as Action<bool, bool, Guid?, string>;
						if (func != null)
						{
							func(false, false, data.CourierCityId, data.CourierCityName);
						}
					});
						
					return;
				}

				// Credentials the server rejects are the only error case that passes true, so the
				// saved flag is cleared.
				if (!data.IsCorrect)
				{
					RunOnUiThread(() =>
					{
						AlertDialog.Builder builder = new AlertDialog.Builder(this);
						builder.SetTitle("Ошибка");
						builder.SetMessage("Учётные данные не верные.");
						builder.SetPositiveButton(Resource.String.ok_title, ErrorDialog_OkHandler);
						
						builder.Create().Show();

						Action<bool, bool, Guid?, string> func = e.UserState as Action<bool, bool, Guid?, string>;
						if (func != null)
						{
							func(data.IsCorrect, true, data.CourierCityId, data.CourierCityName);
						}
					});

					return;
				}

				// On success there is no dialog, and the callback saves the flag and city, then
				// opens MainActivity.
				RunOnUiThread(() =>
				{

					Action<bool, bool, Guid?, string> func = e.UserState as Action<bool, bool, Guid?, string>;
					if (func != null)
					{
						func(data.IsCorrect, true, data.CourierCityId, data.CourierCityName);
					}
				});

				return;
			}

			RunOnUiThread(() =>
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(this);
				builder.SetTitle("Ошибка");
				builder.SetMessage("Сервис временно недоступен.");
				builder.SetPositiveButton(Resource.String.ok_title, ErrorDialog_OkHandler);
				builder.Create().Show();

				Action<bool, bool, Guid?, string> func = e.UserState as Action<bool, bool, Guid?, string>;
				if (func != null)
				{
					// With no result there is no city to pass, so both are null.
					func(false, false, null, null);
				}
			});

		}

		/// <summary>
		/// This repeats the UI reset from the failure branch of AuthCheckComplete, so the settings
		/// button is shown even if the callback is skipped.
		/// </summary>
		void ErrorDialog_OkHandler(object s, DialogClickEventArgs e)
		{
			_progress.Visibility = ViewStates.Gone;
			_settingsButton.Visibility = ViewStates.Visible;
		}

		void SettingsButton_Click(object sender, EventArgs e)
		{
			StartPreferenceActivity();
		}

		void StartPreferenceActivity()
		{
			var intent = new Intent(this, typeof(AuthPreferencesActivity));
			StartActivityForResult(intent, 0);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// The activity finishes only on a cancelled result whose "ResultCode" extra
			// Helper.IsExitCode accepts. A missing extra reads as 0. Any other return runs the
			// check again.
			if (Intent != null && resultCode == Result.Canceled && data != null && Helper.IsExitCode(data.GetIntExtra("ResultCode", 0)))
			{
				Finish();
			}
			else
			{
                // после ввода значений - ещё раз проверяем
                StartAuthCheck(AuthCheckComplete);
            }
		}
	}

	[Activity(Label = "Параметры учётной записи")]
	public class AuthPreferencesActivity : PreferenceActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// PreferenceActivity saves entries to the default shared preferences, which
			// StartAuthCheck reads once this screen returns.
			AddPreferencesFromResource(Resource.Layout.AuthPreferences);
		}
	}
}

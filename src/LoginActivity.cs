using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace BelvaNex
{
	/// <summary>
	/// Login screen; on success it stores the credentials in Global and finishes so the caller can
	/// read the "IsAuthenticated" extra.
	/// </summary>
	[Activity (Label = "Вход курьера")]			
	public class LoginActivity : Activity
	{
		ProgressDialog _loginProgressDialog;
		Button  _loginButton;
		EditText _login;
		EditText _password;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.Login);

			_loginButton = FindViewById<Button>( Resource.Id.LoginButton );
			_login = FindViewById<EditText>( Resource.Id.LoginEditText );
			_password = FindViewById<EditText>( Resource.Id.PasswordEditText );

			_loginButton.Click += LoginButton_Click;
		}

		void LoginButton_Click (object sender, EventArgs e)
		{
			_loginProgressDialog = ProgressDialog.Show (this, "Пожалуйста подождите", "Проверка учётных данных на сервере AlmeNo ...", true);
			// Disabled until the server answers, so one tap sends one login request.
			_loginButton.Enabled = false;
			var ws = Helper.CreateWebService ();
			ws.LogInCompleted+= ws_LogInCompleted;
			ws.LogInAsync( _login.Text, _password.Text);
		}


		void ws_LogInCompleted (object sender, LogInCompletedEventArgs e)
		{
			// Read on the service callback thread before switching to the UI thread; only UI work
			// goes inside RunOnUiThread. A failed call throws on reading Result and leaves null.
			bool? isCorrect;
			try { isCorrect = e.Result.IsCorrect; } catch { isCorrect = null; }
			RunOnUiThread( () => {
				
				var button = FindViewById<Button>( Resource.Id.LoginButton );
				button.Enabled = true;
				_loginProgressDialog.Dismiss();

				if (isCorrect == true)
				{
					Global.IsAuthenticated = true;
					Global.AuthLogin = _login.Text;
					Global.AuthPassword = _password.Text;
					// Put on this activity's own Intent, which goes back as the Ok result.
					Intent.PutExtra("IsAuthenticated", Global.IsAuthenticated);
					SetResult(Result.Ok, Intent);
					Finish();
				}
				else if (isCorrect == false)
				{
					Toast.MakeText(this, "Вы ввели неверный номер и/или пароль!", ToastLength.Short).Show();
				}
				else
				{
					Toast.MakeText(this, "Сервис временно недоступен.", ToastLength.Short).Show();
				}
				
			});
		}
	}
}

/*
 * Drives jobs 1 to 8 through AppRun commands, with helpers shared by the whole partial class.
 * MainCounts reads the four main-screen counters off a dump. Settle keeps the app running until a
 * predicate holds for the current screen, and Loaded uses it to wait for the update notice. Pref
 * builds the three commands that set one account preference, and NoSender edits the server JSON
 * before start. Most tests change the server's data before or during the run, then check the
 * screen, the server log, preferences and Global state read through Call.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Preferences;
using Xunit;

namespace BelvaNex.Tests
{
	// One test a job of shared/JOBS.md, driven through the device stand-in's shell commands.
	public partial class JobTests
	{
		// The main screen's counts НОВЫЕ, ЗАБОР, ДОСТАВКА, ЗАВЕРШЕНО as "n/n/n/n".
		static string MainCounts(string screen)
		{
			// Counters are taken in screen order. A main screen with 3 new, 2 pickups, 2
			// deliveries and 4 completed gives "3/2/2/4", and a screen without counters gives an
			// empty string.
			return string.Join("/", Regex.Matches(screen, "MainActivity_ItemLayout_Number TextView \"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		// Lets the app run half a second at a time (at most 30 s) until done holds for the screen; returns that screen.
		static string Settle(AppRun run, Func<string, bool> done)
		{
			var screen = run.Run("screen");
			// 60 half-second steps bound the wait at 30 s. Unlike Until it never asserts, so the
			// caller checks the returned screen.
			for (var i = 0; i < 60 && !done(screen); i++)
				screen = run.Run("wait 0.5", "screen");
			return screen;
		}

		// The main screen once a load has finished and the location check has shown its buttons.
		static string Loaded(AppRun run) { return Settle(run, s => s.Contains("Данные обновлены")); }

		/// <summary>
		/// Opens preference item key, types text into its dialog and confirms. In these tests keys
		/// 0, 1 and 2 are login, password and server URL.
		/// </summary>
		static string[] Pref(string key, string text) { return new[] { "item " + key, "type edit " + text, "button positive" }; }

		// The server's data with the named delivery's sender company, person, phone and address left out.
		static string NoSender(string json, string dispatchNumber)
		{
			// The lazy .*? runs from the dispatch number up to the first sender block after it,
			// and $1 keeps that stretch, so only the four sender fields are removed. The count of
			// 1 limits the change to the first match. If the fields are not in this order and
			// spacing, nothing changes.
			return new Regex("(" + dispatchNumber + "\".*?)\"SenderCompany\": \"[^\"]*\", \"SenderContactPerson\": \"[^\"]*\", \"SenderPhone\": \"[^\"]*\", \"SenderAddress\": \"[^\"]*\", ").Replace(json, "$1", 1);
		}

		[Fact]
		public void Job01_StartRoutesByTheSavedSignIn()
		{
			// With no stored sign-in, start-up goes to the account preferences.
			using (var run = new AppRun(signedIn: false))
				Assert.Contains("AuthPreferencesActivity started", run.Run("screen"));
			// With no new deliveries only the notification's NotifyService opens the new-deliveries list.
			using (var run = new AppRun(editData: json => new Regex("\"New\": \\[[^\\]]*\\]").Replace(json, "\"New\": []", 1)))
			{
				// The New list was emptied through editData, so only the notification published
				// here can lead to the new-deliveries list.
				Assert.Contains("== MainActivity", Loaded(run));
				run.Call(() => { Helper.PublishNotification(0, 0, "Новые доставки", "Просмотреть"); return 0; });
				// Tapping the notification routes through SplashActivity to the list.
				var screen = run.Run("notification 0", "screen");
				Assert.Contains("SplashActivity started", screen);
				Assert.Contains("== NewDeliveryListActivity", screen);
			}
		}

		[Fact]
		public void Job02_SignInChecksTheAccountSettings()
		{
			using (var run = new AppRun(signedIn: false))
			{
				// The login is right and the password wrong, so leaving the preferences reports
				// bad credentials.
				run.Run(Pref("0", "ivanov").Concat(Pref("1", "wrong")).Concat(Pref("2", run.Url)).ToArray());
				var screen = run.Run("back", "screen");
				Assert.Contains("Учётные данные не верные.", screen);
				// After the message is closed, the auth screen offers buttonSettings to correct
				// the account.
				Assert.Contains("buttonSettings", run.Run("button positive", "screen"));
				// Port 1 on the loopback address refuses connections, so the check reports the
				// service unavailable rather than bad credentials.
				run.Run(new[] { "tap buttonSettings" }.Concat(Pref("2", "http://127.0.0.1:1/MobileService.svc")).ToArray());
				Assert.Contains("Сервис временно недоступен.", run.Run("back", "screen"));
				Assert.False(run.Call(() => Global.IsAuthenticated));
				// Correct password and real URL: leaving signs in, and the courier's city name and
				// ID come from the server.
				run.Run(new[] { "button positive", "tap buttonSettings" }.Concat(Pref("1", "12345")).Concat(Pref("2", run.Url)).ToArray());
				run.Run("back");
				Assert.Contains("== MainActivity", Loaded(run));
				Assert.True(run.Call(() => Global.IsAuthenticated));
				Assert.Equal("Москва", run.Call(() => Global.CourierCityName));
				Assert.Equal("6513270e-269e-4d37-b2a7-4de452e6b438", run.Call(() => Global.CourierCityId.ToString()));
			}
		}

		[Fact]
		public void Job03_LoginScreenChecksTheCredentials()
		{
			using (var run = new AppRun(signedIn: false))
			{
				// An unreachable server leaves the screen usable and says so.
				run.Run(Pref("2", "http://127.0.0.1:1/MobileService.svc"));
				// On LoginActivity the unreachable server gives a toast, and the screen must not
				// crash.
				var screen = run.Run("start LoginActivity", "type LoginEditText ivanov", "type PasswordEditText bad", "tap LoginButton", "screen");
				Assert.Contains("toast: Сервис временно недоступен.", screen);
				Assert.DoesNotContain("CRASH", screen);
				// Restores the real server URL, then retries with a wrong password.
				run.Run("back", "item 2", "type edit " + run.Url, "button positive", "start LoginActivity", "type LoginEditText ivanov", "type PasswordEditText bad");
				screen = run.Run("tap LoginButton", "screen");
				Assert.Contains("toast: Вы ввели неверный номер и/или пароль!", screen);
				Assert.False(run.Call(() => Global.IsAuthenticated));
				// The right password finishes LoginActivity and is kept in Global.AuthPassword.
				Assert.Contains("LoginActivity finished", run.Run("type PasswordEditText 12345", "tap LoginButton", "screen"));
				Assert.True(run.Call(() => Global.IsAuthenticated));
				Assert.Equal("12345", run.Call(() => Global.AuthPassword));
			}
		}

		[Fact]
		public void Job04_MainScreenLoadsInTheBackground()
		{
			// The server's rates: a 1.5 s refresh, which the main screen takes up for the next loads.
			using (var run = new AppRun(editData: json => json.Replace("\"DataRefreshRate\": 20000, \"LocationRefreshRate\": 10000", "\"DataRefreshRate\": 1500, \"LocationRefreshRate\": 15000")))
			{
				// Loaded waits for the update notice, which follows the first background load.
				var screen = Loaded(run);
				Assert.Equal("3/2/2/4", MainCounts(screen));
				Assert.Contains("Данные обновлены: Сегодня в", screen);
				// The server's rates are stored in shared preferences as longs.
				Assert.Equal(1500L, run.Call(() => PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetLong("DataRefreshRate", 0)));
				Assert.Equal(15000L, run.Call(() => PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetLong("LocationRefreshRate", 0)));
				// Three cities end up in CityTableFrom, and the name filter matches regardless of
				// case.
				Assert.Equal(3L, run.Call(() => Global.Db.GetTableRowsCount("CityTableFrom")));
				Assert.Equal("Москва", run.Call(() => Global.Db.GetDbCityByFilter("моск", false, 5).Single().Name));
				Assert.Equal(3, run.Call(() => Global.Db.GetReasonsList(2).Count));
				// Each GetAllData line of the server log marks one background load.
				Func<string[]> loads = () => run.ServerLog.ToString().Split('\n').Where(l => l.Contains("GetAllData [ivanov]")).ToArray();
				// Waits up to 30 s for the second load, which comes 1.5 s after the first at the
				// new rate.
				Settle(run, _ => loads().Length >= 2);
				// The first load asks for cities changed after the minimum DateTime and gets ten.
				// The second asks from the stored sync point and gets none.
				Assert.Contains("cities after 01.01.0001 00:00:00: 10, reasons 5, rates 1500/15000/2", loads()[0]);
				Assert.Contains("cities after 07.03.2024 09:20:01: 0, rates", loads()[1]);
			}
		}

		[Fact]
		public void Job05_MainMenu()
		{
			using (var run = new AppRun())
			{
				Loaded(run);
				Assert.Contains("Версия: 1.0", run.Run("menu О Программе", "screen"));
				// The dispatcher menu item dials the number through a VIEW intent.
				Assert.Contains("intent: android.intent.action.VIEW tel:88000000000", run.Run("button positive", "menu Диспетчер", "screen"));
				// The dispatcher assigns one more delivery; Обновить fetches it at once.
				File.WriteAllText(run.ServerData, new Regex("\"New\": \\[").Replace(File.ReadAllText(run.ServerData), "\"New\": [{\"DeliveryID\": \"0c6b1c0e-5a51-4bd7-9d0d-3f1b1a7e0001\", \"DispatchNumber\": \"СЕ-900001\", \"DeliveryDirection\": \"В офис СЕ\"},", 1));
				// Обновить loads at once, so the new count rises from 3 to 4 without waiting for a
				// background load.
				Assert.Equal("4/2/2/4", MainCounts(run.Run("menu Обновить", "screen")));
				run.Run(new[] { "menu Настройки" }.Concat(Pref("0", "petrov")).Concat(Pref("1", "qwerty")).ToArray());
				// Changing login and password makes the app sign in again as petrov. wait 4 leaves
				// time for that sign-in and the list it opens.
				var screen = run.Run("back", "wait 4", "screen");
				Assert.Contains("AuthActivity started", screen);
				Assert.Contains("LogIn [petrov] accepted", run.ServerLog.ToString());
				Assert.Contains("NewDeliveryListActivity started", screen);
				Assert.DoesNotContain("CRASH", screen);
			}
		}

		[Fact]
		public void Job06_NewDeliveriesGoToWorkOnBack()
		{
			// СЕ-100232 loses its sender fields, so its details hide the sender section.
			using (var run = new AppRun(editData: json => NoSender(json, "СЕ-100232")))
			{
				Loaded(run);
				var screen = run.Run("tap MainActivity_NewDelivery_Root", "screen");
				// The three new deliveries are listed.
				Assert.Equal(3, Regex.Matches(screen, "СЕ-10023[123]").Count);
				// Item 1 is the stripped delivery. Its details show no comments, no sender and no
				// customer category.
				screen = run.Run("item 1", "screen");
				Assert.Contains("DeliveryDetailsReceiverCompany TextView \"АО «Вектор»\"", screen);
				Assert.DoesNotContain("CommentsHeader", screen);
				Assert.DoesNotContain("SenderHeader", screen);
				Assert.DoesNotContain("DeliveryDetailsCustomerCategory", screen);
				// Two Backs leave the details and then the list, and leaving the list moves all
				// new deliveries to work on the server.
				screen = run.Run("back", "back", "screen");
				Assert.Contains("ActionNewToWork [ivanov] at", run.ServerLog.ToString());
				Assert.Contains("moved 3:", run.ServerLog.ToString());
				// The three split by direction: pickups go from 2 to 4 and deliveries from 2 to 3,
				// leaving new at 0.
				Assert.Equal("0/4/3/4", MainCounts(screen));
				// With no new deliveries left, the button only shows a toast.
				Assert.Contains("toast: Новые доставки отсутствуют", run.Run("tap MainActivity_NewDelivery_Root", "screen"));
			}
		}

		[Fact]
		public void Job07_PickupListTicksAndPicksUp()
		{
			// СЕ-100235 without a pickup date: its row shows its own number, not a recycled row's.
			using (var run = new AppRun(editData: json => json.Replace("\"PickupDate\": \"2024-03-11T00:00:00\", \"PickupTime\": \"10:00-13:00\", \"DeadlineReportDate\": \"2024-03-11T19:00:00\", \"Comments\": \"Хрупкое\"", "\"Comments\": \"Хрупкое\"")))
			{
				Loaded(run);
				// Обновить's load must prepare the rows for the filter as the background load does.
				var screen = run.Run("menu Обновить", "tap MainActivity_Pickup_Root", "type SearchFilterTextBox сибирь", "screen");
				// Filtering by сибирь keeps СЕ-100235 and drops СЕ-100234.
				Assert.Contains("СЕ-100235", screen);
				Assert.DoesNotContain("СЕ-100234", screen);
				// The scanned code ends in 100234 and ticks that row while the cleared filter
				// shows both rows. A hit vibrates 10,100.
				screen = run.Run("type SearchFilterTextBox ", "menu Выбрать сканером", "scan 2000000100234", "screen");
				Assert.Contains("СЕ-100235", screen);
				Assert.Matches("СЕ-100234\"\\s+#\\d+ check CheckBox \\[x\\]", screen);
				Assert.Contains("vibrate: 10,100", screen);
				// An unknown code shows a not-found message and vibrates with the longer 10,900.
				screen = run.Run("menu Выбрать сканером", "scan 999", "screen");
				Assert.Contains("Отправление 999 в списке не найдено.", screen);
				Assert.Contains("vibrate: 10,900", screen);
				// Выбрать всё ticks both pickup rows, and Очистить выбор clears every tick.
				Assert.Equal(2, Regex.Matches(run.Run("button positive", "menu Выбрать всё", "screen"), "\\[x\\]").Count);
				Assert.DoesNotContain("[x]", run.Run("menu Очистить выбор", "screen"));
				Assert.Contains("TextDispatchNumber TextView \"СЕ-100235\"", run.Run("item 1", "screen"));
				// Ticking row 1 and sending moves only СЕ-100235: pickups drop from 2 to 1 and
				// deliveries rise from 2 to 3.
				screen = run.Run("back", "row 1 tap check", "tap ButtonToWork", "screen");
				Assert.Contains("ActionPickupToWork [ivanov] at", run.ServerLog.ToString());
				Assert.Contains("moved 1: СЕ-100235", run.ServerLog.ToString());
				Assert.Equal("3/1/3/4", MainCounts(screen));
			}
		}

		[Fact]
		public void Job08_DeliveryListTicksAndDelivers()
		{
			using (var run = new AppRun())
			{
				Loaded(run);
				// Filtering by вектор hides СЕ-100236, and the remaining row offers ДОСТАВИЛ.
				var screen = run.Run("tap MainActivity_Delivery_Root", "type SearchFilterTextBox вектор", "screen");
				Assert.Contains("ДОСТАВИЛ", screen);
				Assert.DoesNotContain("СЕ-100236", screen);
				// Row 0 is ticked while the filter holds, then the filter is cleared, and item 0
				// of the full list is СЕ-100236.
				screen = run.Run("row 0 tap check", "type SearchFilterTextBox ", "item 0", "screen");
				Assert.Contains("TextDispatchNumber TextView \"СЕ-100236\"", screen);
				screen = run.Run("back", "tap ButtonToWork", "screen");
				Assert.Contains("ActionDeliveryToWork [ivanov] at", run.ServerLog.ToString());
				// Only the ticked СЕ-100237 moves: deliveries drop from 2 to 1 and completed rise
				// from 4 to 5.
				Assert.Contains("moved 1: СЕ-100237", run.ServerLog.ToString());
				Assert.Equal("3/2/1/5", MainCounts(screen));
			}
		}
	}
}

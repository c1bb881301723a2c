/*
 * Drives jobs 9 to 15 end to end. Each test starts an AppRun, feeds it shell-style commands
 * through Run, and reads back screen dumps, the server log and app state (through Call) to assert
 * on them. Poll and Until are the two waiting loops these tests share. Poll re-checks a condition
 * after each second of app time. Until collects screen dumps until one shows a given text and
 * returns all of them, so a line that appeared only briefly can still be found. Several tests
 * rewrite the server's JSON before start through editData, or rewrite the server data file mid-run
 * so the next background load sees new deliveries.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace BelvaNex.Tests
{
	// Jobs 9 to 15 of shared/JOBS.md.
	public partial class JobTests
	{
		// Lets the app run a second at a time until done() holds (at most 40 s).
		static void Poll(AppRun run, Func<bool> done)
		{
			// Forty one-second waits bound the loop at 40 s. The final Assert evaluates done()
			// once more, so a timeout fails the test instead of returning quietly.
			for (var i = 0; i < 40 && !done(); i++)
				run.Run("wait 1");
			Assert.True(done());
		}

		// Prints the screen every half second until it shows text (at most 40 s); returns all that was printed.
		static string Until(AppRun run, string text)
		{
			// screen is the newest dump and all is the running concatenation. Only the newest dump
			// must contain text, but every dump is returned so the caller can search earlier ones
			// too.
			string screen = run.Run("screen"), all = screen;
			// 80 half-second steps give the same 40 s bound as Poll.
			for (var i = 0; i < 80 && !screen.Contains(text); i++)
				all += screen = run.Run("wait 0.5", "screen");
			// The assert is on the last dump only, so a text seen earlier and gone again does not
			// pass.
			Assert.Contains(text, screen);
			return all;
		}

		// Waits for the app's first background load to be done.
		static void LoadDone(AppRun run) { Poll(run, () => run.Call(() => Global.Statistics.ServiceLoadCount) > 0); }

		/// <summary>
		/// Cuts the server's data refresh from 20000 ms to 2000 ms so that loads follow each other
		/// within the polls. The match is exact, so the JSON must carry this spacing or nothing
		/// changes.
		/// </summary>
		static string FastLoads(string json) { return json.Replace("\"DataRefreshRate\": 20000", "\"DataRefreshRate\": 2000"); }

		[Fact]
		public void Job09_HandOverDetailsAreQueuedShownAndSent()
		{
			// NoSender strips the sender fields of СЕ-100239, which is why its details screen
			// below shows no titleSenderInfo.
			using (var run = new AppRun(editData: json => NoSender(json, "СЕ-100239")))
			{
				LoadDone(run);
				// Waiting for this button means the main screen has shown its buttons, not just
				// finished its first load.
				Until(run, "MainActivity_Completed_Root");
				// The filter holds when the phone is turned.
				var screen = run.Run("tap MainActivity_Completed_Root", "type SearchFilterTextBox 100239", "rotate", "screen");
				Assert.DoesNotContain("CRASH", screen);
				Assert.Contains("СЕ-100239", screen);
				Assert.DoesNotContain("СЕ-100238", screen);
				// With the filter on 100239 the list holds one row, so item 0 is that delivery.
				screen = run.Run("item 0", "screen");
				Assert.Contains("textViewDispatchNumber TextView \"СЕ-100239\"", screen);
				Assert.DoesNotContain("titleSenderInfo", screen);
				// Every recipient field is filled, but the name is a single letter, so leaving the
				// editor must be refused.
				run.Run("menu Занести данные", "tap recipientCompanyNameButton", "type #12 ООО Тест", "button positive",
					"tap recipientFullNameButton", "type #12 Я", "button positive", "tap recipientPositionButton", "type #12 Кладовщик", "button positive",
					"tap recipientDateButton", "date 5.4.2024", "button positive", "tap recipientTimeButton", "time 9:05", "button positive");
				// Back is blocked by the validation dialog and the editor stays open.
				screen = run.Run("back", "screen");
				Assert.Contains("== CompletedDeliveryDetailsEditorActivity", screen);
				Assert.Contains("минимум 2 символа", screen);
				// Once the dialog is closed and the name is corrected, Back returns to the details
				// screen.
				Assert.Contains("== CompletedDeliveryDetailsActivity", run.Run("button positive", "tap recipientFullNameButton", "type #12 Петров Пётр", "button positive", "back", "screen"));
				// After a trip through the editor one tap still dials once.
				Assert.Single(Regex.Matches(run.Run("tap buttonRecipientCall", "screen"), "tel:"));
				// The list marks the saved row at once (СЕ-100241 came saved from the server).
				Assert.Equal(2, Regex.Matches(run.Run("back", "type SearchFilterTextBox ", "screen"), "background=green_vertical_border").Count);
				// Reopening the editor on the same delivery shows the queued values and the saving
				// notice before the server has confirmed them.
				screen = run.Run("item 1", "menu Занести данные", "screen");
				Assert.Contains("saving TextView \"В процессе сохранения ...\"", screen);
				Assert.Contains("recipientFullNameButton Button \"Петров Пётр\"", screen);
				// The server log line shows that the queued save went out once, with all fields
				// and the date and time as picked.
				Poll(run, () => run.ServerLog.ToString().Contains("saves 1 confirmed (СЕ-100239 recipient ООО Тест / Петров Пётр / Кладовщик 05.04.2024 09:05)"));
				// The server's confirmation removes the cached save for that delivery ID.
				Poll(run, () => run.Call(() => Global.DelayedSave.GetCachedData("ca02135e-92b1-43f2-8ede-0d7ac3baea9e") == null));
				// Details of a delivery no longer in the list close on Back.
				run.Call(() => { var i = new Android.Content.Intent(Android.App.Application.Context, typeof(CompletedDeliveryDetailsActivity)).AddFlags(Android.Content.ActivityFlags.NewTask);
					// A fresh random ItemID matches no delivery, yet the screen must close on Back
					// without a crash.
					Android.App.Application.Context.StartActivity(i.PutExtra("ItemID", Guid.NewGuid().ToString())); return 0; });
				Assert.DoesNotContain("CRASH", run.Run("back", "screen"));
			}
		}

		[Fact]
		public void Job10_TariffCalculatorListsTariffsCheapestFirst()
		{
			// The test starts signed out and fills login, password and server URL in the
			// preferences. Leaving with back signs in and starts loading.
			using (var run = new AppRun(signedIn: false))
			{
				run.Run("item 0", "type edit ivanov", "button positive", "item 1", "type edit 12345", "button positive",
					"item 2", "type edit " + run.Url, "button positive", "back");
				LoadDone(run);
				Until(run, "MainActivity_Calc_Root");
				// The origin city is preset to the courier's city, which comes from the sign-in.
				var screen = run.Run("tap MainActivity_Calc_Root", "screen");
				Assert.Contains("Int_Text1 TextView \"Москва\"", screen);
				// Calculating with no destination chosen shows its own error first.
				Assert.Contains("Вы не заполнили город назначения!", run.Run("tap calculator_button_calc", "screen"));
				screen = run.Run("button positive", "tap button_city_to", "type cityselector_name_input пет", "screen");
				// Typing пет narrows the destination list to a single city row.
				Assert.Equal(1, Regex.Matches(screen, " CityTextView").Count);
				Assert.Contains("Int_Text1 TextView \"Санкт-Петербург\"", run.Run("item 0", "screen"));
				// With the destination set, an empty quantity is the next error.
				Assert.Contains("Вы не заполнили количество!", run.Run("type calculator_quantity_input ", "tap calculator_button_calc", "screen"));
				screen = run.Run("button positive", "type calculator_quantity_input 2", "type calculator_weight_input 1,5",
					"type calculator_height_1_input 50", "type calculator_width_input 40", "type calculator_depth_input 30", "screen");
				// Sizes 50, 40 and 30 give a volume weight of 12.00 kg. The pattern takes either
				// decimal separator because the culture decides it.
				Assert.Matches("Объёмный вес: 12[.,]00 кг", screen);
				screen = run.Run("tap calculator_button_calc", "screen");
				// The weight typed as 1,5 reaches the server as 1.5 kg, together with the 12 kg
				// volume and 2 pieces.
				Assert.Contains("1.5 kg, volume 12 kg, 2 pcs", run.ServerLog.ToString());
				// The three tariffs must appear cheapest first: 1560.00, then 2808.00, then
				// 5054.40. [^=]+ allows no '=' between them, which keeps all three within one
				// screen block.
				Assert.Matches("\"Эконом\"\\s+#\\d+ calculator_price TextView \"1560[.,]00\"[^=]+\"Стандарт\"\\s+#\\d+ calculator_price TextView \"2808[.,]00\"[^=]+\"Экспресс\"\\s+#\\d+ calculator_price TextView \"5054[.,]40\"", screen);
			}
		}

		[Fact]
		public void Job11_ProviderStateAndTrackUpload()
		{
			// FastLoads keeps loads 2 s apart, so the track upload below falls within the polls.
			using (var run = new AppRun(editData: FastLoads))
			{
				// The first load sets the preferred provider (gps) and the location service follows it.
				Poll(run, () => run.Call(() => App.Current.LocationService != null && !App.Current.LocationService.NeedRestart() && Global.MainLocationProvider == "gps"));
				// The buttons show once the app's once-a-second provider check has first run.
				Until(run, "MainActivity_NewDelivery_Root");
				// GPS off replaces the main buttons with the satellite warning at the next
				// once-a-second check.
				run.Run("gps off");
				Until(run, "отключено позиционирование по спутникам GPS");
				Assert.DoesNotContain("MainActivity_NewDelivery_Root", run.Run("screen"));
				run.Run("gps on");
				// After GPS comes back, the buttons return and the location-problem panel is gone.
				Until(run, "MainActivity_NewDelivery_Root");
				Assert.DoesNotContain("MainActivity_LocationProblem_Root", run.Run("screen"));
				// Battery and signal are set before the two fixes so that the recorded points
				// carry them.
				run.Run("battery 57", "signal 12", "fix 55.7558 37.6173 8 3.5", "fix 55.756 37.618 9 4");
				// An upload of exactly two points shows that both fixes went out together.
				Poll(run, () => run.ServerLog.ToString().Contains("track 2 points"));
				var log = run.ServerLog.ToString();
				Assert.Contains("55.75580,37.61730 acc 8 speed 3.5 battery 57", log);
				Assert.Contains("55.75600,37.61800 acc 9 speed 4 battery 57 signal 12", log);
				// Only the log after the two-point upload is searched. A later upload of zero
				// points shows that the sent points were removed from the track.
				Poll(run, () => run.ServerLog.ToString().Split(new[] { "track 2 points" }, StringSplitOptions.None)[1].Contains("track 0 points"));
				Assert.Equal(0, run.Call(() => Global.CourierTrack.TrackLength()));
			}
		}

		[Fact]
		public void Job12_ChangedNewDeliveriesNotifyWhileTheMainScreenIsHidden()
		{
			using (var run = new AppRun(editData: FastLoads))
			{
				// The main screen, shown while the first loads run, sets their 2 s interval; then the courier leaves it.
				Poll(run, () => run.Call(() => Global.Statistics.ServiceLoadCount) > 1);
				// The settings steps and the two Backs leave the app on the home screen, so the
				// main screen is hidden when the change arrives.
				run.Run("menu Настройки", "item 3", "item 1", "back", "back", "screen");
				// Splices a new delivery, СЕ-100250, in front of an existing entry of the server
				// data. The next background load picks it up.
				File.WriteAllText(run.ServerData, File.ReadAllText(run.ServerData).Replace("{\"DeliveryID\": \"a170b338",
					"{\"DeliveryID\": \"0b7c4f52-6a51-4d1e-9a0e-3f2d9e8c1a11\", \"DispatchNumber\": \"СЕ-100250\", \"DeliveryDirection\": \"В офис СЕ\", \"CustomerName\": \"ООО «Заря»\"},{\"DeliveryID\": \"a170b338"));
				// Until returns every dump, so the notification line is found even if it shows
				// only briefly.
				var screen = Until(run, "notification #0: Новые доставки");
				// The server listed four new deliveries in that load: the three from the data plus
				// the added one.
				Assert.Contains("lists new 4", run.ServerLog.ToString());
				Assert.Contains("== (home screen)", screen);
				Assert.Contains("sound: content://settings/system/notification_sound", screen);
				Assert.Contains("vibrate: ", screen);
				// Tapping the notification opens the new-deliveries list with the added delivery
				// in it.
				screen = run.Run("notification 0", "screen");
				Assert.Contains("== NewDeliveryListActivity", screen);
				Assert.Contains("СЕ-100250", screen);
			}
		}

		[Fact]
		public void Job13_NewerServerVersionShowsTheUpgradePanel()
		{
			// The server reports version code 11 (1.1), newer than the app's local 1.0, so the app
			// shows its upgrade panel.
			using (var run = new AppRun(signedIn: false, editData: json => json.Replace("\"Version\": {\"Code\": 1, \"Name\": \"1.0\"}", "\"Version\": {\"Code\": 11, \"Name\": \"1.1\"}")))
			{
				// On the sign-in path the screen's exit result must close AuthActivity too.
				run.Run(Pref("0", "ivanov").Concat(Pref("1", "12345")).Concat(Pref("2", run.Url)).Concat(new[] { "back" }).ToArray());
				// The panel shows both the current and the new version names.
				var screen = Until(run, "Текущая версия: 1.0");
				Assert.Contains("Новая версия: 1.1", screen);
				// The provider turned off and on again leaves the main buttons hidden.
				run.Run("gps off");
				Until(run, "отключено позиционирование");
				run.Run("gps on");
				// Settle waits until the warning is gone. Even then the main buttons stay hidden
				// while the panel is shown.
				Assert.DoesNotContain("MainActivity_NewDelivery_Root", Settle(run, s => !s.Contains("отключено позиционирование")));
				// The download button opens a VIEW intent, finishes AuthActivity and leaves the
				// app for the home screen.
				screen = run.Run("tap MainActivity_Upgrade_DownloadButton", "screen");
				Assert.Contains("intent: android.intent.action.VIEW http://courier.example/download", screen);
				Assert.Contains("AuthActivity finished", screen);
				Assert.Contains("== (home screen)", screen);
				// Exactly one LogIn request shows that the sign-in ran once.
				Assert.Single(Regex.Matches(run.ServerLog.ToString(), "LogIn \\[ivanov\\]"));
			}
		}

		[Fact]
		public void Job14_TestListShowsTwentyRowsAndToastsTheTappedOne()
		{
			using (var run = new AppRun())
			{
				// TestListActivity is started directly. Each of its 20 rows shows a number of the
				// fixed pattern next to a check box, and at least one box comes ticked.
				var screen = run.Run("start TestListActivity", "screen");
				Assert.Equal(20, Regex.Matches(screen, "TextView \"123\\.0000000\\.0\\d\\d\"\\s+#\\d+ CheckBox CheckBox").Count);
				Assert.Contains("CheckBox CheckBox [x]", screen);
				// Item 2 is the third row, whose number ends in 003, so the row numbers start at
				// 001.
				Assert.Contains("toast: 123.0000000.003 выбран", run.Run("item 2", "screen"));
			}
		}

		[Fact]
		public void Job15_LogDbAndCrashMarker()
		{
			using (var run = new AppRun())
			{
				// messages is filled inside the Poll closure so the final text can still be
				// checked after the loop.
				string messages = "";
				Poll(run, () =>
				{
					// The app's log database is read straight from the data folder, with a new
					// connection on each poll.
					using (var cnn = new SqliteConnection("Data Source=" + Path.Combine(AppRun.DataFolder, "log.db")))
					{
						cnn.Open();
						// group_concat joins every logged message with | into one string.
						messages = (string)new SqliteCommand("SELECT group_concat(Message, '|') FROM LogTable", cnn).ExecuteScalar();
					}
					// The loop ends once a data load has been logged, by which time the start-up
					// lines are in as well.
					return messages.Contains("Загружена порция данных в основной приёмник приложения");
				});
				Assert.Contains("Запуск приложения", messages);
				Assert.Contains("Пользователь уже был аутентифицирован, Login: ivanov", messages);
				// Started without its ItemID, the details screen throws and nothing in the app catches it.
				run.Run("start CompletedDeliveryDetailsActivity");
				// The uncaught exception leaves a crash marker file, and the exception's type is
				// written to the log file under sdcard.
				Assert.True(File.Exists(Path.Combine(AppRun.DataFolder, "app_crush.state")));
				Assert.Contains("EXCEPTION (System.ArgumentNullException)", File.ReadAllText(Path.Combine(AppRun.DataFolder, "sdcard", "ce_mobile_log.txt")));
			}
		}
	}
}

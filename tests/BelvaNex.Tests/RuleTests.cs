/*
 * Tests the app's rules at three depths. RuleTests calls plain classes directly: change detection,
 * date and text helpers, version parsing, the courier track's chunked upload and the deferred save
 * groups. StoreTests and ScreenRuleTests each share one AppRun across their tests through an xUnit
 * class fixture. StoreTests runs static rule methods inside the app with Call and compares one
 * joined string, so a failure shows every step at once. ScreenRuleTests drives the editor and
 * calculator screens and collects their error messages. LoaderRuleTests watches background loads
 * while the server data changes under them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using AlmeNo.DataService.MobileApplication;
using Xunit;

namespace BelvaNex.Tests
{
	// The rules the jobs rest on, in the app's classes that need no running app.
	public class RuleTests
	{
		static DeliveryItem Item(string number)
		{
			// Each item gets a fresh ID plus a number, a weight and a sender time, so a clone
			// matches it field by field.
			return new DeliveryItem { DeliveryID = Guid.NewGuid(), DispatchNumber = number, PhysicalWeight = 1, SenderDateTime = new DateTime(2024, 3, 5) };
		}

		[Fact]
		public void ChangeDetection_ReportsOnlyChangedMarkedFieldsAfterTheFirstLoad()
		{
			var old = new[] { Item("1"), Item("2") };
			// Each call clones old item by item, so editing a copy leaves old untouched.
			Func<DeliveryItem[]> copy = () => old.Select(DeliveryItem.Clone).ToArray();
			// The third argument gates the report. Equal arrays give false. A load from null
			// reports nothing with 0 but a change with 1.
			Assert.False(Helper.IsChangeDetected(old, copy(), 1));
			Assert.False(Helper.IsChangeDetected(null, old, 0));
			Assert.True(Helper.IsChangeDetected(null, old, 1));
			// A null new array counts as a change, but an empty one does not.
			Assert.True(Helper.IsChangeDetected(old, null, 1));
			Assert.False(Helper.IsChangeDetected(old, new DeliveryItem[0], 1));
			// Items are compared by position, so one missing item or a reversed order both count
			// as changes.
			Assert.True(Helper.IsChangeDetected(old, copy().Take(1).ToArray(), 1));
			Assert.True(Helper.IsChangeDetected(old, copy().Reverse().ToArray(), 1));
			// One marked property of each kind: Guid, string, float, DateTime?, decimal.
			foreach (var edit in new Action<DeliveryItem>[] { i => i.DeliveryID = Guid.NewGuid(), i => i.DispatchNumber = "3",
				i => i.PhysicalWeight = 2, i => i.SenderDateTime = null, i => i.Discount = 1 })
			{
				// Each edit changes one marked field of a fresh copy's second item, one per type:
				// Guid, string, float, nullable DateTime and decimal.
				var changed = copy();
				edit(changed[1]);
				Assert.True(Helper.IsChangeDetected(old, changed, 1));
			}
			var ticked = copy();
			// IsCheck, the list tick, is not among the compared fields, so ticking a row raises no
			// change.
			ticked[0].IsCheck = true;
			Assert.False(Helper.IsChangeDetected(old, ticked, 1));
		}

		[Fact]
		public void DateAndTextHelpers_RoundTripAndMatchExactly()
		{
			var t = new DateTime(2024, 3, 5, 17, 8, 9, 45);
			// Milliseconds follow the seconds after a colon in four digits, so 45 ms is written
			// 0045.
			Assert.Equal("05.03.2024 17:08:09:0045", Helper.SerializeDateTime(t));
			Assert.Equal(t, Helper.DeserializeDateTime(Helper.SerializeDateTime(t)));
			// null and the empty string map to each other, and a string without the time part
			// throws.
			Assert.Equal("", Helper.SerializeDateTime(null));
			Assert.Null(Helper.DeserializeDateTime(""));
			Assert.Null(Helper.DeserializeDateTime(null));
			Assert.ThrowsAny<Exception>(() => Helper.DeserializeDateTime("05.03.2024"));

			Assert.True(Helper.IsEmptyString(""));
			// A dash between spaces counts as empty, a letter or digit does not, and null throws
			// ArgumentNullException.
			Assert.True(Helper.IsEmptyString(" - "));
			Assert.False(Helper.IsEmptyString(" я "));
			Assert.False(Helper.IsEmptyString("7"));
			Assert.Throws<ArgumentNullException>(() => Helper.IsEmptyString(null));

			var directions = new[] { "В офис СЕ", "Из офиса СЕ", "Отправитель-Получатель", "в офис СЕ", "В офис СЕ " };
			// Each direction gives three flags: pickup, delivery and both. Matching is exact, so a
			// lower-case first letter or a trailing space gives 000.
			Assert.Equal("100|010|001|000|000", string.Join("|", directions.Select(d =>
				(Helper.IsPickuped(d) ? "1" : "0") + (Helper.IsDelivered(d) ? "1" : "0") + (Helper.IsPickupedAndDelivered(d) ? "1" : "0"))));
			Assert.True(Helper.IsExitCode(Global.ExitCode));
			Assert.False(Helper.IsExitCode(-1));
		}

		[Fact]
		public void MobileVersion_ReadsCodeAndDottedNameFromUtf16()
		{
			// The version is UTF-16 text of the form code;major.minor, so 12;3.4 gives code 12,
			// user version 3.4, major 3 and minor 4.
			var data = Encoding.Unicode.GetBytes("12;3.4");
			var v = new MobileVersion(data);
			Assert.Equal("12 3.4 3 4", string.Join(" ", v.Code, v.UserVersion, v.MajorVersion, v.MinorVersion));
			// ToArray gives back the bytes the version was built from.
			Assert.Equal(data, v.ToArray());
			// A missing name, a non-numeric code, a name without a minor part or a non-numeric
			// minor each throw.
			foreach (var bad in new[] { "12", "x;3.4", "12;3", "12;3.y" })
				Assert.ThrowsAny<Exception>(() => new MobileVersion(Encoding.Unicode.GetBytes(bad)));
		}

		[Fact]
		public void CourierTrack_SendsChunksOfSixPointsAndRemovesOnlyTheSentOnes()
		{
			var track = new CourierTrack();
			// Eight points whose latitude rises by one from 55.5 and whose time rises by one
			// second; every other value is the same.
			for (int i = 0; i < 8; i++)
				track.AddTrackPoint(55.5 + i, 37.25, 1700000000 + i, 4.5f, 1.5, 80, 3);
			var chunk = track.SerializeTrack();
			// A chunk holds at most six points of 52 bytes each. The layout is a long time at 0,
			// doubles at 8 and 16, a float at 24, a double at 28, ints at 36 and 40, and the
			// point's long index at 44, so 8+8+8+4+8+4+4+8 = 52.
			Assert.Equal(6 * 52, chunk.Length);
			Assert.Equal("1700000000 55.5 37.25 4.5 1.5 80 3 1", string.Join(" ", BitConverter.ToInt64(chunk, 0), BitConverter.ToDouble(chunk, 8),
				BitConverter.ToDouble(chunk, 16), BitConverter.ToSingle(chunk, 24), BitConverter.ToDouble(chunk, 28), BitConverter.ToInt32(chunk, 36),
				BitConverter.ToInt32(chunk, 40), BitConverter.ToInt64(chunk, 44)));
			// Indexes start at 1, so the sixth point, with its index at offset 5*52+44 = 304, has
			// index 6.
			Assert.Equal(6, BitConverter.ToInt64(chunk, 5 * 52 + 44));
			// Serializing again without a completion returns the same chunk, starting from the
			// first point again.
			Assert.Equal(chunk, track.SerializeTrack());
			// A ninth point added while the chunk is out gets index 9.
			track.AddTrackPoint(1, 2, 3, 4, 5, 6, 7);
			// PrepareData carries each point's fields and follows the points removed once sent.
			Func<string> prepared = () => string.Join(",", ((CourierTrackPoint[])new BinaryFormatter().Deserialize(new MemoryStream(track.PrepareData()))).Select(p => p.Index + ":" + p.Latitude));
			// Before any completion, PrepareData lists every point from index 1.
			Assert.StartsWith("1:55.5,2:56.5,", prepared());
			// The first completion drops the six sent points. The second, with nothing sent since,
			// drops none, leaving 9 - 6 = 3.
			track.TrackSendComplete();
			track.TrackSendComplete();
			Assert.Equal(3, track.TrackLength());
			Assert.Equal("7:61.5,8:62.5,9:1", prepared());
			// The next chunk holds the three that are left, with indexes 7, 8 and 9.
			chunk = track.SerializeTrack();
			Assert.Equal(new long[] { 7, 8, 9 }, Enumerable.Range(0, 3).Select(i => BitConverter.ToInt64(chunk, i * 52 + 44)));
			track.TrackSendComplete();
			Assert.Equal(0, track.TrackLength());
			Assert.Empty(track.SerializeTrack());
			// ClearTrack keeps the index counter, so the next point gets index 10.
			track.ClearTrack();
			track.AddTrackPoint(1, 2, 3, 4, 5, 6, 7);
			Assert.Equal(10, BitConverter.ToInt64(track.SerializeTrack(), 44));
		}

		[Fact]
		public void DefferedSave_GroupsGoDelayedThenSavingAndCleanupReportsOnlySentOnes()
		{
			var save = new DefferedSave();
			// Every append queues one group with the same Delivered state and recipient text; only
			// the ids differ.
			Action<string[]> append = ids => save.AppendSave(ids, DefferedSave.SaveState.Delivered, null, null, "ООО", "Иванов", "Директор", null, null, "", "");
			// An empty id list creates no group.
			append(new string[0]);
			Assert.Empty(save.Groups);
			append(new[] { "d1", "d2" });
			Assert.Equal(DefferedSave.DeliveryState.Delayed, save.GetDeliveryState("d1"));
			Assert.Equal(DefferedSave.DeliveryState.NotFound, save.GetDeliveryState("d3"));
			// SerializeToByteArray writes JSON that holds the ids and a Delayed flag.
			var json = Encoding.UTF8.GetString(save.SerializeToByteArray());
			Assert.Contains("\"d2\"", json);
			Assert.Contains("\"Delayed\":true", json);
			// A second append moves the first group from Delayed to Saving. d2, present in both
			// groups, reports Saving, and d3, only in the new group, reports Delayed.
			append(new[] { "d2", "d3" });
			Assert.Equal("Saving Saving Delayed", string.Join(" ", new[] { "d1", "d2", "d3" }.Select(save.GetDeliveryState)));

			List<string> reported = null;
			save.CacheCleanup += (s, e) => reported = e.Identifiers;
			// A null reply raises no CacheCleanup.
			save.CleanupSave(null);
			Assert.Null(reported);
			// A truncated JSON array throws and removes no group.
			Assert.ThrowsAny<Exception>(() => save.CleanupSave(Encoding.UTF8.GetBytes("[\"" + save.Groups[0].Id)));
			Assert.Equal(2, save.Groups.Count);
			// A full reply naming both group ids plus an unknown x removes both groups, yet the
			// event lists only d1 and d2.
			save.CleanupSave(Encoding.UTF8.GetBytes("[\"" + save.Groups[0].Id + "\",\"" + save.Groups[1].Id + "\",\"x\"]"));
			Assert.Equal(new[] { "d1", "d2" }, reported);
			Assert.Empty(save.Groups);
			Assert.Equal(DefferedSave.DeliveryState.NotFound, save.GetDeliveryState("d1"));
		}
	}

	// The stores and statics, checked inside one app run with no courier signed in (so no load runs meanwhile).
	public class StoreTests : IClassFixture<StoreTests.App>
	{
		public sealed class App : IDisposable
		{
			/// <summary>
			/// One signed-out AppRun serves the whole class and is disposed after the last test. No
			/// load runs meanwhile, so nothing else changes Global.
			/// </summary>
			public readonly AppRun Run = new AppRun(signedIn: false);
			public void Dispose() { Run.Dispose(); }
		}

		readonly AppRun _run;
		public StoreTests(App app) { _run = app.Run; }

		/// <summary>
		/// Formats a nullable time with day, month, year and seconds, or - when it has no value.
		/// </summary>
		static string D(DateTime? t) { return t.HasValue ? t.Value.ToString("dd.MM.yyyy HH:mm:ss") : "-"; }
		/// <summary>
		/// Sender time, recipient company, name, position and recipient time, joined with |.
		/// </summary>
		static string Show(DeliveryItem i) { return string.Join("|", D(i.SenderDateTime), i.RecipientCompanyName, i.RecipientFullName, i.RecipientPosition, D(i.RecipientDateTime)); }
		/// <summary>
		/// Day d of the test month at hour h and five minutes, so each save mode can write times of
		/// its own.
		/// </summary>
		static DateTime Day(int d, int h) { return new DateTime(2024, 3, d, h, 5, 0); }

		[Fact]
		public void Global_AuthTokenUpgradeAndLocalCompletedEdits()
		{
			// The expected lines follow GlobalRules step by step: auth data in three states, the
			// reset state, the upgrade flags, then each save mode's effect on the edited item.
			Assert.Equal(string.Join("\n", "", "02-00-00-00-61-62-78-79-7A", "", "//False/0", "False False True",
				"03.03.2024 01:05:00||old||-",
				"03.03.2024 01:05:00|C2|N2|P2|06.03.2024 04:05:00",
				"07.03.2024 05:05:00|C3|N3|P3|08.03.2024 06:05:00",
				"07.03.2024 05:05:00|C3|N3|P3|08.03.2024 06:05:00",
				"07.03.2024 05:05:00|C3|N3|P3|08.03.2024 06:05:00 -||other||-"), _run.Call(() => GlobalRules()));
		}

		public static string GlobalRules()
		{
			var r = new List<string>();
			// Signed out, GetAuthData returns an empty array. Signed in, it returns bytes built
			// from login and password. With an empty password it is empty again.
			Global.AuthLogin = "ab";
			Global.AuthPassword = "xyz";
			Global.IsAuthenticated = false;
			r.Add(BitConverter.ToString(Global.GetAuthData()));
			Global.IsAuthenticated = true;
			r.Add(BitConverter.ToString(Global.GetAuthData()));
			Global.AuthPassword = "";
			r.Add(BitConverter.ToString(Global.GetAuthData()));
			Global.AuthPassword = "xyz";
			// ResetToAuthState clears login, password and the signed-in flag, and GetAuthData then
			// gives zero bytes.
			Global.ResetToAuthState();
			r.Add(Global.AuthLogin + "/" + Global.AuthPassword + "/" + Global.IsAuthenticated + "/" + Global.GetAuthData().Length);

			// With local code 5, no server version yet gives False, server code 5 gives False too,
			// and only code 6 gives True.
			Global.SetLocalVersion(5, "1.5");
			var upgrade = Global.IsAppVersionMustUpgrade() + " ";
			Global.SetLastServerMobileVersion(new MobileVersion(Encoding.Unicode.GetBytes("5;1.5")));
			upgrade += Global.IsAppVersionMustUpgrade() + " ";
			Global.SetLastServerMobileVersion(new MobileVersion(Encoding.Unicode.GetBytes("6;1.6")));
			r.Add(upgrade + Global.IsAppVersionMustUpgrade());

			var id = Guid.NewGuid();
			// Two completed items; the edits aim at the second one by its ID.
			Global.SetupCompleteItems(new[] { new DeliveryItem { DeliveryID = Guid.NewGuid(), RecipientFullName = "other" }, new DeliveryItem { DeliveryID = id, RecipientFullName = "old" } });
			// mode % 4 runs modes 1, 2, 3 and 0. Mode 1 sets only the sender time, mode 2 only the
			// recipient company, name, position and time, mode 3 both, and mode 0 changes nothing.
			for (int mode = 1; mode <= 4; mode++)
			{
				// Day(2*mode+1, 2*mode-1) and Day(2*mode+2, 2*mode) give each mode its own times:
				// mode 3, for example, writes day 7 at 5 and day 8 at 6.
				Global.SaveCompletedLocal(mode % 4, id, Day(2 * mode + 1, 2 * mode - 1), "C" + mode, "N" + mode, "P" + mode, Day(2 * mode + 2, 2 * mode));
				r.Add(Show(Global.CompleteItems[1]));
			}
			// An ID matching no item leaves both items unchanged.
			Global.SaveCompletedLocal(3, Guid.NewGuid(), null, "C5", "N5", "P5", null);
			r.Add(Show(Global.CompleteItems[1]) + " " + Show(Global.CompleteItems[0]));
			return string.Join("\n", r);
		}

		[Fact]
		public void SqLiteDb_CitySyncPointMovesPastTheNewestChangeAndReasonsAreReplaced()
		{
			// The lines are the empty sync point, then lookups and name searches after each city
			// update, then the reasons after each replacement.
			Assert.Equal(string.Join("\n", "01.01.0001 00:00:00",
				"01.03.2024 10:15:31 Тверь/-/-/Омск Тверь",
				"03.03.2024 12:00:01 Тула/-/-/- ;Тула",
				"03.03.2024 12:00:01 Тула/-/-/Омск",
				"1 Нет дома,3 Не тот адрес;2 Отказ", ";4 Закрыто", ";"), _run.Call(() => CityAndReasonRules()));
		}

		public static string CityAndReasonRules()
		{
			var db = Global.Db;
			Guid a = Guid.NewGuid(), b = Guid.NewGuid();
			Func<Guid, string, bool, DateTime, byte, City> city = (id, name, from, time, st) =>
				new City { ID = id, Name = name, Country = "Россия", Region = "", IsFrom = from, LastModified = time, Sorting = 1, St = st };
			Func<string, string> names = f => string.Join(",", db.GetDbCityByFilter(f, true, 10).Select(c => c.Name));
			// Shows the sync point, then a looked up as a from-city and as a to-city, then b the
			// same way, with - where nothing is found.
			Func<string> cities = () => D(db.GetCityCacheValue()) + " " + string.Join("/", new[] { db.GetDbCityById(a.ToString(), true),
				db.GetDbCityById(a.ToString(), false), db.GetDbCityById(b.ToString(), true), db.GetDbCityById(b.ToString(), false) }.Select(c => c == null ? "-" : c.Name));
			// Before any update the sync point is DateTime.MinValue.
			var r = new List<string> { D(db.GetCityCacheValue()) };
			// The newest LastModified is 10:15:30, so the sync point becomes 10:15:31, one second
			// past it. a is found only as a from-city and b only as a to-city, and the name search
			// ignores case.
			db.UpdateCityCache(new[] { city(a, "Тверь", true, new DateTime(2024, 3, 1, 10, 15, 30), 0), city(b, "Омск", false, new DateTime(2024, 3, 1, 10, 10, 0), 0) });
			r.Add(cities() + " " + names("ТВЕ"));
			// a is renamed and still found, while b, sent with St 255, drops out of the lookups.
			// The sync point moves to 12:00:01, one second past b's time.
			db.UpdateCityCache(new[] { city(a, "Тула", true, new DateTime(2024, 3, 2, 11, 0, 0), 1), city(b, "Омск", false, new DateTime(2024, 3, 3, 12, 0, 0), 255) });
			r.Add(cities() + " " + names("тве") + ";" + names("тул"));
			// An empty update changes nothing. An older b brings Омск back, but the sync point
			// never moves back.
			db.UpdateCityCache(new City[0]);
			db.UpdateCityCache(new[] { city(b, "Омск", false, new DateTime(1999, 1, 1), 0) });
			r.Add(cities());

			// Reasons of types 1 and 2, joined with , within a type and with ; between the types.
			Func<string> reasons = () => string.Join(";", new[] { 1, 2 }.Select(t => string.Join(",", db.GetReasonsList(t).Select(x => x.Id + " " + x.Reason))));
			db.UpdateReasonsList(new[] { new Reason { Id = "1", Text = "Нет дома", Type = 1 }, new Reason { Id = "2", Text = "Отказ", Type = 2 }, new Reason { Id = "3", Text = "Не тот адрес", Type = 1 } });
			r.Add(reasons());
			// Each update replaces the whole list: this one leaves only reason 4, and the empty
			// one after it leaves none.
			db.UpdateReasonsList(new[] { new Reason { Id = "4", Text = "Закрыто", Type = 2 } });
			r.Add(reasons());
			db.UpdateReasonsList(new Reason[0]);
			r.Add(reasons());
			return string.Join("\n", r);
		}

		[Fact]
		public void DelayedSave_LatestSavePerDeliveryIsShownSentAndClearedByConfirmation()
		{
			Assert.Equal(string.Join("\n", "N2 07.03.2024 11:30:00 True",
				"-|C2|N2|P2|07.03.2024 11:30:00,05.03.2024 09:05:00||||-,-||keep||- old",
				"-|C2|N2|P2|07.03.2024 11:30:00", "3 2",
				"<pack><sd><id><![CDATA[ID]]></id><did><![CDATA[D1]]></did><m><![CDATA[2]]></m><rcn><![CDATA[C2]]></rcn><rfn><![CDATA[N2]]></rfn><rp><![CDATA[P2]]></rp>"
				+ "<rdt><![CDATA[07.03.2024 11:30:00]]></rdt><sdt><![CDATA[]]></sdt></sd><sd><id><![CDATA[ID]]></id><did><![CDATA[D2]]></did><m><![CDATA[1]]></m><rcn><![CDATA[]]></rcn>"
				+ "<rfn><![CDATA[]]></rfn><rp><![CDATA[]]></rp><rdt><![CDATA[]]></rdt><sdt><![CDATA[05.03.2024 09:05:00]]></sdt></sd></pack>",
				"2 True True"), _run.Call(() => DelayedSaveRules()));
		}

		public static string DelayedSaveRules()
		{
			var ds = Global.DelayedSave;
			string d1 = Guid.NewGuid().ToString(), d2 = Guid.NewGuid().ToString();
			Func<object> count = () => ds.DebugSelect("SELECT COUNT(*) FROM DeliveryData").Tables[0].Rows[0][0];
			// Two saves for d1; the later one, with N2 and its time, is the one served.
			ds.RegisterDelayedSave(new ExecutedDetailsData { DeliveryID = d1, Mode = 2, RecipientCompanyName = "C1", RecipientFullName = "N1", RecipientPosition = "P1", RecipientDateTime = new DateTime(2024, 3, 6, 10, 0, 0) });
			ds.RegisterDelayedSave(new ExecutedDetailsData { DeliveryID = d1, Mode = 2, RecipientCompanyName = "C2", RecipientFullName = "N2", RecipientPosition = "P2", RecipientDateTime = new DateTime(2024, 3, 7, 11, 30, 0) });
			// d2's mode 1 save carries only a sender time.
			ds.RegisterDelayedSave(new ExecutedDetailsData { DeliveryID = d2, Mode = 1, SenderDateTime = new DateTime(2024, 3, 5, 9, 5, 0) });
			// A DelayedSave made again (as at the next start) keeps the rows queued before.
			var cached = new DelayedSave().GetCachedData(d1);
			// A second DelayedSave sees the same queued rows, and an unknown ID gives null.
			var r = new List<string> { cached.RecipientFullName + " " + D(cached.RecipientDateTime) + " " + (ds.GetCachedData(Guid.NewGuid().ToString()) == null) };
			var items = new[] { new DeliveryItem { DeliveryID = new Guid(d1), RecipientFullName = "old" }, new DeliveryItem { DeliveryID = new Guid(d2) }, new DeliveryItem { DeliveryID = Guid.NewGuid(), RecipientFullName = "keep" } };
			// Each queued save is laid over its item by DeliveryID, and items without one come
			// back as they were. items[0] still reads old afterwards, so the inputs are left
			// unchanged.
			r.Add(string.Join(",", ds.GetSaveMergedDeliveryItems(items).Select(Show)) + " " + items[0].RecipientFullName);
			r.Add(Show(ds.GetSaveMergedDeliveryItem(items[0])));
			// Three rows before serializing and two after: d1's earlier save is dropped and its
			// latest sent.
			var before = count();
			var pack = Encoding.UTF8.GetString(ds.SerializeSave());
			r.Add(before + " " + count());
			// Row IDs are random, so they and the delivery IDs are replaced by fixed names, and
			// the <sd> entries are sorted before comparing.
			pack = Regex.Replace(pack, "(?<=<id><!\\[CDATA\\[)[0-9a-f-]{36}", "ID").Replace(d1, "D1").Replace(d2, "D2");
			r.Add("<pack>" + string.Concat(Regex.Matches(pack, "<sd>.*?</sd>").Cast<Match>().Select(m => m.Value).OrderBy(s => s)) + "</pack>");

			var row1 = ds.DebugSelect("SELECT ID, DeliveryID FROM DeliveryData").Tables[0].Rows.Cast<DataRow>().First(x => (string)x[1] == d1);
			// A null buffer and a 10-byte buffer remove nothing.
			ds.DelaySaveComplete(null);
			ds.DelaySaveComplete(new byte[10]);
			var after = count();
			// A buffer that starts with d1's row ID as Guid bytes, followed by five zero bytes,
			// removes that row. d1's cache is gone and d2's stays.
			ds.DelaySaveComplete(new Guid((string)row1[0]).ToByteArray().Concat(new byte[5]).ToArray());
			r.Add(after + " " + (ds.GetCachedData(d1) == null) + " " + (ds.GetCachedData(d2) != null));
			return string.Join("\n", r);
		}
	}
	// LoaderService against the server stand-in: the Rates it stores, the change flag of each load, a rejected sign-in.
	public class LoaderRuleTests
	{
		[Fact]
		public void Loader_StoresServerRatesFlagsOnlyChangedNewDeliveriesAndStopsOnRejection()
		{
			// Rates of 1500 and 7000 ms make loads frequent and differ from the defaults, so
			// storing them is visible.
			using (var run = new AppRun(editData: d => d.Replace("\"DataRefreshRate\": 20000, \"LocationRefreshRate\": 10000", "\"DataRefreshRate\": 1500, \"LocationRefreshRate\": 7000")))
			{
				// Screens until a load logs its change flag (loads run every 1.5 s once the rates are stored).
				Func<string> next = () => { var seen = ""; for (int i = 0; i < 20 && !seen.Contains("IsNew="); i++) seen += run.Run("wait 0.5", "screen"); return seen; };
				var same = next();
				// The stored rates are 1500 and 7000, the accuracy is 2, and Global holds the same
				// two intervals.
				Assert.Equal("1500 7000 2 1500 7000", run.Call(() => LoaderRates()));
				// An unchanged load logs IsNew=False and shows no toast.
				Assert.Contains("IsNew=False", same);
				Assert.DoesNotContain("НОВЫЕ ДАННЫЕ", same);
				var data = File.ReadAllText(run.ServerData);
				// Inserts a delivery right after the opening of the New array; 8 is the length of
				// the searched text.
				File.WriteAllText(run.ServerData, data.Insert(data.IndexOf("\"New\": [") + 8,
					"{\"DeliveryID\": \"" + Guid.NewGuid() + "\", \"DispatchNumber\": \"СЕ-1\", \"DeliveryDirection\": \"В офис СЕ\"},"));
				// Two rounds, because the change may land in the load after the one being watched.
				var changed = next() + next();
				Assert.Contains("IsNew=True", changed);
				Assert.Contains("toast: НОВЫЕ ДАННЫЕ", changed);
				// The following load sees the same data again and flags no change.
				same = next();
				Assert.Contains("IsNew=False", same);
				Assert.DoesNotContain("НОВЫЕ ДАННЫЕ", same);

				// A rejected sign-in clears it and stops counting loads.
				run.Call(() => { Global.AuthPassword = "bad"; return 0; });
				// Waits up to 10 s for a load to reject the bad password.
				for (int i = 0; i < 20 && run.Call(() => Global.IsAuthenticated); i++)
					run.Run("wait 0.5");
				var rejected = run.Call(() => Global.Statistics.ServiceLoadCount + " " + Global.IsAuthenticated + " " + Global.AuthLogin);
				// The sign-in is cleared and the login left empty, so the string ends in False and
				// a space.
				Assert.EndsWith(" False ", rejected);
				run.Run("wait 2");
				// Two seconds later the load count has not moved, so loads have stopped.
				Assert.Equal(rejected, run.Call(() => Global.Statistics.ServiceLoadCount + " " + Global.IsAuthenticated + " " + Global.AuthLogin));
			}
		}

		public static string LoaderRates()
		{
			var p = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			return string.Join(" ", p.GetLong("DataRefreshRate", 0), p.GetLong("LocationRefreshRate", 0), p.GetInt("LocationAccuracy", 0),
				Global.ServiceTimeUpdateInterval, Global.LocationTimeUpdateInterval);
		}
	}

	// The editor's and the calculator's input checks, driven on the device in one signed-in app run.
	public class ScreenRuleTests : IClassFixture<ScreenRuleTests.App>
	{
		public sealed class App : IDisposable
		{
			/// <summary>
			/// Signed in. The constructor waits up to 10 s for the completed items and their
			/// main-screen button, so every test starts from the main screen.
			/// </summary>
			public readonly AppRun Run = new AppRun();
			public App()
			{
				for (int i = 0; i < 20 && (Run.Call(() => Global.CompleteItems.Length) == 0 || !Run.Run("screen").Contains("MainActivity_Completed_Root")); i++)
					Run.Run("wait 0.5");
			}
			public void Dispose() { Run.Dispose(); }
		}

		readonly AppRun _run;
		public ScreenRuleTests(App app) { _run = app.Run; }

		// Presses a button and returns the screen's activity and its error message, closing the message.
		string Error(string command)
		{
			var s = _run.Run(command, "screen");
			// The dialog's message is the indented line under its header. When there is one, the
			// dialog is closed so the next step sees the screen.
			var m = Regex.Match(s, "-- dialog: .*\n  (.*)\n");
			if (m.Success)
				_run.Run("button positive");
			// Returns the activity named on the first == line and the message, for example
			// "CompletedDeliveryDetailsEditorActivity: Необходимо заполнить ..."; with no dialog
			// the message part is empty.
			return Regex.Match(s, "^== (\\w+)").Groups[1].Value + ": " + m.Groups[1].Value;
		}

		void Enter(string button, string text)
		{
			var s = _run.Run("tap " + button, "screen");
			// The dialog's EditText is found by its # number just before the positive button, then
			// typed into by that number.
			_run.Run("type #" + Regex.Match(s, "#(\\d+) EditText.*\n\\s*\\[positive").Groups[1].Value + " " + text, "button positive");
		}

		[Fact]
		public void Editor_EachMissingFieldOrShortNameShowsItsErrorAndKeepsTheEditorOpen()
		{
			// СЕ-100240 needs both sender and recipient data, so the editor asks for every field
			// in turn.
			_run.Run("tap MainActivity_Completed_Root", "type SearchFilterTextBox 100240", "item 0", "menu Занести данные");
			// Each Back tries to leave the editor, and each error names the first field still
			// missing.
			var errors = new List<string> { Error("back") };
			_run.Run("tap senderDateButton", "date 5.3.2024", "button positive");
			errors.Add(Error("back"));
			_run.Run("tap senderTimeButton", "time 9:05", "button positive");
			errors.Add(Error("back"));
			Enter("recipientCompanyNameButton", "ООО Тест");
			errors.Add(Error("back"));
			// A company or position cleared in its dialog counts as missing again.
			Enter("recipientCompanyNameButton", "");
			errors.Add(Error("back"));
			Enter("recipientCompanyNameButton", "ООО Тест");
			// A one-letter name with a trailing space still fails the two-character minimum.
			Enter("recipientFullNameButton", "Я ");
			errors.Add(Error("back"));
			Enter("recipientFullNameButton", "Ян");
			errors.Add(Error("back"));
			Enter("recipientPositionButton", "Кладовщик");
			errors.Add(Error("back"));
			// Clearing the position after filling it brings its error back.
			Enter("recipientPositionButton", "");
			errors.Add(Error("back"));
			Enter("recipientPositionButton", "Кладовщик");
			_run.Run("tap recipientDateButton", "date 6.3.2024", "button positive");
			errors.Add(Error("back"));
			// With every field filled the editor closes; a delivery-only item then asks for the recipient first.
			_run.Run("tap recipientTimeButton", "time 10:30", "button positive", "back", "back", "type SearchFilterTextBox 100239", "item 0", "menu Занести данные");
			// СЕ-100239 is delivery-only, so its first error is the recipient company and no
			// sender field is asked for.
			errors.Add(Error("back"));
			// The expected messages are listed in the order they were collected.
			Assert.Equal(new[] { "Дату приёма у отправителя\"", "Время приёма у отправителя\"", "Компанию получения\"", "Получателя отправления\"", "Компанию получения\"",
				"Получателя отправления\", минимум 2 символа.", "Должность получателя\"", "Дату получения\"", "Должность получателя\"", "Время получения\"", "Компанию получения\"" }
				.Select(e => "CompletedDeliveryDetailsEditorActivity: Необходимо заполнить \"" + e), errors);
		}

		[Fact]
		public void Calculator_MissingCityQuantityOrWeightShowsItsErrorAndVolumeFollowsTheSizes()
		{
			// A courier city missing from the local database leaves the origin unchosen.
			_run.Call(() => { Global.CourierCityId = Guid.NewGuid(); return 0; });
			// A random courier city matches no local city, so the origin starts unchosen and is
			// the first error.
			_run.Run("start CalculatorActivity");
			var errors = new List<string> { Error("tap calculator_button_calc") };
			_run.Run("tap button_city_from", "item 0");
			errors.Add(Error("tap calculator_button_calc"));
			// Each step fills the field just reported and empties the next one to be checked.
			_run.Run("tap button_city_to", "item 1", "type calculator_quantity_input ");
			errors.Add(Error("tap calculator_button_calc"));
			_run.Run("type calculator_quantity_input 2", "type calculator_weight_input ");
			errors.Add(Error("tap calculator_button_calc"));
			Assert.Equal(new[] { "город отправления", "город назначения", "количество", "вес" }.Select(e => "CalculatorActivity: Вы не заполнили " + e + "!"), errors);
			// Sizes 50, 40 and 30 give 12.00 kg, and a non-number in width turns the volume into
			// ?.
			Assert.Matches("\"Объёмный вес: 12[.,]00 кг\"", _run.Run("type calculator_height_1_input 50", "type calculator_width_input 40", "type calculator_depth_input 30", "screen"));
			Assert.Contains("\"Объёмный вес: ?\"", _run.Run("type calculator_width_input 4x", "screen"));
			// Back leaves the calculator before the fixture's other test runs.
			_run.Run("back");
		}
	}
}

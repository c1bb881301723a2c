// Stand-in for the company's mobile WCF service (MobileService.svc) that the courier app calls: a Mono
// console program hosting the same contract (names, namespaces, SOAP actions) over BasicHttpBinding on
// 127.0.0.1, working on the couriers, deliveries, cities, reasons, tariffs and version of a JSON data file.
// Usage: mono MobileService.exe PORT DATAFILE
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using AlmeNo.DataService.MobileApplication;
using Newtonsoft.Json;

namespace MobileService
{
	// Server side of the app's IMobileService (src/IMobileService.cs): same contract name, namespace and actions.
	[ServiceContract(Name = "IMobileService", Namespace = "http://tempuri.org/")]
	public interface IMobileServiceContract
	{
		[OperationContract(Action = Service.A + "LogIn", ReplyAction = Service.A + "LogInResponse")]
		LoginResult LogIn(string loginName, string password);
		[OperationContract(Action = Service.A + "GetAllData", ReplyAction = Service.A + "GetAllDataResponse")]
		ComplexData GetAllData(RequestData data);
		[OperationContract(Action = Service.A + "ActionNewToWork", ReplyAction = Service.A + "ActionNewToWorkResponse")]
		ActionResult ActionNewToWork(ActionData data);
		[OperationContract(Action = Service.A + "ActionPickupToWork", ReplyAction = Service.A + "ActionPickupToWorkResponse")]
		ActionResult ActionPickupToWork(ActionData data);
		[OperationContract(Action = Service.A + "ActionDeliveryToWork", ReplyAction = Service.A + "ActionDeliveryToWorkResponse")]
		ActionResult ActionDeliveryToWork(ActionData data);
		[OperationContract(Action = Service.A + "SaveExecutedDetails", ReplyAction = Service.A + "SaveExecutedDetailsResponse")]
		ActionResult SaveExecutedDetails(ExecutedDetailsData data);
		[OperationContract(Action = Service.A + "CalculateTariff", ReplyAction = Service.A + "CalculateTariffResponse")]
		Tariff[] CalculateTariff(Guid cityFrom, Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity);
	}

	// The data file.
	public class Store
	{
		public VersionInfo Version;
		public RatesInfo Rates;
		public List<TariffRate> Tariffs = new List<TariffRate>();
		public List<City> Cities = new List<City>();
		public List<Reason> Reasons = new List<Reason>();
		public List<Courier> Couriers = new List<Courier>();
	}
	public class VersionInfo { public int Code; public string Name; }
	public class RatesInfo { public long DataRefreshRate; public long LocationRefreshRate; public byte LocationAccuracy; }
	public class TariffRate { public Guid ID; public string Name, DeliveryTime; public decimal Base, PerKg, Intercity, Vat; }
	public class Courier
	{
		public string Login, Password;
		public Guid? City;
		public List<Delivery> New = new List<Delivery>(), Pickup = new List<Delivery>(), Delivery = new List<Delivery>(), Complete = new List<Delivery>();
		[JsonIgnore] public List<Delivery>[] Lists { get { return new[] { New, Pickup, Delivery, Complete }; } }
		public Delivery Find(string id)
		{
			Guid g;
			return Guid.TryParse(id, out g) ? Lists.SelectMany(l => l).FirstOrDefault(d => d.DeliveryID == g) : null;
		}
	}
	// DefferedSave's JSON (the app's DefferedSave.SerializeToByteArray).
	public class DeferredPack { public List<DeferredGroup> Groups = new List<DeferredGroup>(); }
	public class DeferredGroup
	{
		public List<string> DeliveryIdentifiers = new List<string>();
		public DateTime? SenderDate, SenderTime, RecipientDate, RecipientTime;
		public string RecipientCompanyName, RecipientFullName, RecipientPosition, Reason, Comment, Id;
		public int SaveState;
	}

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class Service : IMobileServiceContract
	{
		public const string A = "http://tempuri.org/IMobileService/";
		static readonly string[] ListNames = { "new", "pickup", "delivery", "complete" };
		const string ToOffice = "В офис СЕ", FromOffice = "Из офиса СЕ";

		readonly string _file;
		readonly object _lock = new object();
		Store _data;
		DateTime _stamp;
		long _length;
		public TextWriter Out = Console.Out;

		public Service(string dataFile)
		{
			_file = Path.GetFullPath(dataFile);
			Refresh();
		}

		public static ServiceHost Start(int port, string dataFile, TextWriter output = null)
		{
			var service = new Service(dataFile);
			if (output != null)
				service.Out = output;
			var host = new ServiceHost(service);
			host.AddServiceEndpoint(typeof(IMobileServiceContract), new BasicHttpBinding(), string.Format("http://127.0.0.1:{0}/MobileService.svc", port));
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: mono MobileService.exe PORT DATAFILE");
				Environment.Exit(2);
			}
			Console.OutputEncoding = new UTF8Encoding(false);
			Start(int.Parse(args[0]), args[1]);
			Console.WriteLine("MobileService: http://127.0.0.1:{0}/MobileService.svc, data {1}", args[0], Path.GetFullPath(args[1]));
			Thread.Sleep(Timeout.Infinite);
		}

		void Print(string operation, string courier, string what)
		{
			lock (Out)
			{
				Out.WriteLine("{0:HH:mm:ss} {1} [{2}] {3}", DateTime.Now, operation, courier ?? "-", what);
				Out.Flush();
			}
		}

		// Re-reads the data file when it changed: tariffs, cities, reasons, version, rates and passwords are
		// taken from it, deliveries only when not held yet (the delivery state lives here).
		void Refresh()
		{
			var info = new FileInfo(_file);
			if (_data != null && info.LastWriteTimeUtc == _stamp && info.Length == _length)
				return;
			Store fresh;
			try
			{
				fresh = JsonConvert.DeserializeObject<Store>(File.ReadAllText(_file));
			}
			catch (Exception e)
			{
				if (_data == null)
					throw;
				Print("reload", null, "data file not read, kept the old data: " + e.Message);
				return;
			}
			_stamp = info.LastWriteTimeUtc;
			_length = info.Length;
			// Text the data file leaves out is sent as an empty string, never as null.
			foreach (var d in fresh.Couriers.SelectMany(c => c.Lists.SelectMany(l => l)))
				foreach (var p in typeof(Delivery).GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetValue(d, null) == null))
					p.SetValue(d, string.Empty, null);
			if (_data == null)
			{
				_data = fresh;
				return;
			}
			var added = new List<string>();
			foreach (var c in fresh.Couriers)
			{
				var held = _data.Couriers.FirstOrDefault(x => x.Login == c.Login);
				if (held == null)
				{
					_data.Couriers.Add(held = new Courier { Login = c.Login });
				}
				held.Password = c.Password;
				held.City = c.City;
				for (int i = 0; i < 4; i++)
					foreach (var d in c.Lists[i].Where(d => held.Find(d.DeliveryID.ToString()) == null))
					{
						held.Lists[i].Add(d);
						added.Add(string.Format("{0} {1} -> {2}", c.Login, d.DispatchNumber, ListNames[i]));
					}
			}
			fresh.Couriers = _data.Couriers;
			_data = fresh;
			Print("reload", null, "data file changed; new deliveries: " + (added.Any() ? string.Join(", ", added) : "none"));
		}

		// Global.GetAuthData: 4-byte login length, ASCII login, ASCII password.
		Courier Auth(byte[] token, out string login)
		{
			login = null;
			if (token == null || token.Length < 4)
				return null;
			int n = BitConverter.ToInt32(token, 0);
			if (n <= 0 || n > token.Length - 4)
				return null;
			var name = login = Encoding.ASCII.GetString(token, 4, n);
			var password = Encoding.ASCII.GetString(token, 4 + n, token.Length - 4 - n);
			return _data.Couriers.FirstOrDefault(c => c.Login == name && c.Password == password);
		}

		// Mode 1 sender, 2 recipient, 3 both (the app's editor and DelayedSave).
		static void Apply(Delivery d, int mode, DateTime? senderTime, string company, string fullName, string position, DateTime? recipientTime)
		{
			if ((mode & 1) != 0)
				d.SenderDateTime = senderTime;
			if ((mode & 2) != 0)
			{
				d.RecipientCompanyName = company;
				d.RecipientFullName = fullName;
				d.RecipientPosition = position;
				d.RecipientDateTime = recipientTime;
			}
		}

		static string Describe(int mode, DateTime? senderTime, string company, string fullName, string position, DateTime? recipientTime)
		{
			var parts = new List<string>();
			if ((mode & 1) != 0)
				parts.Add(string.Format("sender {0:dd.MM.yyyy HH:mm}", senderTime));
			if ((mode & 2) != 0)
				parts.Add(string.Format("recipient {0} / {1} / {2} {3:dd.MM.yyyy HH:mm}", company, fullName, position, recipientTime));
			return string.Join(", ", parts);
		}

		public LoginResult LogIn(string loginName, string password)
		{
			lock (_lock)
			{
				Refresh();
				var c = _data.Couriers.FirstOrDefault(x => x.Login == loginName && x.Password == password);
				var city = c == null || c.City == null ? null : _data.Cities.FirstOrDefault(x => x.ID == c.City && x.IsFrom);
				Print("LogIn", loginName, c == null ? "wrong login or password" : "accepted, city " + (city == null ? "none" : city.Name));
				return new LoginResult { IsCorrect = c != null, CourierCityId = city == null ? (Guid?)null : city.ID, CourierCityName = city == null ? null : city.Name };
			}
		}

		public ComplexData GetAllData(RequestData data)
		{
			lock (_lock)
			{
				Refresh();
				var result = new ComplexData { Version = Encoding.Unicode.GetBytes(_data.Version.Code + ";" + _data.Version.Name) };
				string login;
				var c = Auth(data.AuthTocken, out login);
				if (c == null)
				{
					result.New = result.Pickup = result.Delivery = result.Complete = new Delivery[0];
					Print("GetAllData", login, "token rejected");
					return result;
				}
				result.IsAccepted = true;
				var log = new List<string>();
				// CourierTrack.SerializeTrack: 52-byte points.
				var track = data.Track ?? new byte[0];
				var points = new List<string>();
				for (int p = 0; p + 52 <= track.Length; p += 52)
					points.Add(string.Format(CultureInfo.InvariantCulture, "#{7} {0:dd.MM HH:mm:ss} {1:F5},{2:F5} acc {3} speed {4} battery {5} signal {6}",
						new DateTime(1970, 1, 1).AddMilliseconds(BitConverter.ToInt64(track, p)), BitConverter.ToDouble(track, p + 8), BitConverter.ToDouble(track, p + 16),
						BitConverter.ToSingle(track, p + 24), BitConverter.ToDouble(track, p + 28), BitConverter.ToInt32(track, p + 36), BitConverter.ToInt32(track, p + 40), BitConverter.ToInt64(track, p + 44)));
				log.Add(string.Format("track {0} points{1}", points.Count, points.Any() ? ": " + string.Join("; ", points) : ""));
				// DelayedSave.SerializeSave's pack, confirmed by 16-byte ids.
				if (data.Save != null && data.Save.Length > 0)
				{
					var saves = new MemoryStream();
					var applied = new List<string>();
					foreach (var sd in XDocument.Parse(Encoding.UTF8.GetString(data.Save)).Root.Elements("sd"))
					{
						Func<string, string> v = name => (string)sd.Element(name) ?? "";
						Func<string, DateTime?> dt = name => v(name) == "" ? (DateTime?)null : DateTime.ParseExact(v(name), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
						var d = c.Find(v("did"));
						if (d == null)
						{
							applied.Add(v("did") + " not found");
							continue;
						}
						int mode = int.Parse(v("m"));
						Apply(d, mode, dt("sdt"), v("rcn"), v("rfn"), v("rp"), dt("rdt"));
						var id = Guid.Parse(v("id")).ToByteArray();
						saves.Write(id, 0, 16);
						applied.Add(d.DispatchNumber + " " + Describe(mode, dt("sdt"), v("rcn"), v("rfn"), v("rp"), dt("rdt")));
					}
					result.Saves = saves.ToArray();
					log.Add(string.Format("saves {0} confirmed{1}", result.Saves.Length / 16, applied.Any() ? " (" + string.Join("; ", applied) + ")" : ""));
				}
				// DefferedSave's JSON; applied group ids go back as a UTF-8 JSON array.
				if (data.DefferedSave != null && data.DefferedSave.Length > 0)
				{
					var pack = JsonConvert.DeserializeObject<DeferredPack>(Encoding.UTF8.GetString(data.DefferedSave));
					var ids = new List<string>();
					foreach (var g in pack.Groups)
					{
						var items = g.DeliveryIdentifiers.Select(c.Find).Where(d => d != null).ToList();
						if (!items.Any())
							continue;
						int mode = g.SaveState == 1 ? 1 : g.SaveState == 2 ? 2 : 0;
						Func<DateTime?, DateTime?, DateTime?> join = (date, time) => date == null ? time : time == null ? date : date.Value.Date + time.Value.TimeOfDay;
						foreach (var d in items)
						{
							Apply(d, mode, join(g.SenderDate, g.SenderTime), g.RecipientCompanyName, g.RecipientFullName, g.RecipientPosition, join(g.RecipientDate, g.RecipientTime));
							if (!string.IsNullOrEmpty(g.Comment))
								d.Comments = g.Comment;
						}
						ids.Add(g.Id);
						log.Add(string.Format("deferred {0}: {1} {2}{3}", g.Id, string.Join(",", items.Select(d => d.DispatchNumber)),
							Describe(mode, join(g.SenderDate, g.SenderTime), g.RecipientCompanyName, g.RecipientFullName, g.RecipientPosition, join(g.RecipientDate, g.RecipientTime)),
							string.IsNullOrEmpty(g.Reason) ? "" : " reason " + g.Reason));
					}
					result.DefferedSaves = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ids));
					log.Add(string.Format("deferred groups {0}, applied {1}", pack.Groups.Count, ids.Count));
				}
				result.CitiesUpdates = _data.Cities.Where(x => x.LastModified > data.CityCacheDate).ToArray();
				log.Add(string.Format("cities after {0:dd.MM.yyyy HH:mm:ss}: {1}", data.CityCacheDate, result.CitiesUpdates.Length));
				if (data.Reason != null && data.Reason.Length > 0)
				{
					result.Reasons = _data.Reasons.ToArray();
					log.Add("reasons " + result.Reasons.Length);
				}
				// LoaderService reads 8 + 8 + 1 bytes.
				if (data.Rate != null && data.Rate.Length > 0)
				{
					var r = _data.Rates;
					result.Rates = BitConverter.GetBytes(r.DataRefreshRate).Concat(BitConverter.GetBytes(r.LocationRefreshRate)).Concat(new[] { r.LocationAccuracy }).ToArray();
					log.Add(string.Format("rates {0}/{1}/{2}", r.DataRefreshRate, r.LocationRefreshRate, r.LocationAccuracy));
				}
				result.New = c.New.ToArray();
				result.Pickup = c.Pickup.ToArray();
				result.Delivery = c.Delivery.ToArray();
				result.Complete = c.Complete.ToArray();
				log.Add(string.Format("lists new {0} pickup {1} delivery {2} complete {3}", c.New.Count, c.Pickup.Count, c.Delivery.Count, c.Complete.Count));
				Print("GetAllData", login, string.Join(", ", log));
				return result;
			}
		}

		// Next list: a new job goes to pickup when it starts with a pickup, else to delivery; a picked-up job
		// goes to the office (complete) or on to delivery; a delivered one is complete.
		static int Next(int from, string direction)
		{
			if (from == 0)
				return direction == FromOffice ? 2 : 1;
			if (from == 1)
				return direction == ToOffice ? 3 : 2;
			return 3;
		}

		ActionResult Move(string operation, ActionData data, int from)
		{
			lock (_lock)
			{
				Refresh();
				string login;
				var c = Auth(data.AuthTocken, out login);
				if (c == null)
					return Refuse(operation, login, "Учётные данные не верные.");
				var items = new List<Delivery>();
				foreach (var id in data.IdList ?? new string[0])
				{
					var d = c.Find(id);
					if (d == null || !c.Lists[from].Contains(d))
						return Refuse(operation, login, string.Format("Отправление {0} в списке {1} не найдено.", id, ListNames[from]));
					items.Add(d);
				}
				var moved = new List<string>();
				foreach (var d in items)
				{
					int to = Next(from, d.DeliveryDirection);
					c.Lists[from].Remove(d);
					c.Lists[to].Add(d);
					moved.Add(string.Format("{0} ({1}) {2} -> {3}", d.DispatchNumber, d.DeliveryDirection, ListNames[from], ListNames[to]));
				}
				Print(operation, login, string.Format("at {0:dd.MM.yyyy HH:mm:ss} moved {1}: {2}", new DateTime(1970, 1, 1).AddSeconds(data.UnixTime), moved.Count, string.Join(", ", moved)));
				return new ActionResult { IsAccepted = true };
			}
		}

		ActionResult Refuse(string operation, string login, string message)
		{
			Print(operation, login, "refused: " + message);
			return new ActionResult { IsAccepted = false, ErrorMessage = message };
		}

		public ActionResult ActionNewToWork(ActionData data) { return Move("ActionNewToWork", data, 0); }
		public ActionResult ActionPickupToWork(ActionData data) { return Move("ActionPickupToWork", data, 1); }
		public ActionResult ActionDeliveryToWork(ActionData data) { return Move("ActionDeliveryToWork", data, 2); }

		public ActionResult SaveExecutedDetails(ExecutedDetailsData data)
		{
			lock (_lock)
			{
				Refresh();
				string login;
				var c = Auth(data.AuthTocken, out login);
				if (c == null)
					return Refuse("SaveExecutedDetails", login, "Учётные данные не верные.");
				var d = c.Find(data.DeliveryID);
				if (d == null)
					return Refuse("SaveExecutedDetails", login, string.Format("Отправление {0} не найдено.", data.DeliveryID));
				Apply(d, data.Mode, data.SenderDateTime, data.RecipientCompanyName, data.RecipientFullName, data.RecipientPosition, data.RecipientDateTime);
				Print("SaveExecutedDetails", login, d.DispatchNumber + " " + Describe(data.Mode, data.SenderDateTime, data.RecipientCompanyName, data.RecipientFullName, data.RecipientPosition, data.RecipientDateTime));
				return new ActionResult { IsAccepted = true };
			}
		}

		// Each tariff: (base + per kg * the larger of weight and volume weight) per piece, times the
		// intercity factor when the cities differ; VAT on top.
		public Tariff[] CalculateTariff(Guid cityFrom, Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity)
		{
			lock (_lock)
			{
				Refresh();
				var from = _data.Cities.FirstOrDefault(x => x.ID == cityFrom && x.IsFrom && x.St != 255);
				var to = _data.Cities.FirstOrDefault(x => x.ID == cityTo && !x.IsFrom && x.St != 255);
				if (from == null || to == null)
				{
					var message = string.Format("Город {0} не найден.", from == null ? cityFrom : cityTo);
					Print("CalculateTariff", null, "refused: " + message);
					throw new FaultException(message);
				}
				decimal weight = Math.Max(physicalWeight, volumeWeight);
				var result = _data.Tariffs.Select(t =>
				{
					decimal price = Math.Round((t.Base + t.PerKg * weight) * quantity * (cityFrom == cityTo ? 1 : t.Intercity), 2);
					decimal vat = Math.Round(price * t.Vat / 100, 2);
					return new Tariff { ID = t.ID, Name = t.Name, DeliveryTime = t.DeliveryTime, Price = price, VAT = vat, TotalPrice = price + vat };
				}).ToArray();
				Print("CalculateTariff", null, string.Format(CultureInfo.InvariantCulture, "{0} -> {1}, {2} kg, volume {3} kg, {4} pcs: {5}", from.Name, to.Name, physicalWeight, volumeWeight, quantity,
					string.Join("; ", result.Select(t => string.Format(CultureInfo.InvariantCulture, "{0} {1}+{2}={3}", t.Name, t.Price, t.VAT, t.TotalPrice)))));
				return result;
			}
		}
	}
}

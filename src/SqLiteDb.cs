/*
 * Keeps a local SQLite database file in the user's Personal folder and wraps access to it. The
 * constructor makes sure the file exists and matches DatabaseVersion, copying an embedded template
 * when it does not. Each database method opens its own connection from GetConnection, runs its
 * commands and closes the connection on return; multi-step writes run inside one transaction. A
 * key-value ServiceInfoTable holds settings such as the city update timestamp as day.month.year
 * text, cities live in two tables split by direction, and reasons live in a third. In-memory
 * helpers filter and sort CityInfo lists that the caller passes in.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BelvaNex
{
	public class SqLiteDb
	{
		/// <summary>
		/// Schema version of the embedded template. EnsureDatabase compares it with the
		/// DatabaseVersion row in ServiceInfoTable and replaces the file when the stored value is
		/// lower or missing. Raising it therefore makes every installed database be overwritten on
		/// the next start, and the data cached in it is lost.
		/// </summary>
		const int DatabaseVersion = 6;

		//	Параметры

		public const string ParamLastCityUpdateTime = "LastCityUpdateTime";

		//	Кэш

		List<CityInfo> _allCities;

		//	Методы

		public SqLiteDb()
		{
			Global.Logger.LogMessage("Инициализация SqLite");
			// Construction touches disk: the database file is ensured, and possibly replaced,
			// before any query method can run.
			EnsureDatabase();
			_allCities = new List<CityInfo>();
		}

		/// <summary>
		/// Order matters here: the file is created or replaced first, because GetServiceInfo
		/// queries ServiceInfoTable inside that file.
		/// </summary>
		void EnsureDatabase()
		{
			string filePath = GetDatabasePath();
			Global.Logger.LogMessage(string.Format("Путь к БД '{0}'", filePath));
			if (!File.Exists(filePath))
			{
				Global.Logger.LogMessage("БД не найдена");
				RecreateDatabase();
			}
			else
			{
				Global.Logger.LogMessage("БД найдена");
				string version = GetServiceInfo("DatabaseVersion");
				Global.Logger.LogMessage(String.Format("Версия существующей БД '{0}', версия новой БД '{1}'", version, DatabaseVersion));
				// Example: a stored "5" gives 6 > 5, so the file is deleted and copied again; a
				// stored "6" or "7" keeps it. A non-numeric stored value makes Convert.ToInt32
				// throw, which aborts construction.
				if (String.IsNullOrEmpty(version) || DatabaseVersion > Convert.ToInt32(version))
				{
					RecreateDatabase(true);
				}
			}

			// Each construction writes the current time under testValue through SetServiceInfo's
			// update-or-insert path and reads it back.
			var testValue = GetServiceInfo("testValue");
			SetServiceInfo("testValue", ConvertDateTimeToString(DateTime.Now));
			testValue = GetServiceInfo("testValue");
		}

		/// <summary>
		/// With isOverwrite false an existing file is left alone; only a missing file is copied
		/// from the template.
		/// </summary>
		void RecreateDatabase(bool isOverwrite = false)
		{
			if (isOverwrite)
			{
				Global.Logger.LogMessage("Пересоздание БД силовое");
			}
			else
			{
				Global.Logger.LogMessage("Пересоздание БД, если её ещё нет");
			}
			//	Удаляем существующую базу
			string filePath = GetDatabasePath();
			// Only a forced call deletes the file. The template copy below then runs because the
			// file is gone.
			if (File.Exists(filePath))
			{
				if (isOverwrite)
				{
					File.Delete(filePath);
					Global.Logger.LogMessage("БД удалена с диска");
				}
			}
			System.Threading.Thread.Sleep(50);
			// Without overwrite, an existing file skips this block, so the call does nothing
			// beyond logging.
			if (!File.Exists(filePath))
			{
				Global.Logger.LogMessage("Получение потока новой БД из ресурса");
				// The manifest name is "BelvaNex.Resources.Embedded." plus the key. If the
				// resource is absent the stream is null and CopyTo throws.
				using (var dbStream = GetEmbeddedResourceStream("zalvitro.db"))
				using (FileStream fileStream = File.OpenWrite(filePath))
				{
					Global.Logger.LogMessage(String.Format("Поток новой БД получен, его длинна {0}B", fileStream.Length));
					// The target file is absent at this point, so File.OpenWrite creates it and
					// the whole template is written into it.
					dbStream.CopyTo(fileStream);
					Global.Logger.LogMessage("Поток БД успешно скопирован в файл");
				}
			}
		}



		public List<CityInfo> CitiesList { get { return _allCities; } }


		Stream GetEmbeddedResourceStream(string key)
		{
			Assembly assembly = GetType().Assembly;
			return assembly.GetManifestResourceStream(String.Format("BelvaNex.Resources.Embedded.{0}", key));
		}

		/// <summary>
		/// Builds a SQLite version 3 connection string for the given path. The connection is
		/// returned unopened, so the caller must Open it and dispose of it.
		/// </summary>
		public SqliteConnection CreateConnection(string dbFilePath)
		{
			return new SqliteConnection(string.Format("Data Source={0};Version=3;", dbFilePath));
		}

		/// <summary>
		/// Same as the overload above, with a Password parameter appended to the connection string
		/// exactly as given.
		/// </summary>
		public SqliteConnection CreateConnection(string dbFilePath, string password)
		{
			return new SqliteConnection(string.Format("Data Source={0};Version=3;Password={1};", dbFilePath, password));
		}

		/// <summary>
		/// The database always lives at zalvitro.db in the Personal special folder. EnsureDatabase,
		/// RecreateDatabase and GetConnection all rely on this one path.
		/// </summary>
		string GetDatabasePath()
		{
			var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			return Path.Combine(folderPath, "zalvitro.db");
		}

		/// <summary>
		/// Returns an unopened connection without a password. Each query method wraps it in using,
		/// so it is closed on return.
		/// </summary>
		public SqliteConnection GetConnection()
		{
			return CreateConnection(GetDatabasePath());
		}

		public SqliteCommand GetCommand(SqliteConnection cnn)
		{
			return new SqliteCommand(cnn);
		}

		//	Методы

		public long GetTableRowsCount(string tableName)
		{
			// A result of -1 means COUNT(*) came back null or DBNull; a real table yields 0 or
			// more. The table name is placed directly into the SQL, so it must be a valid table
			// identifier or the query throws.
			long rowsCount = -1;
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					command.CommandText = "SELECT COUNT(*) FROM " + tableName;
					var result = command.ExecuteScalar();
					if (result != null && result != System.DBNull.Value)
					{
						rowsCount = (long)result;
					}
				}
			}
			return rowsCount;
		}

		/// <summary>
		/// Returns null when no row matches, when the value is NULL, or when the value is not
		/// stored as text, because the as-cast then yields null.
		/// </summary>
		public string GetServiceInfo(string key)
		{
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					command.CommandText = "SELECT Value FROM ServiceInfoTable WHERE Key=@Key";
					command.Parameters.AddWithValue("Key", key);
					var value = command.ExecuteScalar();
					if (value != null && value != DBNull.Value)
					{
						return value as string;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Upsert in one transaction: a SELECT decides between UPDATE and INSERT, both stamp
		/// LastModified with local DateTime.Now, and Commit makes the pair atomic on this
		/// connection.
		/// </summary>
		public void SetServiceInfo(string key, string value)
		{
			using (var connection = GetConnection())
			{
				connection.Open();	
				using (SqliteTransaction txn = connection.BeginTransaction())
				{
					//	Проверяем существование параметра
					bool isParamExists = false;
					using (var command = GetCommand(connection))
					{
						command.Transaction = txn;
						command.CommandText = "SELECT Key FROM ServiceInfoTable WHERE Key = @Key";
						command.Parameters.AddWithValue("Key", key);
						using (var rd = command.ExecuteReader())
						{
							if (rd.Read())
							{
								// A returned row with a non-null Key means the key already exists.
								isParamExists = !rd.IsDBNull(0);
							}
						}
					}
					//	Если существует, делаем UPDATE
					if (isParamExists)
					{
						using (var command = GetCommand(connection))
						{
							command.Transaction = txn;
							command.CommandText = "UPDATE ServiceInfoTable SET Value = @Value, LastModified = @LastModified WHERE Key = @Key";
							command.Parameters.AddWithValue("Key", key);
							command.Parameters.AddWithValue("Value", value);
							command.Parameters.AddWithValue("LastModified", DateTime.Now);
							command.ExecuteNonQuery();
						}
					}
					else //	Делаем INSERT
					{
						using (var command = GetCommand(connection))
						{
							command.Transaction = txn;
							command.CommandText = "INSERT INTO ServiceInfoTable(Key, Value, LastModified) VALUES (@Key, @Value, @LastModified)";
							command.Parameters.AddWithValue("Key", key);
							command.Parameters.AddWithValue("Value", value);
							command.Parameters.AddWithValue("LastModified", DateTime.Now);
							command.ExecuteNonQuery();
						}
					}

					// If this Commit is not reached, disposing the transaction discards the write.
					txn.Commit();
				}
			}
		}

		string DumpServiceInfoTable()
		{
			return string.Empty;
		}

		/// <summary>
		/// Removes the row for key. A missing key deletes nothing and raises no error.
		/// </summary>
		public string DeleteServiceInfo(string key)
		{
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					command.CommandText = "DELETE FROM ServiceInfoTable WHERE Key=@Key";
					command.Parameters.AddWithValue("Key", key);
					command.ExecuteNonQuery();
				}
			}

			return null;
		}

		string ConvertDateTimeToString(DateTime value)
		{
			// Produces day.month.year hour:minute:second, with two-digit fields and a four-digit
			// year, so day 5 becomes "05". The format does not depend on culture, and
			// ConvertStringToDateTime parses exactly this shape.
			return String.Format("{0:00}.{1:00}.{2:0000} {3:00}:{4:00}:{5:00}", value.Day, value.Month, value.Year, value.Hour, value.Minute, value.Second);
		}

		DateTime ConvertStringToDateTime(string value)
		{
			// Expects one space, three dot-separated date parts and three colon-separated time
			// parts; any other shape returns DateTime.MinValue. Non-numeric parts throw from
			// Convert.ToInt32, and out-of-range values throw from the DateTime constructor.
			string[] dateTime = value.Split(' ');
			if (dateTime.Length == 2)
			{
				string[] date = dateTime[0].Split('.');
				string[] time = dateTime[1].Split(':');
				if (date.Length == 3 && time.Length == 3)
				{
					// The parts are read back in day, month, year order, matching
					// ConvertDateTimeToString.
					return new DateTime(Convert.ToInt32(date[2]), Convert.ToInt32(date[1]), Convert.ToInt32(date[0]), Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), Convert.ToInt32(time[2]));
				}
			}

			return DateTime.MinValue;
		}

		public DateTime GetCityCacheValue()
		{
			var valueStr = GetServiceInfo(ParamLastCityUpdateTime);
			// A missing or empty timestamp returns MinValue, the same sentinel that a malformed
			// string produces.
			if (String.IsNullOrEmpty(valueStr))
			{
				return DateTime.MinValue;
			}

			return ConvertStringToDateTime(valueStr);
		}

		public void SetCityCacheValue(DateTime time)
		{
			DumpServiceInfoTable();
			// Stored in the text format above, so fractions of a second are dropped.
			SetServiceInfo(ParamLastCityUpdateTime, ConvertDateTimeToString(time));
			DumpServiceInfoTable();
		}

		string GetCityTableName(bool isFrom)
		{
			// true selects CityTableFrom and false selects CityTableTo. Every city query and write
			// goes through this method to pick the table by direction.
			return String.Format("CityTable{0}", isFrom ? "From" : "To");
		}

		void UpdateCityToCache(SqliteTransaction txn, AlmeNo.DataService.MobileApplication.City city)
		{
			// Runs on the caller's transaction connection, so the change commits or rolls back
			// together with the whole batch in UpdateCityCache.
			using (var command = GetCommand(txn.Connection))
			{
				command.Transaction = txn;
				command.CommandText = String.Format("UPDATE {0} SET Name = @Name, Country = @Country, Region = @Region, LastModified = @LastModified, Sorting = @Sorting WHERE ID = @ID", GetCityTableName(city.IsFrom));
				// IDs are matched by their ToString text here and in the insert, delete and
				// existence checks, so all four must stay in step.
				command.Parameters.AddWithValue("ID", city.ID.ToString());
				command.Parameters.AddWithValue("Name", city.Name);
				command.Parameters.AddWithValue("Country", city.Country);
				command.Parameters.AddWithValue("Region", city.Region);
				command.Parameters.AddWithValue("LastModified", city.LastModified);
				command.Parameters.AddWithValue("Sorting", city.Sorting);
				var result = command.ExecuteNonQuery();
				if(result > 0)
				{
					result = 100;
				}
			}
		}

		void DeleteCityFromCache(SqliteTransaction txn, AlmeNo.DataService.MobileApplication.City city)
		{
			using (var command = GetCommand(txn.Connection))
			{
				command.Transaction = txn;
				command.CommandText = String.Format("DELETE FROM {0} WHERE ID = @ID", GetCityTableName(city.IsFrom));
				command.Parameters.AddWithValue("ID", city.ID.ToString());
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Applies a server batch to both city tables in one transaction. Status 255 deletes the
		/// row; any other status updates an existing row or inserts a new one, as decided by
		/// IsCityExistInCache. maxLastModified collects the newest LastModified, deleted entries
		/// included. A null array throws at the foreach.
		/// </summary>
		public void UpdateCityCache(AlmeNo.DataService.MobileApplication.City[] cities)
		{
			DateTime maxLastModified = DateTime.MinValue;
			using (var connection = GetConnection())
			{
				connection.Open();
				using (SqliteTransaction txn = connection.BeginTransaction())
				{
					foreach (var city in cities)
					{
						if (city.LastModified > maxLastModified)
						{
							maxLastModified = city.LastModified;
						}
						if (city.St != 255)
						{
							if (IsCityExistInCache(txn, city))
							{
								UpdateCityToCache(txn, city);
							}
							else
							{
								InsertCityToCache(txn, city);
							}
						}
						else //	Если статус = 255, значит этот город надо удалить
						{
							DeleteCityFromCache(txn, city);
						}
					}

					// If any step throws before this point, the transaction is disposed
					// uncommitted and the timestamp below is not written.
					txn.Commit();
				}
			}
			// The stamp is written only after the commit, one second past the newest change: a
			// newest time of 10:00:00 stores 10:00:01. An empty batch leaves MinValue (year 1), so
			// the write is skipped.
			if (maxLastModified.Year > 2000) //	Избеждаем ошибочных значений, которых  с маленьким годом быть не могет
			{
				SetCityCacheValue(maxLastModified.AddSeconds(1));
			}
		}

		/// <summary>
		/// Two-array variant: updates run first and deletes second, so a city present in both
		/// arrays ends up deleted. Null arrays are skipped, and the timestamp follows the same rule
		/// as in UpdateCityCache.
		/// </summary>
		public void UpdateCityCacheOld(AlmeNo.DataService.MobileApplication.City[] citiesUpdated, AlmeNo.DataService.MobileApplication.City[] citiesDeleted)
		{
			DateTime maxLastModified = DateTime.MinValue; 
			using (var connection = GetConnection())
			{
				connection.Open();
				using (SqliteTransaction txn = connection.BeginTransaction())
				{
					if (citiesUpdated != null)
					{
						foreach (var city in citiesUpdated)
						{
							if (city.LastModified > maxLastModified)
							{
								maxLastModified = city.LastModified;
							}
							if (IsCityExistInCache(txn, city))
							{
								UpdateCityToCache(txn, city);
							}
							else
							{
								InsertCityToCache(txn, city);
							}
						}
					}
					if (citiesDeleted != null)
					{
						foreach (var city in citiesDeleted)
						{
							if (city.LastModified > maxLastModified)
							{
								maxLastModified = city.LastModified;
							}
							DeleteCityFromCache(txn, city);
						}
					}

					txn.Commit();
				}
			}
			if (maxLastModified.Year > 2000) //	Избеждаем ошибочных значений, которых  с маленьким годом быть не могет
			{
				SetCityCacheValue(maxLastModified.AddSeconds(1));
			}
		}

		public List<CityInfo> GetDbCityByFilter(string filter, bool isFrom, int top)
		{
			// The list capacity is top, so a negative top throws before the query runs.
			var retarr = new List<CityInfo>(top);
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					// Both branches select the same seven columns with a constant IsFrom of 1 or
					// 0, order by Sorting descending and cap the rows with LIMIT top. Only the
					// filtered branch adds the SearchField LIKE clause.
					command.CommandText = String.IsNullOrEmpty(filter)
					? String.Format("SELECT ID, Name, Country, Region, LastModified, Sorting, {2} AS IsFrom FROM {0} ORDER BY Sorting DESC LIMIT({1})", GetCityTableName(isFrom), top, isFrom ? "1" : "0")
					: String.Format("SELECT ID, Name, Country, Region, LastModified, Sorting, {1} AS IsFrom FROM {2} WHERE SearchField LIKE @Filter ORDER BY Sorting DESC LIMIT({0})", top, isFrom ? "1" : "0", GetCityTableName(isFrom));
					if (!String.IsNullOrEmpty(filter))
					{
						// The filter is lowercased and wrapped in % for a substring match; for
						// example, "Ab" becomes "%ab%".
						command.Parameters.AddWithValue("Filter", "%" + filter.ToLower() + "%");
					}
					using (var rd = command.ExecuteReader())
					{
						while (rd.Read())
						{
							retarr.Add(CreateCityInfoFromSqlReader(rd));
						}
					}
				}
			}
			return retarr;
		}

		public CityInfo GetDbCityById(string id, bool isFrom)
		{
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					// Returns the first matching row, or null when no row matches.
					command.CommandText = String.Format("SELECT ID, Name, Country, Region, LastModified, Sorting, {1} AS IsFrom FROM {0} WHERE ID=@ID", GetCityTableName(isFrom), isFrom ? 1 : 0);
					command.Parameters.AddWithValue("ID", id);
					using (var rd = command.ExecuteReader())
					{
						while (rd.Read())
						{
							return CreateCityInfoFromSqlReader(rd);
						}
					}
				}
			}
			return null;
		}

		public List<CityInfo> GetCityByFilter(string filter, List<CityInfo> dataSource)
		{
			// Ordinal case-insensitive substring match on Name, Country or Region. An empty filter
			// matches every city, while a null filter or a null field throws.
			IEnumerable<CityInfo> resultCities = dataSource.Where(city =>
				city.Name.Contains(filter, StringComparison.OrdinalIgnoreCase)
				|| city.Country.Contains(filter, StringComparison.OrdinalIgnoreCase)
				|| city.Region.Contains(filter, StringComparison.OrdinalIgnoreCase));
			return resultCities.ToList();
		}

		public List<CityInfo> GetCityByDirection(bool isFrom, List<CityInfo> dataSource)
		{
			// Keeps one direction only, ordered by Sorting descending and then by Name.
			var cities = dataSource.Where(city => city.IsFrom == isFrom).OrderByDescending(city => city.Sorting).ThenBy(city => city.Name);
			return cities.ToList();
		}

		public List<CityInfo> GetCityByDirectionTopVisible(bool isFrom, int top, List<CityInfo> dataSource)
		{
			// Like GetCityByDirection, but drops cities with Sorting 0 or below and keeps at most
			// top.
			var cities = dataSource.Where(city => city.IsFrom == isFrom && city.Sorting > 0).OrderByDescending(city => city.Sorting).ThenBy(city => city.Name);
			return cities.Take(top).ToList();
		}

		public List<CityInfo> GetCityByTopVisible(int top, List<CityInfo> dataSource)
		{
			// Takes cities from both directions with Sorting above 0, sorted the same way, and
			// keeps at most top.
			var cities = dataSource.Where(city => city.Sorting > 0).OrderByDescending(city => city.Sorting).ThenBy(city => city.Name);
			return cities.Take(top).ToList();
		}

		public List<CityInfo> GetCityByDirectionAndFilter(int top, string filter, List<CityInfo> dataSource)
		{
			// Matches on text only, across both directions, then sorts by Sorting and Name and
			// keeps at most top.
			var cities = dataSource.Where(city =>
			city.Name.Contains(filter, StringComparison.OrdinalIgnoreCase)
			|| city.Country.Contains(filter, StringComparison.OrdinalIgnoreCase)
			|| city.Region.Contains(filter, StringComparison.OrdinalIgnoreCase)
			).OrderByDescending(city => city.Sorting).ThenBy(city => city.Name);
			return cities.Take(top).ToList();
		}

		public CityInfo GetCityById(string id, List<CityInfo> dataSource)
		{
			// Exact ordinal match on Id; returns the first match, or null when there is none.
			var cities = dataSource.Where(city => city.Id == id);
			return cities.FirstOrDefault();
		}

		public bool IsCityListPreloadComplete
		{
			get { return true; }
		}

		CityInfo CreateCityInfoFromSqlReader(SqliteDataReader rd)
		{
			// Column indexes follow the SELECT order of the two query methods: ID, Name, Country,
			// Region, LastModified, Sorting, IsFrom. The constant IsFrom column may come back as
			// Int64 or Boolean, and any other type reads as false.
			bool isFrom;
			if (rd[6] is Int64)
			{
				isFrom = (Int64)rd[6] > 0;
			}
			else if (rd[6] is Boolean)
			{
				isFrom = (bool)rd[6];
			}
			else
			{
				isFrom = false;
			}
			// The casts need LastModified to be read as DateTime and Sorting as Int32; any other
			// type throws InvalidCastException. Text columns that are not strings become null.
			return new CityInfo(rd[0] as string, rd[1] as string, rd[2] as string, rd[3] as string, (DateTime)rd[4], (int)rd[5], isFrom);
		}

		bool IsCityExistInCache(SqliteTransaction txn, AlmeNo.DataService.MobileApplication.City city)
		{
			long rowCount;
			using (var command = GetCommand(txn.Connection))
			{
				command.Transaction = txn;
				command.CommandText = String.Format("SELECT COUNT(*) FROM {0} WHERE ID=@ID", GetCityTableName(city.IsFrom));
				command.Parameters.AddWithValue("ID", city.ID.ToString());
				var result = command.ExecuteScalar();
				// A null scalar counts as zero rows.
				rowCount = result == null ? 0 : (long)result;
			}

			return rowCount > 0;
		}

		/// <summary>
		/// Callers check IsCityExistInCache first and take the update path instead when the ID is
		/// already present.
		/// </summary>
		void InsertCityToCache(SqliteTransaction txn, AlmeNo.DataService.MobileApplication.City city)
		{
			using (var command = GetCommand(txn.Connection))
			{
				command.Transaction = txn;
				command.CommandText = String.Format("INSERT INTO {0}(ID, Name, Country, Region, LastModified, Sorting) VALUES(@ID, @Name, @Country, @Region, @LastModified, @Sorting)", GetCityTableName(city.IsFrom));
				command.Parameters.AddWithValue("ID", city.ID.ToString());
				command.Parameters.AddWithValue("Name", city.Name);
				command.Parameters.AddWithValue("Country", city.Country);
				command.Parameters.AddWithValue("Region", city.Region);
				command.Parameters.AddWithValue("LastModified", city.LastModified);
				command.Parameters.AddWithValue("Sorting", city.Sorting);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Replaces all reasons in one transaction: the table is emptied, then every item is
		/// inserted. Any failure, including a null array, leaves the transaction uncommitted, so
		/// the old list stays.
		/// </summary>
		public void UpdateReasonsList(AlmeNo.DataService.MobileApplication.Reason[] reasons)
		{
			using (var connection = GetConnection())
			{
				connection.Open();
				using (SqliteTransaction txn = connection.BeginTransaction())
				{
					using (var command = GetCommand(connection))
					{
						command.Transaction = txn;
						command.CommandText = "DELETE FROM ReasonsTable";
						command.ExecuteNonQuery();
					}
					foreach (var item in reasons)
					{
						using (var command = GetCommand(connection))
						{
							command.Transaction = txn;
							command.CommandText = "INSERT INTO ReasonsTable(ID, Reason, ReasonType) VALUES(@ID, @Reason, @ReasonType)";
							command.Parameters.AddWithValue("ID", item.Id);
							command.Parameters.AddWithValue("Reason", item.Text);
							command.Parameters.AddWithValue("ReasonType", item.Type);
							command.ExecuteNonQuery();
						}
					}

					txn.Commit();
				}
			}
		}

		public List<ReasonInfo> GetReasonsList(int reasonType)
		{
			List<ReasonInfo> resultList = new List<ReasonInfo>();
			using (var connection = GetConnection())
			{
				connection.Open();
				using (var command = GetCommand(connection))
				{
					// Only ID and Reason are read, and GetString needs both to be stored as text.
					command.CommandText = "SELECT ID, Reason FROM ReasonsTable WHERE ReasonType = @ReasonType";
					command.Parameters.AddWithValue("ReasonType", reasonType);
					using (var rd = command.ExecuteReader())
					{
						while (rd.Read())
						{
							resultList.Add(new ReasonInfo(rd.GetString(0), rd.GetString(1)));
						}
					}
				}
			}
			
			return resultList;
		}

		/// <summary>
		/// Empties the city table for one direction inside the caller's transaction.
		/// </summary>
		void ClearCityCache(SqliteTransaction txn, bool isFrom)
		{
			using (var command = GetCommand(txn.Connection))
			{
				command.Transaction = txn;
				command.CommandText = String.Format("DELETE FROM {0}", GetCityTableName(isFrom));
				command.ExecuteNonQuery();
			}
		}

	}
}

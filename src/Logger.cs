using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using Android.Util;
using Mono.Data.Sqlite;

namespace BelvaNex
{
	/// <summary>
	/// Класс для ведения логов
	/// </summary>
	public class Logger
	{
		//Уровень сообщения
		public enum ELogLevel {Trace, Debug, Info, Warn, Error, Fatal};
		//Тип сообщения: простое сообщение, переменная, исключение
		public enum ELogType { Raw, Message, Variable, Exception};
		
		//Инициализирован 
		private readonly bool _inited;
		//Соединения с БД
		private readonly SqliteConnection _cnn;

		/// <summary>
		/// Any failure while preparing the database is swallowed; callers must check IsInited
		/// before logging, because _cnn may then be null or unopened.
		/// </summary>
		public Logger()
		{
			// Order matters: the file is recreated from the embedded template, then opened, then
			// emptied, so every app start begins with an empty log.
			try
			{
				//Создаем БД при необходимости
				EnsureDatabase(true);
				//Получаем открытое соединения с БД
				_cnn = GetConnection();
				_cnn.Open();
				//Очищаем лог
				ClearLog();
				// Set only after every step has succeeded.
				_inited = true;
			}
			catch (Exception)
			{
				_inited = false;
			}
		}

		/// <summary>
		/// Инициализован?
		/// </summary>
		public bool IsInited
		{
			get { return _inited; }
		}
		#region БД

		/// <summary>
		/// Создание БД (при необходимости)
		/// </summary>
		private void EnsureDatabase(bool isRecreate = false)
		{
			var dbPath = GetDatabasePath();
			//При необходимости удаляем БД
			if (isRecreate && File.Exists(dbPath))
			{
				// Recreation deletes the file first so the template copy below replaces it instead
				// of being skipped.
				File.Delete(dbPath);
			}

			if (!File.Exists(dbPath))
			{
				//Получаем ресурс с образцом БД
				using (var stream = GetEmbeddedResourceStream("log.db"))
				//Записываем содержимое в файл БД
				using (var streamWriter = File.OpenWrite(dbPath))
				{
					// The template stream is copied byte for byte; the copy depends on the
					// embedded resource named below being present in the assembly.
					stream.CopyTo(streamWriter);
				}

			}
		}

		/// <summary>
		/// Возвращает полный путь к файлу БД
		/// </summary>
		private string GetDatabasePath()
		{
			//Путь к файлу
			var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			return Path.Combine(folderPath,
										"log.db");
		}

		/// <summary>
		/// Возвращает указателен на ресурс
		/// </summary>
		/// <param name="key">Ключ ресурса</param>
		/// <returns>Указатель на ресурс</returns>
		private Stream GetEmbeddedResourceStream(string key)
		{
			var assembly = GetType().Assembly;

			// The resource name is the default namespace, the folder path and the file name joined
			// with dots.
			return assembly.GetManifestResourceStream(string.Format("BelvaNex.Resources.Embedded.{0}", key));
		}

		/// <summary>
		/// Создает объект для взаимодействия с БД
		/// </summary>
		/// <param name="dbFilePath">Полный путь к файлу БД</param>
		/// <returns>Объект для взаимодействия с БД</returns>
		private SqliteConnection CreateConnection(string dbFilePath)
		{
			return new SqliteConnection(
				string.Format("Data Source={0};Version=3;", dbFilePath));
		}

		/// <summary>
		/// Возвращает соединение с БД
		/// </summary>
		/// <returns>Объект для взаимодействия с БД</returns>
		private SqliteConnection GetConnection()
		{
			return CreateConnection(GetDatabasePath());
		}

		/// <summary>
		/// Создает команду для работы с БД
		/// </summary>
		/// <returns>Команда для работы с БД</returns>
		public SqliteCommand GetCommand()
		{
			// Commands share the single connection opened in the constructor; callers dispose the
			// command, never the connection.
			return new SqliteCommand(_cnn);
		}
	#endregion

		/// <summary>
		/// Очищает таблицу с логами
		/// </summary>
		private void ClearLog()
		{
			using (var sqlCommand = GetCommand())
			{
				// Removes all rows but keeps the table defined by the template.
				sqlCommand.CommandText = "DELETE FROM LogTable";
				sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Создает запись в логе
		/// </summary>
		private void CreateLogTableEntry(DateTime nowTime, ELogType type, ELogLevel level, string context, string message)
		{
			using (var sqlCommand = GetCommand())
			{
				sqlCommand.CommandText = @"INSERT INTO LogTable(LocalDateTime, Type, Message, Level, Context) VALUES(@LocalDateTime, @Type, @Message, @Level, @Context)";
				// Enum values are passed as parameters, and GetLogDetails reads Type and Level
				// back with GetInt32, so reordering ELogType or ELogLevel changes how existing
				// rows read.
				sqlCommand.Parameters.AddWithValue("LocalDateTime", nowTime);
				sqlCommand.Parameters.AddWithValue("Type", type);
				sqlCommand.Parameters.AddWithValue("Message", message);
				sqlCommand.Parameters.AddWithValue("Level", level);
				sqlCommand.Parameters.AddWithValue("Context", context);
				sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Добавляет запись в лог
		/// </summary>
		public void Log(ELogType type, ELogLevel level, string context, string message)
		{
			CreateLogTableEntry(DateTime.Now, type, level, context, message);
		}

		/// <summary>
		/// Добавляет запись в лог с указанным контекстом
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="message">Сообщение</param>
		public void LogMessage(string context, string message)
		{
			Log(ELogType.Message, ELogLevel.Debug, context, message);
		}

		/// <summary>
		/// Добавить в лог сообщения
		/// </summary>
		/// <param name="message">Формат сообщений</param>
		/// <param name="parameters">Параметры</param>
		public void LogMessage(string message, params object[] parameters)
		{
			// Frame 1 is the caller of this method, so the context names the caller's file and
			// method; wrapping this call in another method shifts it.
			var stack = new StackFrame(1, true);
			var fileName = Path.GetFileName(stack.GetFileName());
			if (string.IsNullOrEmpty(fileName))
				fileName = "<no file name>";

			// A trailing ".cs" is cut, so "Main.cs" and method "Run" give context "Main.Run".
			Log(ELogType.Message, ELogLevel.Debug, string.Format("{0}.{1}", fileName.EndsWith(".cs") ? fileName.Substring(0, fileName.Length-3) : fileName, stack.GetMethod().Name), string.Format(message, parameters));
		}

		/// <summary>
		/// Добавить в лог сообщения
		/// </summary>
		/// <param name="message">Сообщение</param>
		public void LogMessage(string message)
		{
			// The context is "Namespace.Class.Method" of the direct caller, or a fixed placeholder
			// when no method is available.
			var stack = new StackFrame(1);
			var method = stack.GetMethod();
			string context;
			if (method == null)
				context = "<no class name>";
			else
			{
				if (method.DeclaringType != null)
					context = string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
				else
					context = method.Name;
			}
				

			Log(ELogType.Message, ELogLevel.Debug, context, message);
		}

		/// <summary>
		/// Добавить в лог переменную
		/// </summary>
		/// <param name="key">Имя переменной</param>
		/// <param name="value">Значение переменной</param>
		public void LogVariable(string key, Object value)
		{
			var stack = new StackFrame(1);
			var method = stack.GetMethod();
			string context;
			if (method == null)
				context = "<no class name>";
			else
			{
				if (method.DeclaringType != null)
					context = string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
				else
					context = method.Name;
			}

			Log(ELogType.Variable, ELogLevel.Debug, context, string.Format("var {0}={1}", key, value));
		}

		/// <summary>
		/// Возвращает контекст сообщения (класс.метод)
		/// </summary>
		/// <param name="skip">Сколько уровней стека пропустить (0 - в методе, 1 - метод из которого вызывают</param>
		/// <returns>Контекст сообщения</returns>
		private string GetContext(int skip = 1)
		{
			// skip 0 is GetContext itself, 1 its caller, 2 the caller's caller.
			var stack = new StackFrame(skip);
			var method = stack.GetMethod();
			string context;

			if (method == null)
				context = "<no class name>";
			else
			{
				if (method.DeclaringType != null)
					context = string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
				else
					context = method.Name;
			}
			return context;
		}

		/// <summary>
		/// Добавляет запись об исключении
		/// </summary>
		/// <param name="ex">Исключение</param>
		/// <param name="context">Контекст исключения (если null, то определяется по стеку)</param>
		public void LogException(Exception ex, string context=null)
		{
			if(string.IsNullOrEmpty(context))
				context = GetContext(2);
			var sb = new StringBuilder();
			sb.AppendLine();
			sb.AppendLine("------------------------------------------------------------------");
			sb.AppendFormat("- EXCEPTION ({0}){1}",ex.GetType().FullName, Environment.NewLine);
			sb.AppendLine("------------------------------------------------------------------");
			sb.AppendLine("- Message: ");
			sb.AppendFormat("- {0}{1}", ex.Message, Environment.NewLine);
			sb.AppendLine("------------------------------------------------------------------");
			sb.AppendLine("- StackTrace: ");

			// Splitting on both CR and LF can yield empty entries for CRLF endings, which become
			// bare "- " lines.
			var stackTrace = ex.StackTrace.Split(Environment.NewLine.ToCharArray());
			foreach (var stackStr in stackTrace)
			{
				sb.AppendFormat("- {0}{1}", stackStr, Environment.NewLine);
			}
			
			sb.AppendLine("------------------------------------------------------------------");
			Log(ELogType.Exception, ELogLevel.Debug, context, sb.ToString());
		}

		/// <summary>
		/// Отправляет лог на почту
		/// </summary>
		/// <param name="mainActivity">Основное действие</param>
		public void SendLogAsLocalMail(Android.App.Activity mainActivity)
		{
			var intent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
			// ExtraEmail takes a string array even for one recipient.
			intent.PutExtra(Android.Content.Intent.ExtraEmail, new [] {"courier.logs@mail.example"});
			intent.PutExtra(Android.Content.Intent.ExtraSubject, "BelvaNex log");
			intent.PutExtra(Android.Content.Intent.ExtraText, GetLogDetails());
			// This MIME type limits the chooser to e-mail clients.
			intent.SetType("message/rfc822");
			mainActivity.StartActivity(Android.Content.Intent.CreateChooser(intent, "Выберите почтовый клиент:"));
		}

		private string GetLogDetails()
		{
			var sb = new StringBuilder();
			sb.AppendLine("================================================================");
			sb.AppendLine("= BelvaNex log");
			sb.AppendLine("================================================================");
			// The courier login heads the report so the log can be matched to a courier.
			sb.AppendFormat("Курьерский номер: {0}{1}", Global.AuthLogin, Environment.NewLine);

			using (var cmd = GetCommand())
			{
				// Ordering by ID keeps entries in insertion order, even when timestamps repeat
				// within a second.
				cmd.CommandText = @"SELECT LocalDateTime, Type, Level, Context, Message FROM LogTable ORDER BY ID ASC";
				using (var reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						var dateTime = reader.GetDateTime(0);
						var logType = reader.GetInt32(1);
						var logLevel = reader.GetInt32(2);
						var context = reader.GetString(3);
						var message = reader.GetString(4);
						// Stored integers are turned back into enum names, so 4 in Level reads as
						// "Error".
						sb.AppendFormat("[{0:dd.MM.yyyy HH:mm:ss}] ({1}, {2}, {3}): {4}{5}", dateTime, Enum.GetName(typeof(ELogType), logType), Enum.GetName(typeof(ELogLevel), logLevel), context, message, Environment.NewLine);
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Отправляет лог в консоль отладки
		/// </summary>
		[Conditional("Debug")]
		public void WriteLogToConsole()
		{
		}
		/// <summary>
		/// Writes a marker file holding the crash time; its presence tells the next start that the
		/// app ended in a crash.
		/// </summary>
		public void SetupLastAppCrashState()
		{
			var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var filePath = Path.Combine(folderPath,
										"app_crush.state");
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			// Any older marker is removed first so the file holds only the latest time.
			File.WriteAllText(filePath, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
		}

		public void RemoveLastAppCrashState()
		{
			var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var filePath = Path.Combine(folderPath,
										"app_crush.state");
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Saves the whole log as a text file on external storage where it can be read outside the
		/// app.
		/// </summary>
		public void WritePublicLog(bool isRewrite=true)
		{
			
			var exPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
			exPath = Path.Combine(exPath, "ce_mobile_log.txt");
			if (isRewrite && File.Exists(exPath))
			{
				File.Delete(exPath);
			}
			File.WriteAllText(exPath, GetLogDetails());
		}

		/// <summary>
		/// Дополнительный метод, для записи падения, без привязки к Global
		/// </summary>
		/// <param name="ex">Исключение</param>
		public void AppCrashHandler(Exception ex)
		{
			// Each step sits in its own try so one failure does not stop the marker and public log
			// from being written.
			try
			{
				if (ex != null)
				{
					// Skip 2 names the method that called this handler rather than the handler
					// itself.
					var context = GetContext(2);
					LogException(ex, context);
				}
			}
			catch
			{
				//Nothing
			}

			try
			{
				SetupLastAppCrashState();
			}
			catch
			{
				//Nothing
			}

			try
			{
				WritePublicLog();
			}
			catch
			{
				//Nothing
			}
		}
	}
}

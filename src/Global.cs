/*
 * Holds process-wide app state as static members: shared single instances (logger, save helpers,
 * SQLite database, courier track, statistics), settings kept in Android's default shared
 * preferences, and in-memory delivery item lists guarded by one lock object. Preference-backed
 * properties read storage on every get and commit on every set, so those values outlive the
 * process, while plain static fields last only as long as it does. SetLocalVersion and
 * SetLastServerMobileVersion must both be called before IsAppVersionMustUpgrade compares real
 * values. GetAuthData packs the stored login and password into a byte array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Preferences;
using Android.Provider;

namespace BelvaNex
{
	public static class Global
  {
    public const int ExitCode = -1000;

    public static readonly Logger Logger = new Logger();

    public static readonly DelayedSave DelayedSave = new DelayedSave();
    public static readonly DefferedSave DefferedSave = new DefferedSave();

    /// <summary>
    /// Runs once, when Global is first used, and clears both the last successful and last attempted
    /// load times on the statistics object.
    /// </summary>
    static Global()
    {
      Stat.SetLastSuccessLoadDateTime(null);
      Stat.SetLastTryLoadDateTime(null);
    }

    /// <summary>
    /// Reads as -1 until SetNetworkSignal is first called; the value is stored as given, without
    /// any range check.
    /// </summary>
    private static int _networkSignal = -1;

    public static int NetworkSignal
    {
      get { return _networkSignal; }
    }

    public static void SetNetworkSignal(int networkSignal)
    {
      _networkSignal = networkSignal;
    }

    private static readonly SqLiteDb LocalDb = new SqLiteDb();

    public static SqLiteDb Db
    {
      get { return LocalDb; }
    }

    #region Shared preferences stuff

    /// <summary>
    /// These key properties return fixed strings, and the matching getters and setters below must
    /// use the same key, or values written under one key will never be read back under another.
    /// </summary>
    public static string AuthLoginPref
    {
      get { return "AuthLoginTextPref"; }
    }

    public static string AuthPasswordPref
    {
      get { return "AuthPasswordTextPref"; }
    }

    public static string AuthFlagPref
    {
      get { return "AuthFlagBoolPref"; }
    }

    public static string CourierCityIdPref
    {
      // Идентификатор города курьера
      get { return "CourierCityIdGuidPref"; }
    }

    public static string CourierCityNamePref
    {
      // Название города курьера
      get { return "CourierCityNamePref"; }
    }

    public static string ServiceUrlPref
    {
      // URL сервиса
      get { return "ServiceURLTextPref"; }
    }

    public static string NewDeliveryRingtonePref
    {
      // идентификатор рингтона при поступлении новой заявки
      get { return "NewDeliveryRingtonePref"; }
    }

    /// <summary>
    /// Each get opens the default preferences anew and returns an empty string when nothing is
    /// stored; each set commits at once, so a following get sees the new value.
    /// </summary>
    public static string AuthLogin
    {
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        return prefs.GetString(AuthLoginPref, string.Empty);
      }
      set
      {
        ISharedPreferencesEditor edit = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
        edit.PutString(AuthLoginPref, value);
        edit.Commit();
      }
    }

    public static string AuthPassword
    {
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        return prefs.GetString(AuthPasswordPref, string.Empty);
      }
      set
      {
        ISharedPreferencesEditor edit = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
        edit.PutString(AuthPasswordPref, value);
        edit.Commit();
      }
    }

    /// <summary>
    /// Defaults to false when the flag was never written.
    /// </summary>
    public static bool IsAuthenticated
    {
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        return prefs.GetBoolean(AuthFlagPref, false);
      }
      set
      {
        ISharedPreferencesEditor edit = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
        edit.PutBoolean(AuthFlagPref, value);
        edit.Commit();
      }
    }

    public static Guid? CourierCityId
    {
      // A missing or empty stored string gives null, while a non-empty string that is not a valid
      // GUID makes the Guid constructor throw FormatException.
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        string courierCityId = prefs.GetString(CourierCityIdPref, string.Empty);
        if (string.IsNullOrEmpty(courierCityId))
          return null;
        return new Guid(courierCityId);
      }
      set
      {
        ISharedPreferencesEditor edit = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
        // Null is stored as an empty string, which the getter turns back into null, so null
        // survives a round trip.
        edit.PutString(CourierCityIdPref, value.HasValue ? value.Value.ToString() : string.Empty);
        edit.Commit();
      }
    }
    public static string CourierCityName
    {
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        string courierCityName = prefs.GetString(CourierCityNamePref, string.Empty);
        return courierCityName;
      }
      set
      {
        ISharedPreferencesEditor edit = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
        edit.PutString(CourierCityNamePref, value);
        edit.Commit();
      }
    }

    /// <summary>
    /// Only read here; an empty string comes back if the key was never set.
    /// </summary>
    public static string WebServiceUrl
    {
      get
      {
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        return prefs.GetString(ServiceUrlPref, string.Empty);
      }
    }
    #endregion
   
    #region Единая версия приложения

    static MobileVersion _lastServerMobileVersion;
    static int _currentAppVersionCode;
    static string _currentAppVersionName;

    public static MobileVersion LastServerMobileVersion
    {
      get { return _lastServerMobileVersion; }
    }

    public static int CurrentAppVersionCode
    {
      get { return _currentAppVersionCode; }
    }

    public static string CurrentAppVersionName
    {
      // Falls back to an empty string before SetLocalVersion has supplied a name.
      get { return _currentAppVersionName ?? string.Empty; }
    }

    public static void SetLocalVersion(int code, string name)
    {
      _currentAppVersionCode = code;
      _currentAppVersionName = name;
    }

    public static void SetLastServerMobileVersion(MobileVersion version)
    {
      _lastServerMobileVersion = version;
    }

    /// <summary>
    /// Only the integer codes are compared, never the names: with server code 12 and local code 10
    /// the result is true, with equal codes false. Until SetLocalVersion runs the local code is 0,
    /// so any positive server code asks for an upgrade, and with no server version known the answer
    /// is false.
    /// </summary>
    public static bool IsAppVersionMustUpgrade()
    {
      if (_lastServerMobileVersion != null)
        return _lastServerMobileVersion.Code > _currentAppVersionCode;
      return false;
    }
    #endregion

    #region DeliveryItems

    // Список заявок на забор, которые назначил курьер
    private static DeliveryItem[] _newItems;
    // Список заявок на забор
    private static DeliveryItem[] _pickupItems;
    // Список заявок на доставку
    private static DeliveryItem[] _deliveryItems;
    // Список уже выполненых  заявок 
    private static List<DeliveryItem> _completeItems;

    /// <summary>
    /// One lock object serves all four item lists, so a writer to any list blocks readers of the
    /// others.
    /// </summary>
    static object m_DataItemsSyncObject = new object();

    /// <summary>
    /// The lock guards only the swap of the array reference; the getter hands back the stored array
    /// itself, so callers that change its elements change the shared array.
    /// </summary>
    public static DeliveryItem[] NewItems
    {
      get
      {
        lock (m_DataItemsSyncObject)
        {
          return _newItems;
        }
      }
      set
      {
        lock (m_DataItemsSyncObject)
        {
          _newItems = value;
        }
      }
    }

    public static DeliveryItem[] PickupItems
    {
      get
      {
        lock (m_DataItemsSyncObject)
        {
          return _pickupItems;
        }
      }
      set
      {
        lock (m_DataItemsSyncObject)
        {
          _pickupItems = value;
        }
      }
    }

    public static DeliveryItem[] DeliveryItems
    {
      get
      {
        lock (m_DataItemsSyncObject)
        {
          return _deliveryItems;
        }
      }
      set
      {
        lock (m_DataItemsSyncObject)
        {
          _deliveryItems = value;
        }
      }
    }

    /// <summary>
    /// The list is created on first use, and ToArray returns a copy, so a caller's array is not
    /// changed by later calls to SetupCompleteItems.
    /// </summary>
    public static DeliveryItem[] CompleteItems
    {
      get
      {
        lock (m_DataItemsSyncObject)
        {
          EnsureCompleteItems();
          return _completeItems.ToArray();
        }
      }
    }

    static void EnsureCompleteItems()
    {
      if (_completeItems == null)
        _completeItems = new List<DeliveryItem>();
    }

    /// <summary>
    /// Replaces the whole contents. If completeItems is null, AddRange throws ArgumentNullException
    /// after Clear has run, which leaves the list empty.
    /// </summary>
    public static void SetupCompleteItems(DeliveryItem[] completeItems)
    {
      lock (m_DataItemsSyncObject)
      {
        EnsureCompleteItems();
        _completeItems.Clear();
        _completeItems.AddRange(completeItems);
      }
    }

    public static void SaveCompletedLocal(int mode, Guid editableDeliveryId, DateTime? senderDateTime,
      string recipientCompanyName, string recipientFullName, string recipientPosition,
      DateTime? recipientDateTime)
    {
      // The snapshot is taken through CompleteItems, which takes and releases the same lock before
      // the lock below is entered.
      DeliveryItem[] cmpl = CompleteItems;

      lock (m_DataItemsSyncObject)
      {
        // If several items share the ID, only the first is updated; if none matches, or mode
        // matches none of the three edit modes, nothing changes.
        var items = cmpl.Where(item => item.DeliveryID == editableDeliveryId);
        var targetItem = items.FirstOrDefault();
        if (targetItem != null)
        {
          // Сохраняем в  локальную базу данных
          if (mode == (Int32)InfoEditMode.Sender)
          {
            targetItem.SenderDateTime = senderDateTime;
          }
          else if (mode == (Int32)InfoEditMode.Recipient)
          {
            targetItem.RecipientCompanyName = recipientCompanyName;
            targetItem.RecipientFullName = recipientFullName;
            targetItem.RecipientPosition = recipientPosition;
            targetItem.RecipientDateTime = recipientDateTime;
          }
          else if (mode == (Int32)InfoEditMode.SenderAndRecipient)
          {
            targetItem.SenderDateTime = senderDateTime;
            targetItem.RecipientCompanyName = recipientCompanyName;
            targetItem.RecipientFullName = recipientFullName;
            targetItem.RecipientPosition = recipientPosition;
            targetItem.RecipientDateTime = recipientDateTime;
          }
        }

      }
    }
    #endregion

    /// <summary>
    /// Missing keys read back as null, writing an existing key overwrites it, and a null key throws
    /// ArgumentNullException. The table is public, so code may also use it directly without these
    /// two methods.
    /// </summary>
    public static Hashtable Hash = new Hashtable();

    public static void SetGlobalValue(string key, object value)
    {
      Hash[key] = value;
    }

    public static object GetGlobalValue(string key)
    {
      return Hash[key];
    }

    // ms - интервал обновления Web Сервиса
    public static long ServiceTimeUpdateInterval { get; set; }

    // ms - интервал определения местоположения
    public static long LocationTimeUpdateInterval { get; set; }

    // m - расстояние, которое необходимо пройти курьеру к следующему обновлению местоположения
    public static float LocationDistanceUpdateLength { get; set; }

    private static readonly CourierTrack LocalCourierTrack = new CourierTrack();
    public static CourierTrack CourierTrack
    {
      get { return LocalCourierTrack; }
    }

    public static bool IsLocationServiceRunning { get; set; }

    /// <summary>
    /// Layout: four bytes of login length in the machine's byte order, then the login bytes, then
    /// the password bytes with no length of their own, so the password length is the total minus 4
    /// minus the login length. For login "ab" and password "xyz" the result is 9 bytes whose first
    /// four encode 2. Encoding.ASCII turns any non-ASCII character into '?'.
    /// </summary>
    public static byte[] GetAuthData()
    {
      byte[] res;

      using (MemoryStream ms = new MemoryStream())
      {
        if (IsAuthenticated && !string.IsNullOrEmpty(AuthLogin) && !string.IsNullOrEmpty(AuthPassword))
        {
          byte[] loginBytes = Encoding.ASCII.GetBytes(AuthLogin);
          byte[] passwordBytes = Encoding.ASCII.GetBytes(AuthPassword);

          ms.Write(BitConverter.GetBytes(loginBytes.Length), 0, 4);
          ms.Write(loginBytes, 0, loginBytes.Length);
          ms.Write(passwordBytes, 0, passwordBytes.Length);

          res = ms.ToArray();
        }
        else
          res = new byte[0];
      }

      return res;
    }

    // Сброс к состоянию до авторизации
    public static void ResetToAuthState()
    {
      ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
      ISharedPreferencesEditor edit = prefs.Edit();
      edit.PutString(AuthLoginPref, string.Empty);
      edit.PutString(AuthLoginPref, string.Empty);
      edit.PutBoolean(AuthFlagPref, false);
      edit.Commit();

      // Each setter makes its own commit, so after this method the login and password are empty
      // strings and the flag is false.
      AuthLogin = string.Empty;
      AuthPassword = string.Empty;
      IsAuthenticated = false;
    }

    public static int TestInt { get; set; }

    /// <summary>
    /// The field shares its name with its type; Statistics exposes this single instance.
    /// </summary>
    static readonly Stat Stat = new Stat();

    public static Stat Statistics
    {
      get { return Stat; }
    }

    // Признак того, что справочник причин отказов загружен, чтобы не выполнять перезагрузку поторно
    // Это необходимо, так как при выполнении задач по заявкям несколько раз проверяется состояние приложения и справочное значение
    public static bool IsReasonListLoaded { get; set; }

    // Предпочтительный провайдер для получения координат
    public static string MainLocationProvider
    {
      get
      {
        ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        // A stored value of 2 selects the GPS provider; any other value, including the -1 passed
        // as the default when the setting is absent, selects the network provider.
        int accuracy = Helper.GetSharedPrefInt("LocationAccuracy", pref, -1);
        if (accuracy == 2)
          return LocationManager.GpsProvider;
        else
          return LocationManager.NetworkProvider;
      }
    }

    // Включен ли провайдер, предпочитаемый пользователем
    private static bool _mainLocationProviderEnabled;
    public static bool MainLocationProviderEnabled
    {
      get { return _mainLocationProviderEnabled; }
    }

    /// <summary>
    /// Stores whatever the caller reports; nothing here asks LocationManager, and the value is
    /// false until the first call.
    /// </summary>
    public static void SetMainLocationProviderEnabled(bool state)
    {
      _mainLocationProviderEnabled = state;
    }
  }
}

/*
 * Keeps delivery recipient records in a local SQLite file and hands them back in several forms.
 * The constructor makes sure the file exists by copying an embedded template database into the
 * documents folder, and every later call opens its own short-lived connection to that path.
 * RegisterDelayedSave appends a row whose SystemConcurrentCode grows per delivery. GetCachedData
 * and the two merge methods read those rows back, with the highest code winning. SerializeSave
 * prunes each delivery down to its newest row and emits the survivors as a UTF-8 XML pack;
 * DelaySaveComplete then deletes rows by the 16-byte GUIDs it is given, matched against the row
 * IDs written in that pack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using AlmeNo.DataService.MobileApplication;
using System.Reflection;
using System.Data.Common;
using System.Data;

namespace BelvaNex
{
    /// <summary>
    /// Методы для сохранения данных в случае проблем со связью
    /// </summary>
    public class DelayedSave
    {
        /// <summary>
        /// Values written to the SystemState column; new rows are always stored as NotStarted here.
        /// </summary>
        public enum State
        {
            NotStarted, Started
        }

        /// <summary>
        /// Set once by the constructor; the data methods below do not check it, so a caller should
        /// read IsInited before using them.
        /// </summary>
        private readonly bool _inited;

        public DelayedSave()
        {
            // Any failure, such as a missing embedded resource or an unwritable folder, is
            // swallowed and only shows up as IsInited being false.
            try
            {
                // An existing database file is kept, so rows queued by an earlier instance (or an
                // earlier start) survive a new DelayedSave.
                EnsureDatabase();
                _inited = true;
            }
            catch (Exception)
            {
                _inited = false;
            }
        }

        public bool IsInited
        {
            get { return _inited; }
        }

        /// <summary>
        /// With isRecreate the existing file is deleted first, so the template copy replaces all
        /// queued rows; without it an existing file is left untouched.
        /// </summary>
        private void EnsureDatabase(bool isRecreate = false)
        {
            string dbFilePath = GetDatabasePath();
            if (isRecreate && File.Exists(dbFilePath))
            {
                File.Delete(dbFilePath);
            }
            if (!File.Exists(dbFilePath))
            {
                // GetManifestResourceStream returns null when the resource name is not found, so
                // CopyTo then throws and the constructor reports IsInited as false.
                using (Stream stream = GetEmbeddedResourceStream("delayedsave.db"))
                using (FileStream fileStream = File.OpenWrite(dbFilePath))
                    stream.CopyTo(fileStream);
            }
        }

        /// <summary>
        /// Every connection is built from this one fixed path, so all instances share the same
        /// database file.
        /// </summary>
        private string GetDatabasePath()
        {
            string docs = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return Path.Combine(docs, "delayedsave.db");
        }

        private Stream GetEmbeddedResourceStream(string key)
        {
            Assembly assembly = this.GetType().Assembly;
            // The resource name is the fixed prefix plus the key, e.g. "delayedsave.db" gives
            // "BelvaNex.Resources.Embedded.delayedsave.db".
            return assembly.GetManifestResourceStream(String.Format("BelvaNex.Resources.Embedded.{0}", key));
        }

        private SqliteConnection CreateConnection(string dbFilePath)
        {
            return new SqliteConnection(String.Format("Data Source={0};Version=3;", dbFilePath));
        }

        private SqliteConnection GetConnection()
        {
            return CreateConnection(GetDatabasePath());
        }

        public SqliteCommand GetCommand(SqliteConnection cnn)
        {
            return new SqliteCommand(cnn);
        }

        /// <summary>
        /// Commands used inside a transaction need both Connection and Transaction set, which is
        /// why the transactional helpers below take the transaction rather than the connection.
        /// </summary>
        public SqliteCommand GetCommand(SqliteTransaction txn)
        {
            return new SqliteCommand()
            {
                Connection = txn.Connection,
                Transaction = txn
            };
        }

        /// <summary>
        /// Reading the current maximum and inserting the next code happen in one transaction, so
        /// the commit stores the row together with its code, or nothing is stored.
        /// </summary>
        public void RegisterDelayedSave(ExecutedDetailsData data)
        {
            using (SqliteConnection cnn = GetConnection())
            {
                cnn.Open();
                using (SqliteTransaction txn = cnn.BeginTransaction())
                {
                    // With no earlier rows for this delivery the maximum is 0 and the new row gets
                    // code 1; with rows at codes 1 and 2 it gets 3.
                    long maxConcurrentCode = GetMaxConcurrentCode(txn, data.DeliveryID);
                    maxConcurrentCode++;
                    InsertDelayedSave(txn, data, maxConcurrentCode);
                    txn.Commit();
                }
            }
        }

        protected void InsertDelayedSave(SqliteTransaction txn, ExecutedDetailsData data, long concurrentCode)
        {
            using (SqliteCommand command = GetCommand(txn))
            {
                command.CommandText = "INSERT INTO DeliveryData(ID, DeliveryID, Mode, RecipientCompanyName, RecipientDateTime, RecipientFullName, RecipientPosition, SenderDateTime, SystemState, SystemDateTime, SystemConcurrentCode) VALUES(@ID, @DeliveryID, @Mode, @RecipientCompanyName, @RecipientDateTime, @RecipientFullName, @RecipientPosition, @SenderDateTime, @SystemState, @SystemDateTime, @SystemConcurrentCode)";
                // Each save gets a fresh GUID string as its row ID; this is the value that
                // SerializeSave emits and that DelaySaveComplete matches on.
                command.Parameters.AddWithValue("ID", Guid.NewGuid().ToString());
                command.Parameters.AddWithValue("DeliveryID", data.DeliveryID);
                command.Parameters.AddWithValue("Mode", data.Mode);
                command.Parameters.AddWithValue("RecipientCompanyName", data.RecipientCompanyName);
                command.Parameters.AddWithValue("RecipientDateTime", data.RecipientDateTime);
                command.Parameters.AddWithValue("RecipientFullName", data.RecipientFullName);
                command.Parameters.AddWithValue("RecipientPosition", data.RecipientPosition);
                command.Parameters.AddWithValue("SenderDateTime", data.SenderDateTime);
                command.Parameters.AddWithValue("SystemState", State.NotStarted);
                // Local time, not UTC.
                command.Parameters.AddWithValue("SystemDateTime", DateTime.Now);
                command.Parameters.AddWithValue("SystemConcurrentCode", concurrentCode);
                command.ExecuteNonQuery();
            }
        }

        protected long GetMaxConcurrentCode(SqliteTransaction txn, string deliveryId)
        {
            using (SqliteCommand command = GetCommand(txn))
            {
                command.CommandText = "SELECT MAX(SystemConcurrentCode) FROM DeliveryData WHERE DeliveryID=@DeliveryID";
                command.Parameters.AddWithValue("DeliveryID", deliveryId);
                
                // MAX over no rows yields SQL NULL, which arrives as DBNull and falls through to
                // 0. The cast to long requires the provider to return a 64-bit integer for this
                // column.
                object maxCode = command.ExecuteScalar();
                if (maxCode != null && maxCode != DBNull.Value)
                {
                    return (long)maxCode;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns only the newest row for the delivery, or null if it has none. Null text columns
        /// become empty strings and null dates become empty DateTime? values. The Id property is
        /// not filled here.
        /// </summary>
        public ExecutedDetailsData GetCachedData(string deliveryId)
        {
            using (SqliteConnection cnn = GetConnection())
            {
                cnn.Open();
                using (SqliteCommand command = GetCommand(cnn))
                {
                    command.CommandText = "SELECT * FROM DeliveryData WHERE DeliveryID=@DeliveryID ORDER BY SystemConcurrentCode DESC LIMIT(1)";
                    command.Parameters.AddWithValue("DeliveryID", deliveryId);
                    using (SqliteDataReader rd = command.ExecuteReader())
                    {
                        if (!rd.Read())
                        {
                            return null;
                        }

                        ExecutedDetailsData data = new ExecutedDetailsData
                        {
                            DeliveryID = deliveryId,
                            Mode = rd.GetInt32(rd.GetOrdinal("Mode"))
                        };

                        int ordinal = rd.GetOrdinal("RecipientCompanyName");
                        data.RecipientCompanyName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                        ordinal = rd.GetOrdinal("RecipientDateTime");
                        data.RecipientDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                        ordinal = rd.GetOrdinal("RecipientFullName");
                        data.RecipientFullName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                        ordinal = rd.GetOrdinal("RecipientPosition");
                        data.RecipientPosition = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                        ordinal = rd.GetOrdinal("SenderDateTime");
                        data.SenderDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                        return data;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the actual data to save in the cache, optimizing and cleaning the cache at the same time
        /// </summary>
        /// <returns></returns>
        protected List<ExecutedDetailsData> GetActualDataToSaveAndOptimize()
        {
            List<ExecutedDetailsData> result = new List<ExecutedDetailsData>();
            using (SqliteConnection cnn = GetConnection())
            {
                cnn.Open();
                using (SqliteTransaction txn = cnn.BeginTransaction())
                {
                    using (SqliteCommand command = GetCommand(txn))
                    {
                        // The inner query finds each delivery's highest SystemConcurrentCode, and
                        // the join keeps the full row carrying it, giving one latest save per
                        // delivery.
                        command.CommandText = @"SELECT DD.* FROM DeliveryData AS DD INNER JOIN (SELECT DeliveryID, MAX(SystemConcurrentCode) AS MaxConcurrentCode FROM DeliveryData GROUP BY DeliveryID) AS T1 ON T1.DeliveryID=DD.DeliveryID AND T1.MaxConcurrentCode=DD.SystemConcurrentCode";
                        using (SqliteDataReader rd = command.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                var data = new ExecutedDetailsData
                                {
                                    Id = rd.GetString(rd.GetOrdinal("ID")),
                                    DeliveryID = rd.GetString(rd.GetOrdinal("DeliveryID")),
                                    Mode = rd.GetInt32(rd.GetOrdinal("Mode"))
                                };

                                int ordinal = rd.GetOrdinal("RecipientCompanyName");
                                data.RecipientCompanyName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("RecipientDateTime");
                                data.RecipientDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                                ordinal = rd.GetOrdinal("RecipientFullName");
                                data.RecipientFullName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("RecipientPosition");
                                data.RecipientPosition = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("SenderDateTime");
                                data.SenderDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                                result.Add(data);
                            }
                        }
                    }

                    //cleaning every not actual data
                    if (result.Any())
                    {
                        // Every row whose ID is not among the latest saves is deleted. For
                        // deliveries with codes 1, 2 and 3, rows 1 and 2 go and row 3 stays.
                        // Reading and pruning commit together in one transaction.
                        using (SqliteCommand cleanCommand = GetCommand(txn))
                        {
                            StringBuilder idStrBuilder = new StringBuilder();
                            foreach (var itemToSave in result)
                            {
                                idStrBuilder.Append("'");
                                idStrBuilder.Append(itemToSave.Id);
                                idStrBuilder.Append("',");
                            }
                            // Each entry adds a quoted 36-character GUID plus three characters, so
                            // any non-empty list passes this check and only the trailing comma is
                            // dropped, e.g. "'a','b'," becomes "'a','b'".
                            if (idStrBuilder.Length >= 36)
                            {
                                idStrBuilder.Remove(idStrBuilder.Length - 1, 1);
                            }
                            cleanCommand.CommandText = string.Format("DELETE FROM DeliveryData WHERE ID NOT IN ({0})", idStrBuilder);
                            cleanCommand.ExecuteNonQuery();
                        }
                    }
                    txn.Commit();
                }
            }
            return result;
        }

        /// <summary>
        /// Calling this prunes the database as a side effect, so older rows per delivery are gone
        /// even if the returned bytes are never sent.
        /// </summary>
        public byte[] SerializeSave()
        {
            List<ExecutedDetailsData> toSave = GetActualDataToSaveAndOptimize();
            //Manual XML-serialization
            //string mapping: id <-> Id, did <-> DeliveryId, rcn <-> RecipientCompanyName, rfn <-> RecipientFullName, rp <-> RecipientPosition, rdt <-> RecipientDateTime, sdt <-> SenderDateTime
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<pack>");
            foreach (var itemToSave in toSave)
            {
                // Each save becomes one sd element whose values sit in CDATA sections. Mode goes
                // into an m element, and null strings append nothing, leaving an empty CDATA
                // section.
                stringBuilder.Append("<sd>");
                stringBuilder.Append("<id><![CDATA[");
                stringBuilder.Append(itemToSave.Id);
                stringBuilder.Append("]]></id>");
                stringBuilder.Append("<did><![CDATA[");
                stringBuilder.Append(itemToSave.DeliveryID);
                stringBuilder.Append("]]></did>");
                stringBuilder.Append("<m><![CDATA[");
                stringBuilder.Append(itemToSave.Mode);
                stringBuilder.Append("]]></m>");
                stringBuilder.Append("<rcn><![CDATA[");
                stringBuilder.Append(itemToSave.RecipientCompanyName);
                stringBuilder.Append("]]></rcn>");
                stringBuilder.Append("<rfn><![CDATA[");
                stringBuilder.Append(itemToSave.RecipientFullName);
                stringBuilder.Append("]]></rfn>");
                stringBuilder.Append("<rp><![CDATA[");
                stringBuilder.Append(itemToSave.RecipientPosition);
                stringBuilder.Append("]]></rp>");
                stringBuilder.Append("<rdt><![CDATA[");
                // Dates are written as day.month.year followed by 24-hour time, e.g. a time of
                // 14:07:09 ends as "14:07:09"; a missing date is written as an empty value.
                stringBuilder.Append(itemToSave.RecipientDateTime.HasValue ? itemToSave.RecipientDateTime.Value.ToString("dd.MM.yyyy HH:mm:ss") : string.Empty);
                stringBuilder.Append("]]></rdt>");
                stringBuilder.Append("<sdt><![CDATA[");
                stringBuilder.Append(itemToSave.SenderDateTime.HasValue ? itemToSave.SenderDateTime.Value.ToString("dd.MM.yyyy HH:mm:ss") : string.Empty);
                stringBuilder.Append("]]></sdt>");
                stringBuilder.Append("</sd>");
            }
            stringBuilder.Append("</pack>");

            return Encoding.UTF8.GetBytes(stringBuilder.ToString());
        }

        /// <summary>
        /// Null or empty input does nothing. Otherwise saves is read as consecutive 16-byte GUIDs,
        /// and the rows with those IDs are deleted outside any transaction.
        /// </summary>
        public void DelaySaveComplete(byte[] saves)
        {
            if (saves == null)
            {
                return;
            }
            if (saves.Length <= 0)
            {
                return;
            }
            byte[] guidBuffer = new byte[16];
            StringBuilder idStrBuilder = new StringBuilder(saves.Length);
            using (MemoryStream ms = new MemoryStream(saves))
            {
                // The loop stops at the first short read, so leftover bytes are ignored; 40 bytes
                // yield two GUIDs and the last 8 bytes are dropped.
                while (guidBuffer.Length == ms.Read(guidBuffer, 0, 16))
                {
                    Guid id = new Guid(guidBuffer);
                    idStrBuilder.Append("'");
                    // Guid.ToString gives the same hyphenated 36-character form that
                    // Guid.NewGuid().ToString() stored as the row ID, so the string comparison in
                    // SQL matches.
                    idStrBuilder.Append(id);
                    idStrBuilder.Append("',");
                }
            }
            if (idStrBuilder.Length >= 36)
            {
                idStrBuilder.Remove(idStrBuilder.Length - 1, 1);
            }
            using (SqliteConnection cnn = this.GetConnection())
            {
                cnn.Open();
                using (SqliteCommand command = this.GetCommand(cnn))
                {
                    command.CommandText = string.Format("DELETE FROM DeliveryData WHERE ID IN({0})", idStrBuilder);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Works on clones from DeliveryItem.Clone, so the caller's items are only changed if Clone
        /// returns the same objects. Only the five recipient and sender fields are overlaid; Mode
        /// and the other fields keep the clone's values.
        /// </summary>
        public List<DeliveryItem> GetSaveMergedDeliveryItems(ICollection<DeliveryItem> items)
        {
            var result = DeliveryItem.Clone(items);
            using (SqliteConnection cnn = GetConnection())
            {
                cnn.Open();
                using (SqliteCommand command = GetCommand(cnn))
                {
                    // Every stored row for each listed delivery is read, not only the latest, in
                    // save order. Each row overwrites the clone's fields, so the latest save stays.
                    command.CommandText = string.Format("SELECT * FROM DeliveryData WHERE DeliveryID IN({0}) ORDER BY SystemConcurrentCode", GetCommaSeparatedIds(items));
                    using (SqliteDataReader rd = command.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            // DeliveryID is read as a GUID and compared with object.Equals against
                            // each clone, a linear search per row; rows for deliveries not found
                            // among the clones are skipped.
                            DeliveryItem item = result.Where(objItem => object.Equals(objItem.DeliveryID, rd.GetGuid(rd.GetOrdinal("DeliveryID")))).FirstOrDefault();
                            if (item != null)
                            {
                                int ordinal = rd.GetOrdinal("RecipientCompanyName");
                                item.RecipientCompanyName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("RecipientDateTime");
                                item.RecipientDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                                ordinal = rd.GetOrdinal("RecipientFullName");
                                item.RecipientFullName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("RecipientPosition");
                                item.RecipientPosition = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                                ordinal = rd.GetOrdinal("SenderDateTime");
                                item.SenderDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Single-item form of the list merge. The delivery ID is bound as its string form to match
        /// the stored text. Only the same five fields are overlaid.
        /// </summary>
        public DeliveryItem GetSaveMergedDeliveryItem(DeliveryItem item)
        {
            var result = DeliveryItem.Clone(item);
            using (SqliteConnection cnn = GetConnection())
            {
                cnn.Open();
                using (SqliteCommand command = GetCommand(cnn))
                {
                    command.CommandText = "SELECT * FROM DeliveryData WHERE DeliveryID=@DeliveryID ORDER BY SystemConcurrentCode";
                    command.Parameters.AddWithValue("DeliveryID", item.DeliveryID.ToString());
                    using (SqliteDataReader rd = command.ExecuteReader())
                    {
                        // Every row is applied in save order, so the latest save stays, as in the list merge above.
                        while (rd.Read() && result != null)
                        {
                            int ordinal = rd.GetOrdinal("RecipientCompanyName");
                            result.RecipientCompanyName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                            ordinal = rd.GetOrdinal("RecipientDateTime");
                            result.RecipientDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);

                            ordinal = rd.GetOrdinal("RecipientFullName");
                            result.RecipientFullName = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                            ordinal = rd.GetOrdinal("RecipientPosition");
                            result.RecipientPosition = rd.IsDBNull(ordinal) ? string.Empty : rd.GetString(ordinal);

                            ordinal = rd.GetOrdinal("SenderDateTime");
                            result.SenderDateTime = rd.IsDBNull(ordinal) ? new DateTime?() : rd.GetDateTime(ordinal);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a quoted, comma-separated list of delivery IDs for an IN clause. The capacity
        /// reserves 39 characters per item, so three items reserve 117.
        /// </summary>
        public string GetCommaSeparatedIds(ICollection<DeliveryItem> items)
        {
            StringBuilder stringBuilder = new StringBuilder(items.Count * 36 + items.Count * 3);
            foreach (var item in items)
            {
                stringBuilder.Append("'");
                stringBuilder.Append(item.DeliveryID);
                stringBuilder.Append("',");
            }
            // The trailing comma is removed only when the text is at least 36 characters long,
            // which any entry holding a full GUID string reaches.
            if (stringBuilder.Length >= 36)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Runs the given SQL text against the queue database and returns every result set in a
        /// DataSet; the connection is closed before the DataSet is returned.
        /// </summary>
        public DataSet DebugSelect(string query)
        {
            DataSet ds = new DataSet();
            using (SqliteConnection cnn = this.GetConnection())
            {
                cnn.Open();
                using (SqliteDataAdapter da = new SqliteDataAdapter(query, cnn))
                {
                    da.Fill(ds);
                }
            }
            return ds;
        }
    }
}

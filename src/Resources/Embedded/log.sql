-- log.db (Logger.cs): sqlite3 log.db < log.sql
CREATE TABLE LogTable(ID INTEGER PRIMARY KEY AUTOINCREMENT, LocalDateTime DATETIME, Type INT, Level INT, Context TEXT, Message TEXT);

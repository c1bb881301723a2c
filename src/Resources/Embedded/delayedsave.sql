-- delayedsave.db (DelayedSave.cs): sqlite3 delayedsave.db < delayedsave.sql
CREATE TABLE DeliveryData(ID TEXT PRIMARY KEY, DeliveryID TEXT, Mode INT, RecipientCompanyName TEXT, RecipientDateTime DATETIME, RecipientFullName TEXT, RecipientPosition TEXT, SenderDateTime DATETIME, SystemState INT, SystemDateTime DATETIME, SystemConcurrentCode INTEGER);

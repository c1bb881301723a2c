-- zalvitro.db (SqLiteDb.cs): sqlite3 zalvitro.db < zalvitro.sql
-- SQLite here has no ICU, so lower() folds ASCII only: the triggers fold the Cyrillic capitals
-- themselves (in two steps, as deep nesting overflows SQLite's parser), so that SearchField holds
-- the lower-case name that GetDbCityByFilter's LIKE matches.
CREATE TABLE ServiceInfoTable(Key TEXT PRIMARY KEY, Value TEXT, LastModified DATETIME);
INSERT INTO ServiceInfoTable(Key, Value) VALUES('DatabaseVersion', '6');
CREATE TABLE CityTableFrom(ID TEXT PRIMARY KEY, Name TEXT, Country TEXT, Region TEXT, LastModified DATETIME, Sorting INT, SearchField TEXT);
CREATE TABLE CityTableTo(ID TEXT PRIMARY KEY, Name TEXT, Country TEXT, Region TEXT, LastModified DATETIME, Sorting INT, SearchField TEXT);
CREATE TABLE ReasonsTable(ID TEXT, Reason TEXT, ReasonType INT);
CREATE TRIGGER CityTableFrom_ai AFTER INSERT ON CityTableFrom BEGIN
	UPDATE CityTableFrom SET SearchField = lower(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(NEW.Name,'А','а'),'Б','б'),'В','в'),'Г','г'),'Д','д'),'Е','е'),'Ж','ж'),'З','з'),'И','и'),'Й','й'),'К','к'),'Л','л'),'М','м'),'Н','н'),'О','о'),'П','п'),'Р','р')) WHERE rowid = NEW.rowid;
	UPDATE CityTableFrom SET SearchField = replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(SearchField,'С','с'),'Т','т'),'У','у'),'Ф','ф'),'Х','х'),'Ц','ц'),'Ч','ч'),'Ш','ш'),'Щ','щ'),'Ъ','ъ'),'Ы','ы'),'Ь','ь'),'Э','э'),'Ю','ю'),'Я','я'),'Ё','ё') WHERE rowid = NEW.rowid;
END;
CREATE TRIGGER CityTableFrom_au AFTER UPDATE OF Name ON CityTableFrom BEGIN
	UPDATE CityTableFrom SET SearchField = lower(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(NEW.Name,'А','а'),'Б','б'),'В','в'),'Г','г'),'Д','д'),'Е','е'),'Ж','ж'),'З','з'),'И','и'),'Й','й'),'К','к'),'Л','л'),'М','м'),'Н','н'),'О','о'),'П','п'),'Р','р')) WHERE rowid = NEW.rowid;
	UPDATE CityTableFrom SET SearchField = replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(SearchField,'С','с'),'Т','т'),'У','у'),'Ф','ф'),'Х','х'),'Ц','ц'),'Ч','ч'),'Ш','ш'),'Щ','щ'),'Ъ','ъ'),'Ы','ы'),'Ь','ь'),'Э','э'),'Ю','ю'),'Я','я'),'Ё','ё') WHERE rowid = NEW.rowid;
END;
CREATE TRIGGER CityTableTo_ai AFTER INSERT ON CityTableTo BEGIN
	UPDATE CityTableTo SET SearchField = lower(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(NEW.Name,'А','а'),'Б','б'),'В','в'),'Г','г'),'Д','д'),'Е','е'),'Ж','ж'),'З','з'),'И','и'),'Й','й'),'К','к'),'Л','л'),'М','м'),'Н','н'),'О','о'),'П','п'),'Р','р')) WHERE rowid = NEW.rowid;
	UPDATE CityTableTo SET SearchField = replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(SearchField,'С','с'),'Т','т'),'У','у'),'Ф','ф'),'Х','х'),'Ц','ц'),'Ч','ч'),'Ш','ш'),'Щ','щ'),'Ъ','ъ'),'Ы','ы'),'Ь','ь'),'Э','э'),'Ю','ю'),'Я','я'),'Ё','ё') WHERE rowid = NEW.rowid;
END;
CREATE TRIGGER CityTableTo_au AFTER UPDATE OF Name ON CityTableTo BEGIN
	UPDATE CityTableTo SET SearchField = lower(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(NEW.Name,'А','а'),'Б','б'),'В','в'),'Г','г'),'Д','д'),'Е','е'),'Ж','ж'),'З','з'),'И','и'),'Й','й'),'К','к'),'Л','л'),'М','м'),'Н','н'),'О','о'),'П','п'),'Р','р')) WHERE rowid = NEW.rowid;
	UPDATE CityTableTo SET SearchField = replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(SearchField,'С','с'),'Т','т'),'У','у'),'Ф','ф'),'Х','х'),'Ц','ц'),'Ч','ч'),'Ш','ш'),'Щ','щ'),'Ъ','ъ'),'Ы','ы'),'Ь','ь'),'Э','э'),'Ю','ю'),'Я','я'),'Ё','ё') WHERE rowid = NEW.rowid;
END;

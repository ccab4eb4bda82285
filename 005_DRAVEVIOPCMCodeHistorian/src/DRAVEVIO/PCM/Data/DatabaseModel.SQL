-- The model of a project database. Each structure of config.xml adds a table of its own name
-- (ParentID, ObjectID, Lineage); an object kept in a partition of its own adds the same tables with its GUID appended.
CREATE TABLE Objects ( GUID varchar(50) NOT NULL PRIMARY KEY, ObjectType int NOT NULL, genericAttr varchar(500), Server nvarchar(50), CreateDate datetime, Caption nvarchar(100), InStructures varchar(20) )
CREATE TABLE PropertyTables ( GUID varchar(50) NOT NULL PRIMARY KEY NONCLUSTERED, PropertyTableName nvarchar(100) NOT NULL, ObjectReference varchar(50) NOT NULL REFERENCES Objects (GUID), Value image NOT NULL )
CREATE TABLE Signals ( Id varchar(40) NOT NULL PRIMARY KEY NONCLUSTERED, ToolName varchar(50) NOT NULL, SignalName varchar(50) NOT NULL, SignalValue varchar(50) )

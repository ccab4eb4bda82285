/*
 * Builds SqlCommand objects, and lists of them, which a caller runs against SQL Server. They
 * create project databases, tables and stored procedures, and they store, read, move and delete
 * objects, their structure rows and their serialized property tables. Nearly every table name
 * comes from constructTableName, which appends an owner or postfix to a base name such as Objects
 * or PropertyTables, so the create, store, read and drop methods reach the same tables only when
 * they get the same owner string. User values mostly travel as typed parameters from the private
 * helpers, and BinaryParameter turns a PropertyTable into bytes for the property table inserts and
 * updates. Nothing here runs a command; connections, transactions and the order of execution are
 * left to the caller.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;


namespace DRAVEVIO.PCM.Data.Helpers
{
    /// <summary>
    /// This class contains methods that build SqlCommands. The methods generate SqlCommands to 
    /// handle storing and retrieving stuff to/from sql server.
    /// </summary>
    public class SqlCommandBuilder
    {
        #region Base Table Names
        /// <summary>
        /// The name of the command objects table
        /// </summary>
        public const string TABLENAME_OBJECTS = "Objects";
        /// <summary>
        /// The name of the command property tables table
        /// </summary>
        public const string TABLENAME_PROPERTYTABLES = "PropertyTables";
        #endregion

        #region Global fillfactor...
        /// <summary>
        /// Fill factor percentage written into each WITH FILLFACTOR clause built below.
        /// STOREPROPERTYTABLE and UPDATEPROPERTYTABLE also use it as the count of extra
        /// serialization attempts, so changing it changes both.
        /// </summary>
        private const int FILLFACTOR = 10;
        #endregion

        #region Stored Procedures...
        /// <summary>
        /// Attaches a database from its data and log files through sp_attach_db. Each value sits
        /// inside an N'...' literal, so EscapeLiteral doubles single quotes; a file named a'b.mdf
        /// is written as a''b.mdf and stays one literal.
        /// </summary>
        internal static SqlCommand ATTACHDATABASE(string dbName, string dbFileName, string logFileName)
        {
            return new SqlCommand("exec sp_attach_db N'" + EscapeLiteral(dbName) + "', N'" + EscapeLiteral(dbFileName) + "', N'" + EscapeLiteral(logFileName) + "';");
        }

        /// <summary>
        /// Adds a database-level extended property. sp_addextendedproperty takes the name and value
        /// as its first two positional arguments, and GETDATABASEPROPERTIES and READDBPROPERTY read
        /// these values back through fn_listextendedproperty.
        /// </summary>
        internal static SqlCommand STOREDATABASEPROPERTY(string propertyName, string value)
        {
            return new SqlCommand("exec sp_addextendedproperty '" + EscapeLiteral(propertyName) + "', '" + EscapeLiteral(value) + "';");
        }

        /// <summary>
        /// With null for every argument, fn_listextendedproperty lists the properties defined on
        /// the database itself, one row per property.
        /// </summary>
        internal static SqlCommand GETDATABASEPROPERTIES()
        {
            return new SqlCommand("SELECT * FROM ::FN_LISTEXTENDEDPROPERTY(null, null, null, null, null, null, null);");
        }

        internal static SqlCommand READDBPROPERTY(string propertyName)
        {
            // The property name is passed as a parameter. The query returns no rows when no
            // property of that name exists, so a caller reading a scalar gets null rather than an
            // error.
            SqlCommand cmd = new SqlCommand("SELECT value FROM ::FN_LISTEXTENDEDPROPERTY(@propertyName, null, null, null, null, null, null)");
            cmd.Parameters.Add(NVarCharParameter("@propertyName", propertyName));
            return cmd;
        }

        internal static SqlCommand CREATEDATABASE(string projectName, string server)
        {
            // The escaped name is reused in every bracketed identifier below, so a ] in the
            // project name is doubled once here instead of at each use.
            projectName = EscapeIdentifier(projectName);
            string dbName = "CREATE DATABASE [" + projectName + "];";
            string cmdString;
            // Read once, so all parts of the rename suffix come from a single moment. Year, Month,
            // Day, Hour, Minute and Second are appended as plain integers without zero padding;
            // month 3 and day 5 add the digits 35.
            DateTime backUpTime = DateTime.Now;
            // Each ALTER is appended to the text built so far, so the command runs as one batch.
            // The batch creates the database, sets the data file to 15 MB, lifts the maximum size,
            // sets growth and renames the logical file. The MODIFY FILE clauses rely on the
            // logical data file name being the project name, which is what CREATE DATABASE gives
            // when no file list is supplied.
            cmdString = "ALTER DATABASE [" + projectName + "] MODIFY FILE (NAME = [" + projectName + "], SIZE = 15MB);";
            string sizeLimit = cmdString;
            cmdString = sizeLimit + "ALTER DATABASE [" + projectName + "] MODIFY FILE (NAME = [" + projectName + "], MAXSIZE = UNLIMITED);";
            string sizeMax = cmdString;
            // FILEGROWTH = 5 has no unit, which SQL Server reads as megabytes.
            cmdString = sizeMax + "ALTER DATABASE [" + projectName + "] MODIFY FILE (NAME = [" + projectName + "], FILEGROWTH = 5);";
            string growth = cmdString;
            // Renames the logical data file to the project name followed by the timestamp digits;
            // a time of hour 9, minute 5, second 7 ends the new name in 957.
            cmdString = growth + "ALTER DATABASE [" + projectName + "] MODIFY FILE (NAME = [" + projectName + "], NEWNAME = [" + projectName + backUpTime.Year + backUpTime.Month + backUpTime.Day + backUpTime.Hour + backUpTime.Minute + backUpTime.Second + "]);";
            // CREATE DATABASE comes first in the batch because every ALTER DATABASE after it needs
            // the database to exist.
            return new SqlCommand(dbName + cmdString);

        }


        // Create the database related tables
        internal static SqlCommand CREATEOBJECTSTABLE(string tableName)
        {
            // The table name is used exactly as passed, with no postfix added. The primary key on
            // GUID has no clustered index to compete with, so it becomes the clustered index,
            // built with FILLFACTOR.
            SqlCommand cmd = new SqlCommand("CREATE TABLE [" + tableName + "] ( GUID varchar(50) NOT NULL, ObjectType int NOT NULL, genericAttr varchar(500), Server nvarchar(50), CreateDate datetime, Caption nvarchar(100), InStructures varchar(20));" +
                                "ALTER TABLE [" + tableName + "] ADD " +
                                "CONSTRAINT [PK_" + tableName + "] PRIMARY KEY (GUID) WITH FILLFACTOR = " + FILLFACTOR + ";");
            return cmd;
        }

        internal static SqlCommand CREATEPROPERTYTABLESTABLE(string postFix)
        {
            // The property tables table and the Objects table it refers to get the same postFix.
            // This keeps the foreign key inside one owner's pair of tables.
            string tableName = constructTableName(SqlCommandBuilder.TABLENAME_PROPERTYTABLES, postFix);

            // One batch: create the table, then add a nonclustered primary key on GUID, which
            // leaves the clustered index free for ObjectReference. Last comes the foreign key to
            // the matching Objects table, which must already exist with GUID as its key, or the
            // batch fails at that step.
            SqlCommand cmd = new SqlCommand("CREATE TABLE [" + tableName + "] ( GUID varchar(50) NOT NULL, PropertyTableName nvarchar(100) NOT NULL, ObjectReference varchar(50) NOT NULL, Value image NOT NULL ); " +
                                "ALTER TABLE [" + tableName + "] ADD " +
                                "CONSTRAINT [PK_" + tableName + "] PRIMARY KEY NONCLUSTERED (GUID) WITH FILLFACTOR = " + FILLFACTOR + ";" +
                                // Neccesary for select COUNT(*) statements to work...
                                "CREATE CLUSTERED INDEX [IX_" + tableName + "_ObjectReference] ON [" + tableName + "] (ObjectReference) WITH FILLFACTOR = " + FILLFACTOR + "; " +
                                // Foreign key link to the parent
                                "ALTER TABLE [" + tableName + "] ADD " +
                                "CONSTRAINT [FK_" + tableName + "] FOREIGN KEY (ObjectReference) REFERENCES [" + constructTableName(SqlCommandBuilder.TABLENAME_OBJECTS, postFix) + "] (GUID);");
            return cmd;
        }

        /// <summary>
        /// Builds the same two-table layout as CREATEOBJECTSTABLE and CREATEPROPERTYTABLESTABLE,
        /// split into six single-statement commands. Each ALTER needs its table, and the foreign
        /// key needs the Objects primary key, so the caller must run the list in order.
        /// </summary>
        public static List<SqlCommand> CREATETABLES(string postfix)
        {
            List<SqlCommand> returnList = new List<SqlCommand>();
            // Both names share the postfix; with postfix _A they become Objects_A and
            // PropertyTables_A.
            string objTablename = constructTableName(SqlCommandBuilder.TABLENAME_OBJECTS, postfix);
            string pTablename = constructTableName(SqlCommandBuilder.TABLENAME_PROPERTYTABLES, postfix);


            //ObjectsTable
            returnList.Add(new SqlCommand("CREATE TABLE [" + objTablename + "] ( GUID varchar(50) NOT NULL, ObjectType int NOT NULL, genericAttr varchar(500), Server nvarchar(50), CreateDate datetime, Caption nvarchar(100), InStructures varchar(20));"));
            // The primary key is a separate command after its CREATE TABLE, so the table already
            // exists when the command runs.
            returnList.Add(new SqlCommand("ALTER TABLE [" + objTablename + "] ADD " +
                                          "CONSTRAINT [PK_" + objTablename + "] PRIMARY KEY (GUID) WITH FILLFACTOR = " + FILLFACTOR + ";"));

            //PropertyTablesTable
            returnList.Add(new SqlCommand("CREATE TABLE [" + pTablename + "] ( GUID varchar(50) NOT NULL, PropertyTableName nvarchar(100) NOT NULL, ObjectReference varchar(50) NOT NULL, Value image NOT NULL );"));
            // The primary key is declared NONCLUSTERED so that the clustered index created next
            // can go on ObjectReference instead.
            returnList.Add(new SqlCommand("ALTER TABLE [" + pTablename + "] ADD " +
                                          "CONSTRAINT [PK_" + pTablename + "] PRIMARY KEY NONCLUSTERED (GUID) WITH FILLFACTOR = " + FILLFACTOR + ";"));
            // Neccesary for select COUNT(*) statements to work...
            returnList.Add(new SqlCommand("CREATE CLUSTERED INDEX [IX_" + pTablename + "_ObjectReference] ON [" + pTablename + "] (ObjectReference) WITH FILLFACTOR = " + FILLFACTOR + ";"));
            // Foreign key link to the parent
            returnList.Add(new SqlCommand("ALTER TABLE [" + pTablename + "] ADD " +
                                          "CONSTRAINT [FK_" + pTablename + "] FOREIGN KEY (ObjectReference) REFERENCES [" + objTablename + "] (GUID);"));

            return returnList;
        }


        /// <summary>
        /// This method builds the sql needed to create the table that maintains all the signal values
        /// </summary>
        /// <returns></returns>
        public static SqlCommand CREATESIGNALTABLE()
        {
            // The table name Signals is fixed, so a database holds at most one such table. Id is a
            // nonclustered primary key and no clustered index is created, so the rows form a heap.
            return new SqlCommand("CREATE TABLE [Signals] ( Id varchar(40) NOT NULL, ToolName varchar(50) NOT NULL, SignalName varchar(50) NOT NULL, SignalValue varchar(50)); " +
                                "ALTER TABLE [Signals] ADD CONSTRAINT [PK_SIGNALS] PRIMARY KEY NONCLUSTERED (Id) WITH FILLFACTOR = " + FILLFACTOR + ";");
        }

        /// <summary>
        /// This method builds the sql needed to ALTER a structure table
        /// </summary>
        /// <param name="structureName"></param>
        /// <returns></returns>
        public static SqlCommand ALTERSTRUCTURETABLE(string structureName, string partitionPostfix)
        {

            // Follows CREATESTRUCTURETABLE with the same name and postfix. ObjectID is created NOT
            // NULL there, which the primary key requires, and the key fails to build if duplicate
            // ObjectIDs were inserted before this runs.
            string tableName = constructTableName(structureName, partitionPostfix);


            // The primary key on ObjectID becomes clustered by default. The extra nonclustered
            // index on ParentID serves lookups by parent, such as GETCHILDGUIDS and the
            // spGetLineageFrom procedure.
            return new SqlCommand("ALTER TABLE [" + tableName + "] ADD " +
                                  "CONSTRAINT [PK_" + tableName + "] PRIMARY KEY (ObjectID);" +
                                  "CREATE NONCLUSTERED INDEX [IX_" + tableName + "] ON [" + tableName + "] (ParentID) WITH FILLFACTOR = " + FILLFACTOR + ";");
        }
        /// <summary>
        /// This method builds the sql needed to create a structure table
        /// </summary>
        /// <param name="structureName">The name of the structure table to be created </param>
        /// <param name="owner">the owner of the structure</param>
        /// <returns></returns>
        public static SqlCommand CREATESTRUCTURETABLE(string structureName, string owner)
        {
            // Joins structure name and owner by plain concatenation, so Process with owner _X
            // gives Process_X, and hands the result to the single-name overload.
            return CREATESTRUCTURETABLE(constructTableName(structureName, owner));
        }
        /// <summary>
        /// This method builds the sql needed to create a structure table
        /// </summary>
        /// <param name="tableName">The table to be created</param>
        /// <returns></returns>
        public static SqlCommand CREATESTRUCTURETABLE(string tableName)
        {

            // ParentID is nullable because a root row has no parent, as STOREOBJECTTOSTRUCTURE and
            // GETROOTFROMSPECIFIEDSTRUCTURE show. Lineage holds the path string that the LIKE
            // prefix queries below match to find a subtree.
            return new SqlCommand("CREATE TABLE [" + tableName + "] (ParentID varchar(50), ObjectID varchar(50) NOT NULL, Lineage nvarchar(100));");
        }
        /// <summary>
        /// This method builds the sql needed to delete a database table
        /// </summary>
        /// <param name="baseTableName">The name of the table</param>
        /// <param name="owner">Owner of the table</param>
        /// <returns></returns>
        internal static SqlCommand DELETETABLE(string baseTableName, string owner)
        {
            // Drops the table named baseTableName followed by owner. DROP TABLE fails while
            // another table's foreign key still refers to it, so a PropertyTables table has to be
            // dropped before its Objects table.
            return new SqlCommand("DROP TABLE [" + constructTableName(baseTableName, owner) + "]");
        }
        /// <summary>
        /// This method builds the sql needed to get the project version of the current project
        /// </summary>
        /// <returns></returns>
        internal static SqlCommand GETPROJECTVERSION()
        {
            // Reads the extended property named by ProjectDataServer.PRODUCT_VERSION_PROPERTY; no
            // row comes back when that property was never stored on the database.
            return new SqlCommand("SELECT value FROM ::FN_LISTEXTENDEDPROPERTY('" + ProjectDataServer.PRODUCT_VERSION_PROPERTY + "', null, null, null, null, null, null)");
        }
        /// <summary>
        /// This method builds the sql needed to BULK INSERT a datafile
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="table"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        internal static SqlCommand BULKINSERT(string projectName, string table, string fileName)
        {
            // The database name is escaped as a bracketed identifier and the file name as a
            // literal. table is placed after dbo. without brackets, so it must already be a valid
            // identifier. BULK INSERT reads the file from the SQL Server process, so the path has
            // to be reachable from the server.
            return new SqlCommand("BULK INSERT [" + EscapeIdentifier(projectName) + "].dbo." + table + " FROM '" + EscapeLiteral(fileName) + "'");
        }

        /// <summary>
        /// This method builds the sql needed to delete a project
        /// </summary>
        /// <param name="projectName">Name of the project to delete</param>
        /// <returns></returns>
        internal static SqlCommand DELETEPROJECT(string projectName)
        {
            // DROP DATABASE fails while other connections are using the database, so those
            // connections have to be closed before this runs.
            return new SqlCommand("DROP DATABASE [" + EscapeIdentifier(projectName) + "]");
        }
        /// <summary>
        /// This method builds the sql needed to retrieve a list of projects.
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static SqlCommand GETPROJECTS(string prefix)
        {
            // Lists databases whose names start with prefix. The % is appended in SQL so that
            // prefix stays a parameter, but any % or _ inside prefix still acts as a LIKE
            // wildcard.
            SqlCommand cmd = new SqlCommand("SELECT name FROM master..SysDatabases WHERE name LIKE @prefix + '%'");
            cmd.Parameters.Add(NVarCharParameter("@prefix", prefix));
            return cmd;
        }


        #endregion..Stored Procedures

        #region NEW PM 
        public static SqlCommand GETDATALOCATION()
        {
            // Returns the full physical path of the master database's data file, not a folder.
            // ATTACHDATAFILES and RENAMEPHYSICALDATAFILES append file names directly to their
            // dataLocation argument.
            return new SqlCommand("SELECT fileName FROM master..sysfiles WHERE name = 'master'");
        }



        public static SqlCommand DELETEPROCEDURE(string procedureName)
        {
            // procedureName is written into the text as given, so a bracketed name such as
            // [spCopyObjects_X] must be passed with its brackets.
            return new SqlCommand("DROP PROCEDURE " + procedureName);
        }

        public static SqlCommand RENAMELOCALPROJECT(string projectName, string newName)
        {
            SqlCommand cmd = new SqlCommand();
            // Builds the same timestamp suffix as CREATEDATABASE from one read of the clock, so it
            // has the same unpadded digits.
            DateTime backUpTime = DateTime.Now;
            projectName = EscapeIdentifier(projectName);
            string returnString;
            // Renames only the logical data file of the database named by projectName. The
            // database name and the physical files are left as they are.
            returnString = "ALTER DATABASE [" + projectName + "] MODIFY FILE (NAME = [" + projectName + "], NEWNAME = [" + projectName + backUpTime.Year + backUpTime.Month + backUpTime.Day + backUpTime.Hour + backUpTime.Minute + backUpTime.Second + "]);";

            cmd.CommandText = returnString;


            return cmd;
        }

        public static SqlCommand DETACHDATAFILES(string projectName, string dataLocation)
        {
            SqlCommand cmd = new SqlCommand();
            // Detaches the database so that its .mdf and _log.ldf files can be renamed or attached
            // again. sp_detach_db fails while the database is in use.
            cmd.CommandText = "exec sp_detach_db '" + EscapeLiteral(projectName) + "';";
            return cmd;
        }
        public static SqlCommand ATTACHDATAFILES(string projectName, string dataLocation)
        {
            // dataLocation is joined by plain concatenation, so it needs its trailing separator:
            // D:\db\ and project P give D:\db\P.mdf and D:\db\P_log.ldf.
            string mdfFile = dataLocation + projectName + ".mdf";
            string ldfFile = dataLocation + projectName + "_log.ldf";
            SqlCommand cmd = new SqlCommand();
            // The attach expects files named projectName.mdf and projectName_log.ldf in
            // dataLocation. If the files on disk follow any other naming, sp_attach_db fails.
            cmd.CommandText += "exec sp_attach_db N'" + EscapeLiteral(projectName) + "', N'" + EscapeLiteral(mdfFile) + "', ";
            cmd.CommandText += "N'" + EscapeLiteral(ldfFile) + "';";
            return cmd;
        }
        public static SqlCommand RENAMEPHYSICALDATAFILES(string projectName, string newName, string dataLocation)
        {
            // Rejecting characters that are invalid in file names keeps projectName and newName
            // usable as bare file names for the rename commands below; a null name passes the
            // check.
            CheckFileName(projectName, "projectName");
            CheckFileName(newName, "newName");
            if (dataLocation != null && dataLocation.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                throw new ArgumentException("Data location contains characters that are not valid in a path.", "dataLocation");
            // The attach paths use newName because by the time the attach runs, the files have
            // already been renamed.
            string mdfFile = dataLocation + newName + ".mdf";
            string ldfFile = dataLocation + newName + "_log.ldf";
            SqlCommand cmd = new SqlCommand();
            // The batch runs in this order: detach, rename the data file, wait, rename the log
            // file, wait, then attach under the new name. The server holds the files open until
            // the detach, and the attach needs both renamed files in place.
            cmd.CommandText = "exec sp_detach_db '" + EscapeLiteral(projectName) + "';";
            // xp_cmdshell runs the Windows rename command on the server machine. dataLocation must
            // therefore be a server path, and xp_cmdshell must be enabled there, for example
            // through CHANGESERVERCONFIGURATION. rename takes the full source path but only a bare
            // target name, which is why newName has no folder.
            cmd.CommandText += "exec xp_cmdshell 'rename \"" + EscapeLiteral(dataLocation) + EscapeLiteral(projectName) + ".mdf\" \"";
            cmd.CommandText += EscapeLiteral(newName) + ".mdf\"', NO_OUTPUT;";
            // Pauses two seconds after each shell rename before the batch continues.
            cmd.CommandText += "WAITFOR DELAY '00:00:02';";
            cmd.CommandText += "exec xp_cmdshell 'rename \"" + EscapeLiteral(dataLocation) + EscapeLiteral(projectName) + "_log.ldf\" \"";
            cmd.CommandText += EscapeLiteral(newName) + "_log.ldf\"', NO_OUTPUT;";
            cmd.CommandText += "WAITFOR DELAY '00:00:02';";
            cmd.CommandText += "exec sp_attach_db N'" + EscapeLiteral(newName) + "', N'" + EscapeLiteral(mdfFile) + "', ";
            cmd.CommandText += "N'" + EscapeLiteral(ldfFile) + "';";
            return cmd;


        }

        public static List<SqlCommand> CHANGESERVERCONFIGURATION(string itemName, int itemValue)
        {
            List<SqlCommand> cmdList = new List<SqlCommand>();
            // Returns four commands to run in order. Advanced options must be shown and applied
            // with RECONFIGURE before sp_configure accepts an advanced item, and the second
            // RECONFIGURE applies the new value. Show advanced options is left on afterwards.
            cmdList.Add(new SqlCommand("sp_configure 'show advanced options', 1"));
            cmdList.Add(new SqlCommand("RECONFIGURE"));
            // itemName must be an option name that sp_configure knows, or the command fails.
            // itemValue is an int, so it is written as bare digits without quotes.
            cmdList.Add(new SqlCommand("sp_configure '" + EscapeLiteral(itemName) + "', " + itemValue));
            cmdList.Add(new SqlCommand("RECONFIGURE"));
            return cmdList;
        }

        public static SqlCommand RENAMENETWORKPROJECT(string projectName, string newName)
        {
            // Calls sp_renamedb as a stored procedure with named parameters. This renames the
            // database but not its logical or physical files, unlike RENAMEPHYSICALDATAFILES.
            SqlCommand cmd = new SqlCommand("sp_renamedb");
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(NVarCharParameter("@dbname", projectName));
            cmd.Parameters.Add(NVarCharParameter("@newname", newName));
            return cmd;
        }

        #endregion

        #region Structure procedures

        #region GetLineageFrom Procedure
        public static SqlCommand CREATEPROCEDURE_GETLINEAGE(string structureName, string owner)
        {
            // Table name is structureName followed by owner, and the same name is used inside the
            // procedure name.
            return CREATEPROCEDURE_GETLINEAGE(constructTableName(structureName, owner));
        }
        public static SqlCommand CREATEPROCEDURE_GETLINEAGE(string tableName)
        {

            // CREATE PROCEDURE must be the first statement of its batch, which is why each
            // procedure gets its own command. spGetLineageFrom<table> returns the largest Lineage
            // among the direct children of @ParentID, or NULL when there are none.
            // DROPSTOREDPROCEDURES_STRUCTURE drops it by this exact name.
            return new SqlCommand("CREATE PROCEDURE [spGetLineageFrom" + tableName + "] @ParentID varchar(40) as SELECT MAX(Lineage) FROM [" + tableName + "] WHERE ParentID = @ParentID;");
        }
        #endregion
        #region CopyStructure Procedure
        public static SqlCommand CREATEPROCEDURE_COPYSTRUCTURE(string structureName, string owner)
        {
            return CREATEPROCEDURE_COPYSTRUCTURE(constructTableName(structureName, owner));
        }
        public static SqlCommand CREATEPROCEDURE_COPYSTRUCTURE(string tableName)
        {
            // spCopy<table> inserts one structure row; a NULL @ParentID stores a root row.
            return new SqlCommand("CREATE PROCEDURE [spCopy" + tableName + "] @ObjectID varchar(40), @ParentID varchar(40), @Lineage varchar(100) as INSERT into [" + tableName + "] (ParentID,ObjectID,Lineage) values(@ParentID,@ObjectID,@Lineage);");
        }
        #endregion
        #region CopyObjectsStrucure Procedure
        public static SqlCommand CREATEPROCEDURE_COPYOBJECTS(string owner)
        {
            // Creates spCopyObjects<owner>, which inserts one Objects row keyed by the
            // caller-supplied @ObjectID. constructTableName is called twice with the same
            // arguments, so the procedure name and its target table always agree.
            return new SqlCommand("create procedure [spCopy" + constructTableName(TABLENAME_OBJECTS, owner) + "] @ObjectID varchar(40), @ObjectType int, @genericAttr varchar(500), @Server varchar(50), @CreateDate datetime, @Caption nvarchar(100), @InStructures varchar(20) as INSERT INTO [" + constructTableName(TABLENAME_OBJECTS, owner) + "] (GUID, ObjectType, GenericAttr, Server, CreateDate, Caption, InStructures) VALUES (@ObjectID, @ObjectType, @genericAttr, @Server, @CreateDate, @Caption, @InStructures);");
        }
        #endregion
        #region CopyPropertyTables Procedure
        public static SqlCommand CREATEPROCEDURE_COPYPROPERTYTABLES(string owner)
        {
            // Unlike STOREPROPERTYTABLE, the procedure makes a fresh GUID with newid(), so copied
            // property tables get new keys. ObjectReference takes @ObjectID, which must already
            // exist in the Objects table because of the foreign key.
            return new SqlCommand("create procedure [spCopy" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] @ObjectID varchar(40), @PropertyTableName varchar(100), @Image image as INSERT INTO [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] (GUID ,ObjectReference ,PropertyTableName ,Value) VALUES (newid(), @ObjectID, @PropertyTableName, @Image);");
        }
        #endregion
        #region GetStructureData Procedure
        public static SqlCommand CREATEPROCEDURE_GETSTRUCTUREDATA(string structureName, string owner)
        {
            // The three names share one owner, so the procedure joins one owner's structure,
            // objects and property tables.
            string structure = constructTableName(structureName, owner);
            string objects = constructTableName(TABLENAME_OBJECTS, owner);
            string propertyTables = constructTableName(TABLENAME_PROPERTYTABLES, owner);
            // spGet<structure>Data returns two result sets, both ordered by Lineage: first each
            // object in the subtree of @ObjectID joined with its structure row, then each property
            // table of those objects. The subtree is every row whose Lineage starts with that of
            // @ObjectID, so 01 matches 01, 0102 and 010203. The inner SELECT must give at most one
            // row, so ObjectID has to be unique in the structure table.
            return new SqlCommand("create procedure [spGet" + structure + "Data] @ObjectID varchar(40) as SELECT A.GUID,A.ObjectType,A.GenericAttr,A.Server,A.CreateDate,A.Caption,A.InStructures,B.ParentID,B.ObjectID,B.Lineage FROM [" + objects + "] A, [" + structure + "] B WHERE A.GUID=B.ObjectID and lineage like (SELECT Lineage+'%' FROM [" + structure + "] WHERE objectID=@ObjectID) ORDER BY Lineage SELECT B.ObjectID,A.PropertyTableName, A.Value FROM [" + propertyTables + "] A, [" + structure + "] B WHERE A.objectreference = B.ObjectID and B.lineage like (SELECT lineage+'%' FROM [" + structure + "] WHERE objectID=@ObjectID) ORDER BY Lineage;");
        }
        #endregion
        #region DeleteObject Procedure
        public static SqlCommand CREATEPROCEDURE_DELETEOBJECT(string owner)
        {
            // Deletes property tables before the object row, because the foreign key from
            // PropertyTables to Objects would otherwise block the Objects delete. The procedure
            // name uses the owner alone, so owner _X gives spDeleteObject_X.
            return new SqlCommand("create procedure [spDeleteObject" + owner + "] @Guid varchar(40) as DELETE FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE OBJECTREFERENCE = @Guid DELETE FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @Guid;");
        }
        #endregion

        internal static SqlCommand DROPSTOREDPROCEDURES_STRUCTURE(String structureName, string owner)
        {
            string structure = constructTableName(structureName, owner);
            // Drops the three per-structure procedures in one statement. The names match those
            // from CREATEPROCEDURE_GETSTRUCTUREDATA, CREATEPROCEDURE_COPYSTRUCTURE and
            // CREATEPROCEDURE_GETLINEAGE only when the same structureName and owner are passed.
            return new SqlCommand("DROP PROCEDURE [spGet" + structure + "Data], [spCopy" + structure + "], [spGetLineageFrom" + constructTableName(structureName, owner) + "]");
        }
        internal static SqlCommand DROPSTOREDPROCEDURES_OBJECTDATA(string owner)
        {
            string objects = constructTableName(TABLENAME_OBJECTS, owner);
            string propertyTables = constructTableName(TABLENAME_PROPERTYTABLES, owner);
            // The names match CREATEPROCEDURE_COPYOBJECTS, CREATEPROCEDURE_COPYPROPERTYTABLES and
            // CREATEPROCEDURE_DELETEOBJECT for the same owner.
            return new SqlCommand("DROP PROCEDURE [spCopy" + objects + "], [spCopy" + propertyTables + "], [spDeleteObject" + owner + "]");
        }
        #endregion

        #region utililty methods...

        /// <summary>
        /// Lists user tables (sysobjects type U) whose names start with keyWord when isPrefix is
        /// true, or end with it otherwise. With keyWord _X and isPrefix false, this finds
        /// Objects_X, PropertyTables_X and the structure tables for owner _X. An _ inside keyWord
        /// is itself a LIKE single-character wildcard.
        /// </summary>
        internal static SqlCommand GETDBTABLES(string keyWord, bool isPrefix)
        {
            SqlCommand check = new SqlCommand();
            if (isPrefix)
            {
                check.CommandText = "SELECT name FROM sysobjects WHERE type = 'U' AND name LIKE @keyWord + '%'";
            }
            else
            {
                check.CommandText = "SELECT name FROM sysobjects WHERE type = 'U' AND name LIKE '%' + @keyWord";
            }
            check.Parameters.Add(NVarCharParameter("@keyWord", keyWord));
            return check;
        }
        #endregion






        #region Object table Methods

        internal static SqlCommand CHECKEXISTENCE(string dsoGuid, string owner)
        {
            // Returns one row holding 1 when an Objects row with this GUID exists, and no rows
            // otherwise. The caller tests for a row rather than reading a value.
            SqlCommand cmd = new SqlCommand("SELECT 1 AS temp WHERE EXISTS (SELECT 1 FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @guid)");
            cmd.Parameters.Add(NVarCharParameter("@guid", dsoGuid));
            return cmd;
        }
        internal static SqlCommand GETNSOGUIDS(string dsoGuid, string owner)
        {
            // Returns the genericAttr text of one object; GETOBJECTBASEDONNSO searches the same
            // column by substring.
            SqlCommand cmd = new SqlCommand("SELECT genericAttr FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @guid");
            cmd.Parameters.Add(NVarCharParameter("@guid", dsoGuid));
            return cmd;
        }

        #endregion

        #region Structure Table methods...
        internal static SqlCommand GETCHILDCOUNT(string lineage, string structureName, string owner)
        {
            // Counts the rows whose Lineage starts with lineage, including the row that has that
            // lineage itself, so an object with two descendants gives 3. A null lineage makes the
            // pattern NULL, which matches nothing, so the count is 0.
            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [" + constructTableName(structureName, owner) + "] WHERE Lineage LIKE @lineage + '%'");
            cmd.Parameters.Add(NVarCharParameter("@lineage", lineage));
            return cmd;
        }
        internal static SqlCommand GETSTRUCTURE(string structureName, string owner, string parentLineage, bool sortAsc)
        {

            // ASC or DESC is appended after the parameter is added, which is why the base text
            // ends with a space after ORDER BY Lineage. With DESC, deeper rows such as 0102 come
            // before their ancestor 01.
            SqlCommand cmd = new SqlCommand("SELECT * FROM [" + constructTableName(structureName, owner) + "] WHERE Lineage LIKE @parentLineage + '%' ORDER BY Lineage ");
            cmd.Parameters.Add(NVarCharParameter("@parentLineage", parentLineage));
            if (sortAsc)
            {
                cmd.CommandText += "ASC";
            }
            else
            {
                cmd.CommandText += "DESC";
            }
            return cmd;
        }
        internal static SqlCommand GETALLCHILDREN(string structureName, string owner, string parentLineage, bool sortAscending)
        {

            // The inner join drops structure rows that have no Objects row, the opposite set to
            // GETBORDEROBJECTS. No ORDER BY is added, so the server decides the row order.
            SqlCommand cmd = new SqlCommand("SELECT A.ParentID, A.ObjectID, A.Lineage, B.ObjectType, B.genericAttr, B.InStructures FROM [" +
                                            constructTableName(structureName, owner) + "] as A INNER JOIN [" +
                                            constructTableName(TABLENAME_OBJECTS, owner) + "] as B ON A.ObjectID = B.GUID WHERE A.Lineage LIKE @parentLineage + '%';");
            cmd.Parameters.Add(NVarCharParameter("@parentLineage", parentLineage));
            return cmd;
        }

        internal static SqlCommand GETALLCHILDRENINSTRUCTURE(string structureName, string owner, string parentLineage, bool sortAscending)
        {

            // Uses the same subtree match and join as GETALLCHILDREN, but returns the Caption
            // column instead of type, attribute and structure columns.
            SqlCommand cmd = new SqlCommand("SELECT A.ParentID, A.ObjectID, A.Lineage, B.Caption FROM [" +
                                            constructTableName(structureName, owner) + "] as A INNER JOIN [" +
                                            constructTableName(TABLENAME_OBJECTS, owner) + "] as B ON A.ObjectID = B.GUID WHERE A.Lineage LIKE @parentLineage + '%';");
            cmd.Parameters.Add(NVarCharParameter("@parentLineage", parentLineage));
            return cmd;
        }

        internal static SqlCommand GETALLCHILDRENWITHCAPTION(string structureName, string owner, string parentLineage)
        {

            // Orders by Lineage descending, so every descendant comes before its ancestors;
            // processing rows in this order handles leaves before the objects above them.
            SqlCommand cmd = new SqlCommand("SELECT A.ParentID, A.ObjectID, A.Lineage, B.ObjectType, B.genericAttr, B.InStructures, B.Caption FROM [" +
                                            constructTableName(structureName, owner) + "] as A INNER JOIN [" +
                                            constructTableName(TABLENAME_OBJECTS, owner) + "] as B ON A.ObjectID = B.GUID WHERE A.Lineage LIKE @parentLineage + '%' ORDER BY Lineage DESC;");
            cmd.Parameters.Add(NVarCharParameter("@parentLineage", parentLineage));
            return cmd;
        }

        internal static SqlCommand GETLINEAGE(string objectGuid, string structureName, string owner)
        {
            // The returned Lineage is the prefix that GETCHILDCOUNT, GETSTRUCTURE and the children
            // queries take as their lineage argument.
            SqlCommand cmd = new SqlCommand("SELECT Lineage FROM [" + constructTableName(structureName, owner) + "] WHERE OBJECTID = @objectGuid;");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }

        #endregion

        #region Executing DataStructureObject methods...

        internal static SqlCommand GETBORDEROBJECTS(string structureName, string owner, string parentLineage, bool sortAsc)
        {

            string structure = constructTableName(structureName, owner);
            // Returns subtree rows whose ObjectID has no matching GUID in the owner's Objects
            // table. The correlated NOT EXISTS refers to the outer table by its full bracketed
            // name, so the same structure string appears twice. The order direction is appended
            // afterwards, as in GETSTRUCTURE.
            SqlCommand cmd = new SqlCommand("SELECT ObjectID, ParentID FROM [" + structure + "] WHERE Lineage LIKE @parentLineage + '%' AND NOT EXISTS (SELECT GUID FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = [" + structure + "].ObjectID) ORDER BY Lineage ");
            cmd.Parameters.Add(NVarCharParameter("@parentLineage", parentLineage));
            if (sortAsc)
            {
                cmd.CommandText += "ASC";
            }
            else
            {
                cmd.CommandText += "DESC";
            }
            return cmd;
        }
        #endregion


        #region Updating...

        internal static SqlCommand UPDATECAPTION(string objectGuid, string caption, string owner)
        {
            // Changes only the Caption column of the Objects row with this GUID; no row changes
            // when the GUID is absent.
            SqlCommand cmd = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET Caption = @caption WHERE GUID = @guid;");
            cmd.Parameters.Add(NVarCharParameter("@caption", caption));
            cmd.Parameters.Add(NVarCharParameter("@guid", objectGuid));
            return cmd;
        }
        internal static SqlCommand UPDATEOBJECT(string objectGuid, string inStructures, string genericAttribute, string owner)
        {
            // Sets genericAttr and InStructures together; a null genericAttribute is sent as SQL
            // NULL by NVarCharParameter.
            SqlCommand cmd = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET genericAttr = @genericAttr, InStructures = @inStructures WHERE GUID = @guid;");
            cmd.Parameters.Add(NVarCharParameter("@inStructures", inStructures));
            cmd.Parameters.Add(NVarCharParameter("@genericAttr", genericAttribute));
            cmd.Parameters.Add(NVarCharParameter("@guid", objectGuid));
            return cmd;
        }
        internal static SqlCommand UPDATEOBJECT(string objectGuid, string inStructures, string owner)
        {
            // Changes only InStructures and leaves genericAttr as it is.
            SqlCommand command = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET InStructures = @inStructures WHERE GUID = @guid;");
            command.Parameters.Add(NVarCharParameter("@inStructures", inStructures));
            command.Parameters.Add(NVarCharParameter("@guid", objectGuid));
            return command;
        }
        internal static SqlCommand UPDATEPOSITION(string objectGuid, string positionString, string owner)
        {
            // Writes the position string into the Server column, the same column that
            // STORENEWOBJECT fills from GetPositionString.
            SqlCommand command = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET Server = @positions WHERE GUID = @guid;");
            command.Parameters.Add(NVarCharParameter("@positions", positionString));
            command.Parameters.Add(NVarCharParameter("@guid", objectGuid));
            return command;
        }


        internal static SqlCommand UPDATELINEAGE(string structureName, string owner, string guid, string newLineage)
        {

            // The table name has no brackets here, so it must be a plain identifier. The
            // parameters are typed VarChar with fixed sizes, so a lineage over 100 characters or a
            // guid over 40 is cut to that size before it reaches the server.
            SqlCommand cmdToBeReturned = new SqlCommand("UPDATE " + constructTableName(structureName, owner) + " SET Lineage = @lineage WHERE ObjectID = @objectID");
            SqlParameter lineageParam = new SqlParameter("@lineage", SqlDbType.VarChar, 100);
            SqlParameter objectParam = new SqlParameter("@objectId", SqlDbType.VarChar, 40);
            lineageParam.Value = newLineage;
            objectParam.Value = guid;
            // Parameters are matched by name, not position, so adding @objectId before @lineage
            // does not change the result.
            cmdToBeReturned.Parameters.Add(objectParam);
            cmdToBeReturned.Parameters.Add(lineageParam);



            return cmdToBeReturned;
        }

        #endregion

        #region Retrieving...

        internal static SqlCommand GETPROJECTROOT()
        {

            // An empty owner gives the bare Objects table name. The PROJECT enum value is written
            // into the text as its integer, and every row of that type is returned if there are
            // several.
            return new SqlCommand("SELECT GUID, CreateDate, genericAttr, InStructures FROM [" + constructTableName(TABLENAME_OBJECTS, string.Empty) + "] WHERE ObjectType = " + (int)EnumTypes.DataStructureObjectType.PROJECT);
        }

        internal static SqlCommand GETOBJECTS(string tableName)
        {
            // Takes a full table name instead of an owner and returns every object except PROJECT
            // rows, the complement of GETPROJECTROOT.
            return new SqlCommand("SELECT GUID, ObjectType, CreateDate, genericAttr, Caption, InStructures, Server FROM [" + tableName + "] WHERE NOT ObjectType = " + (int)EnumTypes.DataStructureObjectType.PROJECT);
        }

        internal static SqlCommand GETOBJECT(string guid, string owner)
        {

            // Returns the same column set as GETOBJECTS and GETOBJECTBASEDONNSO, so one reader can
            // handle all three.
            SqlCommand cmd = new SqlCommand("SELECT GUID, ObjectType, CreateDate, genericAttr, Caption, InStructures, Server FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @guid");
            cmd.Parameters.Add(NVarCharParameter("@guid", guid));
            return cmd;
        }

        internal static SqlCommand GETOBJECTBASEDONNSO(string nsoGuid, string owner)
        {

            // Matches nsoGuid anywhere inside genericAttr, so several objects come back when their
            // attribute text contains the same guid. A null nsoGuid makes the pattern NULL and
            // returns nothing.
            SqlCommand cmd = new SqlCommand("SELECT GUID, ObjectType, CreateDate, genericAttr, Caption, InStructures, Server FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE genericAttr LIKE '%' + @nsoGuid + '%'");
            cmd.Parameters.Add(NVarCharParameter("@nsoGuid", nsoGuid));
            return cmd;
        }

        internal static SqlCommand GETPARENTINSTRUCTURE(string structure, string objectGuid, string owner)
        {

            // Returns the structure row of the object; ParentID is NULL for a root, and no row
            // comes back when the object is not in this structure.
            SqlCommand cmd = new SqlCommand("SELECT ParentID, ObjectID FROM [" + constructTableName(structure, owner) + "] WHERE ObjectID = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }
        internal static SqlCommand GETCHILDGUIDS(string structure, string objectGuid, string owner)
        {
            // Returns only direct children, found by ParentID; GETSTRUCTURE and the lineage
            // queries return the whole subtree instead.
            SqlCommand cmd = new SqlCommand("SELECT ObjectID FROM [" + constructTableName(structure, owner) + "] WHERE ParentID = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }

        internal static SqlCommand GETCAPTION(string guid, string owner)
        {
            // Returns the Caption column, which also holds the General table's Caption property
            // that BinaryParameter leaves out of the serialized bytes.
            SqlCommand cmd = new SqlCommand("SELECT Caption FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", guid));
            return cmd;
        }

        internal static SqlCommand LOADPROPERTYTABLE(DataStructureObject dataStructureObject, string tableName)
        {
            // Owner and GUID both come from dataStructureObject. Value holds the bytes written by
            // BinaryParameter, so reading it back needs the same ArrayList layout.
            SqlCommand cmd = new SqlCommand("SELECT GUID, PropertyTableName, Value FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, dataStructureObject.Owner) + "] WHERE ObjectReference = @guid AND PropertyTableName = @tableName");
            cmd.Parameters.Add(NVarCharParameter("@guid", dataStructureObject.GuidValue));
            cmd.Parameters.Add(NVarCharParameter("@tableName", tableName));
            return cmd;
        }

        internal static SqlCommand LOADPROPERTYTABLE(string propertyTableGuid, string owner)
        {
            // Looks up one property table by its own GUID and also returns ObjectReference, which
            // names the object it belongs to.
            SqlCommand cmd = new SqlCommand("SELECT GUID, PropertyTableName, Value, ObjectReference FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE GUID = @guid");
            cmd.Parameters.Add(NVarCharParameter("@guid", propertyTableGuid));
            return cmd;
        }


        internal static SqlCommand GETPROPERTYTABLE(string dsoGuid, string tableName, string owner)
        {
            // Same query as the LOADPROPERTYTABLE overload that takes an object, but with the
            // object GUID and owner passed as strings.
            SqlCommand cmd = new SqlCommand("SELECT GUID, PropertyTableName, Value FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE ObjectReference = @dsoGuid AND PropertyTableName = @tableName");
            cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            cmd.Parameters.Add(NVarCharParameter("@tableName", tableName));
            return cmd;
        }


        internal static SqlCommand GETPROPERTYTABLES(string dsoGuid, string owner)
        {
            // Returns every property table of one object, including the serialized Value, in no
            // set order.
            SqlCommand cmd = new SqlCommand("SELECT GUID, PropertyTableName, ObjectReference, Value FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE ObjectReference = @dsoGuid");
            cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            return cmd;
        }

        internal static SqlCommand GETPROPERTYTABLENAMES(string dsoGuid, string owner)
        {
            // Returns only the names, without reading the image column.
            SqlCommand cmd = new SqlCommand("SELECT PropertyTableName FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE ObjectReference = @dsoGuid");
            cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            return cmd;
        }

        internal static SqlCommand GETROOTFROMSPECIFIEDSTRUCTURE(string structure, string guid, string owner)
        {
            // Returns the object only when it is a root in this structure, meaning its ParentID is
            // NULL. No row means the object has a parent or is not in the structure.
            SqlCommand cmd = new SqlCommand("SELECT ObjectID FROM [" + constructTableName(structure, owner) + "] WHERE ParentID IS NULL AND ObjectID = @guid");
            cmd.Parameters.Add(NVarCharParameter("@guid", guid));
            return cmd;
        }
        #endregion

        #region Storing...

        /// <summary>
        /// Build sql used for storeing dataStructureObject together with its property tables.
        /// </summary>
        /// <param name="dataStructureObject">The object to be stored</param>
        /// <returns></returns>
        internal static List<SqlCommand> STORENEWOBJECT(DataStructureObject dataStructureObject)
        {
            // The list holds the object insert first, then one insert per property table. The
            // property table rows reference the object through the foreign key, so the caller must
            // run the list in order.
            List<SqlCommand> list = new List<SqlCommand>();
            SqlCommand command = new SqlCommand("Insert [" + constructTableName(TABLENAME_OBJECTS, dataStructureObject.Owner) + "] (GUID, ObjectType, CreateDate, genericAttr, Caption, InStructures, Server) VALUES (@dsoguid, @DataStructureObjectType, @created, @genericAttr, @caption, @instructures, @server);");
            command.Parameters.Add(NVarCharParameter("@dsoguid", dataStructureObject.GuidValue));
            command.Parameters.Add(IntParameter("@DataStructureObjectType", (int)dataStructureObject.DataStructureObjectType));
            command.Parameters.Add(DateTimeParameter("@created", dataStructureObject.Created));
            command.Parameters.Add(NVarCharParameter("@genericAttr", dataStructureObject.GetGenericAttribute));
            command.Parameters.Add(NVarCharParameter("@caption", dataStructureObject.Caption));
            command.Parameters.Add(NVarCharParameter("@inStructures", dataStructureObject.Structures));
            // The position string goes into the Server column; UPDATEPOSITION rewrites the same
            // column later.
            string position = dataStructureObject.GetPositionString();

            // A null position is stored as SQL NULL.
            if (position == null)
                command.Parameters.Add(NVarCharParameter("@server", null));
            else
                command.Parameters.Add(NVarCharParameter("@server", position));
            list.Add(command);

            // Add propertyTables, if there are any...
            if (dataStructureObject.PropertyTableNames.Length != 0)
            {
                // Names are checked through PropertyTableNames but fetched through
                // GetPropertyTableNames, and each name is then resolved to its table with
                // GetPropertyTable.
                string[] propertyTableNames = dataStructureObject.GetPropertyTableNames();
                for (int i = 0; i < propertyTableNames.Length; ++i)
                {
                    PropertyTable pt = dataStructureObject.GetPropertyTable(propertyTableNames[i]);
                    SqlCommand ptCommand = new SqlCommand("INSERT INTO [" + constructTableName(TABLENAME_PROPERTYTABLES, dataStructureObject.Owner) + "] (GUID, PropertyTableName, ObjectReference, Value) VALUES (@ptguid, @tableName, @dsoguid, @bin);");
                    // Holding the lock on pt means other code that locks the same table waits
                    // while its flag is cleared and its properties are serialized into @bin.
                    lock (pt)
                    {
                        // The flag is cleared before serialization, so the stored bytes record
                        // RequiresStoringInDataBase as false. It also stays false in memory even
                        // though the command has not run yet.
                        pt.RequiresStoringInDataBase = false;
                        ptCommand.Parameters.Add(NVarCharParameter("@ptguid", pt.GUID));
                        ptCommand.Parameters.Add(NVarCharParameter("@tableName", pt.TableName));
                        ptCommand.Parameters.Add(NVarCharParameter("@dsoGuid", dataStructureObject.GuidValue));

                        ptCommand.Parameters.Add(BinaryParameter("@bin", pt));

                        list.Add(ptCommand);
                    }
                }
            }
            return list;
        }

        internal static SqlCommand ALTERPROPERTYTABLESOWNER(DataStructureObject oldOwner, DataStructureObject newOwner)
        {
            // Moves every property table from one object to another by rewriting ObjectReference.
            // The table is the bare PropertyTables without an owner suffix, and newOwner must
            // already have an Objects row because of the foreign key.
            var commandText = "UPDATE PropertyTables SET PropertyTables.ObjectReference = @newOwnerGuid WHERE PropertyTables.ObjectReference = @oldOwnerGuid";
            var command = new SqlCommand(commandText);
            command.Parameters.Add(NVarCharParameter("@newOwnerGuid", newOwner.GuidValue));
            command.Parameters.Add(NVarCharParameter("@oldOwnerGuid", oldOwner.GuidValue));
            return command;
        }

        internal static SqlCommand ALTERPARENTINSTRUCTURE(DataStructureObject oldRoot, DataStructureObject newRoot, DRAVEVIO.PCM.Data.EnumTypes.DataStructureType dataStructure)
        {
            // The enum value's name becomes the table name, with no owner suffix and no brackets.
            // Every row whose parent was oldRoot moves under newRoot, while those rows keep their
            // Lineage values.
            var commandText = "UPDATE " + dataStructure.ToString() + " SET ParentID = @newRoot WHERE ParentID = @oldRoot";
            var command = new SqlCommand(commandText);
            command.Parameters.Add(NVarCharParameter("@newRoot", newRoot.GuidValue));
            command.Parameters.Add(NVarCharParameter("@oldRoot", oldRoot.GuidValue));
            return command;
        }

        /// <summary>
        /// Builds the sql needed to store any updates made to a generic attribute.
        /// </summary>
        /// <param name="dataStructureObject"></param>
        /// <returns></returns>
        internal static SqlCommand STOREUPDATEDGENERICATTRIBUTE(DataStructureObject dataStructureObject)
        {
            // The branch tests GenericAttribute, while the stored text comes from
            // GetGenericAttribute. The NULL branch writes NULL into the SQL text and needs only
            // the GUID parameter.
            SqlCommand cmd = new SqlCommand();

            // If Modified is null, it might mean that generic attribute should be null.
            if (dataStructureObject.GenericAttribute == null)
            {
                cmd.CommandText = "UPDATE [" + constructTableName(TABLENAME_OBJECTS, dataStructureObject.Owner) + "] SET genericAttr = NULL WHERE GUID = @dsoGuid";
                cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dataStructureObject.GuidValue));
            }
            else
            {
                cmd.CommandText = "UPDATE [" + constructTableName(TABLENAME_OBJECTS, dataStructureObject.Owner) + "] SET genericAttr = @genericAttr WHERE GUID = @dsoGuid";
                cmd.Parameters.Add(NVarCharParameter("@genericAttr", dataStructureObject.GetGenericAttribute));
                cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dataStructureObject.GuidValue));
            }
            return cmd;


        }
        internal static SqlCommand STOREUPDATEDGENERICATTRIBUTE(string dsoGuid, string genericAttr, string owner)
        {
            // Same two branches with plain strings. Writing NULL into the text and passing null
            // through NVarCharParameter both leave genericAttr NULL.
            SqlCommand cmd = new SqlCommand();

            // If Modified is null, it might mean that generic attribute should be null.
            if (genericAttr == null)
            {
                cmd.CommandText = "UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET genericAttr = NULL WHERE GUID = @dsoGuid";
                cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            }
            else
            {
                cmd.CommandText = "UPDATE [" + constructTableName(TABLENAME_OBJECTS, owner) + "] SET genericAttr = @genericAttr WHERE GUID = @dsoGuid";
                cmd.Parameters.Add(NVarCharParameter("@genericAttr", genericAttr));
                cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            }
            return cmd;
        }

        /// <summary>
        /// Stores an dataStructureObject to the specified structure. The structure is one of the four available keys
        /// </summary>
        /// <param name="structure">One of the four available structures Project, Fabrication, Process, Installation</param>
        /// <param name="objectGuid">Guid to the object that iss to be stored to the structure</param>
        /// <param name="parentGuid">The parent dataStructureObject to store the object below. Set to null to signal that it should be stored as root</param>
        /// <param name="lineage">The binary lineage for the object in the structure</param>
        /// <returns></returns>
        public static SqlCommand STOREOBJECTTOSTRUCTURE(string structure, string objectGuid, string parentGuid, string lineage, string owner)
        {

            SqlCommand cmd;
            // Both branches build the same INSERT. A null parentGuid is sent as SQL NULL, which
            // marks the row as a root that GETROOTFROMSPECIFIEDSTRUCTURE finds. Nothing here
            // checks that the parent exists, and a second insert of the same ObjectID fails once
            // ALTERSTRUCTURETABLE has added the primary key.
            if (parentGuid == null)
            {
                cmd = new SqlCommand("Insert [" + constructTableName(structure, owner) + "] (ParentID, ObjectID, Lineage) VALUES (@parentGuid, @objectGuid, @lineage);");
                cmd.Parameters.Add(NVarCharParameter("@parentGuid", null));
            }
            else
            {
                cmd = new SqlCommand("Insert [" + constructTableName(structure, owner) + "] (ParentID, ObjectID, Lineage) VALUES (@parentGuid, @objectGuid, @lineage);");
                cmd.Parameters.Add(NVarCharParameter("@parentGuid", parentGuid));
            }
            cmd.Parameters.Add(NVarCharParameter("@lineage", lineage));
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }


        /// <summary>
        /// Stores a propertyTable to the specified dataStructureObject. The object id must match the objectGuid or else no rows will be
        /// affected.
        /// </summary>
        /// <param name="pt">the propertytable to store</param>
        /// <param name="objectGuid">the guid of the DataStructureObject that the property table belongs to</param>
        /// <param name="dsoOwner">The owner of the DataStructureObject</param>
        /// <returns>A sql command storing the propertytable</returns>
        internal static SqlCommand STOREPROPERTYTABLE(PropertyTable pt, string objectGuid, string dsoOwner)
        {
            // Inserts under the caller-supplied pt.GUID, so storing the same table twice breaks
            // the primary key. Unlike STORENEWOBJECT, this method neither locks pt nor clears
            // RequiresStoringInDataBase.
            SqlCommand cmd = new SqlCommand("INSERT INTO [" + constructTableName(TABLENAME_PROPERTYTABLES, dsoOwner) + "] (GUID, PropertyTableName, ObjectReference, Value) VALUES (@guid, @tableName, @objectGUID, @bin);");
            cmd.Parameters.Add(NVarCharParameter("@guid", pt.GUID));
            cmd.Parameters.Add(NVarCharParameter("@tableName", pt.TableName));
            cmd.Parameters.Add(NVarCharParameter("@objectGUID", objectGuid));
            // If serialization throws, it is tried up to FILLFACTOR more times, so up to 11
            // attempts in all. The first success ends the loop, and if every retry fails, the
            // first exception is rethrown.
            try
            {
                cmd.Parameters.Add(BinaryParameter("@bin", pt));
            }
            catch (Exception ex)
            {
                bool success = false;
                for (int i = 0; i < FILLFACTOR; ++i)
                {
                    try
                    {
                        cmd.Parameters.Add(BinaryParameter("@bin", pt));
                        success = true;
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (!success)
                {
                    throw ex;
                }
            }

            return cmd;
        }
        /// <summary>
        /// Updates a propertyTable with the new value
        /// </summary>
        /// <param name="pt">The propertyTable to be updated</param>
        /// <param name="dsoOwner">The owner of the DataStructureObject</param>
        /// <returns>A sql command updating the propertytable</returns>
        internal static SqlCommand UPDATEPROPERTYTABLE(PropertyTable pt, string dsoOwner)
        {
            // Overwrites Value in the row whose GUID equals pt.GUID with newly serialized bytes,
            // and changes nothing when no row has that GUID.
            SqlCommand cmd = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_PROPERTYTABLES, dsoOwner) + "] SET Value = @bin WHERE GUID = @guid");
            // Same retry pattern as STOREPROPERTYTABLE; @guid is added only after @bin has been
            // built.
            try
            {
                cmd.Parameters.Add(BinaryParameter("@bin", pt));
            }
            catch (Exception ex)
            {
                bool success = false;
                for (int i = 0; i < FILLFACTOR; ++i)
                {
                    try
                    {
                        cmd.Parameters.Add(BinaryParameter("@bin", pt));
                        success = true;
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (!success)
                {
                    throw ex;
                }
            }
            cmd.Parameters.Add(NVarCharParameter("@guid", pt.GUID));
            return cmd;
        }

        public static SqlCommand UPDATEDATASTRUCTUREOBJECTTYPE(DataStructureObject dso)
        {
            // The enum value is stored as its integer in ObjectType, the column GETPROJECTROOT and
            // GETOBJECTS filter on.
            SqlCommand cmd = new SqlCommand("UPDATE [" + constructTableName(TABLENAME_OBJECTS, dso.Owner) + "] SET ObjectType = @newType WHERE GUID = @dsoGuid");
            cmd.Parameters.Add(IntParameter("@newType", (int)dso.DataStructureObjectType));
            cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dso.GuidValue));
            return cmd;
        }

        public static SqlCommand UPDATEPARENT(string dataStructureObjectGuid, string newParentID, string oldParentID, DRAVEVIO.PCM.Data.EnumTypes.DataStructureType dataStructureType, string newLineage, string newParentOwner, string oldParentOwner, string dsoOwner)
        {
            // Moves an object by deleting its row from the old owner's structure table and
            // inserting it into the new owner's table with the new parent and lineage, in one
            // batch. Equals is called on dataStructureObjectGuid, so it must not be null; when it
            // equals dsoOwner, a third statement sets ParentID in the dsoOwner table.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(dataStructureType.ToString(), oldParentOwner) + "] WHERE ObjectID = @dataStructureObjectGuid; ");
            cmd.CommandText += "INSERT INTO [" + constructTableName(dataStructureType.ToString(), newParentOwner) + "] (ParentID, ObjectID, Lineage) VALUES (@newParentID, @dataStructureObjectGuid, @lineage);";
            if (dataStructureObjectGuid.Equals(dsoOwner))
            {
                cmd.CommandText += "UPDATE [" + constructTableName(dataStructureType.ToString(), dsoOwner) + "] SET ParentID = @newParentID WHERE ObjectID = @dataStructureObjectGuid;";
            }
            cmd.Parameters.Add(NVarCharParameter("@newParentID", newParentID));
            cmd.Parameters.Add(NVarCharParameter("@dataStructureObjectGuid", dataStructureObjectGuid));
            cmd.Parameters.Add(NVarCharParameter("@lineage", newLineage));
            return cmd;
        }
        public static SqlCommand UPDATEPARENT(string dataStructureObjectGuid, string newParentID, EnumTypes.DataStructureType dataStructureType, string lineage, string newOwner, string oldOwner)
        {
            // Same delete-then-insert move as the longer overload, without the owner check.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(dataStructureType.ToString(), oldOwner) + "] WHERE ObjectID = @dataStructureObjectGuid; ");
            cmd.CommandText += "INSERT INTO [" + constructTableName(dataStructureType.ToString(), newOwner) + "] (ParentID, ObjectID, Lineage) VALUES (@newParentID, @dataStructureObjectGuid, @lineage);";
            cmd.Parameters.Add(NVarCharParameter("@newParentID", newParentID));
            cmd.Parameters.Add(NVarCharParameter("@dataStructureObjectGuid", dataStructureObjectGuid));
            cmd.Parameters.Add(NVarCharParameter("@lineage", lineage));
            return cmd;
        }


        #endregion

        #region Deleting...

        /// <summary>
        /// Deletes all proprty tables belonging to the specified dataStructureObject.
        /// </summary>
        /// <param name="objectGuid">Guid of the DataStructureObject</param>
        /// <param name="owner">The owner of the target table to delete the property tables from</param>
        /// <returns>A sql command capable of servering the above stated purpose</returns>
        public static SqlCommand DELETEPROPERTYTABLES(string objectGuid, string owner)
        {
            // Removes every property table of the object. It has to run before DELETEOBJECT,
            // because the foreign key blocks deleting an Objects row that still has property
            // tables.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE ObjectReference = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }
        /// <summary>
        /// Deletes the specified property table.
        /// </summary>
        /// <param name="tableName">The name of the propertytable</param>
        /// <param name="dsoGuid">Guid of the DataStructureObject owning the propertytable</param>
        /// <param name="owner">The owner of the target table to delete from</param>
        /// <returns>An sqlcommand capable of deleting the specified propertytable</returns>
        public static SqlCommand DELETEPROPERTYTABLE(string tableName, string dsoGuid, string owner)
        {
            // Deletes by name within one object, so a same-named table of another object is not
            // touched.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(TABLENAME_PROPERTYTABLES, owner) + "] WHERE PropertyTableName = @TableName AND ObjectReference = @dsoGuid");
            cmd.Parameters.Add(NVarCharParameter("@TableName", tableName));
            cmd.Parameters.Add(NVarCharParameter("@dsoGuid", dsoGuid));
            return cmd;
        }

        /// <summary>
        /// Delets the object from the specified structure. Query uses an index by filtering after the objectGuid which is indexed.
        /// </summary>
        /// <param name="objectGuid">The unique id of the object</param>
        /// <param name="structure">The structure table to delete it from</param>
        /// <returns></returns>
        public static SqlCommand DELETEOBJECTSTRUCTURE(string objectGuid, string structure, string owner)
        {
            // Removes only this object's row from one structure table; its children keep their
            // ParentID and Lineage values.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(structure, owner) + "] WHERE ObjectID = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }

        public static SqlCommand DELETEOBJECT(string objectGuid, string owner)
        {
            // Deletes the Objects row; this fails while PropertyTables rows still reference it.
            SqlCommand cmd = new SqlCommand("DELETE FROM [" + constructTableName(TABLENAME_OBJECTS, owner) + "] WHERE GUID = @objectGuid");
            cmd.Parameters.Add(NVarCharParameter("@objectGuid", objectGuid));
            return cmd;
        }
        #endregion

        #region Parameters

        /// <summary>
        /// Helper method for building Variable strings parameters.
        /// </summary>
        /// <param name="name">The name of the parameter including @</param>
        /// <param name="paramValue">The value that is to be wrapped in the parameter</param>
        /// <returns>A non null value SqlParameter object if paramValue isn't null other wise a SqlParameter with SqlNull</returns>
        private static SqlParameter NVarCharParameter(string name, string paramValue)
        {
            // No size is set, so SqlClient sizes the parameter from the value. A C# null is
            // replaced by SqlString.Null, because a SqlParameter whose Value is null is not sent
            // as a NULL value.
            SqlParameter parameter = new SqlParameter(name, SqlDbType.NVarChar);
            if (paramValue == null)
                parameter.Value = SqlString.Null;
            else
                parameter.Value = paramValue;
            return parameter;
        }

        /// <summary>
        /// Helper method for building Image parameters.
        /// </summary>
        /// <param name="name">The name of the parameter including @</param>
        /// <param name="paramValue">The value that is to be wrapped in the parameter</param>
        /// <returns>A non null value SqlParameter object if paramValue isn't null other wise a SqlParameter with SqlNull</returns>
        private static SqlParameter BinaryParameter(string name, object paramValue)
        {
            // Serializes a PropertyTable into bytes as a flat ArrayList: three header values
            // (RequiresStoringInDataBase, DefaultProperty, SpecModifiedOrderKey), then seven
            // values per property. A reader has to consume the same layout in the same order, so
            // adding, removing or reordering any list.Add changes the stored format.
            try
            {
                ArrayList list = new ArrayList();
                PropertyTable pt = null;
                SqlParameter parameter = new SqlParameter(name, SqlDbType.Image);
                if (paramValue == null)
                {
                    parameter.Value = SqlBinary.Null;
                }
                else
                {
                    pt = null;

                    list.Clear();
                    // paramValue must be a PropertyTable; any other type throws
                    // InvalidCastException, which the last catch rethrows.
                    pt = (PropertyTable)paramValue;
                    list.Add(pt.RequiresStoringInDataBase);
                    list.Add(pt.DefaultProperty);
                    list.Add(pt.SpecModifiedOrderKey);

                    foreach (PropertySpec spec in pt.Properties)
                    {
                        // In a table named General, the Caption property is skipped, so a General
                        // table with 5 properties stores 4 groups of seven values.
                        if (spec.Name == "Caption" && pt.TableName == "General")
                            // The "Caption" spec is removed since the pt.Caption is stored 
                            // in the objects_table under the column Caption.
                            continue;
                        list.Add(spec.Name);
                        list.Add(spec.ModifiedKey);
                        list.Add(spec.CheckSum);
                        list.Add(spec.PropertySpecValues.CurrentValue);
                        list.Add(spec.PropertySpecValues.DefaultValue);

                        // If currentvalue is null the property is no matter what a SimpleProperty
                        if (spec.PropertySpecValues.CurrentValue == null)
                            list.Add(spec.TypeName);
                        else
                            list.Add(null);

                        list.Add(spec.Owner);
                    }
                    // BinaryFormatter needs every value put in the list, including current and
                    // default values and Owner, to be serializable. A value that is not raises
                    // SerializationException, which is wrapped below with the table name, its
                    // owner's GUID and its object type.
                    MemoryStream stream = new MemoryStream();
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, list);
                    stream.Seek(0, SeekOrigin.Begin);
                    // ToArray copies the whole stream content, whatever the current position.
                    byte[] buffer = stream.ToArray();
                    parameter.Value = buffer;
                }
                return parameter;
            }
            catch (System.Runtime.Serialization.SerializationException serEx)
            {
                //PTR-1279, PTR-1284
                throw new Exception("DRAVEVIO.PCM.Data.Helpers.SqlCommandBuilder.BinaryParameter.SerializationException: Unable to serialize propertyTable to project database. PropertyTable.TableName: " + ((PropertyTable)paramValue).TableName + ", PropertyTable.Owner: " + ((PropertyTable)paramValue).Owner.GuidValue + ", type: " + ((PropertyTable)paramValue).Owner.DataStructureObjectType, serEx);
            }
            catch (Exception e)
            {
                // Exceptions other than SerializationException are rethrown without wrapping.
                throw e;
            }
        }
        /// <summary>
        /// Helper method for building integer parameters.
        /// </summary>
        /// <param name="name">The name of the parameter including @</param>
        /// <param name="paramValue">The value that is to be wrapped in the parameter</param>
        /// <returns>A non null value SqlParameter object if paramValue isn't null other wise a SqlParameter with SqlNull</returns>
        private static SqlParameter IntParameter(string name, object paramValue)
        {
            // paramValue is an object so that null can be passed. STORENEWOBJECT and
            // UPDATEDATASTRUCTUREOBJECTTYPE pass a boxed int from an enum cast.
            SqlParameter parameter = new SqlParameter(name, SqlDbType.Int);
            if (paramValue == null)
                parameter.Value = SqlInt32.Null;
            else
                parameter.Value = paramValue;
            return parameter;
        }

        /// <summary>
        /// Helper method for building Image parameters.
        /// </summary>
        /// <param name="name">The name of the parameter including @</param>
        /// <param name="paramValue">The value that is to be wrapped in the parameter</param>
        /// <returns>A non null value SqlParameter object if paramValue isn't null other wise a SqlParameter with SqlNull</returns>
        private static SqlParameter ImageParameter(string name, object paramValue)
        {
            // Stores the value exactly as given, without the serialization done by
            // BinaryParameter; null becomes SqlBinary.Null.
            SqlParameter parameter = new SqlParameter(name, SqlDbType.Image);
            if (paramValue == null)
                parameter.Value = SqlBinary.Null;
            else
                parameter.Value = paramValue;
            return parameter;
        }

        /// <summary>
        /// Helper method for building Date parameters.
        /// </summary>
        /// <param name="name">The name of the parameter including @</param>
        /// <param name="paramValue">The value that is to be wrapped in the parameter</param>
        /// <returns>A SqlParameter holding the date</returns>
        private static SqlParameter DateTimeParameter(string name, DateTime paramValue)
        {
            // DateTime is a value type, so there is no null case. SqlDbType.DateTime accepts only
            // years from 1753 on, so a default DateTime value fails when the command runs.
            SqlParameter parameter = new SqlParameter(name, SqlDbType.DateTime);
            parameter.Value = paramValue;
            return parameter;
        }

        /// <summary>
        /// Helper method for escaping a value placed inside a quoted sql string literal.
        /// </summary>
        /// <param name="value">The value to escape</param>
        /// <returns>The value with single quotes doubled, or null if value is null</returns>
        private static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the value inside one T-SQL string literal, so a'b
            // becomes a''b. Null passes through and adds nothing when concatenated.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Helper method for escaping a name placed inside a bracketed sql identifier.
        /// </summary>
        /// <param name="value">The name to escape</param>
        /// <returns>The name with closing brackets doubled, or null if value is null</returns>
        private static string EscapeIdentifier(string value)
        {
            // Inside [ ] only the closing bracket ends the name, so doubling it is enough: a]b
            // becomes a]]b.
            return value == null ? null : value.Replace("]", "]]");
        }

        /// <summary>
        /// Helper method for checking that a name can be used as a file name.
        /// </summary>
        /// <param name="name">The name to check</param>
        /// <param name="paramName">The name of the parameter holding the name</param>
        private static void CheckFileName(string name, string paramName)
        {
            // Uses the platform's invalid file name characters, which include path separators, so
            // a name like a\b is rejected before it reaches the shell rename.
            if (name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Name contains characters that are not valid in a file name.", paramName);
        }
        #endregion

        #region Public helper methods...
        /// <summary>
        /// Helper method for construction table names
        /// </summary>
        /// <param name="baseTableName"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        internal static string constructTableName(string baseTableName, string owner)
        {
            // Plain concatenation with no separator: Objects and _P give Objects_P. An empty or
            // null owner leaves the base name, which is how GETPROJECTROOT reaches the bare
            // Objects table.
            return baseTableName + owner;
        }

        #endregion

    }

}

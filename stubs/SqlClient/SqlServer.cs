// Stand-in for SQL Server itself, for the SqlClient stand-ins beside this file. Each server (this
// machine's name, "(local)", "." or "localhost", with an instance name) is a folder
// <data folder>/<machine>/<INSTANCE>; each database is one SQLite file there (<name>.mdf, with an
// empty <name>_log.ldf), listed in the server's master.mdf (sysdatabases, sysfiles, sysconfigures).
// The data folder is the environment variable DRAVEVIO_SQLDATA, else <TEMP>/DRAVEVIO_SQLDATA.
// T-SQL is translated statement by statement for SQLite; CREATE/DROP/ATTACH/DETACH DATABASE,
// extended properties, stored procedures (kept as their T-SQL text in sysprocedures), sp_configure
// and the "rename" of xp_cmdshell are done here on the files and the system tables.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    internal static class SqlServer
    {
        internal const string DATAFOLDERVARIABLE = "DRAVEVIO_SQLDATA";

        private static object masterLock = new object();

        internal class ResultSet
        {
            internal string[] Names;
            internal List<object[]> Rows = new List<object[]>();

            internal ResultSet(string[] names)
            {
                Names = names;
            }
        }

        /// <summary>
        /// NEWID() here returns an upper-case string, where SQL Server returns a uniqueidentifier
        /// value.
        /// </summary>
        [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class NewIdFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Guid.NewGuid().ToString().ToUpperInvariant();
            }
        }

        static SqlServer()
        {
            SqliteFunction.RegisterFunction(typeof(NewIdFunction));
        }

        internal static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(DATAFOLDERVARIABLE);
                if (folder == null || folder == "")
                {
                    string temp = Environment.GetEnvironmentVariable("TEMP");
                    folder = Path.Combine(temp == null || temp == "" ? Path.GetTempPath() : temp, DATAFOLDERVARIABLE);
                }
                return folder;
            }
        }

        /// <summary>The folder of a server on this machine; a server elsewhere cannot be reached (-1).</summary>
        internal static string GetServerFolder(string server)
        {
            string host = server == null ? "" : server.Trim();
            string instance = "MSSQLSERVER";
            int slash = host.IndexOf('\\');
            if (slash >= 0)
            {
                instance = host.Substring(slash + 1).Trim().ToUpperInvariant();
                host = host.Substring(0, slash).Trim();
            }
            if (host != "(local)" && host != "." && !host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                && !host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                throw new SqlException(-1, "A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server '" + server + "' was not found or was not accessible (only servers on this machine are).");
            }
            string folder = Path.Combine(Path.Combine(DataFolder, Environment.MachineName), instance);
            string master = Path.Combine(folder, "master.mdf");
            lock (masterLock)
            {
                // A master.mdf is built the first time a server is reached, where SQL Server has
                // one from installation; it is written under a temporary name and then moved into
                // place.
                if (!File.Exists(master))
                {
                    Directory.CreateDirectory(folder);
                    string file = master + "." + Guid.NewGuid().ToString("N");
                    using (SqliteConnection connection = Open(file))
                    {
                        RunSql(connection, "CREATE TABLE sysdatabases (name nvarchar(128) NOT NULL PRIMARY KEY COLLATE NOCASE, filename nvarchar(260))");
                        RunSql(connection, "CREATE TABLE sysfiles (name nvarchar(128), filename nvarchar(260))");
                        RunSql(connection, "CREATE TABLE sysconfigures (comment nvarchar(128) NOT NULL PRIMARY KEY COLLATE NOCASE, value int)");
                        RunSql(connection, "INSERT INTO sysdatabases (name, filename) VALUES ('master', ?)", master);
                        RunSql(connection, "INSERT INTO sysfiles (name, filename) VALUES ('master', ?)", master);
                        CreateSystemTables(connection);
                    }
                    File.Move(file, master);
                }
            }
            return folder;
        }

        /// <summary>Opens the file of a database of the server (4060 if the server has no such database).</summary>
        internal static SqliteConnection OpenDatabase(string serverFolder, string database)
        {
            string file;
            using (SqliteConnection master = Open(Path.Combine(serverFolder, "master.mdf")))
            {
                file = FileOf(master, database == null || database == "" ? "master" : database);
            }
            if (file == null || !File.Exists(file))
            {
                throw new SqlException(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
            }
            return Open(file);
        }

        private static SqliteConnection Open(string file)
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Version=3;Pooling=False");
            connection.Open();
            RunSql(connection, "PRAGMA busy_timeout = 60000");
            return connection;
        }

        private static void CreateSystemTables(SqliteConnection connection)
        {
            RunSql(connection, "CREATE TABLE sysprocedures (name nvarchar(128) NOT NULL PRIMARY KEY COLLATE NOCASE, parameters nvarchar(4000), body ntext)");
            RunSql(connection, "CREATE TABLE sysextendedproperties (name nvarchar(128) NOT NULL PRIMARY KEY COLLATE NOCASE, value nvarchar(4000))");
            RunSql(connection, "PRAGMA journal_mode = WAL");
        }

        private static string FileOf(SqliteConnection master, string database)
        {
            return Scalar(master, null, "SELECT filename FROM sysdatabases WHERE name = ?", database) as string;
        }

        private static int RunSql(SqliteConnection connection, string sql, params object[] values)
        {
            return NonQuery(connection, null, sql, values);
        }

        private static SqliteCommand NewCommand(SqliteConnection connection, SqliteTransaction transaction, string sql, object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = transaction;
            foreach (object value in values)
            {
                SqliteParameter parameter = new SqliteParameter();
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private static int NonQuery(SqliteConnection connection, SqliteTransaction transaction, string sql, params object[] values)
        {
            using (SqliteCommand command = NewCommand(connection, transaction, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static object Scalar(SqliteConnection connection, SqliteTransaction transaction, string sql, params object[] values)
        {
            using (SqliteCommand command = NewCommand(connection, transaction, sql, values))
            {
                return command.ExecuteScalar();
            }
        }

        private static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        /// <summary>Runs a T-SQL batch, or a stored procedure, and returns the result sets of its SELECTs.</summary>
        internal static List<ResultSet> Execute(SqlConnection connection, SqlTransaction transaction, string text, bool storedProcedure, Dictionary<string, object> parameters, out int rowsAffected)
        {
            Batch batch = new Batch(connection, transaction);
            if (storedProcedure)
            {
                batch.CallProcedure(text.Trim(), parameters);
            }
            else
            {
                batch.Run(text, parameters);
            }
            rowsAffected = batch.RowsAffected;
            return batch.Results;
        }

        private class Token
        {
            internal char Kind;     // w word, i quoted name, s string, p parameter, n number, o operator
            internal string Text;
            internal int End;
            internal bool Space;
        }

        private class Batch
        {
            private SqlConnection connection;
            private SqlTransaction transaction;
            internal List<ResultSet> Results = new List<ResultSet>();
            internal int RowsAffected = -1;

            internal Batch(SqlConnection connection, SqlTransaction transaction)
            {
                this.connection = connection;
                this.transaction = transaction;
            }

            internal void Run(string text, Dictionary<string, object> parameters)
            {
                List<Token> tokens = Tokenize(text);
                // A procedure is recognized only when CREATE PROCEDURE starts the batch, and its
                // T-SQL text is stored and run again on each call instead of being compiled.
                if (Word(tokens, 0) == "CREATE" && (Word(tokens, 1) == "PROCEDURE" || Word(tokens, 1) == "PROC"))
                {
                    CreateProcedure(text, tokens);
                    return;
                }
                List<Token> statement = new List<Token>();
                int depth = 0;
                foreach (Token token in tokens)
                {
                    if (token.Kind == 'o' && token.Text == ";" && depth == 0)
                    {
                        Statement(statement, parameters);
                        statement = new List<Token>();
                        continue;
                    }
                    // Statements are also split before each of these keywords at parenthesis depth
                    // 0, so an INSERT ... SELECT or a UNION without parentheses is cut in two,
                    // where SQL Server parses one statement.
                    if (depth == 0 && statement.Count > 0 && token.Kind == 'w'
                        && Array.IndexOf(new string[] { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "EXEC", "EXECUTE", "WAITFOR", "RECONFIGURE" }, token.Text.ToUpperInvariant()) >= 0)
                    {
                        Statement(statement, parameters);
                        statement = new List<Token>();
                    }
                    if (token.Kind == 'o' && token.Text == "(")
                        depth++;
                    if (token.Kind == 'o' && token.Text == ")")
                        depth--;
                    statement.Add(token);
                }
                Statement(statement, parameters);
            }

            internal void CallProcedure(string name, Dictionary<string, object> parameters)
            {
                string declared = null;
                string body = null;
                using (SqliteCommand command = NewCommand(connection.Sqlite, Transaction, "SELECT parameters, body FROM sysprocedures WHERE name = ?", new object[] { name }))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        declared = reader.GetString(0);
                        body = reader.GetString(1);
                    }
                }
                if (body == null)
                    throw new SqlException(2812, "Could not find stored procedure '" + name + "'.");
                Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string parameter in declared.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only parameter names are kept, so a declared default value is not used:
                    // every declared parameter must be passed, where SQL Server would fall back to
                    // the default.
                    if (!parameters.ContainsKey(parameter))
                        throw new SqlException(201, "Procedure or function '" + name + "' expects parameter '" + parameter + "', which was not supplied.");
                    values[parameter] = parameters[parameter];
                }
                Run(body, values);
            }

            private void CreateProcedure(string text, List<Token> tokens)
            {
                List<string> parameters = new List<string>();
                int i = 3;
                for (; i < tokens.Count && Word(tokens, i) != "AS"; i++)
                {
                    if (tokens[i].Kind == 'p')
                        parameters.Add(tokens[i].Text);
                }
                if (i >= tokens.Count)
                    throw new SqlException(102, "Incorrect syntax near '" + tokens[tokens.Count - 1].Text + "'.");
                try
                {
                    NonQuery(connection.Sqlite, Transaction, "INSERT INTO sysprocedures (name, parameters, body) VALUES (?, ?, ?)", tokens[2].Text, string.Join(",", parameters.ToArray()), text.Substring(tokens[i].End));
                }
                catch (SqliteException)
                {
                    throw new SqlException(2714, "There is already an object named '" + tokens[2].Text + "' in the database.");
                }
            }

            private void Statement(List<Token> s, Dictionary<string, object> parameters)
            {
                if (s.Count == 0)
                    return;
                // RECONFIGURE does nothing here, and WAITFOR always sleeps for the span given by
                // its third token, so WAITFOR TIME is taken as a delay rather than a time of day.
                string first = Word(s, 0);
                string second = Word(s, 1);
                if (first == "EXEC" || first == "EXECUTE")
                    Exec(s, 1, parameters);
                else if (first.StartsWith("SP_") || first.StartsWith("XP_"))
                    Exec(s, 0, parameters);
                else if (first == "RECONFIGURE")
                    return;
                else if (first == "WAITFOR")
                    Thread.Sleep(TimeSpan.Parse((string)Value(s[2], parameters)));
                else if (first == "CREATE" && second == "DATABASE")
                    CreateDatabase(s[2].Text);
                else if (first == "ALTER" && second == "DATABASE")
                {
                    // ALTER DATABASE only checks that the database exists; none of its options are
                    // applied.
                    if (FileOf(s[2].Text) == null)
                        throw new SqlException(5011, "User does not have permission to alter database '" + s[2].Text + "', the database does not exist, or the database is not in a state that allows access checks.");
                }
                else if (first == "DROP" && second == "DATABASE")
                    DropDatabase(s[2].Text);
                else if (first == "DROP" && (second == "PROCEDURE" || second == "PROC"))
                    DropProcedures(s);
                else if (first == "ALTER" && second == "TABLE" && Word(s, 4) == "CONSTRAINT")
                {
                    // SQLite cannot add constraints to a table: a primary key becomes a unique index, a foreign key is not kept.
                    if (Word(s, 6) == "PRIMARY")
                    {
                        int open = s.FindIndex(delegate(Token t) { return t.Text == "("; });
                        int close = s.FindIndex(delegate(Token t) { return t.Text == ")"; });
                        List<Token> index = Tokenize("CREATE UNIQUE INDEX " + Quote(s[5].Text) + " ON " + Quote(s[2].Text));
                        index.AddRange(s.GetRange(open, close - open + 1));
                        Sqlite(index, parameters);
                    }
                }
                else
                    Sqlite(s, parameters);
            }

            /// <summary>Translates a statement to SQLite and runs it.</summary>
            private void Sqlite(List<Token> s, Dictionary<string, object> parameters)
            {
                StringBuilder sql = new StringBuilder();
                List<object> values = new List<object>();
                string first = Word(s, 0);
                for (int i = 0; i < s.Count; i++)
                {
                    Token t = s[i];
                    string word = t.Kind == 'w' ? t.Text.ToUpperInvariant() : null;
                    if (t.Space && sql.Length > 0)
                        sql.Append(' ');
                    // A master.. prefix is dropped, so the name is looked up in the current
                    // database file, and sysobjects lists only user tables, as type 'U', where SQL
                    // Server also lists views, procedures and other objects.
                    if (t.Text == "::" && Word(s, i + 1) == "FN_LISTEXTENDEDPROPERTY")
                    {
                        // ::FN_LISTEXTENDEDPROPERTY(name, null, ...): the database's extended properties of that name (all if null)
                        string name = Render(s[i + 3], parameters, values);
                        sql.Append("(SELECT NULL AS objtype, NULL AS objname, name, value FROM sysextendedproperties WHERE " + name + " IS NULL OR name = " + Render(s[i + 3], parameters, values) + ")");
                        while (s[i].Text != ")")
                            i++;
                    }
                    else if (word == "MASTER" && i + 2 < s.Count && s[i + 1].Text == "." && s[i + 2].Text == ".")
                        i += 2;
                    else if (word == "SYSOBJECTS")
                        sql.Append("(SELECT name, 'U' AS type FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sys%' AND name NOT LIKE 'sqlite%')");
                    else if (first == "UPDATE" && i > 2 && (t.Kind == 'w' || t.Kind == 'i') && t.Text.Equals(s[1].Text, StringComparison.OrdinalIgnoreCase) && i + 1 < s.Count && s[i + 1].Text == ".")
                        i++;
                    else if (word == "WITH" && Word(s, i + 1) == "FILLFACTOR")
                        i += 3;
                    else if (word == "CLUSTERED" || word == "NONCLUSTERED")
                        continue;
                    else if (word == "INSERT" && Word(s, i + 1) != "INTO")
                        sql.Append("INSERT INTO");
                    else
                        sql.Append(Render(t, parameters, values));
                }
                try
                {
                    using (SqliteCommand command = NewCommand(connection.Sqlite, Transaction, sql.ToString(), values.ToArray()))
                    {
                        if (first != "SELECT")
                        {
                            RowsAffected = Math.Max(RowsAffected, 0) + command.ExecuteNonQuery();
                            return;
                        }
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            string[] names = new string[reader.FieldCount];
                            for (int i = 0; i < names.Length; i++)
                                names[i] = reader.GetName(i);
                            ResultSet resultSet = new ResultSet(names);
                            while (reader.Read())
                            {
                                object[] row = new object[names.Length];
                                for (int i = 0; i < names.Length; i++)
                                {
                                    // Any long in the Int32 range is narrowed, so bigint values
                                    // that SQL Server would return as Int64 may come back as Int32
                                    // here.
                                    row[i] = reader.GetValue(i);
                                    // int columns and COUNT(*) come back as Int32, as from SQL Server
                                    if (row[i] is long && (long)row[i] >= int.MinValue && (long)row[i] <= int.MaxValue)
                                        row[i] = (int)(long)row[i];
                                }
                                resultSet.Rows.Add(row);
                            }
                            Results.Add(resultSet);
                        }
                    }
                }
                catch (SqliteException e)
                {
                    string message = e.Message.Replace("\n", ": ");
                    int number = 50000;
                    if (e.ErrorCode == SQLiteErrorCode.Busy || e.ErrorCode == SQLiteErrorCode.Locked)
                        number = 1205;
                    else if (message.Contains("no such table"))
                        number = first == "DROP" ? 3701 : 208;
                    else if (message.Contains("no such column"))
                        number = 207;
                    else if (message.Contains("syntax error"))
                        number = 102;
                    else if (message.Contains("UNIQUE constraint"))
                        number = 2627;
                    else if (message.Contains("already exists"))
                        number = 2714;
                    throw new SqlException(number, message + " [" + sql + "]", e);
                }
            }

            private string Render(Token t, Dictionary<string, object> parameters, List<object> values)
            {
                switch (t.Kind)
                {
                    case 'i':
                        return Quote(t.Text);
                    case 's':
                        return "'" + t.Text.Replace("'", "''") + "'";
                    case 'p':
                        values.Add(Value(t, parameters));
                        return "?";
                    default:
                        // '+' always becomes SQLite's '||', so numeric addition written with +
                        // turns into string concatenation, unlike in SQL Server.
                        return t.Text == "+" ? "||" : t.Text;
                }
            }

            private void Exec(List<Token> s, int at, Dictionary<string, object> parameters)
            {
                string name = s[at].Text;
                List<object> args = new List<object>();
                for (int i = at + 1; i < s.Count; i++)
                {
                    if (s[i].Text != ",")
                        args.Add(Value(s[i], parameters));
                }
                // Only these system procedures are known; EXEC of a procedure made with CREATE
                // PROCEDURE gives error 2812 here, though Execute with storedProcedure set runs it
                // through CallProcedure.
                switch (name.ToLowerInvariant())
                {
                    case "sp_attach_db":
                        // Only the first file is attached; the log file and any further files are
                        // ignored.
                        AttachDatabase((string)args[0], LocalPath((string)args[1]));
                        break;
                    case "sp_detach_db":
                        DetachDatabase((string)args[0]);
                        break;
                    case "sp_addextendedproperty":
                        try
                        {
                            // The level arguments are ignored, so extended properties belong to
                            // the whole database and fn_listextendedproperty reports them with
                            // null objtype and objname.
                            NonQuery(connection.Sqlite, Transaction, "INSERT INTO sysextendedproperties (name, value) VALUES (?, ?)", args[0], args[1]);
                        }
                        catch (SqliteException)
                        {
                            throw new SqlException(15233, "Property cannot be added. Property '" + args[0] + "' already exists for 'object specified'.");
                        }
                        break;
                    case "sp_configure":
                        using (SqliteConnection master = Master())
                        {
                            // The value takes effect at once, without RECONFIGURE, and without
                            // 'show advanced options' being set first as SQL Server requires for
                            // xp_cmdshell.
                            RunSql(master, "INSERT OR REPLACE INTO sysconfigures (comment, value) VALUES (?, ?)", args[0], args[1]);
                        }
                        break;
                    case "xp_cmdshell":
                        CmdShell((string)args[0]);
                        break;
                    default:
                        throw new SqlException(2812, "Could not find stored procedure '" + name + "'.");
                }
            }

            private object Value(Token t, Dictionary<string, object> parameters)
            {
                if (t.Kind == 's')
                    return t.Text;
                if (t.Kind == 'n')
                    return long.Parse(t.Text);
                if (t.Kind == 'p')
                {
                    object value;
                    if (!parameters.TryGetValue(t.Text, out value))
                        throw new SqlException(137, "Must declare the scalar variable \"" + t.Text + "\".");
                    return value == null || (value is INullable && ((INullable)value).IsNull) ? DBNull.Value : value;
                }
                return t.Kind == 'w' && t.Text.ToUpperInvariant() == "NULL" ? null : t.Text;
            }

            private SqliteTransaction Transaction
            {
                get { return transaction == null ? null : transaction.Sqlite; }
            }

            private SqliteConnection Master()
            {
                return Open(Path.Combine(connection.ServerFolder, "master.mdf"));
            }

            private string FileOf(string database)
            {
                using (SqliteConnection master = Master())
                {
                    return SqlServer.FileOf(master, database);
                }
            }

            private void CreateDatabase(string name)
            {
                using (SqliteConnection master = Master())
                {
                    if (SqlServer.FileOf(master, name) != null)
                        throw new SqlException(1801, "Database '" + name + "' already exists. Choose a different database name.");
                    string file = Path.Combine(connection.ServerFolder, name + ".mdf");
                    if (File.Exists(file))
                        throw new SqlException(5170, "Cannot create file '" + file + "' because it already exists. Change the file path or the file name, and retry the operation.");
                    using (SqliteConnection database = Open(file))
                    {
                        CreateSystemTables(database);
                    }
                    File.WriteAllBytes(Path.Combine(connection.ServerFolder, name + "_log.ldf"), new byte[0]);
                    RunSql(master, "INSERT INTO sysdatabases (name, filename) VALUES (?, ?)", name, file);
                }
            }

            private void DropDatabase(string name)
            {
                using (SqliteConnection master = Master())
                {
                    string file = SqlServer.FileOf(master, name);
                    if (file == null)
                        throw new SqlException(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
                    RunSql(master, "DELETE FROM sysdatabases WHERE name = ?", name);
                    foreach (string path in new string[] { file, file + "-wal", file + "-shm", file.Substring(0, file.Length - 4) + "_log.ldf" })
                    {
                        File.Delete(path);
                    }
                }
            }

            private void AttachDatabase(string name, string file)
            {
                using (SqliteConnection master = Master())
                {
                    if (SqlServer.FileOf(master, name) != null)
                        throw new SqlException(1801, "Database '" + name + "' already exists. Choose a different database name.");
                    if (!File.Exists(file))
                        throw new SqlException(5120, "Unable to open the physical file \"" + file + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
                    RunSql(master, "INSERT INTO sysdatabases (name, filename) VALUES (?, ?)", name, Path.GetFullPath(file));
                }
            }

            private void DetachDatabase(string name)
            {
                using (SqliteConnection master = Master())
                {
                    string file = SqlServer.FileOf(master, name);
                    if (file == null)
                        throw new SqlException(15010, "The database '" + name + "' does not exist. Supply a valid database name. To see available databases, use sys.databases.");
                    using (SqliteConnection database = Open(file))
                    {
                        RunSql(database, "PRAGMA wal_checkpoint(TRUNCATE)");
                    }
                    RunSql(master, "DELETE FROM sysdatabases WHERE name = ?", name);
                }
            }

            /// <summary>xp_cmdshell (only when enabled by sp_configure): runs "rename "file" "newname"".</summary>
            private void CmdShell(string commandLine)
            {
                using (SqliteConnection master = Master())
                {
                    object enabled = Scalar(master, null, "SELECT value FROM sysconfigures WHERE comment = 'xp_cmdshell'");
                    if (enabled == null || Convert.ToInt64(enabled) != 1)
                        throw new SqlException(15281, "SQL Server blocked access to procedure 'sys.xp_cmdshell' of component 'xp_cmdshell' because this component is turned off as part of the security configuration for this server. A system administrator can enable the use of 'xp_cmdshell' by using sp_configure.");
                }
                // Nothing is run through a shell: only a rename command is acted on, any other
                // command line does nothing, and no output rows are returned.
                string[] words = commandLine.Split('"');
                if (words.Length >= 4 && words[0].Trim().Equals("rename", StringComparison.OrdinalIgnoreCase))
                {
                    string file = LocalPath(words[1]);
                    string target = Path.Combine(Path.GetDirectoryName(file), words[3]);
                    // as in cmd.exe, a rename that fails only sets the exit code
                    if (File.Exists(file) && !File.Exists(target))
                        File.Move(file, target);
                }
            }

            private void DropProcedures(List<Token> s)
            {
                List<string> missing = new List<string>();
                for (int i = 2; i < s.Count; i++)
                {
                    if (s[i].Text == ",")
                        continue;
                    if (NonQuery(connection.Sqlite, Transaction, "DELETE FROM sysprocedures WHERE name = ?", s[i].Text) == 0)
                        missing.Add(s[i].Text);
                }
                if (missing.Count > 0)
                    throw new SqlException(3701, "Cannot drop the procedure '" + missing[0] + "', because it does not exist or you do not have permission.");
            }
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string Word(List<Token> tokens, int index)
        {
            return index < tokens.Count && tokens[index].Kind == 'w' ? tokens[index].Text.ToUpperInvariant() : "";
        }

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            bool space = false;
            while (i < sql.Length)
            {
                char c = sql[i];
                char next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                if (char.IsWhiteSpace(c))
                {
                    space = true;
                    i++;
                    continue;
                }
                Token token = new Token();
                token.Space = space;
                space = false;
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    StringBuilder name = new StringBuilder();
                    for (i++; i < sql.Length; i++)
                    {
                        if (sql[i] == close && (i + 1 >= sql.Length || sql[i + 1] != close))
                            break;
                        if (sql[i] == close)
                            i++;
                        name.Append(sql[i]);
                    }
                    i++;
                    token.Kind = 'i';
                    token.Text = name.ToString();
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && next == '\''))
                {
                    StringBuilder text = new StringBuilder();
                    for (i += c == '\'' ? 1 : 2; i < sql.Length; i++)
                    {
                        if (sql[i] == '\'' && (i + 1 >= sql.Length || sql[i + 1] != '\''))
                            break;
                        if (sql[i] == '\'')
                            i++;
                        text.Append(sql[i]);
                    }
                    i++;
                    token.Kind = 's';
                    token.Text = text.ToString();
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#' || char.IsDigit(c))
                {
                    int start = i;
                    for (i++; i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$' || sql[i] == '#' || sql[i] == '@' || (char.IsDigit(c) && sql[i] == '.')); i++)
                    {
                    }
                    token.Kind = c == '@' ? 'p' : char.IsDigit(c) ? 'n' : 'w';
                    token.Text = sql.Substring(start, i - start);
                }
                else
                {
                    int length = (c == ':' && next == ':') || (c == '|' && next == '|') || ((c == '<' || c == '>' || c == '!') && next == '=') || (c == '<' && next == '>') ? 2 : 1;
                    token.Kind = 'o';
                    token.Text = sql.Substring(i, length);
                    i += length;
                }
                token.End = i;
                tokens.Add(token);
            }
            return tokens;
        }
    }
}

using Matcha.BackgroundService;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static SQLite.SQLite3;

namespace MyPower
{
    public class TodoItemDatabase
    {
        /// <summary>
        /// Lazy's default thread-safe mode builds the connection once, on the first read of
        /// Database, even when several threads ask at the same time; every later read returns that
        /// same connection.
        /// </summary>
        private static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            // The final true is sqlite-net's storeDateTimeAsTicks, so DateTime properties are
            // stored as tick counts; the Create flag lets the file be made on first run.
            var connection = new SQLiteAsyncConnection(Constants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
            // The app's SQL writes some string literals in double quotes (""): SQLite's legacy
            // reading of them (SQLITE_DBCONFIG_DQS_DML) is switched on, as its default build has it.
            SQLitePCL.raw.sqlite3_db_config(connection.GetConnection().Handle, 1013, 1, out _);
            return connection;
        });

        private static SQLiteAsyncConnection Database
        {
            get
            {
                return lazyInitializer.Value;
            }
        }

        /// <summary>
        /// This flag is static, so it is shared across instances. It turns true only when a
        /// CreateTablesAsync call runs; if every mapping is already present it stays false, and the
        /// checks repeat on the next construction.
        /// </summary>
        static bool initialized = false;


        public TodoItemDatabase()
        {
            // The tables exist before the first query runs.
            InitializeAsync();
        }
        
        /// <summary>
        /// Synchronous despite its name: each missing table is created with CreateTablesAsync and
        /// waited on before the next check. The test looks for a mapping whose type name matches.
        /// Creating a table registers its mapping on the connection, so a later check in the same
        /// process skips it.
        /// </summary>
        public void InitializeAsync()
        {
            if (!initialized)
            {
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(TodoItem).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(TodoItem)).Wait();
                    initialized = true;
                }
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(M2TaskActivityMember).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(M2TaskActivityMember)).Wait();
                    initialized = true;
                }
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(M2TaskActivity).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(M2TaskActivity)).Wait();
                    initialized = true;
                }
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(M2TaskPropertyValue).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(M2TaskPropertyValue)).Wait();
                    initialized = true;
                }
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(M2MobileInfo).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(M2MobileInfo)).Wait();
                    initialized = true;
                }
                if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(PaymentDocuments).Name))
                {
                    Database.CreateTablesAsync(CreateFlags.None, typeof(PaymentDocuments)).Wait();
                    initialized = true;
                }
            }
        }

        public Task<List<TodoItem>> GetItemsNotDoneAsync()
        {
            return Database.QueryAsync<TodoItem>("SELECT * FROM [TodoItem] WHERE [Done] = 0");
        }

        public Task<TodoItem> GetItemAsync(int id)
        {
            // FirstOrDefaultAsync resolves to null when no row has that ID.
            return Database.Table<TodoItem>().Where(i => i.ID == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// ID 0 is treated as a new item and inserted. Any other ID updates the row with that
        /// primary key, so that row must already exist for the update to change anything.
        /// </summary>
        public Task<int> SaveItemAsync(TodoItem item)
        {
            if (item != null)
            {
                if (item.ID != 0)
                {
                    return Database.UpdateAsync(item);
                }
                else
                {
                    return Database.InsertAsync(item);
                }
            }
            else
            {
                return Database.InsertAsync(item);
            }
        }

        public Task<int> DeleteItemAsync(TodoItem item)
        {
            return Database.DeleteAsync(item);
        }

        /// <summary>
        /// Runs whatever SQL it is given and maps the result rows to M2MobileInfo; for a statement
        /// that returns no rows, such as an INSERT, the list comes back empty.
        /// </summary>
        public Task<List<M2MobileInfo>> sqlCommandInsertM2MobileInfo(string sql)
        {
            return Database.QueryAsync<M2MobileInfo>(sql);
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo()
        {
            return Database.QueryAsync<M2MobileInfo>("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('22')");
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo_DeviceRegistration()
        {
            return Database.QueryAsync<M2MobileInfo>("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1','2','3')");
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo_VerifywithOTP()
        {
            return Database.QueryAsync<M2MobileInfo>("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('1001')");
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo_CreatePasscode()
        {
            return Database.QueryAsync<M2MobileInfo>("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('100','101')");
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo_TouchID()
        {
            return Database.QueryAsync<M2MobileInfo>("SELECT * FROM [M2MobileInfo] WHERE InfoTypeID in ('20')");
        }

        public Task<List<M2MobileInfo>> sqlCommandCheckRowM2MobileInfo_Passcode()
        {
            // Selects only InfoDetails, so every other property of the returned M2MobileInfo
            // objects keeps its default value.
            return Database.QueryAsync<M2MobileInfo>("SELECT InfoDetails FROM [M2MobileInfo] WHERE InfoTypeID in ('101')");
        }
        
        public Task<List<M2MobileInfo>> GetItemsPassCode()
        {
            // Reads the whole M2MobileInfo table with no filter.
            return Database.Table<M2MobileInfo>().ToListAsync();
        }


        /// <summary>
        /// Like sqlCommandInsertM2MobileInfo, this runs any SQL despite its name; here the rows are
        /// mapped to M2TaskPropertyValue.
        /// </summary>
        public Task<List<M2TaskPropertyValue>> sqlCommandInsertM2TaskPropertyValue(string sql)
        {
            return Database.QueryAsync<M2TaskPropertyValue>(sql);
        }

        public Task<List<M2TaskPropertyValue>> sqlCommandCheckRowM2TaskPropertyValue()
        {
            return Database.QueryAsync<M2TaskPropertyValue>("SELECT * FROM [M2TaskPropertyValue]");
        }

        public Task<List<M2TaskPropertyValue>> GetItemsAsyncM2TaskPropertyValue()
        {
            return Database.Table<M2TaskPropertyValue>().ToListAsync();
        }

        public Task<List<M2TaskPropertyValue>> GetItemsNotDoneAsyncM2TaskPropertyValue()
        {
            return Database.QueryAsync<M2TaskPropertyValue>("SELECT * FROM [M2TaskPropertyValue] where [UpdateConnectID] = 0");
        }

        public Task<List<M2TaskPropertyValue>> sqlCommandAsyncM2TaskPropertyValue(String as_sql)
        {
            var lr_result = Database.QueryAsync<M2TaskPropertyValue>(as_sql);
            return lr_result;
        }

        /// <summary>
        /// Looks up by ItmNo and resolves to null when no row matches.
        /// </summary>
        public Task<M2TaskPropertyValue> GetItemAsyncM2TaskPropertyValue(int id)
        {
            return Database.Table<M2TaskPropertyValue>().Where(i => i.ItmNo == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Follows the same rule as SaveItemAsync, with ItmNo as the key: 0 inserts, and any other
        /// value updates that row.
        /// </summary>
        public Task<int> SaveItemAsyncM2TaskPropertyValue(M2TaskPropertyValue item)
        {
            if (item != null)
            {
                if (item.ItmNo != 0)
                {
                    return Database.UpdateAsync(item);
                }
                else
                {
                    return Database.InsertAsync(item);
                }
            }
            else
            {
                return Database.InsertAsync(item);
            }
        }

        public Task<int> DeleteItemAsyncM2TaskPropertyValue(M2TaskPropertyValue item)
        {
            return Database.DeleteAsync(item);
        }

        /// <summary>
        /// Each sqlCommand method from here down passes caller SQL straight to QueryAsync and
        /// differs only in the row type. sqlite-net matches result columns to that type's
        /// properties by name, and columns without a matching property are dropped.
        /// </summary>
        public Task<List<M2MobileInfo>> sqlCommandM2MobileInfo(string sql)
        {
            return Database.QueryAsync<M2MobileInfo>(sql);
        }

        public Task<List<M2TaskActivityMember>> sqlCommandM2TaskActivityMember(string sql)
        {
            return Database.QueryAsync<M2TaskActivityMember>(sql);
        }

        /// <summary>
        /// ListDocuments, ListDocumentsMonths and TmpSelect only shape query results here;
        /// InitializeAsync creates no table for them.
        /// </summary>
        public Task<List<ListDocuments>> sqlCommandDocumentsPath(string sql)
        {
            return Database.QueryAsync<ListDocuments>(sql);
        }

        public Task<List<ListDocumentsMonths>> sqlCommandDocumentsPathMonths(string sql)
        {
            return Database.QueryAsync<ListDocumentsMonths>(sql);
        }

        public Task<List<M2TaskActivity>> sqlCommandM2TaskActivity(string sql)
        {
            return Database.QueryAsync<M2TaskActivity>(sql);
        }

        public Task<List<PaymentDocuments>> sqlCommandPaymentDocuments(string sql)
        {
            return Database.QueryAsync<PaymentDocuments>(sql);
        }

        public Task<List<M2TaskPropertyValue>> sqlCommandM2TaskPropertyValue(string sql)
        {
            return Database.QueryAsync<M2TaskPropertyValue>(sql);
        }

        public Task<List<TmpSelect>> sqlCommandTmpSelect(string sql)
        {
            return Database.QueryAsync<TmpSelect>(sql);
        }

    }
}

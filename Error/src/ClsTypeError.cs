/*
 * Loads the error catalogue from the T_Error table of the local SQLite file _db.s3db into an
 * in-memory Hashtable the first time Instancia is called, then serves descriptions from it. The
 * single instance is kept for the life of the process even if loading failed, so the table is read
 * at most once and later edits to T_Error are not seen. ErrorDesc goes through Instancia, so
 * callers need no setup call first.
 */
using System;
using System.Collections;
using System.Data.SQLite;

namespace Error
{
    public class ClsTypeError
    {
        private static ClsTypeError _objErrores;
        private static readonly object _objBloqueo = new object();
        private readonly Hashtable _arrErrores = new Hashtable();

        private ClsTypeError()
        {
            try
            {
                using (var objConn = new SQLiteConnection { ConnectionString = @"Data Source=_db.s3db;Version=3;" })
                {
                    objConn.Open();

                    using var sqlComm = objConn.CreateCommand();
                    sqlComm.CommandText = "SELECT ErrorCodigo, ErrorDesc FROM T_Error";
                    using (var sqlReader = sqlComm.ExecuteReader())
                        while (sqlReader.Read())
                        {
                            // Keys are boxed Int64 values, and a Hashtable only matches them with
                            // a boxed long, which ErrorDesc's long parameter ensures.
                            var id = sqlReader.GetInt64(0);
                            var desc = sqlReader.GetString(1);
                            // A repeated ErrorCodigo makes Add throw; the empty catch then ends
                            // loading at that row, keeping only the rows read before it.
                            _arrErrores.Add(id, desc);
                        }
                    sqlComm.Dispose();
                    objConn.Close();
                }
            }
            catch
            {
            }
        }

        public Hashtable ArrErrores {
            get { return _arrErrores; }
        }

        public static ClsTypeError Instancia()
        {
            // Synchronized, so two threads on first use share the one instance built.
            lock (_objBloqueo)
            {
                return _objErrores ?? (_objErrores = new ClsTypeError());
            }
        }

        public static string ErrorDesc(long intErrorId)
        {
            // The description loaded from T_Error for that code, or the generic text when there is none.
            var desc = Instancia().ArrErrores[intErrorId] as string;
            return desc ?? "Error no definido";
        }
    }
}

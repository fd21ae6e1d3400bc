/*
 * Checks the Error library's error log and error catalogue against the SQLite file _db.s3db in the
 * test output folder. The first test logs a row marked by a new GUID and reads it back; the second
 * puts an entry into T_Error and reads it through ClsTypeError.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Error;
using Xunit;

namespace Tests.Error
{
    public class ErrorTests
    {
        /// <summary>
        /// A static constructor runs once, before any test in the class touches the database.
        /// </summary>
        static ErrorTests()
        {
            // The library opens _db.s3db by a relative name, so the tests run where the build copied it.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Runs one statement on the same database and returns the first column of the first row.
        /// </summary>
        static object Scalar(string sql)
        {
            using (var conn = new SQLiteConnection("Data Source=_db.s3db;Version=3;"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ClsErrorStoresOneRowWithQuotesRemovedAndNullSourceAsEmpty()
        {
            // A unique mark, so the query finds only this test's row however many rows earlier
            // runs left.
            var marca = Guid.NewGuid().ToString("N");
            // The constructor alone writes the row; the object is not kept.
            new clsError(null, 17, "it's " + marca, "o'k");

            using (var conn = new SQLiteConnection("Data Source=_db.s3db;Version=3;"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT LogFuente, CodigoError, LogDesc, LogDesc2, LogFecha FROM T_LogErrores WHERE LogDesc = @desc";
                // The stored text has its apostrophe dropped, "it's" becoming "its".
                cmd.Parameters.AddWithValue("@desc", "its " + marca);
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // A null source is stored as an empty string.
                    Assert.Equal("", r.GetString(0));
                    Assert.Equal(17L, r.GetInt64(1));
                    Assert.Equal("ok", r.GetString(3));
                    // The date is filled in by the library, so only its presence is checked.
                    Assert.False(string.IsNullOrEmpty(r.GetString(4)));
                    Assert.False(r.Read());
                }
            }
        }

        [Fact]
        public void ClsTypeErrorLoadsCatalogueAndDescribesCodes()
        {
            // INSERT OR REPLACE keeps the test repeatable on a database that kept the row from an
            // earlier run.
            Scalar("INSERT OR REPLACE INTO T_Error (ErrorCodigo, ErrorDesc) VALUES (9001, 'Tarjeta no encontrada')");

            Assert.Equal("Tarjeta no encontrada", ClsTypeError.Instancia().ArrErrores[9001L]);
            Assert.Equal("Tarjeta no encontrada", ClsTypeError.ErrorDesc(9001));
            // A code not in the catalogue gets this fixed text.
            Assert.Equal("Error no definido", ClsTypeError.ErrorDesc(9002));
        }
    }
}

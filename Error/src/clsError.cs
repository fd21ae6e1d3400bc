/*
 * Writes an error to the T_LogErrores table of the local SQLite file _db.s3db as soon as a
 * clsError is constructed, and keeps its values as properties. The constructor copies its
 * arguments, strips single quotes from both descriptions, and calls GuardarBbdd last, so the
 * stored row holds the cleaned text. A database failure is swallowed, so construction never fails
 * because of storage.
 */
using System;
using System.Data.SQLite;

namespace Error
{
    public class clsError
    {
        public clsError(string strFuente, int intCodigo, string strDesc, string strDesc2)
        {
            Fuente = strFuente;
            Codigo = intCodigo;
            // A null strDesc or strDesc2 throws here, before anything is written.
            Desc = strDesc.Replace("'", "");
            Desc2 = strDesc2.Replace("'", "");
            GuardarBbdd();
        }

        public string Fuente { get; set; }
        public int Tipo { get; private set; }
        public int Codigo { get; private set; }
        public string Desc { get; private set; }
        public string Desc2 { get; private set; }
        public string Campo { get; private set; }

        /// <summary>
        /// Resets Tipo, Codigo, Desc and Campo in memory only; Fuente and Desc2 keep their values
        /// and the stored row is unchanged.
        /// </summary>
        public void Dispose()
        {
            Tipo = 0;
            Codigo = 0;
            Desc = "";
            Campo = "";
        }

        private void GuardarBbdd()
        {
            try
            {
                using (var objConn = new SQLiteConnection
                {
                    ConnectionString = @"Data Source=_db.s3db;Version=3;"
                })
                {
                    objConn.Open();

                    using var sqlComm = objConn.CreateCommand();
                    sqlComm.CommandText = "INSERT INTO T_LogErrores " +
                                   "(LogFuente,CodigoError,LogDesc,LogDesc2,LogFecha) VALUES " +
                                   "(@fuente,@codigo,@desc,@desc2,@fecha)";
                    sqlComm.Parameters.AddWithValue("@fuente", Fuente ?? "");
                    sqlComm.Parameters.AddWithValue("@codigo", Codigo);
                    sqlComm.Parameters.AddWithValue("@desc", Desc);
                    sqlComm.Parameters.AddWithValue("@desc2", Desc2);
                    // The timestamp is stored as text in the current culture's date format.
                    sqlComm.Parameters.AddWithValue("@fecha", DateTime.Now.ToString());

                    sqlComm.ExecuteNonQuery();
                    sqlComm.Dispose();
                    objConn.Close();
                }
            }
            catch
            {
                // no se puede guardar el error :(
            }
        }
    }
}

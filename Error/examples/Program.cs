using System;
using System.Data.SQLite;
using Error;

// Logs one error with clsError, prints the row T_LogErrores then holds, and describes two codes.
// Run from the output folder, where _db.s3db lies, since the library opens it by a relative name.
class Program
{
    static void Main()
    {
        new clsError("Ejemplo", 42, "Tarjeta 'no' encontrada", "Lector USB");

        using (var conn = new SQLiteConnection("Data Source=_db.s3db;Version=3;"))
        {
            conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT LogFuente, CodigoError, LogDesc, LogDesc2, LogFecha FROM T_LogErrores ORDER BY rowid DESC LIMIT 1";
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    Console.WriteLine("T_LogErrores: {0} | {1} | {2} | {3} | {4}", r[0], r[1], r[2], r[3], r[4]);

            cmd = conn.CreateCommand();
            cmd.CommandText = "INSERT OR REPLACE INTO T_Error (ErrorCodigo, ErrorDesc) VALUES (@codigo, @desc)";
            cmd.Parameters.AddWithValue("@codigo", 42L);
            cmd.Parameters.AddWithValue("@desc", "Tarjeta no encontrada");
            cmd.ExecuteNonQuery();
        }

        Console.WriteLine("ErrorDesc(42): " + ClsTypeError.ErrorDesc(42));
        Console.WriteLine("ErrorDesc(7): " + ClsTypeError.ErrorDesc(7));
    }
}

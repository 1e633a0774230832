using System;
using System.Configuration;
using System.Reflection;
using System.Data;
using Dalrazo.Rf.RecepcionProveedor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  /// <summary>
  /// The database stand-in as the tests reach it (stubs/bd/iniciar.sh), and the app settings.
  /// </summary>
  static class Bd
  {
    public static readonly String Datos = "127.0.0.1:" + (Environment.GetEnvironmentVariable("BD_PUERTO") ?? "55432") + "/dalrazo";

    public static IDbConnection Conectar()
    {
      return ConexionBd.Conectar("dalrazo", "dalrazo", Datos, p_error => { throw new Exception(p_error); });
    }

    /// <summary>
    /// Runs the work in a transaction that is rolled back, so the seed data stays.
    /// </summary>
    public static void EnTransaccion(Action<IDbTransaction> p_trabajo)
    {
      using (IDbConnection conexion = Conectar())
      {
        conexion.Open();
        using (IDbTransaction transaccion = conexion.BeginTransaction())
          p_trabajo(transaccion);
      }
    }

    /// <summary>
    /// One value from SQL with @a, @b... parameters, in the transaction.
    /// </summary>
    public static T Consulta<T>(IDbTransaction p_transaccion, String p_sql, params Object[] p_valores)
    {
      using (IDbCommand comando = p_transaccion.Connection.CreateCommand())
      {
        comando.Transaction = p_transaccion;
        comando.CommandText = p_sql;
        for (Int32 i = 0; i < p_valores.Length; i++)
        {
          IDbDataParameter parametro = comando.CreateParameter();
          parametro.ParameterName = ((Char)('a' + i)).ToString();
          parametro.Value = p_valores[i];
          comando.Parameters.Add(parametro);
        }
        return (T)Convert.ChangeType(comando.ExecuteScalar(), typeof(T));
      }
    }

    /// <summary>
    /// Sets an app setting (null removes it) for the rest of the run. Mono builds
    /// ConfigurationManager.AppSettings anew from its cached section at every read, so the
    /// section itself is changed.
    /// </summary>
    public static void Ajuste(String p_clave, String p_valor)
    {
      Object sistema = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      Configuration configuracion = (Configuration)sistema.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sistema, null);
      KeyValueConfigurationCollection ajustes = configuracion.AppSettings.Settings;
      ajustes.Remove(p_clave);
      if (p_valor != null)
        ajustes.Add(p_clave, p_valor);
    }
  }
}

using System;
using System.Data;
using System.Diagnostics;

using Oracle.ManagedDataAccess.Client;



namespace Dalrazo.Rf.RecepcionProveedor
{
  /// <summary>
  /// Oracle managed driver connections. Failures never escape as exceptions: the result is null and
  /// p_error receives the message.
  /// </summary>
  public static class ConexionOracleManagedDataAccess
  {
    // p_usuario     El usuario puede estar vacío, pero no puede ser nulo.
    // p_error       Se llamará con el mensaje de error.
    // Nota: En caso de no poder conectar a la base de datos, no lanza excepción.
    //       Devuelve "null" y llama al delegado p_error con un mensaje.
    public static IDbConnection Conectar(String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      Trace.WriteLine("[ConexionOracleManagedDataAccess] Conectando a la base de datos");

      // An empty database name fails here, before any connection string is built.
      if (String.IsNullOrEmpty(p_bd))
      {
        Trace.WriteLine("No se indicó base de datos");
        p_error("No se indicó base de datos");
        return null;
      }
      else
      {
        // The builder produces the string, so each value is quoted as needed.
        var cs = new OracleConnectionStringBuilder();
        cs.UserID = p_usuario;
        cs.Password = p_password;
        cs.DataSource = p_bd;
        return Conectar(cs.ConnectionString, p_error);
      }
    }

    public static IDbConnection Conectar(String p_cadenaConexion, String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      Trace.WriteLine("[ConexionOracleManagedDataAccess] Conectando a la base de datos");

      // p_cadenaConexion is a format template: {0} user, {1} password, {2} database. Example:
      // "User Id={0};Password={1};Data Source={2}".
      return Conectar(String.Format(p_cadenaConexion, p_usuario, p_password, p_bd), p_error);
    }


    // Conecta con la base de datos indicada, vuelve a salir sin poder continuar si no consigue la conexión por algún motivo.
    // p_usuario     El usuario puede estar vacío, pero no puede ser nulo.
    // p_error Se llamará con el mensaje de error.
    public static IDbConnection ConectarOSalir(String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      IDbConnection conexion = Conectar(p_usuario, p_password, p_bd, p_error);
      if (conexion == null)
      {
        Trace.WriteLine("Imposible conectar con la base de datos.");
        // Exit code 2 means no connection.
        Environment.Exit(2);
        return null;
      }

      return conexion;
    }

    public static IDbConnection ConectarOSalir(String p_cadenaConexion, String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      IDbConnection conexion = Conectar(p_cadenaConexion, p_usuario, p_password, p_bd, p_error);
      if (conexion == null)
      {
        Trace.WriteLine("Imposible conectar con la base de datos.");
        Environment.Exit(2);
        return null;
      }

      return conexion;
    }

    private static IDbConnection Conectar(String p_cadenaConexion, Action<String> p_error)
    {
      OracleConnection conexion = new OracleConnection(p_cadenaConexion);
      try
      {
        // Opened only to check that the connection works. It is closed again before returning, so
        // callers receive a closed connection and must open it themselves.
        conexion.Open();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(String.Format("[{0}] {1}\n{2}", ex.GetType().Name, ex.Message, ex.StackTrace));
        // On failure the object is disposed and not returned.
        conexion.Dispose();
        p_error(ex.Message);
        return null;
      }

      conexion.Close();

      return conexion;

    }
  }


}

/*
 * Picks an ADO.NET driver by name and opens database connections through it, reporting failures
 * through a callback instead of exceptions. The static constructor fills a case-insensitive table
 * of driver functions once. Conectar reads the "controlador" app setting to choose a driver, or
 * falls back to the first registered one, and returns null after calling the error callback when
 * nothing fits. ConectarOSalir wraps Conectar and ends the process on failure.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;



namespace Dalrazo.Rf.RecepcionProveedor
{
  public static class ConexionBd
  {
    // Controladores ADO.NET disponibles.
    private static Dictionary<String, Func<String, String, String, Action<String>, IDbConnection>> controladores;



    static ConexionBd()
    {
      // Case-insensitive keys let the "controlador" setting match "OraManagedDA" in any letter
      // case.
      controladores = new Dictionary<String, Func<String, String, String, Action<String>, IDbConnection>>(StringComparer.OrdinalIgnoreCase);

      controladores.Add("OraManagedDA", ConexionOracleManagedDataAccess.Conectar);

      // The empty check comes first because Aggregate without a seed throws on an empty sequence.
      if (!controladores.Any())
        Trace.WriteLine("No hay controladores disponibles para conectar con la base de datos.");
      else
        Trace.WriteLine("Controladores disponibles:\n" + controladores.Keys.Select(p_controlador => "    " + p_controlador).Aggregate((a, b) => a + "\n" + b));
    }



    // p_error Se lanzará con el mensaje de error.
    public static IDbConnection Conectar(String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      // Buscar el controlador apropiado.
      String nombreControlador = ConfigurationManager.AppSettings["controlador"];
      Func<String, String, String, Action<String>, IDbConnection> controlador;

      // An empty or missing setting picks the first registered driver, which with the single
      // registration above is OraManagedDA.
      if (String.IsNullOrEmpty(nombreControlador))
      {
        controlador = controladores.Values.FirstOrDefault();
        if (controlador == null)
        {
          Trace.WriteLine("Ningún controlador disponible");
          p_error("Ningún controlador disponible");
          return null;
        }
      }
      else if (!controladores.TryGetValue(nombreControlador, out controlador))
      {
        // An unknown driver name is reported rather than thrown, so the caller must check the
        // result for null.
        Trace.WriteLine(String.Format("\"{0}\" no disponible. Comprueba que esté instalado en tu proyecto.", nombreControlador));
        p_error(String.Format("\"{0}\" no disponible. Comprueba que esté instalado en tu proyecto.", nombreControlador));
        return null;
      }

      // The driver reports its own failures through p_error and returns null; the Oracle one opens
      // the connection once to test it and hands it back closed.
      IDbConnection conexion = controlador(p_usuario, p_password, p_bd, p_error);

      Trace.WriteLineIf(conexion != null, String.Format("Conectado a {0}@{1}", p_usuario, p_bd));
      return conexion;
    }


    // p_error Se llamará con el mensaje de error.
    public static IDbConnection ConectarOSalir(String p_usuario, String p_password, String p_bd, Action<String> p_error = null)
    {
      if (p_error == null)
        p_error = Console.WriteLine;

      IDbConnection conexion = Conectar(p_usuario, p_password, p_bd, p_error);
      if (conexion == null)
      {
        Trace.WriteLine("Imposible conectar con la base de datos.");
        // Exit code 2 marks a failed connection; the return below only satisfies the compiler.
        Environment.Exit(2);
        return null;
      }

      return conexion;
    }




    /// <summary>
    /// Calls to this method are compiled out unless the LLAMADAS_BD symbol is defined.
    /// </summary>
    [Conditional("LLAMADAS_BD")]
    public static void ComprobarConfiguracionConexion(IDbConnection p_conexion)
    {
    }



    [Conditional("LLAMADAS_BD")]
    [DebuggerStepThrough]
    private static void DBMS_SESSION__SET_NLS(IDbTransaction p_transaccion, String p_param, String p_value)
    {
      if (p_transaccion == null)
        throw new ArgumentNullException("p_transaccion", "La transacción no puede ser nula");

      using (IDbCommand comando = p_transaccion.Connection.CreateCommand())
      {
        comando.Connection = p_transaccion.Connection;
        // Enlisting the command in the transaction makes the session change run on the same
        // connection and transaction as the caller's work.
        comando.Transaction = p_transaccion;

        comando.CommandType = CommandType.Text;
        comando.CommandText = String.Format("ALTER SESSION SET {0}='{1}'", p_param, p_value);
        Trace.WriteLine(String.Format(">>> ALTER SESSION SET {0}='{1}'", p_param, p_value));

        Stopwatch swTiempoEjecucion = Stopwatch.StartNew();
        try
        {
          comando.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          Trace.WriteLine(String.Format("Se ha producido el siguiente error: {0}{1}{2}", Environment.NewLine, ex.Message, ex.StackTrace));
          // Rethrown after logging, so the elapsed time is only traced when the statement
          // succeeds.
          throw;
        }

        swTiempoEjecucion.Stop();
        Trace.WriteLine(String.Format("<<< ALTER SESSION SET {0}='{1}'   // Tiempo transcurrido: {2}", p_param, p_value, swTiempoEjecucion.Elapsed.ToString()));
      }
    }
  }
}

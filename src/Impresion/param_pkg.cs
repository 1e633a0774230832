using System;
using System.Data;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
  /// <summary>
  /// Wraps the database package PARAM_PKG (the ERP parameters).
  /// </summary>
  public static class Param_pkg
  {
    [Nombre(@"PARAM_PKG.DAME_PARAM")]
    [return: VARCHAR2(4000)]
    public delegate String __DAME_PARAM(IDbTransaction p_transaccion, [VARCHAR2(30)] String p_param);

    /// <summary>
    /// Valor del parámetro; null si no existe.
    /// </summary>
    public static String DAME_PARAM(IDbTransaction p_transaccion, String p_param)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_PARAM __param_pkg__dame_param;

      // Instanciación de la clase delegada
      try
      {
        __param_pkg__dame_param = Funcion.Crear<__DAME_PARAM>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "PARAM_PKG.DAME_PARAM");
      }

      // Invocación del función
      String resultado;
      try
      {
        resultado = __param_pkg__dame_param(p_transaccion, p_param);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "PARAM_PKG.DAME_PARAM");
      }

      return resultado;
    }
  }
}

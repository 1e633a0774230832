/*
 * Calls a database function through a delegate from Funcion.Crear, built on the transaction's
 * connection, and returns its string result.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Bd
{
  public static class Ggmenvio_pkg
  {
    [Nombre(@"GGMENVIO_PKG.DESCRIP")]
    [return: VARCHAR2(4000)]
    public delegate string __DESCRIP(IDbTransaction p_transaccion, [VARCHAR2(4)] string p_ggmenvio_cod);

    public static string DESCRIP(IDbTransaction p_transaccion, string p_ggmenvio_cod)
    {
      // A null p_transaccion throws here, outside both try blocks, so it is not wrapped.
      IDbConnection conexion = p_transaccion.Connection;
      
      // Declaración de la clase delegada
      __DESCRIP __ggmenvio_pkg__descrip;
      
      // Instanciación de la clase delegada
      try
      {
        // The delegate is rebuilt on every call.
        __ggmenvio_pkg__descrip = Funcion.Crear<__DESCRIP>(conexion, null);
      }
      catch (Exception excepcion)
      {
        // Only the message and function name are kept; the original exception is not attached as
        // inner.
        throw new DalrazoException(excepcion.Message, "GGMENVIO_PKG.DESCRIP");
      }
      
      // Invocación del función
      String resultado;
      try
      {
        resultado = __ggmenvio_pkg__descrip(p_transaccion, p_ggmenvio_cod);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGMENVIO_PKG.DESCRIP");
      }
      
      return resultado;
    }
  }
}

/*
 * Calls the database procedure GAART_PKG.DAME_UNIDADES_ARTICULO to get an article's first and
 * second unit codes as out values. It builds a delegate with Funcion.Crear on the transaction's
 * connection and then invokes it within that transaction. Any exception, whether in building the
 * delegate or in the call, is rethrown as a DalrazoException that names the procedure.
 */
using System;
using System.Data;
using Dalrazo.Rf.RecepcionProveedor;

namespace Dalrazo.Bd
{
  /// <summary>
  /// Wraps the database package GAART_PKG (articles).
  /// </summary>
  public static class Gaart_pkg
  {
    [Nombre(@"GAART_PKG.DAME_UNIDADES_ARTICULO")]
    public delegate void __DAME_UNIDADES_ARTICULO(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(20)] String p_gaart_cod, [VARCHAR2(4)] out String p_gaunitip_primera, [VARCHAR2(4)] out String p_gaunitip_segunda);

    /// <summary>
    /// Primera y segunda unidad del artículo.
    /// </summary>
    public static void DAME_UNIDADES_ARTICULO(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, out String p_gaunitip_primera, out String p_gaunitip_segunda)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_UNIDADES_ARTICULO __gaart_pkg__dame_unidades_articulo;

      // Instanciación de la clase delegada
      try
      {
        __gaart_pkg__dame_unidades_articulo = Funcion.Crear<__DAME_UNIDADES_ARTICULO>(conexion, null);
      }
      catch (Exception excepcion)
      {
        // The original message is kept, and the procedure name goes to Objeto so callers can tell
        // which database object failed.
        throw new DalrazoException(excepcion.Message, "GAART_PKG.DAME_UNIDADES_ARTICULO");
      }

      // Invocación del función
      try
      {
        // If this call throws, the method rethrows and the caller never receives the out values.
        __gaart_pkg__dame_unidades_articulo(p_transaccion, p_empgrupo_cod, p_gaart_cod, out p_gaunitip_primera, out p_gaunitip_segunda);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GAART_PKG.DAME_UNIDADES_ARTICULO");
      }
    }
  }
}

using System;
using System.Data;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Bd
{
  /// <summary>
  /// Wraps the database package GGCLIPR_PKG (customers and suppliers).
  /// </summary>
  public static class Ggclipr_pkg
  {
    [Nombre(@"GGCLIPR_PKG.DAME_NOMBRE_CLIENTE")]
    [return: VARCHAR2(4000)]
    public delegate String __DAME_NOMBRE_CLIENTE(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(1)] String p_tip_vc, [NUMBER(8)] Int32? p_ggclipr_cod);

    /// <summary>
    /// Nombre del cliente o proveedor; null si no existe.
    /// </summary>
    public static String DAME_NOMBRE_CLIENTE(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_tip_vc, Int32? p_ggclipr_cod)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_NOMBRE_CLIENTE __ggclipr_pkg__dame_nombre_cliente;

      // Instanciación de la clase delegada
      try
      {
        __ggclipr_pkg__dame_nombre_cliente = Funcion.Crear<__DAME_NOMBRE_CLIENTE>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGCLIPR_PKG.DAME_NOMBRE_CLIENTE");
      }

      // Invocación del función
      String resultado;
      try
      {
        resultado = __ggclipr_pkg__dame_nombre_cliente(p_transaccion, p_empgrupo_cod, p_tip_vc, p_ggclipr_cod);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGCLIPR_PKG.DAME_NOMBRE_CLIENTE");
      }

      return resultado;
    }
  }
}

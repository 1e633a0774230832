using System;
using System.Data;
using Dalrazo.Rf.RecepcionProveedor;

namespace Dalrazo.Bd
{
  /// <summary>
  /// Wraps the database package GLOBAL.
  /// </summary>
  public static class Global
  {
    [Nombre(@"GLOBAL.GAUNITIP_C_CONVER_GAART")]
    [return: NUMBER(15, 5)]
    public delegate Decimal? __GAUNITIP_C_CONVER_GAART(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(20)] String p_gaart_cod, [DATE] DateTime? p_fecha, [VARCHAR2(4)] String p_gaunitip_ori, [VARCHAR2(4)] String p_gaunitip_int, [VARCHAR2(4)] String p_gaunitip_des, [NUMBER(15, 5)] Decimal? p_cantidad);

    /// <summary>
    /// Convierte una cantidad del artículo de una unidad a otra en la fecha dada.
    /// </summary>
    public static Decimal? GAUNITIP_C_CONVER_GAART(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, DateTime? p_fecha, String p_gaunitip_ori, String p_gaunitip_int, String p_gaunitip_des, Decimal? p_cantidad)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __GAUNITIP_C_CONVER_GAART __global__gaunitip_c_conver_gaart;

      // Instanciación de la clase delegada
      try
      {
        __global__gaunitip_c_conver_gaart = Funcion.Crear<__GAUNITIP_C_CONVER_GAART>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GLOBAL.GAUNITIP_C_CONVER_GAART");
      }

      // Invocación del función
      Decimal? resultado;
      try
      {
        resultado = __global__gaunitip_c_conver_gaart(p_transaccion, p_empgrupo_cod, p_gaart_cod, p_fecha, p_gaunitip_ori, p_gaunitip_int, p_gaunitip_des, p_cantidad);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GLOBAL.GAUNITIP_C_CONVER_GAART");
      }

      return resultado;
    }
  }
}

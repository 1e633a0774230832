using System;
using System.Data;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
  /// <summary>
  /// Wraps the database package CS_UTIL_PKG.
  /// </summary>
  public static class Cs_util_pkg
  {
    [Nombre(@"CS_UTIL_PKG.LLAMADA_URL")]
    public delegate void __LLAMADA_URL(IDbTransaction p_transaccion, [VARCHAR2(255)] String p_servidor, [NUMBER(5)] Int32? p_puerto, [VARCHAR2(4000)] String p_url, [VARCHAR2(4000)] String p_datos, [VARCHAR2] out String p_resultado, [VARCHAR2(255)] out String p_tipo_contenido);

    /// <summary>
    /// Hace la petición HTTP desde la base de datos (POST con p_datos como cuerpo si se dan) y devuelve el cuerpo y el tipo de contenido de la respuesta.
    /// </summary>
    public static void LLAMADA_URL(IDbTransaction p_transaccion, String p_servidor, Int32? p_puerto, String p_url, String p_datos, out String p_resultado, out String p_tipo_contenido)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __LLAMADA_URL __cs_util_pkg__llamada_url;

      // Instanciación de la clase delegada
      try
      {
        __cs_util_pkg__llamada_url = Funcion.Crear<__LLAMADA_URL>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_UTIL_PKG.LLAMADA_URL");
      }

      // Invocación del función
      try
      {
        __cs_util_pkg__llamada_url(p_transaccion, p_servidor, p_puerto, p_url, p_datos, out p_resultado, out p_tipo_contenido);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_UTIL_PKG.LLAMADA_URL");
      }
    }
  }
}

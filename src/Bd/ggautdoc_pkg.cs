using System;
using System.Data;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Bd
{
  /// <summary>
  /// Wraps the database package GGAUTDOC_PKG: the report template of each document.
  /// </summary>
  public static class Ggautdoc_pkg
  {
    [Nombre(@"GGAUTDOC_PKG.PLANTILLA")]
    [return: VARCHAR2(4000)]
    public delegate String __PLANTILLA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(20)] String p_documento, [VARCHAR2(10)] String p_tipo, [VARCHAR2(20)] String p_opcion, [VARCHAR2(30)] String p_ggclipr_cod);

    /// <summary>
    /// Plantilla del documento de la empresa para el tipo y la opción.
    /// </summary>
    public static String PLANTILLA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_documento, String p_tipo, String p_opcion, String p_ggclipr_cod)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __PLANTILLA __ggautdoc_pkg__plantilla;

      // Instanciación de la clase delegada
      try
      {
        __ggautdoc_pkg__plantilla = Funcion.Crear<__PLANTILLA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGAUTDOC_PKG.PLANTILLA");
      }

      // Invocación del función
      String resultado;
      try
      {
        resultado = __ggautdoc_pkg__plantilla(p_transaccion, p_empgrupo_cod, p_emp_cod, p_documento, p_tipo, p_opcion, p_ggclipr_cod);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGAUTDOC_PKG.PLANTILLA");
      }

      return resultado;
    }

    [Nombre(@"GGAUTDOC_PKG.DAME_PLANTILLA")]
    [return: VARCHAR2(4000)]
    public delegate String __DAME_PLANTILLA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(20)] String p_documento, [VARCHAR2(10)] String p_tipo, [VARCHAR2(20)] String p_opcion, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(30)] String p_ggclipr_cod, [VARCHAR2(4)] String p_idioma);

    /// <summary>
    /// Plantilla del documento de compra o de venta de la empresa para el tipo y la opción.
    /// </summary>
    public static String DAME_PLANTILLA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_documento, String p_tipo, String p_opcion, String p_tip_vc, String p_ggclipr_cod, String p_idioma)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_PLANTILLA __ggautdoc_pkg__dame_plantilla;

      // Instanciación de la clase delegada
      try
      {
        __ggautdoc_pkg__dame_plantilla = Funcion.Crear<__DAME_PLANTILLA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGAUTDOC_PKG.DAME_PLANTILLA");
      }

      // Invocación del función
      String resultado;
      try
      {
        resultado = __ggautdoc_pkg__dame_plantilla(p_transaccion, p_empgrupo_cod, p_emp_cod, p_documento, p_tipo, p_opcion, p_tip_vc, p_ggclipr_cod, p_idioma);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "GGAUTDOC_PKG.DAME_PLANTILLA");
      }

      return resultado;
    }
  }
}

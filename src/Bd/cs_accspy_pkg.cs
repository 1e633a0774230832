/*
 * Calls the procedures of the database package CS_ACCSPY_PKG that receive supplier orders, with
 * one static method for each procedure. Each method takes the connection from the caller's
 * transaction and has Funcion.Crear compile a delegate from the matching __ delegate type. It runs
 * that delegate inside the same transaction and rethrows a failure in either step as a
 * DalrazoException that names the procedure. Outputs chain by name: INICIA_ENTREGA returns
 * p_ggalbtip_cod and p_n_albaran, which the later delivery calls take, and ENTREGA_LINEA returns
 * the p_rowid_linea that ENTREGA_LOTE and TERMINA_ENTREGA_LINEA take. No state is kept between
 * calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor.Bd
{
  /// <summary>
  /// Wraps the database package CS_ACCSPY_PKG: pending purchase lines, their delivery into delivery notes, and the units of an article for display.
  /// </summary>
  public static class Cs_accspy_pkg
  {
    /// <summary>
    /// Línea de pedido pendiente de recibir, tal como la devuelve DAME_LINEAS_PDTES_GGCLIPR.
    /// </summary>
    public class LINEA_PDTE
    {
      /// <summary>
      /// Funcion fills these fields from the result columns whose names match, ignoring case. A
      /// field with no matching column keeps null, and a NULL column also gives null.
      /// </summary>
      public String GGPEDTIP_COD;
      public Int32? N_PEDIDO;
      public Int32? N_LIN;
      public String GAART_COD;
      public String GAART_DESCRIP;
      public String GAALMNOM_COD;
      /// <summary>
      /// Decimal? keeps the fractional part of a pending quantity, while N_PEDIDO and N_LIN are
      /// converted to whole Int32 values.
      /// </summary>
      public Decimal? C_PENDIENTE;
    }

    /// <summary>
    /// The IEnumerable&lt;LINEA_PDTE&gt; return type makes Funcion read the procedure's result as
    /// rows into a list instead of a return value. Each parameter name after p_transaccion is sent
    /// as the database parameter name, so renaming one breaks the binding.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.DAME_LINEAS_PDTES_GGCLIPR")]
    public delegate IEnumerable<LINEA_PDTE> __DAME_LINEAS_PDTES_GGCLIPR(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [NUMBER(8)] Int32? p_ggclipr_cod);

    /// <summary>
    /// Líneas de pedido del proveedor pendientes de recibir en la empresa.
    /// </summary>
    public static IEnumerable<LINEA_PDTE> DAME_LINEAS_PDTES_GGCLIPR(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, Int32? p_ggclipr_cod)
    {
      // A null transaction throws here, before either try block, so that NullReferenceException
      // reaches the caller unwrapped.
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_LINEAS_PDTES_GGCLIPR __cs_accspy_pkg__dame_lineas_pdtes_ggclipr;

      // Instanciación de la clase delegada
      try
      {
        // With a null owner the [Nombre] text is used unprefixed. Each call compiles a new
        // delegate, because nothing is cached in this class.
        __cs_accspy_pkg__dame_lineas_pdtes_ggclipr = Funcion.Crear<__DAME_LINEAS_PDTES_GGCLIPR>(conexion, null);
      }
      catch (Exception excepcion)
      {
        // Crear fails here, for example, when the delegate type has no [Nombre]. Only the message
        // is carried over, and the procedure name goes into Objeto.
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.DAME_LINEAS_PDTES_GGCLIPR");
      }

      // Invocación del función
      IEnumerable<LINEA_PDTE> resultado;
      try
      {
        // Funcion reads every row into a list before the command is disposed, so the result can be
        // enumerated later without the reader. A query with no rows gives an empty list, not null.
        resultado = __cs_accspy_pkg__dame_lineas_pdtes_ggclipr(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggclipr_cod);
      }
      catch (Exception excepcion)
      {
        // Provider errors and failed conversions of column values both surface here, because both
        // are raised inside the compiled delegate.
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.DAME_LINEAS_PDTES_GGCLIPR");
      }

      return resultado;
    }

    /// <summary>
    /// p_id_lisparam is Decimal?, the type ListaParametros.Ejecutar hands its action, so the id of
    /// a list it created can be passed here. A null id is sent as a database NULL.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.INICIA_ENTREGA")]
    public delegate void __INICIA_ENTREGA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(4)] String p_ggpedtip_cod, [NUMBER(8)] Int32? p_n_pedido, [VARCHAR2(20)] String p_accion, [NUMBER] Decimal? p_id_lisparam, [VARCHAR2(20)] out String p_tipo_mensaje, [VARCHAR2(4000)] out String p_mensaje, [ROWID] out String p_rowid, [VARCHAR2(4)] out String p_ggalbtip_cod, [NUMBER(8)] out Int32? p_n_albaran);

    /// <summary>
    /// Comprueba el pedido y da el albarán en el que se entrega.
    /// </summary>
    public static void INICIA_ENTREGA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_ggpedtip_cod, Int32? p_n_pedido, String p_accion, Decimal? p_id_lisparam, out String p_tipo_mensaje, out String p_mensaje, out String p_rowid, out String p_ggalbtip_cod, out Int32? p_n_albaran)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __INICIA_ENTREGA __cs_accspy_pkg__inicia_entrega;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__inicia_entrega = Funcion.Crear<__INICIA_ENTREGA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.INICIA_ENTREGA");
      }

      // Invocación del función
      try
      {
        // After the procedure runs, the compiled delegate copies the five outputs back from the
        // command's parameters, and a NULL output becomes null. This method does not read
        // p_tipo_mensaje or p_mensaje, so the caller has to check whatever they report.
        __cs_accspy_pkg__inicia_entrega(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggpedtip_cod, p_n_pedido, p_accion, p_id_lisparam, out p_tipo_mensaje, out p_mensaje, out p_rowid, out p_ggalbtip_cod, out p_n_albaran);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.INICIA_ENTREGA");
      }
    }

    /// <summary>
    /// Takes the delivery note given by INICIA_ENTREGA in p_ggalbtip_cod and p_n_albaran.
    /// NUMBER(15, 3) sets precision 15 and scale 3 on the quantity parameters. The p_rowid_linea
    /// output is a ROWID string, and ENTREGA_LOTE and TERMINA_ENTREGA_LINEA take it as input.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.ENTREGA_LINEA")]
    public delegate void __ENTREGA_LINEA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(4)] String p_ggpedtip_cod, [NUMBER(8)] Int32? p_n_pedido, [NUMBER(5)] Int32? p_n_lin, [VARCHAR2(4)] String p_ggalbtip_cod, [NUMBER(8)] Int32? p_n_albaran, [NUMBER(15, 3)] Decimal? p_c_unid1, [NUMBER(15, 3)] Decimal? p_c_unid2, [NUMBER(15, 5)] Decimal? p_precio, [VARCHAR2(2000)] String p_observaciones, [VARCHAR2(20)] out String p_tipo_mensaje, [VARCHAR2(4000)] out String p_mensaje, [ROWID] out String p_rowid, [ROWID] out String p_rowid_linea);

    /// <summary>
    /// Añade la línea del pedido al albarán.
    /// </summary>
    public static void ENTREGA_LINEA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_ggpedtip_cod, Int32? p_n_pedido, Int32? p_n_lin, String p_ggalbtip_cod, Int32? p_n_albaran, Decimal? p_c_unid1, Decimal? p_c_unid2, Decimal? p_precio, String p_observaciones, out String p_tipo_mensaje, out String p_mensaje, out String p_rowid, out String p_rowid_linea)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __ENTREGA_LINEA __cs_accspy_pkg__entrega_linea;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__entrega_linea = Funcion.Crear<__ENTREGA_LINEA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.ENTREGA_LINEA");
      }

      // Invocación del función
      try
      {
        // Int32? and Decimal? arguments go out as DbType.Decimal, and a null quantity such as
        // p_c_unid2 = null is sent as DBNull.
        __cs_accspy_pkg__entrega_linea(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggpedtip_cod, p_n_pedido, p_n_lin, p_ggalbtip_cod, p_n_albaran, p_c_unid1, p_c_unid2, p_precio, p_observaciones, out p_tipo_mensaje, out p_mensaje, out p_rowid, out p_rowid_linea);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.ENTREGA_LINEA");
      }
    }

    /// <summary>
    /// Besides the order line and the delivery note, this needs p_rowid_linea from ENTREGA_LINEA.
    /// p_f_caducidad maps to DbType.DateTime, and a null date is sent as NULL.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.ENTREGA_LOTE")]
    public delegate void __ENTREGA_LOTE(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(4)] String p_ggpedtip_cod, [NUMBER(8)] Int32? p_n_pedido, [NUMBER(5)] Int32? p_n_lin, [VARCHAR2(4)] String p_ggalbtip_cod, [NUMBER(8)] Int32? p_n_albaran, [ROWID] String p_rowid_linea, [VARCHAR2(20)] String p_gaart_cod, [VARCHAR2(4)] String p_gaalmnom_cod, [VARCHAR2(20)] String p_gaubic_cod, [VARCHAR2(30)] String p_lote, [NUMBER(15, 3)] Decimal? p_c_unid1, [NUMBER(15, 3)] Decimal? p_c_unid2, [DATE] DateTime? p_f_caducidad, [VARCHAR2(30)] String p_n_serie, [VARCHAR2(20)] out String p_tipo_mensaje, [VARCHAR2(4000)] out String p_mensaje, [ROWID] out String p_rowid);

    /// <summary>
    /// Añade ubicación, lote y cantidad a la línea del albarán.
    /// </summary>
    public static void ENTREGA_LOTE(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_ggpedtip_cod, Int32? p_n_pedido, Int32? p_n_lin, String p_ggalbtip_cod, Int32? p_n_albaran, String p_rowid_linea, String p_gaart_cod, String p_gaalmnom_cod, String p_gaubic_cod, String p_lote, Decimal? p_c_unid1, Decimal? p_c_unid2, DateTime? p_f_caducidad, String p_n_serie, out String p_tipo_mensaje, out String p_mensaje, out String p_rowid)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __ENTREGA_LOTE __cs_accspy_pkg__entrega_lote;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__entrega_lote = Funcion.Crear<__ENTREGA_LOTE>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.ENTREGA_LOTE");
      }

      // Invocación del función
      try
      {
        // Of the three outputs only p_rowid is not a message, and here too the messages are
        // returned unread.
        __cs_accspy_pkg__entrega_lote(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggpedtip_cod, p_n_pedido, p_n_lin, p_ggalbtip_cod, p_n_albaran, p_rowid_linea, p_gaart_cod, p_gaalmnom_cod, p_gaubic_cod, p_lote, p_c_unid1, p_c_unid2, p_f_caducidad, p_n_serie, out p_tipo_mensaje, out p_mensaje, out p_rowid);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.ENTREGA_LOTE");
      }
    }

    /// <summary>
    /// Takes p_c_unid2 but no first-unit quantity. It names the line twice: by order and line
    /// number, and by p_rowid_linea.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.TERMINA_ENTREGA_LINEA")]
    public delegate void __TERMINA_ENTREGA_LINEA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(4)] String p_ggpedtip_cod, [NUMBER(8)] Int32? p_n_pedido, [NUMBER(5)] Int32? p_n_lin, [VARCHAR2(4)] String p_ggalbtip_cod, [NUMBER(8)] Int32? p_n_albaran, [ROWID] String p_rowid_linea, [NUMBER(15, 3)] Decimal? p_c_unid2, [VARCHAR2(2000)] String p_observaciones, [VARCHAR2(20)] out String p_tipo_mensaje, [VARCHAR2(4000)] out String p_mensaje);

    /// <summary>
    /// Termina la entrega de la línea: la cantidad pasa a entregada en el pedido.
    /// </summary>
    public static void TERMINA_ENTREGA_LINEA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_ggpedtip_cod, Int32? p_n_pedido, Int32? p_n_lin, String p_ggalbtip_cod, Int32? p_n_albaran, String p_rowid_linea, Decimal? p_c_unid2, String p_observaciones, out String p_tipo_mensaje, out String p_mensaje)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __TERMINA_ENTREGA_LINEA __cs_accspy_pkg__termina_entrega_linea;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__termina_entrega_linea = Funcion.Crear<__TERMINA_ENTREGA_LINEA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.TERMINA_ENTREGA_LINEA");
      }

      // Invocación del función
      try
      {
        __cs_accspy_pkg__termina_entrega_linea(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggpedtip_cod, p_n_pedido, p_n_lin, p_ggalbtip_cod, p_n_albaran, p_rowid_linea, p_c_unid2, p_observaciones, out p_tipo_mensaje, out p_mensaje);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.TERMINA_ENTREGA_LINEA");
      }
    }

    /// <summary>
    /// Works on the whole delivery note: no order or line number is passed, only p_ggalbtip_cod and
    /// p_n_albaran plus the shipment data.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.TERMINA_ENTREGA")]
    public delegate void __TERMINA_ENTREGA(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(4)] String p_emp_cod, [VARCHAR2(1)] String p_tip_vc, [VARCHAR2(4)] String p_ggalbtip_cod, [NUMBER(8)] Int32? p_n_albaran, [VARCHAR2(4)] String p_ggmenvio_cod, [NUMBER(5)] Decimal? p_n_bultos, [NUMBER(15, 3)] Decimal? p_peso, [VARCHAR2(20)] String p_matricula, [VARCHAR2(20)] String p_su_albaran, [DATE] DateTime? p_f_albaran, [VARCHAR2(2000)] String p_observaciones, [VARCHAR2(20)] out String p_tipo_mensaje, [VARCHAR2(4000)] out String p_mensaje);

    /// <summary>
    /// Termina la entrega del albarán con sus totales.
    /// </summary>
    public static void TERMINA_ENTREGA(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_ggalbtip_cod, Int32? p_n_albaran, String p_ggmenvio_cod, Decimal? p_n_bultos, Decimal? p_peso, String p_matricula, String p_su_albaran, DateTime? p_f_albaran, String p_observaciones, out String p_tipo_mensaje, out String p_mensaje)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __TERMINA_ENTREGA __cs_accspy_pkg__termina_entrega;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__termina_entrega = Funcion.Crear<__TERMINA_ENTREGA>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.TERMINA_ENTREGA");
      }

      // Invocación del función
      try
      {
        // Each null argument among the shipment data, p_f_albaran included, is sent as a database
        // NULL.
        __cs_accspy_pkg__termina_entrega(p_transaccion, p_empgrupo_cod, p_emp_cod, p_tip_vc, p_ggalbtip_cod, p_n_albaran, p_ggmenvio_cod, p_n_bultos, p_peso, p_matricula, p_su_albaran, p_f_albaran, p_observaciones, out p_tipo_mensaje, out p_mensaje);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.TERMINA_ENTREGA");
      }
    }

    /// <summary>
    /// Looks the article up by p_empgrupo_cod and p_gaart_cod only, with no company code. All six
    /// outputs are strings, and their VARCHAR2 widths set the Size of the output parameters.
    /// </summary>
    [Nombre(@"CS_ACCSPY_PKG.DAME_ARTICULO_PRESEN")]
    public delegate void __DAME_ARTICULO_PRESEN(IDbTransaction p_transaccion, [VARCHAR2(4)] String p_empgrupo_cod, [VARCHAR2(20)] String p_gaart_cod, [VARCHAR2(30)] out String p_gaunidit1, [VARCHAR2(30)] out String p_gaunidit2, [VARCHAR2(4)] out String p_gaunitip_pre, [VARCHAR2(4)] out String p_gaunitip_uni1, [VARCHAR2(4)] out String p_gaunitip_segunda_visual, [VARCHAR2(4)] out String p_gaunitip_primera_visual);

    /// <summary>
    /// Unidades del artículo para su visualización.
    /// </summary>
    public static void DAME_ARTICULO_PRESEN(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, out String p_gaunidit1, out String p_gaunidit2, out String p_gaunitip_pre, out String p_gaunitip_uni1, out String p_gaunitip_segunda_visual, out String p_gaunitip_primera_visual)
    {
      IDbConnection conexion = p_transaccion.Connection;

      // Declaración de la clase delegada
      __DAME_ARTICULO_PRESEN __cs_accspy_pkg__dame_articulo_presen;

      // Instanciación de la clase delegada
      try
      {
        __cs_accspy_pkg__dame_articulo_presen = Funcion.Crear<__DAME_ARTICULO_PRESEN>(conexion, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.DAME_ARTICULO_PRESEN");
      }

      // Invocación del función
      try
      {
        // An output the database leaves NULL comes back as null, so callers must allow null for
        // each of the six.
        __cs_accspy_pkg__dame_articulo_presen(p_transaccion, p_empgrupo_cod, p_gaart_cod, out p_gaunidit1, out p_gaunidit2, out p_gaunitip_pre, out p_gaunitip_uni1, out p_gaunitip_segunda_visual, out p_gaunitip_primera_visual);
      }
      catch (Exception excepcion)
      {
        // As in every method here, the name passed to DalrazoException repeats the [Nombre] text,
        // so the two must change together.
        throw new DalrazoException(excepcion.Message, "CS_ACCSPY_PKG.DAME_ARTICULO_PRESEN");
      }
    }
  }
}

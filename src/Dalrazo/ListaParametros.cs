using System;
using System.Data;
using Dalrazo.Rf.RecepcionProveedor;

namespace Dalrazo
{
  /// <summary>
  /// A named value for a parameter list.
  /// </summary>
  public abstract class Param
  {
    public String Nombre { get; private set; }

    protected Param(String p_nombre)
    {
      Nombre = p_nombre;
    }

    internal abstract void Guardar(IDbTransaction p_transaccion, Decimal p_id_lisparam);
  }

  /// <summary>
  /// Parámetro de tipo carácter.
  /// </summary>
  public class ParamCar : Param
  {
    private readonly String valor;

    public ParamCar(String p_nombre, String p_valor) : base(p_nombre)
    {
      valor = p_valor;
    }

    internal override void Guardar(IDbTransaction p_transaccion, Decimal p_id_lisparam)
    {
      ListaParametros.Llamar<ListaParametros.__PON_CAR>(p_transaccion, "LISPARAM_PKG.PON_CAR")(p_transaccion, p_id_lisparam, Nombre, valor);
    }
  }

  /// <summary>
  /// Parámetro de tipo numérico.
  /// </summary>
  public class ParamNum : Param
  {
    private readonly Decimal? valor;

    public ParamNum(String p_nombre, Decimal? p_valor) : base(p_nombre)
    {
      valor = p_valor;
    }

    internal override void Guardar(IDbTransaction p_transaccion, Decimal p_id_lisparam)
    {
      ListaParametros.Llamar<ListaParametros.__PON_NUM>(p_transaccion, "LISPARAM_PKG.PON_NUM")(p_transaccion, p_id_lisparam, Nombre, valor);
    }
  }

  /// <summary>
  /// Passes named values to the database as a parameter list (LISPARAM_PKG) that the called
  /// objects read by its id.
  /// </summary>
  public static class ListaParametros
  {
    [Nombre(@"LISPARAM_PKG.CREA")]
    [return: NUMBER]
    public delegate Decimal __CREA(IDbTransaction p_transaccion);

    [Nombre(@"LISPARAM_PKG.PON_CAR")]
    public delegate void __PON_CAR(IDbTransaction p_transaccion, [NUMBER] Decimal p_id_lisparam, [VARCHAR2(30)] String p_nombre, [VARCHAR2(4000)] String p_valor);

    [Nombre(@"LISPARAM_PKG.PON_NUM")]
    public delegate void __PON_NUM(IDbTransaction p_transaccion, [NUMBER] Decimal p_id_lisparam, [VARCHAR2(30)] String p_nombre, [NUMBER] Decimal? p_valor);

    [Nombre(@"LISPARAM_PKG.BORRA")]
    public delegate void __BORRA(IDbTransaction p_transaccion, [NUMBER] Decimal p_id_lisparam);

    /// <summary>
    /// Stores the parameters as a list, runs the action with the list's id and removes the list.
    /// </summary>
    public static void Ejecutar(IDbTransaction p_transaccion, Action<IDbTransaction, Decimal?> p_accion, params Param[] p_parametros)
    {
      Decimal id_lisparam = Llamar<__CREA>(p_transaccion, "LISPARAM_PKG.CREA")(p_transaccion);
      foreach (Param parametro in p_parametros)
        parametro.Guardar(p_transaccion, id_lisparam);
      p_accion(p_transaccion, id_lisparam);
      // On an error the transaction is rolled back, and the list with it.
      Llamar<__BORRA>(p_transaccion, "LISPARAM_PKG.BORRA")(p_transaccion, id_lisparam);
    }

    internal static T Llamar<T>(IDbTransaction p_transaccion, String p_objeto) where T : class
    {
      try
      {
        return Funcion.Crear<T>(p_transaccion.Connection, null);
      }
      catch (Exception excepcion)
      {
        throw new DalrazoException(excepcion.Message, p_objeto);
      }
    }
  }
}

using System;
using System.Data;

namespace Dalrazo
{
  public static class UtilidadesBd
  {
    /// <summary>
    /// Ejecuta la función en una transacción que se confirma al terminar y se deshace si falla.
    /// La conexión se abre si está cerrada, y se cierra de nuevo al terminar.
    /// </summary>
    public static T Ejecutar<T>(IDbConnection p_conexion, Func<IDbTransaction, T> p_funcion)
    {
      Boolean abierta = p_conexion.State == ConnectionState.Open;
      if (!abierta)
        p_conexion.Open();
      try
      {
        using (IDbTransaction transaccion = p_conexion.BeginTransaction())
        {
          T resultado;
          try
          {
            resultado = p_funcion(transaccion);
          }
          catch
          {
            transaccion.Rollback();
            throw;
          }
          transaccion.Commit();
          return resultado;
        }
      }
      finally
      {
        if (!abierta)
          p_conexion.Close();
      }
    }
  }
}

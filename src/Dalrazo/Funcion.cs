/*
 * Turns a delegate type into a compiled function that calls a stored database object. Crear reads
 * the object name and the parameters from the delegate's Invoke method and keeps them in a
 * Llamada. The compiled lambda boxes each argument after the transaction into an array and calls
 * Llamada.Ejecutar. It then writes ref and out values back from that array and converts the
 * result. Ejecutar builds one stored-procedure command per call, binds each slot by name and
 * direction, and either reads rows into a list or executes and copies the outputs back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dalrazo.Rf.RecepcionProveedor;

namespace Dalrazo
{
  /// <summary>
  /// Builds delegates that run a database function or procedure. The delegate type names the
  /// object with [Nombre]; its first argument is the transaction, every other argument is one
  /// parameter of the same name, and the VARCHAR2/NUMBER/ROWID attributes give the sizes.
  /// </summary>
  public static class Funcion
  {
    /// <param name="p_conexion">Conexión sobre la que se ejecuta.</param>
    /// <param name="p_propietario">Esquema propietario del objeto, o null.</param>
    public static TDelegate Crear<TDelegate>(IDbConnection p_conexion, String p_propietario) where TDelegate : class
    {
      Type tipo = typeof(TDelegate);
      // A delegate type without [Nombre] leaves nombre null, and building the Llamada below then
      // throws a NullReferenceException.
      NombreAttribute nombre = (NombreAttribute)Attribute.GetCustomAttribute(tipo, typeof(NombreAttribute));
      MethodInfo invoke = tipo.GetMethod("Invoke");
      ParameterInfo[] parametros = invoke.GetParameters();

      // With an owner such as "ESQ" the name becomes "ESQ.GLOBAL.GAUNITIP_C_CONVER_GAART". A null
      // or empty owner keeps the name as is.
      Llamada llamada = new Llamada(p_conexion, String.IsNullOrEmpty(p_propietario) ? nombre.Nombre : p_propietario + "." + nombre.Nombre, parametros, invoke.ReturnParameter);

      // (p_transaccion, p_a, out p_b) => { valores = {p_a, p_b}; r = llamada.Ejecutar(p_transaccion, valores); p_b = valores[1]; return r; }
      ParameterExpression[] argumentos = parametros.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
      ParameterExpression valores = Expression.Variable(typeof(Object[]), "valores");
      ParameterExpression resultado = Expression.Variable(typeof(Object), "resultado");
      List<Expression> cuerpo = new List<Expression>();
      // Slot i-1 holds delegate parameter i, because parameter 0 is the transaction. Value types
      // are boxed, and out slots start with their default.
      cuerpo.Add(Expression.Assign(valores, Expression.NewArrayInit(typeof(Object), argumentos.Skip(1).Select(a => Expression.Convert(a, typeof(Object))))));
      // The first delegate parameter must be an IDbTransaction, or building this call expression
      // fails.
      cuerpo.Add(Expression.Assign(resultado, Expression.Call(Expression.Constant(llamada), typeof(Llamada).GetMethod("Ejecutar"), argumentos[0], valores)));
      for (Int32 i = 1; i < parametros.Length; i++)
        if (parametros[i].ParameterType.IsByRef)
          cuerpo.Add(Expression.Assign(argumentos[i], Expression.Convert(Expression.ArrayIndex(valores, Expression.Constant(i - 1)), argumentos[i].Type)));
      if (invoke.ReturnType != typeof(void))
        cuerpo.Add(Expression.Convert(resultado, invoke.ReturnType));
      else
        cuerpo.Add(Expression.Empty());

      // A new lambda is compiled on each Crear call. The Llamada is a constant inside it, shared
      // by all of that delegate's invocations.
      return Expression.Lambda<TDelegate>(Expression.Block(invoke.ReturnType, new[] { valores, resultado }, cuerpo), argumentos).Compile();
    }

    /// <summary>
    /// One call of the database object with its parameters.
    /// </summary>
    private class Llamada
    {
      /// <summary>
      /// Set once per delegate. conexion is fixed, so each transaction passed to Ejecutar must
      /// belong to it.
      /// </summary>
      private readonly IDbConnection conexion;
      private readonly String objeto;
      private readonly ParameterInfo[] parametros;
      private readonly ParameterInfo retorno;
      // Set when the object returns rows: the type of each row.
      private readonly Type registro;

      public Llamada(IDbConnection p_conexion, String p_objeto, ParameterInfo[] p_parametros, ParameterInfo p_retorno)
      {
        conexion = p_conexion;
        objeto = p_objeto;
        parametros = p_parametros;
        retorno = p_retorno;
        // Only an exact IEnumerable<T> return type switches to reading rows; a List<T> or array
        // return is handled as a single return value.
        if (retorno.ParameterType.IsGenericType && retorno.ParameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
          registro = retorno.ParameterType.GetGenericArguments()[0];
      }

      public Object Ejecutar(IDbTransaction p_transaccion, Object[] p_valores)
      {
        using (IDbCommand comando = conexion.CreateCommand())
        {
          comando.Connection = conexion;
          comando.Transaction = p_transaccion;
          comando.CommandType = CommandType.StoredProcedure;
          comando.CommandText = objeto;

          IDbDataParameter[] argumentos = new IDbDataParameter[p_valores.Length];
          for (Int32 i = 0; i < argumentos.Length; i++)
          {
            ParameterInfo parametro = parametros[i + 1];
            // out gives Output, ref gives InputOutput and everything else gives Input. Output
            // parameters are sent without a value.
            argumentos[i] = Parametro(comando, parametro.Name, parametro,
              parametro.IsOut ? ParameterDirection.Output : parametro.ParameterType.IsByRef ? ParameterDirection.InputOutput : ParameterDirection.Input);
            if (argumentos[i].Direction != ParameterDirection.Output)
              argumentos[i].Value = Valor(p_valores[i], argumentos[i].DbType);
          }

          // Rows are returned before any return-value parameter is added and before
          // ExecuteNonQuery runs.
          if (registro != null)
            return Registros(comando);

          IDbDataParameter resultado = null;
          // Added after the arguments, named RETURN_VALUE, with the sizes taken from the [return:
          // ...] attribute.
          if (retorno.ParameterType != typeof(void))
            resultado = Parametro(comando, "RETURN_VALUE", retorno, ParameterDirection.ReturnValue);

          comando.ExecuteNonQuery();

          // Each output is converted to the element type, for example a decimal 42 into Int32 42
          // for an out Int32?.
          for (Int32 i = 0; i < argumentos.Length; i++)
            if (parametros[i + 1].ParameterType.IsByRef)
              p_valores[i] = Convertir(argumentos[i].Value, parametros[i + 1].ParameterType.GetElementType());
          return resultado == null ? null : Convertir(resultado.Value, retorno.ParameterType);
        }
      }

      // Each row becomes one record; columns fill the record's fields or properties of the same name.
      private Object Registros(IDbCommand p_comando)
      {
        IList lista = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(registro));
        using (IDataReader lector = p_comando.ExecuteReader())
          while (lector.Read())
          {
            // registro needs a public parameterless constructor.
            Object fila = Activator.CreateInstance(registro);
            for (Int32 i = 0; i < lector.FieldCount; i++)
            {
              // Columns that match no public field or property are skipped, and if several members
              // match, the first one is used.
              MemberInfo miembro = registro.GetMember(lector.GetName(i), MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).FirstOrDefault();
              if (miembro is FieldInfo)
                ((FieldInfo)miembro).SetValue(fila, Convertir(lector.GetValue(i), ((FieldInfo)miembro).FieldType));
              else if (miembro is PropertyInfo)
                ((PropertyInfo)miembro).SetValue(fila, Convertir(lector.GetValue(i), ((PropertyInfo)miembro).PropertyType), null);
            }
            lista.Add(fila);
          }
        return lista;
      }

      private static IDbDataParameter Parametro(IDbCommand p_comando, String p_nombre, ParameterInfo p_parametro, ParameterDirection p_direccion)
      {
        IDbDataParameter parametro = p_comando.CreateParameter();
        parametro.ParameterName = p_nombre;
        parametro.Direction = p_direccion;
        Type tipo = p_parametro.ParameterType.IsByRef ? p_parametro.ParameterType.GetElementType() : p_parametro.ParameterType;
        // Int32? becomes Int32, which is primitive, so it maps to DbType.Decimal. A type outside
        // these cases keeps the provider's default DbType.
        tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
        if (tipo == typeof(String))
          parametro.DbType = DbType.String;
        else if (tipo == typeof(DateTime))
          parametro.DbType = DbType.DateTime;
        else if (tipo == typeof(Boolean))
          parametro.DbType = DbType.Boolean;
        else if (tipo.IsPrimitive || tipo == typeof(Decimal))
          parametro.DbType = DbType.Decimal;
        SizeAttribute tamaño = (SizeAttribute)Attribute.GetCustomAttribute(p_parametro, typeof(SizeAttribute));
        if (tamaño != null)
        {
          parametro.Size = tamaño.StringLength;
          parametro.Precision = tamaño.NumericPrecision;
          parametro.Scale = tamaño.NumericScale;
        }
        p_comando.Parameters.Add(parametro);
        return parametro;
      }

      private static Object Valor(Object p_valor, DbType p_tipo)
      {
        if (p_valor == null)
          return DBNull.Value;
        // For example, Int32 8 becomes 8m for a DbType.Decimal parameter.
        return p_tipo == DbType.Decimal ? Convert.ToDecimal(p_valor, CultureInfo.InvariantCulture) : p_valor;
      }

      private static Object Convertir(Object p_valor, Type p_tipo)
      {
        Type subyacente = Nullable.GetUnderlyingType(p_tipo);
        if (p_valor == null || p_valor is DBNull)
          return p_tipo.IsValueType && subyacente == null ? Activator.CreateInstance(p_tipo) : null;
        // When narrowing a decimal, Convert.ChangeType rounds to the nearest integer and ties go
        // to the even one: 12.7 becomes 13 and 12.5 becomes 12 for Int32.
        return Convert.ChangeType(p_valor, subyacente ?? p_tipo, CultureInfo.InvariantCulture);
      }
    }
  }
}

// Stand-in for Oracle's managed driver (Oracle.ManagedDataAccess.Client): the .NET Framework
// driver is not served here and no Oracle server can be had, so these classes hand on to
// Npgsql against the PostgreSQL stand-in of the ERP schema. "Data Source" is host:port/database.
// They keep what the project relies on from Oracle's provider: a ReturnValue parameter receives
// the function's result, and a transaction's Connection is the connection that began it.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
  public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
  {
    public OracleConnectionStringBuilder()
    {
    }

    public OracleConnectionStringBuilder(String p_cadena)
    {
      ConnectionString = p_cadena;
    }

    public String UserID { get { return Leer("User Id"); } set { this["User Id"] = value; } }
    public String Password { get { return Leer("Password"); } set { this["Password"] = value; } }
    public String DataSource { get { return Leer("Data Source"); } set { this["Data Source"] = value; } }

    private String Leer(String p_clave)
    {
      Object valor;
      return TryGetValue(p_clave, out valor) ? Convert.ToString(valor) : null;
    }
  }

  public sealed class OracleConnection : DbConnection
  {
    private readonly NpgsqlConnection conexion;
    private String cadena;

    public OracleConnection(String p_cadena)
    {
      conexion = new NpgsqlConnection();
      ConnectionString = p_cadena;
    }

    internal NpgsqlConnection Npgsql { get { return conexion; } }

    // Kept as given; like Oracle's driver, Data Source is resolved only when the connection opens.
    public override String ConnectionString { get { return cadena; } set { cadena = value; } }

    public override String Database { get { return conexion.Database; } }
    public override String DataSource { get { return conexion.DataSource; } }
    public override String ServerVersion { get { return conexion.ServerVersion; } }
    public override ConnectionState State { get { return conexion.State; } }
    public override void ChangeDatabase(String p_bd) { conexion.ChangeDatabase(p_bd); }
    public override void Open()
    {
      // host:port/database, as in Oracle's EZConnect form.
      var oracle = new OracleConnectionStringBuilder(cadena);
      var origen = oracle.DataSource ?? "";
      var barra = origen.IndexOf('/');
      var servidor = barra < 0 ? origen : origen.Substring(0, barra);
      var dosPuntos = servidor.LastIndexOf(':');
      // A Data Source without a port gets PostgreSQL's 5432 here, where Oracle's EZConnect form
      // defaults to 1521. A non-numeric port throws FormatException from Int32.Parse.
      var npgsql = new NpgsqlConnectionStringBuilder
      {
        Host = dosPuntos < 0 ? servidor : servidor.Substring(0, dosPuntos),
        Port = dosPuntos < 0 ? 5432 : Int32.Parse(servidor.Substring(dosPuntos + 1)),
        Database = barra < 0 ? null : origen.Substring(barra + 1),
        Username = oracle.UserID,
        Password = oracle.Password
      };
      conexion.ConnectionString = npgsql.ConnectionString;
      conexion.Open();
    }
    public override void Close() { conexion.Close(); }

    protected override DbTransaction BeginDbTransaction(IsolationLevel p_nivel)
    {
      return new OracleTransaction(this, conexion.BeginTransaction(p_nivel));
    }

    protected override DbCommand CreateDbCommand()
    {
      return new OracleCommand { Connection = this };
    }

    protected override void Dispose(Boolean p_liberando)
    {
      if (p_liberando)
        conexion.Dispose();
      base.Dispose(p_liberando);
    }
  }

  public sealed class OracleTransaction : DbTransaction
  {
    private readonly OracleConnection conexion;

    internal OracleTransaction(OracleConnection p_conexion, NpgsqlTransaction p_transaccion)
    {
      conexion = p_conexion;
      Npgsql = p_transaccion;
    }

    internal NpgsqlTransaction Npgsql { get; private set; }
    protected override DbConnection DbConnection { get { return conexion; } }
    public override IsolationLevel IsolationLevel { get { return Npgsql.IsolationLevel; } }
    public override void Commit() { Npgsql.Commit(); }
    public override void Rollback() { Npgsql.Rollback(); }
  }

  public sealed class OracleCommand : DbCommand
  {
    private readonly NpgsqlCommand comando = new NpgsqlCommand();
    private OracleConnection conexion;
    private OracleTransaction transaccion;

    public override String CommandText { get { return comando.CommandText; } set { comando.CommandText = value; } }
    public override Int32 CommandTimeout { get { return comando.CommandTimeout; } set { comando.CommandTimeout = value; } }
    public override CommandType CommandType { get { return comando.CommandType; } set { comando.CommandType = value; } }
    public override Boolean DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get { return comando.UpdatedRowSource; } set { comando.UpdatedRowSource = value; } }
    protected override DbParameterCollection DbParameterCollection { get { return comando.Parameters; } }

    protected override DbConnection DbConnection
    {
      get { return conexion; }
      set
      {
        conexion = (OracleConnection)value;
        comando.Connection = conexion == null ? null : conexion.Npgsql;
      }
    }

    protected override DbTransaction DbTransaction
    {
      get { return transaccion; }
      set
      {
        transaccion = (OracleTransaction)value;
        comando.Transaction = transaccion == null ? null : transaccion.Npgsql;
      }
    }

    public override void Cancel() { comando.Cancel(); }
    public override void Prepare() { comando.Prepare(); }
    protected override DbParameter CreateDbParameter() { return comando.CreateParameter(); }

    public override Int32 ExecuteNonQuery()
    {
      return ConRetorno(() => comando.ExecuteNonQuery());
    }

    public override Object ExecuteScalar()
    {
      return ConRetorno(() => comando.ExecuteScalar());
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior p_comportamiento)
    {
      return comando.ExecuteReader(p_comportamiento);
    }

    // Npgsql leaves a ReturnValue parameter empty; as an output parameter it takes the first
    // column of the result that no other output parameter names, which is the function's result.
    private T ConRetorno<T>(Func<T> p_ejecutar)
    {
      var retorno = comando.Parameters.Where(p => p.Direction == ParameterDirection.ReturnValue).ToList();
      retorno.ForEach(p => p.Direction = ParameterDirection.Output);
      try
      {
        return p_ejecutar();
      }
      finally
      {
        retorno.ForEach(p => p.Direction = ParameterDirection.ReturnValue);
      }
    }
  }
}

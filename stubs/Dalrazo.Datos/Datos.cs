// Stand-in for the host program's contract (Dalrazo.Datos): the host that loads this module
// is not part of the project, so only the members the module and its start call are here.
using System;
using System.Data;
using Dalrazo.Datos.Entidades;

namespace Dalrazo.Datos
{
  /// <summary>
  /// A module the host program opens from its menu.
  /// </summary>
  public interface IModulo
  {
    void Ejecutar(IConector conector, String nombre, System.Drawing.Image icono, IEmpresa empresa, object contexto);
  }

  /// <summary>
  /// The host's way to reach its data.
  /// </summary>
  public interface IConector
  {
  }

  /// <summary>
  /// Connector over the host's database connection.
  /// </summary>
  public class ConectorDb : IConector
  {
    public IDbConnection Conexion { get; private set; }

    public ConectorDb(IDbConnection p_conexion)
    {
      Conexion = p_conexion;
    }
  }
}

namespace Dalrazo.Datos.Entidades
{
  /// <summary>
  /// The company the host works for.
  /// </summary>
  public interface IEmpresa
  {
    String EMPGRUPO_COD { get; }
    String EMP_COD { get; }
  }

  /// <summary>
  /// The host's company entity.
  /// </summary>
  public class Empresa : IEmpresa
  {
    public String EMPGRUPO_COD { get; private set; }
    public String EMP_COD { get; private set; }

    public Empresa(String p_empgrupo_cod, String p_emp_cod)
    {
      EMPGRUPO_COD = p_empgrupo_cod;
      EMP_COD = p_emp_cod;
    }
  }
}

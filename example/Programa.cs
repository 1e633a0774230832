using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using Dalrazo.Datos;
using Dalrazo.Datos.Entidades;
using Dalrazo.Rf.RecepcionProveedor;

namespace Dalrazo.Rf.RecepcionProveedor.Ejemplo
{
  /// <summary>
  /// The host's part: connects, and opens the module for the company in App.config.
  /// Arguments: usuario password bd (bd as host:port/database).
  /// </summary>
  static class Programa
  {
    [STAThread]
    static void Main(String[] p_argumentos)
    {
      if (p_argumentos.Length != 3)
      {
        Console.Error.WriteLine("Uso: RecepcionProveedor.Ejemplo.exe usuario password bd");
        Environment.Exit(1);
      }
      Application.EnableVisualStyles();
      IDbConnection conexion = ConexionBd.ConectarOSalir(p_argumentos[0], p_argumentos[1], p_argumentos[2]);
      IEmpresa empresa = new Empresa(ConfigurationManager.AppSettings["empgrupo_cod"], ConfigurationManager.AppSettings["emp_cod"]);
      new ModuloRecepcionPorProveedor().Ejecutar(new ConectorDb(conexion), "Recepción por proveedor", null, empresa, null);
    }
  }
}

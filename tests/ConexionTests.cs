/*
 * Tests ConexionBd.Conectar and a call to a database package. A successful call returns a closed
 * connection that the caller opens. A failing call returns null and passes its message to the
 * callback. Ggmenvio_pkg.DESCRIP is checked with both a known and an unknown code.
 */
using System;
using System.Data;
using Dalrazo.Rf.RecepcionProveedor.Bd;
using Xunit;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  public class ConexionTests
  {
    [Fact]
    public void ConectarDevuelveUnaConexionQueAbre()
    {
      // Conectar does not open the connection; the caller opens it and disposes of it.
      IDbConnection conexion = ConexionBd.Conectar("dalrazo", "dalrazo", Bd.Datos);
      Assert.Equal(ConnectionState.Closed, conexion.State);
      conexion.Open();
      Assert.Equal(ConnectionState.Open, conexion.State);
      conexion.Dispose();
    }

    [Fact]
    public void ConectarSinControladorOSinBdDevuelveNullYElMensaje()
    {
      String mensaje = null;
      try
      {
        // The controlador setting selects the driver. Bd.Ajuste lasts for the rest of the run, so
        // the finally block restores OraManagedDA for later tests.
        Bd.Ajuste("controlador", "Desconocido");
        Assert.Null(ConexionBd.Conectar("dalrazo", "dalrazo", Bd.Datos, p_error => mensaje = p_error));
        Assert.Equal("\"Desconocido\" no disponible. Comprueba que esté instalado en tu proyecto.", mensaje);
      }
      finally
      {
        Bd.Ajuste("controlador", "OraManagedDA");
      }
      // An empty data source, a wrong password and a non-numeric port each return null with a
      // message. Only part of each driver message is asserted.
      Assert.Null(ConexionBd.Conectar("dalrazo", "dalrazo", "", p_error => mensaje = p_error));
      Assert.Equal("No se indicó base de datos", mensaje);
      Assert.Null(ConexionBd.Conectar("dalrazo", "mala", Bd.Datos, p_error => mensaje = p_error));
      Assert.Contains("dalrazo", mensaje);
      Assert.Null(ConexionBd.Conectar("dalrazo", "dalrazo", "127.0.0.1:abc/dalrazo", p_error => mensaje = p_error));
      Assert.Contains("format", mensaje);
    }

    [Fact]
    public void DescripDaLaDescripcionDelMedioDeEnvio()
    {
      IDbConnection conexion = Bd.Conectar();
      Assert.Equal("Agencia de transporte", UtilidadesBd.Ejecutar(conexion, p_transaccion => Ggmenvio_pkg.DESCRIP(p_transaccion, "AGE")));
      // For an unknown code, DESCRIP throws a DalrazoException whose Objeto names the package
      // function.
      DalrazoException error = Assert.Throws<DalrazoException>(() => UtilidadesBd.Ejecutar(conexion, p_transaccion => Ggmenvio_pkg.DESCRIP(p_transaccion, "NADA")));
      Assert.Equal("GGMENVIO_PKG.DESCRIP", error.Objeto);
    }
  }
}

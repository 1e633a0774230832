using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dalrazo.Rf.RecepcionProveedor.Impresion;
using Xunit;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  public class ImpresionTests
  {
    /// <summary>
    /// ConAjustes assigns its values to these keys by position, and any key past the last given
    /// value is removed.
    /// </summary>
    private static readonly String[] ajustes = { "impresion_servidor_dalrazo", "impresion_puerto", "impresion_servidor_reports", "impresion11g", "impresion7i_tiempo_espera" };

    /// <summary>
    /// The finally block removes every setting even when an assertion fails, because Bd.Ajuste
    /// changes last for the whole run.
    /// </summary>
    private static void ConAjustes(Action p_prueba, params String[] p_valores)
    {
      try
      {
        for (Int32 i = 0; i < ajustes.Length; i++)
          Bd.Ajuste(ajustes[i], i < p_valores.Length ? p_valores[i] : null);
        p_prueba();
      }
      finally
      {
        foreach (String ajuste in ajustes)
          Bd.Ajuste(ajuste, null);
      }
    }

    private static IControladorImpresion Obtener(System.Data.IDbTransaction p_transaccion)
    {
      // Stores the factory as Predeterminado, then builds the controller from the settings current
      // at this moment.
      ControladorImpresion.Predeterminado = ControladorImpresion.Obtener("dalrazo", "dalrazo", Bd.Datos);
      return ControladorImpresion.Predeterminado(p_transaccion);
    }

    [Fact]
    public void ObtenerEligeElControladorPorAjustesYParametros()
    {
      Bd.EnTransaccion(p_transaccion =>
      {
        // With no settings the 11g controller is chosen, and impresion11g set to directa selects
        // the direct variant.
        ConAjustes(() => Assert.IsType<ControladorImpresion11g>(Obtener(p_transaccion)));
        ConAjustes(() => Assert.IsType<ControladorImpresion11gDirecta>(Obtener(p_transaccion)), null, null, null, "directa");
        // A setting wins over the database's numeric port.
        ConAjustes(() => Assert.IsType<ControladorImpresionNula>(Obtener(p_transaccion)), null, "abc");

        // With the database's report server parameter cleared, the server setting brings back 11g.
        // A numeric impresion7i_tiempo_espera selects 7i, and a non-numeric one is rejected.
        Bd.Consulta<Int32>(p_transaccion, "UPDATE erp.param SET valor = NULL WHERE nombre = @a RETURNING 0", "PDA_IMPR_SERVIDOR_REPORTS");
        ConAjustes(() => Assert.IsType<ControladorImpresion11g>(Obtener(p_transaccion)), null, null, "rep_dalrazo");
        ConAjustes(() => Assert.IsType<ControladorImpresion7i>(Obtener(p_transaccion)), null, null, null, null, "5000");
        ConAjustes(() => Assert.Equal("No es un tiempo de espera válido", Assert.Throws<Exception>(() => Obtener(p_transaccion)).Message), null, null, null, null, "5s");
      });
    }

    [Fact]
    public void CadaDocumentoSeImprimeConSuPlantillaPorCadaControladorYDestino()
    {
      String carpeta = Path.Combine(Path.GetTempPath(), "impresion-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(carpeta);
      // The queue folder is named after the unique temp folder, so runs do not mix their printed
      // files. DestinoImpresora receives only its file name.
      String cola = Path.Combine(Environment.GetEnvironmentVariable("REPORTS_SPOOL") ?? "/tmp/reports-spool", "laser-" + Path.GetFileName(carpeta));
      Bd.EnTransaccion(p_transaccion =>
      {
        IControladorImpresion c11g = Obtener(p_transaccion);
        IControladorImpresion c7i = new ControladorImpresion7i("dalrazo", "dalrazo", Bd.Datos, 20000);
        IControladorImpresion directa = null;
        ConAjustes(() => directa = Obtener(p_transaccion), null, null, null, "DIRECTA");

        // Albarán 1001 with valued true and 2 copies. The PDF text must show the template and the
        // parameters, with valued true becoming P_VALORADO_SN = S.
        String pdf = (String)c11g.ImprimirAlbaran(p_transaccion, "RF", "G1", "E1", "C", "AC", 1001, true, 2, new DestinoPdfMemoria());
        Assert.StartsWith("%PDF-1.4", pdf);
        foreach (String linea in new[] { "(Informe: ALBCOMPRA.rdf)", "(p_n_albaran_des = 1001)", "(p_tip_vc = C)", "(P_VALORADO_SN = S)", "(P_COPIAS = 2)", "(destype = cache)" })
          Assert.Contains(linea, pdf);

        String fichero = Path.Combine(carpeta, "etiqueta.pdf");
        // A file destination returns the path it wrote to.
        Assert.Equal(fichero, directa.ImprimirEtiqueta(p_transaccion, "RF", "G1", "E1", "C", "AC", 1001, new DestinoPdf(fichero)));
        Assert.Contains("(Informe: ETIQCOMPRA.rdf)", File.ReadAllText(fichero));

        // The printer destination returns the report name, and the single file left in the queue
        // holds the parameters. Single also fails if more than one file was written.
        Assert.Contains("FACVENTA.rdf", (String)c7i.ImprimirFactura(p_transaccion, "RF", "G1", "E1", "V", "FV", 7, new DestinoImpresora(Path.GetFileName(cola))));
        Assert.Contains("(p_n_factura_des = 7)", File.ReadAllText(Directory.GetFiles(cola).Single()));

        Assert.Contains("(Informe: OFECOMPRA.rdf)", (String)c7i.ImprimirOferta(p_transaccion, "RF", "G1", "E1", "C", "OF", 3, new DestinoPdfMemoria()));
        pdf = (String)directa.ImprimirPedido(p_transaccion, "RF", "G1", "E1", "C", "PC", 1, new DestinoPdfMemoria());
        Assert.Contains("(p_plantilla = RF)", pdf);
        // The PDF's binary comment line comes back byte for byte.
        Assert.StartsWith("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n", pdf);

        // The database user and password go in the request's body, not in its address.
        foreach (IControladorImpresion controlador in new IControladorImpresion[] {
          new ControladorImpresion11g("127.0.0.1", 58891, "rep_dalrazo", "dalrazo", "dalrazo", Bd.Datos),
          new ControladorImpresion11gDirecta("127.0.0.1", 58891, "rep_dalrazo", "dalrazo", "dalrazo", Bd.Datos) })
          Assert.StartsWith("/reports/rwservlet report=PEDCOMPRA.rdf&userid=dalrazo/dalrazo@", Peticion(() => controlador.ImprimirPedido(p_transaccion, "RF", "G1", "E1", "C", "PC", 1, new DestinoPdfMemoria())));
      });
    }

    // The address and body of the request that the report server on 127.0.0.1:58891 receives; it
    // answers a PDF.
    private static String Peticion(Func<Object> p_imprimir)
    {
      // The listener starts before the print task so the request is not refused. It waits up to 20
      // s, answers a minimal PDF, and waits for the print to finish before returning the address
      // and the body.
      using (HttpListener servidor = new HttpListener())
      {
        servidor.Prefixes.Add("http://127.0.0.1:58891/");
        servidor.Start();
        Task<HttpListenerContext> peticion = servidor.GetContextAsync();
        Task<Object> impresion = Task.Run(p_imprimir);
        Assert.True(peticion.Wait(20000), "No llegó la petición");
        // The body is read before the response is closed.
        String cuerpo = new StreamReader(peticion.Result.Request.InputStream).ReadToEnd();
        peticion.Result.Response.ContentType = "application/pdf";
        peticion.Result.Response.Close(Encoding.ASCII.GetBytes("%PDF-1.4"), false);
        // If the print fails, Wait rethrows the failure wrapped in an AggregateException and fails
        // the test.
        impresion.Wait();
        return peticion.Result.Request.RawUrl + " " + cuerpo;
      }
    }

    /// <summary>
    /// A destination with destype mail, which the controllers reject as unsupported.
    /// </summary>
    private class DestinoCorreo : IDestinoImpresion
    {
      public IDictionary<String, Object> Parametros { get { return new Dictionary<String, Object> { { "destype", "mail" } }; } }
      public Object ProcesarResultado(String p_resultado) { return p_resultado; }
    }

    // Each in its own transaction: after an error PostgreSQL refuses the rest of the transaction.
    private static String Error(Func<System.Data.IDbTransaction, IControladorImpresion, Object> p_imprimir, IControladorImpresion p_controlador = null)
    {
      String mensaje = null;
      // Uses the given controller, or else builds one inside this transaction from the current
      // settings.
      Bd.EnTransaccion(p_transaccion => mensaje = Assert.Throws<Exception>(() => p_imprimir(p_transaccion, p_controlador ?? Obtener(p_transaccion))).Message);
      return mensaje;
    }

    [Fact]
    public void ErroresDeDestinoPlantillaEImpresion()
    {
      Assert.Equal("Error al imprimir albarán:\nDestino no soportado", Error((t, c) => c.ImprimirAlbaran(t, "RF", "G1", "E1", "C", "AC", 1, new DestinoCorreo())));
      String mensaje = Error((t, c) => c.ImprimirFactura(t, "RF", "G1", "E1", "V", "FX", 1, new DestinoPdfMemoria()));
      Assert.StartsWith("Error al obtener la plantilla para imprimir factura:\n", mensaje);
      Assert.Contains("No hay plantilla de FACTURAS de tipo FX para la opción RF", mensaje);
      // The PI orders' template is blank: the report server refuses it.
      mensaje = Error((t, c) => c.ImprimirPedido(t, "RF", "G1", "E1", "C", "PI", 1, new DestinoPdfMemoria()), new ControladorImpresion7i("dalrazo", "dalrazo", Bd.Datos, 20000));
      Assert.StartsWith("Error al imprimir pedido:\nError de impresión", mensaje);
      Assert.Contains("REP-0110", mensaje);
      Assert.StartsWith("Error al imprimir pedido:\nError de impresión", Error((t, c) => c.ImprimirPedido(t, "RF", "G1", "E1", "C", "PI", 1, new DestinoPdfMemoria())));
    }
  }
}

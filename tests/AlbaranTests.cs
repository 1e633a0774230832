/*
 * Tests how Albaran.Generar turns prepared orders into albaranes. The Pedido helper builds
 * one-line orders in memory. Each test passes them to Albaran.Generar and checks what it returns,
 * the rows it writes to erp.ggalb and erp.ggalblin, and the messages it raises. One test runs
 * through UtilidadesBd.Ejecutar instead of a rolled-back transaction, so it can check that a
 * failed generation leaves the albarán count and the pending quantity as they were.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  public class AlbaranTests
  {
    /// <summary>
    /// Builds an order with one line whose prepared quantity equals its ordered quantity and that
    /// holds the given lot details. The order always uses 100, the value the albaranes later report
    /// as GGCLIPR_COD.
    /// </summary>
    private static Pedido Pedido(String p_ggpedtip_cod, Int32 p_n_pedido, Int32 p_n_lin, Decimal p_cantidad, params DetalleRecepcion[] p_detalles)
    {
      Linea linea = new Linea(null, "G1", "E1", p_ggpedtip_cod, p_n_pedido, p_n_lin, null, null, null, p_cantidad);
      linea.C_PREPARADA = p_cantidad;
      foreach (DetalleRecepcion detalle in p_detalles)
        linea.DetallesRecepcion.Add(detalle);
      return new Pedido(p_ggpedtip_cod, p_n_pedido, 100, new[] { linea });
    }

    [Fact]
    public void CadaTipoDeAlbaranEnSuPasadaYUnAlbaranPorTipo()
    {
      Bd.EnTransaccion(p_transaccion =>
      {
        // Two PC orders and one PI order give exactly two albaranes, AC then AI, so orders of the
        // same type share one albarán. ToArray forces the enumeration inside the transaction.
        Albaran[] albaranes = Albaran.Generar(p_transaccion, "G1", "E1", new[] { Pedido("PC", 1, 1, 1), Pedido("PI", 1, 1, 1), Pedido("PC", 2, 1, 1) }).ToArray();

        Assert.Equal(new[] { "AC", "AI" }, albaranes.Select(p_albaran => p_albaran.GGALBTIP_COD));
        Assert.All(albaranes, p_albaran => Assert.Equal(100, p_albaran.GGCLIPR_COD));
        // Ordering string_agg by line id checks that both PC orders' lines went into the AC
        // albarán, in the order they were passed.
        Assert.Equal("PC/1/1, PC/2/1", Bd.Consulta<String>(p_transaccion,
          "SELECT string_agg(l.ggpedtip_cod || '/' || l.n_pedido || '/' || l.n_lin, ', ' ORDER BY l.id) FROM erp.ggalb a JOIN erp.ggalblin l ON l.ggalb_id = a.id WHERE a.ggalbtip_cod = @a AND a.n_albaran = @b", "AC", albaranes[0].N_ALBARAN));
        // Both albaranes must end in state C with n_lineas filled.
        Assert.Equal(2L, Bd.Consulta<Int64>(p_transaccion, "SELECT count(*) FROM erp.ggalb WHERE estado = @a AND n_lineas IS NOT NULL AND n_albaran IN (@b, @c)", "C", albaranes[0].N_ALBARAN, albaranes[1].N_ALBARAN));
      });
    }

    [Fact]
    public void UnErrorParaLaGeneracionYNoSeGuardaNada()
    {
      // A plain connection is used here rather than a rolled-back transaction, so the counts read
      // afterwards show whether anything was kept.
      IDbConnection conexion = Bd.Conectar();
      Func<Int64> albaranes = () => RecepcionTests.Consulta<Int64>(conexion, "SELECT count(*) FROM erp.ggalb");
      Int64 antes = albaranes();
      Decimal pendiente = RecepcionTests.Pendiente(conexion, "PC", 2, 1);

      // PC/2 is valid and PC/1 asks for 999. The error comes from the second order, yet PC/2's
      // pending quantity must also stay unchanged.
      Exception error = Assert.Throws<Exception>(() => UtilidadesBd.Ejecutar(conexion, p_transaccion =>
        Albaran.Generar(p_transaccion, "G1", "E1", new[] { Pedido("PC", 2, 1, 1), Pedido("PC", 1, 1, 999) }).ToArray()));
      Assert.StartsWith("La cantidad 999 de la línea PC/1/1 es mayor que la pendiente", error.Message);
      Assert.Equal(antes, albaranes());
      Assert.Equal(pendiente, RecepcionTests.Pendiente(conexion, "PC", 2, 1));

      Bd.EnTransaccion(p_transaccion =>
      {
        // The line asks for 2 but its only lot carries 1, so the lot total does not match the
        // line.
        error = Assert.Throws<Exception>(() => Albaran.Generar(p_transaccion, "G1", "E1", new[] { Pedido("PC", 2, 1, 2, new DetalleRecepcion("L1", "U-01", 1)) }).ToArray());
        Assert.Equal("Los lotes de la línea PC/2/1 suman 1 y la línea 2", error.Message);
      });
      Bd.EnTransaccion(p_transaccion =>
      {
        error = Assert.Throws<Exception>(() => Albaran.Generar(p_transaccion, "G1", "E1", new[] { Pedido("PC", 4, 1, 1) }).ToArray());
        Assert.Equal("El pedido PC/4 no es un pedido de compra abierto de la empresa E1", error.Message);
      });
      Bd.EnTransaccion(p_transaccion =>
      {
        // An order that every pass reports not yet deliverable ends the run with the check's message.
        Bd.Consulta<Int32>(p_transaccion, "WITH t AS (INSERT INTO erp.ggpedtip VALUES (@a, @b, @c, @d, NULL)) INSERT INTO erp.ggped (empgrupo_cod, emp_cod, tip_vc, ggpedtip_cod, n_pedido, ggclipr_cod) VALUES (@a, @b, @c, @d, 1, 100) RETURNING 0", "G1", "E1", "C", "PX");
        // Runs on its own task with a 20 s limit, so a generation that keeps retrying the PX order
        // fails the test instead of hanging it.
        Task<Exception> generacion = Task.Run(() => Record.Exception(() => Albaran.Generar(p_transaccion, "G1", "E1", new[] { Pedido("PC", 2, 1, 1), Pedido("PX", 1, 1, 1) }).ToArray()));
        Assert.True(generacion.Wait(20000), "Albaran.Generar no terminó");
        Assert.Equal("El tipo de pedido PX no tiene tipo de albarán", generacion.Result.Message);
      });
    }
  }
}

/*
 * Tests receiving goods from a supplier. It works end to end through the module's windows, driven
 * step by step by Pantalla.Conducir, and also directly on the Recepcion and Detalles classes. The
 * helpers read pending quantities from erp.ggpedlin, fill one detail entry, and open a line's
 * details window from the grid. The window test commits real albaranes, so it compares pending
 * quantities before and after rather than against fixed values.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dalrazo.Datos;
using Dalrazo.Datos.Entidades;
using Xunit;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  public class RecepcionTests
  {
    /// <summary>
    /// Pending is the ordered quantity minus the delivered quantity of one order line, read in a
    /// transaction of its own.
    /// </summary>
    internal static Decimal Pendiente(IDbConnection p_conexion, String p_ggpedtip_cod, Int32 p_n_pedido, Int32 p_n_lin)
    {
      return Consulta<Decimal>(p_conexion, "SELECT c_pedida - c_entregada FROM erp.ggpedlin WHERE ggpedtip_cod = @a AND n_pedido = @b AND n_lin = @c", p_ggpedtip_cod, p_n_pedido, p_n_lin);
    }

    internal static T Consulta<T>(IDbConnection p_conexion, String p_sql, params Object[] p_valores)
    {
      return UtilidadesBd.Ejecutar(p_conexion, p_transaccion => Bd.Consulta<T>(p_transaccion, p_sql, p_valores));
    }

    /// <summary>
    /// Fills one location, lot and quantity entry as text and presses Acumular, so the form's own
    /// parsing handles the values.
    /// </summary>
    private static void Detalle(Form p_ventana, String p_ubicacion, String p_lote, String p_cantidad)
    {
      p_ventana.Control<TextBox>("txtUbicacion").Text = p_ubicacion;
      p_ventana.Control<TextBox>("txtLote").Text = p_lote;
      p_ventana.Control<TextBox>("txtCantidad").Text = p_cantidad;
      p_ventana.Control<Button>("btnAcumular").PerformClick();
    }

    private static void AbrirLinea(Form p_ventana, String p_ggpedtip_cod, Int32 p_n_pedido, Int32 p_n_lin)
    {
      DataGridView lineas = p_ventana.Control<DataGridView>("grdLineas");
      // Single fails unless exactly one grid row is bound to that line. The details window it
      // opens is modal, so the next step acts on it.
      lineas.CurrentCell = lineas.Rows.Cast<DataGridViewRow>().Select(p_fila => p_fila.Cells[0])
        .Single(p_celda => ((Linea)p_celda.OwningRow.DataBoundItem).GGPEDTIP_COD == p_ggpedtip_cod && ((Linea)p_celda.OwningRow.DataBoundItem).N_PEDIDO == p_n_pedido && ((Linea)p_celda.OwningRow.DataBoundItem).N_LIN == p_n_lin);
      p_ventana.Control<Button>("btnDetalles").PerformClick();
    }

    [Fact]
    public void RecibirMercanciaDeUnProveedorDesdeElModulo()
    {
      IDbConnection conexion = Bd.Conectar();
      // Read before the run because the confirmation commits, and the final checks subtract from
      // these values.
      Decimal pc = Pendiente(conexion, "PC", 1, 1), pi = Pendiente(conexion, "PI", 1, 2);
      String nombre = null, albaranes = null;
      Boolean confirmable = true;
      Int32 lineasAntes = 0, lineasDespues = 0;

      Pantalla.Conducir(
        () => new ModuloRecepcionPorProveedor().Ejecutar(new ConectorDb(conexion), "Recepción", null, new Empresa("G1", "E1"), null),
        p_ventana =>
        {
          p_ventana.Control<TextBox>("txtProveedor").Text = "100";
          // Validating the supplier box loads the supplier's name and pending lines.
          p_ventana.ValidateChildren();
          nombre = p_ventana.Control<Label>("lblNombre").Text;
          lineasAntes = p_ventana.Control<DataGridView>("grdLineas").Rows.Count;
          // Before any detail is entered, Confirmar is disabled, as the assertion near the end
          // checks.
          confirmable = p_ventana.Control<Button>("btnConfirmar").Enabled;
          AbrirLinea(p_ventana, "PC", 1, 1);
        },
        p_detalles =>
        {
          // The two U-01/L1 entries, 3 and 1, add up to 4 and U-02/L2 gets 2. The total of 6
          // matches the drop in PC/1/1's pending quantity and the lot rows "L1 U-01 4, L2 U-02 2".
          Detalle(p_detalles, "U-01", "L1", "3");
          Detalle(p_detalles, "U-02", "L2", "2");
          Detalle(p_detalles, "U-01", "L1", "1");
          p_detalles.Control<Button>("btnAceptar").PerformClick();
        },
        p_ventana => AbrirLinea(p_ventana, "PC", 1, 1),
        p_detalles =>
        {
          // Cancelar leaves the line's details as they were.
          Detalle(p_detalles, "U-01", "L1", "2");
          p_detalles.Control<Button>("btnCancelar").PerformClick();
        },
        p_ventana => AbrirLinea(p_ventana, "PI", 1, 2),
        p_detalles =>
        {
          // 12 units for PI/1/2 receive its whole pending quantity, which is why its row leaves
          // the grid.
          Detalle(p_detalles, "U-03", "L9", "12");
          p_detalles.Control<Button>("btnAceptar").PerformClick();
        },
        p_ventana =>
        {
          // Leaving the supplier box with the same code keeps what was prepared.
          p_ventana.ValidateChildren();
          // Confirming writes one albarán per type, AC for the PC line and AI for the PI line, and
          // lists them in lblAlbaranes.
          p_ventana.Control<Button>("btnConfirmar").PerformClick();
          albaranes = p_ventana.Control<Label>("lblAlbaranes").Text;
          lineasDespues = p_ventana.Control<DataGridView>("grdLineas").Rows.Count;
          p_ventana.Close();
        });

      Assert.Equal("Suministros Norte S.L.", nombre);
      Assert.False(confirmable);
      // PI/1/2 was received whole, so its line is no longer pending.
      Assert.Equal(lineasAntes - 1, lineasDespues);
      Assert.Equal(pc - 6, Pendiente(conexion, "PC", 1, 1));
      Assert.Equal(pi - 12, Pendiente(conexion, "PI", 1, 2));
      // The highest number of each type is the albarán this test just committed.
      Int32 n_ac = Consulta<Int32>(conexion, "SELECT max(n_albaran) FROM erp.ggalb WHERE ggalbtip_cod = @a", "AC");
      Int32 n_ai = Consulta<Int32>(conexion, "SELECT max(n_albaran) FROM erp.ggalb WHERE ggalbtip_cod = @a", "AI");
      Assert.Equal(String.Format("Albaranes: AC/{0}, AI/{1}", n_ac, n_ai), albaranes);
      Assert.Equal("L1 U-01 4, L2 U-02 2", Consulta<String>(conexion,
        "SELECT string_agg(t.lote || ' ' || t.gaubic_cod || ' ' || t.c_unid1, ', ' ORDER BY t.lote) FROM erp.ggalb a JOIN erp.ggalblin l ON l.ggalb_id = a.id JOIN erp.ggalblote t ON t.ggalblin_id = l.id WHERE a.ggalbtip_cod = @a AND a.n_albaran = @b", "AC", n_ac));
      Assert.Equal(12m, Consulta<Decimal>(conexion, "SELECT c_total FROM erp.ggalb WHERE ggalbtip_cod = @a AND n_albaran = @b AND estado = @c", "AI", n_ai, "C"));
    }

    [Fact]
    public void UnConectorQueNoEsConectorDbNoAbreElFormulario()
    {
      Int32 ventanas = Application.OpenForms.Count;
      // A connector that is not a ConectorDb throws before any window opens, so the open-form
      // count is unchanged.
      Assert.Throws<NotSupportedException>(() => new ModuloRecepcionPorProveedor().Ejecutar(new OtroConector(), "Recepción", null, new Empresa("G1", "E1"), null));
      Assert.Equal(ventanas, Application.OpenForms.Count);
    }

    private class OtroConector : IConector
    {
    }

    [Fact]
    public void UnNuevoProveedorRecargaNombreYLineas()
    {
      // Setting GGCLIPR_COD reloads the name and lines at once, and with nothing prepared the
      // reception cannot be confirmed.
      Recepcion recepcion = new Recepcion(Bd.Conectar(), "G1", "E1");
      recepcion.GGCLIPR_COD = 200;
      Assert.False(recepcion.PuedeConfirmar);
      Assert.Equal("Conservas del Sur S.A.", recepcion.GGCLIPR_NOMBRE);
      Assert.Equal(new[] { "PC/3/1 7" }, recepcion.Lineas.Select(p_linea => String.Format("{0}/{1}/{2} {3}", p_linea.GGPEDTIP_COD, p_linea.N_PEDIDO, p_linea.N_LIN, p_linea.C_PENDIENTE)));
      recepcion.GGCLIPR_COD = 100;
      Assert.Equal("Suministros Norte S.L.", recepcion.GGCLIPR_NOMBRE);
      Assert.Contains("PC/1/2 ACE1 Aceite de oliva 1 l A1 20", recepcion.Lineas.Select(p_linea => String.Format("{0}/{1}/{2} {3} {4} {5} {6}", p_linea.GGPEDTIP_COD, p_linea.N_PEDIDO, p_linea.N_LIN, p_linea.GAART_COD, p_linea.GAART_DESCRIP, p_linea.GAALMNOM_COD, p_linea.C_PENDIENTE)));
      // Supplier 100's list leaves out order 3, which belongs to supplier 200, and order 4.
      Assert.DoesNotContain(recepcion.Lineas, p_linea => p_linea.N_PEDIDO == 4 || p_linea.N_PEDIDO == 3);
      // An unknown supplier gives an empty name and no lines, not an exception.
      recepcion.GGCLIPR_COD = 999;
      Assert.Equal("", recepcion.GGCLIPR_NOMBRE);
      Assert.Empty(recepcion.Lineas);
    }

    [Fact]
    public void AcumularGuardaLaEntradaIncompletaSumaUbicacionYLoteYQuitaLoQueLlegaACero()
    {
      // Details for PC/1/1 in warehouse A1, article TOR6, starting with lot L1 at U-01 holding 2.
      Detalles detalles = new Detalles("PC", 1, 1, "A1", "TOR6", 10, new[] { new DetalleRecepcion("L1", "U-01", 2) });
      detalles.GAUBIC_COD = "U-01";
      detalles.C_UNID1 = 3;
      // Without a lot the entry is incomplete: Acumular keeps the location and quantity and adds
      // nothing.
      detalles.Acumular();
      Assert.Equal("U-01", detalles.GAUBIC_COD);
      Assert.Equal(3, detalles.C_UNID1);
      Assert.Equal(2, detalles.DetallesRecepcion.Single().C_UNID1);

      detalles.LOTE = "L1";
      // L1 at U-01 now matches the existing detail, so 2 + 3 = 5 and the quantity box is cleared.
      detalles.Acumular();
      Assert.Equal(5, detalles.DetallesRecepcion.Single().C_UNID1);
      Assert.Null(detalles.C_UNID1);

      detalles.GAUBIC_COD = "U-01"; detalles.LOTE = "L2"; detalles.C_UNID1 = 1;
      // A different lot at the same location becomes a second detail.
      detalles.Acumular();
      Assert.Equal(2, detalles.DetallesRecepcion.Count);

      detalles.GAUBIC_COD = "U-01"; detalles.LOTE = "L1"; detalles.C_UNID1 = -9;
      // 5 − 9 leaves −4 for L1, so that detail is removed and only L2 remains.
      detalles.Acumular();
      Assert.Equal("L2", detalles.DetallesRecepcion.Single().LOTE);
    }
  }
}

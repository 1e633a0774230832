/*
 * Tests the unit converters that Conversor.Obtener returns for the seed article TOR6. One kind is
 * fixed to an article and two units. The other is fixed to a unit parameter and takes the article
 * on each call. ConvertirVisual and ConvertirAVisual must undo each other, and argument checks run
 * before the transaction is used.
 */
using System;
using Dalrazo.Bd;
using Dalrazo.Bd.ConversionUnidades;
using Xunit;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  public class ConversorTests
  {
    [Fact]
    public void LosConversoresConviertenEnAmbosSentidosYModos()
    {
      // TOR6: primera unidad UD, segunda y de presentación CAJ, de 12 UD.
      Bd.EnTransaccion(p_transaccion =>
      {
        // A CAJ holds 12 UD, so 24 and 2 correspond. ConvertirVisual takes 24 to 2, and
        // ConvertirAVisual takes 2 back to 24.
        IConversorUnidadesArticulo cajasEnUnidades = Conversor.Obtener(p_transaccion, "G1", "TOR6", "CAJ", "UNI1");
        Assert.Equal(2m, cajasEnUnidades.ConvertirVisual(24));
        Assert.Equal(24m, cajasEnUnidades.ConvertirAVisual(2));

        // The same factor with the units chosen by type and by the PRESEN parameter:
        // ConvertirVisual takes 3 to 36 here.
        IConversorUnidadesArticulo unidadesEnCajas = Conversor.Obtener(p_transaccion, "G1", "TOR6", TipoUnidadArticulo.PrimeraUnidad, "PRESEN");
        Assert.Equal(36m, unidadesEnCajas.ConvertirVisual(3));
        Assert.Equal(3m, unidadesEnCajas.ConvertirAVisual(36));

        // The article and the unit type go on each call here, and the results match the
        // per-article converter above.
        IConversorUnidades uni1 = Conversor.Obtener(p_transaccion, "G1", "UNI1");
        Assert.Equal(2m, uni1.ConvertirVisual("TOR6", TipoUnidadArticulo.SegundaUnidad, 24));
        Assert.Equal(24m, uni1.ConvertirAVisual("TOR6", TipoUnidadArticulo.SegundaUnidad, 2));

        IConversorUnidades presen = Conversor.Obtener(p_transaccion, "G1", "PRESEN");
        Assert.Equal(2m, presen.ConvertirAVisual("TOR6", TipoUnidadArticulo.PrimeraUnidad, 24));
        // Giving the unit code UD yields the same result as PrimeraUnidad, since UD is TOR6's
        // first unit.
        Assert.Equal(2m, presen.ConvertirAVisual("TOR6", "UD", 24));
        Assert.Equal(24m, presen.ConvertirVisual("TOR6", "UD", 2));
      });
    }

    [Fact]
    public void ArgumentosMismaUnidadYUnidadSinFactor()
    {
      // The null checks fire before the transaction is touched, so a null transaction is enough
      // here, and each exception names the offending parameter.
      Assert.Equal("p_empgrupo_cod", Assert.Throws<ArgumentNullException>(() => Conversor.Obtener(null, null, "TOR6", "UD", "UNI1")).ParamName);
      Assert.Equal("p_gaart_cod", Assert.Throws<ArgumentNullException>(() => Conversor.Obtener(null, "G1", null, TipoUnidadArticulo.PrimeraUnidad, "UNI1")).ParamName);
      Assert.Equal("p_empgrupo_cod", Assert.Throws<ArgumentNullException>(() => Conversor.Obtener(null, null, "PRESEN")).ParamName);
      // Both a lower-case name and null are rejected with ArgumentException.
      foreach (String visual in new[] { "uni1", null })
        Assert.Equal("p_paramSGA_GAUNITIP_VISUAL", Assert.Throws<ArgumentException>(() => Conversor.Obtener(null, "G1", visual)).ParamName);

      Bd.EnTransaccion(p_transaccion =>
      {
        // SAC25 tiene una sola unidad: la cantidad vuelve igual.
        Assert.Equal(7m, Conversor.Obtener(p_transaccion, "G1", "SAC25", TipoUnidadArticulo.SegundaUnidad, "PRESEN").ConvertirVisual(7));

        // ACE1 no tiene factor para PAL, su unidad de presentación.
        DalrazoException error = Assert.Throws<DalrazoException>(() => Conversor.Obtener(p_transaccion, "G1", "PRESEN").ConvertirAVisual("ACE1", TipoUnidadArticulo.PrimeraUnidad, 6));
        // The missing factor is reported by the database function named in Objeto, and not by the
        // C# side.
        Assert.Equal("GLOBAL.GAUNITIP_C_CONVER_GAART", error.Objeto);
        Assert.Contains("El artículo ACE1 no tiene factor de conversión para la unidad PAL", error.Message);
      });
    }
  }
}

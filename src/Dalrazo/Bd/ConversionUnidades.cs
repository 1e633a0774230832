using System;

namespace Dalrazo.Bd
{
	/// <summary>
	/// Primera o segunda unidad de un artículo.
	/// </summary>
	public enum TipoUnidadArticulo
	{
		PrimeraUnidad,
		SegundaUnidad
	}

	/// <summary>
	/// Conversor entre una unidad de un artículo y su unidad visual.
	/// </summary>
	public interface IConversorUnidadesArticulo
	{
		Decimal? ConvertirVisual(Decimal? p_cantidadVisual);
		Decimal? ConvertirAVisual(Decimal? p_cantidad);
	}

	/// <summary>
	/// Conversor entre las unidades de cualquier artículo y la unidad visual.
	/// </summary>
	public interface IConversorUnidades
	{
		Decimal? ConvertirVisual(String p_gaart_cod, TipoUnidadArticulo p_tipoUnidadArticulo, Decimal? p_cantidadVisual);
		Decimal? ConvertirAVisual(String p_gaart_cod, TipoUnidadArticulo p_tipoUnidadArticulo, Decimal? p_cantidad);
		Decimal? ConvertirVisual(String p_gaart_cod, String p_gaunitip_cod, Decimal? p_cantidadVisual);
		Decimal? ConvertirAVisual(String p_gaart_cod, String p_gaunitip_cod, Decimal? p_cantidad);
	}
}

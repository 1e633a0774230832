using System;

namespace Dalrazo.Rf.RecepcionProveedor
{
	/// <summary>
	/// Detalle de recepción de una línea: ubicación, lote y cantidad de primera unidad.
	/// </summary>
	public class DetalleRecepcion
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="p_lote">Lote.</param>
		/// <param name="p_gaubic_cod">Código de ubicación.</param>
		/// <param name="p_c_unid1">Cantidad de primera unidad.</param>
		public DetalleRecepcion(String p_lote, String p_gaubic_cod, Decimal p_c_unid1)
		{
			LOTE = p_lote;
			GAUBIC_COD = p_gaubic_cod;
			C_UNID1 = p_c_unid1;
		}
		/// <summary>
		/// Lote.
		/// </summary>
		public String LOTE { get; private set; }
		/// <summary>
		/// Código de ubicación.
		/// </summary>
		public String GAUBIC_COD { get; private set; }
		/// <summary>
		/// Cantidad de primera unidad.
		/// </summary>
		public Decimal C_UNID1 { get; set; }
	}
}

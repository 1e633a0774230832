using System;
using System.Data;
using Dalrazo.Bd;
using Dalrazo.Rf.RecepcionProveedor.Bd;

namespace Dalrazo.Bd.ConversionUnidades
{
	/// <summary>
	/// Builds unit converters between an article's stored unit and the display unit. The display
	/// unit is chosen by the visual parameter: "UNI1" for the first unit, "PRESEN" for
	/// presentation.
	/// </summary>
	public static class Conversor
	{
		/// <summary>
		/// Obtener Conversor de unidades de artículo.
		/// </summary>
		/// <param name="p_transaccion">Transacción a usar.</param>
		/// <param name="p_empgrupo_cod">Código del grupo de empresas.</param>
		/// <param name="p_gaart_cod">Código de artículo.</param>
		/// <param name="p_gaunitip_ori">Código de unidad de tipo a la que se convertirá o desde la que se convertirá.</param>
		/// <param name="p_paramSGA_GAUNITIP_VISUAL">Parámtro que indica la unidad de visualización: UNI1 o PRESEN</param>
		/// <returns>Conversor de unidades de artículo.</returns>
		public static IConversorUnidadesArticulo Obtener(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, String p_gaunitip_ori, String p_paramSGA_GAUNITIP_VISUAL)
		{
			if (p_empgrupo_cod == null)
				throw new ArgumentNullException("p_empgrupo_cod");
			if (p_gaart_cod == null)
				throw new ArgumentNullException("p_gaart_cod");
			// The comparison is exact and case-sensitive. A null value also fails here and raises
			// ArgumentException, not ArgumentNullException.
			if (p_paramSGA_GAUNITIP_VISUAL != "UNI1" && p_paramSGA_GAUNITIP_VISUAL != "PRESEN")
				throw new ArgumentException("Solo se permite 'UNI1' o 'PRESEN'", "p_paramSGA_GAUNITIP_VISUAL");
			String v_gaunitip_primera;
			String v_gaunitip_segunda;
			// The article's units are read once here and fixed in the converter, so it does not
			// see later changes to them.
			Gaart_pkg.DAME_UNIDADES_ARTICULO(p_transaccion, p_empgrupo_cod, p_gaart_cod, out v_gaunitip_primera, out v_gaunitip_segunda);
			String v_gaunitip_des;
			// In PRESEN mode the display unit is the article's second unit.
			if (p_paramSGA_GAUNITIP_VISUAL == "UNI1")
				v_gaunitip_des = v_gaunitip_primera;
			else
				v_gaunitip_des = v_gaunitip_segunda;
			// p_gaunitip_ori is used as given, without checking it against the article's units.
			return new ConversorUnidadesArticulo(p_transaccion, p_empgrupo_cod, p_gaart_cod, p_gaunitip_ori, v_gaunitip_des);
		}
		/// <summary>
		/// Obtener Conversor de unidades de artículo entre otra y la unidad visual.
		/// </summary>
		/// <param name="p_transaccion">Transacción a usar.</param>
		/// <param name="p_empgrupo_cod">Código del grupo de empresas.</param>
		/// <param name="p_gaart_cod">Código de artículo.</param>
		/// <param name="p_tipoUnidadArticulo">Parámetro que indica la unidad de origen a convertir a visual o viceversa.</param>
		/// <param name="p_paramSGA_GAUNITIP_VISUAL">Parámtro que indica la unidad de visualización: UNI1 o PRESEN</param>
		/// <returns>Conversor de unidades de artículo.</returns>
		public static IConversorUnidadesArticulo Obtener(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, TipoUnidadArticulo p_tipoUnidadArticulo, String p_paramSGA_GAUNITIP_VISUAL)
		{
			if (p_empgrupo_cod == null)
				throw new ArgumentNullException("p_empgrupo_cod");
			if (p_gaart_cod == null)
				throw new ArgumentNullException("p_gaart_cod");
			if (p_paramSGA_GAUNITIP_VISUAL != "UNI1" && p_paramSGA_GAUNITIP_VISUAL != "PRESEN")
				throw new ArgumentException("Solo se permite 'UNI1' o 'PRESEN'", "p_paramSGA_GAUNITIP_VISUAL");
			String v_gaunitip_primera;
			String v_gaunitip_segunda;
			Gaart_pkg.DAME_UNIDADES_ARTICULO(p_transaccion, p_empgrupo_cod, p_gaart_cod, out v_gaunitip_primera, out v_gaunitip_segunda);
			String v_gaunitip_des;
			if (p_paramSGA_GAUNITIP_VISUAL == "UNI1")
				v_gaunitip_des = v_gaunitip_primera;
			else
				v_gaunitip_des = v_gaunitip_segunda;
			// Any value other than PrimeraUnidad selects the second unit as source.
			if (p_tipoUnidadArticulo == TipoUnidadArticulo.PrimeraUnidad)
				return new ConversorUnidadesArticulo(p_transaccion, p_empgrupo_cod, p_gaart_cod, v_gaunitip_primera, v_gaunitip_des);
			else
				return new ConversorUnidadesArticulo(p_transaccion, p_empgrupo_cod, p_gaart_cod, v_gaunitip_segunda, v_gaunitip_des);
		}
		/// <summary>
		/// Obtener Conversor de unidades de artículo entre otra y la unidad visual y la contraria.
		/// </summary>
		/// <param name="p_transaccion">Transacción a usar.</param>
		/// <param name="p_empgrupo_cod">Código del grupo de empresas.</param>
		/// <param name="p_paramSGA_GAUNITIP_VISUAL">Parámtro que indica la unidad de visualización: UNI1 o PRESEN</param>
		/// <returns>Conversor de unidades de artículo.</returns>
		public static IConversorUnidades Obtener(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_paramSGA_GAUNITIP_VISUAL)
		{
			if (p_empgrupo_cod == null)
				throw new ArgumentNullException("p_empgrupo_cod");
			if (p_paramSGA_GAUNITIP_VISUAL != "UNI1" && p_paramSGA_GAUNITIP_VISUAL != "PRESEN")
				throw new ArgumentException("Solo se permite 'UNI1' o 'PRESEN'", "p_paramSGA_GAUNITIP_VISUAL");
			// No article is fixed here; units are looked up again on every conversion call.
			return new ConversorUnidades(p_transaccion, p_empgrupo_cod, p_paramSGA_GAUNITIP_VISUAL);
		}
		/// <summary>
		/// Converts between one fixed source unit and the display unit of a single article. Every
		/// conversion between different units queries the database in the stored transaction.
		/// </summary>
		private class ConversorUnidadesArticulo : IConversorUnidadesArticulo
		{
			IDbTransaction transaccion;
			String empgrupo_cod;
			String gaart_cod;
			String gaunitip_ori;
			String gaunitip_des;
			public ConversorUnidadesArticulo(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_gaart_cod, String p_gaunitip_cod, String p_gaunitip_des)
			{
				transaccion = p_transaccion;
				empgrupo_cod = p_empgrupo_cod;
				gaart_cod = p_gaart_cod;
				gaunitip_ori = p_gaunitip_cod;
				gaunitip_des = p_gaunitip_des;
			}
			/// <summary>
			/// Convertir una cantidad de la unidad visual a la otra unidad.
			/// </summary>
			/// <param name="p_cantidadVisual">Cantidad a convertir.</param>
			/// <returns>Cantidad convertida a la otra unidad.</returns>
			public decimal? ConvertirVisual(decimal? p_cantidadVisual)
			{
				// Equal units return the quantity unchanged, including null, with no database
				// call.
				if (gaunitip_ori == gaunitip_des)
					return p_cantidadVisual;
				else
				{
					// The display unit is passed first and the stored unit third; ConvertirAVisual
					// swaps them. Every conversion uses the current date and time.
					return Global.GAUNITIP_C_CONVER_GAART(transaccion, empgrupo_cod, gaart_cod, DateTime.Now, gaunitip_des, null, gaunitip_ori, p_cantidadVisual);
				}
			}
			/// <summary>
			/// Convertir una cantidad visual de otra unidad a la unidad visual.
			/// </summary>
			/// <param name="p_cantidad">Cantidad a convertir.</param>
			/// <returns>Cantidad convertida a la unidad visual.</returns>
			public decimal? ConvertirAVisual(decimal? p_cantidad)
			{
				if (gaunitip_ori == gaunitip_des)
					return p_cantidad;
				else
				{
					return Global.GAUNITIP_C_CONVER_GAART(transaccion, empgrupo_cod, gaart_cod, DateTime.Now, gaunitip_ori, null, gaunitip_des, p_cantidad);
				}
			}
		}
		/// <summary>
		/// Resolves units per article on each call, so one instance serves many articles. Each call
		/// costs one or two unit lookups plus the conversion.
		/// </summary>
		private class ConversorUnidades : IConversorUnidades
		{
			IDbTransaction transaccion;
			String empgrupo_cod;
			String paramSGA_GAUNITIP_VISUAL;

			public ConversorUnidades(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_paramSGA_GAUNITIP_VISUAL)
			{
				transaccion = p_transaccion;
				empgrupo_cod = p_empgrupo_cod;
				paramSGA_GAUNITIP_VISUAL = p_paramSGA_GAUNITIP_VISUAL;
			}
			/// <summary>
			/// Convertir una cantidad visual a la primera o segunda unidad.
			/// </summary>
			/// <param name="p_gaart_cod">Código de artículo.</param>
			/// <param name="p_cantidadVisual">Cantidad a convertir.</param>
			/// <param name="p_tipoUnidadArticulo">Parámetro que indica la unidad de destino, primera o segunda.</param>
			/// <returns>Cantidad convertida a la primera o segunda unidad.</returns>
			public Decimal? ConvertirVisual(String p_gaart_cod, TipoUnidadArticulo p_tipoUnidadArticulo, Decimal? p_cantidadVisual)
			{
				String v_gaunitip_primera, v_gaunitip_segunda;
				// These units come from DAME_UNIDADES_ARTICULO. The string overload called next
				// resolves the display unit again, through DAME_ARTICULO_PRESEN.
				Gaart_pkg.DAME_UNIDADES_ARTICULO(transaccion, empgrupo_cod, p_gaart_cod, out v_gaunitip_primera, out v_gaunitip_segunda);
				// Convertimos la cantidad visual a la unidad pedida
				if (p_tipoUnidadArticulo == TipoUnidadArticulo.PrimeraUnidad)
					return ConvertirVisual(p_gaart_cod, v_gaunitip_primera, p_cantidadVisual);
				else
					return ConvertirVisual(p_gaart_cod, v_gaunitip_segunda, p_cantidadVisual);
			}
			/// <summary>
			/// Convertir la cantidad pasada en la primera o segunda unidad a unidad visual.
			/// </summary>
			/// <param name="p_gaart_cod">Código de artículo.</param>
			/// <param name="p_cantidad">Cantidad a convertir.</param>
			/// <param name="p_tipoUnidadArticulo">Parámetro que indica la unidad de origen, primera o segunda.</param>
			/// <returns>Cantidad convertida a la unidad visual</returns>
			public Decimal? ConvertirAVisual(String p_gaart_cod, TipoUnidadArticulo p_tipoUnidadArticulo, Decimal? p_cantidad)
			{
				String v_gaunidit1, v_gaunidit2, v_gaunitip_pre, v_gaunitip_uni1, v_gaunitip_segunda_visual, v_gaunitip_primera_visual;
				Cs_accspy_pkg.DAME_ARTICULO_PRESEN(transaccion, empgrupo_cod, p_gaart_cod, out v_gaunidit1, out v_gaunidit2, out v_gaunitip_pre, out v_gaunitip_uni1, out v_gaunitip_segunda_visual, out v_gaunitip_primera_visual);
				// mirar el tipo de unidad de origen: PRIMERASO SGUNDA
				String v_gaunitip_origen;
				// The source for the second unit is DAME_ARTICULO_PRESEN's second presentation
				// output, not the plain second unit.
				if (p_tipoUnidadArticulo == TipoUnidadArticulo.PrimeraUnidad)
					v_gaunitip_origen = v_gaunitip_uni1;
				else
					v_gaunitip_origen = v_gaunitip_segunda_visual;
				// mirar el tipo de unidad visual  PRIMERA O PEESEN
				String v_gaunitip_destino;
				// PRESEN mode takes the display unit from DAME_ARTICULO_PRESEN's first
				// presentation output, not from DAME_UNIDADES_ARTICULO.
				if (paramSGA_GAUNITIP_VISUAL == "UNI1")
					v_gaunitip_destino = v_gaunitip_uni1;
				else
					v_gaunitip_destino = v_gaunitip_primera_visual;
				// si son iguales entonces cant = cantidad
				if (v_gaunitip_origen == v_gaunitip_destino)
					return p_cantidad;
				// si son distintas efectuamos el cambio
				else
				{
					return Global.GAUNITIP_C_CONVER_GAART(transaccion, empgrupo_cod, p_gaart_cod, DateTime.Now, v_gaunitip_origen, null, v_gaunitip_destino, p_cantidad);
				}
			}
			/// <summary>
			/// Convertir la cantidad de una unidad a otra unidad visual.
			/// </summary>
			/// <param name="p_gaart_cod">Código de artículo.</param>
			/// <param name="p_gaunitip_cod">Código de unidad a convertir a la unidad visual.</param>
			/// <param name="p_cantidadVisual">Cantidad a convertir.</param>
			/// <returns>Cantidad convertida.</returns>
			public Decimal? ConvertirVisual(String p_gaart_cod, String p_gaunitip_cod, Decimal? p_cantidadVisual)
			{
				String v_gaunidit1, v_gaunidit2, v_gaunitip_pre, v_gaunitip_uni1, v_gaunitip_segunda_visual, v_gaunitip_primera_visual;
				Cs_accspy_pkg.DAME_ARTICULO_PRESEN(transaccion, empgrupo_cod, p_gaart_cod, out v_gaunidit1, out v_gaunidit2, out v_gaunitip_pre, out v_gaunitip_uni1, out v_gaunitip_segunda_visual, out v_gaunitip_primera_visual);
				String v_gaunitip_destino;
				if (paramSGA_GAUNITIP_VISUAL == "UNI1")
					v_gaunitip_destino = v_gaunitip_uni1;
				else
					v_gaunitip_destino = v_gaunitip_primera_visual;
				// si no son la misam la unidad y no es de tipo nulo hacemos el cambio , si no son la misma pero es nulo la unidad no podemos hacer el cambio no podemos hacer nada ni siquiera convertirlo
				if (p_gaunitip_cod != v_gaunitip_destino && !String.IsNullOrEmpty(p_gaunitip_cod) && !String.IsNullOrEmpty(v_gaunitip_destino))
				{
					// Here the display unit is passed as source and p_gaunitip_cod as target, the
					// reverse of ConvertirAVisual.
					return Global.GAUNITIP_C_CONVER_GAART(transaccion, empgrupo_cod, p_gaart_cod, DateTime.Now, v_gaunitip_destino, null, p_gaunitip_cod, p_cantidadVisual);
				}
				else
					return p_cantidadVisual;
			}
			/// <summary>
			/// Convertir la cantidad de una unidad a otra unidad visual.
			/// </summary>
			/// <param name="p_gaart_cod">Código de artículo.</param>
			/// <param name="p_gaunitip_cod">Código de unidad a convertir desde la unidad visual.</param>
			/// <param name="p_cantidad">Cantidad a convertir.</param>
			/// <returns>Cantidad convertida.</returns>
			public Decimal? ConvertirAVisual(String p_gaart_cod, String p_gaunitip_cod, Decimal? p_cantidad)
			{
				String v_gaunidit1, v_gaunidit2, v_gaunitip_pre, v_gaunitip_uni1, v_gaunitip_segunda_visual, v_gaunitip_primera_visual;
				Cs_accspy_pkg.DAME_ARTICULO_PRESEN(transaccion, empgrupo_cod, p_gaart_cod, out v_gaunidit1, out v_gaunidit2, out v_gaunitip_pre, out v_gaunitip_uni1, out v_gaunitip_segunda_visual, out v_gaunitip_primera_visual);
				String v_gaunitip_destino;
				if (paramSGA_GAUNITIP_VISUAL == "UNI1")
					v_gaunitip_destino = v_gaunitip_uni1;
				else
					v_gaunitip_destino = v_gaunitip_primera_visual;
				// si no son la misam la unidad y no es de tipo nulo hacemos el cambio , si no son la misma pero es nulo la unidad no podemos hacer el cambio no podemos hacer nada ni siquiera convertirlo
				if (p_gaunitip_cod != v_gaunitip_destino && !String.IsNullOrEmpty(p_gaunitip_cod) && !String.IsNullOrEmpty(v_gaunitip_destino))
				{
					return Global.GAUNITIP_C_CONVER_GAART(transaccion, empgrupo_cod, p_gaart_cod, DateTime.Now, p_gaunitip_cod, null, v_gaunitip_destino, p_cantidad);
				}
				else
					return p_cantidad;
			}
		}
	}
}

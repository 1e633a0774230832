using System;
using System.Collections.Generic;
using System.Linq;
using Dalrazo.Rf.RecepcionProveedor.Bd;
using System.Data;
using Dalrazo;

namespace Dalrazo.Rf.RecepcionProveedor
{
	/// <summary>
	/// Datos Albarán.
	/// </summary>
	public class Albaran
	{
		private string ggalbtip_cod;
		private int n_albaran;
		private int ggclipr_cod;
		private DateTime f_albaran;

		/// <summary>
		/// Código de tipo de albarán.
		/// </summary>
		public string GGALBTIP_COD { get { return ggalbtip_cod; } }
		/// <summary>
		/// Número de albarán.
		/// </summary>
		public int N_ALBARAN { get { return n_albaran; } }
		/// <summary>
		/// Código del proveedor.
		/// </summary>
		public int GGCLIPR_COD { get { return ggclipr_cod; } }
		/// <summary>
		/// Fecha del albarán.
		/// </summary>
		public DateTime F_ALBARAN { get { return f_albaran; } }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="p_ggalbtip_cod">Código de tipo de albarán.</param>
		/// <param name="p_n_albaran">Número de albarán.</param>
		/// <param name="p_ggclipr_cod">Código del proveedor.</param>
		/// <param name="p_f_albaran">Fecha del albarán.</param>
		public Albaran(string p_ggalbtip_cod, int p_n_albaran, int p_ggclipr_cod, DateTime p_f_albaran)
		{
			ggalbtip_cod = p_ggalbtip_cod;
			n_albaran = p_n_albaran;
			ggclipr_cod = p_ggclipr_cod;
			f_albaran = p_f_albaran;
		}
		/// <summary>
		/// Genera un conjunto de albaranes a partir de la colección de pedidos recibidos.
		/// </summary>
		/// <param name="p_transaccion">Transacción.</param>
		/// <param name="p_empgrupo_cod">Código del grupo de empresa.</param>
		/// <param name="p_emp_cod">Código de la empresa.</param>
		/// <param name="p_pedidos">Colección de pedidos.</param>
		/// <returns>Colección de albaranes generados.</returns>
		internal static IEnumerable<Albaran> Generar(IDbTransaction p_transaccion, String p_empgrupo_cod, String p_emp_cod, IEnumerable<Pedido> p_pedidos)
		{
			String v_tipo_mensaje = null;
			String v_mensaje = null;
			String v_rowid = null;
			String v_rowid_linea = null;
			List<Albaran> v_albaranes = new List<Albaran>();
			List<Pedido> v_pedidos = new List<Pedido>(p_pedidos);
			// Orders reported as not yet deliverable are retried in later passes, until a pass
			// delivers none of them. Each pass resets the open delivery note, so the first order of
			// a pass never joins a note from an earlier pass.
			do
			{
				String v_ggalbtip_cod = null;
				Int32? v_n_albaran = null;
				// Snapshot the pending orders, because v_pedidos is replaced by the orders
				// deferred during this pass.
				Pedido[] v_pendientes = v_pedidos.ToArray();
				v_pedidos = new List<Pedido>();
				foreach (Pedido v_pedido in v_pendientes)
				{
					// Comprobamos que el pedido no está pendiente de entrega.
					String v_ggalbtip_cod_anterior = v_ggalbtip_cod;
					Int32? v_n_albaran_anterior = v_n_albaran;
					// The previous note type and number go in as list parameters so the check can
					// place this order on the same note. The out values give the note this order
					// will use.
					Dalrazo.ListaParametros.Ejecutar(p_transaccion, delegate(IDbTransaction p_transaccion1, Decimal? p_id_lisparam)
					{ Cs_accspy_pkg.INICIA_ENTREGA(p_transaccion, p_empgrupo_cod, p_emp_cod, "C", v_pedido.GGPEDTIP_COD, v_pedido.N_PEDIDO, "COMPRUEBA", p_id_lisparam, out v_tipo_mensaje, out v_mensaje, out v_rowid, out v_ggalbtip_cod, out v_n_albaran); },
					new ParamCar("P_GGALBTIP_COD", v_ggalbtip_cod_anterior),
					new ParamNum("P_N_ALBARAN", v_n_albaran_anterior)
					);
					// Any ERROR message throws at once, leaving the earlier orders of the run
					// already processed in the transaction.
					if (v_tipo_mensaje == "ERROR")
						throw new Exception(v_mensaje);
					if (v_tipo_mensaje == "NO_ENTREGADO")
					{	// El pedido está pendiente de entrega, continuamos con el siguiente.
						v_pedidos.Add(v_pedido);
						continue;
					}
					// Indicamos el registro en la tabla de albaranes.
					if (v_ggalbtip_cod != v_ggalbtip_cod_anterior || v_n_albaran != v_n_albaran_anterior)
						v_albaranes.Add(new Albaran(v_ggalbtip_cod, v_n_albaran.Value, v_pedido.GGCLIPR_COD, DateTime.Today));
					// Indicamos los datos genericos de las lineas.
					foreach (Linea v_linea in v_pedido.Lineas)
					{
						// ENTREGA_LINEA returns the line rowid that ENTREGA_LOTE and
						// TERMINA_ENTREGA_LINEA need, so it must run first for each line.
						Cs_accspy_pkg.ENTREGA_LINEA(p_transaccion, p_empgrupo_cod, p_emp_cod, "C", v_pedido.GGPEDTIP_COD, v_pedido.N_PEDIDO, v_linea.N_LIN, v_ggalbtip_cod, v_n_albaran, v_linea.C_PREPARADA, null, null, null, out v_tipo_mensaje, out v_mensaje, out v_rowid, out v_rowid_linea);
						if (v_tipo_mensaje == "ERROR")
							throw new Exception(v_mensaje);
						// Indicamos los datos del detalle de recepción de líneas.
						foreach (DetalleRecepcion v_detalle in v_linea.DetallesRecepcion)
						{
							Cs_accspy_pkg.ENTREGA_LOTE(p_transaccion, p_empgrupo_cod, p_emp_cod, "C", v_pedido.GGPEDTIP_COD, v_pedido.N_PEDIDO, v_linea.N_LIN, v_ggalbtip_cod, v_n_albaran, v_rowid_linea, v_linea.GAART_COD, v_linea.GAALMNOM_COD, v_detalle.GAUBIC_COD, v_detalle.LOTE, v_detalle.C_UNID1, null, null, null, out v_tipo_mensaje, out v_mensaje, out v_rowid);
							if (v_tipo_mensaje == "ERROR")
								throw new Exception(v_mensaje);
						}
						// Indicamos finalizada la entrega de la línea.
						Cs_accspy_pkg.TERMINA_ENTREGA_LINEA(p_transaccion, p_empgrupo_cod, p_emp_cod, "C", v_pedido.GGPEDTIP_COD, v_pedido.N_PEDIDO, v_linea.N_LIN, v_ggalbtip_cod, v_n_albaran, v_rowid_linea, null, null, out v_tipo_mensaje, out v_mensaje);
						if (v_tipo_mensaje == "ERROR")
							throw new Exception(v_mensaje);
					}
					//Indicamos finalizado la entrega del albaran
					Cs_accspy_pkg.TERMINA_ENTREGA(p_transaccion, p_empgrupo_cod, p_emp_cod, "C", v_ggalbtip_cod, v_n_albaran, null, null, null, null, null, null, null, out v_tipo_mensaje, out v_mensaje);
					if (v_tipo_mensaje == "ERROR")
						throw new Exception(v_mensaje);
				}
				// Ninguno entregado en esta pasada: la siguiente repetiría lo mismo.
				if (v_pedidos.Count == v_pendientes.Length)
					throw new Exception(v_mensaje);
			}
			while (v_pedidos.Any());
			return v_albaranes;
		}
	}
}

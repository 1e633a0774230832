using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Dalrazo.Rf.RecepcionProveedor
{
	/// <summary>
	/// Datos generales de la recepción de pedidos a proveedores.
	/// </summary>
	public class Detalles : INotifyPropertyChanged
	{
		private String ggpedtip_cod;
		private Int32 n_pedido;
		private Int32 n_lin;
		private String gaalmnom_cod;
		private String gaart_cod;
		private Decimal c_pdte;
		private BindingList<DetalleRecepcion> detallesRecepcion;
		private String lote;
		private String gaubic_cod;
		private Decimal? c_unid1;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="p_ggpedtip_cod">Código de tipo de pedido.</param>
		/// <param name="p_n_pedido">Número del pedido.</param>
		/// <param name="p_n_lin">Número de la línea del pedido.</param>
		/// <param name="p_gaalmnom_cod">Código de almacén.</param>
		/// <param name="p_gaart_cod">Código de artículo.</param>
		/// <param name="p_c_pdte">Cantidad pendiente de recibir.</param>
		/// <param name="p_detallesRecepcion ">Colección del detalle de recepción.</param>
		public Detalles(String p_ggpedtip_cod, Int32 p_n_pedido, Int32 p_n_lin, String p_gaalmnom_cod, String p_gaart_cod, Decimal p_c_pdte, IEnumerable<DetalleRecepcion> p_detallesRecepcion)
		{
			ggpedtip_cod = p_ggpedtip_cod;
			n_pedido = p_n_pedido;
			n_lin = p_n_lin;
			gaalmnom_cod = p_gaalmnom_cod;
			gaart_cod = p_gaart_cod;
			c_pdte = p_c_pdte;
			// The list is a new copy, so adding or removing details leaves the caller's collection
			// as it was. Existing detail objects are shared, though, and their quantities change
			// in place.
			detallesRecepcion = new BindingList<DetalleRecepcion>(p_detallesRecepcion.ToList<DetalleRecepcion>());
		}
		/// <summary>
		/// Referencia del pedido.
		/// </summary>
		public String Pedido { get { return String.Format("{0}/{1}", ggpedtip_cod, n_pedido); } }
		/// <summary>
		/// Código de tipo de pedido.
		/// </summary>
		public String GGPEDTIP_COD { get { return ggpedtip_cod; } }
		/// <summary>
		/// Número del pedido.
		/// </summary>
		public Int32 N_PEDIDO { get { return n_pedido; } }
		/// <summary>
		/// Número de línea del pedido.
		/// </summary>
		public Int32 N_LIN { get { return n_lin; } }
		/// <summary>
		/// Código de almacén.
		/// </summary>
		public String GAALMNOM_COD { get { return gaalmnom_cod; } }
		/// <summary>
		/// Código de artículo.
		/// </summary>
		public String GAART_COD { get { return gaart_cod; } }
		/// <summary>
		/// Cantidad pendiente de recibir.
		/// </summary>
		public Decimal C_PDTE { get { return c_pdte; } }
		/// <summary>
		/// Colección del detalle de recepción.
		/// </summary>
		public BindingList<DetalleRecepcion> DetallesRecepcion { get { return detallesRecepcion; } }
		/// <summary>
		/// Lote a tratar.
		/// </summary>
		public String LOTE
		{
			get
			{
				return lote;
			}
			set
			{
				lote = value;
				NotificarCambio("LOTE");
			}
		}
		/// <summary>
		/// Ubicación de la recepción.
		/// </summary>
		public String GAUBIC_COD
		{
			get
			{
				return gaubic_cod;
			}
			set
			{
				gaubic_cod = value;
				NotificarCambio("GAUBIC_COD");
			}
		}
		/// <summary>
		/// Cantidad a recepcionar de primera unidad.
		/// </summary>
		public Decimal? C_UNID1
		{
			get
			{
				return c_unid1;
			}
			set
			{
				c_unid1 = value;
				NotificarCambio("C_UNID1");
			}
		}
		/// <summary>
		/// Acumula la Ubicación.
		/// </summary>
		public void Acumular()
		{
			// Location, lot and quantity must all be set. Otherwise nothing changes, and the
			// entered values stay for the user to complete.
			if (String.IsNullOrEmpty(gaubic_cod) || String.IsNullOrEmpty(lote) || !c_unid1.HasValue)
				return;
			// Details are keyed by location and lot, so entering the same pair again adds to the
			// one detail.
			DetalleRecepcion v_detalle = detallesRecepcion.FirstOrDefault(delegate(DetalleRecepcion p_detalle)
			{ return p_detalle.GAUBIC_COD == gaubic_cod && p_detalle.LOTE == lote; });
			if (v_detalle == null)
			{
				v_detalle =new  DetalleRecepcion(lote, gaubic_cod, c_unid1.GetValueOrDefault());
				detallesRecepcion.Add(v_detalle);
			}
			else
				v_detalle.C_UNID1 += Math.Max(-v_detalle.C_UNID1, c_unid1.GetValueOrDefault());
			// A detail left at zero is removed. This also drops a new detail entered with zero.
			if (v_detalle.C_UNID1 == 0)
				detallesRecepcion.Remove(v_detalle);
			// Clearing through the setters raises PropertyChanged, so bound controls empty for the
			// next entry.
			LOTE = null;
			GAUBIC_COD = null;
			C_UNID1 = null;
		}
		/// <summary>
		/// Eventos de notificación de cambio de valor de alguna de las propiedades del objeto.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void NotificarCambio(String p_propiedad)
		{
			// Copy the handler so an unsubscribe between the check and the call cannot leave a
			// null delegate.
			PropertyChangedEventHandler v_evento = PropertyChanged;
			if (v_evento != null)
				v_evento(this, new PropertyChangedEventArgs(p_propiedad));
		}
	}
}

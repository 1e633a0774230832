/*
 * Holds one order line while it is being received: its order type, order number, line number,
 * article, warehouse and the quantity that was pending when it was built. The prepared quantity
 * can change later, and the remaining quantity is worked out from it on each read. Property
 * changes raise PropertyChanged so that bound controls refresh.
 */
using System;
using System.Data;
using System.ComponentModel;
using Dalrazo.Datos.Entidades;

namespace Dalrazo.Rf.RecepcionProveedor
{
    /// <remarks>
    /// Clase utilizada para recibir la línea de un pedido.
    /// </remarks>
    public class Linea : INotifyPropertyChanged
    {
        private IDbConnection conexion;

        private string empgrupo_cod;
        private string emp_cod;

        private String ggpedtip_cod;
        private int n_pedido;
        private int n_lin;

        private String gaart_cod;
        private String gaart_descrip;
        private String gaalmnom_cod;
        /// <summary>
        /// Set only by the constructor; C_PENDIENTE subtracts the prepared quantity from it on
        /// every read.
        /// </summary>
        private decimal c_pendiente;
        private decimal c_preparada;

        private BindingList<DetalleRecepcion> detallesRecepcion;

        #region Propiedades
        public String GGPEDTIP_COD
        {
            get { return ggpedtip_cod; }
        }

        public int N_PEDIDO
        {
            get { return n_pedido; }
        }

        public int N_LIN
        {
            get { return n_lin; }
        }

        public String GAART_COD
        {
            get { return gaart_cod; }
        }

        public String GAART_DESCRIP
        {
            get { return gaart_descrip; }
        }

        public String GAALMNOM_COD
        {
            get { return gaalmnom_cod; }
        }

        public decimal C_PREPARADA
        {
            get { return c_preparada; }
            set 
            { 
                c_preparada = value;
                // C_PENDIENTE is derived from c_preparada, so both names are raised; otherwise a
                // bound view would keep showing the old remaining quantity.
                NotificarCambio("C_PREPARADA");
                NotificarCambio("C_PENDIENTE");
            }
        }

        public decimal C_PENDIENTE
        {
            // For example, with 10 pending and C_PREPARADA set to 4, this returns 6. The setter
            // puts no limit on the prepared quantity, so preparing more than is pending gives a
            // negative result.
            get { return c_pendiente - c_preparada; }
        }

        public BindingList<DetalleRecepcion> DetallesRecepcion
        {
            get { return detallesRecepcion; }
            set 
            { 
                detallesRecepcion = value;
                // Only replacing the whole list is reported here. Adds and removes inside the list
                // are signalled by the BindingList's own ListChanged event.
                NotificarCambio("DetallesRecepcion");
            }
        }
        #endregion

        public Linea(IDbConnection p_conexion, string p_empgrupo_cod, string p_emp_cod, String p_ggpedtip_cod, int p_n_pedido, int p_n_lin, 
                     String p_gaart_cod, String p_gaart_descrip, String p_gaalmnom_cod, decimal p_c_pendiente)
        {
            conexion = p_conexion;
            empgrupo_cod = p_empgrupo_cod;
            emp_cod = p_emp_cod;

            ggpedtip_cod = p_ggpedtip_cod;
            n_pedido = p_n_pedido;
            n_lin = p_n_lin;
            
            gaart_cod = p_gaart_cod;
            gaart_descrip = p_gaart_descrip;
            gaalmnom_cod = p_gaalmnom_cod;
            c_pendiente = p_c_pendiente;

            // Starts empty, so a new line never exposes a null detail list.
            detallesRecepcion = new BindingList<DetalleRecepcion>();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotificarCambio(String p_propiedad)
        {
            // The handler is copied to a local first, so a subscriber that detaches between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(p_propiedad));
        }
        #endregion
    }
}

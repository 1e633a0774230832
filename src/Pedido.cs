/*
 * Read-only holder for an order's type, number, ggclipr_cod code and its lines. All values are
 * fixed by the constructor and exposed through getters only.
 */
using System;
using Dalrazo.Datos.Entidades;

namespace Dalrazo.Rf.RecepcionProveedor
{
    internal class Pedido
    {
        String ggpedtip_cod;
        int n_pedido;
        int ggclipr_cod;
        Linea[] lineas;

        #region Propiedades
        public String GGPEDTIP_COD
        {
            get { return ggpedtip_cod; }
        }

        public int N_PEDIDO
        {
            get { return n_pedido; }
        }

        public int GGCLIPR_COD
        {
            get { return ggclipr_cod; }
        }

        public Linea[] Lineas
        {
            get { return lineas; }
        }
        #endregion

        public Pedido(String p_ggpedtip_cod, int p_n_pedido, int p_ggclipr_cod, Linea[] p_lineas)
        {
            ggpedtip_cod = p_ggpedtip_cod;
            n_pedido = p_n_pedido;
            ggclipr_cod = p_ggclipr_cod;
            // The array is stored and returned by reference. Callers that keep it can still
            // replace its elements.
            lineas = p_lineas;
        }
    }
}

/*
 * Extension methods on `IControladorImpresion` that print a single business document of one of
 * several kinds. Each full overload first resolves the report template through `Ggautdoc_pkg` in
 * the same transaction. It then builds a dictionary of named report parameters that gives the
 * document as a from/to range with equal ends, and calls `Imprimir` with the template, parameters
 * and destination. Shorter overloads fill in defaults, such as "V" for the type code and null for
 * the valued and copies options, and forward to the longer ones. A failure in the template lookup
 * or in printing is rethrown with a message naming that step and the original exception as inner.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Dalrazo.Rf.RecepcionProveedor.Bd;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    public static class UtilidadesImpresion
    {
        /// <summary>
        /// Fixes `p_tip_vc` to "V" and passes null for the valued flag; the ten-argument call binds
        /// to the `Boolean?` overload.
        /// </summary>
        public static Object ImprimirAlbaran(
            this IControladorImpresion p_controlador, 
            IDbTransaction p_transaccion, 
            String p_opcion, 
            String p_empgrupo_cod, 
            String p_emp_cod, 
            String p_ggalbtip_cod, 
            Int32? p_n_albaran, 
            IDestinoImpresion p_destino)
        {
            return ImprimirAlbaran(
                p_controlador, 
                p_transaccion, 
                p_opcion, 
                p_empgrupo_cod, 
                p_emp_cod, 
                "V", 
                p_ggalbtip_cod, 
                p_n_albaran, 
                null,
                p_destino);
        }

        /// <summary>
        /// Forwards with no valued flag, which keeps "P_VALORADO_SN" out of the report parameters.
        /// </summary>
        public static Object ImprimirAlbaran(
            this IControladorImpresion p_controlador, 
            IDbTransaction p_transaccion, 
            String p_opcion, 
            String p_empgrupo_cod, 
            String p_emp_cod, 
            String p_tip_vc, 
            String p_ggalbtip_cod, 
            Int32? p_n_albaran, 
            IDestinoImpresion p_destino)
        {
            return ImprimirAlbaran(
                p_controlador,
                p_transaccion,
                p_opcion,
                p_empgrupo_cod,
                p_emp_cod,
                p_tip_vc,
                p_ggalbtip_cod,
                p_n_albaran,
                null,
                p_destino);
        }

        /// <summary>
        /// Forwards with no copy count, so "P_COPIAS" is not added.
        /// </summary>
        public static Object ImprimirAlbaran(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_tip_vc,
            String p_ggalbtip_cod,
            Int32? p_n_albaran,
            Boolean? p_valorado,
            IDestinoImpresion p_destino)
        {
            return ImprimirAlbaran(
                p_controlador,
                p_transaccion,
                p_opcion,
                p_empgrupo_cod,
                p_emp_cod,
                p_tip_vc,
                p_ggalbtip_cod,
                p_n_albaran,
                p_valorado,
                null,
                p_destino);
        }

        /// <summary>
        /// Full overload; every other `ImprimirAlbaran` overload ends here.
        /// </summary>
        public static Object ImprimirAlbaran(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_tip_vc,
            String p_ggalbtip_cod,
            Int32? p_n_albaran,
            Boolean? p_valorado,
            Int32? p_copias,
            IDestinoImpresion p_destino)
        {
            String plantilla;

            try
            {
                // The template is looked up by document kind "ALBARANES", the delivery-type code
                // and the option. The type code `p_tip_vc` takes no part in this lookup.
                plantilla = Ggautdoc_pkg.PLANTILLA(
                    p_transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,
                    "ALBARANES",
                    p_ggalbtip_cod,
                    p_opcion,
                    null);
            }
            catch (Exception e)
            {
                // The original exception is kept as inner, and its message is appended after a
                // line break.
                throw new Exception(String.Format("Error al obtener la plantilla para imprimir albarán:\n{0}", e.Message), e);
            }

            // Each document is given as a range whose two ends are equal, so the report selects
            // exactly one. For example, type "A" and number 125 give `p_ggalbtip_cod_des` and
            // `_has` both "A", and `p_n_albaran_des` and `_has` both 125. With the controllers in
            // this code, a null number becomes an empty value.
            var parametros = new Dictionary<String, Object>
                                 {
                                     { "p_empgrupo_cod", p_empgrupo_cod },
                                     { "p_emp_cod", p_emp_cod },
                                     { "p_tip_vc", p_tip_vc },
                                     { "p_ggalbtip_cod_des", p_ggalbtip_cod },
                                     { "p_ggalbtip_cod_has", p_ggalbtip_cod },
                                     { "p_n_albaran_des", p_n_albaran },
                                     { "p_n_albaran_has", p_n_albaran },
                                     { "p_impreso_sn", "N" },
                                     { "paramform", "NO" },
                                     { "p_plantilla", p_opcion }
                                 };

            // The key is added only when the caller gives a value: true sends "S", false sends
            // "N", and null leaves the key out.
            if (p_valorado != null)
                parametros.Add("P_VALORADO_SN", p_valorado.Value ? "S" : "N");

            // Null, 0 or 1 adds nothing, and 3 adds `P_COPIAS`=3. Reading `.Value` is valid
            // because a value greater than 1 means the nullable is not null. The 11g controllers
            // also always send copies=1 in their own query.
            if (p_copias.GetValueOrDefault(1) > 1)
                parametros.Add("P_COPIAS", p_copias.Value);

            try
            {
                // Controller errors, which with the 11g controllers already include the masked
                // URL, are wrapped once more under a message naming the delivery note.
                return p_controlador.Imprimir(p_transaccion, plantilla, parametros, p_destino);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al imprimir albarán:\n{0}", e.Message), e);
            }
        }

        /// <summary>
        /// Fixes `p_tip_vc` to "V" and forwards to the full label overload.
        /// </summary>
        public static Object ImprimirEtiqueta(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_ggalbtip_cod,
            Int32? p_n_albaran,
            IDestinoImpresion p_destino)
        {
            return ImprimirEtiqueta(
                p_controlador,
                p_transaccion,
                p_opcion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggalbtip_cod,
                p_n_albaran,
                p_destino);
        }

        public static Object ImprimirEtiqueta(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_tip_vc,
            String p_ggalbtip_cod,
            Int32? p_n_albaran,
            IDestinoImpresion p_destino)
        {
            String plantilla;

            try
            {
                // The lookup key joins the type code and the delivery-type code: "V" and "A" give
                // "VA", and a null type code adds nothing.
                plantilla = Ggautdoc_pkg.PLANTILLA(
                    p_transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,
                    "ALBETIQ",
                    p_tip_vc + p_ggalbtip_cod,
                    p_opcion,
                    null);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al obtener la plantilla para imprimir etiqueta:\n{0}", e.Message), e);
            }

            // Same single-document range as for delivery notes, but without `p_plantilla`, the
            // valued flag or a copy count.
            var parametros = new Dictionary<String, Object>
                                 {
                                     { "p_empgrupo_cod", p_empgrupo_cod },
                                     { "p_emp_cod", p_emp_cod },
                                     { "p_tip_vc", p_tip_vc },
                                     { "p_ggalbtip_cod_des", p_ggalbtip_cod },
                                     { "p_ggalbtip_cod_has", p_ggalbtip_cod },
                                     { "p_n_albaran_des", p_n_albaran },
                                     { "p_n_albaran_has", p_n_albaran },
                                     { "p_impreso_sn", "N" },
                                     { "paramform", "NO" }
                                 };

            try
            {
                return p_controlador.Imprimir(p_transaccion, plantilla, parametros, p_destino);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al imprimir etiqueta:\n{0}", e.Message), e);
            }
        }

        /// <summary>
        /// Single overload with no defaults. Unlike the delivery-note path, it uses
        /// `DAME_PLANTILLA`, which takes the type code as its own argument, and it sends neither
        /// `paramform` nor `p_plantilla`.
        /// </summary>
        public static Object ImprimirFactura(this IControladorImpresion p_controlador, IDbTransaction p_transaccion, String p_opcion, String p_empgrupo_cod, String p_emp_cod, String p_tip_vc, String p_factutipo_cod, Int32? p_n_factura, IDestinoImpresion p_destino)
        {
            String plantilla;

            try {
                // Looked up by "FACTURAS", the invoice-type code, the option and `p_tip_vc`, with
                // the last two arguments null.
                plantilla = Ggautdoc_pkg.DAME_PLANTILLA(
                    p_transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,
                    "FACTURAS",
                    p_factutipo_cod,
                    p_opcion,
                    p_tip_vc,
                    null,
                    null);
            }
            catch (Exception e)
            {

                throw new Exception(String.Format("Error al obtener la plantilla para imprimir factura:\n{0}", e.Message), e);
            }

            var parametros = new Dictionary<String, Object>
                                 {
                                     { "p_empgrupo_cod", p_empgrupo_cod },
                                     { "p_emp_cod", p_emp_cod },
                                     { "p_tip_vc", p_tip_vc },
                                     { "p_factutipo_cod_des", p_factutipo_cod },
                                     { "p_factutipo_cod_has", p_factutipo_cod },
                                     { "p_n_factura_des", p_n_factura },
                                     { "p_n_factura_has", p_n_factura },
                                     { "p_impreso_sn", "N" },
                                 };

            try
            {
                return p_controlador.Imprimir(p_transaccion, plantilla, parametros, p_destino);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al imprimir factura:\n{0}", e.Message), e);
            }
        }

        /// <summary>
        /// Fixes `p_tip_vc` to "V" and forwards to the full offer overload.
        /// </summary>
        public static Object ImprimirOferta(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_ggofetip_cod,
            Int32? p_n_ofe,
            IDestinoImpresion p_destino)
        {
            return ImprimirOferta(
                p_controlador,
                p_transaccion,
                p_opcion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggofetip_cod,
                p_n_ofe,
                p_destino);
        }

        public static Object ImprimirOferta(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_tip_vc,
            String p_ggofetip_cod,
            Int32? p_n_ofe,
            IDestinoImpresion p_destino)
        {
            String plantilla;

            try
            {
                // Same lookup style as invoices, with document kind "OFERTAS".
                plantilla = Ggautdoc_pkg.DAME_PLANTILLA(
                    p_transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,
                    "OFERTAS",
                    p_ggofetip_cod,
                    p_opcion,
                    p_tip_vc,
                    null,
                    null);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al obtener la plantilla para imprimir oferta:\n{0}", e.Message), e);
            }

            // This report uses its own parameter names (`p_grupo`, `p_emp`, `p_oferta_*`,
            // `p_ofe_*`). `p_tipo` is always "V" whatever `p_tip_vc` holds, and `p_HISTORICO` and
            // `p_idioma` are fixed values.
            var parametros = new Dictionary<String, Object>
                                 {
                                     { "p_grupo", p_empgrupo_cod },
                                     { "p_emp", p_emp_cod },
                                     { "p_tip_vc", p_tip_vc },
                                     { "p_oferta_des", p_ggofetip_cod },
                                     { "p_oferta_has", p_ggofetip_cod },
                                     { "p_ofe_des", p_n_ofe },
                                     { "p_ofe_has", p_n_ofe },
                                     { "p_tipo", "V" },
                                     { "p_HISTORICO", "S" },
                                     { "p_idioma", "CAS" },
                                     { "p_impreso_sn", "N" },
                                     { "paramform", "NO" },
                                     { "p_plantilla", p_opcion }
                                 };

            try
            {
                return p_controlador.Imprimir(p_transaccion, plantilla, parametros, p_destino);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al imprimir oferta:\n{0}", e.Message), e);
            }
        }

        /// <summary>
        /// Fixes `p_tip_vc` to "V" and forwards to the full order overload.
        /// </summary>
        public static Object ImprimirPedido(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_ggpedtip_cod,
            Int32? p_n_pedido,
            IDestinoImpresion p_destino)
        {
            return ImprimirPedido(
                p_controlador,
                p_transaccion,
                p_opcion,
                p_empgrupo_cod,
                p_emp_cod,
                "V",
                p_ggpedtip_cod,
                p_n_pedido,
                p_destino);
        }


        public static Object ImprimirPedido(
            this IControladorImpresion p_controlador,
            IDbTransaction p_transaccion,
            String p_opcion,
            String p_empgrupo_cod,
            String p_emp_cod,
            String p_tip_vc,
            String p_ggpedtip_cod,
            Int32? p_n_pedido,
            IDestinoImpresion p_destino)
        {
            String plantilla;
            try
            {
                // Looked up through `PLANTILLA` with document kind "PEDIDOS"; as with delivery
                // notes, `p_tip_vc` is not part of the lookup.
                plantilla = Ggautdoc_pkg.PLANTILLA(
                    p_transaccion,
                    p_empgrupo_cod,
                    p_emp_cod,
                    "PEDIDOS",
                    p_ggpedtip_cod,
                    p_opcion,
                    null);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error al obtener la plantilla para imprimir pedido:\n{0}", e.Message), e);
            }

            // Same shape as the delivery-note parameters: a single order as an equal from/to
            // range, plus the option as `p_plantilla`.
            var parametros = new Dictionary<String, Object>
                                 {
                                     { "p_empgrupo_cod", p_empgrupo_cod },
                                     { "p_emp_cod", p_emp_cod },
                                     { "p_tip_vc", p_tip_vc },
                                     { "p_ggpedtip_cod_des", p_ggpedtip_cod },
                                     { "p_ggpedtip_cod_has", p_ggpedtip_cod },
                                     { "p_n_pedido_des", p_n_pedido },
                                     { "p_n_pedido_has", p_n_pedido },
                                     { "p_impreso_sn", "N" },
                                     { "paramform", "NO" },
                                     { "p_plantilla", p_opcion }
                                 };

            try
            {
                return p_controlador.Imprimir(p_transaccion, plantilla, parametros, p_destino);
            }
            catch (Exception e)
            {
                // The original exception is kept as inner, so the full cause stays available to
                // the caller.
                throw new Exception(String.Format("Error al imprimir pedido:\n{0}", e.Message), e);
            }
        }
    }
}

/*
 * Sends a report request to the reports servlet through the database procedure
 * `Cs_util_pkg.LLAMADA_URL`, running in the caller's transaction. `Imprimir` first checks that the
 * destination's exact type is supported. It then fills one URL template with the report name,
 * credentials, the caller's parameters and the destination's parameters, keeping a second copy
 * with the password masked for trace and error output. The URL is split at '?' into path and query
 * for the procedure call, and the text result is handed to the destination's `ProcesarResultado`.
 * `CodificarUrl` escapes each value.
 */
using System;
using System.Linq;
using System.Security;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    [Serializable]
    public class ControladorImpresion11g : IControladorImpresion
    {
        private readonly String servidorDalrazo;
        private readonly String servidorReports;
        private readonly Int32 puerto;
        private readonly String usuario;
        private readonly String password;
        private readonly String bd;

        /// <summary>
        /// The lookup uses the runtime type exactly, so a subclass of a listed destination is not
        /// found and is rejected. Each entry returns the destination unchanged.
        /// </summary>
        private static Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>> destinosSoportados =
            new Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>>
                {
                    { typeof(DestinoImpresora), p_destino => p_destino },
                    { typeof(DestinoPdf), p_destino => p_destino },
                    { typeof(DestinoPdfMemoria), p_destino => p_destino }
                };

        public ControladorImpresion11g(
            String p_servidorDalrazo,
            Int32 p_puerto,
            String p_servidorReports,
            String p_usuario,
            String p_password,
            String p_bd)
        {
            servidorDalrazo = p_servidorDalrazo;
            puerto = p_puerto;
            servidorReports = p_servidorReports;
            usuario = p_usuario;
            password = p_password;
            bd = p_bd;
        }

        public Object Imprimir(
            IDbTransaction p_transaccion,
            String p_plantilla,
            IDictionary<String, Object> p_parametros,
            IDestinoImpresion p_destino)
        {
            Func<IDestinoImpresion, IDestinoImpresion> destino;

            if (destinosSoportados.TryGetValue(p_destino.GetType(), out destino))
                p_destino = destino(p_destino);
            else
                throw new Exception("Destino no soportado");

            // Slot {5} takes the report parameters and {6} the destination parameters, each
            // already joined with '&'.
            var url = "/reports/rwservlet?report={0}&userid={1}/{2}@{3}&server={4}&{5}&{6}&copies=1";

            // Keys are inserted as given and only values are escaped. For example, {p_a=1, p_b="x
            // y"} becomes "p_a=1&p_b=x%20y". `DefaultIfEmpty` keeps `Aggregate` from throwing on
            // an empty dictionary, leaving "" in the slot.
            var parametros = p_parametros
                .Select(p => String.Format("{0}={1}", p.Key, CodificarUrl(p.Value)))
                .DefaultIfEmpty("").Aggregate((a, b) => a + "&" + b);

            var parametrosDestino = p_destino
                .Parametros
                .Select(p => String.Format("{0}={1}", p.Key, CodificarUrl(p.Value)))
                .DefaultIfEmpty("").Aggregate((a, b) => a + "&" + b);

            // Same template with "****" in place of the password; only this copy is written to the
            // trace or put into error messages.
            var urlTraza = String.Format(
                url,
                CodificarUrl(p_plantilla),
                usuario,
                "****",
                bd,
                servidorReports,
                parametros,
                parametrosDestino);

            // Only the template name and the password are escaped among the fixed slots; the user,
            // the database and the reports server are inserted as they are.
            url = String.Format(
                url,
                CodificarUrl(p_plantilla),
                usuario,
                CodificarUrl(password),
                bd,
                servidorReports,
                parametros,
                parametrosDestino);

            Trace.WriteLine(String.Format("Imprimiendo: {0}", urlTraza));

            String resultado, tipoContenido;

            // The query, with the database user and password, goes in the request's body, not in its address.
            try
            {
                // The template always contains '?', so the split gives "/reports/rwservlet" as the
                // path and everything after the '?' as the query.
                Cs_util_pkg.LLAMADA_URL(
                    p_transaccion,
                    servidorDalrazo,
                    puerto,
                    url.Substring(0, url.IndexOf('?')),
                    url.Substring(url.IndexOf('?') + 1),
                    out resultado,
                    out tipoContenido);
            }
            catch (Exception e)
            {
                // The new exception carries only the message text and the masked URL, not the
                // caught exception as inner.
                var mensaje = String.Format("Error de impresión: \n{0}\n{1}", e.Message, urlTraza);
                Trace.WriteLine(mensaje);
                throw new Exception(mensaje);
            }

            Trace.WriteLine("Impresión terminada");

            return p_destino.ProcesarResultado(resultado);
        }

        /// <summary>
        /// Strings are escaped with `Uri.EscapeDataString`. Other values go through
        /// `Convert.ToString`, which turns null into an empty string, so a null number gives
        /// "p_n_albaran_des=".
        /// </summary>
        private static String CodificarUrl(Object p_parametro)
        {
            var parametro = p_parametro as String;

            return parametro != null
                ? Uri.EscapeDataString(parametro)
                : Convert.ToString(p_parametro);
        }
    }
}

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    [Serializable]
    public class ControladorImpresion11gDirecta : IControladorImpresion
    {
        private readonly String servidorDalrazo;
        private readonly String servidorReports;
        private readonly Int32 puerto;
        private readonly String usuario;
        private readonly String password;
        private readonly String bd;

        /// <summary>
        /// Keyed by exact runtime type, so a subclass of a listed destination is rejected; each
        /// entry passes the destination through unchanged.
        /// </summary>
        private static Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>> destinosSoportados =
            new Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>>
                {
                    { typeof(DestinoImpresora), p_destino => p_destino },
                    { typeof(DestinoPdf), p_destino => p_destino },
                    { typeof(DestinoPdfMemoria), p_destino => p_destino }
                };

        public ControladorImpresion11gDirecta(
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

            // Slots {5} and {6} take the '&'-joined report and destination parameters, and the
            // template always contains the '?' that the split below relies on.
            var url = "/reports/rwservlet?report={0}&userid={1}/{2}@{3}&server={4}&{5}&{6}&copies=1";

            // Only values are escaped; an empty dictionary yields "" because of `DefaultIfEmpty`,
            // where `Aggregate` would otherwise throw.
            var parametros = p_parametros
                .Select(p => String.Format("{0}={1}", p.Key, CodificarUrl(p.Value)))
                .DefaultIfEmpty("").Aggregate((a, b) => a + "&" + b);

            var parametrosDestino = p_destino
                .Parametros
                .Select(p => String.Format("{0}={1}", p.Key, CodificarUrl(p.Value)))
                .DefaultIfEmpty("").Aggregate((a, b) => a + "&" + b);

            // Masked copy, with "****" as the password, used for the trace and for the message of
            // any rethrown error.
            var urlTraza = String.Format(
                url,
                CodificarUrl(p_plantilla),
                usuario,
                "****",
                bd,
                servidorReports,
                parametros,
                parametrosDestino);

            // Real query, with the escaped password; it is sent only as the request body and never
            // traced.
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

            try
            {
                // The query, with the database user and password, goes in the request's body, not in its address.
                var urlServlet = String.Format("http://{0}:{1}{2}", servidorDalrazo, puerto, url.Substring(0, url.IndexOf('?')));
                return p_destino.ProcesarResultado(
                    Invoca(
                        "POST",
                        urlServlet,
                        null,
                        url.Substring(url.IndexOf('?') + 1),
                        null,
                        p_resultado => p_resultado,
                        servidorDalrazo,
                        puerto,
                        servidorReports));
            }
            catch (Exception e)
            {
                // Every failure, including `WebException` and `ConversionRespuestaException`,
                // becomes a plain `Exception` whose text is the original message followed by the
                // masked URL; the caught exception is not attached as inner.
                var mensaje = String.Format("{0}\n\n{1}", e.Message, urlTraza);
                Trace.WriteLine(mensaje);
                throw new Exception(mensaje);
            }
        }

        private static String CodificarUrl(Object p_parametro)
        {
            var parametro = p_parametro as String;

            return parametro != null
                ? Uri.EscapeDataString(parametro)
                : Convert.ToString(p_parametro);
        }

        #region HttpRequest

        /// <summary>
        /// Generic HTTP helper. It takes the method, absolute URI, optional headers, body, optional
        /// client certificate and a converter for the response text. The last three arguments are
        /// used only to build the job-queue link in the error message.
        /// </summary>
        private static T Invoca<T>(
            String p_metodo,
            String p_uri,
            IDictionary<String, String> p_cabecera,
            String p_datos,
            X509Certificate2 p_certificado,
            Func<String, T> p_conversor,
            String p_servidorDalrazo,
            Int32 p_puerto,
            String p_servidorReports)
        {
            // `ServicePointManager.SecurityProtocol` is process-wide, so this assignment affects
            // every later web request in the application domain, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls;

            var request = (HttpWebRequest) WebRequest.Create(p_uri);

            if (p_certificado != null)
                request.ClientCertificates.Add(p_certificado);

            request.Method = p_metodo;

            // Any method other than GET gets a form-encoded content type; `Imprimir` always passes
            // "POST".
            if (!p_metodo.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                request.ContentType = "application/x-www-form-urlencoded";
            }

            if (p_cabecera != null)
            {
                foreach (var par in p_cabecera)
                {
                    request.Headers.Add(par.Key, par.Value);
                }
            }

            // A null or empty body writes nothing and leaves `ContentLength` unset.
            if (!String.IsNullOrEmpty(p_datos))
            {
                // The length is the UTF-8 byte count, which matches the bytes written because
                // `StreamWriter` without an explicit encoding writes UTF-8 with no byte-order
                // mark.
                request.ContentLength = Encoding.UTF8.GetByteCount(p_datos);

                // Disposing the writer closes the request stream, which must happen before
                // `GetResponse` is called.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(p_datos);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }

            // `GetResponse` throws `WebException` for error status codes, so those never reach the
            // content-type checks below.
            using (var response = request.GetResponse())
            {
                var tipo_contenido = "";
                var content_type = response.ContentType;

                if (content_type != null)
                {
                    // Drops parameters such as the charset, so "text/html; charset=UTF-8" becomes
                    // "text/html". A missing header leaves "", which matches neither accepted
                    // type.
                    tipo_contenido = content_type.Split(';')[0];
                }
                // A PDF is binary: Latin-1 keeps each of its bytes as one character.
                using (var stream = new StreamReader(response.GetResponseStream(), tipo_contenido == "application/pdf" ? Encoding.GetEncoding("iso-8859-1") : Encoding.UTF8))
                {
                    var resultado = stream.ReadToEnd();
                    if (tipo_contenido != null && tipo_contenido == "application/pdf")
                    {
                        try
                        {
                            // A failing converter is wrapped so that the raw response text stays
                            // available in `Respuesta`.
                            return p_conversor(resultado);
                        }
                        catch (Exception e)
                        {
                            throw new ConversionRespuestaException("Error en el tratamiento de la respuesta", resultado, e);
                        }
                    }

                    // HTML is accepted as well and passed on as text decoded as UTF-8. The
                    // comparison is exact and case-sensitive.
                    if (tipo_contenido != null && tipo_contenido == "text/html")
                    {
                        try
                        {
                            return p_conversor(resultado);
                        }
                        catch (Exception e)
                        {
                            throw new ConversionRespuestaException("Error en el tratamiento de la respuesta", resultado, e);
                        }
                    }

                    // Any other content type, including none, ends here. The response body is
                    // discarded, and the job-queue URL is both traced and put into the exception.
                    Trace.WriteLine(
                        string.Format("La impresión no ha generado un PDF. Ver la cola en: http://{0}:{1}/reports/rwservlet/showjobs?server={2}",
                        p_servidorDalrazo,
                        p_puerto,
                        p_servidorReports));

                    throw new Exception(
                        string.Format("La impresión no ha generado un PDF. Verifique la cola del servidor de Oracle Reports para obtener mas detalles:\nhttp://{0}:{1}/reports/rwservlet/showjobs?server={2}",
                        p_servidorDalrazo,
                        p_puerto,
                        p_servidorReports));
                }
            }
        }

        /// <summary>
        /// Exception for a response that the converter could not process; it keeps the undecoded
        /// response text alongside the message.
        /// </summary>
        [Serializable]
        public class ConversionRespuestaException : Exception
        {
            /// <summary>
            /// Set only by the two constructors that take `p_respuesta`; it stays null for the
            /// parameterless and serialization constructors.
            /// </summary>
            public string Respuesta { get; private set; }

            public ConversionRespuestaException()
            {
            }

            public ConversionRespuestaException(string message, string p_respuesta) : base(message)
            {
                this.Respuesta = p_respuesta;
            }

            public ConversionRespuestaException(string message, string p_respuesta, Exception inner) : base(message, inner)
            {
                this.Respuesta = p_respuesta;
            }

            protected ConversionRespuestaException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }
        }

        #endregion
    }
}

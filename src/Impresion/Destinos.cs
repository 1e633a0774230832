using System;
using System.Collections.Generic;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    /// <summary>
    /// A printer known to the report server; the result is the server's answer.
    /// </summary>
    [Serializable]
    public class DestinoImpresora : IDestinoImpresion
    {
        private readonly String impresora;

        public DestinoImpresora(String p_impresora)
        {
            impresora = p_impresora;
        }

        public IDictionary<String, Object> Parametros
        {
            get { return new Dictionary<String, Object> { { "destype", "printer" }, { "desname", impresora } }; }
        }

        public Object ProcesarResultado(String p_resultado)
        {
            return p_resultado;
        }
    }

    /// <summary>
    /// A PDF file the report server writes; the result is its path.
    /// </summary>
    [Serializable]
    public class DestinoPdf : IDestinoImpresion
    {
        private readonly String ruta;

        public DestinoPdf(String p_ruta)
        {
            ruta = p_ruta;
        }

        public IDictionary<String, Object> Parametros
        {
            get { return new Dictionary<String, Object> { { "destype", "file" }, { "desformat", "PDF" }, { "desname", ruta } }; }
        }

        public Object ProcesarResultado(String p_resultado)
        {
            return ruta;
        }
    }

    /// <summary>
    /// A PDF the report server sends back; the result is the document received, one character per byte.
    /// </summary>
    [Serializable]
    public class DestinoPdfMemoria : IDestinoImpresion
    {
        public IDictionary<String, Object> Parametros
        {
            get { return new Dictionary<String, Object> { { "destype", "cache" }, { "desformat", "PDF" } }; }
        }

        public Object ProcesarResultado(String p_resultado)
        {
            return p_resultado;
        }
    }
}

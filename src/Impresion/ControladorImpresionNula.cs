/*
 * Implements IControladorImpresion by doing nothing: Imprimir ignores its transaction, template,
 * parameters and destination and returns null, so the destination's ProcesarResultado is never
 * called.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    /// <summary>
    /// Used when printing is not configured: prints nothing.
    /// </summary>
    [Serializable]
    public class ControladorImpresionNula : IControladorImpresion
    {
        public Object Imprimir(
            IDbTransaction p_transaccion,
            String p_plantilla,
            IDictionary<String, Object> p_parametros,
            IDestinoImpresion p_destino)
        {
            return null;
        }
    }
}

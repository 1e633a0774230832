using System;
using System.Data;
using System.Collections.Generic;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    /// <summary>
    /// Prints a report template with its parameters to a destination.
    /// </summary>
    public interface IControladorImpresion
    {
        Object Imprimir(
            IDbTransaction p_transaccion,
            String p_plantilla,
            IDictionary<String, Object> p_parametros,
            IDestinoImpresion p_destino);
    }

    /// <summary>
    /// Where a print goes: the parameters that tell the report server, and what the caller gets
    /// back from the server's answer.
    /// </summary>
    public interface IDestinoImpresion
    {
        IDictionary<String, Object> Parametros { get; }

        Object ProcesarResultado(String p_resultado);
    }
}

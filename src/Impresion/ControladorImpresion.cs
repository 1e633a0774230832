/*
 * Chooses and builds the print controller for a database transaction from application settings,
 * with database parameters as fallback. The server, port and reports-server values are each read
 * from the application settings first, and `Param_pkg.DAME_PARAM` is queried in the caller's
 * transaction only when a setting is missing or empty. If any of the three is still empty, a
 * `ControladorImpresion7i` with a configured timeout is returned. If all three are present, the
 * port must parse as an integer and the `impresion11g` setting picks
 * `ControladorImpresion11gDirecta` or `ControladorImpresion11g`; an unparseable port yields
 * `ControladorImpresionNula`.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Configuration;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    public static class ControladorImpresion
    {
        /// <summary>
        /// Backing field for `Predeterminado`; in this class only the property setter assigns it,
        /// so it stays null until a caller sets it.
        /// </summary>
        private static Func<IDbTransaction, IControladorImpresion> predeterminado;

        public static Func<IDbTransaction, IControladorImpresion> Predeterminado
        {
            get { return ControladorImpresion.predeterminado; }
            set { ControladorImpresion.predeterminado = value; }
        }

        /// <summary>
        /// Returns a closure over the credentials, so each later call with a transaction repeats
        /// the whole lookup in `Obtener` and picks up any changed settings or parameters.
        /// </summary>
        public static Func<IDbTransaction, IControladorImpresion> Obtener(String p_usuario, String p_password, String p_bd)
        {
            return p_transaccion => ControladorImpresion.Obtener(
                p_transaccion,
                p_usuario,
                p_password,
                p_bd);
        }

        public static IControladorImpresion Obtener(IDbTransaction p_transaccion, String p_usuario, String p_password, String p_bd)
        {
            var servidorDalrazo = ConfigurationManager.AppSettings["impresion_servidor_dalrazo"];
            if (String.IsNullOrEmpty(servidorDalrazo))
                servidorDalrazo = Param_pkg.DAME_PARAM(p_transaccion, "PDA_IMPR_SERVIDOR_DALRAZO");

            var puerto = ConfigurationManager.AppSettings["impresion_puerto"];
            if (String.IsNullOrEmpty(puerto))
                puerto = Param_pkg.DAME_PARAM(p_transaccion, "PDA_IMPR_PUERTO");

            var servidorReports = ConfigurationManager.AppSettings["impresion_servidor_reports"];
            if (String.IsNullOrEmpty(servidorReports))
                servidorReports = Param_pkg.DAME_PARAM(p_transaccion, "PDA_IMPR_SERVIDOR_REPORTS");

            // Any empty value, even after both lookups, leads to the 7i branch. For example, with
            // both servers set but no port in the settings or the database, a
            // `ControladorImpresion7i` is returned.
            if (String.IsNullOrEmpty(servidorDalrazo) || String.IsNullOrEmpty(puerto) || String.IsNullOrEmpty(servidorReports))
            {
                var tiempoEspera = ConfigurationManager.AppSettings["impresion7i_tiempo_espera"];
                Int32 tiempoEspera7i;
                // `TryParse` also fails on null, so a missing `impresion7i_tiempo_espera` setting
                // throws here rather than using a default.
                if (!Int32.TryParse(tiempoEspera, out tiempoEspera7i))
                    throw new Exception("No es un tiempo de espera válido");

                return new ControladorImpresion7i(p_usuario, p_password, p_bd, tiempoEspera7i);
            }
            else
            {
                Int32 puertoNumerico;

                // For example, "7778" gives 7778 and leads to an 11g controller, while "abc" falls
                // to the warning branch below.
                if (Int32.TryParse(puerto, out puertoNumerico))
                {
                    var modo11g = ConfigurationManager.AppSettings["impresion11g"];

                    // The match ignores case, so "directa" also selects the direct variant; a
                    // missing setting or any other value selects `ControladorImpresion11g`.
                    if (String.Equals(modo11g, "DIRECTA", StringComparison.OrdinalIgnoreCase))
                        return new ControladorImpresion11gDirecta(
                            servidorDalrazo,
                            puertoNumerico,
                            servidorReports,
                            p_usuario,
                            p_password,
                            p_bd);
                    else
                        return new ControladorImpresion11g(
                            servidorDalrazo,
                            puertoNumerico,
                            servidorReports,
                            p_usuario,
                            p_password,
                            p_bd);
                }
                else
                {
                    // No exception is raised, so the only sign of this misconfiguration is this
                    // trace line.
                    Trace.WriteLine(String.Format(
                        "Advertencia: {0} no es un puerto válido. Revise el parámetro PDA_IMPR_PUERTO. No se imprimirá!",
                        puerto));
                    return new ControladorImpresionNula();
                }
            }
        }
    }
}

using System;
using System.Linq;
using System.Diagnostics;
using System.Data;
using System.Collections.Generic;

namespace Dalrazo.Rf.RecepcionProveedor.Impresion
{
    /// <summary>
    /// Prints through Oracle Reports' command-line runtime (rwrun), when no reports server is
    /// configured.
    /// </summary>
    [Serializable]
    public class ControladorImpresion7i : IControladorImpresion
    {
        private readonly String usuario;
        private readonly String password;
        private readonly String bd;
        private readonly Int32 tiempoEspera;

        private static Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>> destinosSoportados =
            new Dictionary<Type, Func<IDestinoImpresion, IDestinoImpresion>>
                {
                    { typeof(DestinoImpresora), p_destino => p_destino },
                    { typeof(DestinoPdf), p_destino => p_destino },
                    { typeof(DestinoPdfMemoria), p_destino => p_destino }
                };

        /// <param name="p_tiempoEspera">Milisegundos que se espera a rwrun.</param>
        public ControladorImpresion7i(String p_usuario, String p_password, String p_bd, Int32 p_tiempoEspera)
        {
            usuario = p_usuario;
            password = p_password;
            bd = p_bd;
            tiempoEspera = p_tiempoEspera;
        }

        public Object Imprimir(
            IDbTransaction p_transaccion,
            String p_plantilla,
            IDictionary<String, Object> p_parametros,
            IDestinoImpresion p_destino)
        {
            Func<IDestinoImpresion, IDestinoImpresion> destino;

            // The lookup is by exact runtime type, so a subclass of a supported destination is
            // rejected. A null destination throws NullReferenceException here.
            if (destinosSoportados.TryGetValue(p_destino.GetType(), out destino))
                p_destino = destino(p_destino);
            else
                throw new Exception("Destino no soportado");

            var argumentos = new[] { new KeyValuePair<String, Object>("report", p_plantilla) }
                .Concat(p_parametros)
                .Concat(p_destino.Parametros)
                .Select(p => Argumento(p.Key, p.Value))
                .ToList();

            // Traced before the userid argument is inserted, so the password never reaches the
            // trace.
            Trace.WriteLine(String.Format("Imprimiendo: rwrun {0} userid={1}/****@{2}", String.Join(" ", argumentos), usuario, bd));
            // Index 1 puts userid right after report, which the list keeps first.
            argumentos.Insert(1, Argumento("userid", String.Format("{0}/{1}@{2}", usuario, password, bd)));

            var inicio = new ProcessStartInfo("rwrun", String.Join(" ", argumentos))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (var proceso = Process.Start(inicio))
            {
                // Both pipes are drained asynchronously before waiting, so rwrun cannot block on a
                // full output buffer and be killed at the timeout.
                var salida = proceso.StandardOutput.ReadToEndAsync();
                var error = proceso.StandardError.ReadToEndAsync();

                // tiempoEspera is in milliseconds; -1 waits without limit.
                if (!proceso.WaitForExit(tiempoEspera))
                {
                    proceso.Kill();
                    throw new Exception(String.Format("Error de impresión: rwrun no terminó en {0} ms", tiempoEspera));
                }

                if (proceso.ExitCode != 0)
                    throw new Exception(String.Format("Error de impresión: \n{0}", error.Result));

                Trace.WriteLine("Impresión terminada");

                return p_destino.ProcesarResultado(salida.Result);
            }
        }

        private static String Argumento(String p_clave, Object p_valor)
        {
            // Each argument is quoted and inner quotes are backslash-escaped: key p, value a"b
            // gives "p=a\"b". A null value becomes an empty string.
            return String.Format("\"{0}={1}\"", p_clave, Convert.ToString(p_valor).Replace("\"", "\\\""));
        }
    }
}

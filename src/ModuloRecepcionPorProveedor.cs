/*
 * Entry point that opens the supplier reception form as a modal dialog. It accepts only ConectorDb
 * connectors and disposes the form once the dialog closes.
 */
using System;
using System.Windows.Forms;
using Dalrazo.Datos;
using Dalrazo.Datos.Entidades;

namespace Dalrazo.Rf.RecepcionProveedor
{
    public class ModuloRecepcionPorProveedor : IModulo
    {
        public void Ejecutar(IConector conector, String nombre, System.Drawing.Image icono, IEmpresa empresa, object contexto)
        {
            // The cast below needs a ConectorDb, so any other connector is rejected before a form
            // is built.
            if (!(conector is ConectorDb)) throw new NotSupportedException("Conector no soportado");

            using (FormularioRecepcionPorProveedor form = new FormularioRecepcionPorProveedor(nombre, icono, (ConectorDb)conector, empresa))
                form.ShowDialog();
        }
    }
}

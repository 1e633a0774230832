using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalrazo.Rf.RecepcionProveedor
{
  /// <summary>
  /// Small window that shows a message while a task runs.
  /// </summary>
  public class ProgresoTarea : Form
  {
    private ProgresoTarea(String p_mensaje)
    {
      FormBorderStyle = FormBorderStyle.FixedDialog;
      ControlBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      ClientSize = new Size(220, 50);
      Controls.Add(new Label { Text = p_mensaje, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
    }

    /// <summary>
    /// Runs the task with the message shown, and returns its result.
    /// </summary>
    public static T Ejecutar<T>(String p_mensaje, Func<ProgresoTarea, T> p_tarea)
    {
      using (ProgresoTarea ventana = new ProgresoTarea(p_mensaje))
      {
        ventana.Show();
        ventana.Refresh();
        return p_tarea(ventana);
      }
    }
  }
}

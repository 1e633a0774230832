using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalrazo.Rf.RecepcionProveedor.Tests
{
  /// <summary>
  /// Drives windows as a user would: each step acts on the window on top, one timer tick after
  /// the other, while the program's own (modal) windows run.
  /// </summary>
  static class Pantalla
  {
    public static void Conducir(Action p_inicio, params Action<Form>[] p_pasos)
    {
      Queue<Action<Form>> pasos = new Queue<Action<Form>>(p_pasos);
      Exception error = null;
      Int32 espera = 0;
      // Records the failure and closes every window, so the program's own loop ends.
      Action<Exception> fallar = p_error =>
      {
        error = p_error;
        pasos.Clear();
        for (Int32 i = Application.OpenForms.Count - 1; i >= 0; i--)
          Application.OpenForms[i].Close();
      };
      using (Timer reloj = new Timer { Interval = 300 })
      {
        reloj.Tick += (s, e) =>
        {
          if (Application.OpenForms.Count == 0)
            return;
          Form ventana = Application.OpenForms[Application.OpenForms.Count - 1];
          // A window left open after the last step (a message box, say) fails the test.
          if (pasos.Count == 0)
          {
            if (++espera == 10)
              fallar(new Exception("Quedó abierta la ventana \"" + ventana.Text + "\""));
            return;
          }
          Action<Form> paso = pasos.Dequeue();
          // Posted, so that a step that opens a modal window does not hold the timer.
          ventana.BeginInvoke((Action)(() =>
          {
            try
            {
              paso(ventana);
            }
            catch (Exception excepcion)
            {
              fallar(excepcion);
            }
          }));
        };
        reloj.Start();
        p_inicio();
      }
      if (error != null)
        throw new Exception(error.Message, error);
      Xunit.Assert.Empty(pasos);
    }

    public static T Control<T>(this Form p_ventana, String p_nombre) where T : Control
    {
      return (T)p_ventana.Controls.Find(p_nombre, true)[0];
    }
  }
}

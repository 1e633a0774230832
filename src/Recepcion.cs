/*
 * Holds one reception for data binding: a selected GGCLIPR_COD, its name and its pending lines,
 * each read lazily from the database through the connection and company codes given at
 * construction. Setting GGCLIPR_COD drops the cached name and lines and raises notifications, so
 * bound views re-read them and fresh queries run. Changes in the line list are relayed as a change
 * of PuedeConfirmar.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using Dalrazo.Rf.RecepcionProveedor.Bd;



namespace Dalrazo.Rf.RecepcionProveedor
{
  public class Recepcion: INotifyPropertyChanged
  {
    private IDbConnection conexion;
    private String empgrupo_cod;
    private String emp_cod;

    private Int32? ggclipr_cod;
    private String ggclipr_nombre;

    private BindingList<Linea> lineas;



    public Recepcion()
    {
    }

    public Recepcion(IDbConnection p_conexion, String p_empgrupo_cod, String p_emp_cod)
    {
      conexion = p_conexion;
      empgrupo_cod = p_empgrupo_cod;
      emp_cod = p_emp_cod;
      lineas = new BindingList<Linea>();
    }



    public Int32? GGCLIPR_COD
    {
      get{return ggclipr_cod;}
      set
      {
        ggclipr_cod = value;
        // Clearing both caches makes the next read of GGCLIPR_NOMBRE and Lineas query again for
        // the new code.
        ggclipr_nombre = null;
        lineas = null;
        NotificarCambio("GGCLIPR_COD");
        NotificarCambio("GGCLIPR_NOMBRE");
        NotificarCambio("Lineas");
      }
    }

    public String GGCLIPR_NOMBRE
    {
      get
      {
        // A missing name is cached as an empty string, so it is not queried again until the code
        // changes.
        if (ggclipr_nombre == null)
          ggclipr_nombre = UtilidadesBd.Ejecutar<String>(conexion, p_transaccion => Ggclipr_pkg.DAME_NOMBRE_CLIENTE(p_transaccion, empgrupo_cod, "C", ggclipr_cod) ?? "");
        return ggclipr_nombre;
      }
    }

    public BindingList<Linea> Lineas
    {
      get
      {
        if (lineas == null)
        {
          // With no code selected, the list is empty and no query runs.
          if (ggclipr_cod != null)
            lineas = new BindingList<Linea>(ProgresoTarea.Ejecutar(
                  "Cargando líneas pendientes...",
                  t => UtilidadesBd.Ejecutar(conexion, p_transaccion => Cs_accspy_pkg.DAME_LINEAS_PDTES_GGCLIPR(p_transaccion, empgrupo_cod, emp_cod, "C", ggclipr_cod).ToArray()))
                .Select(p_registro => new Linea(conexion, empgrupo_cod, emp_cod, p_registro.GGPEDTIP_COD, p_registro.N_PEDIDO.Value, p_registro.N_LIN.Value, p_registro.GAART_COD, p_registro.GAART_DESCRIP, p_registro.GAALMNOM_COD, p_registro.C_PENDIENTE.Value))
                .ToArray());
          else
            lineas = new BindingList<Linea>();

          // Attached to each newly built list, so changes it reports re-raise PuedeConfirmar.
          lineas.ListChanged +=Lineas_ListChanged;
        }

        return lineas;
      }
    }

    private void Lineas_ListChanged(object sender, ListChangedEventArgs e)
    {
      NotificarCambio("PuedeConfirmar");
    }

    public Boolean PuedeConfirmar
    {
      // Reading this can trigger the line query; for example, prepared quantities 0, 0 and 3 give
      // true, while all zeros or no lines give false.
      get{return Lineas.Any(p_linea => p_linea.C_PREPARADA != 0);}
    }


    private void NotificarCambio(String p_propiedad)
    {
      // Copying the handler first means a handler removed between the check and the call cannot
      // cause a null call.
      var manejadorEvento = PropertyChanged;
      if (manejadorEvento != null)
        manejadorEvento(this, new PropertyChangedEventArgs(p_propiedad));
    }

    public event PropertyChangedEventHandler PropertyChanged;

  }

}

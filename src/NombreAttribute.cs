using System;



namespace Dalrazo.Rf.RecepcionProveedor
{
  /// <summary>
  /// Atributo para el nombre del parámetro ó el retorno en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Delegate, Inherited = false, AllowMultiple = false)]
  public sealed class NombreAttribute: Attribute
  {
    /// <summary>
    /// Name in the data dictionary. Applies only to delegates, at most once each.
    /// </summary>
    public String Nombre {get; private set;}



    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="p_nombre">Nombre en el diccionario de datos.</param>
    public NombreAttribute(String p_nombre)
    {
      Nombre = p_nombre;
    }
  }
}

using System;

namespace Dalrazo
{
  /// <summary>
  /// Error de un objeto de base de datos.
  /// </summary>
  [Serializable]
  public class DalrazoException : Exception
  {
    /// <summary>
    /// Objeto de base de datos que falló.
    /// </summary>
    public String Objeto { get; private set; }

    public DalrazoException(String p_mensaje, String p_objeto) : base(p_mensaje)
    {
      Objeto = p_objeto;
    }
  }
}

using System;



namespace Dalrazo.Rf.RecepcionProveedor
{
  /// <summary>
  /// Atributo para metadatos de tamaño.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public class SizeAttribute: Attribute
  {
    /// <summary>
    /// Only one group is filled, depending on the constructor. The string constructor leaves
    /// precision and scale at 0. The numeric one leaves StringLength at 0.
    /// </summary>
    public Int32 StringLength {get; private set;}
    public Byte NumericPrecision {get; private set;}
    public Byte NumericScale {get; private set;}



    public SizeAttribute(Int32 stringLength)
    {
      StringLength = stringLength;
    }

    public SizeAttribute(Byte numericPrecision, Byte numericScale)
    {
      NumericPrecision = numericPrecision;
      NumericScale = numericScale;
    }
  }


  /// <summary>
  /// Atributo para los parámetros y retorno que son de tipo "VARCHAR2" en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public sealed class VARCHAR2Attribute: SizeAttribute
  {
    /// <summary>
    /// With no length given, 32768 is recorded.
    /// </summary>
    public VARCHAR2Attribute(): base(32768)
    {
    }

    public VARCHAR2Attribute(Int32 p_longitud): base(p_longitud)
    {
    }
  }


  /// <summary>
  /// Atributo para los parámetros y retorno que son de tipo "ROWID" en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public sealed class ROWIDAttribute: SizeAttribute
  {
    /// <summary>
    /// Extended ROWIDs are always 18 characters, so the length is fixed.
    /// </summary>
    public ROWIDAttribute(): base(18)
    {
    }
  }


  /// <summary>
  /// Atributo para los parámetros y retorno que son de tipo "NUMBER" en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public sealed class NUMBERAttribute: SizeAttribute
  {
    /// <summary>
    /// Plain NUMBER is recorded as precision 38, scale 0.
    /// </summary>
    public NUMBERAttribute(): base(38, 0)
    {
    }

    /// <summary>
    /// Precision only implies scale 0, as in NUMBER(p).
    /// </summary>
    public NUMBERAttribute(Byte p_precision): base(p_precision, 0)
    {
    }

    public NUMBERAttribute(Byte p_precision, Byte p_escala): base(p_precision, p_escala)
    {
    }
  }


  /// <summary>
  /// Atributo para los parámetros y retorno que son de tipo "DATE" en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public sealed class DATEAttribute: Attribute
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public DATEAttribute()
    {
    }
  }


  /// <summary>
  /// Atributo para los parámetros y retorno que son de tipo "BOOLEAN" en el diccionario de datos.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, Inherited = false, AllowMultiple = false)]
  public sealed class BOOLEANAttribute: Attribute
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public BOOLEANAttribute()
    {
    }
  }
}

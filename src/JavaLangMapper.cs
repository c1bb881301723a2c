namespace BelvaNex
{
	/// <summary>
	/// Обертка для некоторых конструкций, чтобы можно было передавать в Intent
	/// </summary>
	public class JavaLangMapper<T>: Java.Lang.Object
	{
	    #region Параметры
		/// <summary>
		/// Wraps any .NET value as a Java object so it can be passed where Android expects one.
		/// </summary>
		private readonly T _value;
	    #endregion
	
	    #region Конструкторы
	    
	    public JavaLangMapper(T value)
	    {
	        _value = value;
	    }
	    #endregion
	
	    #region Методы
	    
	    public T Value { get { return _value; } }
	    #endregion
	}
}
